/*
 * Builds the room side of two scenes. Logo gets the decoration item manager with its two item
 * prefabs, and Main gets the room layer, its scale and rotate control, the trash and the
 * saved-room list.
 */
using AS;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    static void BuildLogoRoom()
    {
        var manager = Add<DecorationItemManager>();
        // 3D items can be moved, scaled and rotated; the UI items below can only be moved, and
        // they show an Image.
        Set(manager, "_ecorationObjectPrefab", EngineHost.CreatePrefab("DecorationObjectItem", typeof(RectTransform), typeof(DecorationObjectItemController),
            typeof(DragMoveDecorationObject), typeof(DragScaleDecorationObject), typeof(DragRotateDecorationObject)));
        Set(manager, "_ecorationUItPrefab", EngineHost.CreatePrefab("DecorationUIItem", typeof(RectTransform), typeof(DecorationUIItemController),
            typeof(DragMoveDecorationObject), typeof(Image)));
    }

    static void BuildMainRoom()
    {
        // The room layer: background, avatars and 3D items, then stickers and bubbles on top.
        var group = Add<DecorationUIGroup>();
        Set(Add<DecorationBGController>(group.transform), "_bgParentTransform", RectChild(group.transform, "BG"));
        Set(Add<DecorationObjectListController>(group.transform), "_objectParentTransform", RectChild(group.transform, "Room"));
        Set(Add<DecorationUIListController>(group.transform), "_uiParentTransform", RectChild(group.transform, "RoomUI"));

        var scaleRotate = Add<DecorationObjectScaleRotateUI>();
        // Turning is capped at a full turn about y; the minimum keeps the component's own default.
        Set(scaleRotate, "_maxRotate", new Vector3(0f, 360f, 0f));
        // The trash at the bottom of the screen.
        var trash = Add<DecorationObjectDeleteUI>();
        var trashBG = RectChild(trash.transform, "BG");
        // The trash sits 540 units below its anchor.
        trashBG.anchoredPosition = new Vector2(0f, -540f);
        Set(trash, "_bgImage", trashBG.gameObject.AddComponent<Image>());

        // The saved rooms: rows of three slots.
        ListContent(Add<DecorationThumbnailScrollController>(),
            Row<DecorationThumbnailScrollItem, DecorationThumbnailItemUI>("DecorationThumbnailScrollItem", "_itemUIList", 3,
                s => { Inside(s, "_uiGroup", "_thumbnailGroup", "_plusGroup"); Inside(s, "_thumbnailGroup", "_thumbnailImage"); Inside(s, "_plusGroup", "_adIcon"); }));
    }
}
