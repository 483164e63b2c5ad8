// Stand-in for Unity's serialization rules: blank values of serialized fields and the field copy of Instantiate (engine stand-in).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Serialization
    {
        const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly object Keep = new object();

        // Game types: neither the engine stand-in nor the plug-in stand-ins.
        internal static bool IsGame(Type t)
        {
            string n = t.Assembly.GetName().Name;
            return n != "UnityEngine" && n != "Plugins";
        }

        static bool IsSystem(Type t) => (t.Namespace ?? "").StartsWith("System") || (t.Namespace ?? "").StartsWith("Microsoft");

        internal static bool IsDataClass(Type t) => t.IsClass && !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false) && !IsSystem(t)
            && !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t);

        static bool IsBase(Type t) => t == null || t == typeof(object) || t == typeof(ValueType) || t == typeof(Object) || t == typeof(Component)
            || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(ScriptableObject) || t == typeof(Transform);

        // Fields of the type chain below the engine base classes, base class first.
        internal static IEnumerable<FieldInfo> Fields(Type t)
        {
            var chain = new List<Type>();
            for (; !IsBase(t); t = t.BaseType) chain.Insert(0, t);
            return chain.SelectMany(x => x.GetFields(Declared));
        }

        internal static bool IsSerialized(FieldInfo f) => (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && !f.IsDefined(typeof(NonSerializedAttribute), false) && !f.IsInitOnly;

        internal static object New(Type t) => t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
            ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);

        // The game components of a scene or prefab get what a saved scene would hold in their null serialized fields.
        internal static void Fill(List<GameObject> scope)
        {
            var seen = new HashSet<object>(ReferenceEqualityComparer.Instance);
            bool asset = EngineHost._assetMode > 0;
            for (int i = 0; i < scope.Count; i++)
            {
                var go = scope[i];
                if (go._destroyed || go._isAsset != asset) continue;
                foreach (var c in go._components.ToArray())
                    if (c is MonoBehaviour && IsGame(c.GetType())) FillObject(c, go, scope, seen, new List<Type>());
            }
        }

        // owner null: data only (no Unity objects are created), as after JsonUtility.FromJson.
        internal static void FillObject(object o, GameObject owner, List<GameObject> scope, HashSet<object> seen, List<Type> path)
        {
            if (!seen.Add(o)) return;
            foreach (var f in Fields(o.GetType()))
            {
                if (!IsSerialized(f) || !IsGame(f.DeclaringType)) continue;
                var v = f.GetValue(o);
                var t = f.FieldType;
                if (v == null)
                {
                    v = Blank(t, f.Name, owner, scope, seen, path);
                    if (v != null) f.SetValue(o, v);
                }
                else if (IsDataClass(v.GetType())) FillObject(v, owner, scope, seen, path);
                else if (v is IList list && !(v is Object))
                {
                    foreach (var e in list)
                        if (e != null && IsDataClass(e.GetType())) FillObject(e, owner, scope, seen, path);
                }
                else if (t.IsValueType && !t.IsPrimitive && !t.IsEnum && IsGame(t))
                {
                    FillObject(v, owner, scope, seen, path);
                    f.SetValue(o, v);
                }
            }
        }

        static object Blank(Type t, string name, GameObject owner, List<GameObject> scope, HashSet<object> seen, List<Type> path)
        {
            if (t == typeof(string)) return "";
            if (t.IsArray) return t.GetArrayRank() == 1 ? Array.CreateInstance(t.GetElementType(), 0) : null;
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(t);
            // Where a serialized Unity object field is null, this stub fills it. A GameObject
            // field gets a new child named after the field. A game component field takes the first
            // matching component found in scope, or else a new child with that component added.
            // Other assets and ScriptableObjects are created and named after the field. Unity
            // leaves an unassigned object reference null.
            if (typeof(Object).IsAssignableFrom(t))
            {
                if (owner is null || t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour)) return null;
                if (t == typeof(GameObject)) return Child(owner, name);
                if (typeof(Component).IsAssignableFrom(t))
                {
                    if (IsGame(t))
                        foreach (var g in scope)
                        {
                            if (g._destroyed || g._isAsset != owner._isAsset) continue;
                            var found = g.GetComponent(t);
                            if (!(found is null)) return found;
                        }
                    return t.IsAbstract ? null : Child(owner, name).AddComponent(t);
                }
                if (t.IsAbstract) return null;
                var asset = typeof(ScriptableObject).IsAssignableFrom(t) ? ScriptableObject.CreateInstance(t) : (Object)Activator.CreateInstance(t, true);
                asset.name = name;
                if (asset is ScriptableObject) FillObject(asset, null, scope, seen, path);
                return asset;
            }
            // Nested serializable classes stop only when a class repeats on the current path,
            // while Unity stops at its fixed serialization depth limit of ten.
            if (!IsDataClass(t) || t.ContainsGenericParameters || path.Contains(t)) return null;
            var inst = New(t);
            path.Add(t);
            FillObject(inst, owner, scope, seen, path);
            path.RemoveAt(path.Count - 1);
            return inst;
        }

        static GameObject Child(GameObject owner, string name)
        {
            var go = new GameObject(name);
            go.transform.SetParent(owner.transform, false);
            return go;
        }

        // Instantiate's copy: every field of the type chain; Unity references into the clone are remapped,
        // serializable classes and collections are deep-copied; other objects keep the clone's own value.
        internal static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            // Every field of the type chain is copied here, including private unserialized fields
            // and delegates. Unity's Instantiate copies only serialized fields and leaves the rest
            // of the clone at their initial values.
            foreach (var f in Fields(from.GetType()))
            {
                var v = Copy(f.GetValue(from), map);
                if (!ReferenceEquals(v, Keep)) f.SetValue(to, v);
            }
        }

        static object Copy(object v, Dictionary<object, object> map)
        {
            if (v == null) return null;
            if (map.TryGetValue(v, out var done)) return done;
            var t = v.GetType();
            if (v is Object || t.IsPrimitive || t.IsEnum || v is string || v is decimal) return v;
            if (v is Delegate d)
            {
                var parts = d.GetInvocationList().Select(p => p.Target != null && map.TryGetValue(p.Target, out var target)
                    ? Delegate.CreateDelegate(p.GetType(), target, p.Method) : p);
                return Delegate.Combine(parts.ToArray());
            }
            if (v is Array a)
            {
                if (a.Rank != 1) return v;
                var na = Array.CreateInstance(t.GetElementType(), a.Length);
                map[v] = na;
                for (int i = 0; i < a.Length; i++) na.SetValue(Element(a.GetValue(i), map), i);
                return na;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var nl = (IList)Activator.CreateInstance(t);
                map[v] = nl;
                foreach (var e in (IList)v) nl.Add(Element(e, map));
                return nl;
            }
            if (t.IsValueType) return IsGame(t) ? CopyData(v, RuntimeHelpers.GetUninitializedObject(t), map) : v;
            return IsDataClass(t) ? CopyData(v, map[v] = New(t), map) : Keep;
        }

        static object Element(object e, Dictionary<object, object> map)
        {
            var c = Copy(e, map);
            return ReferenceEquals(c, Keep) ? e : c;
        }

        static object CopyData(object from, object to, Dictionary<object, object> map)
        {
            for (var t = from.GetType(); t != null && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
                foreach (var f in t.GetFields(Declared)) f.SetValue(to, Element(f.GetValue(from), map));
            return to;
        }
    }
}
