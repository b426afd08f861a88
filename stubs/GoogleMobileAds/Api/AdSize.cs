// Stand-in for the Google Mobile Ads plugin: the sizes of a banner.
namespace GoogleMobileAds.Api
{
    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize();
    }
}
