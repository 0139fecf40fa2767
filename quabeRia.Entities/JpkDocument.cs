/*
 * Extends JpkDocumentSummary with the heavier payload of a document: the XML file itself, a signed
 * XML, a byte array, an optional chunk size, a delivery-note XML and an optional previous Folder.
 * Every property is a plain get/set over its field with no checks, so any value, null included, is
 * stored as given.
 */
using System.Xml;
namespace quabeRia.Entities
{
	public class JpkDocument: JpkDocumentSummary
	{
		private XmlDocument jpkFile;
		private XmlDocument signedInitUploadFile;
		private byte[] encryptionKeyUsed;
		private int? fileChunkSizeUsed;
		private XmlDocument deliveryNote;
		private Folder? previousFolder;
		/// <summary>
		/// Not derived from JpkFile here; assigning a new JpkFile does not update this count.
		/// </summary>
		private int jpkFileCharCount;
		
		public JpkDocument()
			:base()
		{
			
		}
		
		public XmlDocument JpkFile {
			get { return jpkFile; }
			set { jpkFile = value; }
		}
		
		public XmlDocument SignedInitUploadFile {
			get { return signedInitUploadFile; }
			set { signedInitUploadFile = value; }
		}
		
		public byte[] EncryptionKeyUsed {
			get {
				return encryptionKeyUsed;
			}
			set {
				encryptionKeyUsed = value;
			}
		}
		
		public int? FileChunkSizeUsed {
			get {
				return fileChunkSizeUsed;
			}
			set {
				fileChunkSizeUsed = value;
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
		
		public int JpkFileCharCount {
			get {
				return jpkFileCharCount;
			}
			set {
				jpkFileCharCount = value;
			}
		}
	}
}
