using quabeRia.Entities;

namespace quabeRia.Model
{
    /// <summary>
    /// Sends information about program usage to the vendor.
    /// </summary>
    public interface IProgramUsageLog
    {
        void LogUsage(UsageLog log);
    }
}
