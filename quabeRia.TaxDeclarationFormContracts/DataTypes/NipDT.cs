using System;

namespace quabeRia.TaxDeclarationFormContracts.DataTypes
{
    /// <summary>
    /// A string data type that represents an NIP number
    /// </summary>
    public class NipDT : IDataType
    {
        /// <summary>
        /// NIP format for displaying purpose
        /// </summary>
        public string DisplayFormat { get; set; }

        /// <summary>
        /// Constructor
        /// </summary>
        public NipDT()
        {
            DisplayFormat = "";
        }

        /// <summary>
        /// Strips NIP from hypens (-)
        /// </summary>
        /// <param name="value">NIP</param>
        /// <returns>NIP without hypens</returns>
        private string StripFromHypen(string value)
        {
            // Only hyphens are removed. Spaces or other separators stay and count toward the
            // length.
            return value.Replace("-", "");
        }

        /// <summary>
        /// Name
        /// </summary>
        public string Name
        {
            get { return "NIP"; }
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
            // This checks length only: exactly 10 characters once hyphens are removed, so
            // "123-456-78-90" passes. Characters are not checked for digits, and null throws.
            return StripFromHypen((string)value).Length == 10;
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
            // Values are stored without hyphens, which lets the display code below parse them as
            // numbers.
            return StripFromHypen(value);
        }

        /// <summary>
        /// Gets an user friendly text representation of value
        /// </summary>
        /// <param name="value">Value</param>
        /// <returns>User frindly text representation of value</returns>
        public string GetValueFormattedForDisplay(object value)
        {
            string result;
            string val = (string)value;
            long valNum = 0;
            // Numeric values are regrouped 3-2-2-3, so "1234567890" becomes "123-45-67-890".
            // Shorter numbers are zero-padded, so "12345" becomes "000-00-12-345". Text that does
            // not parse, including null, is returned as is.
            if( long.TryParse( val, out valNum) )
                result = String.Format("{0:000-00-00-000}", valNum);
            else
                result = val;
            return result;
        }
    }
}
