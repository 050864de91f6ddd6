// Stand-in for the Unity engine's serializer: serialized fields set from a bundle's JSON, and copied by Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    internal static class Serializer
    {
        const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static GameObject BuildObject(JsonElement def, List<KeyValuePair<Component, JsonElement>> fields)
        {
            string name = def.TryGetProperty("name", out JsonElement n) ? n.GetString() : "GameObject";
            bool rect = def.TryGetProperty("components", out JsonElement cs) && cs.EnumerateArray().Any(c => c.GetProperty("type").GetString() == "UnityEngine.RectTransform");
            GameObject g = new GameObject(name, rect);
            if (def.TryGetProperty("active", out JsonElement a)) g.activeSelfValue = a.GetBoolean();
            if (def.TryGetProperty("tag", out JsonElement tg)) g.tag = tg.GetString();
            if (def.TryGetProperty("layer", out JsonElement ly)) g.layer = ly.GetInt32();
            if (def.TryGetProperty("position", out JsonElement p)) g.tr.localPosition = (Vector3)ToValue(p, typeof(Vector3), null);
            if (def.TryGetProperty("rotation", out JsonElement r)) g.tr.localRotation = r.GetArrayLength() == 3 ? Quaternion.Euler((Vector3)ToValue(r, typeof(Vector3), null)) : (Quaternion)ToValue(r, typeof(Quaternion), null);
            if (def.TryGetProperty("scale", out JsonElement s)) g.tr.localScale = (Vector3)ToValue(s, typeof(Vector3), null);
            if (def.TryGetProperty("components", out cs))
                foreach (JsonElement c in cs.EnumerateArray())
                {
                    string tn = c.GetProperty("type").GetString();
                    Type t = Engine.FindType(tn);
                    if (t == null) { Debug.LogWarning("The referenced script (" + tn + ") on this Behaviour is missing!"); continue; }
                    Component comp = typeof(Transform).IsAssignableFrom(t) ? g.tr : g.AddComponent(t);
                    if (c.TryGetProperty("enabled", out JsonElement en) && comp is Behaviour) ((Behaviour)comp).enabledValue = en.GetBoolean();
                    if (c.TryGetProperty("fields", out JsonElement f)) fields.Add(new KeyValuePair<Component, JsonElement>(comp, f));
                }
            if (def.TryGetProperty("children", out JsonElement ch))
                foreach (JsonElement c in ch.EnumerateArray())
                {
                    GameObject cg = BuildObject(c, fields);
                    Engine.roots.Remove(cg); cg.tr.parentTr = g.tr; g.tr.children.Add(cg.tr);
                }
            return g;
        }

        class Ctx { public GameObject[] roots; public AssetBundle bundle; }

        internal static void ApplyFields(List<KeyValuePair<Component, JsonElement>> fields, GameObject[] roots, AssetBundle bundle)
        {
            Ctx ctx = new Ctx { roots = roots, bundle = bundle };
            foreach (var kv in fields) SetMembers(kv.Key, kv.Value, ctx);
        }

        static void SetMembers(object target, JsonElement fields, Ctx ctx)
        {
            foreach (JsonProperty p in fields.EnumerateObject())
            {
                MemberInfo m = FindMember(target.GetType(), p.Name);
                if (m == null) { Debug.LogWarning("No serialized field " + p.Name + " on " + target.GetType().FullName); continue; }
                Type t = m is FieldInfo ? ((FieldInfo)m).FieldType : ((PropertyInfo)m).PropertyType;
                object v = ToValue(p.Value, t, ctx);
                if (m is FieldInfo) ((FieldInfo)m).SetValue(target, v); else ((PropertyInfo)m).SetValue(target, v);
            }
        }

        static MemberInfo FindMember(Type type, string name)
        {
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, All); if (f != null && !f.IsInitOnly) return f;
                PropertyInfo p = t.GetProperty(name, All); if (p != null && p.CanWrite && p.GetIndexParameters().Length == 0) return p;
            }
            return null;
        }

        static object ToValue(JsonElement v, Type t, Ctx ctx)
        {
            if (v.ValueKind == JsonValueKind.Null) return t.IsValueType ? Activator.CreateInstance(t) : null;
            if (t == typeof(string)) return v.ValueKind == JsonValueKind.String ? v.GetString() : v.ToString();
            if (t == typeof(bool)) return v.GetBoolean();
            if (t.IsEnum) return v.ValueKind == JsonValueKind.String ? Enum.Parse(t, v.GetString(), true) : Enum.ToObject(t, v.GetInt64());
            if (t.IsPrimitive || t == typeof(decimal)) return Convert.ChangeType(v.ValueKind == JsonValueKind.String ? (object)v.GetString() : v.GetDouble(), t, System.Globalization.CultureInfo.InvariantCulture);
            if (t == typeof(Vector2) || t == typeof(Vector3) || t == typeof(Vector4) || t == typeof(Quaternion) || t == typeof(Color) || t == typeof(Rect))
            {
                float[] f = v.EnumerateArray().Select(x => (float)x.GetDouble()).ToArray();
                Func<int, float> at = i => i < f.Length ? f[i] : (t == typeof(Color) || t == typeof(Quaternion)) && i == 3 ? 1 : 0;
                if (t == typeof(Vector2)) return new Vector2(at(0), at(1));
                if (t == typeof(Vector3)) return new Vector3(at(0), at(1), at(2));
                if (t == typeof(Vector4)) return new Vector4(at(0), at(1), at(2), at(3));
                if (t == typeof(Quaternion)) return new Quaternion(at(0), at(1), at(2), at(3));
                if (t == typeof(Rect)) return new Rect(at(0), at(1), at(2), at(3));
                return new Color(at(0), at(1), at(2), at(3));
            }
            if (typeof(Object).IsAssignableFrom(t)) return Resolve(v.GetString(), t, ctx);
            if (t.IsArray)
            {
                Type e = t.GetElementType(); JsonElement[] items = v.EnumerateArray().ToArray();
                Array arr = Array.CreateInstance(e, items.Length);
                for (int i = 0; i < items.Length; i++) arr.SetValue(ToValue(items[i], e, ctx), i);
                return arr;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList l = (IList)Activator.CreateInstance(t); Type e = t.GetGenericArguments()[0];
                foreach (JsonElement x in v.EnumerateArray()) l.Add(ToValue(x, e, ctx));
                return l;
            }
            object o = Activator.CreateInstance(t, true);
            if (v.ValueKind == JsonValueKind.Object) SetMembers(o, v, ctx);
            return o;
        }

        static Object Resolve(string name, Type t, Ctx ctx)
        {
            if (string.IsNullOrEmpty(name) || ctx == null) return null;
            if (t.IsAssignableFrom(typeof(GameObject)) || typeof(Component).IsAssignableFrom(t))
            {
                foreach (GameObject r in ctx.roots)
                {
                    GameObject g = Engine.Hierarchy(r).FirstOrDefault(x => x.name == name) ?? (r.transform.Find(name) != null ? r.transform.Find(name).gameObject : null);
                    if (g == null) continue;
                    if (t == typeof(GameObject) || t == typeof(Object)) return g;
                    Component c = g.GetComponent(t); if (c != null) return c;
                }
            }
            foreach (AssetBundle b in ctx.bundle != null ? new[] { ctx.bundle }.Concat(AssetBundle.loaded) : AssetBundle.loaded)
            {
                Object o = b.FindAsset(name, t); if (o != null) return o;
            }
            Debug.LogWarning("Reference '" + name + "' (" + t.Name + ") not found in the bundle");
            return null;
        }

        // ---- Instantiate's copy ----
        static bool Serialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsNotSerialized || typeof(Delegate).IsAssignableFrom(f.FieldType)) return false;
            if (f.DeclaringType.Assembly == typeof(Object).Assembly) return true;
            return f.IsPublic || f.GetCustomAttributes(typeof(SerializeField), true).Length > 0;
        }
        static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(All)) if (Serialized(f)) yield return f;
        }
        internal static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in Fields(src.GetType()))
            {
                if (src is Transform && (f.Name == "parentTr" || f.Name == "children")) continue;
                f.SetValue(dst, CopyValue(f.GetValue(src), map, 0));
            }
        }
        static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
        {
            if (v == null) return null;
            if (v is Object) { Object m; return map.TryGetValue((Object)v, out m) ? m : v; }
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || t.IsValueType && t.Namespace == "UnityEngine") return v;
            if (depth > 8) return v;
            if (v is Array)
            {
                Array a = (Array)v; Array r = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) r.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
                return r;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList l = (IList)Activator.CreateInstance(t); foreach (object x in (IList)v) l.Add(CopyValue(x, map, depth + 1)); return l;
            }
            if (t.GetCustomAttributes(typeof(SerializableAttribute), false).Length > 0 && !t.IsValueType && t.GetConstructor(Type.EmptyTypes) != null)
            {
                object o = Activator.CreateInstance(t);
                for (Type b = t; b != null && b != typeof(object); b = b.BaseType)
                    foreach (FieldInfo f in b.GetFields(All)) if (!f.IsStatic && !f.IsInitOnly) f.SetValue(o, CopyValue(f.GetValue(v), map, depth + 1));
                return o;
            }
            // Any other reference type, such as a Dictionary or a class without [Serializable],
            // ends up shared between source and copy. Unity does not serialize such fields, so its
            // copy does not receive the source's object.
            return v;
        }
    }
}
