// Stand-in for the Infra.Security.Xades library, which is not served. It makes a XAdES-BES
// enveloping signature with the framework's SignedXml: the document is placed in a ds:Object and
// signed together with the SignedProperties (SigningTime, SigningCertificate), RSA-SHA256 with
// the certificate's private key.
using System;
using System.Globalization;
using System.Numerics;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Xml;

namespace Infra.Security.Xades
{
    public class XadesSignature
    {
        private const string XadesNamespace = "http://uri.etsi.org/01903/v1.3.2#";
        private const string SignatureId = "Signature-1";
        private const string ObjectId = "Object-1";
        private const string SignedPropertiesId = "SignedProperties-1";

        public XmlDocument SignXmlDocumentWithXAdESEnvelopingSimple(XmlDocument document, X509Certificate2 certificate)
        {
            XmlDocument properties = new XmlDocument();
            XmlElement qualifyingProperties = properties.CreateElement("xades", "QualifyingProperties", XadesNamespace);
            qualifyingProperties.SetAttribute("Target", "#" + SignatureId);
            properties.AppendChild(qualifyingProperties);
            XmlElement signedProperties = AppendXades(qualifyingProperties, "SignedProperties");
            signedProperties.SetAttribute("Id", SignedPropertiesId);
            XmlElement signatureProperties = AppendXades(signedProperties, "SignedSignatureProperties");
            AppendXades(signatureProperties, "SigningTime").InnerText = DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ssZ", CultureInfo.InvariantCulture);
            XmlElement cert = AppendXades(AppendXades(signatureProperties, "SigningCertificate"), "Cert");
            XmlElement certDigest = AppendXades(cert, "CertDigest");
            AppendDs(certDigest, "DigestMethod").SetAttribute("Algorithm", SignedXml.XmlDsigSHA256Url);
            using (SHA256 sha256 = SHA256.Create())
            {
                AppendDs(certDigest, "DigestValue").InnerText = Convert.ToBase64String(sha256.ComputeHash(certificate.RawData));
            }
            XmlElement issuerSerial = AppendXades(cert, "IssuerSerial");
            AppendDs(issuerSerial, "X509IssuerName").InnerText = certificate.IssuerName.Name;
            AppendDs(issuerSerial, "X509SerialNumber").InnerText = BigInteger.Parse("0" + certificate.SerialNumber, NumberStyles.HexNumber).ToString(CultureInfo.InvariantCulture);

            XadesSignedXml signedXml = new XadesSignedXml(signedProperties);
            signedXml.Signature.Id = SignatureId;
            signedXml.SigningKey = certificate.GetRSAPrivateKey();
            signedXml.SignedInfo.SignatureMethod = SignedXml.XmlDsigRSASHA256Url;
            signedXml.SignedInfo.CanonicalizationMethod = SignedXml.XmlDsigExcC14NTransformUrl;

            DataObject content = new DataObject();
            content.Id = ObjectId;
            content.Data = document.ChildNodes;
            signedXml.AddObject(content);
            Reference contentReference = new Reference("#" + ObjectId);
            contentReference.DigestMethod = SignedXml.XmlDsigSHA256Url;
            signedXml.AddReference(contentReference);

            DataObject xades = new DataObject();
            xades.Data = properties.ChildNodes;
            signedXml.AddObject(xades);
            Reference propertiesReference = new Reference("#" + SignedPropertiesId);
            propertiesReference.Type = "http://uri.etsi.org/01903#SignedProperties";
            propertiesReference.DigestMethod = SignedXml.XmlDsigSHA256Url;
            propertiesReference.AddTransform(new XmlDsigExcC14NTransform());
            signedXml.AddReference(propertiesReference);

            KeyInfo keyInfo = new KeyInfo();
            keyInfo.AddClause(new KeyInfoX509Data(certificate));
            signedXml.KeyInfo = keyInfo;
            signedXml.ComputeSignature();

            XmlDocument result = new XmlDocument();
            result.PreserveWhitespace = true;
            result.AppendChild(result.ImportNode(signedXml.GetXml(), true));
            return result;
        }

        private static XmlElement AppendXades(XmlElement parent, string name)
        {
            return (XmlElement)parent.AppendChild(parent.OwnerDocument.CreateElement("xades", name, XadesNamespace));
        }

        private static XmlElement AppendDs(XmlElement parent, string name)
        {
            return (XmlElement)parent.AppendChild(parent.OwnerDocument.CreateElement("ds", name, SignedXml.XmlDsigNamespaceUrl));
        }

        /// <summary>
        /// Finds the SignedProperties, which lie inside a ds:Object and not in a document, while
        /// the signature is computed.
        /// </summary>
        private class XadesSignedXml : SignedXml
        {
            private readonly XmlElement signedProperties;

            public XadesSignedXml(XmlElement signedProperties)
            {
                this.signedProperties = signedProperties;
            }

            public override XmlElement GetIdElement(XmlDocument document, string idValue)
            {
                XmlElement element = base.GetIdElement(document, idValue);
                if (element == null && idValue == signedProperties.GetAttribute("Id"))
                {
                    element = signedProperties;
                }
                return element;
            }
        }
    }
}
