/*
 * User gender values, with None as the zero default.
 */
namespace FlurryAnalytics
{
    public enum UserGender
    {
        None,
        Male,
        Female
    }
}
