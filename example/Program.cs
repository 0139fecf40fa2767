using System;
using System.Collections.Generic;
using System.IO;
using quabeRia.Entities;
using quabeRia.Model;

namespace quabeRia.Example
{
    /// <summary>
    /// Reads the declarations of the import file shipped beside the program and prints each with
    /// its fields, then the import errors.
    /// </summary>
    internal static class Program
    {
        /// <summary>
        /// Runs only the import part: reads the declarations file, parses it and prints the result.
        /// No signing is done here.
        /// </summary>
        private static void Main()
        {
            // The file is looked up next to the executable, not in the current working directory.
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "deklaracje.txt");
            // The reader is chosen by the file extension, so renaming the file changes which
            // reader is used.
            List<string> lines = FileReaderFactory.GetFileReader(Path.GetExtension(path)).GetTextFileLinesFromFile(path);

            TaxDeclarationDataParser parser = new TaxDeclarationDataParser();
            TaxDeclarationDataProvider provider = new TaxDeclarationDataProvider(parser);
            foreach (TaxDeclarationData declaration in provider.GetTaxDeclarationData(lines))
            {
                Console.WriteLine("{0}: {1}", declaration.TaxDeclarationType, declaration.CustomName);
                foreach (KeyValuePair<string, string> field in declaration.TaxDeclarationFields)
                {
                    Console.WriteLine("    {0} = {1}", field.Key, field.Value);
                }
            }
            // Errors are read after the loop, once every declaration has gone through the parser.
            foreach (string error in parser.ImportErrors)
            {
                Console.WriteLine("Błąd importu: " + error);
            }
        }
    }
}
