using System;

namespace quabeRia.Common
{
    /// <summary>
    /// Records exceptions with a message that tells where they happened.
    /// </summary>
    public interface IExceptionLogger
    {
        void LogException(Exception ex, string message);
    }
}
