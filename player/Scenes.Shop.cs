/*
 * Builds the options and shop popups of Main, wiring each one fully and only then switching it
 * off, so both start closed.
 */
using System;
using AS;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    static void BuildMainShopOptions()
    {
        // The options popup, closed: its language list clones the template entry once per language.
        var option = Add<OptionPop>();
        var languagePop = UIChild(option.transform, "LanguagePop");
        Set(option, "_languagePop", languagePop);
        Set(option, "_languageUIParent", languagePop.transform);
        Set(option, "_languageUI", Add<OptionPopLanguageUI>(languagePop.transform));
        // Five languages, each paired with its text key.
        var languages = new[] { (LanguageType.KO_KR, "LANGUAGE_KOREAN"), (LanguageType.EN_US, "LANGUAGE_ENGLISH"),
            (LanguageType.JA_JP, "LANGUAGE_JAPANESE"), (LanguageType.ID_ID, "LANGUAGE_INDONESIAN"), (LanguageType.VI_VN, "LANGUAGE_VIETNAMESE") };
        // Each sprite is empty and named after its language type.
        Set(option, "_languageInfoList", Array.ConvertAll(languages, l => new OptionPop.LanguageInfo
            { LanguageType = l.Item1, LanguageSprite = new Sprite { name = l.Item1.ToString() }, LanguageCode = l.Item2 }));
        option.gameObject.SetActive(false);

        // The shop popup, closed: one tab a package type, over the package list.
        var shop = Add<PackageItemPop>();
        // Two tabs, each drawn white when selected; unselected tabs use the gray default text
        // color below.
        Set(shop, "_tabInfoList", new[]
        {
            new PackageItemPop.PackageTabInfo { ItemType = PackageItemType.Naver, SelectTextColor = Color.white },
            new PackageItemPop.PackageTabInfo { ItemType = PackageItemType.Special, SelectTextColor = Color.white },
        });
        Set(shop, "_defaultTextColor", Color.gray);
        // The package list gets a ScrollRect and its controller in one constructor, and it sits
        // inside the shop.
        var list = new GameObject("PackageScrollController", typeof(RectTransform), typeof(ScrollRect), typeof(PackageScrollController));
        list.transform.SetParent(shop.transform, false);
        // The list's cell prefab, with an Image as its background and two background colors.
        var cell = EngineHost.CreatePrefab("PackageScrollItem", typeof(RectTransform), typeof(Image), typeof(PackageScrollItem));
        Set(cell.GetComponent<PackageScrollItem>(), "_bg", cell.GetComponent<Image>());
        Set(cell.GetComponent<PackageScrollItem>(), "_bgColor", new[] { new Color(1f, 0.9f, 0.6f, 1f), new Color(0.7f, 0.9f, 1f, 1f) });
        ListContent(list.GetComponent<PackageScrollController>(), cell);
        shop.gameObject.SetActive(false);
    }
}
