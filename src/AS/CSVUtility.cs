using System;
using System.Collections.Generic;
using UnityEngine;

namespace AS
{
    /// <summary>
    /// Helpers that turn CSV rows into dictionaries or lists. Null rows are always skipped.
    /// </summary>
    public static class CSVUtility
    {
        /// <summary>
        /// Dictionary Type으로 데이터를 가져오기..[csv to Dictionary]
        /// key type(primaryKey), value type(attirbute)
        /// </summary>
        public static Dictionary<K, T> LoadDictionary<K, T>(string filePath, string bundleName, bool async, bool resource, Action loadedCallback = null, bool isBundle = true) where T : class
        {
            // With async loading, this dictionary may still be empty on return. It is filled as
            // rows arrive, so read it after loadedCallback.
            Dictionary<K, T> dic = new Dictionary<K, T>();
            var mapper = new CSVUnityMapper<T>();
            mapper.Callback = (obj) =>
            {
                if (obj == null)
                {
                    return;
                }

                // K must match the primary key member's type (or an enum's underlying type), or the
                // unboxing cast throws InvalidCastException. With no key member the key stays
                // default(K): a second row then duplicates it, and a null key throws.
                K key = default(K);
                if (mapper._primaryKey._fieldInfo != null)
                {
                    key = (K)mapper._primaryKey._fieldInfo.GetValue(obj);
                }
                else if (mapper._primaryKey._propertyInfo != null)
                {
                    key = (K)mapper._primaryKey._propertyInfo.GetValue(obj, null);
                }

                // Dictionary.Add throws ArgumentException on a duplicate primary key, so each key
                // must be unique in the table.
                dic.Add(key, obj);
            };
            mapper.LoadPath(filePath, bundleName, async, resource, loadedCallback, isBundle);
            return dic;
        }

        public static List<T> LoadList<T>(string filePath, string bundleName, bool async, bool resource, Action loadedCallback = null, bool isBundle = true) where T : class
        {
            // As with LoadDictionary, an async load fills this list after the method returns.
            List<T> list = new List<T>();
            var mapper = new CSVUnityMapper<T>();
            mapper.Callback = (obj) =>
            {
                if (obj == null)
                {
                    return;
                }

                list.Add(obj);
            };
            mapper.LoadPath(filePath, bundleName, async, resource, loadedCallback, isBundle);
            return list;
        }

        /// <summary>
        /// Parses CSV text that is already in memory. It has the same key rules as LoadDictionary:
        /// matching key type, unique keys.
        /// </summary>
        public static Dictionary<K, T> DeserializeDictionary<K, T>(string data) where T : class
        {
            Dictionary<K, T> dic = new Dictionary<K, T>();
            var mapper = new CSVUnityMapper<T>();
            mapper.Callback = (obj) =>
            {
                if (obj == null)
                {
                    return;
                }

                K key = default(K);
                if (mapper._primaryKey._fieldInfo != null)
                {
                    key = (K)mapper._primaryKey._fieldInfo.GetValue(obj);
                }
                else if (mapper._primaryKey._propertyInfo != null)
                {
                    key = (K)mapper._primaryKey._propertyInfo.GetValue(obj, null);
                }

                dic.Add(key, obj);
            };
            mapper.Load(data);
            return dic;
        }

        /// <summary>
        /// Parses CSV text that is already in memory into a list, in row order.
        /// </summary>
        public static List<T> DeserializeList<T>(string data) where T : class
        {
            List<T> list = new List<T>();
            var mapper = new CSVUnityMapper<T>();
            mapper.Callback = (obj) =>
            {
                if (obj == null)
                {
                    return;
                }

                list.Add(obj);
            };

            mapper.Load(data);
            return list;
        }
    }
}
