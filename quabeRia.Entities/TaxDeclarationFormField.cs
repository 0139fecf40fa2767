/*
 * A name/value pair of strings for one form field; both start null and are stored without checks.
 */
namespace quabeRia.Entities
{
	public class TaxDeclarationFormField
	{
		private string fieldName;
		private string val;
		
		public TaxDeclarationFormField()
		{
		}
		
		public string FieldName {
			get {
				return fieldName;
			}
			set {
				fieldName = value;
			}
		}
		
		public string Value {
			get {
				return val;
			}
			set {
				val = value;
			}
		}
	}
}
