using System;
using AppodealAds.Unity.Api;
using AppodealAds.Unity.Common;

namespace AS
{
    /// <summary>
    /// Banner, interstitial and rewarded ads through Appodeal, initialised on first use.
    /// </summary>
    public static class ADUtility
    {
        // Banner size in dp.
        public const int BannerWidth = 320;
        public const int BannerHeight = 50;

        // The store app key of the build.
        private const string AppKey = "";
        private const string NotLoadedMessage = "AD is not ready.";

        private static bool _isBannerEnabled = false;
        private static Action _bannerShownCallback;
        private static Action _interstitialClosedCallback;
        private static Action<bool> _rewardResultCallback;

        /// <summary>
        /// Each callback is cleared before it runs, so it runs once per show.
        /// </summary>
        private class ADListener : IBannerAdListener, IInterstitialAdListener, IRewardedVideoAdListener
        {
            public void onBannerShown()
            {
                _isBannerEnabled = true;
                Action callback = _bannerShownCallback;
                _bannerShownCallback = null;
                callback.ValidInvoke();
            }

            public void onInterstitialClosed()
            {
                Action callback = _interstitialClosedCallback;
                _interstitialClosedCallback = null;
                callback.ValidInvoke();
            }

            public void onRewardedVideoClosed(bool finished)
            {
                Action<bool> callback = _rewardResultCallback;
                _rewardResultCallback = null;
                callback.ValidInvoke(finished);
            }
        }

        static ADUtility()
        {
            ADListener listener = new ADListener();
            Appodeal.setBannerCallbacks(listener);
            Appodeal.setInterstitialCallbacks(listener);
            Appodeal.setRewardedVideoCallbacks(listener);
            Appodeal.initialize(AppKey, Appodeal.BANNER | Appodeal.INTERSTITIAL | Appodeal.REWARDED_VIDEO);
        }

        public static void ShowBanner(Action shownCallback, Action<string> errorCallback)
        {
            _bannerShownCallback = shownCallback;
            if (Appodeal.show(Appodeal.BANNER_BOTTOM) == false)
            {
                _bannerShownCallback = null;
                errorCallback.ValidInvoke(NotLoadedMessage);
            }
        }

        public static void EnableBanner(bool enable = true)
        {
            if (_isBannerEnabled == enable)
            {
                return;
            }

            _isBannerEnabled = enable;
            if (enable)
                Appodeal.show(Appodeal.BANNER_BOTTOM);
            else
                Appodeal.hide(Appodeal.BANNER_BOTTOM);
        }

        /// <summary>
        /// closedCallback runs after the ad closes; errorCallback when none can be shown.
        /// </summary>
        public static void ShowInterstitialAD(Action closedCallback, Action<string> errorCallback)
        {
            _interstitialClosedCallback = closedCallback;
            if (Appodeal.isLoaded(Appodeal.INTERSTITIAL) == false || Appodeal.show(Appodeal.INTERSTITIAL) == false)
            {
                _interstitialClosedCallback = null;
                errorCallback.ValidInvoke(NotLoadedMessage);
            }
        }

        /// <summary>
        /// resultCallback(true) when the video was watched to the end, (false) when skipped;
        /// errorCallback when none can be shown.
        /// </summary>
        public static void ShowRewardAD(Action<bool> resultCallback, Action<string> errorCallback)
        {
            _rewardResultCallback = resultCallback;
            if (Appodeal.isLoaded(Appodeal.REWARDED_VIDEO) == false || Appodeal.show(Appodeal.REWARDED_VIDEO) == false)
            {
                _rewardResultCallback = null;
                errorCallback.ValidInvoke(NotLoadedMessage);
            }
        }
    }
}
