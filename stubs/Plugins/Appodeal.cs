// Stand-in for the Appodeal ads plug-in: a banner shows, an interstitial is shown and closed at once, a rewarded video finishes.
using UnityEngine;
using AppodealAds.Unity.Common;

namespace AppodealAds.Unity.Common
{
    public interface IBannerAdListener
    {
        void onBannerShown();
    }

    public interface IInterstitialAdListener
    {
        void onInterstitialClosed();
    }

    public interface IRewardedVideoAdListener
    {
        void onRewardedVideoClosed(bool finished);
    }
}

namespace AppodealAds.Unity.Api
{
    public static class Appodeal
    {
        public const int INTERSTITIAL = 3;
        public const int BANNER = 4;
        public const int BANNER_BOTTOM = 8;
        public const int REWARDED_VIDEO = 128;

        private static bool _initialized;
        private static IBannerAdListener _banner;
        private static IInterstitialAdListener _interstitial;
        private static IRewardedVideoAdListener _rewarded;

        public static void initialize(string appKey, int adTypes)
        {
            _initialized = true;
            Debug.Log("Appodeal: initialized");
        }

        public static void setBannerCallbacks(IBannerAdListener listener) => _banner = listener;
        public static void setInterstitialCallbacks(IInterstitialAdListener listener) => _interstitial = listener;
        public static void setRewardedVideoCallbacks(IRewardedVideoAdListener listener) => _rewarded = listener;

        /// <summary>
        /// Reports every ad type as loaded once initialize has run, unlike Appodeal, where this
        /// depends on an ad having been fetched.
        /// </summary>
        public static bool isLoaded(int adTypes) => _initialized;

        public static bool show(int adTypes) => show(adTypes, "default");

        /// <summary>
        /// Calls the listener at once, inside this call; Appodeal shows the ad and reports back
        /// later through the callbacks.
        /// </summary>
        public static bool show(int adTypes, string placement)
        {
            if (!_initialized) return false;
            if ((adTypes & (BANNER | BANNER_BOTTOM)) != 0)
            {
                Debug.Log("Appodeal: banner shown");
                _banner?.onBannerShown();
            }
            else if (adTypes == INTERSTITIAL)
            {
                Debug.Log("Appodeal: interstitial shown and closed");
                _interstitial?.onInterstitialClosed();
            }
            else if (adTypes == REWARDED_VIDEO)
            {
                Debug.Log("Appodeal: rewarded video finished");
                _rewarded?.onRewardedVideoClosed(true);
            }
            else return false;
            return true;
        }

        public static void hide(int adTypes) => Debug.Log("Appodeal: banner hidden");
    }
}
