/*
 * Exercises the decoration room from end to end through its singleton controllers: placing 3D
 * objects, avatars, speech bubbles and stickers, dragging and deleting, selecting, scaling and
 * rotating, and saving, listing, loading, deleting and resetting rooms. Each test starts from
 * ToMain, then drives the controllers directly or calls the same click handlers the buttons use.
 * EngineHost.Run advances time so that coroutines, popups and message boxes settle before the
 * assertions. The helpers share state only through the singletons and OffLineDataManager, so Saved
 * is the live list the save code writes, and edits to it show up in the next OpenSavedRooms or
 * save. Confirm presses whatever MessageBox is open, so it must follow the call that opened one.
 */
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using AS;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using static GameRun;

public class RoomTests
{
    /// <summary>
    /// The Instance properties are read again on every use, so a test always reaches the controller
    /// of the scene that ToMain has just built.
    /// </summary>
    static DecorationObjectListController Objects => DecorationObjectListController.Instance;
    static DecorationUIListController UIItems => DecorationUIListController.Instance;

    /// <summary>
    /// AddObjectItem appends to ObjectItemList, so the newest entry is the last one; the helper
    /// returns that entry's object controller.
    /// </summary>
    static DecorationObjectItemController AddObject(int index)
    {
        Objects.AddObjectItem(index);
        return Objects.ObjectItemList[Objects.ObjectItemList.Count - 1].DecorationObject;
    }

    [Fact]
    public void AddObjectItemPlacesTheModelUnderItsTypeParent()
    {
        ToMain();
        var car = AddObject(301);
        var dog = AddObject(302);

        Assert.Equal(2, Objects.ObjectItemList.Count);
        Assert.True(car.gameObject.activeInHierarchy);
        // Each model is instantiated as the first child of the parent transform for its kind, so a
        // vehicle and a pet land under different parents.
        Assert.Equal("car_01(Clone)", Field<Transform>(car, "_vehicleObjectParentTransform").GetChild(0).name);
        Assert.Equal("dog_01(Clone)", Field<Transform>(dog, "_petObjectParentTransform").GetChild(0).name);
        Assert.Equal(new Vector2(300, 200), Field<RectTransform>(car, "_dragRectTransform").sizeDelta);
        // The later item gets the smaller ZValue. The selection test below treats a smaller ZValue
        // as nearer the front.
        Assert.True(Objects.ObjectItemList[1].ZValue < Objects.ObjectItemList[0].ZValue);
    }

    [Fact]
    public void SpeechBubbleKeepsItsTextAndRowStyle()
    {
        ToMain();
        // A speech bubble carries a position and its text; the sticker below takes the default
        // arguments.
        UIItems.AddUIItem(201, new Vector3(10, 20, 0), "Hello");
        UIItems.AddUIItem(401);

        Assert.Equal(2, UIItems.UIItemList.Count);
        var bubble = UIItems.UIItemList[0];
        Assert.Equal("Hello", bubble.SpeechBubbleText);
        Assert.Equal(new Vector3(10, 20, 0), bubble.Position);
        // The bubble's rect is 300x160. After DeleteItemAll the two stickers are both 100x100, so
        // the size follows the item type and not the order of adding.
        Assert.Equal(new Vector2(300, 160), ((RectTransform)bubble.transform).sizeDelta);
        Assert.Equal(201, bubble.ItemIndex);
        Assert.Equal(401, UIItems.UIItemList[1].ItemIndex);

        UIItems.DeleteItemAll();
        UIItems.AddUIItem(401);
        UIItems.AddUIItem(401);
        Assert.All(UIItems.UIItemList, sticker => Assert.Equal(new Vector2(100, 100), ((RectTransform)sticker.transform).sizeDelta));
    }

    [Fact]
    public void SetBGRecordsTheItemAndInitBGClearsIt()
    {
        ToMain();
        DecorationBGController.Instance.SetBG(101);
        Assert.Equal(101, DecorationBGController.Instance.BGItemIndex);

        DecorationBGController.Instance.InitBG();
        Assert.Equal(0, DecorationBGController.Instance.BGItemIndex);

        // Setting index 0 leaves the same value that InitBG produces, so 0 reads as no background.
        DecorationBGController.Instance.SetBG(0);
        Assert.Equal(0, DecorationBGController.Instance.BGItemIndex);
    }

