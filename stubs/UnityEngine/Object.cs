// Stand-in for Unity's UnityEngine.Object, ScriptableObject and TextAsset (engine stand-in: no editor).
using System;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public class Object
    {
        static int _lastId;
        int _id = ++_lastId;
        string _name = "";
        internal bool _destroyed;

        public virtual string name { get => _name; set => _name = value; }
        public int GetInstanceID() => _id;
        public override string ToString() => name + " (" + GetType().FullName + ")";
        public override bool Equals(object other) => other is Object o ? this == o : other == null && !Alive(this);
        public override int GetHashCode() => _id;

        static bool Alive(Object o) => !ReferenceEquals(o, null) && !o._destroyed;
        public static bool operator ==(Object a, Object b) => Alive(a) && Alive(b) ? ReferenceEquals(a, b) : Alive(a) == Alive(b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => Alive(o);

        // Destroy happens at the end of the frame, after t seconds.
        public static void Destroy(Object obj, float t = 0f) => EngineHost.QueueDestroy(obj, t);
        /// <summary>
        /// The allowDestroyingAssets argument is ignored here, so any object is destroyed at once,
        /// whereas Unity refuses to destroy an asset unless this flag is true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets = false) => EngineHost.DestroyNow(obj);

        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (!ReferenceEquals(go, null)) go._dontDestroy = true;
        }

        public static Object Instantiate(Object original) => EngineHost.Clone(original, null);
        public static Object Instantiate(Object original, Transform parent) => EngineHost.Clone(original, parent);
        public static T Instantiate<T>(T original) where T : Object => (T)EngineHost.Clone(original, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)EngineHost.Clone(original, parent);

        internal Object CopyAsset()
        {
            var copy = (Object)MemberwiseClone();
            copy._id = ++_lastId;
            copy._name = name + "(Clone)";
            return copy;
        }

        // Only objects on active scene objects, in scene order, as Unity.
        public static Object[] FindObjectsOfType(Type type) => EngineHost.SceneObjects(false)
            .SelectMany<GameObject, Object>(g => type == typeof(GameObject) ? new Object[] { g } : g._components.Where(c => !c._destroyed && type.IsInstanceOfType(c)))
            .ToArray();
        public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
        public static Object FindObjectOfType(Type type) => FindObjectsOfType(type).FirstOrDefault();
        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
    }

    public class ScriptableObject : Object
    {
        /// <summary>
        /// Unity's CreateInstance also runs the new object's Awake and OnEnable, but this stub only
        /// constructs it.
        /// </summary>
        public static ScriptableObject CreateInstance(Type type) => (ScriptableObject)Activator.CreateInstance(type, true);
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
    }

    public class TextAsset : Object
    {
        byte[] _bytes;
        public TextAsset() : this("") { }
        public TextAsset(string text) => _bytes = Encoding.UTF8.GetBytes(text);
        internal TextAsset(byte[] bytes) => _bytes = bytes;
        public byte[] bytes => _bytes;
        // A UTF-8 byte order mark is dropped, as Unity does.
        public string text => new StreamReader(new MemoryStream(_bytes), Encoding.UTF8, true).ReadToEnd();
    }
}
