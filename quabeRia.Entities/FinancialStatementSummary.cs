/*
 * Carries the list-level data of one financial statement: its taxpayer and folder links, form
 * code, numeric status and text, and reference number. It also holds the signer details, the
 * attached signatures, the import, sign, send and confirm dates, and a flag for whether its XML is
 * valid.
 */
using System;

namespace quabeRia.Entities
{
    public class FinancialStatementSummary
    {
        public int Id { get; set; }
        public int TaxPayerID { get; set; }
        public string CustomName { get; set; }
        public string NIP { get; set; }
        public Folder Folder { get; set; }
        public string FormCode { get; set; }
        public int? StatusNumber { get; set; }
        public string StatusDescription { get; set; }
        public string ReferenceNumber { get; set; }
        public string CertyficateSerialNumber { get; set; }
        public string SignerFullName { get; set; }
        public FinancialStatementSignature[] Signatures { get; set; }

        public DateTime ImportDate { get; set; }

        public DateTime? SignDate { get; set; }

        public DateTime? SendDate { get; set; }

        public DateTime? ConfirmDate { get; set; }

        public bool IsXmlValid { get; set; }
    }
}
