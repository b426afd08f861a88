using GoogleMobileAds.Api;

namespace GoogleMobileAds.Common
{
    /// <summary>
    /// Platform bridge behind an interstitial ad. Create it first, check IsLoaded before showing,
    /// and destroy it last.
    /// </summary>
    internal interface IGoogleMobileAdsInterstitialClient
    {
        /// <summary>
        /// Initialize the interstitial with adUnitId
        /// </summary>
        void CreateInterstitialAd(string adUnitId);

        /// <summary>
        /// Calls InterstitialAd.LoadAd() method.
        /// </summary>
        void LoadAd(AdRequest request);

        /// <summary>
        /// Returns true if interstitial is loaded.
        /// </summary>
        bool IsLoaded();

        /// <summary>
        /// Calls InterstitialAd.Show() method.
        /// </summary>
        void ShowInterstitial();

        /// <summary>
        /// Destroys the InterstitialAd and performs necessary cleanup.
        /// </summary>
        void DestroyInterstitial();
    }
}
