namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Represents the possible positions that an ad can be shown on screen.
    /// </summary>
    public enum AdPosition
    {
        /// <summary>
        /// Only top and bottom are offered; Top is the default value.
        /// </summary>
        Top,
        Bottom
    }
}
