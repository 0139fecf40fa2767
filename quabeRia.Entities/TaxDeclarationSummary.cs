/*
 * Holds the list-level fields of a tax declaration: ids, owner, an amount, Folder, type, status,
 * signer and timestamps, plus an XML validity flag. TaxDeclaration inherits it and adds the
 * payload. It mirrors JpkDocumentSummary but keeps the type as a plain string and the status
 * number as a non-nullable int.
 */
using System;
namespace quabeRia.Entities
{
	public class TaxDeclarationSummary
	{
		private int id;
		private int taxPayerId;
		private string customName;
		/// <summary>
		/// Decimal, so amounts keep exact base-10 digits; it defaults to zero, which cannot be told
		/// apart from a real zero amount.
		/// </summary>
		private decimal amount;
		private string nip;
		private Folder folder;
		private string taxDeclarationType;
		/// <summary>
		/// Unlike JpkDocumentSummary.StatusNumber this is not nullable, so an unset status reads as
		/// 0.
		/// </summary>
		private int statusNumber;
		private string statusDescription;
		private string referenceNumber;
		private string certyficateSerialNumber;
		private string signerFullName;
		/// <summary>
		/// ImportDate is non-nullable and reads DateTime.MinValue until set, while the three dates
		/// below are nullable.
		/// </summary>
		private DateTime importDate;
		private DateTime? signDate;
		private DateTime? sendDate;
		private DateTime? confirmDate;
		private bool isXmlValid;
		
		public TaxDeclarationSummary()
		{
		}
		
		public int Id {
			get { return id; }
			set { id = value; }
		}
		
		public int TaxPayerID {
			get { return taxPayerId; }
			set { taxPayerId = value; }
		}
		
		public string CustomName {
			get { return customName; }
			set { customName = value; }
		}
		
		public decimal Amount {
			get { return amount; }
			set { amount = value; }
		}
		
		public string NIP {
			get { return nip; }
			set { nip = value; }
		}
		
		public Folder Folder {
			get { return folder; }
			set { folder = value; }
		}
		
		public string TaxDeclarationType {
			get { return taxDeclarationType; }
			set { taxDeclarationType = value; }
		}
		
		public int StatusNumber {
			get { return statusNumber; }
			set { statusNumber = value; }
		}
		
		public string StatusDescription {
			get { return statusDescription; }
			set { statusDescription = value; }
		}
		
		public string ReferenceNumber {
			get { return referenceNumber; }
			set { referenceNumber = value; }
		}
		
		public string CertyficateSerialNumber {
			get { return certyficateSerialNumber; }
			set { certyficateSerialNumber = value; }
		}
		
		public string SignerFullName {
			get { return signerFullName; }
			set { signerFullName = value; }
		}
		
		public DateTime ImportDate {
			get { return importDate; }
			set { importDate = value; }
		}
		
		public DateTime? SignDate {
			get { return signDate; }
			set { signDate = value; }
		}
		
		public DateTime? SendDate {
			get { return sendDate; }
			set { sendDate = value; }
		}
		
		public DateTime? ConfirmDate {
			get { return confirmDate; }
			set { confirmDate = value; }
		}
		
		public bool IsXmlValid {
			get {
				return isXmlValid;
			}
			set {
				isXmlValid = value;
			}
		}
	}
}
