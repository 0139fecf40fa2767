using System.Xml.Serialization;

namespace quabeRia.Entities
{
	public class Constants
	{
        public Constants()
		{
		}

	    /// <summary>
	    /// Static and writable rather than const, so any code can reassign it at runtime and every
	    /// later reader sees the new value.
	    /// </summary>
	    public static string ProgramName = "quabeRia 2";

	    /// <summary>
	    /// Name of the licence file kept in the application folder.
	    /// </summary>
	    public const string LicenseFileName = "Licencja.xml";
	}
}
