/*
 * Sign-up platforms with no None value, so iOS is zero and Android one.
 */
namespace GameAnalyticsSDK
{
    public enum GAPlatformSignUp
    {
        iOS,
        Android
    }
}
