using System;
using System.IO;
using UnityEngine;

namespace AS
{
    /// <summary>
    /// Bundle server address and platform folder. The address is a setting: the environment
    /// variable GAME_BUNDLE_SERVER_URL (GAME_BUNDLE_SERVER_URL_DQ for the DQ server, else the same),
    /// by default a file:// URL of stubs/bundle-server under the working folder.
    /// </summary>
    public static class AssetBundleUtility
    {
        private static BundleServerType _bundleServerType = BundleServerType.LIVE;

        public static string BundleServerURL
        {
            get
            {
                string url = Environment.GetEnvironmentVariable("GAME_BUNDLE_SERVER_URL");
                if (string.IsNullOrEmpty(url))
                {
                    url = "file://" + Path.Combine(Environment.CurrentDirectory, "stubs", "bundle-server");
                }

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
