// Stand-in for ToLua's stack helpers, ToLua and LuaDLL (the tolua native API), over KeraLua; and the
// reflection that gives Lua the members of the C# objects that it holds.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using KeraLua;

namespace LuaInterface
{
    public static class ToLua
    {
        public static void CheckArgsCount(IntPtr L, int count)
        {
            int n = Lua.FromIntPtr(L).GetTop();
            if (n != count) throw new LuaException(string.Format("no overload for method takes '{0}' arguments", n));
        }

        public static object CheckObject(IntPtr L, int stackPos, Type type)
        {
            object v;
            if (!ToType(L, stackPos, type, out v)) throw ArgError(L, stackPos, LuaMisc.GetTypeName(type));
            return v;
        }

        /// <summary>As CheckObject; a destroyed engine object reads as null.</summary>
        public static object CheckUnityObject(IntPtr L, int stackPos, Type type)
        {
            object v = CheckObject(L, stackPos, type);
            UnityEngine.Object u = v as UnityEngine.Object;
            return u != null && u == null ? null : v;
        }

        public static string CheckString(IntPtr L, int stackPos) { return (string)CheckObject(L, stackPos, typeof(string)); }

        public static LuaFunction CheckLuaFunction(IntPtr L, int stackPos) { return (LuaFunction)CheckObject(L, stackPos, typeof(LuaFunction)); }

        /// <summary>nil, boolean, number (double), string, C# object, function (LuaFunction); a table reads as null.</summary>
        public static object ToObject(IntPtr L, int stackPos)
        {
            Lua l = Lua.FromIntPtr(L);
            object o;
            // Unlike tolua, which reads a table as a LuaTable, this stub sends a table to the
            // default case and returns null.
            switch (l.Type(stackPos))
            {
                case LuaType.Boolean: return l.ToBoolean(stackPos);
                case LuaType.Number: return l.ToNumber(stackPos);
                case LuaType.String: return l.ToString(stackPos, false);
                case LuaType.Function: return LuaState.Get(L).GetFunctionRef(l, stackPos);
                case LuaType.UserData: return LuaState.Get(L).TryGetObject(l, stackPos, out o) ? o : null;
                default: return null;
            }
        }

        /// <summary>Pushes any value: null as nil, bool, numbers, strings, LuaFunction as the function, else a C# object handle.</summary>
        public static void Push(IntPtr L, object o)
        {
            Lua l = Lua.FromIntPtr(L);
            if (o == null) { l.PushNil(); return; }
            if (o is bool) { l.PushBoolean((bool)o); return; }
            if (o is string) { l.PushString((string)o); return; }
            LuaFunction f = o as LuaFunction;
            if (f != null) { l.RawGetInteger(LuaRegistry.Index, f.reference); return; }
            TypeCode code = Type.GetTypeCode(o.GetType());
            // Unity value types such as Vector3 take this branch and go out as C# object handles,
            // whereas tolua pushes them as Lua tables.
            if (o is Enum || code < TypeCode.SByte || code > TypeCode.Decimal) { LuaState.Get(L).PushObject(l, o); return; }
            if (code == TypeCode.UInt64 && (ulong)o > long.MaxValue) l.PushNumber((ulong)o);
            else if (code <= TypeCode.UInt64) l.PushInteger(Convert.ToInt64(o));
            else LuaDLL.lua_pushnumber(L, Convert.ToDouble(o));
        }

        public static void PushObject(IntPtr L, object o) { Push(L, o); }

        internal static LuaException ArgError(IntPtr L, int i, string expected)
        {
            Lua l = Lua.FromIntPtr(L);
            object o;
            string got = LuaState.Get(L).TryGetObject(l, i, out o) && o != null ? LuaMisc.GetTypeName(o.GetType()) : l.TypeName(l.Type(i));
            return new LuaException(string.Format("bad argument #{0} ({1} expected, got {2})", i, expected, got));
        }

