/*
 * Reads and writes three Adobe Reader preferences in the current user's registry. GetReaderVersion
 * scans the subkeys under the Reader root key and keeps the highest major version. GetReaderConfig
 * and SaveReaderConfig both call it first, then map that number to the preferences key for that
 * version. Reading turns DWORD values into flags that are true only for 1, and saving writes the
 * same values back as 1 or 0, creating any missing subkeys.
 */
using quabeRia.Entities;
using Microsoft.Win32;
using System;
using System.Linq;

namespace quabeRia.Model
{
    public class AdobeReaderHelper : IAdobeReaderHelper
    {
        #region Constructors

        public AdobeReaderHelper()
        {

        }

        #endregion

        #region IAdobeReaderHelper Members

        /// <summary>
        /// Returns 0 when neither root key opens or no subkey name maps to a version; otherwise it
        /// returns the largest mapped value, e.g. subkeys "9.0", "11.0" and "DC" give 9, 11 and 12,
        /// so 12.
        /// </summary>
        public int GetReaderVersion()
        {
            int version = 0;
            RegistryKey rootKey = OpenReaderRootKey(false);

            if (rootKey != null)
            {
                try
                {
                    // Max throws on an empty sequence, so a root key with no subkeys lands in the
                    // empty catch and leaves version at 0; names that don't parse map to 0 and
                    // never raise the maximum.
                    version = rootKey.GetSubKeyNames().Select(key => GetReaderVersion(key)).Max();
                }
                catch { }

                rootKey.Close();
            }

            return version;
        }

        /// <summary>
        /// Returns null when no version is found, the version has no mapped key or that key is
        /// missing; when a subkey is absent, its flags keep whatever value new AdobeReaderConfig
        /// gives them.
        /// </summary>
        public AdobeReaderConfig GetReaderConfig()
        {
            AdobeReaderConfig result = null;
            // The registry is scanned here and the root key is reopened below; the version alone
            // decides which key layout is used.
            int version = this.GetReaderVersion();

            if (version > 0)
            {
                RegistryKey rootKey = OpenReaderRootKey(false);
                RegistryKey readerKey;

                // Versions 8 to 11 keep their preferences under "N.0\Preferences" below the root
                // key; version 12 uses the "DC" subkey. Any other version gets no key.
                if (version == 8)
                {
                    readerKey = rootKey.OpenSubKey("8.0\\Preferences");
                }
                else if (version == 9)
                {
                    readerKey = rootKey.OpenSubKey("9.0\\Preferences");
                }
                else if (version == 10)
                {
                    readerKey = rootKey.OpenSubKey("10.0\\Preferences");
                }
                else if (version == 11)
                {
                    readerKey = rootKey.OpenSubKey("11.0\\Preferences");
                }
                else if (version == 12)
                {
                    readerKey = rootKey.OpenSubKey("DC");
                }
                else
                {
                    readerKey = null;
                }

                // The root key can be closed here because readerKey is its own handle and stays
                // usable.
                rootKey.Close();

                if (readerKey != null)
                {
                    result = new AdobeReaderConfig();

                    var securityViewerKey = readerKey.OpenSubKey("SecurityViewer");
                    if (securityViewerKey != null)
                    {
                        // A value counts as on only when it equals 1; a missing value falls back
                        // to 0, which means off.
                        result.HideDocumentMessageBar = ((int)securityViewerKey.GetValue("DocMDPPreloadTips", 0)) == 1;
                        result.HighlightRequiredFields = ((int)securityViewerKey.GetValue("RequiredFieldHighlight", 0)) == 1;

                        securityViewerKey.Close();
                    }

                    // The nested path is opened in one call, so if either UI or MessageDialogs is
                    // missing the flag keeps its default.
                    var messageDialogs = readerKey.OpenSubKey("UI\\MessageDialogs");
                    if (messageDialogs != null)
                    {
                        result.HideNoSaveWarning = ((int)messageDialogs.GetValue("ClosingDocWithReviewChanges", 0)) == 1;

                        messageDialogs.Close();
                    }

                    readerKey.Close();
                }
            }

            return result;
        }

