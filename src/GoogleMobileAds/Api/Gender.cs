namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Represents genders for the purpose of ad targeting.
    /// </summary>
    public enum Gender
    {
        /// <summary>
        /// Unknown is the default value 0.
        /// </summary>
        Unknown,
        Male,
        Female
    }
}
