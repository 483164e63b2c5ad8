using System;
using System.Linq;
using AS;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    static void BuildLogoUI()
    {
        // Each persistent box keeps its parts as children, so hiding a part never stops the box itself.
        var box = Add<MessageBox>();
        Set(box, "_back", UIChild(box.transform, "Back", typeof(Image)));
        Inside(box, "_messageGroup", "_exitBtnImage", "_notifyText", "_confirmBtsGroup", "_cancelBtsGroup", "_progressImage", "_titleText");
        Inside(box, "_confirmBtsGroup", "_confirmText");
        Inside(box, "_cancelBtsGroup", "_cancelText");
        Set(box, "_progressRotationTime", 1f);

        var toast = Add<InstanceMessage>();
        Set(toast, "_appearTime", 0.2f);
        Set(toast, "_waitTime", 1.5f);
        Set(toast, "_disAppearTime", 0.2f);
        Inside(toast, "_uiGroup", "_messageText");

        var block = Add<LoadingBlockUI>();
        Inside(block, "objLock", "_loadingImage");
        Set(block, "_loadingSprite", new Sprite[] { new Sprite(), new Sprite() });
    }

    static void BuildMainUI()
    {
        Inside(Add<MainIconUI>(), "_achieveLeaderBoardShowBtnGroup", "_achieveLeaderBoardShowBtnImage");

        // The bottom bar: one icon a category (Preset shows only once presets exist); motions are a tab of the character editor.
        var iconCell = EngineHost.CreatePrefab("BottomIconScrollItem", typeof(RectTransform), typeof(Button), typeof(BottomIconScrollItem));
        Set(iconCell.GetComponent<BottomIconScrollItem>(), "_button", iconCell.GetComponent<Button>());
        var bar = Add<BottomIconScrollController>();
        ListContent(bar, iconCell);
        var icons = new[] { BottomIcon_Type.Character, BottomIcon_Type.BG, BottomIcon_Type.Decoration_2D, BottomIcon_Type.Decoration_3D,
            BottomIcon_Type.SpeechBubble, BottomIcon_Type.Preset };
        Set(bar, "_iconInfoList", Array.ConvertAll(icons, t => new BottomIconInfo { IconType = t }));

        // The thumbnail panel: a title, or the part tabs for Parts, over one of the lists below.
        var panel = Add<ThumbnailUI>();
        var titles = new[] { ThumbnailType.Character, ThumbnailType.Parts, ThumbnailType.BG, ThumbnailType.Decoration_2D, ThumbnailType.Decoration_3D,
            ThumbnailType.SpeechBubble, ThumbnailType.Motion, ThumbnailType.Preset, ThumbnailType.DecorationSave };
        Set(panel, "_thumbnailTitleInfoList", Array.ConvertAll(titles,
            t => new ThumbnailTitleInfo { Type = t, TitleTextCode = "THUMBNAIL_TITLE_" + t.ToString().ToUpperInvariant() }));
        Inside(panel, "_titleUIGroup", "_iconImage", "_titleText");
        var tabGroup = UIChild(panel.transform, "PartsTypeListUIGroup");
        Set(panel, "_partsTypeListUIGroup", tabGroup);
        var tabCell = EngineHost.CreatePrefab("PartsTypeListScrollItem", typeof(RectTransform), typeof(Button), typeof(PartsTypeListScrollItem));
        Set(tabCell.GetComponent<PartsTypeListScrollItem>(), "_button", tabCell.GetComponent<Button>());
        var tabs = Add<PartsTypeListScrollController>(tabGroup.transform);
        ListContent(tabs, tabCell);
        // The part slots, then the motions tab.
        Set(tabs, "_listInfo", new[] { Parts.Hair, Parts.Face, Parts.Top, Parts.Bottom, Parts.Set, Parts.Shoes, Parts.Accessory, Parts.None }.Select(
            p => new PartsIconIconInfo { PartsType = p, IsMotion = p == Parts.None }).ToArray());

        // Rows of six (parts, motions, bubbles, stickers, objects) and rows of three (backgrounds, presets); an empty slot hides its group.
        Action<ThumbnailScrollUI> slot = s => Inside(s, "_uiGroup", "_thumbnailImage", "_adItemImage", "_newImage", "_selectImage", "_thumbnailBtn");
        ListContent(Add<ThumbnailScrollController>(), Row<ThumbnailScrollItem, ThumbnailScrollUI>("ThumbnailScrollItem6", "_thumbnailItemUIList", 6, slot));
        ListContent(Add<ThumbnailBigScrollController>(), Row<ThumbnailScrollItem, ThumbnailScrollUI>("ThumbnailScrollItem3", "_thumbnailItemUIList", 3, slot));
    }
}
