/*
 * Attaches string-keyed values to any object through a static dictionary that maps each object to
 * a SortedDictionary of its entries. Lookups use the object's Equals and GetHashCode, so objects
 * that compare equal share one set of entries.
 */
using UnityEngine;
using System.Collections.Generic;

namespace ElnoTor.Core
{
    public static class SArExtendSaveData
    {
        /// <summary>
        /// Unlike the queue in SArCache, no lock guards this shared dictionary.
        /// </summary>
        private static Dictionary<object, SortedDictionary<string, object>> caches = new Dictionary<object, SortedDictionary<string, object>>();

        /// <summary>
        /// 设置扩展数据
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="key"></param>
        /// <param name="value"></param>
        public static void SetExtendData(this object obj, string key, object value)
        {
            SortedDictionary<string, object> dataItem = null;

            // A null obj makes TryGetValue throw ArgumentNullException, and a null key throws on
            // the assignment below.
            if (!caches.TryGetValue(obj, out dataItem))
            {
                dataItem = new SortedDictionary<string, object>();
                caches.Add(obj, dataItem);
            }

            // Setting an existing key replaces its value.
            dataItem[key] = value;
        }

        /// <summary>
        /// 读取某个键值对的值
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        public static object GetExtendData(this object obj, string key)
        {
            SortedDictionary<string, object> dataItem = null;
            if (caches.TryGetValue(obj, out dataItem))
            {
                object value = null;

                if (dataItem.TryGetValue(key, out value))
                {
                    return value;
                }
            }

            // Returns null for an unknown object, an unknown key and a stored null alike, so
            // callers cannot tell these cases apart.
            return null;
        }
    }
}
