namespace quabeRia.Common
{
    /// <summary>
    /// Reports progress to a reporter that may be null; with no reporter nothing is reported.
    /// </summary>
    public static class ProgressReportHelper
    {
        public static void ReportStartWork(IProgressReporter reporter, int total)
        {
            if (reporter != null)
                reporter.ReportStartWork(total);
        }

        /// <summary>
        /// Reports one finished step.
        /// </summary>
        public static void ReportProgress(IProgressReporter reporter)
        {
            if (reporter != null)
                reporter.ReportProgress(1);
        }

        public static void ReportEndWork(IProgressReporter reporter)
        {
            if (reporter != null)
                reporter.ReportEndWork();
        }
    }
}
