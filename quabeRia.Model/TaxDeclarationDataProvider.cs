using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using quabeRia.Entities;

namespace quabeRia.Model
{
	public class TaxDeclarationDataProvider : ITaxDeclarationDataProvider
	{
		public const string BATCH_SEPARATOR = "///";

		private readonly ITaxDeclarationDataParser _taxDeclarationDataParser;
		private List<string> _inputData;
		private readonly List<List<string>> _rawData; //per deklaracja

		public TaxDeclarationDataProvider(ITaxDeclarationDataParser taxDeclarationDataParser) 
		{
			if (taxDeclarationDataParser == null) throw new ArgumentNullException("taxDeclarationDataParser");
			_taxDeclarationDataParser = taxDeclarationDataParser;
			_rawData = new List<List<string>>();
		}

		public int ValidTaxDeclarationCount { get; private set; }
		public int InvalidTaxDeclarationCount { get; private set; }

		public TaxDeclarationData GetTaxDeclarationDataFromXml(string xmlFilePath)
		{
			XmlDocument doc = new XmlDocument();
			// With XmlResolver set to null, external entities and DTDs are not fetched while
			// loading.
			doc.XmlResolver = null;
			doc.Load(xmlFilePath);
			XmlNode n = doc.SelectSingleNode("//Deklaracja/Naglowek/KodFormularza");

			if (n != null)
			{
				FileInfo fileInfo = new FileInfo(xmlFilePath);
				// The custom name is the file name without its extension, e.g. "pit.xml" gives
				// "pit".
				string customName = fileInfo.Name.Substring(0, fileInfo.Name.Length - fileInfo.Extension.Length);

				var td = new TaxDeclarationData();
				td.IsXml = true;
				td.TaxDeclarationType = n.InnerText;
				td.XmlDocument = doc;
				td.CustomName = customName;
				// The counters are assigned rather than incremented, so one XML import always
				// reports a count of 1 in one of them.
				ValidTaxDeclarationCount = 1;
				return td;
			}
			
			InvalidTaxDeclarationCount = 1;
			throw new InvalidOperationException("Nie zaimportowano. Niepoprawna struktura dokumentu xml.");
		}

		/// <summary>
		/// One call is one import: it starts with no batches, zero counts and no earlier errors.
		/// </summary>
		public List<TaxDeclarationData> GetTaxDeclarationData(List<string> inputData)
		{
			List<TaxDeclarationData> tdList = new List<TaxDeclarationData>();
			_rawData.Clear();
			ValidTaxDeclarationCount = 0;
			InvalidTaxDeclarationCount = 0;
			_taxDeclarationDataParser.ImportErrors.Clear();
			_inputData = inputData;
			if (_inputData.Count > 0)
			{
				RemoveNullItems();
				TrimItems();
				RemoveUnnecessaryItems();
				if (_inputData.Count > 0)
				{
					ParseRawData();					
				}
				foreach (List<string> singleDeclarationRawData in _rawData)
				{
					TaxDeclarationData td = _taxDeclarationDataParser.Parse(singleDeclarationRawData);
					// Parse gives null for a batch without a type; a batch with other errors still
					// counts as valid here.
					if (td != null)
					{
						ValidTaxDeclarationCount++;
						tdList.Add(td);
					}
					else
					{
						InvalidTaxDeclarationCount++;
					}
				}
			}
			return tdList;
		}

		private void RemoveNullItems()
		{
			// Goes backwards so RemoveAt does not shift items that are still to be checked.
			for (int i = _inputData.Count; i > 0; i--)
			{
				if (_inputData[i-1] == null) _inputData.RemoveAt(i - 1);
			}
		}

		private void TrimItems()
		{
			string[] inputArr = _inputData.ToArray();
			_inputData.Clear();
			foreach (string item in inputArr)
			{
				_inputData.Add(item.Trim());
			}
		}

		private void RemoveUnnecessaryItems()
		{
			//usuwanie elementow nie zawierajacych kropko-przecinka i ukosnikow z lewej i prawej
			string[] inputArr = _inputData.ToArray();

			for (int i = 0; i < inputArr.Length; i++)
			{
				// Keeps only key=value lines and "///" batch separators; List.Remove deletes the
				// first equal item, which is the same text either way.
				if (!inputArr[i].Contains(_taxDeclarationDataParser.KeyValueSeparator) && inputArr[i] != BATCH_SEPARATOR)
				{
					_inputData.Remove(inputArr[i]);
				}
			}

			// usuwanie elementow powtarzajacych sie 	
			RemoveRepeatedItems();

			//usuwanie ukosnika po prawej i po lewej
			if (_inputData.Count > 0 && _inputData[0] == BATCH_SEPARATOR)
			{
				_inputData.RemoveAt(0);
			}

			if (_inputData.Count > 0 && _inputData[_inputData.Count - 1] == BATCH_SEPARATOR)
			{
				_inputData.RemoveAt(_inputData.Count - 1);
			}
		}

		private void RemoveRepeatedItems() 
		{
			// Equal neighbouring lines, such as consecutive separators, are dropped so empty
			// batches do not appear. Going backwards, RemoveAt takes out the neighbour itself.
			if (_inputData.Count > 2)
			{
				string[] inputArr = _inputData.ToArray();

				for (int i = inputArr.Length - 1; i > 0; i--)
				{
					if (inputArr[i] == inputArr[i - 1])
					{
						_inputData.RemoveAt(i);
					}
				}
			}			
		}

		/// <summary>
		/// Splits on "///" into one list per declaration; the final group is added after the loop
		/// because it has no separator after it.
		/// </summary>
		private void ParseRawData()
		{
			// grupowanie deklaracji
			List<string> tmpRawData = new List<string>();

			foreach (string item in _inputData)
			{
				if (item.Trim() != BATCH_SEPARATOR)
				{
					tmpRawData.Add(item.Trim());
				}
				else
				{
					_rawData.Add(tmpRawData);
					tmpRawData = new List<string>();
				}
			}
			_rawData.Add(tmpRawData);
		}
	}
}
