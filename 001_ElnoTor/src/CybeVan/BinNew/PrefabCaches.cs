/*
 * Keeps lists of instantiated GameObjects keyed by node id in one shared instance, which
 * ModelShow.DefaultLoadModelInCaches fills. SetCaches stores a list and evicts a batch of entries
 * once the count reaches maxCacheNum. GetCaches hands a list out and forgets it, while
 * FindInCaches only looks up a single object by name.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using CybeVan.Core.Tool;

namespace CybeVan.BinNew
{
    public class PrefabCaches : Singletion<PrefabCaches>
    {
        public List<GameObject> prefabs;

        Queue<ulong> ids = new Queue<ulong>();

        private Dictionary<ulong, List<GameObject>> caches = new Dictionary<ulong, List<GameObject>>();

        [SerializeField]
        int maxCacheNum = 10;

        protected override void Init()
        {
            base.Init();

        }

        /// <summary>
        /// A duplicate id keeps the list already stored and destroys the newly passed objects, so
        /// the caller must not use them afterwards.
        /// </summary>
        public static void SetCaches(ulong id, List<GameObject> prefabs)
        {
            List<GameObject> gos = null;
            if (Instance.caches.TryGetValue(id, out gos))
            {
                foreach (var p in prefabs)
                {
                    Object.Destroy(p);
                }
                return;
            }
            // Eviction starts only when the count equals maxCacheNum. Keys are queued in the
            // dictionary's enumeration order, and the loop breaks after queuing the key at i ==
            // maxCacheNum / 2. With the default of 10, six entries are evicted, and adding the new
            // one leaves five.
            if (Instance.caches.Count == Instance.maxCacheNum)
            {
                int i = 0;
                foreach (var key in Instance.caches.Keys)
                {
                    Instance.ids.Enqueue(key);
                    if (i++ == Instance.maxCacheNum / 2)
                    {
                        break;
                    }
                }
                while (Instance.ids.Count > 0)
                {
                    // Evicted lists are dropped from the dictionary and their GameObjects are
                    // destroyed here, except the waiting screen, which WaitUi keeps showing.
                    var evictId = Instance.ids.Dequeue();
                    List<GameObject> evicted = null;
                    if (Instance.caches.TryGetValue(evictId, out evicted) && evicted != null)
                    {
                        foreach (var e in evicted)
                        {
                            if (e != null && evictId != Assets.Test.WaitUi.UiId)
                            {
                                Object.Destroy(e);
                            }
                        }
                    }
                    Instance.caches.Remove(evictId);
                }
                System.GC.Collect();
            }
            Instance.caches[id] = prefabs;
        }

        /// <summary>
        /// Empties the cache at a new start, whose scene change destroys the cached objects.
        /// </summary>
        public static void Clear()
        {
            // Only the references are dropped here; no GameObject is destroyed by this call.
            Instance.caches.Clear();
        }

        public static List<GameObject> GetCaches(ulong id)
        {
            if (id < ( ulong )0)
            {
                return null;
            }
            List<GameObject> gos = null;
            if (Instance.caches.TryGetValue(id, out gos))
            {
                // Retrieval removes the entry and passes ownership of the list to the caller, so a
                // second call with the same id returns null.
                Instance.caches.Remove(id);
                return gos;
            }
            return null;
        }

        public static GameObject FindInCaches(ulong id, string name)
        {
            List<GameObject> gos = null;
            if (Instance.caches.TryGetValue(id, out gos))
            {
                // The entry stays cached. The first non-null object whose name equals name exactly
                // is returned, or null if none matches.
                return gos.FirstOrDefault((GameObject o) =>
                {
                    return o != null && o.name == name;
                });
            }
            return null;
        }
    }
}
