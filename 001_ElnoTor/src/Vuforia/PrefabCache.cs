using System.Collections.Generic;

namespace Vuforia
{
    /// <summary>
    /// Prefabs taken from a bundle, kept under their augmentation path, with how many copies were
    /// made of each.
    /// </summary>
    public static class PrefabCache
    {
        public class CacheNode
        {
            public UnityEngine.Object Prefab;
            public int Count;
        }

        static readonly Dictionary<string, CacheNode> caches = new Dictionary<string, CacheNode>();

        /// <summary>
        /// Null when nothing is kept under the path.
        /// </summary>
        public static CacheNode Prefab(string path)
        {
            CacheNode node;
            if (path != null && caches.TryGetValue(path, out node) && node.Prefab != null)
            {
                return node;
            }
            return null;
        }

        public static void Add(string path, UnityEngine.Object prefab, int count)
        {
            caches[path] = new CacheNode { Prefab = prefab, Count = count };
        }
    }
}
