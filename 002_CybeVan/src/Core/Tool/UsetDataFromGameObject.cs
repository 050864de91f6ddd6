/*
 * Attaches one data object to any object through a static dictionary keyed by that object.
 */
using System.Collections.Generic;

namespace CybeVan.Core.Tool
{
    public static class UsetDataFromGameObject
    {
        private static Dictionary<object, object> caches = new Dictionary<object, object>();

        public static void Add(this object obj, object data)
        {
            if (obj == null)
                return;
            // A second Add with the same key replaces the earlier data instead of throwing.
            caches[obj] = data;
        }

        public static object Get(this object obj)
        {
            if (obj == null)
                return null;
            object retCache = null;
            if (caches.TryGetValue(obj, out retCache))
            {
                return retCache;
            }
            // A missing entry and a stored null both come back as null.
            return null;
        }
    }
}
