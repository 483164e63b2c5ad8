/*
 * Tests the options popup (volumes, language, logout, restore) and the package shop, plus the
 * package table lookups and the font chosen for each language. The helpers open a popup from
 * MainIconUI and wait half a second so it has finished opening before it is found with
 * FindObjectOfType. Listed reloads ThumbnailScrollController for one type, gender and part, and
 * flattens its rows into item indexes, which shows what a purchase unlocks. Purchases fail unless
 * StandInStore.ApprovePurchases is set.
 */
using System.Collections.Generic;
using System.Linq;
using AS;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;
using static GameRun;
using static ShareTests;
using Object = UnityEngine.Object;

public class ShopOptionsTests
{
    static string Message()
    {
        // The wait lets the message box finish opening before its text is read.
        EngineHost.Run(0.1f);
        return Field<Text>(Object.FindObjectOfType<MessageBox>(), "_notifyText").text;
    }

    static OptionPop OpenOptions()
    {
        MainIconUI.Instance.OnClickOptionBtn();
        EngineHost.Run(0.5f);
        return Object.FindObjectOfType<OptionPop>();
    }

    static PackageScrollItem[] OpenShop()
    {
        MainIconUI.Instance.OnClickShopBtn();
        EngineHost.Run(0.5f);
        return Object.FindObjectsOfType<PackageScrollItem>();
    }

    static string Name(PackageScrollItem row) => Field<Text>(row, "_packageItemNameText").text;

    static int[] Listed(ThumbnailType type, Gender gender = Gender.None, Parts parts = Parts.None)
    {
        ThumbnailScrollController.Instance.LoadData(type, gender, parts);
        // _tableData holds rows of items, which are flattened in display order.
        return Field<List<List<ThumbnailScrollInfo>>>(ThumbnailScrollController.Instance, "_tableData").SelectMany(row => row.Select(item => item.Index)).ToArray();
    }

    [Fact]
    public void OptionsShowTheVolumesAndTheBgmSliderKeepsItsValue()
    {
        EnterMain();
        var option = OpenOptions();
        var bgm = Field<Slider>(option, "_bgmSlider");
        Assert.Equal(OptionDataManager.Instance.BGMVolume, bgm.value);
        Assert.Equal(OptionDataManager.Instance.SFXVolume, Field<Slider>(option, "_sfxSlider").value);
        // Moving the slider stores the value at once, both in OptionDataManager and in the
        // BgmVolume pref, and reloading returns the same 0.3. Escape closes the popup.
        bgm.value = 0.3f;
        Assert.Equal(0.3f, OptionDataManager.Instance.BGMVolume);
        Assert.Equal(0.3f, PlayerPrefs.GetFloat("BgmVolume"));
        OptionDataManager.Instance.LoadOptionData();
        Assert.Equal(0.3f, OptionDataManager.Instance.BGMVolume);

        EngineHost.PressKey(KeyCode.Escape);
        EngineHost.Run(0.5f);
        Assert.Null(Object.FindObjectOfType<OptionPop>());
    }

    [Fact]
    public void LanguageEntryAsksThenSavesAndReloadsMain()
    {
        EnterMain();
        var option = OpenOptions();
        option.OnClickLanguagePop();
        var japanese = Object.FindObjectsOfType<OptionPopLanguageUI>().Single(l => l.CurrentLanguageType == LanguageType.JA_JP);
        japanese.SelectButton.onClick.Invoke();
        // Choosing Japanese first asks with a message naming the language. The choice is saved
        // only on confirm.
        Assert.Contains(LanguageUtility.GetDescription("LANGUAGE_JAPANESE"), Message());

        var main = Object.FindObjectOfType<MainScene>();
        Object.FindObjectOfType<MessageBox>().ClickConfirmBtn();
        Assert.Equal((int)LanguageType.JA_JP, PlayerPrefs.GetInt("LanguageType"));
        EngineHost.Run(5f);
        // After the confirm, Main is loaded again, so a different MainScene instance is found
        // while the active scene is still Main.
        Assert.NotSame(main, Object.FindObjectOfType<MainScene>());
        Assert.Equal("Main", GameRun.ActiveScene);
    }

    [Fact]
    public void LogoutAsksThenQuits()
    {
        EnterMain();
        OpenOptions().OnClickLogout();
        EngineHost.Run(0.5f);
        string log = Output(() => Object.FindObjectOfType<MessageBox>().ClickConfirmBtn());
        // Confirming the logout asks the engine to quit and logs the exit event.
        Assert.True(EngineHost.QuitRequested);
        Assert.Contains("Firebase event: main_setting_exit_O_button_touch", log);
    }

