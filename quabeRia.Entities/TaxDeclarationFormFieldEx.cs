/*
 * Extends TaxDeclarationFormField with a display name, a description, an IDataType and a section
 * name; the field's value still lives in the inherited Value property.
 */
using quabeRia.TaxDeclarationFormContracts;
namespace quabeRia.Entities
{
	public class TaxDeclarationFormFieldEx : TaxDeclarationFormField
	{
		private string displayName;
		private string description;
		/// <summary>
		/// Only a reference is held; the class never calls into it.
		/// </summary>
		private IDataType dataType;
		private string section;		
		
		public TaxDeclarationFormFieldEx()
			:base()
		{
		}
		
		public string DisplayName {
			get {
				return displayName;
			}
			set {
				displayName = value;
			}
		}
		
		public string Description {
			get {
				return description;
			}
			set {
				description = value;
			}
		}
		
		public IDataType DataType {
			get {
				return dataType;
			}
			set {
				dataType = value;
			}
		}
		
		public string Section {
			get {
				return section;
			}
			set {
				section = value;
			}
		}		
	}
}
