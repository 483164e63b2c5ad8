/*
 * Drives the game through its character screens by calling the same handlers a tap would reach.
 * Each case starts from ToMain, which returns the data folder. It advances frames with
 * EngineHost.Run or RunUntil, then checks state through the game's singletons and, through Field,
 * private members read by name. The cases rely on the first-run data ToMain leaves: a female with
 * index 1 and a male with index 2, held newest first. Slot positions from Slots() are taken as
 * list order, with the plus slot first.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using AS;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static GameRun;

public class CharacterTests
{
    static DecorationCharacterController Stage => DecorationCharacterController.Instance;
    static LocalCharacterInfoData Characters => OffLineDataManager.Instance.CharacterInfo;
    /// <summary>
    /// Null while the stage holds no avatar wrapper, so reading it before an editor opens does not
    /// throw.
    /// </summary>
    static AvatarController Avatar => Field<ObjectPoolWrapper<AvatarController>>(Stage, "_characterObject")?.Value;
    static string BoxText => Field<Text>(MessageBox.Instance, "_notifyText").text;
    /// <summary>
    /// Thumbnail file kept for each character, for example
    /// &lt;folder&gt;/ScreenShot/Character_3.png for index 3.
    /// </summary>
    static string CharacterImage(string folder, int index) => Path.Combine(folder, "ScreenShot", "Character_" + index + ".png");

    /// <summary>
    /// Names of the part objects under the avatar's parts parent, with the "(Clone)" suffix of
    /// instantiated copies removed and sorted, so checks do not depend on the order parts were
    /// added.
    /// </summary>
    static string[] PartNames(AvatarController avatar)
    {
        var parent = Field<Transform>(avatar, "_partsParentTransform");
        return Enumerable.Range(0, parent.childCount).Select(i => parent.GetChild(i).name.Replace("(Clone)", "")).OrderBy(n => n).ToArray();
    }

    /// <summary>
    /// The 0.3 seconds of frames give the list time to build its cells before Slots() reads them.
    /// </summary>
    static void OpenList()
    {
        ThumbnailUI.Instance.SetThumbnailUI(ThumbnailType.Character);
        EngineHost.Run(0.3f);
    }

    /// <summary>
    /// Callers index this array as the on-screen order: 0 is the plus slot, then characters newest
    /// first.
    /// </summary>
    static CharacterItemUI[] Slots() => Object.FindObjectsOfType<CharacterItemUI>();

    // The character list, then its plus slot: a new female in the editor.
    static void CreateCharacter()
    {
        OpenList();
        Slots()[0].OnClickCharacterPlusBtn();
        EngineHost.Run(0.2f);
    }

    [Fact]
    public void FirstRunCreatesTheFemaleThenTheMaleWithThumbnails()
    {
        string folder = ToMain();

        // Every insert goes to the front, so the female made first (1) ends up behind the male
        // made after it (2).
        Assert.Equal(new[] { 2, 1 }, Characters.CharacterList.Select(c => c.CharacterIndex));
        Assert.Equal(new[] { Gender.Male, Gender.Female }, Characters.CharacterList.Select(c => c.Gender));
        Assert.Equal(new[] { 102, 202, 302, 402, 502 }, Characters.CharacterList[0].PartsList);
        Assert.True(File.Exists(CharacterImage(folder, 1)) && File.Exists(CharacterImage(folder, 2)));
        Assert.NotNull(Characters.CharacterList[1].Thumbnail);
        Assert.True(OptionDataManager.Instance.DefaultCharacterCreate);
        Assert.False(Stage.IsSetCharacter);

        // The stored list survives a reload through the save file.
        OffLineDataManager.Instance.LoadCharacterInfoData();
        Assert.Equal(new[] { 2, 1 }, Characters.CharacterList.Select(c => c.CharacterIndex));
        Assert.Equal(new[] { 101, 201, 301, 401, 501 }, Characters.CharacterList[1].PartsList);
    }

    [Fact]
    public void AvatarPoolGrowsAndHandsBackReleasedAvatarsBare()
    {
        ToMain();
        // Three requests from an empty female pool must create three separate avatars. Each is
        // parented under the manager's avatar parent and starts inactive.
        var taken = Enumerable.Range(0, 3).Select(_ => AvatarManager.Instance.GetAvatar(Gender.Female)).ToList();
        var parent = Field<Transform>(AvatarManager.Instance, "_avatarParentTransform");

        Assert.Equal(3, taken.Select(w => w.Value).Distinct().Count());
        Assert.All(taken, w => Assert.Equal(parent, w.Value.transform.parent));
        Assert.All(taken, w => Assert.False(w.Value.gameObject.activeSelf));
        Assert.Null(AvatarManager.Instance.GetAvatar(Gender.None));

        var first = taken[0].Value;
        first.SetDefaultPartsAll();
        // Releasing the same wrapper twice must add the avatar to the pool only once. If it were
        // pooled twice, both later gets would return the same avatar and the NotSame check would
        // fail.
        taken[0].Release();
        taken[0].Release();
        Assert.Empty(PartNames(first));
        // The first get after the release returns the pooled avatar, stripped of parts. The next
        // get finds the pool empty and creates a new one.
        Assert.Same(first, AvatarManager.Instance.GetAvatar(Gender.Female).Value);
        Assert.NotSame(first, AvatarManager.Instance.GetAvatar(Gender.Female).Value);
    }

    [Fact]
    public void CharacterListShowsThePlusSlotThenCharactersInRowsOfThree()
    {
        ToMain();
        OpenList();
        var rows = Field<List<List<CharacterScrollInfo>>>(CharacterScrollController.Instance, "_tableData");
        // With two characters plus the plus slot, the three cells fill exactly one row.
        Assert.Equal(new[] { CharacterScrollType.Plus, CharacterScrollType.Character, CharacterScrollType.Character }, rows.Single().Select(s => s.ScrollType));

        Characters.InsertCharacter(3, Gender.Female, new List<int>(), 0);
        Characters.InsertCharacter(4, Gender.Male, new List<int>(), 0);
        CharacterScrollController.Instance.LoadData();
        // Five cells (plus and characters 4, 3, 2, 1) split into rows of three and two. -1 stands
        // in for the plus cell in the flattened order.
        Assert.Equal(new[] { 3, 2 }, rows.Select(r => r.Count));
        Assert.Equal(new[] { -1, 4, 3, 2, 1 }, rows.SelectMany(r => r).Select(s => s.ScrollType == CharacterScrollType.Plus ? -1 : s.CharacterIndex));
        Assert.NotNull(Characters.GetCharacterInfo(2).Thumbnail);
        // Slot 3 in that order (-1, 4, 3, 2) is character 2, so its image shows that character's
        // thumbnail.
        Assert.Same(Characters.GetCharacterInfo(2).Thumbnail, Field<Image>(Slots()[3], "_characterImage").sprite);
    }

    [Fact]
    public void PlusSlotOpensANewFemaleInDefaultsUntilTenCharacters()
    {
        ToMain();
        CreateCharacter();

        Assert.True(Stage.IsSetCharacter);
        // 3 is the first index not used by the two first-run characters.
        Assert.Equal(3, Field<int>(Stage, "_currentCharacterIndex"));
        Assert.Equal(Gender.Female, Avatar.CurrentGender);
        Assert.Equal(new[] { 101, 201, 301, 401, 501 }, Avatar.CurrentPartsIndexList);
        Assert.True(Avatar.gameObject.activeInHierarchy);
        Assert.Equal(Field<RectTransform>(Stage, "_characterObjectParent"), Avatar.transform.parent);
        // Opening the editor switches the thumbnail panel from the character list to the parts
        // list.
        Assert.Equal(ThumbnailType.Parts, ThumbnailUI.Instance.CurrentThumbnailType);

        Stage.SetEnable(false);
        // Indices 3 through 10 add eight males to the two first-run characters, which reaches ten.
        // The next plus tap is then refused with a message box, and no editor opens.
        for (int i = 3; i <= 10; i++)
        {
            Characters.InsertCharacter(i, Gender.Male, new List<int>(), 0);
        }
        CreateCharacter();
        Assert.False(Stage.IsSetCharacter);
        Assert.Equal(LanguageUtility.GetDescription("EXCEED_CHARACTER_COUNT"), BoxText);
    }

    [Fact]
    public void EditOpensTheStoredPartsAndMotion()
    {
        ToMain();
        Characters.InsertCharacter(3, Gender.Female, new List<int> { 105, 701 }, 3);
        OpenList();

        // Slot 1 is the newest character, the index 3 just inserted, so the editor loads its
        // stored parts 105 and 701 and motion 3.
        Slots()[1].OnClickChangeCharacterBtn();
        EngineHost.Run(0.1f);

        Assert.Equal(3, Field<int>(Stage, "_currentCharacterIndex"));
        Assert.Equal(new[] { 105, 701 }, Avatar.CurrentPartsIndexList);
        Assert.Equal(3, Avatar.AnimationIndex);
        Assert.Equal("animation_dance_01", Field<Animation>(Avatar, "_animation").clip.name);
        // Dragging is off while an avatar is on the edit stage. Placed avatars have it on, as
        // checked when a saved character is placed.
        Assert.False(Avatar.DragMoveObject.enabled);
    }

    [Fact]
    public void DressingReplacesOverlappingSlotsAndRestoresDefaults()
    {
        ToMain();
        CreateCharacter();

        // The set (701) takes the place of the default top 301 and bottom 401. Face, hair and
        // shoes stay.
        Stage.EquipParts(701);
        Assert.Equal(new[] { 101, 201, 501, 701 }, Avatar.CurrentPartsIndexList);
        Assert.Equal(new[] { "f_face_01", "f_hair_01", "f_set_01", "f_shoes_01" }, PartNames(Avatar));

        // A top over the set takes the set off and gives the bottom its default back.
        Stage.EquipParts(301);
        // The top is appended last, after the restored default bottom 401, and the set is gone.
        Assert.Equal(new[] { 101, 201, 501, 401, 301 }, Avatar.CurrentPartsIndexList);

        Stage.EquipParts(105);
        // 105 replaces hair 101. Removing it puts the default hair back at the end of the list,
        // not in its old place.
        Stage.RemoveParts(105);
        Assert.Equal(new[] { 201, 501, 401, 301, 101 }, Avatar.CurrentPartsIndexList);

        // The none cell of the Set tab takes the set off; unknown rows change nothing.
        Stage.EquipParts(701);
        Stage.SetDefaultParts(Parts.Set);
        Stage.EquipParts(999);
        // The sorted names show the five defaults again: the set is off, and 999 left nothing
        // behind.
        Assert.Equal(new[] { "f_bottom_01", "f_face_01", "f_hair_01", "f_shoes_01", "f_top_01" }, PartNames(Avatar));
    }

    [Fact]
    public void PartsBindTheAvatarBonesByName()
    {
        ToMain();
        // The loaded prefab is changed before the editor opens, so the copy made by
        // EquipParts(105) carries these bone names.
        var prefab = Resources.Load<GameObject>("Prefabs/Parts/f_hair_03").GetComponent<PartsController>();
        prefab.BoneNameList = new List<string> { "Bip001 Spine", "Bip001 Tail" };
        prefab.RootBoneName = "Bip001";
        CreateCharacter();

        Stage.EquipParts(105);
        var part = Avatar.CurrentEquipPartsList.Last().PartsController;
        Assert.Equal(Field<Transform>(Avatar, "_partsParentTransform"), part.transform.parent);
        Assert.Equal("Bip001 Spine", part.SkinnedMeshRenderer.bones[0].name);
        // The avatar has no bone named "Bip001 Tail", so that slot of the bones array stays null
        // instead of failing the bind.
        Assert.Null(part.SkinnedMeshRenderer.bones[1]);
        Assert.Equal("Bip001", part.SkinnedMeshRenderer.rootBone.name);
        Assert.True(part.SkinnedMeshRenderer.updateWhenOffscreen);
    }

    [Fact]
    public void SetDefaultPartsRefillsOnlyTheAskedSlots()
    {
        ToMain();
        var avatar = AvatarManager.Instance.GetAvatar(Gender.Male).Value;
        // A pooled avatar starts bare, so the parts list below holds only what is equipped here.
        var defaults = Field<List<DefaultPartsInfo>>(avatar, "_defaultPartsInfoList");
        // A default hair that also covers the accessory slot.
        defaults[0].Parts = Parts.Hair | Parts.Accessory;

        avatar.EquipParts(601);
        avatar.SetDefaultParts(Parts.Hair);
        // Only the hair default 102 is added. Accessory 601 stays even though that default also
        // covers the accessory slot.
        Assert.Equal(new[] { 601, 102 }, avatar.CurrentPartsIndexList);
    }

    [Fact]
    public void PartTabsSwitchTheListToThatSlotOrTheMotions()
    {
        ToMain();
        CreateCharacter();
        var rows = Field<List<List<ThumbnailScrollInfo>>>(ThumbnailScrollController.Instance, "_tableData");
        var tabs = Object.FindObjectsOfType<PartsTypeListScrollItem>();

        tabs.First(t => t._info.PartsType == Parts.Top).OnClickIcon();
        var indices = rows.SelectMany(r => r).Select(i => i.Index).ToList();
        // A -100 entry leads the Top list, ahead of the top rows that follow it.
        Assert.Equal(-100, indices[0]);
        Assert.Contains(301, indices);
        Assert.All(indices.Skip(1), i => Assert.Equal(Parts.Top, PartsUtility.GetPartsInfo(i).Parts));
        // The tab now shown is disabled; the other tabs stay clickable.
        Assert.False(Field<Button>(tabs.First(t => t._info.PartsType == Parts.Top), "_button").interactable);
        Assert.True(Field<Button>(tabs.First(t => t._info.PartsType == Parts.Hair), "_button").interactable);

        tabs.First(t => t._info.PartsType == Parts.Set).OnClickIcon();
        Assert.Contains(701, rows.SelectMany(r => r).Select(i => i.Index));

        tabs.First(t => t._info.IsMotion).OnClickIcon();
        // After the motion tab, the list cells carry ThumbnailType.Motion instead of part rows.
        Assert.Equal(ThumbnailType.Motion, rows[0][1].Type);
    }

    [Fact]
    public void MotionPlaysItsClipAndUnknownOrResetPlaysIdle()
    {
        ToMain();
        CreateCharacter();
        var animation = Field<Animation>(Avatar, "_animation");

        Stage.ChangeMotion(3);
        Assert.Equal(3, Stage.GetCurrentMotionIndex());
        Assert.Equal("animation_dance_01", animation.clip.name);
        Assert.NotNull(animation.GetClip("animation_dance_01"));

        Stage.ChangeMotion(42);
        // An unknown motion index is still stored as the current one, but the idle clip plays.
        Assert.Equal(42, Stage.GetCurrentMotionIndex());
        Assert.Equal("animation_idle", animation.clip.name);
    }

    [Fact]
    public void ABundledMotionIsDownloadedWhenTappedThenPlaysFromTheBundle()
    {
        string folder = ToMain();
        CreateCharacter();
        Object.FindObjectsOfType<PartsTypeListScrollItem>().First(t => t._info.IsMotion).OnClickIcon();
        // Motion 7 is the cell whose clip lives in a bundle. Its file must not exist before the
        // tap, so the tap is what fetches it.
        var cell = Object.FindObjectsOfType<ThumbnailScrollUI>().First(s => Field<ThumbnailScrollInfo>(s, "_currentInfo")?.Index == 7);
        Assert.False(File.Exists(Path.Combine(folder, "Bundle", "avataranimation", "motion01")));

        cell.OnClickItem();
        // The download runs over several frames, so the test steps frames until the motion switch
        // lands.
        RunUntil(() => Stage.GetCurrentMotionIndex() == 7);
        var animation = Field<Animation>(Avatar, "_animation");
        Assert.Equal(7, Stage.GetCurrentMotionIndex());
        Assert.True(File.Exists(Path.Combine(folder, "Bundle", "avataranimation", "motion01")));
        Assert.Equal("animation_jump_01", animation.clip.name);
        var clip = animation.clip;

        Stage.ChangeMotion(0);
        Stage.ChangeMotion(7);
        // Switching back to 7 reuses the clip already loaded, with no second load from the bundle.
        Assert.Same(clip, animation.clip);
    }

    [Fact]
    public void RotateButtonsTurnThePreviewWithinTheRange()
    {
        ToMain();
        CreateCharacter();
        var rotate = Object.FindObjectOfType<DecorationCharacterRotateUI>();
        var slider = Field<Slider>(rotate, "_rotateSlider");
        // The slider sits at 0.5 for 0°. Its value follows 0.5 + angle / 360, so one 36° step
        // moves it by 0.1.
        Assert.Equal(0.5f, slider.value, 3);

        rotate.OnClickRightBtn();
        Assert.Equal(36f, Avatar.CurrentRotate.eulerAngles.y, 2);
        rotate.OnPressLeftBtn();
        rotate.OnClickLeftBtn();
        // Press and click on the left together take it from 36° to 324°, which is two 36° steps
        // back.
        Assert.Equal(324f, Avatar.CurrentRotate.eulerAngles.y, 2);

        // An avatar turned to 324° (-36°) opens at that angle, not at +180°.
        rotate.SetCharacterRotateUI(true, Avatar);
        // 324° is read as -36°, giving 0.5 - 0.1 = 0.4. The avatar keeps that angle.
        Assert.Equal(0.4f, slider.value, 3);
        Assert.Equal(324f, Avatar.CurrentRotate.eulerAngles.y, 2);
    }

    [Fact]
    public void GenderChangeTakesTheOtherPoolInDefaultsForTheSameSlot()
    {
        ToMain();
        CreateCharacter();
        var female = Avatar;
        Stage.EquipParts(701);

        MainIconUI.Instance.OnClickChangeGenderBtn();
        Assert.Equal(Gender.Male, Avatar.CurrentGender);
        // The male comes from the male pool in defaults, and the set worn by the female is not
        // carried over. The stage keeps index 3.
        Assert.Equal(new[] { 102, 202, 302, 402, 502 }, Avatar.CurrentPartsIndexList);
        Assert.Equal(3, Field<int>(Stage, "_currentCharacterIndex"));
        Assert.False(female.gameObject.activeSelf);
        // The parts list follows the new gender, so it offers male parts.
        Assert.Equal(Gender.Male, ThumbnailScrollController.Instance.CurrentGender);

        MainIconUI.Instance.OnClickChangeGenderBtn();
        Assert.Equal(Gender.Female, Avatar.CurrentGender);
    }

    [Fact]
    public void ResetPutsBackDefaultsIdleAndFrontRotation()
    {
        ToMain();
        CreateCharacter();
        Stage.EquipParts(701);
        Stage.ChangeMotion(3);
        var rotate = Object.FindObjectOfType<DecorationCharacterRotateUI>();
        rotate.OnClickRightBtn();

        MainIconUI.Instance.OnClickCharacterInitBtn();
        Assert.Equal(LanguageUtility.GetDescription("PARTS_CLEAR"), BoxText);
        MessageBox.Instance.ClickConfirmBtn();

        Assert.Equal(new[] { "f_bottom_01", "f_face_01", "f_hair_01", "f_shoes_01", "f_top_01" }, PartNames(Avatar));
        Assert.Equal(0, Avatar.AnimationIndex);
        // Reset sets the rotation to identity. The next right step lands on 36° rather than 72°,
        // so the slider was reset too.
        Assert.Equal(Quaternion.identity, Avatar.CurrentRotate);
        rotate.OnClickRightBtn();
        Assert.Equal(36f, Avatar.CurrentRotate.eulerAngles.y, 2);
    }

    /// <summary>
    /// Save asks for confirmation in a box. The one second of frames after confirming covers the
    /// capture and placing the avatar in the room.
    /// </summary>
    static void Save()
    {
        MainIconUI.Instance.OnClickCharacterSaveBtn();
        EngineHost.Run(0.3f);
        MessageBox.Instance.ClickConfirmBtn();
        EngineHost.Run(1f);
    }

    [Fact]
    public void SaveStoresTheCharacterAndShowsAnAdEveryThirdSave()
    {
        string folder = ToMain();
        var user = OffLineDataManager.Instance.UserInfo;
        // With TestType None, the interstitial row used has SaveIncreaseCount 1 and ViewADCount 3.
        // Each save adds 1, and the ad shows when the count reaches 3.
        user.TestType = ABTestType.None;
        Assert.Equal(0, user.AdCount);
        var row = IntersstitialAdUtility.GetInterstitialADInfo(user.TestType);
        Assert.Equal(1, row.SaveIncreaseCount);
        Assert.Equal(3, row.ViewADCount);

        CreateCharacter();
        Stage.EquipParts(701);
        Stage.ChangeMotion(3);
        Save();

        // The saved character goes to the front of CharacterList with the parts and motion set
        // before saving.
        var saved = Characters.CharacterList[0];
        Assert.Equal(3, saved.CharacterIndex);
        Assert.Equal(new[] { 101, 201, 501, 701 }, saved.PartsList);
        Assert.Equal(3, saved.MotionIndex);
        Assert.True(File.Exists(CharacterImage(folder, 3)));
        Assert.False(Stage.IsSetCharacter);
        Assert.False(ThumbnailUI.Instance.IsOpen);
        // The saved character is also placed in the room as a new object, using the same parts.
        var placed = DecorationObjectListController.Instance.ObjectItemList.Last().AvatarObject;
        Assert.Equal(new[] { 101, 201, 501, 701 }, placed.CurrentPartsIndexList);
        Assert.True(placed.gameObject.activeInHierarchy);
        Assert.Equal(1, user.AdCount);

        // Two more saves of the same character: the second of them reaches 3 and shows the ad.
        for (int i = 0; i < 2; i++)
        {
            OpenList();
            // Slot 1 is character 3 (newest first), so these saves edit it in place. The count
            // stays 3 entries: 1, 2 and 3.
            Slots()[1].OnClickChangeCharacterBtn();
            EngineHost.Run(0.1f);
            Save();
        }
        // AdCount went 1, 2, 3. Reaching 3 showed the ad and reset the count to 0.
        Assert.Equal(0, user.AdCount);
        Assert.Equal(3, Characters.CharacterList.Count);

        // With ad removal bought, saving no longer counts.
        OffLineDataManager.Instance.PurchaseInfo.AddPackageItem(1);
        CreateCharacter();
        Save();
        Assert.Equal(0, user.AdCount);
        // The new character takes index 4, the first one free, and goes to the front.
        Assert.Equal(4, Characters.CharacterList[0].CharacterIndex);
    }

    [Fact]
    public void FailedAdOrCaptureStoresNothing()
    {
        string folder = ToMain();
        OffLineDataManager.Instance.UserInfo.TestType = ABTestType.None;
        OffLineDataManager.Instance.UserInfo.AdCount = 2;
        // AdCount 2 plus this save reaches 3, so an ad is due. Clearing the ad API's private
        // static _initialized makes showing it fail.
        var adLoaded = typeof(AppodealAds.Unity.Api.Appodeal).GetField("_initialized", BindingFlags.Static | BindingFlags.NonPublic);
        adLoaded.SetValue(null, false);
        CreateCharacter();
        Save();
        adLoaded.SetValue(null, true);
        // Nothing was stored: only the two first-run characters remain, and the editor is closed.
        Assert.Equal(2, Characters.CharacterList.Count);
        Assert.False(Stage.IsSetCharacter);
        Assert.False(ThumbnailUI.Instance.IsOpen);
        MessageBox.Instance.ClickConfirmBtn();

        // A file where the picture folder should be makes the capture fail: a box, no entry.
        OffLineDataManager.Instance.UserInfo.AdCount = 0;
        // Replacing the ScreenShot folder with a file of the same name makes writing the thumbnail
        // fail.
        Directory.Delete(Path.Combine(folder, "ScreenShot"), true);
        File.WriteAllText(Path.Combine(folder, "ScreenShot"), "");
        CreateCharacter();
        Save();
        Assert.Equal(2, Characters.CharacterList.Count);
        // The box shows something other than the save message. No third entry is stored, and the
        // bottom icons come back.
        Assert.NotEqual(LanguageUtility.GetDescription("CHARACTER_MSG_SAVE"), BoxText);
        Assert.False(ThumbnailUI.Instance.IsOpen);
        Assert.True(BottomIconScrollController.Instance.IsOpen);
    }

    [Fact]
    public void CancelledEditGoesBackToTheListWithoutSaving()
    {
        ToMain();
        CreateCharacter();
        MainIconUI.Instance.OnClickCharacterBackBtn();
        Assert.Equal(LanguageUtility.GetDescription("CHARACTER_EDIT_CANCEL"), BoxText);
        MessageBox.Instance.ClickConfirmBtn();

        Assert.False(Stage.IsSetCharacter);
        // Cancelling returns to the character list panel, not the parts list, and nothing is
        // saved.
        Assert.Equal(ThumbnailType.Character, ThumbnailUI.Instance.CurrentThumbnailType);
        Assert.Equal(2, Characters.CharacterList.Count);
    }

    [Fact]
    public void DeleteRemovesTheEntryAndItsImage()
    {
        string folder = ToMain();
        OpenList();

        // Slot 1 is character 2, the newest one, so index 1 is what remains.
        Slots()[1].OnClickCharacterDeleteBtn();
        Assert.Equal(LanguageUtility.GetDescription("MAIN_CHARACTER_MSG_DELETE"), BoxText);
        MessageBox.Instance.ClickConfirmBtn();

        Assert.Equal(new[] { 1 }, Characters.CharacterList.Select(c => c.CharacterIndex));
        Assert.False(File.Exists(CharacterImage(folder, 2)));
        OffLineDataManager.Instance.LoadCharacterInfoData();
        // The reload reads the save file, so the deletion was written to it.
        Assert.Single(Characters.CharacterList);
    }

    [Fact]
    public void PlacingASavedCharacterAddsACopyToTheRoom()
    {
        ToMain();
        OpenList();

        // Slots 1 and 2 are the male (2) and the female (1), and each tap places a copy in the
        // room in that order.
        Slots()[1].OnClickCharacterBtn();
        Slots()[2].OnClickCharacterBtn();
        EngineHost.Run(0.1f);

        var avatars = DecorationObjectListController.Instance.ObjectItemList.Select(i => i.AvatarObject).ToList();
        Assert.Equal(new[] { Gender.Male, Gender.Female }, avatars.Select(a => a.CurrentGender));
        Assert.Equal(new[] { 101, 201, 301, 401, 501 }, avatars[1].CurrentPartsIndexList);
        Assert.All(avatars, a => Assert.True(a.gameObject.activeInHierarchy && a.DragMoveObject.enabled));
        // The character list stays open after placing, so more characters can be placed.
        Assert.True(CharacterScrollController.Instance.gameObject.activeSelf);
    }

    [Fact]
    public void CharacterIndicesFillTheFirstGapAndNewOnesGoFirst()
    {
        // A fresh LocalCharacterInfoData starts empty, so the first free index is 1.
        var data = new LocalCharacterInfoData();
        Assert.Equal(1, data.GetNextCharacterIndex());
        foreach (int index in new[] { 4, 2, 1 })
        {
            data.InsertCharacter(index, Gender.Female, new List<int> { index }, 0);
        }
        // With 1, 2 and 4 taken, the lowest gap is 3.
        Assert.Equal(3, data.GetNextCharacterIndex());
        Assert.Equal(new[] { 1, 2, 4 }, data.CharacterList.Select(c => c.CharacterIndex));

        var parts = new List<int> { 7, 8 };
        // Inserting an index that already exists replaces that entry in place rather than adding a
        // second one.
        data.InsertCharacter(2, Gender.Male, parts, 5);
        parts.Add(9);
        Assert.Equal(new[] { 1, 2, 4 }, data.CharacterList.Select(c => c.CharacterIndex));
        // The stored parts are a copy: adding 9 to the caller's list afterwards does not reach the
        // entry.
        Assert.Equal(new[] { 7, 8 }, data.GetCharacterInfo(2).PartsList);
        Assert.Equal(Gender.Male, data.GetCharacterInfo(2).Gender);
    }
}