        // The C# object at index 1 (the receiver of a metamethod).
        internal static object CheckSelf(IntPtr L)
        {
            object o;
            if (!LuaState.Get(L).TryGetObject(Lua.FromIntPtr(L), 1, out o) || o == null) throw ArgError(L, 1, "object");
            return o;
        }

        internal static object[] Results(Lua l, int from)
        {
            object[] r = new object[Math.Max(0, l.GetTop() - from + 1)];
            for (int i = 0; i < r.Length; i++) r[i] = ToObject(l.Handle, from + i);
            return r;
        }

        /// <summary>Converts the Lua value at i to type t (numbers to any numeric or enum type, functions to LuaFunction or a delegate).</summary>
        internal static bool ToType(IntPtr L, int i, Type t, out object v)
        {
            Lua l = Lua.FromIntPtr(L);
            v = null;
            LuaType lt = l.Type(i);
            if (lt <= LuaType.Nil) return !t.IsValueType || Nullable.GetUnderlyingType(t) != null;
            t = Nullable.GetUnderlyingType(t) ?? t;
            switch (lt)
            {
                case LuaType.Boolean:
                    v = l.ToBoolean(i);
                    return t == typeof(bool) || t == typeof(object);
                case LuaType.Number:
                    TypeCode code = Type.GetTypeCode(t);
                    if (t == typeof(object)) v = l.ToNumber(i);
                    else if (t.IsEnum) v = Enum.ToObject(t, l.IsInteger(i) ? l.ToInteger(i) : (long)l.ToNumber(i));
                    else if (t == typeof(string)) v = l.ToString(i, false);
                    else if (code >= TypeCode.SByte && code <= TypeCode.UInt64)
                        v = l.IsInteger(i) ? Convert.ChangeType(l.ToInteger(i), t) : Convert.ChangeType(Math.Truncate(l.ToNumber(i)), t);
                    else if (code >= TypeCode.Single && code <= TypeCode.Decimal) v = Convert.ChangeType(l.ToNumber(i), t);
                    return v != null;
                case LuaType.String:
                    v = l.ToString(i, false);
                    return t == typeof(string) || t == typeof(object);
                case LuaType.Function:
                    if (t != typeof(LuaFunction) && t != typeof(object) && !typeof(Delegate).IsAssignableFrom(t)) return false;
                    LuaFunction f = LuaState.Get(L).GetFunctionRef(l, i);
                    v = t == typeof(LuaFunction) || t == typeof(object) ? (object)f : MakeDelegate(t, f);
                    return true;
                case LuaType.UserData:
                    return LuaState.Get(L).TryGetObject(l, i, out v) && t.IsInstanceOfType(v);
            }
            return false;
        }

        // A delegate of type t whose Target is a LuaDelegate calling f.
        static Delegate MakeDelegate(Type t, LuaFunction f)
        {
            MethodInfo invoke = t.GetMethod("Invoke");
            ParameterExpression[] ps = invoke.GetParameters().Select(p => Expression.Parameter(p.ParameterType, p.Name)).ToArray();
            MethodInfo call = typeof(LuaDelegate).GetMethod("Invoke", BindingFlags.NonPublic | BindingFlags.Instance);
            Expression body = Expression.Call(Expression.Constant(new LuaDelegate(f)), call, Expression.Constant(invoke.ReturnType),
                Expression.NewArrayInit(typeof(object), ps.Select(p => Expression.Convert(p, typeof(object)))));
            if (invoke.ReturnType != typeof(void)) body = Expression.Convert(body, invoke.ReturnType);
            return Expression.Lambda(t, body, ps).Compile();
        }
    }

    /// <summary>The tolua native calls that the wraps make. Errors are returned (-1 with the message on top), never raised from C#.</summary>
    public static class LuaDLL
    {
        /// <summary>
        /// Unlike tolua, where this call raises the Lua error and does not return to the wrap, this
        /// stub only pushes msg (or e.Message when msg is null) and returns -1.
        /// </summary>
        public static int toluaL_exception(IntPtr L, Exception e, string msg = null)
        {
            Lua.FromIntPtr(L).PushString(msg ?? e.Message);
            return -1;
        }

