using quabeRia.Entities;

namespace quabeRia.eUslugiProxy
{
    /// <summary>
    /// The vendor's eUslugi service: usage log, registration and licence update.
    /// </summary>
    public interface IEUslugiProxy
    {
        /// <summary>
        /// Returns the server's error text, empty when the entry was logged.
        /// </summary>
        string LogUsage(UsageLog log);

        /// <summary>
        /// Returns the licence XML, or null when the registration is refused.
        /// </summary>
        string RegisterProgram(string productKey);

        /// <summary>
        /// Returns the updated licence XML, or null when the licence is withdrawn.
        /// </summary>
        string UpdateLicence(string licenceXml);
    }
}
