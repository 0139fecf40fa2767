/*
 * Carries licence data set once through the constructor: names, ids, licensed form types and three
 * arrays of DateFromDateTo periods; only LicenseId and WorkstationCount can be changed afterwards.
 */
namespace quabeRia.Entities
{
	public class Licensee
	{
		public Licensee(string companyName, string programName, int companyId, int licenseId, string[] licensedFormTypes, DateFromDateTo[] licensedJpkPeriods, DateFromDateTo[] licensedKrsPeriods, DateFromDateTo[] licensedETwPeriods)
		{
			CompanyName = companyName;
			ProgramName = programName;
			CompanyId = companyId;
			LicenseId = licenseId;
			LicensedFormTypes = licensedFormTypes;
			LicensedJpkPeriods = licensedJpkPeriods;
			// The krs periods parameter is exposed as LicensedFinancialStatementPeriods; all
			// arrays are stored by reference, not copied, and null is accepted.
			LicensedFinancialStatementPeriods = licensedKrsPeriods;
			LicensedETwPeriods = licensedETwPeriods;
			// Starts at one; the constructor has no parameter for it.
			WorkstationCount = 1;
		}
		
		public string CompanyName { get; private set; }
		public string ProgramName { get; private set; }
		public int CompanyId { get; private set; }
		public int LicenseId { get; set; }
		public string[] LicensedFormTypes { get; private set; }
		public DateFromDateTo[] LicensedJpkPeriods { get; private set; }
		public DateFromDateTo[] LicensedFinancialStatementPeriods { get; private set; }
		public DateFromDateTo[] LicensedETwPeriods { get; private set; }
		public int WorkstationCount { get; set; }
	}
}