        /// <summary>
        /// Unlike tolua's luaL_throw, which raises a Lua error, this stub only pushes the message
        /// and returns -1.
        /// </summary>
        public static int luaL_throw(IntPtr L, string message)
        {
            Lua.FromIntPtr(L).PushString(message);
            return -1;
        }

        // Integral values go in as Lua integers, so that they print as LuaJIT (ToLua's Lua) prints them: 5, not 5.0.
        public static void lua_pushnumber(IntPtr L, double number)
        {
            Lua l = Lua.FromIntPtr(L);
            if (Math.Floor(number) == number && Math.Abs(number) < 9.2e18) l.PushInteger((long)number);
            else l.PushNumber(number);
        }

        public static void lua_pushinteger(IntPtr L, long n) { Lua.FromIntPtr(L).PushInteger(n); }

        public static void lua_pushboolean(IntPtr L, bool value) { Lua.FromIntPtr(L).PushBoolean(value); }

        public static void lua_pushstring(IntPtr L, string str) { Lua.FromIntPtr(L).PushString(str); }

        public static int lua_isuserdata(IntPtr L, int idx) { return Lua.FromIntPtr(L).IsUserData(idx) ? 1 : 0; }

        public static double luaL_checknumber(IntPtr L, int stackPos)
        {
            double? d = Lua.FromIntPtr(L).ToNumberX(stackPos);
            // tolua's luaL_checknumber raises a native Lua argument error; this stub throws a C#
            // LuaException instead. As in Lua, ToNumberX still accepts a numeric string such as
            // "3".
            if (d == null) throw ToLua.ArgError(L, stackPos, "number");
            return d.Value;
        }

        public static bool luaL_checkboolean(IntPtr L, int stackPos)
        {
            Lua l = Lua.FromIntPtr(L);
            // This stub throws a C# LuaException here, where tolua raises a Lua argument error
            // natively.
            if (l.Type(stackPos) != LuaType.Boolean) throw ToLua.ArgError(L, stackPos, "boolean");
            return l.ToBoolean(stackPos);
        }
    }

    // Members of C# objects by reflection: fields, properties, methods (overload picked by the
    // arguments), indexers and operators.
    static class Reflect
    {
        const BindingFlags Inst = BindingFlags.Public | BindingFlags.Instance;

        internal static bool TryGet(object o, string name, out object value, out bool isMethod)
        {
            value = null;
            isMethod = false;
            foreach (MemberInfo m in Types(o).SelectMany(t => t.GetMember(name, MemberTypes.Field | MemberTypes.Property | MemberTypes.Method, Inst)))
            {
                FieldInfo f = m as FieldInfo;
                PropertyInfo p = m as PropertyInfo;
                if (f != null) { value = f.GetValue(o); return true; }
                if (p != null && p.CanRead && p.GetIndexParameters().Length == 0) { value = p.GetValue(o); return true; }
                if (m is MethodInfo) isMethod = true;
            }
            return isMethod;
        }

        internal static bool TrySet(IntPtr L, object o, string name, int valueIndex)
        {
            foreach (MemberInfo m in Types(o).SelectMany(t => t.GetMember(name, MemberTypes.Field | MemberTypes.Property, Inst)))
            {
                FieldInfo f = m as FieldInfo;
                PropertyInfo p = m as PropertyInfo;
                if (f != null && !f.IsInitOnly) { f.SetValue(o, ToLua.CheckObject(L, valueIndex, f.FieldType)); return true; }
                if (p != null && p.CanWrite && p.GetIndexParameters().Length == 0) { p.SetValue(o, ToLua.CheckObject(L, valueIndex, p.PropertyType)); return true; }
            }
            return false;
        }

        // o[key]: arrays by number, else an indexer whose parameter the key converts to.
        internal static bool TryGetItem(IntPtr L, object o, int keyIndex, out object value)
        {
            value = null;
            object key;
            Array a = o as Array;
            if (a != null && ToLua.ToType(L, keyIndex, typeof(int), out key)) { value = a.GetValue((int)key); return true; }
            foreach (PropertyInfo p in Indexers(o))
                if (p.CanRead && ToLua.ToType(L, keyIndex, p.GetIndexParameters()[0].ParameterType, out key)) { value = p.GetValue(o, new[] { key }); return true; }
            return false;
        }

