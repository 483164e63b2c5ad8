using System;
using UnityEngine;

namespace AS
{
    /// <summary>
    /// Bundle server address and platform folder. The address is a setting: the environment
    /// variable GAME_BUNDLE_SERVER_URL (GAME_BUNDLE_SERVER_URL_DQ for the DQ server, else the same),
    /// which the player sets when it is not given.
    /// </summary>
    public static class AssetBundleUtility
    {
        private static BundleServerType _bundleServerType = BundleServerType.LIVE;

        public static string BundleServerURL
        {
            get
            {
                string url = Environment.GetEnvironmentVariable("GAME_BUNDLE_SERVER_URL") ?? "";

                if (_bundleServerType == BundleServerType.DQ)
                {
                    string dqURL = Environment.GetEnvironmentVariable("GAME_BUNDLE_SERVER_URL_DQ");
                    if (!string.IsNullOrEmpty(dqURL))
                    {
                        url = dqURL;
                    }
                }

                // The platform name is appended directly.
                return url.EndsWith("/") ? url : url + "/";
            }
        }

        public static string GetPlatformName()
        {
            return Application.platform == RuntimePlatform.IPhonePlayer ? "iOS" : "Android";
        }

        // Later downloads use the new server.
        public static void SetBundleServer(BundleServerType type)
        {
            _bundleServerType = type;
            AssetBundleManager.Instance.SetSourceAssetBundleURL();
        }
    }
}
