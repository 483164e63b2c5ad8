/*
 * Loads assets either from Resources by path or from asset bundles through AssetBundleManager, and
 * reports bundle sizes as bytes, whole megabytes or readable text. Bundle loads first map the
 * bundle name through GetRemapVariantName and lowercase it. The asset name becomes the bundle's
 * first asset when null, or BUNDLE_LOAD_PREFIX plus the given name, lowercased. Asynchronous
 * bundle loads chain AssetBundleManager.LoadAsync with an AssetBundleRequest run as a coroutine
 * through CommonUtility, ending in a single callback with the asset or null.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace AS {
    public static class ResourceLoad {
        /// <summary>
        /// Asset names inside a bundle are full lowercase project paths, which is why a caller's
        /// relative name gets this prefix and is lowercased before lookup.
        /// </summary>
        private const string BUNDLE_LOAD_PREFIX = "Assets/AuditionStar/AssetBundles/RuntimeLoadResource/";

        static ResourceLoad() {
            Initialize();
        }

		public static void Initialize() {
        }

        public static void Destroy() {
        }

        public static UnityEngine.Object Load(string path) {
            return Resources.Load(path);
        }

        public static T Load<T>(string path) where T : UnityEngine.Object {
            return Resources.Load<T>(path);
        }

        /// <summary>
        /// The callback receives null when nothing exists at path or the asset is not a T; the
        /// caller must run this enumerator as a coroutine.
        /// </summary>
        public static IEnumerator LoadAsync<T>(string path, Action<T> loadedCallback) where T : UnityEngine.Object {
            ResourceRequest request = Resources.LoadAsync(path);
            yield return request;
            loadedCallback(request.asset as T);
        }

        /// <summary>
        /// Returns the main asset together with its sub-assets. It returns null when the bundle did
        /// not load, has no assets, or does not contain the name.
        /// </summary>
        public static T[] LoadAll<T>(string bundleName, string assetName, bool unLoadBundle = false) where T : UnityEngine.Object {

            bundleName = AssetBundleManager.Instance.GetRemapVariantName(bundleName);

            var bundle = AssetBundleManager.Instance.Load(bundleName.ToLower());

            if (bundle != null) {
                
                // A null assetName takes the first entry of GetAllAssetNames, which is already a
                // full lowercase path and so skips the prefix.
                if (assetName == null) {
                    string[] names = bundle._assetBundle.GetAllAssetNames();

                    if (names.Length == 0)
                        return null;

                    assetName = names[0];
                } else {
                    assetName = BUNDLE_LOAD_PREFIX + assetName;
                    assetName = assetName.ToLower();
                }
                    

                return bundle._assetBundle.LoadAssetWithSubAssets<T>(assetName);                
            }

            return null;
        }

        public static T Load<T>(string bundleName, string assetName, bool unLoadBundle = false) where T : UnityEngine.Object {

            bundleName = AssetBundleManager.Instance.GetRemapVariantName(bundleName);

            var bundle = AssetBundleManager.Instance.Load(bundleName.ToLower());

            if (bundle != null) {
                
                if (assetName == null) {
                    string[] names = bundle._assetBundle.GetAllAssetNames();

                    if (names.Length == 0)
                        return null;

                    assetName = names[0];
                } else {
                    assetName = BUNDLE_LOAD_PREFIX + assetName;
                    assetName = assetName.ToLower();
                }



                return bundle._assetBundle.LoadAsset<T>(assetName);                
            }

            return null;
        }

        public static void LoadAsync<T>(string bundleName, string assetName, Action<T> callback, bool unLoadBundle = false) where T : UnityEngine.Object {

            bundleName = AssetBundleManager.Instance.GetRemapVariantName(bundleName);


            AssetBundleManager.Instance.LoadAsync(bundleName.ToLower(), (bundle) => {

                // A null name with a null bundle falls into the else branch and gets the prefix.
                // The check below still sends null to the callback in that case.
                if (assetName == null && bundle != null) {
                    string[] names = bundle._assetBundle.GetAllAssetNames();

                    // An empty bundle calls back with null and returns, so the callback is invoked
                    // once.
                    if (names.Length == 0) {						
                        callback(null);
						return;
					}

                    assetName = names[0];
                } else {
                    assetName = BUNDLE_LOAD_PREFIX + assetName;
                    assetName = assetName.ToLower();
                }


                if (assetName != null && bundle != null) {
                    // The request runs as its own coroutine, so the callback fires only after the
                    // asset has finished loading.
                    CommonUtility.StartCoroutine(_loadAsync<T>(bundle._assetBundle.LoadAssetAsync<T>(assetName), callback));
                } else {
                    callback(null);
                }

            });
        }

        private static IEnumerator _loadAsync<T>(AssetBundleRequest request, Action<T> callback) where T : UnityEngine.Object {
            yield return request;

            callback(request.asset as T);
        }

        /// <summary>
        /// Applies the same remap and lowercasing as the loaders, so the name checked matches the
        /// one they would load.
        /// </summary>
        public static bool IsCached(string bundleName) {

            bundleName = AssetBundleManager.Instance.GetRemapVariantName(bundleName);


            return AssetBundleManager.Instance.IsCached(bundleName.ToLower());
        }

        /// <summary>
        /// Unlike the loaders, the name reaches AssetBundleManager exactly as given, without
        /// remapping or lowercasing.
        /// </summary>
        public static void ClearBundle(string bundleName, bool unloadAllLoadedObjects = false) {
            AssetBundleManager.Instance.ClearAssetBundle(bundleName, unloadAllLoadedObjects);
        }

        public static void DeleteCachingData(string bundleName) {
            AssetBundleManager.Instance.DeleteCachingData(bundleName);
        }
        
        /// <summary>
        /// Picks the largest unit the count reaches. The format ##.## drops trailing zeros, so 1536
        /// gives "1.5 KB" and 1048576 gives "1 MB". Zero or a negative count gives "0 Bytes".
        /// </summary>
        public static string GetFileSize(long count)
        {
            string size = "0 Bytes";
            if (count >= 1024.0 * 1024.0 * 1024.0)
                size = String.Format("{0:##.##}", count / (1024.0 * 1024.0 * 1024.0)) + " GB";
            else if (count >= 1024.0 * 1024.0)
                size = String.Format("{0:##.##}", count / (1024.0 * 1024.0)) + " MB";
            else if (count >= 1024.0)
                size = String.Format("{0:##.##}", count / 1024.0) + " KB";
            else if (count > 0 && count < 1024.0)
                size = count.ToString() + " Bytes";
            return size;
        }

        /// <summary>
        /// Uses the same thresholds as GetFileSize(long) on the summed size of the listed bundles.
        /// Below 1 KB, the double is printed with default formatting.
        /// </summary>
        public static string GetBundleFileSize(List<string> bundleNameList)
        {
            string size = "0 Bytes";
            double totalSize = AssetBundleManager.Instance._bundleInfo.GetBundleFileSize(bundleNameList);
            if (totalSize >= 1024.0 * 1024.0 * 1024.0)
                size = String.Format("{0:##.##}", totalSize / (1024.0 * 1024.0 * 1024.0)) + " GB";
            else if (totalSize >= 1024.0 * 1024.0)
                size = String.Format("{0:##.##}", totalSize / (1024.0 * 1024.0)) + " MB";
            else if (totalSize >= 1024.0)
                size = String.Format("{0:##.##}", totalSize / 1024.0) + " KB";
            else if (totalSize > 0 && totalSize < 1024.0)
                size = totalSize.ToString() + " Bytes";
            return size;
        }

        public static long GetMBSize(long size)
        {
            // Truncates toward zero, so 1.9 MB worth of bytes gives 1. The division is done in
            // float, so very large sizes lose precision.
            return (long)(size / (1024.0f * 1024.0f));
        }

        public static long GetMBSize(List<string> bundleNameList)
        {
            long totalSize = AssetBundleManager.Instance._bundleInfo.GetBundleFileSize(bundleNameList);
            return (long)(totalSize / (1024.0f * 1024.0f));
        }

        public static long GetFileSize(string bundleName)
        {
            return AssetBundleManager.Instance._bundleInfo.GetBundleFileSize(bundleName);
        }

        public static long GetFileSize(List<string> bundleNameList)
        {
            return AssetBundleManager.Instance._bundleInfo.GetBundleFileSize(bundleNameList);
        }

        public static bool CheckAvailableSpace(long fileSize)
        {
            long restSpace = (long)(fileSize / (1024.0f * 1024.0f));
            return true;
        }

        public static bool CheckAvailableSpace(string bundleName)
        {
            //파일 크기 구하기 
            long fileSize = AssetBundleManager.Instance._bundleInfo.GetBundleFileSize(bundleName);
            return CheckAvailableSpace(fileSize);
        }

        public static bool CheckAvailableSpace(List<string> bundleNameList)
        {
            long fileSize = AssetBundleManager.Instance._bundleInfo.GetBundleFileSize(bundleNameList);
            return CheckAvailableSpace(fileSize);
        }
    }
}
