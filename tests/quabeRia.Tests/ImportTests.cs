/*
 * Exercises the import path from lines to declaration data. TaxDeclarationDataParser turns one
 * batch of key=value lines into a declaration and records problems in ImportErrors.
 * TaxDeclarationDataProvider splits input on /// lines, hands each batch to the parser and counts
 * valid and invalid results. The input comes from plain lists, a text file or a DBF file, and a
 * last test imports a whole XML document by its form code; the DBF test depends on the saved
 * configuration and the thread culture.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using quabeRia.Model;
using quabeRia.TaxDeclarationFormContracts.DataTypes;
using Xunit;
using Config = quabeRia.Configurator;

namespace quabeRia.Tests
{
    public class ImportTests
    {
        [Fact]
        public void BatchesBecomeDeclarations()
        {
            TaxDeclarationDataParser parser = new TaxDeclarationDataParser();
            TaxDeclarationDataProvider provider = new TaxDeclarationDataProvider(parser);

            // The null line and the line without an equals sign are skipped silently. Keys and
            // values are trimmed, the empty P_2 value is dropped, and two /// in a row produce no
            // empty declaration.
            var declarations = provider.GetTaxDeclarationData(new List<string>
            {
                null, "komentarz bez separatora", " typ = PIT-11 ", "Nazwa=Jan", "P_1=10", "P_2=",
                "///", "///", "Typ=IFT-1/IFT-1R", "Nazwa=Firma", "P_1=x", "///"
            });

            Assert.Equal(2, declarations.Count);
            Assert.Equal(2, provider.ValidTaxDeclarationCount);
            Assert.Equal("PIT-11", declarations[0].TaxDeclarationType);
            Assert.Equal("Jan", declarations[0].CustomName);
            Assert.Equal(new Dictionary<string, string> { { "P_1", "10" } }, declarations[0].TaxDeclarationFields);
            // The type IFT-1/IFT-1R is stored as IFT-1NR.
            Assert.Equal("IFT-1NR", declarations[1].TaxDeclarationType);
            Assert.Empty(parser.ImportErrors);
        }

        [Fact]
        public void ParserReportsDoubledInvalidAndMissingTags()
        {
            TaxDeclarationDataParser parser = new TaxDeclarationDataParser();

            // Within one batch the first value of a repeated tag wins, and each later Typ, Nazwa
            // and P_1 is reported as doubled. A key starting with a digit is reported but does not
            // stop the batch. IFT-1M/IFT-1RM is stored as IFT-1MR.
            var data = parser.Parse(new List<string> { "Typ=IFT-1M/IFT-1RM", "Typ=PIT-11", "Nazwa=A", "Nazwa=B", "P_1=1", "P_1=2", "1abc=3" });
            Assert.Equal("IFT-1MR", data.TaxDeclarationType);
            Assert.Equal("A", data.CustomName);
            Assert.Equal("1", data.TaxDeclarationFields["P_1"]);
            Assert.Equal(new[] { "Podwójny tag ``PIT-11``", "Podwójny tag ``B``", "Podwójny tag ``P_1``", "Błąd w tagu ``1abc``" }, parser.ImportErrors);

            // A batch without Typ yields null, and its message lands fifth, after the four earlier
            // ones. This shows that ImportErrors keeps collecting across Parse calls on one
            // parser.
            Assert.Null(parser.Parse(new List<string> { "P_1=1" }));
            Assert.Equal(parser.TypeTagIsMissing, parser.ImportErrors[4]);
        }

        [Fact]
        public void EachImportListsTheErrorsOfAllItsBatches()
        {
            string path = Path.Combine(TestPaths.NewTempFolder(), "deklaracje.txt");
            // Four batches result: the first lacks Typ and has a key containing a space, the
            // second repeats P_1, and the third is clean. The empty batch between the two /// is
            // skipped, and the last batch counts even without a closing ///.
            File.WriteAllLines(path, new[]
            {
                "Nazwa=Bez typu", "P 21=5", "///", "Typ=PIT-11", "Nazwa=Jan", "P_1=10", "P_1=11", "///",
                "Typ=PIT-8AR", "Nazwa=Anna", "///", "///", "Typ=PIT-11", "Nazwa=Ewa"
            }, Encoding.GetEncoding(1250));
            TaxDeclarationDataParser parser = new TaxDeclarationDataParser();
            TaxDeclarationDataProvider provider = new TaxDeclarationDataProvider(parser);

            var declarations = provider.GetTaxDeclarationData(FileReaderFactory.GetFileReader(".txt").GetTextFileLinesFromFile(path));

            Assert.Equal(new[] { "Jan", "Anna", "Ewa" }, declarations.Select(d => d.CustomName));
            Assert.Equal(3, provider.ValidTaxDeclarationCount);
            Assert.Equal(1, provider.InvalidTaxDeclarationCount);
            // Errors follow input order. The bad key is reported before its own batch's missing
            // Typ, then comes the doubled P_1 of the second batch.
            Assert.Equal(new[] { "Błąd w tagu ``P 21``", parser.TypeTagIsMissing, "Podwójny tag ``P_1``" }, parser.ImportErrors);

            // A second call on the same provider resets both counters and the parser's
            // ImportErrors instead of adding to them.
            declarations = provider.GetTaxDeclarationData(new List<string> { "Typ=VAT-7", "Nazwa=Sklep" });
            Assert.Equal("Sklep", declarations.Single().CustomName);
            Assert.Equal(1, provider.ValidTaxDeclarationCount);
            Assert.Equal(0, provider.InvalidTaxDeclarationCount);
            Assert.Empty(parser.ImportErrors);
        }

        [Fact]
        public void EachDbfRecordIsOneDeclaration()
        {
            // Saving a default configuration fixes the DBF code page, whatever an earlier test
            // saved.
            Config.Configurator.SaveConfiguration(new Config.Configuration());
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            // The thread culture is pinned to pl-PL for the number conversion below, and restored
            // in finally so other tests keep theirs.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("pl-PL");
            try
            {
                TaxDeclarationDataProvider provider = new TaxDeclarationDataProvider(new TaxDeclarationDataParser());

                var declarations = provider.GetTaxDeclarationData(FileReaderFactory.GetFileReader(".dbf").GetTextFileLinesFromFile(TestPaths.Data("deklaracje.dbf")));

                Assert.Equal(new[] { "PIT-11", "PIT-8AR" }, declarations.Select(d => d.TaxDeclarationType));
                Assert.Equal(new[] { "Firma Łódź", "Firma B" }, declarations.Select(d => d.CustomName));
                // DecimalDT converts the imported text of P_1 back to a number, here 1500.
                Assert.Equal(1500m, new DecimalDT().GetValueFromImport(declarations[0].TaxDeclarationFields["P_1"]));
                Assert.Equal(2, provider.ValidTaxDeclarationCount);
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void XmlFileIsImportedByItsFormCode()
        {
            string folder = TestPaths.NewTempFolder();
            string valid = Path.Combine(folder, "pit.xml");
            string invalid = Path.Combine(folder, "inny.xml");
            File.WriteAllText(valid, "<Deklaracja><Naglowek><KodFormularza>PIT-11</KodFormularza></Naglowek></Deklaracja>");
            File.WriteAllText(invalid, "<Inny><Naglowek/></Inny>");
            TaxDeclarationDataProvider provider = new TaxDeclarationDataProvider(new TaxDeclarationDataParser());

            // The type is expected to come from Naglowek/KodFormularza and the custom name from
            // the file name without its extension, here pit.
            var data = provider.GetTaxDeclarationDataFromXml(valid);
            Assert.True(data.IsXml);
            Assert.Equal("PIT-11", data.TaxDeclarationType);
            Assert.Equal("pit", data.CustomName);
            Assert.Equal("Deklaracja", data.XmlDocument.DocumentElement.Name);

            // An unaccepted root element throws with this message, and InvalidTaxDeclarationCount
            // is still raised to 1, so the count is taken before the throw.
            var error = Assert.Throws<InvalidOperationException>(() => provider.GetTaxDeclarationDataFromXml(invalid));
            Assert.Equal("Nie zaimportowano. Niepoprawna struktura dokumentu xml.", error.Message);
            Assert.Equal(1, provider.InvalidTaxDeclarationCount);
        }
    }
}