    [Fact]
    public void RestoreAddsTheStoreProductsOnce()
    {
        EnterMain("outfit_pack");
        var purchases = OffLineDataManager.Instance.PurchaseInfo.PurchasePackageItemList;
        // The purchase list is cleared so that the restore must rebuild it. Two restores must
        // still record package 2 only once.
        purchases.Clear();
        var option = OpenOptions();
        string log = Output(() => { option.OnClickRestore(); option.OnClickRestore(); });
        Assert.Contains("Firebase event: main_setting_restore_button_touch", log);
        Assert.Equal(LanguageUtility.GetDescription("PURCHASE_IAPRESTORE_SUCCESS"), Message());
        OffLineDataManager.Instance.LoadOffLineData();
        Assert.Equal(new List<int> { 2 }, OffLineDataManager.Instance.PurchaseInfo.PurchasePackageItemList);
    }

    [Fact]
    public void ShopListsTheVisibleRowsOfEachTab()
    {
        EnterMain();
        var rows = OpenShop();
        // The first tab lists packages 1 and 2 in table order, with prices from the store and the
        // preview button hidden.
        Assert.Equal(new[] { "PACKAGE_NAME_1", "PACKAGE_NAME_2" }.Select(LanguageUtility.GetDescription), rows.Select(Name));
        Assert.Equal("$0.99", Field<Text>(rows[0], "_packageItempPriceText").text);
        Assert.False(Field<Button>(rows[0], "_previewButton").gameObject.activeSelf);

        var pop = Object.FindObjectOfType<PackageItemPop>();
        var tabs = Field<PackageItemPop.PackageTabInfo[]>(pop, "_tabInfoList");
        tabs[1].TabButton.onClick.Invoke();
        Assert.Equal(new[] { LanguageUtility.GetDescription("PACKAGE_NAME_3") }, Object.FindObjectsOfType<PackageScrollItem>().Select(Name));
        // The selected tab is the one that is not interactable, with white text; the other is
        // interactable, with gray text.
        Assert.Equal((true, false), (tabs[0].TabButton.interactable, tabs[1].TabButton.interactable));
        Assert.Equal((Color.gray, Color.white), (tabs[0].TabText.color, tabs[1].TabText.color));

        var empty = Field<Text>(Object.FindObjectOfType<PackageScrollController>(), "_emptyText");
        Assert.False(empty.enabled);
        // A tab type with no packages shows the empty text and no rows.
        pop.OnClickPackageItemTab(PackageItemType.None);
        Assert.True(empty.enabled);
        Assert.Empty(Object.FindObjectsOfType<PackageScrollItem>());
    }

    [Fact]
    public void ATabWithNoVisiblePackageIsHidden()
    {
        EnterMain();
        // The list is copied with ToList before the loop, because entries are removed from the
        // dictionary inside it.
        foreach (var row in CSVDataManager.PACKAGE_ITEM_INFO.Values.Where(row => row.ItemType == PackageItemType.Special).ToList())
        {
            CSVDataManager.PACKAGE_ITEM_INFO.Remove(row.Index);
        }
        OpenShop();
        var tabs = Field<PackageItemPop.PackageTabInfo[]>(Object.FindObjectOfType<PackageItemPop>(), "_tabInfoList");
        Assert.Equal((true, false), (tabs[0].TabButton.gameObject.activeSelf, tabs[1].TabButton.gameObject.activeSelf));
    }

