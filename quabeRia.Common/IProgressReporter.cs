namespace quabeRia.Common
{
    /// <summary>
    /// Receives the progress of a long operation. A reporter may throw CancelException when its
    /// user cancels the operation.
    /// </summary>
    public interface IProgressReporter
    {
        void ReportStartWork(int total);
        void ReportProgress(int amount);
        void ReportEndWork();
    }
}
