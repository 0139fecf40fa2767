using System;
using System.Collections.Generic;
using System.Linq;

namespace quabeRia.TaxDeclarationFormContracts.DataTypes
{
    /// <summary>
    /// Option data type which has an integer value
    /// </summary>
    public class NumOptionDT : OptionDT
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public NumOptionDT()
            : base()
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="values">List of options from which an user can choose</param>
        public NumOptionDT(Dictionary<int, string> values)
            : base( values.ToDictionary(k=>k.Key.ToString(), val=>val.Value) )
        {
        }


        /// <summary>
        /// Adds an option from which an user can choose
        /// </summary>
        /// <param name="key">Option value</param>
        /// <param name="value">Option display name</param>
        /// <returns>It returns its self to allow for Fluent programming</returns>
        public OptionDT AddOption(int key, string value)
        {
            // The int key is stored as its ToString text. Export and display convert values the
            // same way, so the lookups match. A duplicate key throws ArgumentException.
            return AddOption(key.ToString(), value);
        }


        /// <summary>
        /// Validates the value agains some business rules
        /// </summary>
        /// <param name="value">Value to verify</param>
        /// <returns>True if value passes validation, otherwise false</returns>
        public override bool Validate(object value)
        {
            // The int value is looked up by its text, as the options are stored. Null gives false.
            return value != null && base.Validate(value.ToString());
        }

        /// <summary>
        /// Gets a text representation of value that will be used in export/import files
        /// </summary>
        /// <param name="value">Value</param>
        /// <returns>String representation of value</returns>
        public override string GetValueForImport(object value)
        {
            // A boxed 3 is exported as "3". A null value throws.
            return base.GetValueForImport(value.ToString());
        }


        /// <summary>
        /// Gets an user friendly text representation of value
        /// </summary>
        /// <param name="value">Value</param>
        /// <returns>User frindly text representation of value</returns>
        public override string GetValueFormattedForDisplay(object value)
        {
            // Display looks up the number's text among the options. A number that is not an option
            // throws KeyNotFoundException.
            return base.GetValueFormattedForDisplay(value.ToString());
        }

        /// <summary>
        /// Parses string value
        /// </summary>
        /// <param name="value">String value to parse</param>
        /// <returns>Parsed value</returns>
        public override object GetValueFromImport(string value)
        {
            // A null or empty value gives 0.
            int result = 0;

            if (!String.IsNullOrEmpty(value))
            {
                // A multi-character value that starts with '0' is read as a flag string, and the
                // result is the index of the first '1'. "0010" gives 2, while "000" and "007" give
                // 0.
                if (value.StartsWith("0") && value.Length > 1)
                {
                    result = Math.Max(0, value.IndexOf("1"));
                }
                else
                {
                    // Other text is parsed as a number. Unparsable text leaves 0.
                    int.TryParse(value, out result);
                }
            }

            return result;          
        }
    }
}
