// Stand-in for the Unity player loop: scenes, frames, messages, destroys and cloning (engine stand-in, driven by the player and tests).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineHost
    {
        static string _resourcesPath;
        static readonly Dictionary<string, Action> _scenes = new Dictionary<string, Action>();
        static readonly List<(string name, LoadSceneMode mode, AsyncOperation op)> _sceneQueue = new List<(string, LoadSceneMode, AsyncOperation)>();
        static readonly List<(Object obj, double time)> _destroyQueue = new List<(Object, double)>();
        static readonly Dictionary<(Type, string), MethodInfo> _methods = new Dictionary<(Type, string), MethodInfo>();
        static readonly Dictionary<(string, Type), Type> _types = new Dictionary<(string, Type), Type>();
        internal static readonly List<GameObject> _objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> _behaviours = new List<MonoBehaviour>();
        internal static readonly List<List<GameObject>> _pendingPrefabs = new List<List<GameObject>>();
        // _building: the objects of the scene (or prefab) being built; their messages wait for the end of the build.
        internal static List<GameObject> _building;
        internal static int _assetMode;
        internal static string _activeScene = "";

        public static bool QuitRequested;

        // Folder read by Resources.Load; default: src/Resources of the repository holding Game.sln.
        public static string ResourcesPath
        {
            get
            {
                if (_resourcesPath == null)
                {
                    var dir = new DirectoryInfo(AppContext.BaseDirectory);
                    while (dir != null && !File.Exists(Path.Combine(dir.FullName, "Game.sln"))) dir = dir.Parent;
                    _resourcesPath = Path.Combine(dir?.FullName ?? Environment.CurrentDirectory, "src", "Resources");
                }
                return _resourcesPath;
            }
            set => _resourcesPath = value;
        }

        public static void RegisterScene(string name, Action build) => _scenes[name] = build;

        // A prefab: outside any scene, no messages, survives scene loads. Objects parented under it join it.
        // Its serialized fields are filled at the end of the current scene build or at its first Instantiate.
        public static GameObject CreatePrefab(string name, params Type[] components)
        {
            var prev = _building;
            var list = _building = new List<GameObject>();
            _assetMode++;
            try
            {
                var go = new GameObject(name, components);
                _pendingPrefabs.Add(list);
                return go;
            }
            finally
            {
                _assetMode--;
                _building = prev;
            }
        }

        public static void Reset()
        {
            foreach (var g in _objects)
            {
                g._destroyed = true;
                foreach (var c in g._components) c._destroyed = true;
            }
            _objects.Clear();
            _behaviours.Clear();
            Coroutine._all.Clear();
            _destroyQueue.Clear();
            _scenes.Clear();
            _sceneQueue.Clear();
            _pendingPrefabs.Clear();
            _building = null;
            _assetMode = 0;
            _activeScene = "";
            Time.Reset();
            PlayerPrefs._data = null;
            Resources._cache.Clear();
            Input._down.Clear();
            Input._next.Clear();
            QuitRequested = false;
        }

        public static void PressKey(KeyCode key) => Input._next.Add(key);

        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds / Time.Step);
            for (int i = 0; i < frames && !QuitRequested; i++) RunFrame();
        }

        public static void RunFrame()
        {
            WWW.WaitPending();
            Time.Advance();
            (Input._down, Input._next) = (Input._next, Input._down);
            LoadQueuedScenes();
            StartPending();
            if (Time.timeScale > 0f)
            {
                // FixedUpdate runs exactly once per frame here whenever timeScale is above zero,
                // whereas Unity runs it zero or more times per frame to keep pace with its fixed
                // timestep.
                Broadcast("FixedUpdate");
                Coroutine.Run(2);
            }
            Broadcast("Update");
            Coroutine.Run(0);
            Broadcast("LateUpdate");
            Coroutine.Run(1);
            var due = _destroyQueue.Where(d => d.time <= Time._time + 1e-6).ToList();
            _destroyQueue.RemoveAll(d => d.time <= Time._time + 1e-6);
            foreach (var d in due) DestroyNow(d.obj);
            _objects.RemoveAll(g => g._destroyed || g._isAsset);
            _behaviours.RemoveAll(b => b._destroyed || b._gameObject._isAsset);
            Input._down.Clear();
        }

        internal static void Broadcast(string message, params object[] args)
        {
            foreach (var mb in _behaviours.ToArray())
                if (mb._started && Live(mb) && Method(mb.GetType(), message) != null) Call(mb, message, args);
        }

        static bool Live(MonoBehaviour mb) => !mb._destroyed && mb._enabled && !mb._gameObject._isAsset && mb._gameObject.activeInHierarchy;

        static void StartPending()
        {
            for (int pass = 0, started = 1; started > 0 && pass < 10; pass++)
            {
                started = 0;
                foreach (var mb in _behaviours.ToArray())
                {
                    if (mb._started || !mb._awoken || !Live(mb)) continue;
                    mb._started = true;
                    started++;
                    Call(mb, "Start");
                }
            }
        }

        static MethodInfo Method(Type type, string name)
        {
            if (_methods.TryGetValue((type, name), out var m)) return m;
            for (var t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && !x.IsGenericMethodDefinition && x.GetParameters().Length <= 1);
            return _methods[(type, name)] = m;
        }

        // Calls a message method by name; an exception is logged and the engine goes on, as Unity does.
        internal static void Call(MonoBehaviour mb, string name, params object[] args)
        {
            var m = Method(mb.GetType(), name);
            if (m == null) return;
            try
            {
                var result = m.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 0 ? null : args, null);
                if (result is IEnumerator routine) mb.StartCoroutine(routine);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        internal static void Register(GameObject go)
        {
            go._isAsset = _assetMode > 0;
            go._pending = _building != null;
            _building?.Add(go);
            if (!go._isAsset) _objects.Add(go);
        }

        internal static void ComponentAdded(Component c)
        {
            var go = c._gameObject;
            if (!(c is MonoBehaviour mb) || go._isAsset) return;
            _behaviours.Add(mb);
            if (!go._pending && go.activeInHierarchy) AwakeAndEnable(mb);
        }

        static void AwakeAndEnable(MonoBehaviour mb)
        {
            var go = mb._gameObject;
            if (!mb._awoken)
            {
                mb._awoken = true;
                Call(mb, "Awake");
            }
            if (mb._enabled && !mb._enabledState && !mb._destroyed && go.activeInHierarchy)
            {
                mb._enabledState = true;
                Call(mb, "OnEnable");
            }
        }

        static void AwakeAndEnable(GameObject go)
        {
            foreach (var mb in go._components.OfType<MonoBehaviour>().ToArray())
            {
                if (go._destroyed || !go.activeInHierarchy) return;
                if (!mb._destroyed) AwakeAndEnable(mb);
            }
        }

        static void Disable(MonoBehaviour mb)
        {
            if (!mb._enabledState) return;
            mb._enabledState = false;
            Call(mb, "OnDisable");
        }

        // The objects of this subtree that are active with it (pre-order).
        static List<GameObject> ActiveTree(GameObject go, List<GameObject> list = null)
        {
            list = list ?? new List<GameObject>();
            list.Add(go);
            foreach (var child in go.transform._children.ToArray())
                if (child._gameObject._activeSelf) ActiveTree(child._gameObject, list);
            return list;
        }

        internal static void ActiveChanged(GameObject go, bool active)
        {
            if (go._isAsset || go._pending) return;
            foreach (var g in ActiveTree(go))
            {
                if (active)
                {
                    if (g.activeInHierarchy) AwakeAndEnable(g);
                    continue;
                }
                foreach (var mb in g._components.OfType<MonoBehaviour>().ToArray())
                {
                    Disable(mb);
                    Coroutine.StopAll(mb, null);
                }
            }
        }

        internal static void EnabledChanged(MonoBehaviour mb)
        {
            var go = mb._gameObject;
            if (go._isAsset || go._pending || !mb._awoken || !go.activeInHierarchy) return;
            if (mb._enabled) AwakeAndEnable(mb);
            else Disable(mb);
        }

        // An object parented under a prefab becomes part of it.
        internal static void Adopt(Transform t)
        {
            var list = _pendingPrefabs.FirstOrDefault(l => l.Contains(t.root._gameObject));
            foreach (var g in AllTree(t._gameObject))
            {
                g._isAsset = true;
                g._pending = false;
                if (list != null && !list.Contains(g)) list.Add(g);
            }
        }

        static IEnumerable<GameObject> AllTree(GameObject go) =>
            new[] { go }.Concat(go.transform._children.ToArray().SelectMany(c => AllTree(c._gameObject)));

        internal static IEnumerable<GameObject> SceneObjects(bool includeInactive) =>
            _objects.ToArray().Where(g => !g._destroyed && !g._isAsset && g.transform._parent is null)
                .SelectMany(g => includeInactive ? AllTree(g) : ActiveTreeIf(g));

        static IEnumerable<GameObject> ActiveTreeIf(GameObject g) => g._activeSelf ? ActiveTree(g) : Enumerable.Empty<GameObject>();

        internal static void QueueDestroy(Object obj, float t)
        {
            if (!(obj is null)) _destroyQueue.Add((obj, Time._time + t));
        }

        internal static void DestroyNow(Object obj)
        {
            // Assets are not checked for: a prefab passed in is torn down and marked destroyed
            // like a scene object, whereas Unity refuses to destroy an asset and logs an error
            // instead.
            if (obj is null || obj._destroyed) return;
            if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not allowed. Destroy the GameObject instead.");
                return;
            }
            if (obj is GameObject go)
            {
                var tree = AllTree(go).ToList();
                if (!go._isAsset && !go._pending && go.activeInHierarchy)
                    foreach (var g in ActiveTree(go))
                        foreach (var mb in g._components.OfType<MonoBehaviour>().ToArray()) Disable(mb);
                foreach (var g in tree)
                    foreach (var mb in g._components.OfType<MonoBehaviour>().ToArray())
                    {
                        Coroutine.StopAll(mb, null);
                        if (mb._awoken && !mb._destroyed) Call(mb, "OnDestroy");
                    }
                go.transform._parent?._children.Remove(go.transform);
                foreach (var g in tree)
                {
                    g._destroyed = true;
                    foreach (var c in g._components) c._destroyed = true;
                }
                return;
            }
            if (obj is Component comp)
            {
                if (comp is MonoBehaviour mb)
                {
                    Disable(mb);
                    Coroutine.StopAll(mb, null);
                    if (mb._awoken) Call(mb, "OnDestroy");
                }
                comp._gameObject._components.Remove(comp);
            }
            obj._destroyed = true;
        }

        // Scenes: a load waits for the start of the next frame; an async one first reports progress 0.9 for a frame.
        internal static bool QueueScene(string name, LoadSceneMode mode, AsyncOperation op)
        {
            if (!_scenes.ContainsKey(name))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings.");
                return false;
            }
            _sceneQueue.Add((name, mode, op));
            return true;
        }

        static void LoadQueuedScenes()
        {
            while (_sceneQueue.Count > 0)
            {
                var (name, mode, op) = _sceneQueue[0];
                if (op != null && !op._ready)
                {
                    op._ready = true;
                    op._progress = 0.9f;
                    return;
                }
                _sceneQueue.RemoveAt(0);
                if (mode == LoadSceneMode.Single)
                {
                    foreach (var g in _objects.ToArray())
                        if (!g._destroyed && !g._isAsset && g.transform._parent is null && !g._dontDestroy) DestroyNow(g);
                    _activeScene = name;
                }
                Build(_scenes[name]);
                op?.Complete();
            }
        }

        // As in Unity: the whole scene is created with its fields set, then filled, then Awake and OnEnable run.
        static void Build(Action build)
        {
            var list = _building = new List<GameObject>();
            try { build(); }
            finally { _building = null; }
            FillPendingPrefabs();
            _building = list;
            try { Serialization.Fill(list); }
            finally { _building = null; }
            foreach (var g in list) g._pending = false;
            foreach (var g in list)
                if (!g._destroyed && !g._isAsset && g.activeInHierarchy) AwakeAndEnable(g);
        }

        internal static void FillPendingPrefabs(List<GameObject> only = null)
        {
            foreach (var list in _pendingPrefabs.ToArray())
            {
                if (only != null && list != only) continue;
                _pendingPrefabs.Remove(list);
                var prev = _building;
                _building = list;
                _assetMode++;
                try { Serialization.Fill(list); }
                finally
                {
                    _assetMode--;
                    _building = prev;
                }
            }
        }

        // Instantiate: clones the whole hierarchy; references into it point at the clones; Awake and OnEnable run at once.
        internal static Object Clone(Object original, Transform parent)
        {
            if (original is null) throw new ArgumentException("The Object you want to instantiate is null.");
            var root = original as GameObject ?? (original as Component)?._gameObject;
            if (root is null) return original.CopyAsset();
            FillPendingPrefabs();
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<(Component from, Component to)>();
            var prev = _building;
            var list = _building = new List<GameObject>();
            int assetMode = _assetMode;
            _assetMode = 0;
            GameObject clone;
            try
            {
                clone = CloneTree(root.transform, null, map, pairs);
                clone.name = root.name + "(Clone)";
                foreach (var (from, to) in pairs) Serialization.CopyFields(from, to, map);
                if (!(parent is null)) clone.transform.SetParent(parent, false);
            }
            finally
            {
                _building = prev;
                _assetMode = assetMode;
            }
            if (prev != null) prev.AddRange(list);
            else
            {
                foreach (var g in list) g._pending = false;
                foreach (var g in list)
                    if (!g._destroyed && g.activeInHierarchy) AwakeAndEnable(g);
            }
            return (Object)map[original];
        }

        static GameObject CloneTree(Transform from, Transform parent, Dictionary<object, object> map, List<(Component, Component)> pairs)
        {
            var src = from._gameObject;
            var go = new GameObject(src.name) { _activeSelf = src._activeSelf, tag = src.tag, layer = src.layer };
            if (from is RectTransform) go.transform.ReplaceWithRect();
            var t = go.transform;
            t.CopyLocal(from);
            if (!(parent is null))
            {
                t._parent = parent;
                parent._children.Add(t);
            }
            map[src] = go;
            map[from] = t;
            foreach (var c in src._components)
            {
                if (c is Transform || c._destroyed) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy._gameObject = go;
                go._components.Add(copy);
                if (copy is Behaviour b) b._enabled = ((Behaviour)c)._enabled;
                if (copy is MonoBehaviour mb) _behaviours.Add(mb);
                map[c] = copy;
                pairs.Add((c, copy));
            }
            foreach (var child in from._children) CloneTree(child, t, map, pairs);
            return go;
        }

        // A type by full or short name across the loaded assemblies.
        internal static Type FindType(string name, Type baseType)
        {
            if (_types.TryGetValue((name, baseType), out var found)) return found;
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try { types = assembly.GetTypes(); }
                catch (ReflectionTypeLoadException e) { types = e.Types.Where(x => x != null).ToArray(); }
                found = types.FirstOrDefault(x => (x.FullName == name || x.Name == name) && baseType.IsAssignableFrom(x));
                if (found != null) break;
            }
            return _types[(name, baseType)] = found;
        }
    }
}
