using System;
using System.Reflection;
using AS;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// What each of the four scenes holds: its root objects, their components and the inspector
/// values the code needs. Every other serialized field gets the stand-in's blank objects.
/// </summary>
public static partial class Scenes
{
    public static void Register()
    {
        EngineHost.RegisterScene("Logo", BuildLogo);
        EngineHost.RegisterScene("Title", BuildTitle);
        EngineHost.RegisterScene("Loading", BuildLoading);
        EngineHost.RegisterScene("Main", BuildMain);
    }

    static void BuildLogo()
    {
        Add<LogoScene>();
        Add<FadeInOut>();
        var loader = Add<SceneLoader>();
        loader.LoadsceneType = SceneType.Title;
        // CanvasCamera.Awake reads CameraManager, so it wakes before the UI singletons.
        Add<CameraManager>();
        // The persistent singletons, placed once here because Logo never reloads.
        BuildLogoUI();
        BuildLogoCharacter();
        BuildLogoRoom();
    }

    static void BuildTitle()
    {
        var title = Add<TitleScene>();
        var startGroup = new GameObject("StartUIGroup");
        startGroup.transform.SetParent(title.transform, false);
        Set(title, "_startUIGroup", startGroup);
        // The intro piece slides in from above after the fade-in.
        var intro = Add<AppearDisappearMoveObject>(title.transform);
        Set(intro, "_startDisAppear", true);
        Set(intro, "_disAppearPosition", new Vector3(0f, 500f, 0f));
        title._appearDisappearObject = new[] { intro };
        var fade = Add<FadeInOut>();
        var loader = Add<SceneLoader>();
        loader.LoadsceneType = SceneType.Main;
        loader.UseLoadScene = true;
        loader.LoadingSceneType = SceneType.Loading;
        loader.UseAsync = true;
        fade._fadeOutEnd.Add(loader.SceneLoad);
        BuildTitleLogin();
    }

    static void BuildLoading()
    {
        var scene = Add<LoadingScene>();
        Set(scene, "_loadingSprite", new Sprite[] { new Sprite() });
        Add<FadeInOut>();
    }

    static void BuildMain()
    {
        Add<MainScene>();
        var fade = Add<FadeInOut>();
        var loader = Add<SceneLoader>();
        loader.LoadsceneType = SceneType.Main;
        fade._fadeOutEnd.Add(loader.SceneLoad);
        BuildMainUI();
        BuildMainCharacter();
        BuildMainRoom();
        BuildMainShare();
        BuildMainShopOptions();
    }

    /// <summary>A root object named after the component, holding it.</summary>
    internal static T Add<T>(Transform parent = null) where T : Component
    {
        var go = new GameObject(typeof(T).Name);
        if (parent != null)
        {
            go.transform.SetParent(parent, false);
        }
        return go.AddComponent<T>();
    }

    /// <summary>A child object with a RectTransform and those components.</summary>
    static GameObject UIChild(Transform parent, string name, params Type[] components)
    {
        var go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent, false);
        foreach (var type in components)
        {
            go.AddComponent(type);
        }
        return go;
    }

    static RectTransform RectChild(Transform parent, string name) => (RectTransform)UIChild(parent, name).transform;

    /// <summary>A list row prefab with its own slots, so that each clone gets its own.</summary>
    static GameObject Row<TRow, TSlot>(string name, string slotsField, int slotCount, Action<TSlot> dress = null) where TRow : Component where TSlot : Component
    {
        var cell = EngineHost.CreatePrefab(name, typeof(RectTransform), typeof(TRow));
        var slots = new TSlot[slotCount];
        for (int i = 0; i < slots.Length; i++)
        {
            slots[i] = Add<TSlot>(cell.transform);
            dress?.Invoke(slots[i]);
        }
        Set(cell.GetComponent<TRow>(), slotsField, slots);
        return cell;
    }

    /// <summary>A scroll list's content object and the row prefab it clones.</summary>
    static void ListContent(Component list, GameObject cell)
    {
        list.GetComponent<ScrollRect>().content = RectChild(list.transform, "Content");
        Set(list, "_cellBase", cell);
    }

    /// <summary>
    /// The fields' objects as children of the group object (made unless set) that the code hides,
    /// so that they hide with it.
    /// </summary>
    static void Inside(Component target, string group, params string[] fields)
    {
        var groupObject = (GameObject)Field(target, group).GetValue(target) ?? UIChild(target.transform, group);
        Set(target, group, groupObject);
        foreach (string field in fields)
        {
            var type = Field(target, field).FieldType;
            var child = UIChild(groupObject.transform, field);
            Set(target, field, type == typeof(GameObject) ? child : child.AddComponent(type));
        }
    }

    /// <summary>Sets an inspector field, private ones too, as a saved scene does.</summary>
    public static void Set(object target, string field, object value) => Field(target, field).SetValue(target, value);

    static FieldInfo Field(object target, string field)
    {
        for (var type = target.GetType(); type != null; type = type.BaseType)
        {
            var info = type.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (info != null)
            {
                return info;
            }
        }
        throw new MissingFieldException(target.GetType().Name, field);
    }
}
