/*
 * Reports program usage to the proxy in the background: the public LogUsage queues the log on the
 * thread pool and returns at once, and the private overload runs as the callback. Any exception in
 * the callback, including a non-empty error string from the server, is logged there and is not
 * passed back to the caller.
 */
using System;
using System.Threading;
using quabeRia.Common;
using quabeRia.eUslugiProxy;
using quabeRia.Entities;

namespace quabeRia.Model
{
    /// <summary>
    /// Logs information about program usage.
    /// </summary>
    public class ProgramUsageLog : IProgramUsageLog
    {
        IEUslugiProxy uslugiProxy;
        IExceptionLogger logger;

        public ProgramUsageLog(IEUslugiProxy eUslugiProxy, IExceptionLogger logger)
        {
            if (eUslugiProxy == null)
            {
                throw new ArgumentNullException("eUslugiProxy");
            }
            if (logger == null)
            {
                throw new ArgumentNullException("logger");
            }
            this.uslugiProxy = eUslugiProxy;
            this.logger = logger;
        }

        #region Public methods
        public void LogUsage(UsageLog log)
        {
            ThreadPool.QueueUserWorkItem(new WaitCallback(LogUsage), log);
        }
        #endregion

        #region Private methods
        private void LogUsage(object data)
        {
            UsageLog log = (UsageLog)data;
            try
            {
                string error = uslugiProxy.LogUsage(log);
                // A non-empty error reply is turned into an exception so that it goes through the
                // same logging as transport failures.
                if (!string.IsNullOrEmpty(error))
                {
                    throw new ApplicationException("Błąd na serwerze: " + error);
                }
            }
            catch (Exception ex)
            {
                logger.LogException(ex, "Błąd w trakcie realizacji usługi rejestracji użycia programu: ");
            }
        }
        #endregion
    }
}
