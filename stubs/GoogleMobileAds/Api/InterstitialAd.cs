// Stand-in for the Google Mobile Ads plugin: a full-screen ad, shown to the person as a line; each load shows once.
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public class InterstitialAd
    {
        string adUnitId;
        bool loaded;

        public InterstitialAd(string adUnitId)
        {
            this.adUnitId = adUnitId;
        }

        public void LoadAd(AdRequest request)
        {
            loaded = true;
        }

        public bool IsLoaded()
        {
            return loaded;
        }

        public void Show()
        {
            if (!loaded)
                return;
            loaded = false;
            Host.Show("Ad: interstitial " + adUnitId + " shown");
        }
    }
}
