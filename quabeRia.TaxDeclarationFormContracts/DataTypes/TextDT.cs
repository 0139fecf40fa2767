using System;

namespace quabeRia.TaxDeclarationFormContracts.DataTypes
{
    /// <summary>
    /// Text data type
    /// </summary>
    public class TextDT : IDataType
    {   
        /// <summary>
        /// Minimal length of text
        /// </summary>
        public int? MinLength { get; set; }

        /// <summary>
        /// Maximal length of text
        /// </summary>
        public int? MaxLength { get; set; }

        /// <summary>
        /// Constructor
        /// </summary>
        public TextDT()
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="minLength">Minimal length of text</param>
        /// <param name="maxLength">Maximal length of text</param>
        public TextDT(int? minLength, int? maxLength)
        {
            // A null bound disables that check, and both bounds are inclusive. With (2, 5), "ab"
            // and "abcde" pass and "a" fails.
            MinLength = minLength;
            MaxLength = maxLength;
        }

        /// <summary>
        /// Name
        /// </summary>
        public string Name
        {
            get { return "Tekst"; }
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
            // Null passes only when neither bound is set. With a bound set, text.Length throws on
            // null.
            string text = (string)value;
            if (MinLength.HasValue)
            {
                // Length counts the untrimmed text, so surrounding spaces count toward the limits
                // even though export trims them.
                if (text.Length < MinLength.Value)
                    return false;
            }
            if (MaxLength.HasValue)
            {
                if (text.Length > MaxLength.Value)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Gets a text representation of value that will be used in export/import files
        /// </summary>
        /// <param name="value">Value</param>
        /// <returns>String representation of value</returns>
        public string GetValueForImport(object value)
        {
            // Export trims. A null or non-string value throws here.
            return ((string)value).Trim();
        }

        /// <summary>
        /// Parses string value
        /// </summary>
        /// <param name="value">String value to parse</param>
        /// <returns>Parsed value</returns>
        public object GetValueFromImport(string value)
        {
            // Import returns the text unchanged, so surrounding spaces remain until the next
            // export.
            return value;
        }

        /// <summary>
        /// Gets an user friendly text representation of value
        /// </summary>
        /// <param name="value">Value</param>
        /// <returns>User frindly text representation of value</returns>
        public string GetValueFormattedForDisplay(object value)
        {
            // Null is shown as null. Anything else is shown as stored.
            if (value == null)
                return null;

            return value.ToString();
        }
    }
}