    [Fact]
    public void DragMovesTheItemAndADropOnTheTrashDeletesIt()
    {
        ToMain();
        var car = AddObject(301);
        var drag = car.DragMoveObject;
        var trash = DecorationObjectDeleteUI.Instance;

        // Starting a drag shows the trash target, and ending it hides the target again.
        drag.OnBeginDrag(new PointerEventData(null) { position = new Vector2(0, 0) });
        Assert.True(trash.gameObject.activeSelf);
        drag.OnDrag(new PointerEventData(null) { position = new Vector2(50, 70) });
        // The item follows the pointer, so its position equals the last drag position, (50, 70).
        Assert.Equal(new Vector2(50, 70), (Vector2)drag.CurrentPosition);
        drag.OnEndDrag(null);
        Assert.False(trash.gameObject.activeSelf);
        // A drop away from the trash keeps the item in the list.
        Assert.Single(Objects.ObjectItemList);

        Vector3 trashPos = trash.InsideCheckObject.position;
        // The second drag starts at the item's own position and ends on the trash's
        // InsideCheckObject. That drop removes the entry from the list and deactivates the
        // GameObject.
        drag.OnBeginDrag(new PointerEventData(null) { position = (Vector2)drag.transform.position });
        drag.OnDrag(new PointerEventData(null) { position = (Vector2)trashPos });
        drag.OnEndDrag(null);

        Assert.Empty(Objects.ObjectItemList);
        Assert.False(car.gameObject.activeSelf);
    }

    [Fact]
    public void ReleaseAfterThePoolDestroyedTheItemIsHarmless()
    {
        ToMain();
        var car = AddObject(301);
        // The GameObject is destroyed outside the controller, and one frame is run so Unity
        // finishes the destruction. DeleteItemAll must then cope with an entry whose object is
        // gone.
        Object.Destroy(car.gameObject);
        EngineHost.Run(0.1f);

        Objects.DeleteItemAll();
        AddObject(302);

        Assert.Single(Objects.ObjectItemList);
        // Assert.True relies on the implicit bool of a UnityEngine.Object, which is false for a
        // destroyed object. The new item must therefore be live and not the destroyed one.
        Assert.True(Objects.ObjectItemList[0].DecorationObject);
    }

    static List<DecorationInfoData> Saved => OffLineDataManager.Instance.DecorationInfo.DecorationInfoDataList;

    static void Confirm()
    {
        // Waits 0.3 s so the box is showing, confirms, then waits 0.5 s for the confirmed action
        // and the closing of the box.
        EngineHost.Run(0.3f);
        Object.FindObjectOfType<MessageBox>().ClickConfirmBtn();
        EngineHost.Run(0.5f);
    }

    static string MessageText()
    {
        return Field<Text>(Object.FindObjectOfType<MessageBox>(), "_notifyText").text;
    }

    // The interstitial pacing row of the player's test group (the bundle table's columns).
    static void SetAdRow(int increase, int view)
    {
        // Only the current test group gets a row. The first argument fills SaveIncreaseCount,
        // which the load test shows is the step added per load, and the second fills the
        // ViewADCount threshold. The property is static, so every reader of INTERSTITIAL_AD_INFO
        // sees this table.
        var rows = CSVUtility.DeserializeDictionary<int, IntersstitialAdCSVData>(
            "ABTestType,SaveIncreaseCount,CaptureIncreaseCount,ViewADCount,IsSave\n" + OffLineDataManager.Instance.UserInfo.TestType + "," + increase + ",1," + view + ",TRUE\n");
        typeof(CSVDataManager).GetProperty("INTERSTITIAL_AD_INFO").SetValue(null, rows);
    }

    // The slots of the saved-rooms list, in order; the first is the save slot.
    static List<DecorationThumbnailItemUI> OpenSavedRooms()
    {
        // LoadData rebuilds the rows, and rows of three can hold cells with an inactive _uiGroup.
        // Only slots whose group is active are collected, so the count equals the number of
        // visible slots.
        DecorationThumbnailScrollController.Instance.LoadData();
        var slots = new List<DecorationThumbnailItemUI>();
        foreach (var row in Object.FindObjectsOfType<DecorationThumbnailScrollItem>())
        {
            foreach (var slot in Field<DecorationThumbnailItemUI[]>(row, "_itemUIList"))
            {
                if (Field<GameObject>(slot, "_uiGroup").activeSelf)
                    slots.Add(slot);
            }
        }
        return slots;
    }

