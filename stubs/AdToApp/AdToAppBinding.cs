// Stand-in for the AdToApp ad network plugin: always has an ad of each type ready and shows it as a line.
using System;
using UnityEngine;

namespace AdToApp
{
    public static class AdToAppBinding
    {
        static bool displayed;

        public static bool hasInterstitial(string adType)
        {
            return true;
        }

        public static bool isInterstitialDisplayed()
        {
            return displayed;
        }

        public static void showInterstitial(string adType, Action<bool> completed)
        {
            displayed = true;
            Host.Show("Ad: " + adType + " ad shown");
            displayed = false;
            completed(true);
        }
    }
}
