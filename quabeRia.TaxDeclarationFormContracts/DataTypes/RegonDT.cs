using System;

namespace quabeRia.TaxDeclarationFormContracts.DataTypes
{
    /// <summary>
    /// A string data type that represents a REGON number
    /// </summary>
    public class RegonDT : IDataType
    {
        /// <summary>
        /// Strips REGON from hypens (-)
        /// </summary>
        /// <param name="value">REGON</param>
        /// <returns>REGON without hypens</returns>
        private string StripFromHypen(string value)
        {
            // Only hyphens are removed. Other separators stay and count toward the length.
            return value.Replace("-", "");
        }

        /// <summary>
        /// Name
        /// </summary>
        public string Name
        {
            get { return "REGON"; }
        }

        /// <summary>
        /// Base framework type 
        /// </summary>
        public Type BaseType
        {
            get { return typeof(String); }
        }

        /// <summary>
        /// Validates the value agains some business rules
        /// </summary>
        /// <param name="value">Value to verify</param>
        /// <returns>True if value passes validation, otherwise false</returns>
        public bool Validate(object value)
        {
            // Two lengths are accepted once hyphens are removed, 9 or 14. "123-456-789" passes and
            // a 10-character value fails. Characters are not checked for digits, and null throws.
            int length = StripFromHypen((string)value).Length;
            return length == 9 || length == 14;
        }

        /// <summary>
        /// Gets a text representation of value that will be used in export/import files
        /// </summary>
        /// <param name="value">Value</param>
        /// <returns>String representation of value</returns>
        public string GetValueForImport(object value)
        {
            // The exported form never contains hyphens.
            return StripFromHypen((string)value);
        }

        /// <summary>
        /// Parses string value
        /// </summary>
        /// <param name="value">String value to parse</param>
        /// <returns>Parsed value</returns>
        public object GetValueFromImport(string value)
        {
            // Values are stored without hyphens. A null value throws here.
            return StripFromHypen(value);
        }

        /// <summary>
        /// Gets an user friendly text representation of value
        /// </summary>
        /// <param name="value">Value</param>
        /// <returns>User frindly text representation of value</returns>
        public string GetValueFormattedForDisplay(object value)
        {
            // Null gives null. Otherwise the value is shown as stored.
            if (value == null)
                return null;

            return value.ToString();
        }
    }
}
