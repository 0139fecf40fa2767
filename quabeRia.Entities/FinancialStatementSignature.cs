/*
 * Holds one imported signature of a financial statement: the signer, certificate serial, dates,
 * identifier and XML element. It also supplies an equality comparer that treats two signatures as
 * the same when their SignatureId strings match, which suits de-duplicating sets of signatures.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace quabeRia.Entities
{
    public class FinancialStatementSignature
    {
        public int Id { get; set; }
        public int FinancialStatementId { get; set; }
        public string SignerFullName { get; set; }
        public string CertificateSerialNumber { get; set; }
        public DateTime? SignDate { get; set; }
        public DateTime SignatureImportDate { get; set; }
        public string SignatureDescription { get; set; }
        public string SignatureId { get; set; }
        public XmlElement SignatureXMLElement { get; set; }

        public static IEqualityComparer<FinancialStatementSignature> GetComparerByXmlSignatureId()
        {
            return new XmlSignatureEquality();
        }

        public class XmlSignatureEquality : IEqualityComparer<FinancialStatementSignature>
        {
            public bool Equals(FinancialStatementSignature x, FinancialStatementSignature y)
            {
                // This is an ordinal, case-sensitive comparison, and two null ids count as equal.
                return string.Equals(x.SignatureId, y.SignatureId);
            }

            public int GetHashCode(FinancialStatementSignature obj)
            {
                // A null id hashes like an empty one, so the two share a hash value while Equals
                // still keeps them apart.
                return (obj.SignatureId ??
                        string.Empty).GetHashCode();
            }
        }
    }
}
