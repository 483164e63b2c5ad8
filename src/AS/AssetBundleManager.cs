/*
 * Downloads asset bundles from a platform folder on the bundle server into a Bundle folder under
 * persistentDataPath, records their hashes in _bundleInfo, and opens them into one shared cache
 * keyed by name. A manifest and a file-size list must be fetched first through
 * ManifestFileInfoDownLoad, because the download, cache and dependency checks compare the manifest
 * hash against the hash recorded locally. Downloads run either as coroutines over WWW, one bundle
 * at a time, or on a worker thread. The worker's outcome is polled once a second through the
 * shared _threadDownloadData object, and the hash is stored and callbacks are run back on the
 * coroutine side. Concurrent async opens of the same bundle are merged through
 * _asyncloadingBundle, so a file is opened once and every caller gets the cached result.
 */
using System.Collections.Generic;

namespace AS
{
    using UnityEngine;
    using System.Collections;
    using System;
    using System.Net;
    using System.Threading;

    /// <summary>
    /// Most entry points lower-case bundle names before using them as cache keys or file paths, but
    /// LoadAsync, IsCached and GetRemapVariantName use the name exactly as given, so callers must
    /// pass lower-case names to those.
    /// </summary>
    public class AssetBundleManager
    {
        //------------------------------------------
        public class DownloadBundleInfo
        {
            public string _bundleName;
            public bool _isRuntimeLoad;
            /// <summary>
            /// Filled from ResourceLoad.GetFileSize during the storage check and used as this
            /// bundle's weight in overall progress.
            /// </summary>
            public long _fileSize;
            /// <summary>
            /// Set once the bundle has been written or found up to date, so calling
            /// DefaultBundleDownLoad again after an error resumes at the first unfinished entry.
            /// </summary>
            public bool _downloadDone;

            public DownloadBundleInfo(string bundleName, bool isRuntimeLoad)
            {
                _bundleName = bundleName;
                _isRuntimeLoad = isRuntimeLoad;
            }
        }
        /// <summary>
        /// Created on first access of Instance.
        /// </summary>
        private static AssetBundleManager _instance;
        /// <summary>
        /// Invoked only after both the manifest and the file-size list have downloaded
        /// successfully.
        /// </summary>
        public Action _manifestLoadedCallback = null;
        /// <summary>
        /// Invoked when DefaultBundleDownLoad has gone through every pending bundle, even if none
        /// needed downloading.
        /// </summary>
        public Action _defaultResourceLoadedCallback = null;
        /// <summary>
        /// Subfolder under Application.persistentDataPath that holds the bundles; its leading and
        /// trailing slashes let it sit directly between the root path and a bundle name.
        /// </summary>
        private const string _folder = "/Bundle/";
        /// <summary>
        /// This and the next two names are appended to _baseDownloadingURL to fetch CSV files from
        /// the same platform folder as the bundles.
        /// </summary>
        private const string _preferenceDataFileName = "PreferenceData.csv";
        private const string _checkUserListDataFileName = "CheckUserListData.csv";
        private const string _downloadListDataFileName = "DownloadList.csv";
        /// <summary>
        /// Null until ManifestFileInfoDownLoad succeeds; methods that need server hashes either
        /// report "Manifest Download Fail" or fall back to local data while it is null.
        /// </summary>
        private AssetBundleManifest _assetBundleManifest = null;
        private string _baseDownloadingURL;
        /// <summary>
        /// Keyed by bundle name; entries leave only through ClearAssetBundle and
        /// ClearAssetBundleAll, which unload them first.
        /// </summary>
        private Dictionary<string, LoadedAssetBundle> _loadedAssetBundles = new Dictionary<string, LoadedAssetBundle>();
        private Dictionary<string, WWW> _downloading = new Dictionary<string, WWW>();
        /// <summary>
        /// Names whose LoadFromFileAsync is still in flight; a second request for one of these
        /// waits on the cache instead of opening the file again.
        /// </summary>
        private List<string> _asyncloadingBundle = new List<string>();
        /// <summary>
        /// Raised at the end of a successful manifest and file-size download and not lowered
        /// anywhere in this class.
        /// </summary>
        public bool _manifestLoaded = false;
        /// <summary>
        /// Local record of downloaded bundle hashes and file sizes; it is the hash source while the
        /// manifest is absent.
        /// </summary>
        public AssetBundleInfo _bundleInfo = null;
        private Coroutine _defaultBundleDownloadCoroutine = null;
        /// <summary>
        /// With _filesizeInfoDownloadDone, lets the public ManifestFileInfoDownLoad skip work
        /// already done; DefaultBundleDownload resets both.
        /// </summary>
        private bool _manifestDownloadDone = false;
        private bool _filesizeInfoDownloadDone = false;
        /// <summary>
        /// This and _availableSpaceCheck make DefaultBundleDownLoad build the pending list and
        /// check storage once per run, so a retry keeps the list and its done marks.
        /// </summary>
        private bool _downloadListCheck = false;
        private bool _availableSpaceCheck = false;
        /// <summary>
        /// This handle and _bundleDownLoadCoroutine are kept only so DefaultBundleDownLoadStop can
        /// stop them.
        /// </summary>
        private Coroutine _manifestFileInfoCoroutine = null;
        private Coroutine _bundleDownLoadCoroutine = null;
        private bool _isDownloadBundle = false;
        /// <summary>
        /// Rows of the server download list, replaced wholesale by DownloadListDataLoad and checked
        /// by IsDownloadBundle.
        /// </summary>
        private List<BundleDownloadInfoCSVData> _downloadBundleList = new List<BundleDownloadInfoCSVData>();
        /// <summary>
        /// Variant suffixes in priority order for GetRemapVariantName, where a lower index wins;
        /// while empty, every variant scores the same and the first matching manifest entry is
        /// chosen.
        /// </summary>
        private string[] _activeVariants = new string[] { };
        private string[] m_ActiveVariants = new string[] { };

        /// <summary>
        /// Pending downloads for DefaultBundleDownLoad; AddDownLoadList adds a name at most once.
        /// </summary>
        List<DownloadBundleInfo> _downBundleList = new List<DownloadBundleInfo>();

