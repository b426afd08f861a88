// Stand-in for the Google Mobile Ads plugin: a banner, shown to the person as a line while loaded and shown (not hidden).
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public class BannerView
    {
        string adUnitId;
        AdPosition position;
        bool loaded, hidden = true, shown;

        public BannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
            this.adUnitId = adUnitId;
            this.position = position;
        }

        public void LoadAd(AdRequest request)
        {
            loaded = true;
            Refresh();
        }

        public void Show()
        {
            hidden = false;
            Refresh();
        }

        public void Hide()
        {
            hidden = true;
            Refresh();
        }

        void Refresh()
        {
            bool show = loaded && !hidden;
            if (show != shown)
                Host.Show("Ad: banner " + adUnitId + (show ? " shown at " + position : " hidden"));
            shown = show;
        }
    }
}
