/*
 * Scene scripts register through SetCurrentScene when they wake and unregister through
 * RemoveCurrentScene when destroyed, so the manager knows the live scene and remembers its type.
 * The popup stack is kept here, outside any scene object. LoadLoadingScene stores the target type,
 * then loads the loading scene, which can read it from NextSceneType. Async loads run as a
 * coroutine on GameManager and pass progress each frame to whichever scene is current. Scene names
 * come from a reflection scan for SceneInfoAttribute.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace AS
{
    /// <summary>
    /// Tracks the current scene and loads scenes by SceneType, directly or through a loading
    /// scene.
    /// </summary>
    public class SceneControllManager
    {
        /// <summary>
        /// Null between one scene's OnDestroy and the next one's Awake; GetScene then returns null
        /// and IsGeneralScene false.
        /// </summary>
        private SceneBase _currentScene = null;

        // Keeps the last registered type while no scene is current (during a load).
        private SceneType _currentSceneType = SceneType.Logo;
        public SceneType CurrentScene { get { return _currentSceneType; } }

        private SceneType _nextSceneType = SceneType.Logo;
        public SceneType NextSceneType { get { return _nextSceneType; } }

        private List<IPopUp> _popUpList = new List<IPopUp>();
        public List<IPopUp> PopUpList { get { return _popUpList; } }

        public void SetCurrentScene(SceneBase scene)
        {
            _currentScene = scene;
            _currentSceneType = scene.SceneType;
        }

        // Only the current scene unregisters; a later scene may have woken already.
        public void RemoveCurrentScene(SceneBase scene)
        {
            if (ReferenceEquals(_currentScene, scene))
            {
                _currentScene = null;
            }
        }

        public T GetScene<T>() where T : SceneBase
        {
            return _currentScene as T;
        }

        // Message boxes show only in Title and Main.
        public bool IsGeneralScene()
        {
            return _currentScene != null && (_currentSceneType == SceneType.Title || _currentSceneType == SceneType.Main);
        }

        public void LoadLoadingScene(SceneType loadingScene, SceneType nextScene, bool useAsync, LoadSceneMode mode)
        {
            // Stored before the load starts, so the loading scene can read NextSceneType as soon
            // as it wakes.
            _nextSceneType = nextScene;
            LoadScene(loadingScene, useAsync, mode);
        }

        public void LoadScene(SceneType type, bool useAsync, LoadSceneMode mode = LoadSceneMode.Single)
        {
            string sceneName = GetSceneName(type);
            if (useAsync)
            {
                // A coroutine needs a MonoBehaviour host, and GameManager.Instance provides it.
                GameManager.Instance.StartCoroutine(LoadSceneAsync(sceneName, mode));
            }
            else
            {
                SceneManager.LoadScene(sceneName, mode);
            }
        }

        private IEnumerator LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            AsyncOperation operation = SceneManager.LoadSceneAsync(sceneName, mode);
            while (!operation.isDone)
            {
                // Looked up every frame because the current scene can change or become null during
                // the load; the Unity bool check skips a destroyed one.
                SceneBase scene = GetScene<SceneBase>();
                if (scene)
                {
                    // The loop ends as soon as isDone is set, so the last value passed may be
                    // below 1.
                    scene.NextSceneProgress(operation.progress);
                }
                yield return null;
            }
        }

        // The name from the [SceneInfo] attribute of the scene class with that type.
        public static string GetSceneName(SceneType type)
        {
            // Scans every type on each call; if two scene classes declare the same SceneType, the
            // first one GetTypes lists wins.
            foreach (Type sceneClass in typeof(SceneBase).Assembly.GetTypes())
            {
                if (!sceneClass.IsSubclassOf(typeof(SceneBase)))
                {
                    continue;
                }

                SceneInfoAttribute info = (SceneInfoAttribute)Attribute.GetCustomAttribute(sceneClass, typeof(SceneInfoAttribute));
                if (info != null && info._sceneType == type)
                {
                    return info._sceneName;
                }
            }

            // Falls back to the enum member name, for example "Main" for SceneType.Main.
            return type.ToString();
        }
    }
}
