using System;
using System.Collections.Generic;

namespace quabeRia.TaxDeclarationFormContracts.DataTypes
{
    /// <summary>
    /// A data type that allows for selecting one option among a list which
    /// is predefined when creating a data type
    /// </summary>
    public class OptionDT : IDataType
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public OptionDT()
        {
            // Keys use the default comparer, so option values are case-sensitive.
            OptionValuesDict = new Dictionary<string, string>();
        }

        /// <summary>
        /// Constructor 
        /// </summary>
        /// <param name="values">Option values</param>
        public OptionDT(Dictionary<string, string> values)
        {
            // The given dictionary is copied, so later changes to it do not affect the options. A
            // null dictionary throws.
            OptionValuesDict = new Dictionary<string, string>(values);
        }

        /// <summary>
        /// Adds an option from which an user can choose
        /// </summary>
        /// <param name="key">Option value</param>
        /// <param name="value">Option display name</param>
        /// <returns>It returns its self to allow for Fluent programming</returns>
        public OptionDT AddOption(string key, string value)
        {
            // A duplicate key throws ArgumentException. Returning this lets AddOption calls be
            // chained.
            OptionValuesDict.Add(key, value);
            return this;
        }

        /// <summary>
        /// A read-only underlying containter that keeps the options
        /// </summary>
        public Dictionary<string, string> OptionValues
        {
            // This returns the same instance that AddOption fills, so entries added through it
            // also change validation and display.
            get { return OptionValuesDict; }
        }

        /// <summary>
        /// An underlying and settable container that keeps the options
        /// </summary>
        private Dictionary<string, string> OptionValuesDict { get; set; }

        /// <summary>
        /// Name
        /// </summary>
        public string Name
        {
            get { return "Lista opcji"; }
        }

        /// <summary>
        /// Base framework type
        /// </summary>
        public virtual Type BaseType
        {
            get { return typeof(object); }
        }

        /// <summary>
        /// Validates the value agains some business rules
        /// </summary>
        /// <param name="value">Value to verify</param>
        /// <returns>True if value passes validation, otherwise false</returns>
        public virtual bool Validate(object value)
        {
            bool okay = false;
            try
            {
                // Only a string key that is present passes. A non-string value fails the cast, and
                // null makes ContainsKey throw. Both are caught and yield false.
                okay = OptionValuesDict.ContainsKey((string)value);
            }
            catch
            {
            }
            return okay;
        }

        /// <summary>
        /// Gets a text representation of value that will be used in export/import files
        /// </summary>
        /// <param name="value">Value</param>
        /// <returns>String representation of value</returns>
        public virtual string GetValueForImport(object value)
        {
            // Any value is written via ToString. A null value throws.
            return value.ToString();
        }

        /// <summary>
        /// Parses string value
        /// </summary>
        /// <param name="value">String value to parse</param>
        /// <returns>Parsed value</returns>
        public virtual object GetValueFromImport(string value)
        {
            // Import passes the key through unchanged. Membership is checked only by Validate.
            return value;
        }

        /// <summary>
        /// Gets an user friendly text representation of value
        /// </summary>
        /// <param name="value">Value</param>
        /// <returns>User frindly text representation of value</returns>
        public virtual string GetValueFormattedForDisplay(object value)
        {
            string result = null;
            // Null gives null. A key not among the options throws KeyNotFoundException, and a
            // non-string value throws InvalidCastException.
            if (value != null)
                result = OptionValuesDict[(string)value];

            return result;
        }
    }
}