        //WWW 대신쓸놈들
        public class WebRequestData
        {
            public string url;
            public string bundleName;
            public Hash128 hash;
            /// <summary>
            /// Root directory read before the worker starts; the worker joins it with _folder and
            /// the bundle name.
            /// </summary>
            public string defaultPath;

            public WebRequestData()
            {
            }
            public WebRequestData(string url, string bundleName, Hash128 hash, string defaultPath)
            {
                this.url = url;
                this.bundleName = bundleName;
                this.hash = hash;
                this.defaultPath = defaultPath;
            }
        }
        /// <summary>
        /// Shared by the worker thread and the CheckThreadDownLoad coroutine: the worker sets
        /// DownloadDone or ErrorMsg, and the coroutine polls them, records the hash and invokes the
        /// callbacks.
        /// </summary>
        public class ThreadDownLoadMsg
        {
            public string bundleName;
            public Hash128 hash;
            public Action<string> errorCallback;
            public Action doneCallback;

            /// <summary>
            /// Any non-empty value counts as failure; CheckThreadDownLoad treats null and empty
            /// alike as no error yet.
            /// </summary>
            public string ErrorMsg;
            public bool DownloadDone;
            /// <summary>
            /// Raised before the thread starts and lowered by CheckThreadDownLoad after the
            /// callback has run; read through IsThreadDownLoading.
            /// </summary>
            public bool IsDownloading;
            public ThreadDownLoadMsg()
            {
            }
            public ThreadDownLoadMsg(string bundleName, Hash128 hash, Action<string> errorCallback = null, Action doneCallback = null)
            {
                this.bundleName = bundleName;
                this.hash = hash;
                this.errorCallback = errorCallback;
                this.doneCallback = doneCallback;
            }
            /// <summary>
            /// Resets only the result fields; IsDownloading and the callbacks keep their values.
            /// </summary>
            public void Clear()
            {
                DownloadDone = false;
                ErrorMsg = string.Empty;
            }
        }
        /// <summary>
        /// Starts as an empty object so IsThreadDownLoading reads false before any thread download;
        /// BundleDownLoadThread replaces it for each bundle.
        /// </summary>
        ThreadDownLoadMsg _threadDownloadData = new ThreadDownLoadMsg();
        //---------------------
        public AssetBundleManager()
        {
            // Creating the folder up front gives writes that do not create directories themselves,
            // such as the file-size list, a place to land.
            if (!System.IO.Directory.Exists(Application.persistentDataPath + _folder))
            {
                System.IO.Directory.CreateDirectory(Application.persistentDataPath + _folder);
            }
            _bundleInfo = new AssetBundleInfo();

            SetDevelopmentAssetBundleServer();
            SetSourceAssetBundleURL();
        }
        /// <summary>
        /// Lazily constructs the manager on first access, which creates the bundle folder and sets
        /// the base URL.
        /// </summary>
        public static AssetBundleManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new AssetBundleManager();
                }
                return _instance;
            }
        }
        public AssetBundleManifest AssetBundleManifest
        {
            get
            {
                return _assetBundleManifest;
            }
        }
        public List<BundleDownloadInfoCSVData> DefaultDownloadList
        {
            get
            {
                return _downloadBundleList;
            }
        }

        public Dictionary<string, LoadedAssetBundle> LoadedAssetBundles
        {
            get { return _loadedAssetBundles; }
        }

        /// <summary>
        /// Prefers the server manifest's hash; before the manifest is loaded it returns the locally
        /// recorded hash, which may belong to an older version of the bundle.
        /// </summary>
        public Hash128 GetAssetBundleHash(string bundleName)
        {
            if (_assetBundleManifest == null)
            {
                return _bundleInfo.GetBundleHash(bundleName);
            }
            else
            {
                return _assetBundleManifest.GetAssetBundleHash(bundleName);
            }
        }

        /// <summary>
        /// Lower-cases the name to match cache keys; unloadAllLoadedObjects goes to
        /// AssetBundle.Unload, where true also destroys objects already loaded from the bundle.
        /// Null, empty or uncached names do nothing.
        /// </summary>
        public void ClearAssetBundle(string bundleName, bool unloadAllLoadedObjects = false)
        {
            if (bundleName == null || bundleName.Length <= 0)
            {
                return;
            }

            bundleName = bundleName.ToLower();

            if (_loadedAssetBundles.ContainsKey(bundleName))
            {
                _loadedAssetBundles[bundleName]._assetBundle.Unload(unloadAllLoadedObjects);
                _loadedAssetBundles.Remove(bundleName);
            }
        }
        /// <summary>
        /// Unloads every cached bundle with false, keeping objects already loaded from them, then
        /// empties the cache; clearing after the loop avoids changing the dictionary while it is
        /// enumerated.
        /// </summary>
        public void ClearAssetBundleAll()
        {
            var assetLoader = _loadedAssetBundles.GetEnumerator();
            while (assetLoader.MoveNext())
            {
                assetLoader.Current.Value._assetBundle.Unload(false);
            }
            _loadedAssetBundles.Clear();
        }

        public void SetDevelopmentAssetBundleServer()
        {
            SetSourceAssetBundleURL();
        }

        public void SetSourceAssetBundleURL()
        {
            // The trailing slash lets every later URL be built as this base plus a bundle,
            // manifest or CSV file name under the platform folder.
            _baseDownloadingURL = AssetBundleUtility.BundleServerURL + AssetBundleUtility.GetPlatformName() + "/";
        }
        /// <summary>
        /// Fetches the platform manifest bundle and then the bundle file-size list; only when both
        /// succeed does it set _manifestLoaded and fire _manifestLoadedCallback. Any network error
        /// ends the coroutine without a callback, leaving the done flags false so the public
        /// overload can say which step failed.
        /// </summary>
        IEnumerator ManifestFileInfoDownLoad(string bundleName)
        {
            // Clearing previous results first means a failure leaves the manifest null, which the
            // caller reads as a manifest failure.
            _assetBundleManifest = null;
            _manifestDownloadDone = false;
            _filesizeInfoDownloadDone = false;
            if (!_manifestDownloadDone || _assetBundleManifest == null)
            {
                string url = _baseDownloadingURL + bundleName;
                using (WWW www = new WWW(url))
                {
                    while (!www.isDone)
                    {
                        yield return null;
                    }
                    if (!string.IsNullOrEmpty(www.error))
                    {
                        yield break;
                    }
                    if (www.bytes != null)
                    {
                        // The manifest bundle is opened from memory and never written to disk
                        // here, so it must be downloaded again whenever the manager needs it.
                        AssetBundle manifestAssetBundle = AssetBundle.LoadFromMemory(www.bytes);
                        if (manifestAssetBundle != null)
                        {
                            _assetBundleManifest = manifestAssetBundle.LoadAsset<AssetBundleManifest>("AssetBundleManifest");
                            _manifestDownloadDone = true;
                            // Unload(false) frees the bundle container while the
                            // AssetBundleManifest object already extracted from it stays usable.
                            manifestAssetBundle.Unload(false);
                        }
                    }
                }
            }

            if (!_filesizeInfoDownloadDone)
            {
                // The server file name is _fileSizePath with every slash removed, so a local path
                // with a leading slash maps to a bare file name in the platform folder.
                string url = _baseDownloadingURL + AssetBundleInfo._fileSizePath.Replace("/", string.Empty);
                using (WWW www = new WWW(url))
                {
                    while (!www.isDone)
                    {
                        yield return null;
                    }
                    if (!string.IsNullOrEmpty(www.error))
                    {
                        yield break;
                    }
                    // The response is saved under persistentDataPath before
                    // _bundleInfo.ReadBundleSizeFile is called, and the done flag is raised only
                    // after both steps.
                    System.IO.File.WriteAllBytes(Application.persistentDataPath + AssetBundleInfo._fileSizePath, www.bytes);
                    _bundleInfo.ReadBundleSizeFile();
                    _filesizeInfoDownloadDone = true;
                }
            }
            _manifestLoaded = true;
            if (_manifestLoadedCallback != null)
            {
                _manifestLoadedCallback();
            }
        }

        /// <summary>
        /// Queues a bundle for DefaultBundleDownLoad when the server manifest has a valid hash for
        /// it and the local copy is stale or missing. _assetBundleManifest must be non-null. A name
        /// the manifest does not know is only logged.
        /// </summary>
        public void AddDownLoadList(string bundleName, bool isRuntimeLoad)
        {
            Hash128 serverHash = _assetBundleManifest.GetAssetBundleHash(bundleName.ToLower());
            if (serverHash.isValid)
            {
                Hash128 localHash = _bundleInfo.GetBundleHash(bundleName.ToLower());
                // A bundle is up to date only when its recorded hash equals the server hash and
                // ResourceLoad also reports it as cached; only then is it left out.
                if (localHash == serverHash && ResourceLoad.IsCached(bundleName.ToLower()))
                {
                }
                else
                {
                    // Matches by exact name, so repeated calls with the same name queue it once.
                    DownloadBundleInfo data = _downBundleList.Find(value => value._bundleName == bundleName);
                    if (data == null)
                    {
                        _downBundleList.Add(new DownloadBundleInfo(bundleName, isRuntimeLoad));
                    }
                }
            }
            else
            {
                Debug.Log("InValid : " + bundleName);
            }
        }
        /// <summary>
        /// Downloads the names one after another, reporting (index + 1, total, progress, empty
        /// text) per bundle. The first error stops the list and doneCallback is then not called.
        /// Example with three names: reports carry 1 of 3, then 2 of 3, then 3 of 3, each ending
        /// with progress 1f.
        /// </summary>
        public IEnumerator BundleDownLoad(List<string> downList, Action<int, int, float, string> downloadCallback, Action<string> errorCallback, Action doneCallback)
        {
            bool isError = false;
            for (int i = 0; i < downList.Count; i++)
            {
                // Yielding the nested enumerator runs it to completion inside this coroutine; the
                // captured i is read only while that bundle is in progress, so each report carries
                // the current index.
                yield return BundleDownLoad(downList[i],
                    progress =>
                    {
                        downloadCallback(i + 1, downList.Count, progress, string.Empty);
                    }, msg =>
                    {
                        errorCallback(msg);
                        isError = true;
                    });
                if (isError)
                {
                    yield break;
                }
                downloadCallback(i + 1, downList.Count, 1f, string.Empty);
            }
            doneCallback();

        }

        /// <summary>
        /// Fetches one bundle with WWW into the bundle folder and records the manifest hash only
        /// after the file is written, so an interrupted download leaves the old hash and the bundle
        /// stays stale. When the recorded hash matches and the file is cached it returns at once
        /// without calling any callback.
        /// </summary>
        public IEnumerator BundleDownLoad(string bundleName, Action<float> progressCallback = null, Action<string> errorCallback = null, Action doneCallback = null)
        {
            bundleName = bundleName.ToLower();
            if (_assetBundleManifest == null)
            {
                if (errorCallback != null)
                {
                    errorCallback("Manifest Download Fail");
                }
                yield break;
            }

            string url = _baseDownloadingURL + bundleName.ToLower();
            Hash128 hash = _assetBundleManifest.GetAssetBundleHash(bundleName);
            if (_bundleInfo.GetBundleHash(bundleName) == hash && ResourceLoad.IsCached(bundleName))
            {
                yield break;
            }
            WWW www = new WWW(url);

            while (!www.isDone)
            {
                if (progressCallback != null)
                {
                    progressCallback(www.progress);
                }
                // Checked every frame while waiting; going offline disposes the request and
                // reports "Network NotReachable".
                if (!GameManager.NetworkState.IsOnLine)
                {
                    errorCallback("Network NotReachable");
                    www.Dispose();
                    yield break;
                }
                yield return null;
            }
            if (!string.IsNullOrEmpty(www.error))
            {
                if (errorCallback != null)
                {
                    // The error text has the bundle name appended so the caller can tell which
                    // download failed.
                    errorCallback(www.error + " " + bundleName);
                    www.Dispose();
                    yield break; //하나라도 다운 실패하면 End
                }
            }
            else
            {
                // An empty body is reported as a missing bundle instead of being written as a
                // zero-length file.
                if (www.bytes.Length > 0)
                {
                    string tempPath = Application.persistentDataPath + _folder + bundleName.ToLower();
                    // Bundle names may contain '/', so the parent directory is created for nested
                    // names such as a folder/name pair.
                    string dirPath = System.IO.Path.GetDirectoryName(tempPath);
                    if (!System.IO.Directory.Exists(dirPath))
                    {
                        System.IO.Directory.CreateDirectory(dirPath);
                    }
                    System.IO.File.WriteAllBytes(tempPath, www.bytes);
                    // The hash is recorded after the write succeeds, so the recorded hash never
                    // points at a file that was not written in this call.
                    _bundleInfo.SetBundleInfo(bundleName.ToLower(), hash);
                    if (doneCallback != null)
                    {
                        doneCallback();
                    }

                }
                else
                {
                    if (errorCallback != null)
                    {
                        errorCallback("Not Found Bundle : " + bundleName);
                    }
                    www.Dispose();
                    yield break;
                }

            }
            www.Dispose();
        }

        public bool IsThreadDownLoading
        {
            get
            {
                return _threadDownloadData.IsDownloading;
            }
        }
        /// <summary>
        /// Runs BundleDownLoadThread for each name in turn; isError is declared inside the loop so
        /// each bundle starts clear, and the first failure stops the list without calling
        /// doneCallback.
        /// </summary>
        public IEnumerator BundleDownLoadListThread(List<string> bundleList, Action<string> errorCallback, Action doneCallback)
        {
            for (int i = 0; i < bundleList.Count; i++)
            {
                bool isError = false;
                yield return BundleDownLoadThread(bundleList[i],
                    errorMsg =>
                    {
                        isError = true;
                        errorCallback(errorMsg);
                    }, () =>
                    {
                    });
                if (isError)
                {
                    yield break;
                }
            }
            doneCallback();
        }
        /// <summary>
        /// Same up-to-date check as the WWW version, but a skipped bundle still gets doneCallback.
        /// Otherwise it replaces _threadDownloadData, starts a worker thread and waits in
        /// CheckThreadDownLoad. All thread downloads share that one field, so a caller must not
        /// start another while IsThreadDownLoading is true.
        /// </summary>
        public IEnumerator BundleDownLoadThread(string bundleName, Action<string> errorCallback = null, Action doneCallback = null)
        {
            bundleName = bundleName.ToLower();
            if (_assetBundleManifest == null)
            {
                if (errorCallback != null)
                {
                    errorCallback("Manifest Download Fail");
                }
                yield break;
            }

            string url = _baseDownloadingURL + bundleName.ToLower();
            Hash128 hash = _assetBundleManifest.GetAssetBundleHash(bundleName);
            if (_bundleInfo.GetBundleHash(bundleName) == hash && ResourceLoad.IsCached(bundleName))
            {
                doneCallback();
                yield break;
            }
            _threadDownloadData = new ThreadDownLoadMsg(bundleName, hash, errorCallback, doneCallback);
            // Raised before the thread starts so IsThreadDownLoading reads true from the first
            // frame of the wait.
            _threadDownloadData.IsDownloading = true;
            InitThread(url, bundleName, hash, Application.persistentDataPath);
            yield return CheckThreadDownLoad();
        }
        
        /// <summary>
        /// Hands the request to a new thread through a WebRequestData object; the thread is not
        /// kept, and its result is seen only through _threadDownloadData.
        /// </summary>
        private void InitThread(string url, string bundleName, Hash128 hash, string defaultPath)
        {
            Thread thread = new Thread(ThreadDownLoad);
            if (thread != null)
            {
                WebRequestData data = new WebRequestData(url, bundleName, hash, defaultPath );
                thread.Start(data);
            }
        }
        // 스레드 run!
        private void ThreadDownLoad(object data)
        {
            // ThreadDownLoad is started as a parameterized thread entry, so its argument arrives
            // as object and is cast back here.
            WebRequestData reqData = (WebRequestData)data;
            WebRequestThread(reqData.url, reqData.bundleName, reqData.hash, reqData.defaultPath);
        }

        /// <summary>
        /// Runs on the worker thread: streams the response into the bundle file in 1024-byte
        /// chunks, then sets DownloadDone, and any exception becomes ErrorMsg. It uses only
        /// System.Net, System.IO and _threadDownloadData, leaving hash bookkeeping and callbacks to
        /// the coroutine.
        /// </summary>
        private void WebRequestThread(string url, string bundleName, Hash128 hash, string defaultPath)
        {
            System.IO.Stream st = null;
            System.IO.Stream so = null;

            System.Net.WebResponse rs = null;
            int count = 0;
            try
            {
                System.Net.WebRequest request = WebRequest.Create(url);
                if (request != null)
                {
                    rs = request.GetResponse();
                    if (rs != null)
                    {
                        st = rs.GetResponseStream();
                        string tempPath = defaultPath + _folder + bundleName.ToLower();
                        string dirPath = System.IO.Path.GetDirectoryName(tempPath);
                        if (!System.IO.Directory.Exists(dirPath))
                        {
                            System.IO.Directory.CreateDirectory(dirPath);
                        }
                        // File.Create replaces any existing file; because the recorded hash is
                        // only updated after DownloadDone, a transfer that fails partway still
                        // leaves the bundle marked stale.
                        so = System.IO.File.Create(tempPath);
                        byte[] by = new byte[1024];
                        int osize;
                        // The loop ends when Read returns 0 at end of stream; the last Write then
                        // writes zero bytes.
                        do
                        {
                            osize = st.Read(by, 0, by.Length);
                            so.Write(by, 0, osize);
                            count += osize;
                        }
                        while (osize > 0);
                        // Set only after the whole stream has been copied; the streams themselves
                        // are closed in finally.
                        _threadDownloadData.DownloadDone= true;
                    }
                    else
                    {
                        _threadDownloadData.ErrorMsg= "Response is null";
                    }
                }
                else
                {
                    _threadDownloadData.ErrorMsg= "Request is null";
                }
            }
            catch (Exception e)
            {
                _threadDownloadData.ErrorMsg = e.Message;
            }
            finally
            {
                // The response, the response stream and the file are closed on every path,
                // including after an exception.
                if (rs != null)
                {
                    rs.Close();
                }
                if (st != null)
                {
                    st.Close();
                }
                if (so != null)
                {
                    so.Close();
                }
            }
        }

        /// <summary>
        /// Polls once a second until the worker reports success or an error, so completion is seen
        /// up to a second late. On success the hash is recorded before doneCallback runs;
        /// IsDownloading is cleared after whichever callback ran.
        /// </summary>
        IEnumerator CheckThreadDownLoad()
        {
            while (!_threadDownloadData.DownloadDone && string.IsNullOrEmpty(_threadDownloadData.ErrorMsg))
            {
                yield return WaitSecond.Get(1f);
            }
            if (_threadDownloadData.DownloadDone)
            {
                _bundleInfo.SetBundleInfo(_threadDownloadData.bundleName.ToLower(), _threadDownloadData.hash);
                _threadDownloadData.doneCallback();
            }
            else if (!string.IsNullOrEmpty(_threadDownloadData.ErrorMsg))
            {
                _threadDownloadData.errorCallback(_threadDownloadData.ErrorMsg);
            }
            else
            {
                _threadDownloadData.errorCallback("Error");
            }
            _threadDownloadData.IsDownloading = false;
        }
        //web request 로
        //실시간 다운로드 매니저
        public void BundleDownLoadforThread(List<string> downList, List<Hash128> hashList, string defaultPath, Action<int, int, float, string> DownloadCallback, Action<string> errorCallback, Action<string, Hash128> downloadDoneCallback, Action doneCallback)
        {
            for (int i = 0; i < downList.Count; i++)
            {
                string bundleName = downList[i].ToLower();
                string url = _baseDownloadingURL + bundleName;
                Hash128 hash = hashList[i];

                int count = 0;
                System.IO.Stream st = null;
                System.IO.Stream so = null;

                System.Net.WebResponse rs = null;
                try
                {
                    System.Net.WebRequest request = WebRequest.Create(url);
                    if (request != null)
                    {
                        rs = request.GetResponse();
                        if (rs != null)
                        {
                            st = rs.GetResponseStream();
                            string tempPath = defaultPath + _folder + bundleName.ToLower();
                            string dirPath = System.IO.Path.GetDirectoryName(tempPath);
                            if (!System.IO.Directory.Exists(dirPath))
                            {
                                System.IO.Directory.CreateDirectory(dirPath);
                            }
                            so = System.IO.File.Create(tempPath);
                            byte[] by = new byte[1024];
                            int osize;
                            do
                            {
                                osize = st.Read(by, 0, by.Length);
                                so.Write(by, 0, osize);
                                count += osize;
                            }
                            while (osize > 0);

                            DownloadCallback(i + 1, downList.Count, 1f, string.Empty);
                            // Hash 저장..
                            downloadDoneCallback(bundleName, hash);
                        }
                    }
                }
                catch (Exception e)
                {
                    errorCallback(e.Message);
                    // Returning from catch still runs finally, so the streams are closed before
                    // the method exits.
                    return;
                }
                finally
                {
                    if (rs != null)
                    {
                        rs.Close();
                    }
                    if (st != null)
                    {
                        st.Close();
                    }
                    if (so != null)
                    {
                        so.Close();
                    }
                }
            }
            doneCallback();

        }

        /// <summary>
        /// Resets the four progress flags so the next ManifestFileInfoDownLoad and
        /// DefaultBundleDownLoad redo the manifest fetch, rebuild the pending list and recheck
        /// storage.
        /// </summary>
        public void DefaultBundleDownload(float delayTime = 0f)
        {
            _manifestDownloadDone = false;
            _filesizeInfoDownloadDone = false;
            _downloadListCheck = false;
            _availableSpaceCheck = false;
        }
        //---------------------------------
        public IEnumerator PreferenceDataLoad(Action<string> errorCallback)
        {
            float startTime = Time.realtimeSinceStartup;
            string url = _baseDownloadingURL + _preferenceDataFileName;
            using (WWW www = new WWW(url))
            {
                while (!www.isDone)
                {
                    if ((startTime + 30f) < Time.realtimeSinceStartup)
                    {
                        errorCallback("Time Out");
                        www.Dispose();
                        yield break;
                    }
                    yield return null;
                }
                if (string.IsNullOrEmpty(www.error))
                {
                    PreferenceDataUtility.PreferenceData = CSVUtility.DeserializeDictionary<string, PreferenceCSVData>(www.text);
                }
                else
                {
                    errorCallback(www.error);
                }
            }
        }

        /// <summary>
        /// Same 30-second real-time timeout for the download list; a parsed result replaces
        /// _downloadBundleList wholesale, and an error leaves the previous list in place.
        /// </summary>
        public IEnumerator DownloadListDataLoad(Action<string> errorCallback)
        {
            float startTime = Time.realtimeSinceStartup;
            string url = _baseDownloadingURL + _downloadListDataFileName;
            using (WWW www = new WWW(url))
            {
                while (!www.isDone)
                {
                    if ((startTime + 30f) < Time.realtimeSinceStartup)
                    {
                        errorCallback("Time Out");
                        www.Dispose();
                        yield break;
                    }
                    yield return null;
                }
                if (string.IsNullOrEmpty(www.error))
                {
                    _downloadBundleList = CSVUtility.DeserializeList<BundleDownloadInfoCSVData>(www.text);
                }
                else
                {
                    errorCallback(www.error);
                }
            }
        }

        /// <summary>
        /// Stops whichever of the three tracked coroutines still has a handle through
        /// CommonUtility.
        /// </summary>
        public void DefaultBundleDownLoadStop()
        {
            if (_defaultBundleDownloadCoroutine != null)
            {
                CommonUtility.StopCoroutine(_defaultBundleDownloadCoroutine);
                _defaultBundleDownloadCoroutine = null;
            }
            if (_manifestFileInfoCoroutine != null)
            {
                CommonUtility.StopCoroutine(_manifestFileInfoCoroutine);
            }
            if (_bundleDownLoadCoroutine != null)
            {
                CommonUtility.StopCoroutine(_bundleDownLoadCoroutine);
            }
        }

        /// <summary>
        /// Runs the private overload only if either piece is missing, then turns the outcome into
        /// one error message, where a null manifest is reported in place of a missing size list.
        /// Because the private overload resets both flags before downloading, a retry fetches both
        /// files again.
        /// </summary>
        public IEnumerator ManifestFileInfoDownLoad(Action<string> errorCallback)
        {
            if (!_manifestDownloadDone || !_filesizeInfoDownloadDone)
            {
                // Started through CommonUtility and yielded, which keeps a handle that
                // DefaultBundleDownLoadStop can stop while this coroutine waits.
                _manifestFileInfoCoroutine = CommonUtility.StartCoroutine(ManifestFileInfoDownLoad(AssetBundleUtility.GetPlatformName()));
                yield return _manifestFileInfoCoroutine;
                if (_assetBundleManifest == null && errorCallback != null)
                {
                    errorCallback("Manifest Download Fail");
                }
                else if (!_filesizeInfoDownloadDone)
                {
                    if (errorCallback != null)
                    {
                        errorCallback("FilesizeInfo Download Fail");
                    }
                }
            }
        }
        /// <summary>
        /// Main bulk download: after an optional delay it lists every stale bundle from the
        /// manifest, checks storage for their total size, then downloads each in order, reporting
        /// overall progress weighted by file size. The manifest must already be loaded. A failed
        /// bundle stops the run, and because the list and its done marks survive, a later call
        /// resumes at the first unfinished bundle.
        /// </summary>
        public IEnumerator DefaultBundleDownLoad(float delayTime, Action<int, int, float, string> downloadCallback, Action<string> downloadFileDoneCallback, Action<string> errorCallback, Action doneCallback)
        {
            if (delayTime > 0f)
            {
                yield return WaitSecond.Get(delayTime);
            }

            if (!_downloadListCheck)
            {
                string[] bundles = _assetBundleManifest.GetAllAssetBundles();
                // Clearing before rebuilding keeps entries from an earlier manifest out of the new
                // list.
                _downBundleList.Clear();
                for (int i = 0; i < bundles.Length; i++)
                {
                    AddDownLoadList(bundles[i], false);
                }
                _downloadListCheck = true;
            }
            // Recomputed on every call, resumed ones included, so progress is always measured
            // against the whole pending set.
            long totalSize = ResourceLoad.GetFileSize(_downBundleList.ConvertAll(value => value._bundleName));
            if (!_availableSpaceCheck)
            {
                if (_downBundleList.Count > 0)
                {
                    List<string> bundleNames = new List<string>();
                    for (int i = 0; i < _downBundleList.Count; i++)
                    {
                        bundleNames.Add(_downBundleList[i]._bundleName);
                        _downBundleList[i]._fileSize = ResourceLoad.GetFileSize(_downBundleList[i]._bundleName);
                    }
                    // Without enough room a storage-full message is shown whose confirm and cancel
                    // both quit the application; the coroutine ends without setting
                    // _availableSpaceCheck.
                    if (!ResourceLoad.CheckAvailableSpace(bundleNames))
                    {
                        MessageBoxUtility.MessageBoxConfirm(LanguageUtility.GetDescription("TITLE_MSG_STORAGE_FULL_ERR"),
                            () =>
                            {
                                Application.Quit();
                            },
                            () =>
                            {
                                Application.Quit();
                            },
                            BtnStringType.Confirm_Cancel
                            );
                        yield break;
                    }
                }
                _availableSpaceCheck = true;
            }

            _isDownloadBundle = _downBundleList.Count > 0;
            long downFileSize = 0;
            for (int i = 0; i < _downBundleList.Count; i++)
            {
                bool isError = false;

                // Example: sizes 30 and 70 give totalSize 100; the second bundle starts at
                // defaultRate 0.3 with divideRate 0.7, so a WWW progress of 0.5 reports 0.3 + 0.7
                // × 0.5 = 0.65.
                float defaultRate = downFileSize == 0 ? 0 : (float)downFileSize / (float)totalSize;
                float divideRate = (float)_downBundleList[i]._fileSize / (float)totalSize;
                if (!_downBundleList[i]._downloadDone)
                {
                    _bundleDownLoadCoroutine = CommonUtility.StartCoroutine(BundleDownLoad(
                        _downBundleList[i]._bundleName,
                        value =>
                        {
                            float progress = defaultRate + divideRate * value;
                            if (downloadCallback != null)
                            {
                                downloadCallback(i, _downBundleList.Count, progress, _downBundleList[i]._bundleName);
                            }
                        },
                        msg =>
                        {
                            if (errorCallback != null)
                            {
                                errorCallback(msg);
                            }
                            isError = true;
                        }));
                    // Yielding the Coroutine handle waits for the download to finish; the handle
                    // is stored so DefaultBundleDownLoadStop can stop it.
                    yield return _bundleDownLoadCoroutine;
                    if (isError)
                    {
                        yield break;
                    }
                    if(downloadFileDoneCallback!=null)
                    {
                        downloadFileDoneCallback(_downBundleList[i]._bundleName);
                    }
                }
                // Bundles that BundleDownLoad found up to date and entries finished in an earlier
                // run also reach here, so their sizes still count toward progress.
                _downBundleList[i]._downloadDone = true;
                downFileSize += _downBundleList[i]._fileSize;
                if (downloadCallback != null)
                {
                    // The index passed here is the zero-based i, while the list overload of
                    // BundleDownLoad passes i + 1.
                    downloadCallback(i, _downBundleList.Count, (float)downFileSize / (float)totalSize, _downBundleList[i]._bundleName);
                }

            }
            if (_defaultResourceLoadedCallback != null)
            {
                _defaultResourceLoadedCallback();
            }
        }

        /// <summary>
        /// Waits frame by frame until GameManager.NetworkState reports online.
        /// </summary>
        IEnumerator IsValidNetworkState()
        {
            while (!GameManager.NetworkState.IsOnLine)
            {
                yield return null;
            }
        }
        /// <summary>
        /// Synchronous load: returns the cached bundle, otherwise opens the file from the bundle
        /// folder with LoadFromFile and caches it. Returns null when the file is missing or cannot
        /// be opened. Dependencies are not loaded here.
        /// </summary>
        public LoadedAssetBundle Load(string bundleName)
        {
            bundleName = bundleName.ToLower();

            LoadedAssetBundle bundle = LoadInternal(bundleName);
            if (bundle == null)
            {
                string bundlePath = Application.persistentDataPath + _folder + bundleName;
                if (!System.IO.File.Exists(bundlePath))
                {
                    return null;
                }

                AssetBundle assetBundle = AssetBundle.LoadFromFile(bundlePath);
                if (assetBundle != null)
                {
                    // Dictionary.Add throws on a duplicate key; the key is absent here because
                    // LoadInternal just returned null for it in this same synchronous call.
                    _loadedAssetBundles.Add(bundleName, new LoadedAssetBundle(assetBundle));
                    return LoadInternal(bundleName);
                }
            }

            return bundle;
        }

        /// <summary>
        /// Returns the cached bundle for an exact key, or null when there is none.
        /// </summary>
        private LoadedAssetBundle LoadInternal(string bundleName)
        {

            LoadedAssetBundle bundle = null;
            _loadedAssetBundles.TryGetValue(bundleName, out bundle);
            if (bundle != null)
            {
                return bundle;
            }
            return null;
        }

        /// <summary>
        /// Returns a cached bundle or null; it never opens a file.
        /// </summary>
        private LoadedAssetBundle LoadSync(string bundleName)
        {
            if (_loadedAssetBundles.ContainsKey(bundleName))
            {
                return _loadedAssetBundles[bundleName];
            }

            if (_downloading.ContainsKey(bundleName))
            {
                // wait for load
                return null;
            }

            LoadedAssetBundle bundle = null;
            _loadedAssetBundles.TryGetValue(bundleName, out bundle);

            return bundle;
        }

        /// <summary>
        /// Looks up every direct and indirect dependency through the manifest and queries the cache
        /// for each; the manifest must be non-null.
        /// </summary>
        public void LoadSyncDependencies(string bundleName)
        {
            string[] dependencies = _assetBundleManifest.GetAllDependencies(bundleName);
            for (int i = 0; i < dependencies.Length; i++)
            {
                LoadSync(dependencies[i]);
            }
        }
        /// <summary>
        /// Loads each uncached dependency one at a time, waiting for each async open before
        /// starting the next; the manifest must be non-null.
        /// </summary>
        public IEnumerator LoadAsyncDependencies(string bundleName)
        {
            string[] dependencies = _assetBundleManifest.GetAllDependencies(bundleName);
            for (int i = 0; i < dependencies.Length; i++)
            {
                string dependencyName = dependencies[i];
                LoadedAssetBundle bundle = null;
                _loadedAssetBundles.TryGetValue(dependencyName, out bundle);

                if (bundle == null)
                {
                    yield return CommonUtility.StartCoroutine(LoadAsyncBundle(dependencyName,
                        loadbundle =>
                        {
                            if (loadbundle != null)
                            {
                                // The cache is checked again before adding because another load of
                                // the same name may have cached it meanwhile, and Dictionary.Add
                                // would throw on the duplicate.
                                _loadedAssetBundles.TryGetValue(dependencyName, out bundle);
                                if (bundle == null)
                                {
                                    bundle = new LoadedAssetBundle(loadbundle);
                                    _loadedAssetBundles.Add(dependencyName, bundle);
                                }
                            }
                        }));
                }
            }
        }

        /// <summary>
        /// Passes the name through unchanged, so it must already be lower-case to match cached keys
        /// and file names.
        /// </summary>
        public void LoadAsync(string bundleName, Action<LoadedAssetBundle> callback)
        {
            LoadAsyncInternal(bundleName,
                bundle =>
                {
                    callback(bundle);
                });
        }
        /// <summary>
        /// Calls back in the same frame when the bundle is cached; otherwise after the async open,
        /// with null if the file is missing or could not be opened.
        /// </summary>
        private void LoadAsyncInternal(string bundleName, Action<LoadedAssetBundle> callback)
        {
            LoadedAssetBundle bundle = null;
            _loadedAssetBundles.TryGetValue(bundleName, out bundle);
            if (bundle != null)
            {
                callback(bundle);
                return;
            }
            CommonUtility.StartCoroutine(LoadAsyncBundle(bundleName,
                loadbundle =>
                {
                    if (loadbundle != null)
                    {
                        // Re-checked before adding, since a concurrent load of the same name may
                        // have cached it first.
                        _loadedAssetBundles.TryGetValue(bundleName, out bundle);
                        if (bundle == null)
                        {
                            bundle = new LoadedAssetBundle(loadbundle);
                            _loadedAssetBundles.Add(bundleName, bundle);
                        }
                    }
                    callback(bundle);
                }));
        }
        /// <summary>
        /// Merges concurrent opens of one file: the first caller registers the name in
        /// _asyncloadingBundle and opens it with LoadFromFileAsync, while later callers poll the
        /// cache each frame until the bundle appears or the first load ends without it.
        /// </summary>
        private IEnumerator LoadAsyncBundle(string bundleName, Action<AssetBundle> callback)
        {
            if (_asyncloadingBundle.Contains(bundleName))
            {
                LoadedAssetBundle bundle = null;
                while (bundle == null)
                {
                    _loadedAssetBundles.TryGetValue(bundleName, out bundle);
                    // The first load has ended without the bundle.
                    if (bundle == null && !_asyncloadingBundle.Contains(bundleName))
                    {
                        callback(null);
                        yield break;
                    }
                    yield return null;
                }
                callback(bundle._assetBundle);
                yield break;
            }

            string bundlePath = Application.persistentDataPath + _folder + bundleName;
            if (!System.IO.File.Exists(bundlePath))
            {
                callback(null);
                yield break;
            }
            _asyncloadingBundle.Add(bundleName);

            AssetBundleCreateRequest bundleLoadRequest = AssetBundle.LoadFromFileAsync(bundlePath);

            yield return bundleLoadRequest;

            // The callback runs before the name leaves _asyncloadingBundle, so a callback that
            // caches the bundle makes it visible to waiting callers before they see the load end.
            callback(bundleLoadRequest.assetBundle);
            _asyncloadingBundle.Remove(bundleName);

        }

        /// <summary>
        /// Starts LoadAsync for every dependency at once and polls every 0.1 s until all callbacks
        /// have counted in. Every path of LoadAsync invokes its callback, loaded or not, so the
        /// count reaches the total. With no manifest or no dependencies it calls back at once.
        /// </summary>
        private IEnumerator LoadAsyncDependencies(string bundleName, Action callback)
        {
            string[] dependencies = null;
            if (_assetBundleManifest != null)
            {
                dependencies = _assetBundleManifest.GetAllDependencies(bundleName);
            }
            if (dependencies == null || dependencies.Length <= 0)
            {
                callback();
                yield break;
            }
            int loadCount = 0;
            for (int i = 0; i < dependencies.Length; i++)
            {
                LoadAsync(dependencies[i],
                    bundle =>
                    {
                        loadCount++;
                    });
            }
            while (dependencies.Length != loadCount)
            {
                yield return WaitSecond.Get(0.1f);
            }
            callback();
        }

        /// <summary>
        /// Maps a name to the best variant bundle: it cuts the name at the first '.', keeps
        /// manifest entries shaped base + '.' + variant, and scores each by the variant's position
        /// in _activeVariants. Example: with active variants hd then sd and entries ui.sd and
        /// ui.hd, ui maps to ui.hd with score 0. Without a manifest or a match the name comes back
        /// unchanged.
        /// </summary>
        public string GetRemapVariantName(string assetBundleName)
        {
            if (_assetBundleManifest == null)
            {
                return assetBundleName;
            }
            string[] bundlesWithVariant = _assetBundleManifest.GetAllAssetBundlesWithVariant();

            // Get base bundle name
            string baseName = assetBundleName.Split('.')[0];

            int bestScore = int.MaxValue;
            int bestIndex = -1;

            for (int i = 0; i < bundlesWithVariant.Length; i++)
            {
                string currentName = bundlesWithVariant[i];
                if (currentName.Length < baseName.Length ||
                    !currentName.StartsWith(baseName) ||
                    currentName[baseName.Length] != '.')
                {
                    continue;
                }

                // Get variant part.
                currentName = currentName.Substring(baseName.Length + 1);

                // Unlisted variants score 2147483646, one below the starting int.MaxValue, so a
                // variant is still chosen; the strict less-than keeps the earlier entry on ties.
                int currentScore = System.Array.IndexOf(_activeVariants, currentName);
                if (currentScore == -1)
                {
                    currentScore = 2147483646;
                }

                if (currentScore < bestScore)
                {
                    bestScore = currentScore;
                    bestIndex = i;
                }
            }

            if (bestScore == 2147483646)
            {
            }

            if (bestIndex != -1)
            {
                return bundlesWithVariant[bestIndex];
            }

            return assetBundleName;
        }

        /// <summary>
        /// True when the bundle file exists and, once the manifest is loaded, its recorded hash
        /// equals the manifest hash; with no manifest, the file's presence alone counts.
        /// </summary>
        public bool IsCached(string bundleName)
        {
            string filePath = Application.persistentDataPath + _folder + bundleName;
            if (System.IO.File.Exists(filePath))
            {
                if (_assetBundleManifest != null)
                {
                    System.IO.FileInfo fileInfo = new System.IO.FileInfo(filePath);
                    long length = fileInfo.Length;
                    if (_assetBundleManifest.GetAssetBundleHash(bundleName) == _bundleInfo.GetBundleHash(bundleName))
                    {
                        return true;
                    }
                }
                else
                {
                    // manifest없는 버전에서는 앞으로 삭제가 안되기 때문에 네트워크 끊고 테스트해보면 결국 Update 실패
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Deletes the file and hash record of every bundle the current manifest no longer lists,
        /// which shows up as an invalid hash. Does nothing while the manifest is null.
        /// </summary>
        public void HashCachingDataDelete()
        {
            // A UnityEngine.Object converts to false when it is null or destroyed.
            if (_assetBundleManifest)
            {
                int index = 0;
                while (index < _bundleInfo._bundleHash._bundleHashInfo.Count)
                {
                    HashInfo info = _bundleInfo._bundleHash._bundleHashInfo[index];
                    Hash128 exist = _assetBundleManifest.GetAssetBundleHash(info._bundleName);
                    if (!exist.isValid)
                    {
                        string fileName = Application.persistentDataPath + _folder + info._bundleName;
                        CommonUtility.DeleteFile(fileName);
                        _bundleInfo._bundleHash._bundleHashInfo.Remove(info);
                    }
                    else
                    {
                        // The index moves on only when nothing was removed, because Remove shifts
                        // the next entry into the current slot.
                        index++;
                    }
                }
            }
        }

        /// <summary>
        /// Deletes a bundle's file and its hash record, then saves the hash list, so the next hash
        /// comparison sees the bundle as stale and downloads it again.
        /// </summary>
        public void DeleteCachingData(string bundleName)
        {
            bundleName = bundleName.ToLower();
            string filePath = Application.persistentDataPath + _folder + bundleName;
            if (System.IO.File.Exists(filePath))
            {
                CommonUtility.DeleteFile(filePath);
            }
            HashInfo find = _bundleInfo._bundleHash._bundleHashInfo.Find(value => value._bundleName == bundleName);
            if (find != null)
            {
                _bundleInfo._bundleHash._bundleHashInfo.Remove(find);
                _bundleInfo.SaveBundleHashInfo();
            }
        }

        /// <summary>
        /// True if any row of the server download list is not cached according to
        /// ResourceLoad.IsCached; an empty or not yet loaded list gives false.
        /// </summary>
        public bool IsDownloadBundle()
        {
            for (int i = 0; i < _downloadBundleList.Count; i++)
            {
                if (!ResourceLoad.IsCached(_downloadBundleList[i].DownloadBundleName))
                {
                    return true;
                }
            }
            return false;
        }
        public string GetDownloadResourcesSize()
        {
            List<string> downList = new List<string>();
            long downloadSize = ResourceLoad.GetFileSize(downList);
            return ResourceLoad.GetFileSize( downloadSize);
        }

        /// <summary>
        /// Opens the listed bundles one after another into the cache, skipping names already
        /// cached; names are lower-cased both for the check and for the key, and a missing file is
        /// passed over without an error.
        /// </summary>
        public IEnumerator LoadCommonBundle(List<string> loadBundleList)
        {
            for (int i = 0; i < loadBundleList.Count; i++)
            {
                string bundleName = loadBundleList[i];
                if (!_loadedAssetBundles.ContainsKey((bundleName.ToLower())))
                {
                    yield return LoadAsyncBundle(bundleName.ToLower(),
                        loadbundle =>
                        {
                            if (loadbundle != null)
                            {
                                LoadedAssetBundle bundle = null;
                                _loadedAssetBundles.TryGetValue(bundleName.ToLower(), out bundle);
                                if (bundle == null)
                                {
                                    bundle = new LoadedAssetBundle(loadbundle);
                                    _loadedAssetBundles.Add(bundleName.ToLower(), bundle);
                                }
                            }
                        });

                }

            }
        }
    }
}
