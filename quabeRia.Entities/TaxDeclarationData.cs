/*
 * Holds a declaration's type, name, IsXml flag, XML and a field-name-to-value dictionary, and is
 * marked for runtime serialization.
 */
using System.Collections.Generic;
using System.Xml;

namespace quabeRia.Entities
{
	[System.Serializable()]
	public class TaxDeclarationData
	{
		/// <summary>
		/// Excluded from serialization, so after a round trip XmlDocument is null while the other
		/// properties and the field dictionary come back.
		/// </summary>
		[System.NonSerialized()]
		private XmlDocument xmlDocument;
		
		public TaxDeclarationData()
		{
		  TaxDeclarationFields = new Dictionary<string, string>();	
		}
		public string TaxDeclarationType { get; set; }
		public string CustomName { get; set; }
		public bool IsXml { get; set; }
		public XmlDocument XmlDocument {
			get {
				return xmlDocument;
			}
			set {
				this.xmlDocument = value;
			}
		}
		public Dictionary<string, string> TaxDeclarationFields { get; set; }
	}
}
