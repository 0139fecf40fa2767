/*
 * Extends TaxDeclarationSummary with the declaration payload: an XML document, a
 * TaxDeclarationData object, a signed byte array, a delivery-note XML and an optional previous
 * Folder. XmlTaxDeclaration and TaxDeclarationData.XmlDocument are separate references, and
 * nothing here keeps them in step.
 */
using System.Xml;

namespace quabeRia.Entities
{
	public class TaxDeclaration: TaxDeclarationSummary
	{
		private XmlDocument xmlTaxDeclaration;
		private TaxDeclarationData taxDeclarationData;
		private byte[] signTaxDeclaration;
		private XmlDocument deliveryNote;
		private Folder? previousFolder;
		
		public TaxDeclaration()
			:base()
		{
			// Created eagerly so a new declaration never starts with null TaxDeclarationData; the
			// setter can still replace it with null.
			TaxDeclarationData = new TaxDeclarationData();
		}
		
		public XmlDocument XmlTaxDeclaration {
			get {
				return xmlTaxDeclaration;
			}
			set {
				xmlTaxDeclaration = value;
			}
		}
		
		public TaxDeclarationData TaxDeclarationData {
			get {
				return taxDeclarationData;
			}
			set {
				taxDeclarationData = value;
			}
		}
		
		public byte[] SignTaxDeclaration {
			get {
				return signTaxDeclaration;
			}
			set {
				signTaxDeclaration = value;
			}
		}
		
		public XmlDocument DeliveryNote {
			get {
				return deliveryNote;
			}
			set {
				deliveryNote = value;
			}
		}
		
		public Folder? PreviousFolder {
			get {
				return previousFolder;
			}
			set {
				previousFolder = value;
			}
		}
	}
}
