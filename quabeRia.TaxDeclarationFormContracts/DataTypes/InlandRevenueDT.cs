using System;

namespace quabeRia.TaxDeclarationFormContracts.DataTypes
{
    /// <summary>
    /// A string data type that represents an inland revenue name
    /// </summary>
    public class InlandRevenueDT : IDataType
    {
        /// <summary>
        /// Name
        /// </summary>
        public string Name
        {
            get { return "Urząd skarbowy"; }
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
            // Every value passes, including null.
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
            // Import returns the text unchanged, with no trimming or case change, so surrounding
            // spaces remain until the next export.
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