    static void SaveRoom()
    {
        // Slot 0 is always the save slot, so this saves the current room.
        OpenSavedRooms()[0].OnClickSave();
        EngineHost.Run(0.1f);
    }

    static void MakeRoom()
    {
        DecorationBGController.Instance.SetBG(101);
        // ZValue -3 is passed separately from the position (5, 6, 0). The round-trip test shows
        // the saved position as (5, 6, -3).
        Objects.AddObjectItem(302, new Vector3(5, 6, 0), Quaternion.Euler(0, 90, 0), new Vector3(2, 2, 2), -3f);
        UIItems.AddUIItem(201, new Vector3(7, 8, 0), "Hi");
        UIItems.AddUIItem(401, new Vector3(9, 10, 0));
    }

    [Fact]
    public void SavedRoomsListTheSaveSlotThenEachRoomInRowsOfThree()
    {
        ToMain();
        var slots = OpenSavedRooms();
        // With nothing saved, only the save slot shows, in its plus state.
        Assert.Single(slots);
        Assert.True(Field<GameObject>(slots[0], "_plusGroup").activeSelf);

        for (int i = 1; i <= 4; i++)
            Saved.Insert(0, new DecorationInfoData { Index = i });
        slots = OpenSavedRooms();

        Assert.Equal(5, slots.Count);
        // The save slot plus four rooms is five slots, which fills two rows of three.
        Assert.Equal(2, Object.FindObjectsOfType<DecorationThumbnailScrollItem>().Length);
        // The save slot shows the ad icon once three rooms already exist, the point at which the
        // fourth save asks for a reward.
        Assert.True(Field<Image>(slots[0], "_adIcon").enabled);
        Assert.True(Field<GameObject>(slots[1], "_thumbnailGroup").activeSelf);
        // slots[1] is the first room slot, and it shows room 4, the front of Saved.
        Assert.Equal(4, Field<DecorationThumbnailScrollInfo>(slots[1], "_currentInfo").DecorationDataIndex);
    }

    [Fact]
    public void SaveStoresTheRoomAndItsScreenshotAndRoundTrips()
    {
        string folder = ToMain();
        MakeRoom();
        SaveRoom();

        Assert.True(File.Exists(folder + "/Data/DecorationInfo.data"));
        Assert.True(File.Exists(folder + "/ScreenShot/Decoration_1.png"));
        // Reloading from disk proves the data file holds the room, not just the list in memory.
        OffLineDataManager.Instance.LoadDecorationInfoData();
        var room = Assert.Single(Saved);
        Assert.Equal(1, room.Index);
        Assert.Equal(101, room.BGItemIndex);
        Assert.NotNull(room.Thumbnail);
        var item = Assert.Single(room.DecorationObjectList);
        // The tuple compares index, position, scale and ZValue in one step. The rotation is
        // checked apart, on the y euler angle with a tolerance of 3 decimal places.
        Assert.Equal((302, new Vector3(5, 6, -3), new Vector3(2, 2, 2), -3f), (item.ItemIndex, item.Position, item.Scale, item.ZValue));
        Assert.Equal(90f, item.Rotation.eulerAngles.y, 3);
        var bubble = Assert.Single(room.DecorationUISpeechBubbleList);
        Assert.Equal((201, "Hi"), (bubble.ItemIndex, bubble.DescriptionText));
        Assert.Equal(401, Assert.Single(room.DecorationUIList).ItemIndex);

        SaveRoom();
        // The next save takes index 2 and goes in front of room 1.
        Assert.Equal(new[] { 2, 1 }, Saved.ConvertAll(d => d.Index));
    }

    [Fact]
    public void FourthSaveNeedsARewardAndTheEleventhIsRefused()
    {
        ToMain();
        for (int i = 0; i < 4; i++)
            SaveRoom();
        // The first three saves complete at once. The fourth waits on a confirm box and is stored
        // only after Confirm.
        Assert.Equal(3, Saved.Count);
        Confirm();
        Assert.Equal(4, Saved.Count);

        for (int i = 5; i <= 10; i++)
            Saved.Insert(0, new DecorationInfoData { Index = i });
        SaveRoom();
        EngineHost.Run(0.3f);
        Assert.Equal(10, Saved.Count);
        Assert.Contains(LanguageUtility.GetDescription("NOT_EMPTY_DECORATION_DATA_SAVE_SLOT"), MessageText());
    }

