// Stand-in for the Unity engine's Android bridge: every call into the native app prints one line "host> ..." for the player.
using System;
using System.Linq;

namespace UnityEngine
{
    public partial class AndroidJavaObject : IDisposable
    {
        internal string label;
        internal AndroidJavaObject() { }
        internal static string Text(object a) { return a == null ? "null" : a is AndroidJavaObject ? ((AndroidJavaObject)a).label : a is bool ? a.ToString().ToLowerInvariant() : a.ToString(); }
        internal void Host(string method, object[] args)
        {
            Engine.Output.WriteLine("host> " + label + "." + method + (args.Length == 0 ? "" : " " + string.Join(" ", args.Select(Text))));
        }
        public void Call(string method, params object[] args) { Host(method, args); }
        /// <summary>
        /// Unity's AndroidJavaObject calls into Java, but here each call only prints a line.
        /// CallStatic and GetStatic return a labelled object, an empty string or a default value,
        /// and Dispose releases nothing.
        /// </summary>
        public T CallStatic<T>(string method, params object[] args) { Host(method, args); return Empty<T>(label + "." + method); }
        public T GetStatic<T>(string field) { return Empty<T>(field); }
        static T Empty<T>(string label)
        {
            if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject { label = label };
            if (typeof(T) == typeof(string)) return (T)(object)"";
            return default(T);
        }
        public void Dispose() { }
    }

    public partial class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) { label = className; }
    }
}
