/*
 * Contract for XML digital signatures with X509 certificates. It signs one document, or a batch
 * with a PIN and progress reporting, and returns each signature as bytes. It also picks a
 * certificate through a window or returns a default certificate.
 */
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using System.Xml;
using quabeRia.Common;

namespace quabeRia.Model
{
    public interface IDigitalSignatureProvider
    {
        byte[] SignDocument(XmlDocument xmlDocument, X509Certificate2 certificate, string pinCode);
        List<byte[]> SignDocuments(List<XmlDocument> xmlDocuments, X509Certificate2 certificate,
                                   string pinCode, IProgressReporter reporter);
        X509Certificate2 FindCertificateViaUI(string windowTitle, string message, IWin32Window parentWindow);
        X509Certificate2 GetDefaultCertificate();
    }
}
