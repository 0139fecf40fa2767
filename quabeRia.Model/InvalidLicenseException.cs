/*
 * Exception type for license failures, with the standard constructors. [Serializable] and the
 * protected constructor let it be rebuilt from serialization data.
 */
using System;
using System.Runtime.Serialization;

namespace quabeRia.Model
{
    [Serializable]
    public class InvalidLicenseException : Exception
	{
        public InvalidLicenseException()
		{
		}

        public InvalidLicenseException(string message)
            : base(message)
		{
		}

        public InvalidLicenseException(string message, Exception inner)
            : base(message, inner)
		{
		}

        protected InvalidLicenseException(SerializationInfo info, StreamingContext context)
            : base(info, context)
		{
		}
	}
}
