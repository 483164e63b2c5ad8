/*
 * Tags a class with one SceneType and a scene name, at most once per class; subclasses inherit it.
 */
using AS;
using System;
using UnityEngine;

[AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
public class SceneInfoAttribute : System.Attribute
{
    public SceneType _sceneType { get; private set; }
    public string _sceneName { get; private set; }

    public SceneInfoAttribute(SceneType scenetype, string sceneName)
    {
        _sceneType = scenetype;
        _sceneName = sceneName;
    }
}
