/*
 * Drives the title screen's login flow end to end against a bundle server that each test builds
 * from the stubs folder into its own temporary directory, published as a file URI in
 * GAME_BUNDLE_SERVER_URL. A test starts the game, advances simulated time with EngineHost.Run, and
 * reads the on-screen MessageBox through its private fields; clicks on that box make the player's
 * choices. Prefer edits the server's preference table, Point redirects the game to another folder,
 * FirstLaunch completes a first start, and Relaunch restarts on saved data. Dispose restores the
 * environment variables, the owned and purchased product lists and the live server types so one
 * test cannot affect the next.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using AS;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;
using Xunit;
using static GameRun;

/// <summary>
/// Title's login pass against a bundle server built into a temporary folder (GAME_BUNDLE_SERVER_URL).
/// </summary>
public class LoginTests : IDisposable
{
    /// <summary>
    /// The stub server tree in the repository, which BundleServer.Build turns into a servable
    /// folder.
    /// </summary>
    static readonly string Source = Path.Combine(GamePlayer.RepositoryRoot, "stubs", "bundle-server");
    /// <summary>
    /// Read when the instance is created so Dispose can put back whatever value was there before.
    /// </summary>
    readonly string _savedUrl = Environment.GetEnvironmentVariable("GAME_BUNDLE_SERVER_URL");
    /// <summary>
    /// A GUID in the name gives every test instance its own server folder, because xUnit creates a
    /// new instance for each test.
    /// </summary>
    readonly string _server = Temp("server");

    public LoginTests()
    {
        // The server is built before the variable points at it, so the game always finds a
        // complete folder when it starts.
        BundleServer.Build(Source, _server);
        Point(_server);
    }

    public void Dispose()
    {
        Environment.SetEnvironmentVariable("GAME_BUNDLE_SERVER_URL", _savedUrl);
        // Setting it to null removes the variable, which only the test-server test sets.
        Environment.SetEnvironmentVariable("GAME_BUNDLE_SERVER_URL_DQ", null);
        StandInStore.OwnedProducts.Clear();
        Purchaser.PurchaseDataList.Clear();
        // Switching back to LIVE undoes the DQ selection the test-server test leaves behind.
        NetworkUtility.SetServerType(GameServerType.LIVE);
        AssetBundleUtility.SetBundleServer(BundleServerType.LIVE);
    }

    /// <summary>
    /// The "N" format writes the GUID as 32 hex digits without hyphens, giving a name such as
    /// login-server- followed by those digits.
    /// </summary>
    static string Temp(string name) => Path.Combine(Path.GetTempPath(), "login-" + name + "-" + Guid.NewGuid().ToString("N"));

    /// <summary>
    /// The trailing slash makes relative bundle paths resolve inside the folder instead of
    /// replacing its last segment.
    /// </summary>
    static void Point(string folder) => Environment.SetEnvironmentVariable("GAME_BUNDLE_SERVER_URL", new Uri(folder + "/").AbsoluteUri);

    static void Prefer(string server, string key, string value)
    {
        string path = Path.Combine(server, "Android", "PreferenceData.csv");
        // Matching the key with its comma avoids changing a longer key that starts the same way;
        // if the key is absent the file is written back unchanged.
        File.WriteAllLines(path, File.ReadAllLines(path).Select(l => l.StartsWith(key + ",") ? key + "," + value : l));
    }

    static MessageBox Box => UnityEngine.Object.FindObjectOfType<MessageBox>();

    // The message of the box on screen, or null.
    static string Shown() => Field<bool>(Box, "_messageState") ? Field<Text>(Box, "_notifyText").text : null;

    /// <summary>
    /// Builds the localized text the game itself would show for a key, so assertions compare exact
    /// messages.
    /// </summary>
    static string Text(string key, params object[] args) => string.Format(LanguageUtility.GetDescription(key), args);

    static LoginManager Login => LoginManager.Instance;

    // Logo, Title and the login up to the download prompt, confirmed: a completed first launch.
    static string FirstLaunch()
    {
        // The folder returned by Start holds this run's saved data and is what Relaunch later
        // reopens.
        string folder = GameRun.Start();
        GameRun.Login();
        return folder;
    }

    // A new start of the game on the data a former run left in that folder.
    static void Relaunch(string folder)
    {
        GameRun.Start();
        // The data path is set after Start and the offline data is then reread, so the new run
        // starts from the former run's files.
        Application.persistentDataPath = folder;
        OffLineDataManager.Instance.LoadOffLineData();
    }

    [Fact]
    public void FirstLaunchAsksDownloadsWithProgressAndStarts()
    {
        string folder = GameRun.Start();
        var events = new List<string>();
        // Ten seconds carry the logo and title through to the download prompt, whose text includes
        // the total size of the default list.
        EngineHost.Run(10f);
        var names = AssetBundleManager.Instance.DefaultDownloadList.Select(d => d.DownloadBundleName).ToList();
        Assert.Equal(Text("TITEL_MSG_DOWNLOAD", ResourceLoad.GetBundleFileSize(names)), Shown());
        var progress = UnityEngine.Object.FindObjectOfType<ProgressUI>();
        var group = Field<GameObject>(progress, "_loginProcessUIGroup");
        // Handlers are attached after the prompt but before the confirm, so they see the whole
        // download.
        Login.OnDownloadStart += () => events.Add("start " + group.activeSelf);
        Login.OnProgress += (current, max, rate, file) => events.Add(current + "/" + max + " " + rate);
        Login.OnDownloadCompleted += () => events.Add("completed " + group.activeSelf);

        Box.ClickConfirmBtn();
        EngineHost.Run(2f);

        Assert.Equal("start True", events.First());
        // The last progress event is 5 of 5 at rate 1, and the progress group is visible at the
        // start and hidden at completion.
        Assert.Equal(new[] { "5/5 1", "completed False" }, events.Skip(events.Count - 2));
        Assert.Equal(Text("TITEL_NOTICE_BUNDLE", 5, 5, 100), Field<Text>(progress, "_downloadText").text);
        Assert.Equal(1f, Field<Image>(progress, "_downloadGauge").fillAmount);
        Assert.True(File.Exists(Path.Combine(folder, "Bundle", "csvdata")));
        // bundleInfo.data records the manifest hash of csvdata, which lets later starts see that
        // the cached copy is current.
        Assert.Contains(AssetBundleManager.Instance.AssetBundleManifest.GetAssetBundleHash("csvdata").ToString(), File.ReadAllText(Path.Combine(folder, "bundleInfo.data")));
        Assert.True(CSVDataManager.Instance.LoadedDone);
        Assert.True(Login.IsLoginProcessSuccess);
        OffLineDataManager.Instance.LoadUserInfoData();
        var user = OffLineDataManager.Instance.UserInfo;
        // A first launch signs in as a guest whose SnId is the device identifier.
        Assert.True(user.PlayValidState);
        Assert.True(user.IsGuest);
        Assert.Equal(SystemInfo.deviceUniqueIdentifier, user.SnId);
        Assert.True(Field<GameObject>(UnityEngine.Object.FindObjectOfType<TitleScene>(), "_startUIGroup").activeSelf);

        UnityEngine.Object.FindObjectOfType<TitleScene>().OnClickStart();
        EngineHost.Run(10f);
        Assert.Equal("Main", GameRun.ActiveScene);
    }

    [Fact]
    public void ReturningLaunchPlaysOnCachedBundlesWithoutPrompt()
    {
        string folder = FirstLaunch();
        Relaunch(folder);
        int done = 0, downloads = 0;
        Login.LoginDoneCallback = () => done++;
        Login.OnDownloadStart += () => downloads++;
        // The login becomes valid before it completes, so the success flag is still false at this
        // point.
        GameRun.RunUntil(() => Login.IsValidStateLogin);
        Assert.False(Login.IsLoginProcessSuccess);
        EngineHost.Run(10f);

        Assert.True(Login.IsLoginProcessSuccess);
        // A fully cached start calls the done callback exactly once, shows no box and starts no
        // download.
        Assert.Equal(1, done);
        Assert.Equal(0, downloads);
        Assert.Null(Shown());

        // The sizes, downloaded or saved by the game, read back at the next start.
        long size = ResourceLoad.GetFileSize("csvdata");
        Assert.True(size > 0);
        // Saving and then reading through a new AssetBundleInfo shows the recorded size survives
        // into the next start.
        AssetBundleManager.Instance._bundleInfo.SaveBundleFileInfo();
        Assert.Equal(size, new AssetBundleInfo().GetBundleFileSize("csvdata"));
    }

    [Fact]
    public void ReturningPlayerOfflinePlaysOnCacheAndRetriesLater()
    {
        string folder = FirstLaunch();
        string offline = Temp("offline");
        // The offline folder was never built, so every server request fails during this relaunch.
        Point(offline);
        Relaunch(folder);
        EngineHost.Run(10f);

        // A returning player stays playable on cached data: valid, not yet successful, with no
        // error box.
        Assert.True(Login.IsValidStateLogin);
        Assert.False(Login.IsLoginProcessSuccess);
        Assert.Null(Shown());
        Assert.True(CSVDataManager.Instance.LoadedDone);
        Assert.NotNull(ResourceLoad.Load<TextAsset>("CSVData", "CSVData/PresetItem.csv"));

        // The server comes back; the next attempt starts 10 s after the failure.
        BundleServer.Build(Source, offline);
        // One second after the server returns is too early; the retry falls within the next 12 s
        // and completes the login.
        EngineHost.Run(1f);
        Assert.False(Login.IsLoginProcessSuccess);
        EngineHost.Run(12f);
        Assert.True(Login.IsLoginProcessSuccess);
    }

    [Fact]
    public void FirstLaunchOfflineAsksToRetryThenCompletes()
    {
        string offline = Temp("offline");
        Point(offline);
        GameRun.Start();
        EngineHost.Run(10f);
        // The "()" is removed so the prefix matches whatever error detail the game puts after it.
        Assert.StartsWith(Text("TITLE_MSG_LOGIN_ERR", "").Replace("()", ""), Shown());
        Assert.False(Login.IsValidStateLogin);

        BundleServer.Build(Source, offline);
        // The first confirm retries the login against the now built server; the second confirms
        // the download prompt that follows.
        Box.ClickConfirmBtn();
        EngineHost.Run(2f);
        Box.ClickConfirmBtn();
        EngineHost.Run(2f);
        Assert.True(Login.IsLoginProcessSuccess);
    }

    [Fact]
    public void MissingManifestRaisesOneError()
    {
        // Android/Android is the manifest file the game fetches first, so deleting it fails before
        // any bundle download.
        File.Delete(Path.Combine(_server, "Android", "Android"));
        GameRun.Start();
        EngineHost.Run(10f);

        Assert.Equal(Text("TITLE_MSG_LOGIN_ERR", "Manifest Download Fail"), Shown());
        // An empty queue shows the failure produced one message, not a second one waiting behind
        // it.
        Assert.Empty(Field<Queue<MessageInfo>>(Box, "_messageQueue"));
        Box.ClickExitBtn();
        Assert.True(EngineHost.QuitRequested);
    }

    [Fact]
    public void FirstLaunchDeclineAsksToQuitOrShowsThePromptAgain()
    {
        GameRun.Start();
        EngineHost.Run(10f);
        string prompt = Shown();

        // Exit on the prompt shows the cancel notice, and Exit on that notice brings the same
        // prompt back.
        Box.ClickExitBtn();
        EngineHost.Run(0.5f);
        Assert.Equal(Text("BUNDLE_DOWNLOAD_CANCEL"), Shown());
        Box.ClickExitBtn();
        EngineHost.Run(0.5f);
        Assert.Equal(prompt, Shown());
        // Cancel on the prompt and then Confirm on the box that follows request a quit, without
        // the login ever becoming valid.
        Box.ClickCancelBtn();
        EngineHost.Run(0.5f);
        Box.ClickConfirmBtn();
        Assert.True(EngineHost.QuitRequested);
        Assert.False(Login.IsValidStateLogin);
    }

    [Fact]
    public void ChangedBundleAsksAgainAndReturningDeclinePlaysOnOldData()
    {
        string folder = FirstLaunch();
        byte[] old = File.ReadAllBytes(Path.Combine(folder, "Bundle", "csvdata"));
        string source = Temp("source");
        // Copies the stub sources, skipping any path containing "built", so the rebuild works from
        // sources only.
        foreach (string file in Directory.GetFiles(Source, "*", SearchOption.AllDirectories).Where(f => !f.Contains("built")))
        {
            string copy = Path.Combine(source, Path.GetRelativePath(Source, file));
            Directory.CreateDirectory(Path.GetDirectoryName(copy));
            File.Copy(file, copy);
        }
        // An extra file in csvdata's sources changes that bundle's hash, so only csvdata differs
        // from the cached set.
        File.WriteAllText(Path.Combine(source, "bundles-src", "csvdata", "notes.txt"), "changed");
        BundleServer.Build(source, _server);
        Relaunch(folder);
        EngineHost.Run(10f);

        // The prompt shows only csvdata's size, and only csvdata is treated as uncached while
        // preset/room01 stays cached.
        Assert.Equal(Text("TITEL_MSG_DOWNLOAD", ResourceLoad.GetBundleFileSize(new List<string> { "csvdata" })), Shown());
        Assert.False(ResourceLoad.IsCached("csvdata"));
        Assert.True(ResourceLoad.IsCached("preset/room01"));
        // Declining on a returning launch still lets the player in on the old csvdata, whose bytes
        // on disk stay unchanged.
        Box.ClickCancelBtn();
        EngineHost.Run(15f);

        Assert.True(Login.IsValidStateLogin);
        Assert.False(Login.IsLoginProcessSuccess);
        Assert.Null(Shown());
        Assert.Equal(old, File.ReadAllBytes(Path.Combine(folder, "Bundle", "csvdata")));
    }

    [Fact]
    public void OlderVersionOpensTheStoreAndQuits()
    {
        // A minimum version of 99.0 makes the running game count as too old, so the new-version
        // box appears.
        Prefer(_server, "MIN_VERSION", "99.0");
        GameRun.Start();
        EngineHost.Run(10f);
        Assert.Equal(Text("TITEL_MSG_NEW_VERSION"), Shown());
        var output = new StringWriter();
        var console = Console.Out;
        // Console output is captured to read the OpenURL line and restored in finally so a failing
        // click cannot leave it redirected.
        Console.SetOut(output);
        try
        {
            Box.ClickConfirmBtn();
        }
        finally
        {
            Console.SetOut(console);
        }
        Assert.Contains("OpenURL: https://play.google.com/store/apps/details?id=com.example.game", output.ToString());
        Assert.True(EngineHost.QuitRequested);
        // No manifest was loaded, so the version check stops the login before any bundle work.
        Assert.Null(AssetBundleManager.Instance.AssetBundleManifest);
    }

    [Fact]
    public void MaintenanceBlocksLoginAndQuits()
    {
        Prefer(_server, "INSPECT", "TRUE");
        GameRun.Start();
        EngineHost.Run(10f);
        // With INSPECT set the maintenance message is shown, and five more seconds still load no
        // manifest.
        Assert.Equal(PreferenceDataUtility.InspectMessage(), Shown());
        EngineHost.Run(5f);
        Assert.Null(AssetBundleManager.Instance.AssetBundleManifest);
        Box.ClickExitBtn();
        Assert.True(EngineHost.QuitRequested);
    }

    [Fact]
    public void TestVersionSwitchesToTheTestServers()
    {
        string test = Temp("test");
        BundleServer.Build(Source, test);
        // A second server in its own folder is published as the DQ address.
        Environment.SetEnvironmentVariable("GAME_BUNDLE_SERVER_URL_DQ", new Uri(test + "/").AbsoluteUri);
        // With the live manifest deleted, a completed first launch can only have got its bundles
        // from the DQ server.
        File.Delete(Path.Combine(_server, "Android", "Android"));
        Prefer(_server, "TEST_VERSION", "1.0.0");
        string folder = FirstLaunch();

        Assert.Equal(GameServerType.DQ, NetworkUtility.GameServerType);
        Assert.True(File.Exists(Path.Combine(folder, "Bundle", "csvdata")));
    }

    [Fact]
    public void OwnedProductIsGrantedAgain()
    {
        // The product is owned in the store before launch, so the login grants it again without a
        // new purchase.
        StandInStore.OwnedProducts.Add("noads_pack");
        FirstLaunch();

        // The owned pack adds package 1 and turns on ad skipping, and other products still get a
        // localized price.
        Assert.Equal(new List<int> { 1 }, OffLineDataManager.Instance.PurchaseInfo.PurchasePackageItemList);
        Assert.True(OffLineDataManager.Instance.PurchaseInfo.IsADSkip);
        Assert.NotEmpty(Purchaser.GetLocalizePrice("outfit_pack"));
    }

    [Fact]
    public void ItemBundlesDownloadOnDemandWithOneDoneCall()
    {
        string folder = FirstLaunch();
        // Named as the tables name them (PartsUtility: "Prefabs/Parts/…").
        var bundles = new List<string> { "Prefabs/Parts/clothes01", "textures/partsthumbnail/clothes01", "avataranimation/motion01" };
        int done = 0;
        string error = null;
        CommonUtility.StartCoroutine(AssetBundleManager.Instance.BundleDownLoadListThread(bundles, e => error = e, () => done++));
        // The downloads run on a worker thread, in real time: frames go on until the list is done.
        var watch = System.Diagnostics.Stopwatch.StartNew();
        // Frames run with short real sleeps until the list finishes, fails or 20 real seconds
        // pass, because the worker thread runs in real time.
        while (done == 0 && error == null && watch.Elapsed.TotalSeconds < 20)
        {
            EngineHost.RunFrame();
            System.Threading.Thread.Sleep(2);
        }
        // Two more seconds confirm the done callback is not called a second time.
        EngineHost.Run(2f);

        Assert.Null(error);
        Assert.Equal(1, done);
        Assert.All(bundles, b => Assert.True(ResourceLoad.IsCached(b)));
        Assert.NotNull(ResourceLoad.Load<GameObject>("prefabs/parts/clothes01", "prefabs/parts/clothes01/f_top_02.prefab"));
    }

    [Fact]
    public void DefaultDownloadFetchesEveryBundleAndAFailedOneKeepsNoHash()
    {
        string folder = GameRun.Start();
        EngineHost.Run(10f);
        var manager = AssetBundleManager.Instance;
        var rates = new List<float>();
        bool loaded = false;
        // The default download reports completion through this field, which RunUntil below waits
        // on.
        manager._defaultResourceLoadedCallback = () => loaded = true;
        CommonUtility.StartCoroutine(manager.DefaultBundleDownLoad(0f, (i, count, rate, name) => rates.Add(rate), null, null, null));
        RunUntil(() => loaded);
        Assert.All(manager.AssetBundleManifest.GetAllAssetBundles(), b => Assert.True(ResourceLoad.IsCached(b)));
        // The last progress report has rate 1, the full list.
        Assert.Equal(1f, rates.Last());

        var names = new List<string> { "textures/partsthumbnail/clothes01", "nosuchbundle" };
        var hashes = new List<Hash128> { manager.GetAssetBundleHash(names[0]), new Hash128() };
        var saved = new List<string>();
        string error = null;
        bool done = false;
        string copy = Path.Combine(folder, "copy");
        // This call finishes before returning: the first name is written to copy/Bundle and
        // reported as saved, while the unknown name with an empty hash raises an error, so done is
        // never called.
        manager.BundleDownLoadforThread(names, hashes, copy, (i, count, rate, name) => { }, e => error = e, (name, hash) => saved.Add(name), () => done = true);
        Assert.True(File.Exists(Path.Combine(copy, "Bundle", names[0])));
        Assert.Equal(names.Take(1), saved);
        Assert.NotNull(error);
        Assert.False(done);
    }

    // A platform account that signs in.
    class SignedInPlatform : NoAccountPlatform, ILocalUser
    {
        public new string id => "player";
        public new bool authenticated => true;
        public new void Authenticate(Action<bool, string> callback) => callback(true, "");
    }

    [Fact]
    public void SignInOfASavedGuestCompletesTheLoginAsThatGuest()
    {
        GameRun.Start();
        OptionDataManager.Instance.IsGuest = true;
        OptionDataManager.Instance.UserId = "device";
        var login = new GameObject("Login").AddComponent<global::Login>();
        var platform = Social.Active;
        // The platform is swapped only for the sign-in and restored in finally even if Signin
        // throws.
        Social.Active = new SignedInPlatform();
        try { login.Signin(); }
        finally { Social.Active = platform; }
        // MoveNext returning false shows the completion routine has nothing left to wait for; the
        // saved guest id "device" is kept and the guest flag stays set.
        Assert.False(global::Login.LoginComplete().MoveNext());
        Assert.Equal("device", global::Login.Userdata.Id);
        Assert.True(OptionDataManager.Instance.IsGuest);
    }

    [Theory]
    [InlineData(500, "500 Bytes")]
    [InlineData(1536, "1.5 KB")]
    [InlineData(1048576, "1 MB")]
    public void FileSizeText(long bytes, string text)
    {
        // 500 stays in bytes, 1536 is 1.5 × 1024 shown as 1.5 KB, and 1048576 is 1024 × 1024 shown
        // as 1 MB without decimals.
        Assert.Equal(text, ResourceLoad.GetFileSize(bytes));
    }
}
