using System;
using quabeRia.Entities;

namespace quabeRia.Configurator
{
    /// <summary>
    /// Program settings saved per user by Configurator.
    /// </summary>
    public class Configuration
    {
        public DatabaseConnectionType DatabaseConnectionType { get; set; }
        public string SqlCEDatabasePath { get; set; }
        /// <summary>
        /// Null until the built-in database has been backed up.
        /// </summary>
        public DateTime? BackupBuiltInLastRun { get; set; }
        public string DefaultCertificateThumbprint { get; set; }
        public string AcrobatPath { get; set; }
        public CodePage CodePageDBF { get; set; }
    }
}
