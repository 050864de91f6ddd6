// Stand-in for ToLua's small runtime types (LuaInterface namespace): LuaCSFunction, the callback
// attributes, EventObject/EventOp, LuaDelegate, LuaException, LuaByteBuffer and LuaMisc.
using System;
using System.Linq;
using System.Reflection;

namespace LuaInterface
{
    /// <summary>A C# function that Lua calls: reads its arguments from the stack of L and returns how many values it pushed.</summary>
    public delegate int LuaCSFunction(IntPtr L);

    /// <summary>Marks a LuaCSFunction for ahead-of-time marshalling; nothing to do here.</summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class MonoPInvokeCallbackAttribute : Attribute
    {
        public MonoPInvokeCallbackAttribute(Type type) { }
    }

    /// <summary>Marks a member that ToLua's wrap generator leaves out.</summary>
    [AttributeUsage(AttributeTargets.All)]
    public sealed class NoToLuaAttribute : Attribute { }

    public enum EventOp { None, Add, Sub }

    /// <summary>What a wrap hands Lua for a C# event; `ev + f` / `ev - f` in Lua set op and func (see LuaState's __add/__sub).</summary>
    public class EventObject
    {
        public EventOp op = EventOp.None;
        public LuaFunction func;
        public readonly string name;
        public EventObject(string name) { this.name = name; }
        public override string ToString() { return "event " + name; }
    }

    /// <summary>Base of the objects whose method a Lua-backed delegate calls; func is the Lua function.</summary>
    public class LuaDelegate
    {
        public LuaFunction func;
        public LuaDelegate(LuaFunction func) { this.func = func; }

        // Target of the delegates that ToLua.ToType builds for any delegate type.
        internal object Invoke(Type ret, object[] args)
        {
            func.BeginPCall();
            foreach (object a in args) func.Push(a);
            func.PCall();
            object r = ret == typeof(void) ? null : func.CheckObject(ret);
            func.EndPCall();
            return r;
        }
    }

    /// <summary>An error from Lua, or a C# error that Lua code is to see; Message is the Lua message.</summary>
    public class LuaException : Exception
    {
        public LuaException(string msg, Exception inner = null) : base(msg, inner) { }
    }

    /// <summary>A byte buffer that ToLua moves to and from Lua as a string.</summary>
    public struct LuaByteBuffer
    {
    }

    public static class LuaMisc
    {
        /// <summary>The current delegate behind event `name` of obj (its backing field).</summary>
        public static Delegate GetEventHandler(object obj, Type t, string name)
        {
            const BindingFlags all = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;
            for (Type k = t; k != null; k = k.BaseType)
            {
                FieldInfo f = k.GetField(name, all);
                if (f != null) return (Delegate)f.GetValue(f.IsStatic ? null : obj);
            }
            return null;
        }

        /// <summary>A C#-like name: nested types with '.', generics as Name&lt;A, B&gt;, arrays as T[].</summary>
        public static string GetTypeName(Type t)
        {
            if (t.IsArray) return GetTypeName(t.GetElementType()) + "[]";
            string name = (t.FullName ?? t.Name).Replace('+', '.');
            if (!t.IsGenericType) return name;
            name = name.Substring(0, name.IndexOf('`'));
            return name + "<" + string.Join(", ", t.GetGenericArguments().Select(GetTypeName)) + ">";
        }
    }
}
