/*
 * Checks LicenceManager both against the licence file in the application folder and against
 * Licensee objects built in memory. Dispose deletes that file after every test. Two tests go
 * through the file: one with no file and one with a file signed by a freshly made RSA key. The
 * rest pass a Licensee directly to check how form type names match and how JPK, financial
 * statement and ETw documents are licensed by period.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Xml;
using quabeRia.Entities;
using quabeRia.eUslugiProxy;
using quabeRia.Model;
using Xunit;
using Config = quabeRia.Configurator;

namespace quabeRia.Tests
{
    public class LicenceTests : IDisposable
    {
        /// <summary>
        /// This is the program's own licence path, so a test run overwrites and removes any licence
        /// file there.
        /// </summary>
        private static readonly string LicenceFile = Path.Combine(Config.Configurator.ApplicationFolder, Constants.LicenseFileName);
        private readonly LicenceManager manager = new LicenceManager(new RecordingLogger(), new EUslugiProxy());

        public void Dispose()
        {
            // xUnit builds and disposes a new instance per test, so no licence file written by a
            // test outlives it.
            File.Delete(LicenceFile);
        }

        [Fact]
        public void WithoutALicenceFileNothingIsLicensed()
        {
            File.Delete(LicenceFile);

            Assert.Null(manager.GetLicensee());
            Assert.False(manager.IsFormTypeLicensed("PIT-11"));
        }

        [Fact]
        public void LicenceSignedWithAnotherKeyIsRejected()
        {
            XmlDocument licence = new XmlDocument();
            licence.LoadXml("<Licensee><Name>" + Constants.ProgramName + "</Name><ClientName>Firma</ClientName><ClientId>1</ClientId>"
                + "<LicensedFormTypes><FormType>PIT-11</FormType></LicensedFormTypes></Licensee>");
            // The enveloped signature is well formed; only the key differs from the licence key.
            // The rejection therefore has to come from signature verification.
            using (RSACryptoServiceProvider otherKey = new RSACryptoServiceProvider(2048))
            {
                SignedXml signedXml = new SignedXml(licence) { SigningKey = otherKey };
                // An empty URI references the whole document. The enveloped transform leaves the
                // Signature element out of the digest, so the signature can sit inside the element
                // it signs.
                Reference reference = new Reference("");
                reference.AddTransform(new XmlDsigEnvelopedSignatureTransform());
                signedXml.AddReference(reference);
                signedXml.ComputeSignature();
                licence.DocumentElement.AppendChild(licence.ImportNode(signedXml.GetXml(), true));
            }
            licence.Save(LicenceFile);

            Assert.Null(manager.GetLicensee());
            Assert.False(manager.IsFormTypeLicensed("PIT-11"));
        }

        [Fact]
        public void FormTypesAreLookedUpUnderTheirLicenceNames()
        {
            // One licence name can cover other spellings: VAT-27XT/SEP is expected to license
            // VATXT/SEP, and VAT-7/9/MIN to license VAT-7/MIN.
            Licensee licensee = NewLicensee(new[] { "VAT-27XT/SEP", "VAT-7/9/MIN", "PIT-11" }, null);

            Assert.True(manager.IsFormTypeLicensed("VATXT/SEP", licensee));
            Assert.True(manager.IsFormTypeLicensed("VAT-7/MIN", licensee));
            Assert.True(manager.IsFormTypeLicensed("PIT-11", licensee));
            Assert.False(manager.IsFormTypeLicensed("PIT-37", licensee));
            // A null licensee licenses nothing.
            Assert.False(manager.IsFormTypeLicensed("PIT-11", null));
        }

        [Fact]
        public void PeriodsLicenseByTheLaterDateAndTheCreationDate()
        {
            Licensee licensee = NewLicensee(new string[0], new[] { new DateFromDateTo(new DateTime(2020, 1, 1), new DateTime(2020, 12, 31)) });
            DateTime inside = new DateTime(2020, 6, 30), before = new DateTime(2019, 12, 1), after = new DateTime(2021, 1, 5);

            // For JPK the later of the two dates must fall in the period. Tracing the cases:
            // before-inside gives inside and passes, inside-before gives inside and passes, and
            // inside-after gives after and fails.
            Assert.True(manager.IsJpkDocumentLicensed("JPK_VAT", before, inside, licensee));
            Assert.True(manager.IsJpkDocumentLicensed("JPK_VAT", inside, before, licensee));
            Assert.False(manager.IsJpkDocumentLicensed("JPK_VAT", inside, after, licensee));

            // Financial statements and ETw also need the third date in the period. Tracing the
            // cases: before-inside-after fails on the third date, and inside-after-inside fails
            // because the later of the first two is after.
            Assert.True(manager.IsFinancialStatementLicensed("SF", before, inside, inside, licensee));
            Assert.False(manager.IsFinancialStatementLicensed("SF", before, inside, after, licensee));
            Assert.False(manager.IsFinancialStatementLicensed("SF", inside, after, inside, licensee));

            Assert.True(manager.IsETwDocumentLicensed("ETW", inside, before, inside, licensee));
            Assert.False(manager.IsETwDocumentLicensed("ETW", before, inside, after, licensee));
            Assert.False(manager.IsETwDocumentLicensed("ETW", before, inside, inside, NewLicensee(new string[0], null)));
        }

        private static Licensee NewLicensee(string[] formTypes, DateFromDateTo[] periods)
        {
            // The same periods fill all three period lists, so one array covers JPK, financial
            // statements and ETw alike. A null array leaves the licensee with no periods.
            return new Licensee("Firma", Constants.ProgramName, 1, 0, formTypes, periods, periods, periods);
        }
    }
}
