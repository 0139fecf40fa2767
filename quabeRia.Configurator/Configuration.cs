using System;
using System.Xml.Serialization;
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
        [XmlIgnore]
        public CodePage CodePageDBF { get; set; }

        /// <summary>
        /// CodePageDBF as it is saved: its number, which the obsolete code pages keep too.
        /// </summary>
        [XmlElement("CodePageDBF")]
        public int CodePageDBFNumber
        {
            get { return (int)CodePageDBF; }
            set { CodePageDBF = (CodePage)value; }
        }
    }
}
