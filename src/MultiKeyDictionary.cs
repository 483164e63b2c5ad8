/*
 * Dictionary of inner dictionaries for two-key lookups; reading an outer key through the indexer
 * creates an empty inner dictionary, while ContainsKey(key1, key2) checks both keys without adding
 * anything.
 */
using UnityEngine;
using System.Collections.Generic;


public class MultiKeyDictionary<T1, T2, T3> : Dictionary<T1, Dictionary<T2, T3>>
{
    public Dictionary<T2, T3> this[T1 key]
    {
        get
        {
            if (!base.ContainsKey(key))
            {
                base.Add(key, new Dictionary<T2, T3>());
            }

            Dictionary<T2, T3> val;
            base.TryGetValue(key, out val);
            return val;
        }
    }
    
    public bool ContainsKey(T1 key1, T2 key2)
    {
        Dictionary<T2, T3> val;
        base.TryGetValue(key1, out val);
        if(val == null)
        {
            return false;
        }

        return val.ContainsKey(key2);
    }
}
