using System;
using System.Reflection;
using AS;
using UnityEngine;

/// <summary>
/// What each of the four scenes holds: its root objects, their components and the inspector
/// values the code needs. Every other serialized field gets the stand-in's blank objects.
/// </summary>
public static class Scenes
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
    }

    static void BuildTitle()
    {
        Add<TitleScene>();
        var fade = Add<FadeInOut>();
        var loader = Add<SceneLoader>();
        loader.LoadsceneType = SceneType.Main;
        loader.UseLoadScene = true;
        loader.LoadingSceneType = SceneType.Loading;
        loader.UseAsync = true;
        fade._fadeOutEnd.Add(loader.SceneLoad);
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
    }

    /// <summary>A root object named after the component, holding it.</summary>
    static T Add<T>(Transform parent = null) where T : Component
    {
        var go = new GameObject(typeof(T).Name);
        if (parent != null)
        {
            go.transform.SetParent(parent, false);
        }
        return go.AddComponent<T>();
    }

    /// <summary>Sets an inspector field, private ones too, as a saved scene does.</summary>
    static void Set(object target, string field, object value)
    {
        for (var type = target.GetType(); type != null; type = type.BaseType)
        {
            var info = type.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (info != null)
            {
                info.SetValue(target, value);
                return;
            }
        }
        throw new MissingFieldException(target.GetType().Name, field);
    }
}