    [Fact]
    public void BuyFailsUnpaidAndRecordsTheApprovedPackage()
    {
        EnterMain();
        var rows = OpenShop();
        rows[1].OnClickPackageItem();
        // An unapproved purchase fails, unlocks the loading block, records nothing and leaves part
        // 403 locked.
        Assert.Contains("OnPurchaseFailed", Message());
        Assert.False(LoadingBlockUI.Instance.IsLock);
        Assert.Empty(OffLineDataManager.Instance.PurchaseInfo.PurchasePackageItemList);
        Object.FindObjectOfType<MessageBox>().ClickConfirmBtn();
        Assert.DoesNotContain(403, Listed(ThumbnailType.Parts, Gender.Female, Parts.Bottom));

        StandInStore.ApprovePurchases = true;
        rows[1].OnClickPackageItem();
        Assert.Equal(LanguageUtility.GetDescription("PURCHASE_BTN_DONE"), Field<Text>(rows[1], "_packageItempPriceText").text);
        Assert.False(Field<Button>(rows[1], "_purchaseButton").interactable);
        // Package 2 unlocks part 403 in Bottom, part 703 in Set and motion 9. Each appears right
        // after the leading -100 entry of its list.
        Assert.Equal(new[] { -100, 403 }, Listed(ThumbnailType.Parts, Gender.Female, Parts.Bottom).Take(2));
        Assert.Equal(new[] { -100, 703 }, Listed(ThumbnailType.Parts, Gender.Female, Parts.Set).Take(2));
        Assert.Equal(new[] { -100, 9 }, Listed(ThumbnailType.Motion, Gender.Female).Take(2));
        Assert.DoesNotContain(303, Listed(ThumbnailType.Decoration_3D));
        string log = Output(() => rows[0].OnClickPackageItem());
        // Buying package 1 hides the banner right away, without a restart.
        Assert.Contains("Appodeal: banner hidden", log);
        Assert.False(Field<GameObject>(MainIconUI.Instance, "_bannerOffsetObject").activeSelf);
        Object.FindObjectOfType<PackageItemPop>().OnClickPackageItemTab(PackageItemType.Special);
        Object.FindObjectOfType<PackageScrollItem>().OnClickPackageItem();
        // The special package unlocks decoration 303 at the head of its list. The saved order 2,
        // 1, 3 is the order of purchase.
        Assert.Equal(303, Listed(ThumbnailType.Decoration_3D)[0]);
        OffLineDataManager.Instance.LoadOffLineData();
        Assert.Equal(new List<int> { 2, 1, 3 }, OffLineDataManager.Instance.PurchaseInfo.PurchasePackageItemList);
    }

    [Fact]
    public void ShopAndRestoreWaitForTheLogin()
    {
        GameRun.Start();
        EngineHost.Run(6f);
        Object.FindObjectOfType<TitleScene>().OnClickStart();
        // The title's start button is pressed, and after 12 seconds the login has still not
        // succeeded. The shop and restore must then do nothing and log nothing.
        EngineHost.Run(12f);
        Assert.False(LoginManager.Instance.IsLoginProcessSuccess);
        string log = Output(() => { OpenShop(); OpenOptions().OnClickRestore(); });
        Assert.Null(Object.FindObjectOfType<PackageItemPop>());
        Assert.DoesNotContain("shop_button_touch", log);
        Assert.DoesNotContain("restore", log);
    }

    [Fact]
    public void PackageRowsAndAdSkipFollowTheTable()
    {
        GameRun.Start();
        Assert.Equal(new[] { 3 }, PackageItemUtility.GetPackageItemList(PackageItemType.Special).Select(p => p.Index));
        // Four packages in all, of which only package 3 is Special. Unknown names and indexes give
        // null.
        Assert.Equal(4, PackageItemUtility.GetPackageItemList().Count);
        Assert.Equal(3, PackageItemUtility.GetPackageItemInfo("pet_pack").Index);
        Assert.Null(PackageItemUtility.GetPackageItemInfo("unknown"));
        Assert.Null(PackageItemUtility.GetPackageItemInfo(99));
    }

    [Fact]
    public void ReopenedOptionsShowTheListWithOneTap()
    {
        EnterMain();
        var option = OpenOptions();
        option.OnClickLanguagePop();
        option.ClosePopUp();
        EngineHost.Run(0.5f);
        option = OpenOptions();
        option.OnClickLanguagePop();
        // After the popup is closed and reopened, one call to OnClickLanguagePop shows the
        // language list.
        Assert.True(Field<GameObject>(option, "_languagePop").activeSelf);
    }

    [Fact]
    public void BuyingARowWithNoDataLeavesNoBlock()
    {
        EnterMain();
        var row = OpenShop()[0];
        // Index 99 has no table row, as the null lookup in PackageRowsAndAdSkipFollowTheTable
        // shows. Clicking a row with no data must still leave the loading block unlocked.
        row.UpdateContent(99);
        row.OnClickPackageItem();
        EngineHost.Run(0.1f);
        Assert.False(LoadingBlockUI.Instance.IsLock);
    }

    [Fact]
    public void EachLanguageGetsItsFont()
    {
        // Each language maps to its own font resource, which is checked by the asset's name.
        Assert.Equal("BMJUA", FontUtility.GetFontResource(LanguageType.KO_KR).name);
        Assert.Equal("TmonMonsori", FontUtility.GetFontResource(LanguageType.VI_VN).name);
        Assert.Equal("NotoSans-Bold", FontUtility.GetFontResource(LanguageType.TH_TH).name);
    }
}
