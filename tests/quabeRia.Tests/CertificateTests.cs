/*
 * Checks how the digital signature provider picks its default certificate. It uses the certificate
 * whose thumbprint the saved configuration names, if the current user's personal store holds it,
 * and otherwise the store's first certificate.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using quabeRia.Model;
using Xunit;
using Config = quabeRia.Configurator;

namespace quabeRia.Tests
{
    public class CertificateTests : IDisposable
    {
        private readonly X509Certificate2 first = new X509Certificate2(TestPaths.Data("cert1.pfx"), "test");
        private readonly X509Certificate2 second = new X509Certificate2(TestPaths.Data("cert2.pfx"), "test");

        /// <summary>
        /// xUnit builds a new instance for each test, so both certificates are added to the
        /// personal store before every test and removed again in Dispose.
        /// </summary>
        public CertificateTests()
        {
            using (X509Store store = new X509Store(StoreName.My, StoreLocation.CurrentUser))
            {
                store.Open(OpenFlags.ReadWrite);
                store.Add(first);
                store.Add(second);
            }
        }

        public void Dispose()
        {
            using (X509Store store = new X509Store(StoreName.My, StoreLocation.CurrentUser))
            {
                store.Open(OpenFlags.ReadWrite);
                store.Remove(first);
                store.Remove(second);
            }
        }

        [Fact]
        public void DefaultCertificateIsTheConfiguredOneOrTheFirstInTheStore()
        {
            // The provider is created before any configuration is saved, so the assertions rely on
            // GetDefaultCertificate reading the saved configuration on each call.
            DigitalSignatureProvider provider = new DigitalSignatureProvider(new RecordingLogger());
            string firstInStore;
            using (X509Store store = new X509Store(StoreName.My, StoreLocation.CurrentUser))
            {
                store.Open(OpenFlags.ReadOnly);
                firstInStore = store.Certificates[0].Thumbprint;
            }
            // The configured certificate is the one that is not first in the store, so a fallback
            // to the first cannot pass for a match.
            string other = firstInStore == first.Thumbprint ? second.Thumbprint : first.Thumbprint;

            Config.Configurator.SaveConfiguration(new Config.Configuration { DefaultCertificateThumbprint = other });
            Assert.Equal(other, provider.GetDefaultCertificate().Thumbprint);

            // A thumbprint that matches no certificate, and then a configuration with none set,
            // must both give the store's first certificate.
            Config.Configurator.SaveConfiguration(new Config.Configuration { DefaultCertificateThumbprint = "00" });
            Assert.Equal(firstInStore, provider.GetDefaultCertificate().Thumbprint);

            Config.Configurator.SaveConfiguration(new Config.Configuration());
            Assert.Equal(firstInStore, provider.GetDefaultCertificate().Thumbprint);
        }
    }
}
