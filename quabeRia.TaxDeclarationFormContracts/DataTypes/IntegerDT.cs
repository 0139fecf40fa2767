using System;
using System.Globalization;

namespace quabeRia.TaxDeclarationFormContracts.DataTypes
{
    /// <summary>
    /// Integer data type
    /// </summary>
    public class IntegerDT : IDataType
    {
        /// <summary>
        /// Minimal value of integer
        /// </summary>
        public int? MinValue { get; set; }

        /// <summary>
        /// Maximal value of integer
        /// </summary>
        public int? MaxValue { get; set; }

        /// <summary>
        /// Value display format
        /// </summary>
        public string DisplayFormat { get; set; }

        /// <summary>
        /// Constructor
        /// </summary>
        public IntegerDT()
        {
            // An empty format gives the general form, so 1500 is shown as "1500" without grouping.
            DisplayFormat = "";
        }

        /// <summary>
        /// Name
        /// </summary>
        public string Name
        {
            get { return "Liczba całkowita"; }
        }

        /// <summary>
        /// Base framework type
        /// </summary>
        public Type BaseType
        {
            get { return typeof(int); }
        }

        /// <summary>
        /// Validates the value agains some business rules
        /// </summary>
        /// <param name="value">Value to verify</param>
        /// <returns>True if value passes validation, otherwise false</returns>
        public bool Validate(object value)
        {
            bool okay = false;
            try
            {
                // Only a boxed int passes the cast. A long, decimal or null gives false. Both
                // bounds are inclusive.
                int amt = (int)value;
                if (MinValue.HasValue)
                {
                    if (amt < MinValue.Value)
                        throw new ArgumentOutOfRangeException();
                }
                if (MaxValue.HasValue)
                {
                    if (amt > MaxValue.Value)
                        throw new ArgumentOutOfRangeException();
                }
                okay = true;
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
        public string GetValueForImport(object value)
        {
            // Invariant culture gives plain digits with a leading '-' for negatives, matching what
            // GetValueFromImport accepts.
            return ((int)value).ToString(CultureInfo.InvariantCulture.NumberFormat);
        }

        /// <summary>
        /// Parses string value
        /// </summary>
        /// <param name="value">String value to parse</param>
        /// <returns>Parsed value</returns>
        public object GetValueFromImport(string value)
        {
            // Surrounding whitespace and a leading sign are allowed, but "1 000" or "12.0" throw
            // FormatException. Values outside the int range throw OverflowException.
            return int.Parse(value, CultureInfo.InvariantCulture.NumberFormat);
        }

        /// <summary>
        /// Gets an user friendly text representation of value
        /// </summary>
        /// <param name="value">Value</param>
        /// <returns>User frindly text representation of value</returns>
        public string GetValueFormattedForDisplay(object value)
        {
            string result = null;
            // Null gives null. Otherwise DisplayFormat is applied.
            if (value != null)
                result = ((int)value).ToString(DisplayFormat);

            return result;
        }
    }
}