    [Fact]
    public void FailedCaptureStoresNothing()
    {
        string folder = ToMain();
        // A directory at the screenshot's file path makes the capture write fail. The room must
        // then not be saved, no data file may be written, and a message box must be shown.
        Directory.CreateDirectory(folder + "/ScreenShot/Decoration_1.png");
        SaveRoom();
        EngineHost.Run(0.3f);

        Assert.Empty(Saved);
        Assert.False(File.Exists(folder + "/Data/DecorationInfo.data"));
        Assert.True(Object.FindObjectOfType<MessageBox>().gameObject.activeInHierarchy);
    }

    [Fact]
    public void LoadRebuildsTheRoomAndEveryThirdLoadShowsAnInterstitial()
    {
        ToMain();
        MakeRoom();
        SaveRoom();
        DecorationBGController.Instance.InitBG();
        Objects.DeleteItemAll();
        UIItems.DeleteItemAll();
        // With a step of 1 and a threshold of 3, AdCount goes 1, 2 and then reaches 3 on the third
        // load, which shows the interstitial and resets the count to 0. That gives the (i + 1) % 3
        // sequence asserted below.
        SetAdRow(1, 3);

        for (int i = 0; i < 3; i++)
        {
            // The room is cleared first, so a rebuild after the loads can only come from the saved
            // data; slots[1] is the only saved room.
            OpenSavedRooms()[1].OnClickThumbnailI();
            Confirm();
            // AdCount is reread from disk so that the assertion checks the persisted value.
            OffLineDataManager.Instance.LoadUserInfoData();
            Assert.Equal((i + 1) % 3, OffLineDataManager.Instance.UserInfo.AdCount);
        }

        Assert.Equal(101, DecorationBGController.Instance.BGItemIndex);
        var item = Assert.Single(Objects.ObjectItemList);
        Assert.Equal(new Vector3(5, 6, -3), item.Position);
        Assert.Equal(new Vector3(2, 2, 2), item.Scale);
        Assert.Equal(2, UIItems.UIItemList.Count);
        Assert.Equal("Hi", UIItems.UIItemList[0].SpeechBubbleText);
    }

    [Fact]
    public void AFailingInterstitialLoadsNothingAndClosesThePanel()
    {
        ToMain();
        MakeRoom();
        SaveRoom();
        Objects.DeleteItemAll();
        SetAdRow(3, 3);
        // Clearing Appodeal's private _initialized flag makes the interstitial fail. The flag is
        // static, so the finally block sets it back even if the load throws, and later tests are
        // not affected.
        var appodeal = typeof(AppodealAds.Unity.Api.Appodeal).GetField("_initialized", BindingFlags.Static | BindingFlags.NonPublic);
        appodeal.SetValue(null, false);
        try
        {
            OpenSavedRooms()[1].OnClickThumbnailI();
            Confirm();
        }
        finally
        {
            appodeal.SetValue(null, true);
        }

        // A failed ad loads nothing and closes the thumbnail panel.
        Assert.Empty(Objects.ObjectItemList);
        Assert.False(ThumbnailUI.Instance.IsOpen);
    }

    [Fact]
    public void AdSkipLoadsWithoutCountingAds()
    {
        ToMain();
        MakeRoom();
        SaveRoom();
        Objects.DeleteItemAll();
        SetAdRow(3, 3);
        // Package 1 is the one that owning noads_pack records in ShareTests. Owning it loads the
        // room without adding to AdCount.
        OffLineDataManager.Instance.PurchaseInfo.AddPackageItem(1);

        OpenSavedRooms()[1].OnClickThumbnailI();
        Confirm();

        Assert.Single(Objects.ObjectItemList);
        Assert.Equal(0, OffLineDataManager.Instance.UserInfo.AdCount);
    }

    [Fact]
    public void DeleteRemovesTheSavedRoomAndItsScreenshot()
    {
        string folder = ToMain();
        SaveRoom();
        SaveRoom();

        // After two saves the slots are the save slot, room 2 and room 1, so index 2 deletes room
        // 1 along with Decoration_1.png.
        OpenSavedRooms()[2].OnClickDelete();
        Confirm();

        Assert.Equal(new[] { 2 }, Saved.ConvertAll(d => d.Index));
        Assert.False(File.Exists(folder + "/ScreenShot/Decoration_1.png"));
        Assert.Equal(2, OpenSavedRooms().Count);
    }

