/*
 * Contract for reading a text file at a path as a list of lines.
 */
using System.Collections.Generic;

namespace quabeRia.Model
{
    public interface IFileReader
    {
        List<string> GetTextFileLinesFromFile(string path);
    }
}
