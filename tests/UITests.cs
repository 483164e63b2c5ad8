/*
 * Drives the Main scene's UI and checks the bottom icon bar, the thumbnail panel and its slots,
 * and item taps gated by ads, login and downloads. It also covers the main icon groups, message
 * boxes, toasts, the loading block, the table view and canvas settings. Most tests begin with
 * OfflineToMain; the download test begins with GameRun.ToMain. Private UI state is read and
 * written by reflection through Field and Scenes.Set, so renaming such a field fails at run time,
 * not at compile time. Slots and Slot find a slot by the item index it shows, not by where it sits
 * in the hierarchy.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using AS;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static GameRun;

public class UITests
{
    // Logo places the persistent boxes, then Main is reached at once, offline: with no bundle tables.
    static string OfflineToMain()
    {
        // Start returns the run's data folder, which later assertions use to find saved purchase
        // data and downloaded bundles.
        string folder = GameRun.Start();
        EngineHost.Run(0.1f);
        // Loading Main by name skips Title, its login prompt and Loading, and eight seconds are
        // then allowed for Main's setup.
        SceneManager.LoadScene("Main");
        EngineHost.Run(8f);
        Assert.Equal("Main", GameRun.ActiveScene);
        return folder;
    }

    static void SetRow(object row, string property, object value)
    {
        // The row is typed as object so the helper serves any table row type. An unknown property
        // name makes GetProperty return null and this line throw.
        row.GetType().GetProperty(property).SetValue(row, value);
    }

    static List<T> Active<T>() where T : Component
    {
        // Only components active in the hierarchy are kept, so hidden or pooled UI left in the
        // scene is not counted.
        return UnityEngine.Object.FindObjectsOfType<T>().Where(c => c.gameObject.activeInHierarchy).ToList();
    }

    // The live slots of the open list, in order: their item indices.
    static List<int> Slots()
    {
        // Only slots whose _uiGroup is shown are listed, and each is reported by the Index in its
        // _currentInfo.
        return Active<ThumbnailScrollUI>().Where(s => Field<GameObject>(s, "_uiGroup").activeSelf)
            .Select(s => Field<ThumbnailScrollInfo>(s, "_currentInfo").Index).ToList();
    }

    static ThumbnailScrollUI Slot(int index)
    {
        // Throws when no shown slot holds that index, for example an item not yet scrolled into
        // view such as 405.
        return Active<ThumbnailScrollUI>().First(s => Field<GameObject>(s, "_uiGroup").activeSelf && Field<ThumbnailScrollInfo>(s, "_currentInfo").Index == index);
    }

    static void OpenFromBar(BottomIcon_Type type)
    {
        // After the tap, 0.3 s is allowed for the bar to hide and the panel to open.
        Active<BottomIconScrollItem>().First(i => i._info.IconType == type).OnClickIcon();
        EngineHost.Run(0.3f);
    }

    /// <summary>
    /// Both properties read MessageBox's private fields, giving the current notice text and whether
    /// the box group is shown.
    /// </summary>
    static string BoxText => Field<Text>(MessageBox.Instance, "_notifyText").text;

    static bool BoxOpen => Field<GameObject>(MessageBox.Instance, "_messageGroup").activeSelf;

    [Fact]
    public void BottomBarOpensThePanelAndTheCloseBringsItBack()
    {
        OfflineToMain();
        var bar = BottomIconScrollController.Instance;
        Assert.True(bar.IsOpen);
        // No preset rows before the bundle tables are loaded: no Preset icon.
        Assert.Equal(new[] { BottomIcon_Type.Character, BottomIcon_Type.BG, BottomIcon_Type.Decoration_2D, BottomIcon_Type.Decoration_3D,
            BottomIcon_Type.SpeechBubble }, Active<BottomIconScrollItem>().Select(i => i._info.IconType));

        // Opening a panel hides the bar and deactivates its object. Closing the panel sets the
        // type back to None, deactivates the panel and brings the bar back.
        OpenFromBar(BottomIcon_Type.BG);
        Assert.True(ThumbnailUI.Instance.IsOpen);
        Assert.Equal(ThumbnailType.BG, ThumbnailUI.Instance.CurrentThumbnailType);
        Assert.False(bar.IsOpen);
        Assert.False(bar.gameObject.activeSelf);

        ThumbnailUI.Instance.OnClickClose();
        Assert.Equal(ThumbnailType.None, ThumbnailUI.Instance.CurrentThumbnailType);
        Assert.False(ThumbnailUI.Instance.gameObject.activeSelf);
        Assert.True(bar.IsOpen);

        // A category with no title entry is ignored.
        var titles = Field<ThumbnailTitleInfo[]>(ThumbnailUI.Instance, "_thumbnailTitleInfoList");
        // The title array is replaced by reflection without its BG entry. SetThumbnailUI(BG) then
        // leaves the panel closed with type None.
        Scenes.Set(ThumbnailUI.Instance, "_thumbnailTitleInfoList", titles.Where(t => t.Type != ThumbnailType.BG).ToArray());
        ThumbnailUI.Instance.SetThumbnailUI(ThumbnailType.BG);
        Assert.False(ThumbnailUI.Instance.IsOpen);
        Assert.Equal(ThumbnailType.None, ThumbnailUI.Instance.CurrentThumbnailType);
    }

    [Fact]
    public void PanelListsEachCategoryInRowsWithFreeThenAdAndOwnedPackages()
    {
        OfflineToMain();
        // Stickers: the new one first, then the others, then the AD one; 405 is not on view yet.
        OpenFromBar(BottomIcon_Type.Decoration_2D);
        // Only one sticker row is active. It holds six slots, three of them showing items. Slot
        // 403 shows the AD image and 402 the new image.
        Assert.Equal(new[] { 402, 401, 403 }, Slots());
        Assert.Single(Active<ThumbnailScrollItem>());
        Assert.Equal(6, Active<ThumbnailScrollUI>().Count);
        var ad = Slot(403);
        Assert.True(Field<Image>(ad, "_adItemImage").enabled);
        Assert.True(Field<Image>(Slot(402), "_newImage").enabled);
        ThumbnailUI.Instance.OnClickClose();

        // Objects: the package pet only once its package is owned, and before the free ones.
        OpenFromBar(BottomIcon_Type.Decoration_3D);
        Assert.Equal(new[] { 302, 301 }, Slots());
        ThumbnailUI.Instance.OnClickClose();
        // The owned package counts from the next time the list is built, and 303 then comes first.
        OffLineDataManager.Instance.PurchaseInfo.AddPackageItem(3);
        OpenFromBar(BottomIcon_Type.Decoration_3D);
        Assert.Equal(new[] { 303, 302, 301 }, Slots());
        ThumbnailUI.Instance.OnClickClose();

        // Backgrounds: rows of three in the big list.
        OpenFromBar(BottomIcon_Type.BG);
        // For backgrounds ThumbnailScrollController's object is inactive, and the active row holds
        // three slots, two of them shown (101 and 103).
        Assert.False(ThumbnailScrollController.Instance.gameObject.activeSelf);
        Assert.Equal(new[] { 101, 103 }, Slots());
        Assert.Equal(3, Active<ThumbnailScrollUI>().Count);
    }

    [Fact]
    public void ThumbnailTapAppliesTheItemAfterItsAdAndNeedsLoginToDownload()
    {
        string folder = OfflineToMain();
        var objects = DecorationObjectListController.Instance.ObjectItemList;
        int before = objects.Count;
        OpenFromBar(BottomIcon_Type.Decoration_3D);
        // A built-in object is placed within 1.5 s, adding one entry to ObjectItemList.
        Slot(301).OnClickItem();
        EngineHost.Run(1.5f);
        Assert.Equal(before + 1, objects.Count);

        // Not built in and not cached, while logged out: an error box and nothing placed.
        SetRow(DecorationItemUtility.GetDecorationItemInfo(302), "IsDefaultResource", false);
        Slot(302).OnClickItem();
        EngineHost.Run(1.5f);
        Assert.Equal(LanguageUtility.GetDescription("INTERNET_CONNECT_ERROR"), BoxText);
        Assert.Equal(before + 1, objects.Count);
        Assert.False(LoadingBlockUtility.IsLoading());
        MessageBox.Instance.ClickConfirmBtn();
        EngineHost.Run(0.5f);
        ThumbnailUI.Instance.OnClickClose();

        // An AD sticker: cancel leaves it locked; confirm shows the ad, saves the unlock and places it.
        var stickers = DecorationUIListController.Instance.UIItemList;
        OpenFromBar(BottomIcon_Type.Decoration_2D);
        // The first tap on an AD sticker asks whether to watch the ad, and the box is up within
        // 0.5 s.
        Slot(403).OnClickItem();
        EngineHost.Run(0.5f);
        Assert.Equal(LanguageUtility.GetDescription("AD_REWARD_MSG_PARTS_CHECK"), BoxText);
        MessageBox.Instance.ClickCancelBtn();
        EngineHost.Run(1.5f);
        Assert.Empty(stickers);
        Assert.False(OffLineDataManager.Instance.PurchaseInfo.IsADPurchaseDecorationItem(403));

        Slot(403).OnClickItem();
        EngineHost.Run(0.5f);
        MessageBox.Instance.ClickConfirmBtn();
        EngineHost.Run(2f);
        // After the ad, the unlock is kept in memory and written to Data/PurchaseInfo.data in the
        // run folder. The slot's AD image is turned off and the get-item message is shown.
        Assert.True(OffLineDataManager.Instance.PurchaseInfo.IsADPurchaseDecorationItem(403));
        Assert.Single(stickers);
        Assert.False(Field<Image>(Slot(403), "_adItemImage").enabled);
        Assert.Equal(LanguageUtility.GetDescription("AD_REWARD_MSG_GET_ITEM"), BoxText);
        Assert.True(File.Exists(Path.Combine(folder, "Data", "PurchaseInfo.data")));
    }

    [Fact]
    public void MainIconsShowTheGroupsOfEachView()
    {
        OfflineToMain();
        var icons = MainIconUI.Instance;
        string[] groups = { "_shopBtnGroup", "_optionBtnGroup", "_decorationSaveBtnGroup", "_initDecorationBtnGroup", "_characterSaveBtnGroup",
            "_screenShotShareBtnGroup", "_characterGenderChangeBtnGroup", "_achieveLeaderBoardShowBtnGroup", "_achieveBtnGroup" };
        // shown keeps the fixed order of groups and lists only the active ones, so Assert.Equal
        // checks both which groups are shown and their order.
        Func<string[]> shown = () => groups.Where(g => Field<GameObject>(icons, g).activeSelf).ToArray();
        string[] decoration = { "_shopBtnGroup", "_optionBtnGroup", "_decorationSaveBtnGroup", "_initDecorationBtnGroup", "_screenShotShareBtnGroup", "_achieveLeaderBoardShowBtnGroup" };
        Assert.Equal(decoration, shown());

        // The leaderboard toggle opens both the achievement group and the leaderboard group.
        icons.OnClickcAchieveLeaderBoardShow();
        Assert.True(Field<GameObject>(icons, "_achieveBtnGroup").activeSelf);
        Assert.True(Field<GameObject>(icons, "_leaderBoardBtnGroup").activeSelf);

        // The part editor shows the character view (it used to hide every group).
        ThumbnailUI.Instance.SetThumbnailUI(ThumbnailType.Parts, Gender.Female);
        Assert.Equal(new[] { "_shopBtnGroup", "_characterSaveBtnGroup", "_characterGenderChangeBtnGroup", "_achieveLeaderBoardShowBtnGroup" }, shown());
        // Setting the decoration thumbnail view brings back the decoration set of groups.
        icons.SetMainIcon(MainViewType.Decoration_ThumbnailUI);
        Assert.Equal(decoration, shown());

        // Leaving the object-selected mode: bar back, top icons hidden.
        ThumbnailUI.Instance.OnClickClose();
        // Hiding the bar and enabling the top icon sets up the object-selected mode before the top
        // button is tapped.
        BottomIconScrollController.Instance.DisAppearAction();
        icons.SetEnableTopIcon(true);
        icons.OnClickTopBtn();
        Assert.True(BottomIconScrollController.Instance.IsOpen);
        Assert.False(Field<GameObject>(icons, "_topBtnGroup").activeSelf);
    }

    [Fact]
    public void MessageBoxesQueueShowOneAtATimeAndTheBackKeyActsAsXOrCancel()
    {
        OfflineToMain();
        var calls = new List<string>();
        // Two boxes queued together are shown one at a time. The first is confirm-only: its X
        // image is on, its cancel group is off and its confirm caption comes from the CONFIRM
        // text.
        MessageBoxUtility.MessageBoxConfirm("first", () => calls.Add("ok1"), () => calls.Add("x1"));
        MessageBoxUtility.MessageBoxConfirmCancel("second", () => calls.Add("ok2"), () => calls.Add("cancel2"), btnstringType: BtnStringType.Yes_No);
        EngineHost.Run(0.5f);
        Assert.Equal("first", BoxText);
        Assert.True(Field<Image>(MessageBox.Instance, "_exitBtnImage").enabled);
        Assert.False(Field<GameObject>(MessageBox.Instance, "_cancelBtsGroup").activeSelf);
        Assert.Equal(LanguageUtility.GetDescription("CONFIRM"), Field<Text>(MessageBox.Instance, "_confirmText").text);

        // The back key on the confirm box runs its X callback, not its OK. The next box then shows
        // with the NO caption from the Yes_No button type.
        EngineHost.PressKey(KeyCode.Escape);
        EngineHost.Run(0.5f);
        Assert.Equal("second", BoxText);
        Assert.True(BoxOpen);
        Assert.True(Field<GameObject>(MessageBox.Instance, "_cancelBtsGroup").activeSelf);
        Assert.Equal(LanguageUtility.GetDescription("NO"), Field<Text>(MessageBox.Instance, "_cancelText").text);

        // The back key on a confirm-cancel box runs cancel, and with the queue empty the box
        // closes.
        EngineHost.PressKey(KeyCode.Escape);
        EngineHost.Run(0.5f);
        Assert.Equal(new[] { "x1", "cancel2" }, calls);
        Assert.False(BoxOpen);

        // A timed box confirms itself; the back key does not close it, nor a waiting box.
        MessageBoxUtility.MessageBoxConfirmTimeWait("timed", () => calls.Add("timed"), 2);
        EngineHost.Run(1f);
        // After one second the countdown text, formatted with 2, ends the message.
        Assert.EndsWith(string.Format(LanguageUtility.GetDescription("RETURN_TO_TITLE_SEC_COUNT"), 2), BoxText);
        EngineHost.PressKey(KeyCode.Escape);
        EngineHost.Run(0.5f);
        Assert.True(BoxOpen);
        // About 2.2 s after it opened, the timed box has run its own confirm callback.
        EngineHost.Run(1.2f);
        Assert.Equal("timed", calls.Last());

        bool done = false;
        // The waiting box shows the progress image and closes once its condition returns true,
        // which is checked as time runs.
        MessageBoxUtility.MessageBoxWaiting("waiting", () => done);
        EngineHost.Run(1.5f);
        Assert.Equal("waiting", BoxText);
        Assert.True(Field<Image>(MessageBox.Instance, "_progressImage").enabled);
        EngineHost.PressKey(KeyCode.Escape);
        EngineHost.Run(0.5f);
        Assert.True(BoxOpen);
        done = true;
        EngineHost.Run(1.5f);
        Assert.False(BoxOpen);

        // A cleared box is gone: its wait does not close the next box, nor does the back key reach it.
        bool cleared = false;
        MessageBoxUtility.MessageBoxWaiting("cleared", () => cleared);
        EngineHost.Run(0.5f);
        MessageBoxUtility.MessageBoxClear();
        MessageBoxUtility.MessageBoxConfirm("next", null, () => calls.Add("x-next"));
        EngineHost.Run(0.5f);
        cleared = true;
        EngineHost.Run(1.5f);
        Assert.True(BoxOpen);
        Assert.Equal("next", BoxText);
        // With the next box cleared as well, the back key reaches nothing. The last recorded call
        // is still the timed one, so x-next never ran.
        MessageBoxUtility.MessageBoxClear();
        EngineHost.PressKey(KeyCode.Escape);
        EngineHost.Run(0.5f);
        Assert.Equal("timed", calls.Last());
    }

    [Fact]
    public void ToastsShowInTurnAndTheLoadingBlockHoldsUntilItsCondition()
    {
        OfflineToMain();
        // A toast woken in this frame, before its Start, takes the first notice and shows it.
        var woken = InstanceMessage.Instance.gameObject;
        // The original is deactivated before copying, so the copy starts inactive.
        // DestroyImmediate removes the original at once, so Instance is the copy when it is
        // reactivated in the same frame.
        woken.SetActive(false);
        var copy = UnityEngine.Object.Instantiate(woken);
        UnityEngine.Object.DestroyImmediate(woken);
        copy.SetActive(true);
        var toast = InstanceMessage.Instance;
        Assert.Same(copy, toast.gameObject);
        var group = Field<GameObject>(toast, "_uiGroup");
        // The escaped \n in the first notice is shown as a real line break. The second notice
        // replaces it within 2.2 s, and the toast is hidden 2 s later.
        InstanceMessageUtility.SetInstanceMessage("one\\ntwo");
        InstanceMessageUtility.SetInstanceMessage("three");
        EngineHost.Run(1f);
        Assert.True(group.activeSelf);
        Assert.Equal("one\ntwo", Field<Text>(toast, "_messageText").text);
        EngineHost.Run(1.2f);
        Assert.Equal("three", Field<Text>(toast, "_messageText").text);
        EngineHost.Run(2f);
        Assert.False(group.activeSelf);

        // The drag hint: once, on the first drag of an object while the panel is open.
        GlobalValueUtility.ShowInstanceMessage = true;
        OpenFromBar(BottomIcon_Type.Decoration_3D);
        Slot(301).OnClickItem();
        EngineHost.Run(1.5f);
        var drag = Active<DecorationObjectItemController>().Single().DragMoveObject;
        drag.OnBeginDrag(new PointerEventData(null));
        EngineHost.Run(0.5f);
        Assert.True(group.activeSelf);
        Assert.Equal(LanguageUtility.GetDescription("3D_OBJECT_DRAG_MESSAGE"), Field<Text>(toast, "_messageText").text);
        Assert.False(ThumbnailUI.Instance.IsOpen);
        EngineHost.Run(2f);
        MainIconUI.Instance.OnClickTopBtn();
        OpenFromBar(BottomIcon_Type.Decoration_3D);
        drag.OnBeginDrag(new PointerEventData(null));
        EngineHost.Run(0.5f);
        Assert.False(group.activeSelf);

        var block = LoadingBlockUI.Instance;
        bool first = false, second = false;
        var caller = new GameObject("Caller");
        // Two loading requests from one caller both hold the block, which stays up until both
        // conditions are true.
        LoadingBlockUtility.Loading(caller, () => first);
        LoadingBlockUtility.Loading(caller, () => second);
        EngineHost.Run(0.1f);
        Assert.True(LoadingBlockUtility.IsLoading());
        Assert.True(block.objLock.activeSelf);
        first = true;
        EngineHost.Run(0.1f);
        Assert.True(LoadingBlockUtility.IsLoading());
        second = true;
        EngineHost.Run(0.1f);
        Assert.False(LoadingBlockUtility.IsLoading());
        Assert.False(block.objLock.activeSelf);
    }

    [Fact]
    public void TableViewLaysCellsEndToEndAndReusesThemWhenTheDataShrinksOrGrows()
    {
        OfflineToMain();
        var bar = BottomIconScrollController.Instance;
        var cells = Field<LinkedList<TableViewCell<BottomIconInfo>>>(bar, "_cells");
        var content = bar.GetComponent<ScrollRect>().content;
        // Cells are 100 units wide and laid from zero, so the content width is cell count times
        // 100: five icons give 500 and two give 200.
        Assert.Equal(new[] { 0f, 100f, 200f, 300f, 400f }, cells.Select(c => c.Left.x));
        Assert.Equal(500f, content.sizeDelta.x);

        var all = bar.IconInfoList;
        // LoadData with a shorter array drops the surplus cells and their items, and an empty
        // array leaves no cells at all.
        Scenes.Set(bar, "_iconInfoList", all.Take(2).ToArray());
        bar.LoadData();
        Assert.Equal(2, cells.Count);
        Assert.Equal(2, Active<BottomIconScrollItem>().Count);
        Assert.Equal(200f, content.sizeDelta.x);

        Scenes.Set(bar, "_iconInfoList", new BottomIconInfo[0]);
        bar.LoadData();
        Assert.Empty(cells);
        Assert.Empty(Active<BottomIconScrollItem>());

        // With preset rows the Preset icon is listed too, in a new cell.
        typeof(CSVDataManager).GetProperty("PRESET_ITEM_INFO").SetValue(null, new Dictionary<int, PresetItemCSVData> { { 1, new PresetItemCSVData() } });
        Scenes.Set(bar, "_iconInfoList", all);
        bar.LoadData();
        Assert.Equal(all, cells.Select(c => ((BottomIconScrollItem)c)._info));
        Assert.Equal(6, content.childCount);
        typeof(CSVDataManager).GetProperty("PRESET_ITEM_INFO").SetValue(null, null);
    }

    [Fact]
    public void ListsPackSixOrThreeToARow()
    {
        OfflineToMain();
        var table = CSVDataManager.DEFAULT_DECORATIONITEMINFO;
        // MemberwiseClone is protected, so it is reached by reflection to copy a table row that is
        // then given a new key.
        var clone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
        // Clones row from count times under the keys first to first + count - 1 and adds the
        // clones to the default decoration table.
        Action<int, int, int> copy = (from, first, count) =>
        {
            for (int i = first; i < first + count; i++)
            {
                var row = (DecorationItemCSVData)clone.Invoke(table[from], null);
                SetRow(row, "Index", i);
                table.Add(i, row);
            }
        };
        // The 3 stickers already shown plus 11 clones make 14, which fill rows of six as 6, 6, 2.
        // The 2 backgrounds plus 5 clones make 7, which fill rows of three as 3, 3, 1.
        copy(401, 900, 11);
        copy(101, 950, 5);

        Func<int[]> rows = () => Active<ThumbnailScrollItem>().Select(r => Field<ThumbnailScrollUI[]>(r, "_thumbnailItemUIList")
            .Count(s => Field<GameObject>(s, "_uiGroup").activeSelf)).ToArray();
        OpenFromBar(BottomIcon_Type.Decoration_2D);
        Assert.Equal(new[] { 6, 6, 2 }, rows());
        ThumbnailUI.Instance.OnClickClose();
        OpenFromBar(BottomIcon_Type.BG);
        Assert.Equal(new[] { 3, 3, 1 }, rows());
    }

    [Fact]
    public void BackKeyClosesThePanelOnceAndAsksToSaveAnEditedCharacter()
    {
        OfflineToMain();
        var panel = ThumbnailUI.Instance;
        OpenFromBar(BottomIcon_Type.BG);
        // Shown again while open (as a gender change does): still one back closes it.
        panel.AppearAction();
        // One back press closes the panel and brings back the bar. A second press, with nothing
        // left to close, opens no box.
        EngineHost.PressKey(KeyCode.Escape);
        EngineHost.Run(0.1f);
        Assert.False(panel.IsOpen);
        Assert.True(BottomIconScrollController.Instance.IsOpen);
        EngineHost.PressKey(KeyCode.Escape);
        EngineHost.Run(0.5f);
        Assert.False(BoxOpen);
        panel.DisAppearAction();

        // With a character set and the part editor open, the back key asks to save instead of
        // closing. A second press answers the box, closes the panel and leaves no character set.
        DecorationCharacterController.Instance.SetCharacterDecoration(1, Gender.Female, true);
        panel.SetThumbnailUI(ThumbnailType.Parts, Gender.Female);
        EngineHost.PressKey(KeyCode.Escape);
        EngineHost.Run(0.5f);
        Assert.Equal(LanguageUtility.GetDescription("CHARACTER_MSG_SAVE"), BoxText);
        Assert.True(panel.IsOpen);
        EngineHost.PressKey(KeyCode.Escape);
        EngineHost.Run(0.5f);
        Assert.False(panel.IsOpen);
        Assert.False(DecorationCharacterController.Instance.IsSetCharacter);
    }

    [Fact]
    public void LoadingBlockEndsOnTimeOutDestroyedCallerCloseOrAClosedPanel()
    {
        OfflineToMain();
        var caller = new GameObject("Caller");
        // Only the first time-out counts.
        LoadingBlockUtility.Loading(caller, 0.5f, () => false);
        LoadingBlockUtility.Loading(caller, 10f, () => false);
        EngineHost.Run(0.4f);
        Assert.True(LoadingBlockUtility.IsLoading());
        // At 0.4 s the block is still up. By 0.6 s the first call's 0.5 s time-out has ended it,
        // although the second call asked for ten seconds.
        EngineHost.Run(0.2f);
        Assert.False(LoadingBlockUtility.IsLoading());

        // A zero time-out never ends the block on time alone. Destroying the caller ends it within
        // 0.1 s, and CloseLoading ends it at once.
        LoadingBlockUtility.Loading(caller, 0f, () => false);
        UnityEngine.Object.Destroy(caller);
        EngineHost.Run(0.1f);
        Assert.False(LoadingBlockUtility.IsLoading());

        LoadingBlockUtility.Loading(new GameObject("Other"), 0f, () => false);
        EngineHost.Run(1f);
        Assert.True(LoadingBlockUtility.IsLoading());
        LoadingBlockUtility.CloseLoading();
        Assert.False(LoadingBlockUtility.IsLoading());

        // A download cut short by closing the panel does not leave the block up.
        Scenes.Set(LoginManager.Instance, "_isLoginProcessSuccess", true);
        SetRow(DecorationItemUtility.GetDecorationItemInfo(302), "IsDefaultResource", false);
        OpenFromBar(BottomIcon_Type.Decoration_3D);
        Slot(302).OnClickItem();
        Assert.True(LoadingBlockUtility.IsLoading());
        ThumbnailUI.Instance.OnClickClose();
        EngineHost.Run(0.1f);
        Assert.False(LoadingBlockUtility.IsLoading());
    }

    [Fact]
    public void MessageBoxCaptionsFollowALanguageChange()
    {
        OfflineToMain();
        // The language is set and the captions are refreshed before the box is raised. Confirm is
        // compared with a fixed string, and cancel and title with the current language table.
        OptionDataManager.Instance.LanguageType = LanguageType.KO_KR;
        MessageBoxUtility.RefreshMessageBoxTitleText(LanguageType.KO_KR);
        MessageBoxUtility.MessageBoxConfirmCancel("question");
        EngineHost.Run(0.5f);
        Assert.Equal("확인", Field<Text>(MessageBox.Instance, "_confirmText").text);
        Assert.Equal(LanguageUtility.GetDescription("CANCEL"), Field<Text>(MessageBox.Instance, "_cancelText").text);
        Assert.Equal(LanguageUtility.GetDescription("MAIN_NOTICE_TITLE"), Field<Text>(MessageBox.Instance, "_titleText").text);
    }

    [Fact]
    public void LoggedInTapDownloadsAnItemThatIsNotBuiltInBeforeApplyingIt()
    {
        string folder = GameRun.ToMain();
        // The bundle file under the run folder is where the downloaded item is written, and it
        // must not exist before the tap.
        string bundle = Path.Combine(folder, "Bundle", "prefabs", "decorationitem", "room01");
        Assert.False(File.Exists(bundle));
        OpenFromBar(BottomIcon_Type.Decoration_2D);
        Slot(404).OnClickItem();
        Assert.True(LoadingBlockUtility.IsLoading());
        // Closing the panel does not stop the download, so the next tap does not wait on it for ever.
        ThumbnailUI.Instance.OnClickClose();
        EngineHost.Run(0.5f);
        OpenFromBar(BottomIcon_Type.Decoration_2D);
        Slot(404).OnClickItem();
        // The download has no fixed length, so time is stepped until the block drops. Then the
        // bundle exists and one sticker is placed.
        RunUntil(() => !LoadingBlockUtility.IsLoading());
        Assert.True(File.Exists(bundle));
        Assert.Single(DecorationUIListController.Instance.UIItemList);
    }

    [Fact]
    public void CanvasSettingsReachTheScalersPastACanvasWithoutOne()
    {
        GameRun.Start();
        // Canvas data is cleared before and after the test because it is shared by every canvas in
        // the run.
        CanvaseDataUtility.ClearCanvasData();
        var bare = new GameObject("Bare");
        bare.AddComponent<Canvas>();
        EffectsTests.Make<CanvasCamera>(bare, ("_cameraType", UICameraType.UICamera));
        var scaled = new GameObject("Scaled");
        scaled.AddComponent<Canvas>();
        var scaler = scaled.AddComponent<CanvasScaler>();
        EffectsTests.Make<CanvasCamera>(scaled, ("_cameraType", UICameraType.UICamera));
        // The bare canvas comes first and has no CanvasScaler, yet the setting must still reach
        // the scaled canvas, setting its match value to 0.7.
        CanvaseDataUtility.SetCanvasSetting(UICameraType.UICamera, 0.7f, CanvasScaler.ScreenMatchMode.Expand);
        Assert.Equal(0.7f, scaler.matchWidthOrHeight);
        CanvaseDataUtility.ClearCanvasData();
    }
}
