/*
 * Verbosity levels in order: None, CriticalOnly, Debug, then All.
 */
namespace FlurryAnalytics
{
    public enum LogLevel
    {
        None,
        CriticalOnly,
        Debug,
        All
    }
}
