/*
 * Holds the list-level fields of a Jpk document: identifiers, owner, Folder, form code, type,
 * status, signer and a set of timestamps, plus an XML validity flag. JpkDocument inherits from it
 * and adds the XML payload, so code that accepts a JpkDocumentSummary also accepts a full
 * JpkDocument. Every member is an unchecked get/set pair except the write-only
 * JpkDocumentTypeString.
 */
using System;
namespace quabeRia.Entities
{
	public class JpkDocumentSummary
	{
		private int id;
		private int taxPayerId;
		private string customName;
		private string nip;
		private Folder folder;
		private string jpkFormCode;
		/// <summary>
		/// Nullable so a document can exist with no type set; StatusNumber, SignDate, SendDate and
		/// ConfirmDate are nullable in the same way, whereas ImportDate is not.
		/// </summary>
		private JpkDocumentType? jpkDocumentType;
		private int? statusNumber;
		private string statusDescription;
		private string referenceNumber;
		private string certyficateSerialNumber;
		private string signerFullName;
		private DateTime importDate;
		private DateTime? signDate;
		private DateTime? sendDate;
		private DateTime? confirmDate;
		private bool isXmlValid;
		
		public JpkDocumentSummary()
		{
		}
		
		public int Id {
			get {
				return id;
			}
			set {
				id = value;
			}
		}
		
		public int TaxPayerID {
			get {
				return taxPayerId;
			}
			set {
				taxPayerId = value;
			}
		}
		
		public string CustomName {
			get {
				return customName;
			}
			set {
				customName = value;
			}
		}
		
		public string NIP {
			get {
				return nip;
			}
			set {
				nip = value;
			}
		}
		
		public Folder Folder {
			get {
				return folder;
			}
			set {
				folder = value;
			}
		}
		
		public string JpkFormCode {
			get {
				return jpkFormCode;
			}
			set {
				jpkFormCode = value;
			}
		}
		
		public JpkDocumentType? JpkDocumentType {
			get {
				return jpkDocumentType;
			}
			set {
				jpkDocumentType = value;
			}
		}
		
		/// <summary>
		/// Write-only text entry point for JpkDocumentType: null clears the type, and any other
		/// string goes through Enum.Parse. That parse is case-sensitive and throws
		/// ArgumentException for an empty string or a name that matches no member. A numeric string
		/// such as "3" is accepted and yields value 3 even when no member has that value.
		/// </summary>
		public string JpkDocumentTypeString {
			set {
				JpkDocumentType = (value == null) ? (JpkDocumentType?)null : (JpkDocumentType)Enum.Parse(typeof(JpkDocumentType), value);
			}
		}
		
		public int? StatusNumber {
			get {
				return statusNumber;
			}
			set {
				statusNumber = value;
			}
		}
		
		public string StatusDescription {
			get {
				return statusDescription;
			}
			set {
				statusDescription = value;
			}
		}
		
		public string ReferenceNumber {
			get {
				return referenceNumber;
			}
			set {
				referenceNumber = value;
			}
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
