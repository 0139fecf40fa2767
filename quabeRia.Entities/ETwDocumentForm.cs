using System;

namespace quabeRia.Entities
{
	/// <summary>
	/// Class represents a declaration template supported by the program.
	/// </summary>
	public class ETwDocumentForm
	{
        private string formCode;
        private string formSystemCode;
        private string schemaVersion;
        private DateTime validSince;
        private string displayName;
        private string description;
        private DateTime? licensedUntil;
        private bool isLicensed;

        /// <summary>
        /// Values are set after construction. ValidSince keeps DateTime.MinValue until it is
        /// assigned.
        /// </summary>
        public ETwDocumentForm()
		{
		}

        /// <summary>
        /// The form's alias code.
        /// </summary>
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
        /// The form's code as it is written in the schema.
        /// </summary>
        public string FormSystemCode
        {
            get
            {
                return formSystemCode;
            }
            set
            {
                formSystemCode = value;
            }
        }
        /// <summary>
        /// Version number of the document's schema.
        /// </summary>
        public string SchemaVersion
        {
            get
            {
                return schemaVersion;
            }
            set
            {
                schemaVersion = value;
            }
        }
        /// <summary>
        /// Date since when the document's schema is valid.
        /// </summary>
        public DateTime ValidSince
        {
            get
            {
                return validSince;
            }
            set
            {
                validSince = value;
            }
        }

        /// <summary>
        /// Name of the tax document that is used in the user interface.
        /// </summary>
        public string DisplayName
        {
            get
            {
                return displayName;
            }
            set
            {
                displayName = value;
            }
        }

        public string Description
        {
            get
            {
                return description;
            }
            set
            {
                description = value;
            }
        }

        /// <summary>
        /// Null means no end date is recorded. It is separate from IsLicensed, and nothing here
        /// keeps the two consistent.
        /// </summary>
        public DateTime? LicensedUntil
        {
            get
            {
                return licensedUntil;
            }
            set
            {
                licensedUntil = value;
            }
        }
        /// <summary>
        /// Set from outside; this class never compares it with LicensedUntil or with the current
        /// date.
        /// </summary>
        public bool IsLicensed
        {
            get
            {
                return isLicensed;
            }
            set
            {
                isLicensed = value;
            }
        }

        /// <summary>
        /// Read only property that concatenates FormSystemCode with version number.
        /// </summary>
        public string FormSystemCodeAndVersion
        {
            // Returns null when FormSystemCode is null, and just FormSystemCode when SchemaVersion
            // is null or empty. Example: "PIT-37" with "17" gives "PIT-37(17)".
            get
            {
                string formCodeAndVersion = this.FormSystemCode;
                if (formCodeAndVersion != null && !string.IsNullOrEmpty(this.SchemaVersion))
                    formCodeAndVersion = formCodeAndVersion + "(" + this.SchemaVersion + ")";
                return formCodeAndVersion;
            }
        }
	}
}