    [Fact]
    public void NextDecorationIndexIsTheSmallestUnused()
    {
        ToMain();
        Saved.Add(new DecorationInfoData { Index = 2 });
        Saved.Add(new DecorationInfoData { Index = 3 });
        // Indexes 2 and 3 are taken, so the lowest free index, 1, is returned even though larger
        // ones exist.
        Assert.Equal(1, OffLineDataManager.Instance.DecorationInfo.GetNextDecorationIndex());
    }

    /// <summary>
    /// The female part indexes used by the avatar tests, in the order they are expected back.
    /// </summary>
    static readonly List<int> FemaleParts = new List<int> { 101, 201, 701, 501 };

    [Fact]
    public void AddAvatarPlacesItWithItsPartsAndDragOn()
    {
        ToMain();
        int count = Objects.ObjectItemList.Count;
        // The ZValue -4 becomes the z of the position, so the avatar ends at (1, 2, -4).
        Objects.AddAvatar(Gender.Female, FemaleParts, new Vector3(1, 2, 0), Quaternion.Euler(0, 30, 0), new Vector3(1.5f, 1.5f, 1.5f), -4f, 1);

        Assert.Equal(count + 1, Objects.ObjectItemList.Count);
        var avatar = Objects.ObjectItemList[count].AvatarObject;
        Assert.True(avatar.gameObject.activeInHierarchy);
        Assert.Equal(FemaleParts, avatar.CurrentPartsIndexList);
        Assert.True(avatar.DragMoveObject.enabled);
        Assert.Equal(new Vector3(1, 2, -4), avatar.CurrentPosition);
        Assert.Equal(1.5f, avatar.CurrentScale.x);
    }

    [Fact]
    public void SelectBringsTheItemToTheFrontAndTheButtonsScaleAndRotateIt()
    {
        ToMain();
        var car = AddObject(301);
        AddObject(302);
        // Selecting the car, the older item, gives it a ZValue smaller than every other item's,
        // and copies that value to its local z.
        car.OnClickObject();

        var ui = Object.FindObjectOfType<DecorationObjectScaleRotateUI>();
        Assert.NotNull(ui);
        float z = Objects.ObjectItemList.Find(info => info.DecorationObject == car).ZValue;
        Assert.All(Objects.ObjectItemList, info => Assert.True(info.DecorationObject == car || info.ZValue > z));
        Assert.Equal(z, car.transform.localPosition.z);

        // From scale 1, one plus press gives 1.15, and one right press turns the y angle to 36°.
        ui.OnClickPlusBtn();
        Assert.Equal(1.15f, car.CurrentScale.x, 4);
        ui.OnClickRightBtn();
        Assert.Equal(36f, car.CurrentRotate.eulerAngles.y, 3);

        // Leaving through the top button removes the scale and rotate UI.
        MainIconUI.Instance.OnClickTopBtn();
        Assert.Null(Object.FindObjectOfType<DecorationObjectScaleRotateUI>());
    }

    [Fact]
    public void ATurnBelowZeroReopensAtTheSameRotation()
    {
        ToMain();
        var ui = Field<DecorationObjectScaleRotateUI>(Objects, "_scaleRotateUI");
        // The rotation range is widened to -180..180 so that a negative angle fits. A y angle of
        // -90 sits at (-90 + 180) / 360 = 0.25 on the slider.
        Scenes.Set(ui, "_minRotate", new Vector3(0, -180, 0));
        Scenes.Set(ui, "_maxRotate", new Vector3(0, 180, 0));
        Objects.AddObjectItem(302, Vector3.zero, Quaternion.Euler(0, -90, 0), Vector3.one, -1f);
        var dog = Objects.ObjectItemList[Objects.ObjectItemList.Count - 1].DecorationObject;

        dog.OnClickObject();

        Assert.Equal(0.25f, Field<Slider>(ui, "_rotateSlider").value, 4);
        // Unity reports euler angles in 0..360, so the same -90° turn reads back as 270°.
        Assert.Equal(270f, dog.CurrentRotate.eulerAngles.y, 3);
    }

