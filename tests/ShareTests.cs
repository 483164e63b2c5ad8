/*
 * Covers screenshots and sharing, the review prompt, the social platform, banner and interstitial
 * ads, analytics events and notifications. EnterMain sets the products the store account owns
 * before running up to Main, so owned state such as ad-free is in place from startup. Output
 * captures what an action writes to the console, and most assertions read the logged lines, such
 * as "Firebase event:", "Appodeal:", "OpenURL:" and "NativeShare:", as plain text. Static state
 * that a test swaps, such as Social.Active, is restored in a finally block.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using AS;
using Assets.SimpleAndroidNotifications;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SocialPlatforms;
using Xunit;
using static GameRun;
using Object = UnityEngine.Object;

public class ShareTests
{
    // A first launch up to Main (GameRun.ToMain) whose store account owns those products.
    internal static string EnterMain(params string[] ownedProducts) => EnterMainFrom(GameRun.Start(), ownedProducts);

    static string EnterMainFrom(string folder, params string[] ownedProducts)
    {
        // The set must be in place before ToMain, because the owned products are read during
        // startup.
        StandInStore.OwnedProducts = new HashSet<string>(ownedProducts);
        return GameRun.ToMain(folder);
    }

    internal static string Output(Action action)
    {
        // The original writer is restored in finally, so a throwing action cannot leave the
        // console redirected for later tests.
        var console = Console.Out;
        var writer = new StringWriter();
        Console.SetOut(writer);
        try { action(); }
        finally { Console.SetOut(console); }
        return writer.ToString();
    }

    /// <summary>
    /// Each line is trimmed, so the \r of Windows line endings does not stop an exact match.
    /// </summary>
    static int Count(string text, string line) => text.Split('\n').Count(l => l.Trim() == line);

    [Fact]
    public void PanelSavesPictureSharesTempFileAndOpensLinks()
    {
        string folder = EnterMain();
        // The test type is set to None, and the log is then expected to show no interstitial
        // before the share.
        OffLineDataManager.Instance.UserInfo.TestType = ABTestType.None;
        var ui = Object.FindObjectOfType<ScreenShotUI>();
        string log = Output(() =>
        {
            MainIconUI.Instance.OnClickScreenShotShareBtn();
            ui.OnClickScreenShotPicture();
            EngineHost.Run(1f);
            ui.OnClickScreenShotAndShare();
            EngineHost.Run(1f);
            ui.OnClickInstargram();
            ui.OnClickTwitter();
        });
        string picture = Directory.GetFiles(Path.Combine(folder, "Picture"), "*.png").Single();
        // The first four bytes must be the PNG signature, so the file is a real PNG and not just a
        // file with the extension.
        Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, File.ReadAllBytes(picture).Take(4));
        Assert.Contains("Firebase event: picture_capture_O_button_touch", log);
        Assert.Contains("NativeShare: subject \"\", text \"" + LanguageUtility.GetDescription("MAIN_SHARE_CONTENTS") + "\", title \""
            + LanguageUtility.GetDescription("SHARE_TITLE") + "\", files [" + CaptureScreenShotUtility.GetTempFilePath() + "]", log);
        Assert.True(File.Exists(CaptureScreenShotUtility.GetTempFilePath()));
        // The \r characters are removed so that each OpenURL line can be matched together with the
        // event line that follows it.
        Assert.Contains("OpenURL: https://www.instagram.com/\nFirebase event: picture_instagram_button_touch", log.Replace("\r", ""));
        Assert.Contains("OpenURL: https://twitter.com/\nFirebase event: picture_twitter_button_touch", log.Replace("\r", ""));
    }

    [Fact]
    public void TenthCaptureButtonOpensReviewOnlyOnce()
    {
        EnterMain();
        // Nine openings, each closed through the background, produce no review popup. The tenth
        // opening shows it.
        for (int i = 0; i < 9; i++)
        {
            MainIconUI.Instance.OnClickScreenShotShareBtn();
            Object.FindObjectOfType<ScreenShotUI>().OnClickBG();
        }
        Assert.Null(Object.FindObjectOfType<ReviewPop>());
        MainIconUI.Instance.OnClickScreenShotShareBtn();
        var review = Object.FindObjectOfType<ReviewPop>();
        Assert.NotNull(review);

        string log = Output(() => { review.OnClickClose(); EngineHost.Run(0.5f); });
        Assert.Contains("Firebase event: main_review_cancel_button_touch", log);
        Assert.Null(Object.FindObjectOfType<ReviewPop>());
        // Reloading from disk shows that ReviewCount 10 and the shown flag were saved. Because of
        // that flag, the next opening shows no popup.
        OffLineDataManager.Instance.LoadOffLineData();
        Assert.Equal(10, OffLineDataManager.Instance.UserInfo.ReviewCount);
        Assert.True(OffLineDataManager.Instance.UserInfo.IsViewReviewPop);
        MainIconUI.Instance.OnClickScreenShotShareBtn();
        Assert.Null(Object.FindObjectOfType<ReviewPop>());

        // The popup is opened by hand to test the review button, which opens the market URL and
        // logs success.
        review.OpenPop();
        log = Output(() => review.OnClickReview());
        Assert.Contains("OpenURL: " + ConstantUtility.Market_URL + "\nFirebase event: main_review_success_button_touch", log.Replace("\r", ""));
    }

    // A platform account that is signed in and accepts every report.
    class SignedInPlatform : ISocialPlatform, ILocalUser
    {
        public readonly List<string> Calls = new List<string>();
        public ILocalUser localUser => this;
        public string id => "player";
        public bool authenticated => true;
        public void Authenticate(Action<bool> callback) => callback(true);
        public void Authenticate(Action<bool, string> callback) => callback(true, "");
        public void LoadScores(string board, Action<IScore[]> callback) => callback(new IScore[0]);
        public void ReportScore(long score, string board, Action<bool> callback) { Calls.Add(board + " " + score); callback(true); }
        public void ReportProgress(string achievement, double progress, Action<bool> callback) { Calls.Add(achievement); callback(true); }
        public void LoadAchievements(Action<IAchievement[]> callback) => callback(new IAchievement[0]);
        public void ShowAchievementsUI() => Calls.Add("achievements UI");
        public void ShowLeaderboardUI() => Calls.Add("leaderboard UI");
    }

    [Fact]
    public void SocialButtonsAndCharacterScoreReachThePlatform()
    {
        // With no login, the UI calls must not reach the platform, and no "UI" line may appear in
        // the output.
        Assert.False(LoginUtility.IsLogin);
        string log = Output(() => { SocialToolUtility.ShowAchievementUI(); SocialToolUtility.ShowLeaderboardUI(); });
        Assert.DoesNotContain("UI", log);

        var noAccount = Social.Active;
        var platform = new SignedInPlatform();
        Social.Active = platform;
        try
        {
            SocialToolUtility.ShowAchievementUI();
            SocialToolUtility.ShowLeaderboardUI();
            SocialToolUtility.UpdateLeaderBoard(LeaderboardType.CreateCharacter, 9);
            SocialToolUtility.UpdateLeaderBoard(LeaderboardType.CreateCharacter, 25);
        }
        finally { Social.Active = noAccount; }
        // Each score is reported under the create-character board, and the achievement report
        // follows the score of 25. No achievement is reported after the score of 9.
        Assert.Equal(new[] { "achievements UI", "leaderboard UI", "YOUR_LEADERBOARD_ID_CREATE_CHARACTER 9",
            "YOUR_LEADERBOARD_ID_CREATE_CHARACTER 25", "YOUR_ACHIEVEMENT_ID_01" }, platform.Calls);
    }

    [Fact]
    public void BannerShowsInMainUnlessAdFreeIsOwned()
    {
        string log = Output(() => EnterMain());
        // Exactly one "banner shown" line means the banner is shown once on entering Main, not
        // once per scene step.
        Assert.Equal(1, Count(log, "Appodeal: banner shown"));
        Assert.True(Field<GameObject>(MainIconUI.Instance, "_bannerOffsetObject").activeSelf);

        log = Output(() => EnterMain("noads_pack"));
        // Owning noads_pack records package 1. With it, no banner is shown and the banner offset
        // is hidden.
        Assert.Equal(new List<int> { 1 }, OffLineDataManager.Instance.PurchaseInfo.PurchasePackageItemList);
        Assert.DoesNotContain("Appodeal: banner shown", log);
        Assert.False(Field<GameObject>(MainIconUI.Instance, "_bannerOffsetObject").activeSelf);
    }

    [Fact]
    public void InterstitialFollowsThePacingRow()
    {
        EnterMain();
        var user = OffLineDataManager.Instance.UserInfo;
        user.TestType = ABTestType.A;
        user.AdCount = 0;
        var ui = Object.FindObjectOfType<ScreenShotUI>();
        string log = Output(() =>
        {
            // In group A the two captures raise AdCount to 2 without an ad. The share then shows
            // the interstitial before the native share and resets the count to 0.
            for (int i = 0; i < 2; i++) { ui.OnClickScreenShotPicture(); EngineHost.Run(0.5f); }
        });
        Assert.DoesNotContain("interstitial", log);
        OffLineDataManager.Instance.LoadOffLineData();
        Assert.Equal(2, OffLineDataManager.Instance.UserInfo.AdCount);

        log = Output(() => { ui.OnClickScreenShotAndShare(); EngineHost.Run(0.5f); });
        Assert.True(log.IndexOf("Appodeal: interstitial shown and closed") < log.IndexOf("NativeShare:"));
        OffLineDataManager.Instance.LoadOffLineData();
        Assert.Equal(0, OffLineDataManager.Instance.UserInfo.AdCount);
    }

    [Fact]
    public void DeviceOfGroupBIsPacedByTheGroupBRow()
    {
        string folder;
        // Restarts until the first four UTF-8 bytes of the device id, read as an Int32, are odd.
        // The assertion then expects the device to be in group B.
        do folder = GameRun.Start();
        while (BitConverter.ToInt32(Encoding.UTF8.GetBytes(SystemInfo.deviceUniqueIdentifier), 0) % 2 == 0);
        EnterMainFrom(folder);
        var user = OffLineDataManager.Instance.UserInfo;
        Assert.Equal(ABTestType.B, user.TestType);
        var ui = Object.FindObjectOfType<ScreenShotUI>();
        string log = Output(() => { ui.OnClickScreenShotPicture(); EngineHost.Run(0.5f); });
        // One capture in group B raises AdCount to 2. The second capture shows one interstitial
        // and resets the count to 0.
        Assert.Equal(2, user.AdCount);
        log += Output(() => { ui.OnClickScreenShotPicture(); EngineHost.Run(0.5f); });
        Assert.Equal(1, Count(log, "Appodeal: interstitial shown and closed"));
        Assert.Equal(0, user.AdCount);
    }

    [Fact]
    public void NoRowOrAdFreeMeansNoCountAndNoAd()
    {
        EnterMain();
        var user = OffLineDataManager.Instance.UserInfo;
        user.AdCount = 2;
        // Type 7 has no pacing row, so the count stays at 2. Owning package 1 later also blocks
        // both the count and the ad.
        user.TestType = (ABTestType)7;
        var ui = Object.FindObjectOfType<ScreenShotUI>();
        string log = Output(() => { ui.OnClickScreenShotPicture(); EngineHost.Run(0.5f); });
        user.TestType = ABTestType.A;
        OffLineDataManager.Instance.PurchaseInfo.AddPackageItem(1);
        log += Output(() => { ui.OnClickScreenShotPicture(); EngineHost.Run(0.5f); });
        Assert.Equal(2, user.AdCount);
        Assert.DoesNotContain("interstitial", log);
    }

    [Fact]
    public void EveryEventHasATableNameAndIsSentOnlyOnceFirebaseIsOn()
    {
        foreach (FirebaseEvent e in Enum.GetValues(typeof(FirebaseEvent)))
        {
            // Every enum value except None must have a table entry, and None must not have one.
            Assert.Equal(e != FirebaseEvent.None, FirebaseLogEvnet.EventLogDictionary.ContainsKey((int)e));
        }
        FirebaseLogEvnet.Instance.IsUseFirebase = false;
        Assert.Equal("", Output(() => FirebaseLogEvnet.FirebaseEventLog(FirebaseEvent.main_setting_exit_success_button_touch)));
        FirebaseLogEvnet.Instance.IsUseFirebase = true;
        // The logged name comes from the table, so it can differ from the enum name, as the
        // _success value logs _O here.
        Assert.Equal("Firebase event: main_setting_exit_O_button_touch", Output(() => FirebaseLogEvnet.FirebaseEventLog(FirebaseEvent.main_setting_exit_success_button_touch)).Trim());
    }

    [Fact]
    public void NotificationsAreCancelledAtStartAndScheduledByDelay()
    {
        // A notification set before Start must be cleared by Start's cancel-all. A later
        // SetNotification schedules one entry with a 60-second delay.
        NotificationUtilit.SetNotification(0, "t", "b", 60);
        Assert.Contains("Notifications: all cancelled", Output(() => { GameRun.Start(); EngineHost.Run(0.1f); }));
        Assert.Empty(NotificationManager.Scheduled);
        NotificationUtilit.SetNotification(3, "title", "body", 60);
        var scheduled = NotificationManager.Scheduled.Single();
        Assert.Equal((TimeSpan.FromSeconds(60), "title", "body"), (scheduled.Delay, scheduled.Title, scheduled.Message));
    }
}
