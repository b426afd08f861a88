/*
 * Result codes for recording an event, from failure and success to limits hit or delay.
 */
namespace FlurryAnalytics
{
    public enum EventRecordStatus
    {
        Failed,
        Recorded,
        UniqueCountExceeded,
        ParamsCountExceeded,
        LogCountExceeded,
        LoggingDelayed
    }
}