    [Fact]
    public void ResetEmptiesTheRoomAfterItsConfirm()
    {
        ToMain();
        MakeRoom();
        Objects.AddAvatar(Gender.Male, true, null, 0);

        // Cancel must log only main_reset_X and leave the room as it was. The Confirm path below
        // empties objects, UI items and the background.
        string cancelled = ShareTests.Output(() =>
        {
            MainIconUI.Instance.OnClickInitDecorationBtn();
            EngineHost.Run(0.5f);
            Object.FindObjectOfType<MessageBox>().ClickCancelBtn();
        });
        Assert.DoesNotContain("main_reset_O", cancelled);
        Assert.Contains("main_reset_X", cancelled);
        Assert.NotEmpty(Objects.ObjectItemList);

        MainIconUI.Instance.OnClickInitDecorationBtn();
        Confirm();

        Assert.Empty(Objects.ObjectItemList);
        Assert.Empty(UIItems.UIItemList);
        Assert.Equal(0, DecorationBGController.Instance.BGItemIndex);
    }

    [Fact]
    public void AddDecorationDataSortsTheRoomAndPutsItFirst()
    {
        ToMain();
        Objects.DeleteItemAll();
        MakeRoom();
        Objects.AddAvatar(Gender.Female, FemaleParts, Vector3.zero, Quaternion.identity, Vector3.one, -2f, 1);
        UIItems.AddUIItem(101);
        Saved.Add(new DecorationInfoData { Index = 1 });

        // The live lists hold objects, an avatar and UI items of several kinds. AddDecorationData
        // files each kind into its own list and inserts the room ahead of the existing Index 1
        // entry, so it is read from Saved[0].
        OffLineDataManager.Instance.DecorationInfo.AddDecorationData(7, 103, Objects.ObjectItemList, UIItems.UIItemList);

        var room = Saved[0];
        Assert.Equal((7, 103), (room.Index, room.BGItemIndex));
        var avatar = Assert.Single(room.DecorationCharacterList);
        Assert.Equal((Gender.Female, 1), (avatar.Gender, avatar.AnimationIndex));
        Assert.Equal(FemaleParts, avatar.PartsList);
        Assert.Equal(302, Assert.Single(room.DecorationObjectList).ItemIndex);
        Assert.Equal(401, Assert.Single(room.DecorationUIList).ItemIndex);
        Assert.Equal(201, Assert.Single(room.DecorationUISpeechBubbleList).ItemIndex);
    }

    [Fact]
    public void PresetReplacesTheRoomWithItsLists()
    {
        ToMain();
        MakeRoom();
        // The wait lets the preset panel build its slots. The slot for preset 1 is then found by
        // the Index of its _currentInfo.
        ThumbnailUI.Instance.SetThumbnailUI(ThumbnailType.Preset);
        EngineHost.Run(0.5f);
        var slot = System.Array.Find(Object.FindObjectsOfType<ThumbnailScrollUI>(), ui => Field<ThumbnailScrollInfo>(ui, "_currentInfo")?.Index == 1);

        slot.OnClickItem();
        Confirm();
        // A two-second wait lets the preset load finish. The preset replaces the room made
        // earlier, so the counts below hold only its own contents.
        EngineHost.Run(2f);

        Assert.Equal(101, DecorationBGController.Instance.BGItemIndex);
        Assert.Equal(2, Objects.ObjectItemList.FindAll(info => info.AvatarObject).Count);
        Assert.Equal(302, Objects.ObjectItemList.Find(info => info.DecorationObject).Index);
        Assert.Equal(new[] { 201, 401 }, UIItems.UIItemList.ConvertAll(ui => ui.ItemIndex));
        Assert.Equal("Hello!", UIItems.UIItemList[0].SpeechBubbleText);

        // A preset whose asset is missing leaves the room empty.
        typeof(CSVDataManager).GetProperty("PRESET_ITEM_INFO").SetValue(null, CSVUtility.DeserializeDictionary<int, PresetItemCSVData>(
            "Index,IsView,ViewDateTime,NewEndDateTime,PurchaseType,ObjectFileName,ObjectFileFolder,ThumbnailFileName,ThumbnailFileFolder,IsDefaultResource\n" +
            "9,1,2018-01-01 00:00,2018-01-01 00:00,Free,missing,,missing,,TRUE\n"));
        ThumbnailUI.Instance.SetThumbnailUI(ThumbnailType.Preset);
        EngineHost.Run(0.5f);
        slot = System.Array.Find(Object.FindObjectsOfType<ThumbnailScrollUI>(), ui => Field<ThumbnailScrollInfo>(ui, "_currentInfo")?.Index == 9);
        slot.OnClickItem();
        Confirm();
        EngineHost.Run(2f);

        Assert.Equal(0, DecorationBGController.Instance.BGItemIndex);
        Assert.Empty(Objects.ObjectItemList);
        Assert.Empty(UIItems.UIItemList);
    }
}
