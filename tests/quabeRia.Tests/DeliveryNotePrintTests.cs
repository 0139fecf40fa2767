/*
 * Checks the PDF made from a delivery note, printing into a spool folder, and how Adobe Reader's
 * version and settings are read from and written to the current user's registry. Each test gets a
 * confirmed declaration from the declaration controller tests, a fresh spool folder named in
 * QUABERIA_PRINT_SPOOL, and a configuration whose quoted reader path points at the repository's
 * pdfreader program. Printed files are expected in a spool subfolder named after the printer. The
 * PDF's XFA datasets are read back with iTextSharp to check the note header.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;
using iTextSharp.text.pdf;
using Microsoft.Win32;
using quabeRia.Entities;
using quabeRia.eUslugiProxy;
using quabeRia.Model;
using quabeRia.TaxDeclarationFormContracts;
using Xunit;
using Config = quabeRia.Configurator;

namespace quabeRia.Tests
{
    public class DeliveryNotePrintTests
    {
        private readonly TaxDeclaration declaration = new TaxDeclarationControllerTests().ConfirmedDeclaration();
        private readonly string spool = TestPaths.NewTempFolder();
        private readonly PrintManager printManager = new PrintManager(new PdfConstructor(), new LicenceManager(new RecordingLogger(), new EUslugiProxy()));

        public DeliveryNotePrintTests()
        {
            Environment.SetEnvironmentVariable("QUABERIA_PRINT_SPOOL", spool);
            Config.Configurator.SaveConfiguration(new Config.Configuration
            {
                AcrobatPath = "\"" + Path.Combine(TestPaths.RepositoryRoot(), "stubs", "PdfReaderStandIn", "pdfreader") + "\""
            });
        }

        [Fact]
        public void DeliveryNotePdfHoldsTheNoteHeader()
        {
            // The PDF is built from the declaration's delivery note; its header must start with
            // the user element and carry the subject type, the NIP and the reference number.
            FileInfo pdf = new PdfConstructor().GetDelivaryNoteFilePath(declaration);

            XmlNode header = ReadHeader(pdf.FullName);
            Assert.Equal("Uzytkownik", header.FirstChild.Name);
            Assert.Equal("1", header["Uzytkownik"].InnerText);
            Assert.Equal("2", header["Podmiot"]["RodzajPodmiotu"].InnerText);
            Assert.Equal("1234567890", header["Podmiot"]["NIP"].InnerText);
            Assert.Equal(declaration.ReferenceNumber, header["IdentyfikatorDokumentu"].InnerText);
            // The reference number is added only in the PDF, and the declaration's own note must
            // stay without it.
            Assert.Empty(declaration.DeliveryNote.GetElementsByTagName("IdentyfikatorDokumentu"));
            // Opening with FileShare.None succeeds only if no handle to the PDF was left open.
            using (File.Open(pdf.FullName, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
            {
            }
        }

        [Fact]
        public void PrintedDocumentsLandInTheSpool()
        {
            printManager.PrintDeliveryNote(declaration, "Drukarka biurowa");
            // The single file in the printer's spool folder must be a PDF whose header carries the
            // declaration's reference number.
            Assert.Equal(declaration.ReferenceNumber, ReadHeader(Directory.GetFiles(Path.Combine(spool, "Drukarka biurowa")).Single())["IdentyfikatorDokumentu"].InnerText);

            // The declaration is printed while an Adobe Reader 10.0 key exists. The key tree is
            // deleted afterwards even if printing throws, so it cannot affect the registry tests.
            Registry.CurrentUser.CreateSubKey(@"Software\Adobe\Reader\10.0").Close();
            try
            {
                printManager.PritTaxDeclaration(new TestForm(false), new SignatureInformation { SignatureDate = DateTime.Now }, "Drukarka 2");
            }
            finally
            {
                Registry.CurrentUser.DeleteSubKeyTree(@"Software\Adobe");
            }
            // The spooled file must read exactly this text, with the licence flag false and the
            // signed flag true.
            Assert.Equal("%PDF-1.4 licensed=False signed=True", File.ReadAllText(Directory.GetFiles(Path.Combine(spool, "Drukarka 2")).Single()));
        }

        [Fact]
        public void PrintingWithoutAReaderPathFails()
        {
            // An empty configuration has no reader path, so printing must throw with this message.
            Config.Configurator.SaveConfiguration(new Config.Configuration());

            Assert.Equal("Brak ustawionej domyślnej drukarki PDF w systemie",
                Assert.Throws<ArgumentException>(() => printManager.PrintDeliveryNote(declaration, "Drukarka")).Message);
        }

        [Fact]
        public void ReaderVersionAndConfigurationLiveInTheRegistry()
        {
            AdobeReaderHelper helper = new AdobeReaderHelper();
            // Without any Adobe key the version is 0 and no settings are found.
            Assert.Equal(0, helper.GetReaderVersion());
            Assert.Null(helper.GetReaderConfig());

            using (RegistryKey root = Registry.CurrentUser.CreateSubKey(@"Software\Adobe\Acrobat Reader"))
            {
                root.CreateSubKey("9.0").Close();
                root.CreateSubKey("DC").Close();
                root.CreateSubKey("Ustawienia").Close();
            }
            try
            {
                // Among the 9.0, DC and Ustawienia subkeys, the result must be 12; the non-version
                // key is not counted.
                Assert.Equal(12, helper.GetReaderVersion());
                helper.SaveReaderConfig(new AdobeReaderConfig { HideDocumentMessageBar = true, HideNoSaveWarning = true });

                AdobeReaderConfig config = helper.GetReaderConfig();
                Assert.True(config.HideDocumentMessageBar);
                Assert.True(config.HideNoSaveWarning);
                Assert.False(config.HighlightRequiredFields);

                // After the tree is removed, a Reader 11.0 key with Preferences must give version
                // 11, and settings saved there must read back.
                Registry.CurrentUser.DeleteSubKeyTree(@"Software\Adobe");
                Registry.CurrentUser.CreateSubKey(@"Software\Adobe\Reader\11.0\Preferences").Close();
                Assert.Equal(11, helper.GetReaderVersion());
                helper.SaveReaderConfig(new AdobeReaderConfig { HighlightRequiredFields = true });
                Assert.True(helper.GetReaderConfig().HighlightRequiredFields);
            }
            finally
            {
                Registry.CurrentUser.DeleteSubKeyTree(@"Software\Adobe");
            }
        }

        /// <summary>
        /// Returns the first element under the datasets' data root, which is the note header. The
        /// reader is closed in finally so the file is not left locked.
        /// </summary>
        private static XmlNode ReadHeader(string path)
        {
            PdfReader reader = new PdfReader(path);
            try
            {
                return new XfaForm(reader).DatasetsNode.FirstChild.FirstChild;
            }
            finally
            {
                reader.Close();
            }
        }
    }
}
