using quabeRia.Entities;

namespace quabeRia.Model
{
    /// <summary>
    /// Tells whether the program and a form type are licensed.
    /// </summary>
    public interface ILicenseManager
    {
        /// <summary>
        /// Null when no valid licence is installed.
        /// </summary>
        Licensee GetLicensee();
        bool IsFormTypeLicensed(string taxDeclarationFormType);
    }
}
