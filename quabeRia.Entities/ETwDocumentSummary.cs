/*
 * Holds the list-level data of one document: identifiers, taxpayer and NIP, folder, form code,
 * status, reference number, signer and certificate details, and the import, sign, send and confirm
 * dates. Every member is a plain stored value with no checks, so consistency between members is
 * left to callers. For example, nothing requires SignDate to be set before SendDate. ETwDocument
 * derives from this class and adds the XML payloads.
 */
using System;

namespace quabeRia.Entities
{
	public class ETwDocumentSummary
	{
        private int id;
        private int taxPayerID;
        private string customName;
        private string nip;
        private Folder folder;
        private string formCode;
        /// <summary>
        /// Nullable, so "no status" stays distinct from status 0. The constructor leaves it at its
        /// default of null.
        /// </summary>
        private int? statusNumber;
        private string statusDescription;
        private string referenceNumber;
        private string certyficateSerialNumber;
        private string signerFullName;
        /// <summary>
        /// Non-nullable, so it reads DateTime.MinValue until assigned, unlike the three later
        /// dates, which read null.
        /// </summary>
        private DateTime importDate;
        private DateTime? signDate;
        private DateTime? sendDate;
        private DateTime? confirmDate;
        /// <summary>
        /// A stored flag only. Nothing here checks any XML or resets the flag when data changes.
        /// </summary>
        private bool isXmlValid;
        /// <summary>
        /// Stays false until set, and that also covers documents that were never sent.
        /// </summary>
        private bool sendUsedTestGateway;

        /// <summary>
        /// Resets the three optional dates to null and both flags to false. These match the field
        /// defaults, so no value actually changes, and the other fields stay at 0 or null.
        /// </summary>
        public ETwDocumentSummary()
		{
            this.signDate = null;
            this.sendDate = null;
            this.confirmDate = null;
            this.isXmlValid = false;
            this.sendUsedTestGateway = false;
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
        /// <summary>
        /// Held as text, so its format and any leading zeros are kept exactly as assigned.
        /// </summary>
        public string NIP 
        { 
            get 
            { 
                return nip; 
            } 
            set 
            { 
                nip = value; 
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
        public string FormCode 
        { 
            get 
            { 
                return formCode; 
            } 
            set 
            { 
                formCode = value; 
            } 
        }
        /// <summary>
        /// Stored independently of StatusDescription. Setting one never updates the other.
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
        /// Null means no date is recorded. Each setter accepts any value, including one earlier
        /// than ImportDate.
        /// </summary>
        public DateTime? SignDate 
        { 
            get 
            { 
                return signDate; 
            } 
            set 
            { 
                signDate = value; 
            }
        }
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
        public bool IsXmlValid 
        { 
            get 
            { 
                return isXmlValid; 
            } 
            set 
            { 
                isXmlValid = value; 
            } 
        }
        public bool SendUsedTestGateway 
        { 
            get 
            { 
                return sendUsedTestGateway; 
            }
            set 
            { 
                sendUsedTestGateway = value; 
            } 
        }
	}
}
