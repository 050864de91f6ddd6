using System.Collections.Generic;
using UnityEngine;

namespace Vuforia
{
    /// <summary>
    /// Objects kept between sightings of a card, under the card's trackable name.
    /// </summary>
    public static class GameObjectCachePool
    {
        static readonly Dictionary<string, GameObject> pool = new Dictionary<string, GameObject>();

        /// <summary>
        /// Null when nothing was kept under the key, or when the kept object was destroyed.
        /// </summary>
        public static GameObject Get(string key)
        {
            GameObject go;
            if (pool.TryGetValue(key, out go) && go != null)
            {
                return go;
            }
            return null;
        }

        public static void Set(string key, GameObject go)
        {
            pool[key] = go;
        }
    }
}
