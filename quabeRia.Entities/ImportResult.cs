/*
 * Counts import outcomes: successes, errors, invalid declaration types and missing licences.
 */
namespace quabeRia.Entities
{
    public class ImportResult
    {
        public int InvalidDeclarationTypeCount { get; set; }
        public int SuccessCount { get; set; }
        public int ErrorCount { get; set; }
        public int NoLicenseCount { get; set; }
    }
}
