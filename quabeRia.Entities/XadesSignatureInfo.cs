/*
 * Holds data about one XML signature on a document as plain get/set properties: the signer's name,
 * the certificate's serial number, its thumbprint and the certificate itself, an optional signing
 * time, the import time, a description, the signature id and the signature's XML element. A nested
 * comparer, returned by GetComparerByXmlSignatureId, treats two records as equal when their
 * SignatureId strings match. Passing it to a HashSet or to LINQ Distinct removes records that
 * share a signature id, even when their other fields differ.
 */
using System.Security.Cryptography.X509Certificates;
using System.Xml;
using System;
using System.Collections.Generic;

namespace quabeRia.Entities
{
    public class XadesSignatureInfo
    {
        private int id;
        private int documentId;
        private string signerFullName;
        private string certificateSerialNumber;
        private string certificateThumbprint;
        private X509Certificate2 certificate;
        /// <summary>
        /// Nullable because a signing time may be absent; SignatureImportDate is not nullable and
        /// stays DateTime.MinValue until it is set.
        /// </summary>
        private DateTime? signDate;
        private DateTime signatureImportDate;
        private string signatureDescription;
        private string signatureId;
        private XmlElement signatureXmlElement;

        public XadesSignatureInfo()
        {
        }

        public int Id
        {
            get { return id; }
            set { id = value; }
        }

        public int DocumentId
        {
            get { return documentId; }
            set { documentId = value; }
        }

        public string SignerFullName
        {
            get { return signerFullName; }
            set { signerFullName = value; }
        }

        public string CertificateSerialNumber
        {
            get { return certificateSerialNumber; }
            set { certificateSerialNumber = value; }
        }

        public string CertificateThumbprint
        {
            get { return certificateThumbprint; }
            set { certificateThumbprint = value; }
        }

        public X509Certificate2 Certificate
        {
            get { return certificate; }
            set { certificate = value; }
        }

        public DateTime? SignDate
        {
            get { return signDate; }
            set { signDate = value; }
        }

        public DateTime SignatureImportDate
        {
            get { return signatureImportDate; }
            set { signatureImportDate = value; }
        }

        public string SignatureDescription
        {
            get { return signatureDescription; }
            set { signatureDescription = value; }
        }

        public string SignatureId
        {
            get { return signatureId; }
            set { signatureId = value; }
        }

        public XmlElement SignatureXMLElement
        {
            get { return signatureXmlElement; }
            set { signatureXmlElement = value; }
        }

        /// <summary>
        /// Each call returns a new comparer, but the comparer holds no state, so any instance gives
        /// the same results.
        /// </summary>
        public static IEqualityComparer<XadesSignatureInfo> GetComparerByXmlSignatureId()
        {
            return new XmlSignatureEquality();
        }

        public class XmlSignatureEquality : IEqualityComparer<XadesSignatureInfo>
        {
            public XmlSignatureEquality()
            {
            }

            /// <summary>
            /// Uses an ordinal string comparison; two null ids count as equal, and a null id never
            /// equals a non-null one.
            /// </summary>
            public bool Equals(XadesSignatureInfo x, XadesSignatureInfo y)
            {
                return string.Equals(x.SignatureId, y.SignatureId);
            }

            public int GetHashCode(XadesSignatureInfo obj)
            {
                // A null id gets the same hash as an empty string, so the two share a bucket while
                // Equals still keeps them apart; this is allowed, because only records that are
                // equal must hash alike.
                if (obj.SignatureId != null)
                {
                    return obj.SignatureId.GetHashCode();
                }
                else
                {
                    return string.Empty.GetHashCode();
                }
            }
        }
    }
}
