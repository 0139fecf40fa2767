/*
 * Wraps a web-service client to report usage, find the newest program and forms versions, register
 * the program and update a licence. The constructor creates one client and one SHA-1 hasher, and
 * every call on the instance reuses them. LogUsage hashes the signer text and the NIP, clips each
 * text field to a fixed length and sends the fields in one call. The version lookups return null
 * when the service returns null.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using quabeRia.Entities;

namespace quabeRia.eUslugiProxy
{
    public class EUslugiProxy : IEUslugiProxy
    {
        private EUslugiLogWS.EUslugiLog _client;

        private SHA1Managed _sha1;

        public EUslugiProxy()
        {
            _client = new EUslugiLogWS.EUslugiLog();
            _sha1 = new SHA1Managed();
        }

        #region IEUslugiProxy Members

        public string LogUsage(UsageLog log)
        {
            // The signer text is "Name Surname, Organization". Trim removes only outer spaces, so
            // an empty organization still leaves the comma at the end.
            var podpis = String.Format("{0} {1}, {2}", log.SignerName.Name, log.SignerName.Surname, log.SignerName.Organization).Trim();
            podpis = HashSha1(podpis);
            var nip = HashSha1(log.NIP);
            // Substring with Math.Min passes shorter values whole and cuts longer ones to the
            // limit. A Base64 SHA-1 hash is 28 characters, so the 40 and 90 limits never cut the
            // hashes. A null field throws here, and the timestamp uses local time.
            return _client.EPodatnikLog(
                log.UserName.Substring(0, Math.Min(log.UserName.Length, 90)),
                log.TaxPayerName.Substring(0, Math.Min(log.TaxPayerName.Length, 60)),
                log.TaxDeclarationType.Substring(0, Math.Min(log.TaxDeclarationType.Length, 60)),
                nip.Substring(0, Math.Min(nip.Length, 40)),
                DateTime.Now.ToString("dd-MM-yyyy_HH:mm"),
                podpis.Substring(0, Math.Min(podpis.Length, 90)),
                log.NumberOfDeclarations);
        }

        public FileVersionInformation CheckLatestVersion()
        {
            FileVersionInformation result = null;
            var version = _client.DajNajnowszaWersje(Constants.ProgramName);
            if (version != null)
            {
                // new Version throws if Wersja is not in a parsable version format.
                result = new FileVersionInformation {Version = new Version(version.Wersja), URL = version.AdresUrl};
            }
            return result;
        }

        public FileVersionInformation CheckLatestFormsVersion()
        {
            FileVersionInformation result = null;
            var version = _client.DajNajnowszeFormularze();
            if (version != null)
            {
                result = new FileVersionInformation { Version = new Version(version.Wersja), URL = version.AdresUrl };
            }
            return result;
        }

        public string RegisterProgram(string productKey)
        {
            return _client.ZarejestrujProgram(productKey);
        }

        public string RegisterProgram(string productKey, string programId, string hardwareId, string machineName)
        {
            return _client.ZarejestrujProgram2(productKey, programId, hardwareId, machineName);
        }

        public string UpdateLicence(string licenceXml)
        {
            return _client.AktualizujLicencje(licenceXml);
        }

        #endregion

        #region Private Methods

        private string HashSha1(string value)
        {
            // SHA-1 yields 20 bytes, which Base64 encodes as 28 characters.
            var bytes = Encoding.UTF8.GetBytes(value);
            // LogUsage runs on several thread-pool threads at once, and SHA1Managed is not
            // thread-safe, so one value is hashed at a time.
            lock (_sha1)
            {
                return Convert.ToBase64String(_sha1.ComputeHash(bytes));
            }
        }

        #endregion
    }
}
