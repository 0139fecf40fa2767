using System.Collections.Generic;
using System.IO;
using System.Text;

namespace quabeRia.Model
{
    /// <summary>
    /// Reads the lines of a text file written in Windows-1250; a byte-order mark at the start of
    /// the file chooses its own encoding instead.
    /// </summary>
    public class TextFileReader : IFileReader
    {
        public List<string> GetTextFileLinesFromFile(string path)
        {
            return new List<string>(File.ReadAllLines(path, Encoding.GetEncoding(1250)));
        }
    }
}
