/*
 * Runs the program's eUslugi proxy, usage log, download manager and licence manager against an
 * eUslugi server started in-process on a fixed port. The server uses a fresh temporary folder as
 * its storage. Tests publish files by writing them to folder/name/version/file and read what the
 * server recorded from that same folder. Dispose stops the server and deletes the licence file in
 * the application folder, so no licence carries over between tests.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using quabeRia.Entities;
using quabeRia.eUslugiProxy;
using quabeRia.Model;
using quabeRia.TaxDeclarationFormContracts;
using Xunit;
using Config = quabeRia.Configurator;

namespace quabeRia.Tests
{
    /// <summary>
    /// Runs against the eUslugi stand-in on the port that App.config names.
    /// </summary>
    public class EUslugiTests : IDisposable
    {
        private const int Port = 18561;
        /// <summary>
        /// The licence lives in the application folder, not in the per-test folder, which is why
        /// Dispose deletes it.
        /// </summary>
        private static readonly string LicenceFile = Path.Combine(Config.Configurator.ApplicationFolder, Constants.LicenseFileName);
        private readonly string folder = TestPaths.NewTempFolder();
        private readonly EUslugiStandIn.EUslugiStandIn server;
        private readonly RecordingLogger logger = new RecordingLogger();

        public EUslugiTests()
        {
            server = new EUslugiStandIn.EUslugiStandIn(Port, folder);
            server.Start();
        }

        public void Dispose()
        {
            server.Stop();
            File.Delete(LicenceFile);
        }

        [Fact]
        public void UsageLogReachesTheServerHashedAndCut()
        {
            // The user and payer names are longer than the server keeps, so the log shows how they
            // are cut.
            new ProgramUsageLog(new EUslugiProxy(), logger).LogUsage(new UsageLog
            {
                UserName = new string('u', 100),
                TaxPayerName = new string('p', 70),
                NIP = "1234567890",
                TaxDeclarationType = "PIT-11",
                SignerName = new SignatureInformation { Name = "Jan", Surname = "Kowalski", Organization = "Firma" },
                NumberOfDeclarations = 3
            });

            string log = Path.Combine(folder, EUslugiStandIn.EUslugiStandIn.UsageLogFileName);
            // The log may appear after LogUsage returns, so the test waits up to 100 × 100 ms for
            // it.
            for (int i = 0; i < 100 && !File.Exists(log); i++)
            {
                Thread.Sleep(100);
            }
            // The server writes one tab-separated line: the user name cut to 90 characters and the
            // payer name to 60. The NIP and the signer, joined as "Name Surname, Organization",
            // arrive only as base64 SHA-1 digests.
            string[] values = File.ReadAllLines(log).Single().Split('\t');
            Assert.Equal(new string('u', 90), values[0]);
            Assert.Equal(new string('p', 60), values[1]);
            Assert.Equal("PIT-11", values[2]);
            Assert.Equal(Sha1("1234567890"), values[3]);
            Assert.Equal(Sha1("Jan Kowalski, Firma"), values[5]);
            Assert.Equal("3", values[6]);
            Assert.Empty(logger.Messages);
        }

        [Fact]
        public void LatestVersionsAreTheHighestPublished()
        {
            Publish(Constants.ProgramName, "1.9", "setup.exe", 10);
            // Versions must compare as numbers, so 1.10 beats 1.9, although 1.9 sorts last as
            // text.
            Publish(Constants.ProgramName, "1.10", "setup.exe", 10);
            EUslugiProxy proxy = new EUslugiProxy();

            // No forms are published yet, so the forms check gives null.
            Assert.Null(proxy.CheckLatestFormsVersion());
            FileVersionInformation latest = proxy.CheckLatestVersion();
            Assert.Equal(new Version(1, 10), latest.Version);
            // The space in the program name must appear as %20 in the download URL.
            Assert.Equal("http://127.0.0.1:" + Port + "/quabeRia%202/1.10/setup.exe", latest.URL);

            Publish("Formularze", "2.0", "formularze.zip", 10);
            Assert.Equal(new Version(2, 0), proxy.CheckLatestFormsVersion().Version);
        }

        [Fact]
        public void DownloadWritesTheFileAndResumesAPartOfTheSameVersion()
        {
            // 10000 random bytes, seeded by their size, so the content can be compared byte by
            // byte.
            byte[] content = Publish(Constants.ProgramName, "2.1", "setup.exe", 10000);
            FileVersionInformation version = new EUslugiProxy().CheckLatestVersion();
            string target = Path.Combine(folder, "setup.exe");
            RecordingReporter reporter = new RecordingReporter();

            new DownloadManager().DownloadFile(version, target, reporter);

            Assert.Equal(content, File.ReadAllBytes(target));
            Assert.Equal(10000, reporter.Total);
            Assert.Equal(10000, reporter.Progress.Sum());
            Assert.True(reporter.Ended);
            // A finished download leaves a .yupd file holding the version text, and the reporter
            // sees a total of 10000 and chunks that add up to it.
            Assert.Equal("2.1", File.ReadAllText(target + ".yupd"));

            // A 4000-byte part with a .ver file naming the same version must be resumed. The
            // result must be the whole file, and the part file must be gone.
            File.WriteAllBytes(target + ".tupd", content.Take(4000).ToArray());
            File.WriteAllText(target + ".ver", "2.1");
            reporter = new RecordingReporter();

            new DownloadManager().DownloadFile(version, target, reporter);

            Assert.Equal(content, File.ReadAllBytes(target));
            Assert.Equal(10000, reporter.Total);
            Assert.False(File.Exists(target + ".tupd"));

            // A server that ignores the range sends the whole file, which replaces the part.
            File.WriteAllBytes(target + ".tupd", content.Take(4000).ToArray());
            File.WriteAllText(target + ".ver", "2.1");
            using (HttpListener whole = new HttpListener())
            {
                // This listener answers a single request with the whole content and ignores any
                // range; a null reporter must also be accepted.
                whole.Prefixes.Add("http://127.0.0.1:" + (Port + 1) + "/");
                whole.Start();
                whole.BeginGetContext(result =>
                {
                    HttpListenerResponse response = whole.EndGetContext(result).Response;
                    response.OutputStream.Write(content, 0, content.Length);
                    response.Close();
                }, null);

                new DownloadManager().DownloadFile(new FileVersionInformation { Version = version.Version, URL = "http://127.0.0.1:" + (Port + 1) + "/setup.exe" }, target, null);
            }

            // The result must equal the content, not the 4000-byte part followed by the whole
            // file.
            Assert.Equal(content, File.ReadAllBytes(target));
        }

        [Fact]
        public void RegistrationIsRefused()
        {
            File.Delete(LicenceFile);

            // The server refuses the key, so Register returns false and writes no licence file.
            Assert.False(new LicenceManager(logger, new EUslugiProxy()).Register("ABCD-EFGH"));
            Assert.False(File.Exists(LicenceFile));
        }

        [Fact]
        public void RefusedUpdateRemovesTheLicence()
        {
            // A licence holding only the program name. UpdateLicense must report true, while the
            // server's refusal must delete the file.
            File.WriteAllText(LicenceFile, "<Licensee><Name>" + Constants.ProgramName + "</Name></Licensee>");

            Assert.True(new LicenceManager(logger, new EUslugiProxy()).UpdateLicense());
            Assert.False(File.Exists(LicenceFile));
        }

        private byte[] Publish(string name, string version, string file, int size)
        {
            byte[] content = new byte[size];
            // Seeding Random with the size gives the same bytes each time a size is published.
            new Random(size).NextBytes(content);
            string path = Path.Combine(folder, name, version, file);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllBytes(path, content);
            return content;
        }

        /// <summary>
        /// Builds the expected values the same way they arrive: base64 of the SHA-1 over the UTF-8
        /// bytes.
        /// </summary>
        private static string Sha1(string text)
        {
            using (SHA1 sha1 = SHA1.Create())
            {
                return Convert.ToBase64String(sha1.ComputeHash(Encoding.UTF8.GetBytes(text)));
            }
        }
    }
}
