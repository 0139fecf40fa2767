/*
 * Holds the stored details of one document without its content: identifiers, taxpayer, folder,
 * type and content type, reference numbers, status, signer and certificate, sender and destination
 * details, and the import, send and confirm dates. Every member is a plain stored value with no
 * checks, so keeping the members consistent with each other is up to callers. EPuapDocument
 * derives from this class and adds the file bytes and the XML.
 */
using System;

namespace quabeRia.Entities
{
    public class EPuapDocumentSummary
    {
        /// <summary>
        /// Id and TaxPayerID default to 0. No check ties TaxPayerID to any taxpayer.
        /// </summary>
        private int id;
        private int taxPayerID;
        private string customName;
        private Folder folder;
        private string documentType;
        /// <summary>
        /// Kept as plain text next to DocumentType. Nothing here ties it to the bytes held by
        /// EPuapDocument.
        /// </summary>
        private string documentFileContentType;
        private string referenceNumber;
        /// <summary>
        /// Nullable, so "no status" stays distinct from status 0. The constructor sets it to null
        /// explicitly.
        /// </summary>
        private int? statusNumber;
        private string statusDescription;
        /// <summary>
        /// Held separately from ReferenceNumber. Each is text assigned by callers, with no format
        /// check.
        /// </summary>
        private string uppReferenceNumber;
        /// <summary>
        /// Stored as text, so any leading zeros or separators in the serial are kept exactly as
        /// assigned.
        /// </summary>
        private string certyficateSerialNumber;
        private string signerFullName;
        /// <summary>
        /// SenderId, DestinationAddress, DestinationName and ResponseAddress are free text with no
        /// address check, and they stay null until set.
        /// </summary>
        private string senderId;
        private string destinationAddress;
        private string destinationName;
        private string responseAddress;
        /// <summary>
        /// Non-nullable, so it reads DateTime.MinValue until assigned, while SendDate and
        /// ConfirmDate read null.
        /// </summary>
        private DateTime importDate;
        private DateTime? sendDate;
        private DateTime? confirmDate;

        /// <summary>
        /// Sets the status and the two optional dates to null, which matches their defaults. All
        /// other members stay at 0, null or DateTime.MinValue until assigned.
        /// </summary>
        public EPuapDocumentSummary()
        {
            this.statusNumber = null;
            this.sendDate = null;
            this.confirmDate = null;
        }

        public int Id
        {
            get
            {
                return id;
            }
            set
            {
                id = value;
            }
        }
        public int TaxPayerID
        {
            get
            {
                return taxPayerID;
            }
            set
            {
                taxPayerID = value;
            }
        }
        public string CustomName
        {
            get
            {
                return customName;
            }
            set
            {
                customName = value;
            }
        }
        public Folder Folder
        {
            get
            {
                return folder;
            }
            set
            {
                folder = value;
            }
        }
        public string DocumentType
        {
            get
            {
                return documentType;
            }
            set
            {
                documentType = value;
            }
        }
        public string DocumentFileContentType
        {
            get
            {
                return documentFileContentType;
            }
            set
            {
                documentFileContentType = value;
            }
        }
        public string ReferenceNumber
        {
            get
            {
                return referenceNumber;
            }
            set
            {
                referenceNumber = value;
            }
        }
        /// <summary>
        /// Setting StatusNumber does not change StatusDescription. The two are stored apart and may
        /// disagree.
        /// </summary>
        public int? StatusNumber
        {
            get
            {
                return statusNumber;
            }
            set
            {
                statusNumber = value;
            }
        }
        public string StatusDescription
        {
            get
            {
                return statusDescription;
            }
            set
            {
                statusDescription = value;
            }
        }
        public string UppReferenceNumber
        {
            get
            {
                return uppReferenceNumber;
            }
            set
            {
                uppReferenceNumber = value;
            }
        }
        public string CertyficateSerialNumber
        {
            get
            {
                return certyficateSerialNumber;
            }
            set
            {
                certyficateSerialNumber = value;
            }
        }
        public string SignerFullName
        {
            get
            {
                return signerFullName;
            }
            set
            {
                signerFullName = value;
            }
        }
        public string SenderId
        {
            get
            {
                return senderId;
            }
            set
            {
                senderId = value;
            }
        }
        public string DestinationAddress
        {
            get
            {
                return destinationAddress;
            }
            set
            {
                destinationAddress = value;
            }
        }
        public string DestinationName
        {
            get
            {
                return destinationName;
            }
            set
            {
                destinationName = value;
            }
        }
        public string ResponseAddress
        {
            get
            {
                return responseAddress;
            }
            set
            {
                responseAddress = value;
            }
        }
        public DateTime ImportDate
        {
            get
            {
                return importDate;
            }
            set
            {
                importDate = value;
            }
        }
        /// <summary>
        /// Null means no date is recorded. The setters accept any value, including one before
        /// ImportDate or a ConfirmDate earlier than SendDate.
        /// </summary>
        public DateTime? SendDate
        {
            get
            {
                return sendDate;
            }
            set
            {
                sendDate = value;
            }
        }
        public DateTime? ConfirmDate
        {
            get
            {
                return confirmDate;
            }
            set
            {
                confirmDate = value;
            }
        }
    }
}
