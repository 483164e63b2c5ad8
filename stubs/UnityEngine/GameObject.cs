// Stand-in for Unity's GameObject, Component, Behaviour and MonoBehaviour (engine stand-in: no editor).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> _components = new List<Component>();
        internal bool _activeSelf = true, _dontDestroy, _isAsset, _pending;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            _components.Add(new Transform { _gameObject = this });
            EngineHost.Register(this);
            foreach (var type in components) AddComponent(type);
        }

        public GameObject gameObject => this;
        public Transform transform => (Transform)_components[0];
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        /// <summary>
        /// Any string is compared as it stands, so an undefined tag simply gives false, whereas
        /// Unity logs an error for a tag that is not defined.
        /// </summary>
        public bool CompareTag(string tag) => this.tag == tag;
        public bool activeSelf => _activeSelf;
        public bool activeInHierarchy => _activeSelf && (transform._parent is null || transform._parent._gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (_activeSelf == value) return;
            bool was = activeInHierarchy;
            _activeSelf = value;
            if (was != activeInHierarchy) EngineHost.ActiveChanged(this, !was);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type == typeof(RectTransform) && !(transform is RectTransform)) transform.ReplaceWithRect();
                return transform;
            }
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(r.m_Type0) == null) AddComponent(r.m_Type0);
            var c = (Component)Activator.CreateInstance(type, true);
            c._gameObject = this;
            _components.Add(c);
            EngineHost.ComponentAdded(c);
            return c;
        }

        public Component GetComponent(Type type) => _components.FirstOrDefault(c => !c._destroyed && type.IsInstanceOfType(c));
        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            Collect(transform, includeInactive, found);
            return found.ToArray();
        }

        static void Collect<T>(Transform t, bool includeInactive, List<T> found)
        {
            if (!includeInactive && !t._gameObject.activeInHierarchy) return;
            found.AddRange(t._gameObject._components.Where(c => !c._destroyed).OfType<T>());
            foreach (var child in t._children) Collect(child, includeInactive, found);
        }

        /// <summary>
        /// An undefined tag gives an empty array here, whereas Unity throws a UnityException for a
        /// tag that is not defined in its tag manager.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) => EngineHost.SceneObjects(false).Where(g => g.tag == tag).ToArray();
    }

    public class Component : Object
    {
        internal GameObject _gameObject;

        public GameObject gameObject => _gameObject;
        public Transform transform => _gameObject?.transform;
        public override string name { get => _gameObject?.name; set { if (!(_gameObject is null)) _gameObject.name = value; } }
        public bool CompareTag(string tag) => _gameObject.CompareTag(tag);
        public Component GetComponent(Type type) => _gameObject.GetComponent(type);
        public T GetComponent<T>() => _gameObject.GetComponent<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => _gameObject.GetComponentsInChildren<T>(includeInactive);
    }

    public class Behaviour : Component
    {
        internal bool _enabled = true;

        public bool enabled
        {
            get => _enabled;
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                if (this is MonoBehaviour mb) EngineHost.EnabledChanged(mb);
            }
        }

    }

    public class MonoBehaviour : Behaviour
    {
        // _enabledState: OnEnable ran and OnDisable has not yet.
        internal bool _awoken, _started, _enabledState;

        public Coroutine StartCoroutine(IEnumerator routine) => Coroutine.Start(this, routine);
        public void StopCoroutine(Coroutine routine) => routine?.Stop();
        public void StopCoroutine(IEnumerator routine) => Coroutine.StopAll(this, routine);
        public void StopAllCoroutines() => Coroutine.StopAll(this, null);
        public static void print(object message) => Debug.Log(message);
    }
}
