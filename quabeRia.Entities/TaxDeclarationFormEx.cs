/*
 * Adds a taxpayer name to TaxDeclarationForm, leaving every inherited form field unchanged.
 */
namespace quabeRia.Entities
{
	public class TaxDeclarationFormEx : TaxDeclarationForm
	{
		private string taxPayerName;
		
		public TaxDeclarationFormEx()
			:base()
		{
		}
		
		public string TaxPayerName {
			get {
				return taxPayerName;
			}
			set {
				taxPayerName = value;
			}
		}
	}
}
