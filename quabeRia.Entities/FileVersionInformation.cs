/*
 * Pairs a System.Version with a URL string. Both are null until set, and neither is parsed or
 * checked, so the URL need not be well formed.
 */
using System;

namespace quabeRia.Entities
{
	public class FileVersionInformation
	{
        private Version version;
        private string url;

        public FileVersionInformation()
		{
		}

        public Version Version
        {
            get
            {
                return version;
            }
            set
            {
                version = value;
            }
        }
        public string URL
        {
            get
            {
                return url;
            }
            set
            {
                url = value;
            }
        }
	}
}
