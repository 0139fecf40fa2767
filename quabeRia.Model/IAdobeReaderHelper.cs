/*
 * Contract for reading Adobe Reader's configuration and version, and for saving the configuration
 * back.
 */
using quabeRia.Entities;

namespace quabeRia.Model
{
    public interface IAdobeReaderHelper
    {
        AdobeReaderConfig GetReaderConfig();
        int GetReaderVersion();
        void SaveReaderConfig(AdobeReaderConfig config);
    }
}
