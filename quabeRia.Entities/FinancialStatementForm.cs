/*
 * Describes one financial statement form by its codes, schema version, validity start, company
 * profile, display text and licence state. It also gives a combined key made from the system code
 * and the schema version.
 */
namespace quabeRia.Entities
{
    using System;

    public class FinancialStatementForm
    {
        public string FormCode { get; set; }
        public string FormSystemCode { get; set; }
        public string SchemaVersion { get; set; }
        public DateTime ValidSince { get; set; }
        public string CompanyProfile { get; set; }
        public string DisplayName { get; set; }
        public string Description { get; set; }
        public DateTime? LicensedUntil { get; set; }
        public bool IsLicensed { get; set; }

        public string FormSystemCodeAndVersion
        {
            get
            {
                var formSystemCode = FormSystemCode;
                // A null system code stays null, and a null or empty version adds nothing; for
                // example, "SF" with version "1" gives "SF_1".
                if (formSystemCode != null && !string.IsNullOrEmpty(SchemaVersion))
                {
                    formSystemCode += "_" + SchemaVersion;
                }
                return formSystemCode;
            }
        }
    }
}
