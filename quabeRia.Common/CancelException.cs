using System;
using System.Runtime.Serialization;

namespace quabeRia.Common
{
    /// <summary>
    /// Thrown by a progress reporter when its user cancels the operation.
    /// </summary>
    [Serializable]
    public class CancelException : Exception
    {
        public CancelException()
        {
        }

        public CancelException(string message)
            : base(message)
        {
        }

        protected CancelException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
