using UnityEngine;

using GoogleMobileAds.Api;

namespace GoogleMobileAds.Common
{
    /// <summary>
    /// Platform bridge behind a banner ad. Expected call order is create, then load, then show or
    /// hide as needed, and destroy last.
    /// </summary>
    internal interface IGoogleMobileAdsBannerClient
    {
        /// <summary>
        /// Initialize the banner with adUnitId, adSize and position.
        /// </summary>
        void CreateBannerView(string adUnitId, AdSize adSize, AdPosition position);

        /// <summary>
        /// Calls BannerView.LoadAd() method.
        /// </summary>
        void LoadAd(AdRequest request);

        /// <summary>
        /// Calls BannerView.Show() method.
        /// </summary>
        void ShowBannerView();

        /// <summary>
        /// Calls BannerView.Hide() method.
        /// </summary>
        void HideBannerView();

        /// <summary>
        /// Destroys the BannerView and performs necessary cleanup.
        /// </summary>
        void DestroyBannerView();
    }
}
