#region Using
using System;
using System.Text;
using System.IO;
using quabeRia.Common;
using quabeRia.Entities;
using System.Data;
using quabeRia.Configurator;
#endregion

namespace quabeRia.Model
{
    /// <summary>
    /// Turns each DBF record into "column=value" lines, followed by the provider's batch separator,
    /// so each record is one declaration.
    /// </summary>
    public class DbfFileReader : IFileReader
    {
        #region Constructors

        public DbfFileReader()
        {
        }

        #endregion

        #region Private Fields
        private FileInfo file;
        private CodePage currentCodePage;
        #endregion

        #region IFileReader Members

        /// <summary>
        /// Metoda zczytuje zawartość pliku dbf i zapisuje jej treść do obiektu typu List
        /// </summary>
        /// <param name="path">Ścieżka do pliku dbf</param>
        public System.Collections.Generic.List<string> GetTextFileLinesFromFile(string path)
        {
            if (path == null)
            {
                throw new ArgumentNullException("path");
            }

            // The code page is read from configuration on every call and kept in a field, so one
            // instance serves one call at a time.
            currentCodePage = quabeRia.Configurator.Configurator.GetCurrentConfiguration().CodePageDBF;

            file = new FileInfo(path);

            return parseDBF();
        }

        #endregion

        #region Parsing Methods

        /// <summary>
        /// Metoda parsująca pliki z rozszerzeniem dbf
        /// </summary>
        System.Collections.Generic.List<string> parseDBF()
        {
            var stringList = new System.Collections.Generic.List<string>();

            // Bytes are decoded as code page 1250 first. ChangeEncoding then remaps the text
            // according to the configured DBF code page.
            var dataTable = DBFParser.ReadDBF(file.FullName, Encoding.GetEncoding(1250));

            foreach (DataRow row in dataTable.Rows)
            {
                foreach(DataColumn column in dataTable.Columns)
                {
                    var columnName = column.ColumnName;
                    // A null cell turns into an empty string, which gives a line such as "NAME=".
                    var columnValue = ChangeEncoding(row[column].ToString());

                    stringList.Add(columnName + "=" + columnValue);
                }

                // Marks the end of each record. A file with no rows gives an empty list.
                stringList.Add(TaxDeclarationDataProvider.BATCH_SEPARATOR);
            }

            return stringList;
        }

        /// <summary>
        /// Default and any unrecognised code page return the text unchanged.
        /// </summary>
        private string ChangeEncoding(string text)
        {
            string value;
            switch (currentCodePage)
            {
                case CodePage.Default:
                    value = text;
                    break;
                case CodePage.Mazovia:
                    value = Mazowia.MazToWin(text);
                    break;
                case CodePage.Latin:
                    value = Latin.LatToWin(text);
                    break;
                default:
                    value = text;
                    break;
            }
            return value;
        }

        #endregion
    }
}
