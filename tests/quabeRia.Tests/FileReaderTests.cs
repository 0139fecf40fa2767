/*
 * Checks that FileReaderFactory picks a reader by extension, regardless of case, and that each
 * reader turns bytes into lines. Text files are decoded by their byte order mark or else as
 * Windows-1250, and DBF files by the code page in the saved configuration. It also reads a DBF
 * table through DBFParser to check column types, and expects an unknown extension to throw.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using quabeRia.Entities;
using quabeRia.Model;
using Xunit;
using Config = quabeRia.Configurator;

namespace quabeRia.Tests
{
    public class FileReaderTests
    {
        [Fact]
        public void TextFileIsReadAsWindows1250UnlessItHasAByteOrderMark()
        {
            string folder = TestPaths.NewTempFolder();
            string ansi = Path.Combine(folder, "ansi.txt");
            string utf8 = Path.Combine(folder, "utf8.txt");
            // Raw code page 1250 bytes with no byte order mark force the fallback, while the
            // second file's UTF-8 mark must take precedence.
            File.WriteAllBytes(ansi, Encoding.GetEncoding(1250).GetBytes("Typ=PIT-11\r\nP_1=Łódź"));
            File.WriteAllText(utf8, "P_1=Żółw", new UTF8Encoding(true));

            Assert.Equal(new[] { "Typ=PIT-11", "P_1=Łódź" }, FileReaderFactory.GetFileReader(".TXT").GetTextFileLinesFromFile(ansi));
            Assert.Equal(new[] { "P_1=Żółw" }, FileReaderFactory.GetFileReader(".txt").GetTextFileLinesFromFile(utf8));
        }

        [Theory]
        [InlineData(CodePage.Mazovia, "mazovia.dbf")]
#pragma warning disable 618
        [InlineData(CodePage.Mazovia1, "mazovia.dbf")]
#pragma warning restore 618
        [InlineData(CodePage.Latin, "latin.dbf")]
        public void DbfFileIsReadWithTheConfiguredCodePage(CodePage codePage, string file)
        {
            // The code page is saved to the shared configuration, which later tests also read. The
            // obsolete Mazovia1 is expected to read the same file as Mazovia.
            Config.Configurator.SaveConfiguration(new Config.Configuration { CodePageDBF = codePage });

            // Character fields are padded with spaces to their width, which is why each line is
            // trimmed.
            var lines = FileReaderFactory.GetFileReader(".dbf").GetTextFileLinesFromFile(TestPaths.Data(file)).Select(l => l.TrimEnd()).ToList();

            Assert.Equal(new[] { "Typ=PIT-11", "Nazwa=" + (codePage == CodePage.Latin ? "Latin" : "Mazowsze"), "P_1=Łódź", "///" }, lines);
        }

        [Fact]
        public void DbfFieldsKeepTheirTypesAndValues()
        {
            var table = DBFParser.ReadDBF(TestPaths.Data("pola.dbf"), Encoding.GetEncoding(1250));

            // Unlike the reader, the parser keeps the padding. Numeric columns come back as
            // decimal or long, logical ones as bool, and an empty date as DBNull.
            Assert.Equal(new object[] { "Pierwszy  ", "         1", 12m, 5000000000L, true, DBNull.Value }, table.Rows[0].ItemArray);
            Assert.Equal(new object[] { "Drugi     ", "          ", -3.75m, -7L, false, new DateTime(2021, 3, 15, 12, 30, 0) }, table.Rows[1].ItemArray);
        }

        [Fact]
        public void UnknownExtensionIsRefused()
        {
            Assert.Equal("Nieznany typ pliku!", Assert.Throws<NotSupportedException>(() => FileReaderFactory.GetFileReader(".xls")).Message);
        }
    }
}
