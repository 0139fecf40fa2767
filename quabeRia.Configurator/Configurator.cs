using System;
using System.IO;
using System.Xml.Serialization;
using quabeRia.Entities;

namespace quabeRia.Configurator
{
    /// <summary>
    /// Reads and saves the configuration in the user's application folder.
    /// </summary>
    public static class Configurator
    {
        private const string ConfigurationFileName = "Configuration.xml";

        /// <summary>
        /// The per-user application data folder of the program; it is created when missing.
        /// </summary>
        public static string ApplicationFolder
        {
            get
            {
                string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), Constants.ProgramName);
                Directory.CreateDirectory(folder);
                return folder;
            }
        }

        /// <summary>
        /// Reads the saved configuration on every call, so changes saved meanwhile are seen. A new
        /// default configuration is given when none is saved.
        /// </summary>
        public static Configuration GetCurrentConfiguration()
        {
            string path = GetConfigurationFileName();
            if (!File.Exists(path))
            {
                return new Configuration();
            }

            Configuration configuration;
            using (FileStream stream = File.OpenRead(path))
            {
                configuration = (Configuration)new XmlSerializer(typeof(Configuration)).Deserialize(stream);
            }

            // Obsolete code pages saved by older versions are read as their replacements.
#pragma warning disable 618
            if (configuration.CodePageDBF == CodePage.Mazovia1 || configuration.CodePageDBF == CodePage.Mazovia2)
            {
                configuration.CodePageDBF = CodePage.Mazovia;
            }
            else if (configuration.CodePageDBF == CodePage.Mazovia3)
            {
                configuration.CodePageDBF = CodePage.Default;
            }
#pragma warning restore 618
            return configuration;
        }

        public static void SaveConfiguration(Configuration configuration)
        {
            using (FileStream stream = File.Create(GetConfigurationFileName()))
            {
                new XmlSerializer(typeof(Configuration)).Serialize(stream, configuration);
            }
        }

        private static string GetConfigurationFileName()
        {
            return Path.Combine(ApplicationFolder, ConfigurationFileName);
        }
    }
}