        internal static bool TrySetItem(IntPtr L, object o, int keyIndex, int valueIndex)
        {
            object key;
            Array a = o as Array;
            if (a != null && ToLua.ToType(L, keyIndex, typeof(int), out key))
            {
                a.SetValue(ToLua.CheckObject(L, valueIndex, a.GetType().GetElementType()), (int)key);
                return true;
            }
            foreach (PropertyInfo p in Indexers(o))
                if (p.CanWrite && ToLua.ToType(L, keyIndex, p.GetIndexParameters()[0].ParameterType, out key))
                {
                    p.SetValue(o, ToLua.CheckObject(L, valueIndex, p.PropertyType), new[] { key });
                    return true;
                }
            return false;
        }

        static IEnumerable<PropertyInfo> Indexers(object o)
        {
            return Types(o).SelectMany(t => t.GetProperties(Inst)).Where(p => p.GetIndexParameters().Length == 1);
        }

        // The object's class, then its interfaces (whose members a class may implement privately, as iterators do).
        static IEnumerable<Type> Types(object o)
        {
            return new[] { o.GetType() }.Concat(o.GetType().GetInterfaces());
        }

        internal static int CallMethod(IntPtr L, object self, string name, int first)
        {
            foreach (MethodInfo m in Types(self).SelectMany(t => t.GetMethods(Inst)))
            {
                if (m.Name != name || m.ContainsGenericParameters) continue;
                int n = TryInvoke(L, self, m, first);
                if (n >= 0) return n;
            }
            throw new LuaException(string.Format("no overload of {0}.{1} takes these {2} argument(s)",
                LuaMisc.GetTypeName(self.GetType()), name, Math.Max(0, Lua.FromIntPtr(L).GetTop() - first + 1)));
        }

        static readonly Dictionary<string, string> operators = new Dictionary<string, string> {
            { "__add", "op_Addition" }, { "__sub", "op_Subtraction" }, { "__mul", "op_Multiply" }, { "__div", "op_Division" },
            { "__unm", "op_UnaryNegation" }, { "__lt", "op_LessThan" }, { "__le", "op_LessThanOrEqual" } };

        // rawop(e, a, b) with a and/or b C# objects: the operator method of either type.
        internal static int Operator(IntPtr L, string e, object a, object b)
        {
            if (e == "__unm") Lua.FromIntPtr(L).SetTop(2);
            foreach (object o in new[] { a, b })
            {
                if (o == null) continue;
                foreach (MethodInfo m in o.GetType().GetMethods(BindingFlags.Public | BindingFlags.Static))
                {
                    if (m.Name != operators[e]) continue;
                    int n = TryInvoke(L, null, m, 2);
                    if (n >= 0) return n;
                }
            }
            throw new LuaException("no operator " + operators[e] + " for these operands");
        }

        /// <summary>Calls m with the Lua values from index first on; -1 if they do not fit its parameters.</summary>
        internal static int TryInvoke(IntPtr L, object target, MethodInfo m, int first)
        {
            ParameterInfo[] ps = m.GetParameters();
            int given = Math.Max(0, Lua.FromIntPtr(L).GetTop() - first + 1);
            if (given > ps.Length) return -1;
            object[] args = new object[ps.Length];
            for (int i = 0; i < ps.Length; i++)
            {
                if (ps[i].ParameterType.IsByRef) return -1;
                if (i < given) { if (!ToLua.ToType(L, first + i, ps[i].ParameterType, out args[i])) return -1; }
                else if (ps[i].HasDefaultValue) args[i] = ps[i].DefaultValue;
                else return -1;
            }
            object r = m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
            if (m.ReturnType == typeof(void)) return 0;
            ToLua.Push(L, r);
            return 1;
        }
    }
}
