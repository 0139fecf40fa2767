using System;
using System.Globalization;

namespace quabeRia.TaxDeclarationFormContracts.DataTypes
{
    /// <summary>
    /// Decimal data type
    /// </summary>
    public class DecimalDT : IDataType
    {
        /// <summary>
        /// Minimal value of decimal
        /// </summary>
        public decimal? MinValue { get; set; }

        /// <summary>
        /// Maximal value of decimal
        /// </summary>
        public decimal? MaxValue { get; set; }

        /// <summary>
        /// Value display format
        /// </summary>
        public string DisplayFormat { get; set; }

        /// <summary>
        /// Constructor
        /// </summary>
        public DecimalDT()
        {
            // "c" is the currency format of the current culture, so symbol and separators depend
            // on the machine.
            DisplayFormat = "c";
        }

        /// <summary>
        /// Name
        /// </summary>
        public string Name
        {
            get { return "Liczba dziesiętna"; }
        }

        /// <summary>
        /// Base framework type
        /// </summary>
        public Type BaseType
        {
            get { return typeof(decimal); }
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
                // Only a boxed decimal passes the cast. A boxed int, a double or null gives false.
                // Both bounds are inclusive.
                decimal amt = (decimal)value;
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
            // Invariant format uses '.' and no grouping, so 1234.5m is written as "1234.5".
            return ((decimal)value).ToString(CultureInfo.InvariantCulture.NumberFormat);
        }

        /// <summary>
        /// Parses string value
        /// </summary>
        /// <param name="value">String value to parse</param>
        /// <returns>Parsed value</returns>
        public object GetValueFromImport(string value)
        {
            NumberFormatInfo numberFormat = CultureInfo.InvariantCulture.NumberFormat;
            // Commas become '.', so "1234,56" reads as 1234.56. Input must not use grouping:
            // "1,234.5" turns into "1.234.5" and the parse throws.
            value = value.Replace(",", numberFormat.NumberDecimalSeparator);
            // Empty, null or non-numeric text throws rather than yielding zero.
            return decimal.Parse(value, numberFormat);
        }

        /// <summary>
        /// Gets an user friendly text representation of value
        /// </summary>
        /// <param name="value">Value</param>
        /// <returns>User frindly text representation of value</returns>
        public string GetValueFormattedForDisplay(object value)
        {
            string result = null;
            // Null gives null. Otherwise DisplayFormat is applied with the current culture.
            if (value != null)
                result = ((decimal)value).ToString(DisplayFormat);

            return result;
        }

    }
}
