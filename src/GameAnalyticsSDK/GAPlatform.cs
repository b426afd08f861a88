/*
 * Target platforms, with None as the zero default ahead of iOS and Android.
 */
namespace GameAnalyticsSDK
{
    public enum GAPlatform
    {
        None,
        iOS,
        Android
    }
}
