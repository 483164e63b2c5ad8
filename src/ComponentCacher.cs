/*
 * Caches components per GameObject in a static dictionary so repeated lookups can skip
 * GetComponent. A lookup returns the first cached entry that casts to T and still exists;
 * otherwise it calls GetComponent and caches any non-null result. Entries, including those of
 * destroyed objects, stay until ClearGlobalCache.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public static class ComponentCacher
{
    static Dictionary<GameObject, ArrayList> _caches = new Dictionary<GameObject, ArrayList>();

    public static T GetComponent<T>(GameObject go) where T : Component
    {
        if (_caches.TryGetValue(go, out var caches) == false)
        {
            _caches.Add(go, caches = new ArrayList());
        }

        for (int seek = 0, max = caches.Count; seek < max; seek++)
        {
            // "as T" also matches subclasses, so a cached derived component satisfies a request
            // for its base type.
            T value = caches[seek] as T;
            if (value)
            {
                return value;
            }
        }

        T result = go.GetComponent<T>();
        if (!ReferenceEquals(result, null))
        {
            caches.Add(result);
        }

        return result;
    }

    public static void ClearGlobalCache()
    {
        _caches.Clear();
    }

    public static T GetComponentGlobalCache<T>(this GameObject go) where T : Component
    {
        return GetComponent<T>(go);
    }

    public static T GetComponentGlobalCache<T>(this MonoBehaviour mono) where T : Component
    {
        return GetComponent<T>(mono is AS.CommonBehaviour behaviour ? behaviour.gameObject : mono.gameObject);
    }
}
