/*
 * Supplies the helpers and fakes the other test classes share: test data and temp folder paths, a
 * logger and a progress reporter that record their calls, an in-memory repository, and a fixed
 * PIT-11 form and form type. The repository copies a declaration on every write and read, so
 * callers see a change only after saving it; the controller tests depend on this. TestForm fixes
 * NIP, amount and XML, and lets each test choose whether it is processed online and which
 * validation errors it reports.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using quabeRia.Common;
using quabeRia.DataAccess.Contracts;
using quabeRia.Entities;
using quabeRia.TaxDeclarationFormContracts;
using Xunit;

// The tests share the user's configuration, licence file, certificate store and registry.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace quabeRia.Tests
{
    internal static class TestPaths
    {
        public static string Data(string name)
        {
            // Test data files are expected in a TestData folder beside the test assembly.
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TestData", name);
        }

        public static string RepositoryRoot()
        {
            // Walks up parent folders from the assembly folder to the first one containing a stubs
            // folder.
            DirectoryInfo dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (!Directory.Exists(Path.Combine(dir.FullName, "stubs")))
            {
                dir = dir.Parent;
            }
            return dir.FullName;
        }

        public static string NewTempFolder()
        {
            // A new GUID in N format, 32 hex digits without dashes, gives each call its own
            // folder, so tests do not collide on file names.
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }
    }

    internal class RecordingLogger : IExceptionLogger
    {
        public readonly List<string> Messages = new List<string>();

        public void LogException(Exception ex, string message)
        {
            // The lock keeps concurrent LogException calls from corrupting the list.
            lock (Messages)
            {
                // The message and the exception text are joined with no separator.
                Messages.Add(message + ex.Message);
            }
        }
    }

    internal class RecordingReporter : IProgressReporter
    {
        /// <summary>
        /// Total stays -1 until ReportStartWork runs, so a missing start can be told apart from a
        /// start with zero items.
        /// </summary>
        public int Total = -1;
        /// <summary>
        /// Each reported amount is kept in call order, not summed.
        /// </summary>
        public readonly List<int> Progress = new List<int>();
        public bool Ended;

        public void ReportStartWork(int total) { Total = total; }
        public void ReportProgress(int amount) { Progress.Add(amount); }
        public void ReportEndWork() { Ended = true; }
    }

    /// <summary>
    /// Keeps copies, as a database would, so a change is seen only once it is saved.
    /// </summary>
    internal class InMemoryTaxDeclarationRepository : ITaxDeclarationRepository
    {
        private readonly Dictionary<int, TaxDeclaration> rows = new Dictionary<int, TaxDeclaration>();
        private int nextId = 1;

        public void AddTaxDeclaration(TaxDeclaration taxDeclaration)
        {
            // Ids start at 1 and are not reused after a delete. As with a database insert, the id
            // is written onto the caller's object before the copy is stored.
            taxDeclaration.Id = nextId++;
            rows[taxDeclaration.Id] = Copy(taxDeclaration);
        }

        /// <summary>
        /// An unknown id throws KeyNotFoundException from the dictionary.
        /// </summary>
        public TaxDeclaration GetTaxDeclarationById(int id) { return Copy(rows[id]); }
        /// <summary>
        /// Update replaces the whole stored row with a new copy.
        /// </summary>
        public void UpdateTaxDeclaration(TaxDeclaration taxDeclaration) { rows[taxDeclaration.Id] = Copy(taxDeclaration); }
        public void DeleteTaxDeclaration(int id) { rows.Remove(id); }

        public List<TaxDeclarationSummary> GetTaxDeclarationsFromFolder(Folder folder, TaxPayer taxPayer)
        {
            // Filters by both folder and payer id. The rows are cast to TaxDeclarationSummary, not
            // copied.
            return rows.Values.Where(t => t.Folder == folder && t.TaxPayerID == taxPayer.Id).Cast<TaxDeclarationSummary>().ToList();
        }

        public int GetTaxDeclarationCountForTaxPayer(int taxPayerId)
        {
            return rows.Values.Count(t => t.TaxPayerID == taxPayerId);
        }

        public Dictionary<Folder, int> GetTaxDeclarationCountInFolders(TaxPayer taxPayer)
        {
            // Only folders holding at least one declaration of the payer appear as keys.
            return rows.Values.Where(t => t.TaxPayerID == taxPayer.Id).GroupBy(t => t.Folder).ToDictionary(g => g.Key, g => g.Count());
        }

        private static TaxDeclaration Copy(TaxDeclaration source)
        {
            TaxDeclaration copy = new TaxDeclaration();
            // Reflection copies every writable public property. Reference values such as byte
            // arrays and XmlDocument are shared with the source, so only the top-level values are
            // independent.
            foreach (var property in typeof(TaxDeclaration).GetProperties().Where(p => p.CanWrite))
            {
                property.SetValue(copy, property.GetValue(source));
            }
            return copy;
        }
    }

    internal class TestFormType : ITaxDeclarationFormType
    {
        public bool SupportedForOnlineProcessing { get; set; }
        /// <summary>
        /// The type always reports PIT-11. Only SupportedForOnlineProcessing varies, and the
        /// controller tests use it to choose between Imported and Sent.
        /// </summary>
        public string Type { get { return "PIT-11"; } }
        public object GetProperty(string property) { return null; }

        /// <summary>
        /// The three creation methods throw NotSupportedException; forms are built with the
        /// TestForm constructor instead.
        /// </summary>
        public ITaxDeclarationForm CreateFromDictionary(Dictionary<string, string> dictionary) { throw new NotSupportedException(); }
        public ITaxDeclarationForm CreateFromXML(XmlDocument xml) { throw new NotSupportedException(); }
        public ITaxDeclarationForm CreateEmpty() { throw new NotSupportedException(); }
        public IEnumerable<TaxDeclarationField> Fields { get { return new TaxDeclarationField[0]; } }
        public IEnumerable<TaxDeclarationSection> Sections { get { return new TaxDeclarationSection[0]; } }
        public string BaseType { get { return Type; } }
        public bool SupportsDictionaryImport { get { return true; } }
        public string DisplayName { get { return Type; } }
        public string Description { get { return Type; } }
        public bool RequiresSigning { get { return true; } }
        public DateTime ValidSince { get { return new DateTime(2020, 1, 1); } }
        public int Version { get { return 1; } }
        public bool VersionIsAvailable { get { return false; } }
        public string VersionDescription { get { return "1"; } }
        public int SelectVersion(Dictionary<string, string> values) { return 1; }
        public int SelectVersion(XmlDocument xml) { return 1; }
    }

    internal class TestForm : ITaxDeclarationForm
    {
        public TestForm(bool online, params string[] errors)
        {
            // Each form gets its own type object, so the online flag belongs to that form alone.
            Type = new TestFormType { SupportedForOnlineProcessing = online };
            // With params, passing no errors gives an empty array, so Validate returns no errors
            // rather than null.
            Errors = errors;
            XML = new XmlDocument();
            // A minimal declaration XML whose form code matches the type, PIT-11.
            XML.LoadXml("<Deklaracja><Naglowek><KodFormularza>PIT-11</KodFormularza></Naglowek></Deklaracja>");
        }

        public string[] Errors { get; private set; }
        public ITaxDeclarationFormType Type { get; private set; }
        public XmlDocument XML { get; private set; }
        public string NIP { get { return "1234567890"; } }
        public decimal Amount { get { return 12.5m; } }
        public string[] Validate() { return Errors; }
        public object GetProperty(string property) { return null; }

        public string GetPdfFile(SignatureInformation signer, bool isLicensed, bool showDigitallySigned)
        {
            // GetTempFileName creates an empty file. The PDF is written to that name with .pdf
            // appended, which is a separate file.
            return GetPdfFile(signer, isLicensed, showDigitallySigned, Path.GetTempFileName() + ".pdf");
        }

        public string GetPdfFile(SignatureInformation signer, bool isLicensed, bool showDigitallySigned, string pdfFileName)
        {
            // Writes a short text marker recording both flags, not a real PDF, so a test can read
            // back which flags were passed.
            File.WriteAllText(pdfFileName, "%PDF-1.4 licensed=" + isLicensed + " signed=" + showDigitallySigned);
            return pdfFileName;
        }
    }
}
