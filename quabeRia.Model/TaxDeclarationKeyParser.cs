using System.Xml;

namespace quabeRia.Model
{
    /// <summary>
    /// Checks a field key of an import file. The form type's dictionary codes its XML document
    /// with the keys as names, so a key must be a valid XML name.
    /// </summary>
    public class TaxDeclarationKeyParser
    {
        private readonly string key;

        public TaxDeclarationKeyParser(string key)
        {
            this.key = key;
        }

        /// <summary>
        /// Returns the key; throws XmlException when it is not a valid XML name.
        /// </summary>
        public string GetParsedKey()
        {
            return XmlConvert.VerifyName(key);
        }
    }
}
