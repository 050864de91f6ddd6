using System.Collections.Generic;
using UnityEngine;

namespace CybeVan.Core.Tool
{
    /// <summary>
    /// 对象池: keeps the objects a card loaded from its asset bundle, by trackable name, while
    /// the card is lost, so the next detection takes them back instead of loading again.
    /// </summary>
    public class GameObjectPool : SingletionUnity3d<GameObjectPool>
    {
        private Dictionary<string, List<GameObject>> pools = new Dictionary<string, List<GameObject>>();

        /// <summary>
        /// Takes the objects stored under name out of the pool. With nothing stored it returns a
        /// new empty list, which the caller may fill.
        /// </summary>
        public List<GameObject> Get(string name)
        {
            List<GameObject> list;
            if (pools.TryGetValue(name, out list))
            {
                pools.Remove(name);
                list.RemoveAll(o => o == null);
                return list;
            }
            return new List<GameObject>();
        }

        /// <summary>
        /// Stores the objects under name, hidden and parented to the pool, added to any already
        /// stored there.
        /// </summary>
        public void Set(string name, List<GameObject> objects)
        {
            if (objects == null || objects.Count == 0) return;
            List<GameObject> list;
            if (!pools.TryGetValue(name, out list))
            {
                list = new List<GameObject>();
                pools.Add(name, list);
            }
            foreach (var item in objects)
            {
                if (item == null || list.Contains(item)) continue;
                item.SetActive(false);
                item.transform.SetParent(transform);
                list.Add(item);
            }
        }
    }
}
