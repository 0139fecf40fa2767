/*
 * Records one usage entry: user, taxpayer name, NIP, declaration type, signer and a count of
 * declarations, all plain get/set values.
 */
using quabeRia.TaxDeclarationFormContracts;
namespace quabeRia.Entities
{
	public class UsageLog
	{
		private string userName;
		private string taxPayerName;
		private string nip;
		private string taxDeclarationType;
		/// <summary>
		/// Despite the name, this is a SignatureInformation object, not a string, so the signer's
		/// details are read from that type.
		/// </summary>
		private SignatureInformation signerName;
		/// <summary>
		/// Defaults to zero and is not checked against negative values.
		/// </summary>
		private int numberOfDeclarations;
		
		public UsageLog()
		{
		}
		
		public string UserName {
			get {
				return userName;
			}
			set {
				userName = value;
			}
		}
		
		public string TaxPayerName {
			get {
				return taxPayerName;
			}
			set {
				taxPayerName = value;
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
		
		public string TaxDeclarationType {
			get {
				return taxDeclarationType;
			}
			set {
				taxDeclarationType = value;
			}
		}
		
		public SignatureInformation SignerName {
			get {
				return signerName;
			}
			set {
				signerName = value;
			}
		}
		
		public int NumberOfDeclarations {
			get {
				return numberOfDeclarations;
			}
			set {
				numberOfDeclarations = value;
			}
		}
	}
}
