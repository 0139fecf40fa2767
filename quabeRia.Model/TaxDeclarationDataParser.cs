/*
 * Turns one batch of key=value lines into a TaxDeclarationData. Each line is split at its first
 * separator and trimmed, and a line with an empty key or value is skipped. The Nazwa and Typ tags,
 * matched without regard to case, set the custom name and the type once each; every other key goes
 * through TaxDeclarationKeyParser into the field collection. Problems do not stop parsing but are
 * added as messages to ImportErrors, and only a missing type makes Parse return null.
 */
using System;
using System.Collections.Generic;
using quabeRia.Entities;

namespace quabeRia.Model
{
	public class TaxDeclarationDataParser : ITaxDeclarationDataParser
	{
		public const string KEY_VALUE_SEPARATOR = "=";
		public const string TAX_DECLARATION_CUSTOM_NAME_TAG = "Nazwa";
		public const string TAX_DECLARATION_TYPE_TAG = "Typ";

		TaxDeclarationData _td;

		bool _isSetName = false, _isSetType = false;

        public readonly string DoubleNameTag = "Podwójny tag ``{0}``";
        public readonly string DoubleTypeTag = "Podwójny tag ``{0}``";
        public readonly string DoubleTag = "Podwójny tag ``{0}``";

        public readonly string InvalidTaxDeclarationType = "Tag Typ zawiera niepoprawna wartość";
        public readonly string TypeTagIsMissing = "Brakuje taga 'Typ'";
        public readonly string InvalidTag = "Błąd w tagu ``{0}``";

        public TaxDeclarationDataParser()
		{
            ImportErrors = new List<string>();
			_isSetName = false;
			_isSetType = false;
		}

        public string KeyValueSeparator { get { return KEY_VALUE_SEPARATOR; } }
		public List<string> ImportErrors { get; private set; }

		/// <summary>
		/// Parser state is reset on each call so one instance can parse several batches;
		/// ImportErrors collects the errors of every call until the provider starts a new import.
		/// </summary>
		public TaxDeclarationData Parse(List<string> inputData)
		{
			_isSetName = false;
			_isSetType = false;

			_td = new TaxDeclarationData();

			foreach (string pair in inputData) 
			{
				// Each line must contain the separator, which the provider makes sure of before
				// calling Parse. For example, "Typ = PIT-11" gives key "Typ" and value "PIT-11",
				// and "A=b=c" gives key "A" and value "b=c".
				int separatorPosition = pair.IndexOf(KEY_VALUE_SEPARATOR);
				string key = pair.Substring(0, separatorPosition).Trim();
				string value = pair.Substring(separatorPosition+1).Trim();

				if (!String.IsNullOrEmpty(key) && !string.IsNullOrEmpty(value))
				{
					if (key.ToUpper() == TAX_DECLARATION_CUSTOM_NAME_TAG.ToUpper())
					{
						SetName(value);
					}
					else if (key.ToUpper() == TAX_DECLARATION_TYPE_TAG.ToUpper())
					{
						SetType(value);
					}
					else
					{
						if (key.ToUpper() != "")
						{
							SetField(key, value);
						}						
					}				
				}
			}

			// A batch without a type is no declaration: it is reported and null is returned.
			if (!_isSetType)
			{
				ImportErrors.Add(TypeTagIsMissing);
				return null;
			}

			return _td;
		}

		private void SetName(string value)
		{
			// The first Nazwa wins. A later one is reported with its value rather than its key.
			if (!_isSetName)
			{
				_td.CustomName = value;
				_isSetName = true;
			}
			else
			{
				string error = String.Format(DoubleNameTag, value);
				ImportErrors.Add(error);
			}						
		}

		private void SetType(string value)
		{
			if (!_isSetType)
			{
				try
				{
                    // The two combined type names are stored as single codes; any other value is
                    // stored as given.
                    if (value == "IFT-1/IFT-1R")
                    {
                        value = "IFT-1NR";
                    }
                    else if (value == "IFT-1M/IFT-1RM")
                    {
                        value = "IFT-1MR";
                    }
					_td.TaxDeclarationType = value;
					_isSetType = true;
				} 
				catch 
				{
					ImportErrors.Add(InvalidTaxDeclarationType);
				}				
			}
			else
			{
				string error = String.Format(DoubleTypeTag, value);
				ImportErrors.Add(error);
			}
		}

		private void SetField(string key, string value)
		{
			try
			{
                string parsedKey = new TaxDeclarationKeyParser(key).GetParsedKey();
                // An ArgumentException, whether from the key parser or from the Add, is reported
                // as a duplicate tag. Any other failure is reported as an invalid tag.
                _td.TaxDeclarationFields.Add(parsedKey, value);
			}
            catch (ArgumentException)
            {
                string error = String.Format(DoubleTag, key);
                ImportErrors.Add(error);
            }
			catch
			{
				string error = String.Format(InvalidTag, key);
				ImportErrors.Add(error);
			}

		}
	}
}
