/*
 * Gathers types in its own assembly that derive from registered base types into a static lookup
 * keyed by full name, then adds them to a GameObject as components by that name. RegFilterType
 * must be called before InitFacotry, because the scan keeps only subclasses of base types already
 * in the filter list.
 */
using ElnoTor.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace ElnoTor.LSharp
{
    public static class SArComponentFactory
    {
        private static List<Type> filterTypes = new List<Type>();
        private static Dictionary<string, Type> factoryClassList = new Dictionary<string, Type>();

        public static void InitFacotry()
        {
            SArLog.Log("init factory...");
            // IsSubclassOf leaves out the base type itself, so a registered filter type can never
            // be created by its own name.
            var list = typeof(SArComponentFactory).Assembly.GetTypes().Where(o => isInFilteType(o));
            foreach (var t in list)
            {
                // Calling InitFacotry again skips names already stored instead of letting Add
                // throw on a duplicate key.
                if (factoryClassList.ContainsKey(t.FullName))
                {
                    continue;
                }
                factoryClassList.Add(t.FullName, t);
            }
        }

        private static bool isInFilteType(Type type)
        {
            return filterTypes.Any(o => type.IsSubclassOf(o));
        }

        public static Component Create(GameObject go, string className)
        {
            Type t = null;
            // Keys are full names, so className must include the namespace; an unknown name
            // returns null and leaves go unchanged.
            if (factoryClassList.TryGetValue(className, out t))
            {
                return go.AddComponent(t);
            }
            else
            {
                return null;
            }
        }

        public static void RegFilterType(Type type)
        {
            if (filterTypes.Contains(type))
            {
                return;
            }
            filterTypes.Add(type);
        }

        public static bool Contains(string className)
        {
            return factoryClassList.ContainsKey(className);
        }
    }
}
