/*
 * Builds the character side of two scenes with the Scenes helpers. BuildLogoCharacter adds the
 * avatar manager with one prefab for each gender and a parent for its avatars. BuildMainCharacter
 * adds the character stage, the rotate control and the saved-character list. AvatarPrefab
 * assembles one avatar prefab with every component and member AvatarController is given here, so
 * pooled copies come out complete.
 */
using System.Collections.Generic;
using AS;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    static void BuildLogoCharacter()
    {
        // The avatar pools; idle avatars wait under the manager so they survive scene loads.
        var manager = Add<AvatarManager>();
        // The male and female prefabs differ in gender and in the default part index of each of
        // the five slots.
        Set(manager, "_avatarMale", AvatarPrefab("AvatarMale", Gender.Male, 102, 202, 302, 402, 502));
        Set(manager, "_avatarFeMale", AvatarPrefab("AvatarFemale", Gender.Female, 101, 201, 301, 401, 501));
        var avatars = new GameObject("Avatars");
        // SetParent with false keeps the new object's local position, rotation and scale.
        avatars.transform.SetParent(manager.transform, false);
        Set(manager, "_avatarParentTransform", avatars.transform);
    }

    static void BuildMainCharacter()
    {
        // The character stage.
        var stage = Add<DecorationCharacterController>();
        Set(stage, "_characterObjectParent", RectChild(stage.transform, "CharacterObjectParent"));
        // Capture placement: 1.5 times the size in x and y, and 200 units down.
        Set(stage, "_captureCharacterScale", new Vector3(1.5f, 1.5f, 1f));
        Set(stage, "_captureCharacterPosition", new Vector3(0f, -200f, 0f));
        var rotate = Add<DecorationCharacterRotateUI>();
        // The rotation range spans a full turn about y, from -180 to 180 degrees.
        Set(rotate, "_minRotate", new Vector3(0f, -180f, 0f));
        Set(rotate, "_maxRotate", new Vector3(0f, 180f, 0f));

        // The saved characters: rows of three slots.
        ListContent(Add<CharacterScrollController>(), Row<CharacterScrollItem, CharacterItemUI>("CharacterScrollItem", "_characterItemUIList", 3,
            s => { Inside(s, "_uiGroup", "_plusUIGroup", "_characterUIGroup"); Inside(s, "_characterUIGroup", "_characterImage"); }));
    }

    /// <summary>An avatar: its drag components, idle clip, parts parent, bones and one default part a slot.</summary>
    static GameObject AvatarPrefab(string name, Gender gender, int hair, int face, int top, int bottom, int shoes)
    {
        var prefab = EngineHost.CreatePrefab(name, typeof(RectTransform), typeof(AvatarController), typeof(DragMoveDecorationObject),
            typeof(DragScaleDecorationObject), typeof(DragRotateDecorationObject), typeof(Animation), typeof(Button));
        var avatar = prefab.GetComponent<AvatarController>();
        // The drag components reach the controller through its public properties, and the rest
        // below through named members.
        avatar.DragMoveObject = prefab.GetComponent<DragMoveDecorationObject>();
        avatar.DragScaleObject = prefab.GetComponent<DragScaleDecorationObject>();
        avatar.DragRotateObject = prefab.GetComponent<DragRotateDecorationObject>();
        var animation = prefab.GetComponent<Animation>();
        // The idle clip is empty and registered under its own name, so asking for "animation_idle"
        // finds it.
        animation.AddClip(new AnimationClip { name = "animation_idle" }, "animation_idle");
        Set(avatar, "_gender", gender);
        Set(avatar, "_animation", animation);
        Set(avatar, "_button", prefab.GetComponent<Button>());
        // Equipped parts get their own child object, Parts, which is given to the controller.
        var partsParent = new GameObject("Parts");
        partsParent.transform.SetParent(prefab.transform, false);
        Set(avatar, "_partsParentTransform", partsParent.transform);
        // A two-bone chain with the spine under the root; each BoneInfo carries its object's own
        // name.
        var root = new GameObject("Bip001");
        root.transform.SetParent(prefab.transform, false);
        var spine = new GameObject("Bip001 Spine");
        spine.transform.SetParent(root.transform, false);
        Set(avatar, "_avatarBoneList", new List<BoneInfo>
        {
            new BoneInfo { Name = root.name, TrasformObject = root.transform },
            new BoneInfo { Name = spine.name, TrasformObject = spine.transform },
        });
        // One default part for each slot, in the order hair, face, top, bottom, shoes, each taking
        // the index passed for that slot.
        Set(avatar, "_defaultPartsInfoList", new List<DefaultPartsInfo>
        {
            new DefaultPartsInfo { Parts = Parts.Hair, PartsIndex = hair },
            new DefaultPartsInfo { Parts = Parts.Face, PartsIndex = face },
            new DefaultPartsInfo { Parts = Parts.Top, PartsIndex = top },
            new DefaultPartsInfo { Parts = Parts.Bottom, PartsIndex = bottom },
            new DefaultPartsInfo { Parts = Parts.Shoes, PartsIndex = shoes },
        });
        return prefab;
    }
}
