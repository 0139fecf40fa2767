using System;

namespace quabeRia.TaxDeclarationFormContracts.DataTypes
{
    /// <summary>
    /// Date data type
    /// </summary>
    public class DateDT : IDataType
    {
        /// <summary>
        /// Minimal value of date
        /// </summary>
        public DateTime? MinValue { get; set; }

        /// <summary>
        /// Maximal value of date
        /// </summary>
        public DateTime? MaxValue { get; set; }

        /// <summary>
        /// Date display format
        /// </summary>
        public string DisplayFormat { get; set; }

        /// <summary>
        /// Constructor
        /// </summary>
        public DateDT()
        {
            // "d" is the short date pattern of the current culture, so the displayed text varies
            // by machine.
            DisplayFormat = "d";
        }

        /// <summary>
        /// Name
        /// </summary>
        public string Name
        {
            get { return "Data"; }
        }

        /// <summary>
        /// Base framework type
        /// </summary>
        public Type BaseType
        {
            get { return typeof(DateTime); }
        }

        /// <summary>
        /// Parses date
        /// </summary>
        /// <param name="value">Text representation of a date</param>
        /// <param name="format">Date format</param>
        /// <param name="result">Parsed date</param>
        /// <returns>True if parsing succeeded, otherwise false</returns>
        private bool TryParseExact(string value, string format, out DateTime result)
        {
            // ParseExact failures of any kind become false with result set to DateTime.MinValue,
            // so the fallback chain below never throws from here.
            bool okay = false;
            try
            {
                result = DateTime.ParseExact(value, format, null);
                okay = true;
            }
            catch
            {
                result = default(DateTime);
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
            // Exports always use the first format that GetValueFromImport tries, so exported dates
            // read back to the same day.
            return ((DateTime)value).ToString("yyyy.MM.dd");
        }

        /// <summary>
        /// Parses string value
        /// </summary>
        /// <param name="value">String value to parse</param>
        /// <returns>Parsed value</returns>
        public object GetValueFromImport(string value)
        {
            DateTime result;
            // A space-padded part such as " 5" becomes "05", and '-' or '/' separators become '.',
            // so one set of dotted formats covers them all. A null value throws here.
            string val = value.Replace(" ", "0").Replace("-", ".").Replace("/", ".");
            // The first format that matches wins, with four-digit years tried first. The last
            // fallback parses the original text by culture rules. If everything fails,
            // DateTime.MinValue is returned, not an error.
            if (!TryParseExact(val, "yyyy.MM.dd", out result))
                if (!TryParseExact(val, "dd.MM.yyyy", out result))
                    if (!TryParseExact(val, "dd.MM.yy", out result))
                        if (!TryParseExact(val, "yy.MM.dd", out result))
                            if (!TryParseExact(val, "yyyyMMdd", out result))
                                DateTime.TryParse(value, out result);
            return result;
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
                // A null or non-DateTime value fails the cast and yields false. Both bounds are
                // inclusive.
                DateTime date = (DateTime)value;
                if (MinValue.HasValue)
                {
                    if (date < MinValue.Value)
                        throw new ArgumentOutOfRangeException();
                }
                if (MaxValue.HasValue)
                {
                    if (date > MaxValue.Value)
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
        /// Gets an user friendly text representation of value
        /// </summary>
        /// <param name="value">Value</param>
        /// <returns>User frindly text representation of value</returns>
        public string GetValueFormattedForDisplay(object value)
        {
            string result = null;
            // Null gives null. Otherwise DisplayFormat is applied with the current culture.
            if (value != null)
                result = ((DateTime)value).ToString(DisplayFormat);

            return result;
        }
    }
}