        /// <summary>
        /// Writes nothing when no version is found or the version has no mapped key; config must
        /// not be null once a key is found, as its flags are read without a check.
        /// </summary>
        public void SaveReaderConfig(AdobeReaderConfig config)
        {
            int version = this.GetReaderVersion();

            if (version > 0)
            {
                RegistryKey rootKey = OpenReaderRootKey(true);
                RegistryKey readerKey;

                if (version == 8)
                {
                    readerKey = rootKey.OpenSubKey("8.0\\Preferences", true);
                }
                else if (version == 9)
                {
                    readerKey = rootKey.OpenSubKey("9.0\\Preferences", true);
                }
                else if (version == 10)
                {
                    readerKey = rootKey.OpenSubKey("10.0\\Preferences", true);
                }
                else if (version == 11)
                {
                    readerKey = rootKey.OpenSubKey("11.0\\Preferences", true);
                }
                else if (version == 12)
                {
                    readerKey = rootKey.OpenSubKey("DC", true);
                }
                else
                {
                    readerKey = null;
                }

                rootKey.Close();

                if (readerKey != null)
                {
                    // Missing subkeys are created so that a first save on a profile without them
                    // still stores the flags, each as DWORD 1 or 0.
                    var securityViewerKey = readerKey.OpenSubKey("SecurityViewer", true);
                    if (securityViewerKey == null)
                    {
                        securityViewerKey = readerKey.CreateSubKey("SecurityViewer", RegistryKeyPermissionCheck.ReadWriteSubTree);
                    }
                    securityViewerKey.SetValue("DocMDPPreloadTips", config.HideDocumentMessageBar ? 1 : 0, RegistryValueKind.DWord);
                    securityViewerKey.SetValue("RequiredFieldHighlight", config.HighlightRequiredFields ? 1 : 0, RegistryValueKind.DWord);
                    securityViewerKey.Close();

                    // UI and MessageDialogs are opened one level at a time because either may need
                    // creating; they are closed child first, then parent.
                    var uiKey = readerKey.OpenSubKey("UI", true);
                    if (uiKey == null)
                    {
                        uiKey = readerKey.CreateSubKey("UI", RegistryKeyPermissionCheck.ReadWriteSubTree);
                    }
                    var messageDialogs = uiKey.OpenSubKey("MessageDialogs", true);
                    if (messageDialogs == null)
                    {
                        messageDialogs = uiKey.CreateSubKey("MessageDialogs", RegistryKeyPermissionCheck.ReadWriteSubTree);
                    }
                    messageDialogs.SetValue("ClosingDocWithReviewChanges", config.HideNoSaveWarning ? 1 : 0, RegistryValueKind.DWord);
                    messageDialogs.Close();
                    uiKey.Close();
                    readerKey.Close();
                }
            }
        }

        #endregion //IAdobeReaderHelper Members

        #region Helper Methods

        /// <summary>
        /// Tries the "Acrobat Reader" path first and falls back to "Reader" only when that gives
        /// null or throws. Errors are swallowed, so null means neither could be opened, and the
        /// caller must close any key returned.
        /// </summary>
        private RegistryKey OpenReaderRootKey(bool writeable)
        {
            RegistryKey result = null;
            try
            {
                result = Registry.CurrentUser.OpenSubKey("Software\\Adobe\\Acrobat Reader", writeable);
            }
            catch { }
            if (result == null)
            {
                try
                {
                    result = Registry.CurrentUser.OpenSubKey("Software\\Adobe\\Reader", writeable);
                }
                catch { }
            }
            return result;
        }

        /// <summary>
        /// Maps a subkey name to a major version: "DC" in any case, as registry names are compared,
        /// gives 12, "11.0" gives 11, and a name whose first dot-separated part is not an integer
        /// gives 0.
        /// </summary>
        private int GetReaderVersion(string readerVersion)
        {
            int version = 0;
            try
            {
                if (string.Equals(readerVersion, "DC", StringComparison.OrdinalIgnoreCase))
                {
                    version = 12; //maksymalna wersja rozpoznawana przez aplikację
                }
                else
                {
                    // Takes the text before the first dot, so "11.0" gives 11; a name like
                    // "Acrobat" or an empty name throws, and the catch keeps 0.
                    version = int.Parse(readerVersion.Split('.')[0]);
                }
            }
            catch { }
            return version;
        }

        #endregion //Helper Methods
    }
}
