// Stand-in for ToLua's LuaState: one Lua 5.4 state (KeraLua), the static libraries and classes that
// the wraps register, the table of C# objects handed to Lua and their metatable (members by reflection).
//
// Lua errors are never raised from C# (a longjmp across managed frames is not safe on .NET): a C#
// function that fails returns [ERR, message] and the Lua function wrapped around it raises the error.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using KeraLua;

namespace LuaInterface
{
    public class LuaState : IDisposable
    {
        static readonly Dictionary<IntPtr, LuaState> states = new Dictionary<IntPtr, LuaState>();

        internal Lua lua;
        // Keeps the native-callable delegates alive while Lua holds them.
        readonly List<KeraLua.LuaFunction> callbacks = new List<KeraLua.LuaFunction>();
        // C# objects by handle id; back maps a reference object to its live handle.
        readonly Dictionary<int, object> objects = new Dictionary<int, object>();
        readonly Dictionary<object, int> back = new Dictionary<object, int>(ReferenceEqualityComparer.Instance);
        int nextId;
        // LuaFunction objects by registry reference (one per Lua function).
        internal readonly Dictionary<int, LuaFunction> funcs = new Dictionary<int, LuaFunction>();
        readonly List<LuaFunction> delayed = new List<LuaFunction>();
        // Registry references: error sentinel, wrap(raw), lib finisher, userdata cache (weak), function -> ref.
        int errRef, wrapRef, libRef, cacheRef, funcRefsRef;
        const string ObjectMeta = "LuaInterface.object";

        const string Boot = @"
local ERR, mt, rawindex, rawnewindex, rawcall, rawop, rawgc = ...
local rawequal, error, tostring, setmetatable = rawequal, error, tostring, setmetatable
local function chk(a, ...)
  if rawequal(a, ERR) then error((...), 2) end
  return a, ...
end
local function wrap(raw) return function(...) return chk(raw(...)) end end
local methods = {}
mt.__index = function(o, k)
  local m, v = rawindex(o, k)
  if rawequal(m, ERR) then error(v, 2) end
  if not m then return v end
  local f = methods[k]
  if not f then f = function(...) return chk(rawcall(k, ...)) end; methods[k] = f end
  return f
end
mt.__newindex = wrap(rawnewindex)
mt.__gc = rawgc
for _, e in ipairs({'__add', '__sub', '__mul', '__div', '__unm', '__lt', '__le', '__eq', '__tostring', '__call'}) do
  mt[e] = function(...) return chk(rawop(e, ...)) end
end
local function finishlib(t, get, set)
  setmetatable(t, {
    __index = function(t, k)
      local g = get[k]
      if g then return g(t) end
      error('field or property ' .. tostring(k) .. ' does not exist', 2)
    end,
    __newindex = function(t, k, v)
      local s = set[k]
      if s then return s(t, v) end
      error('field or property ' .. tostring(k) .. (get[k] and ' is read-only' or ' does not exist'), 2)
    end })
end
return ERR, wrap, finishlib, setmetatable({}, {__mode = 'v'}), {}
";

        public LuaState()
        {
            lua = new Lua(true);
            lua.Encoding = System.Text.Encoding.UTF8;
            states[lua.Handle] = this;
            if (lua.LoadString(Boot, "=LuaInterface") != LuaStatus.OK) throw new LuaException(lua.ToString(-1));
            lua.NewTable();  // ERR, also the upvalue of every C# closure
            lua.PushCopy(-1);
            errRef = lua.Ref(LuaRegistry.Index);
            lua.NewMetaTable(ObjectMeta);
            foreach (LuaCSFunction f in new LuaCSFunction[] { ObjectIndex, ObjectNewIndex, ObjectCall, ObjectOp, ObjectGc })
                PushRaw(f);
            lua.Call(7, 5);
            funcRefsRef = lua.Ref(LuaRegistry.Index);
            cacheRef = lua.Ref(LuaRegistry.Index);
            libRef = lua.Ref(LuaRegistry.Index);
            wrapRef = lua.Ref(LuaRegistry.Index);
            lua.Pop(1);
        }

        /// <summary>ToLua opens its base libraries here; the constructor has done all of it.</summary>
        public void Start() { }

        public static LuaState Get(IntPtr L)
        {
            LuaState s;
            if (states.TryGetValue(L, out s)) return s;
            states.TryGetValue(Lua.FromIntPtr(L).MainThread.Handle, out s);
            return s;
        }

        /// <summary>Runs a chunk; returns its results. A Lua error becomes a LuaException.</summary>
        public object[] DoString(string chunk, string chunkName = "LuaState.cs")
        {
            int top = lua.GetTop();
            if (lua.LoadString(chunk, "@" + chunkName) != LuaStatus.OK || lua.PCall(0, -1, 0) != LuaStatus.OK)
            {
                string msg = ErrorText(lua, -1);
                lua.SetTop(top);
                throw new LuaException(msg);
            }
            object[] r = ToLua.Results(lua, top + 1);
            lua.SetTop(top);
            return r;
        }

        /// <summary>The global function `name` (dotted names walk tables), or null.</summary>
        public LuaFunction GetFunction(string name)
        {
            int top = lua.GetTop();
            lua.PushGlobalTable();
            foreach (string part in name.Split('.'))
            {
                if (!lua.IsTable(-1)) break;
                lua.PushString(part);
                lua.RawGet(-2);
            }
            LuaFunction f = lua.IsFunction(-1) ? GetFunctionRef(lua, -1) : null;
            lua.SetTop(top);
            return f;
        }

        // Static libraries: Begin leaves [table, getters, setters] on the stack; End sets the table's
        // metatable so that reading/writing a var calls its getter/setter with (table[, value]).
        public void BeginStaticLibs(string name)
        {
            lua.NewTable();
            lua.PushCopy(-1);
            lua.SetGlobal(name);
            lua.NewTable();
            lua.NewTable();
        }

        public void RegFunction(string name, LuaCSFunction func)
        {
            PushFunction(func);
            lua.SetField(-4, name);
        }

        public void RegVar(string name, LuaCSFunction get, LuaCSFunction set)
        {
            if (get != null) { PushFunction(get); lua.SetField(-3, name); }
            if (set != null) { PushFunction(set); lua.SetField(-2, name); }
            if (cls == null) return;
            if (get != null) classes[cls][0][name] = get;
            if (set != null) classes[cls][1][name] = set;
        }

        public void EndStaticLibs()
        {
            lua.RawGetInteger(LuaRegistry.Index, libRef);
            lua.Insert(-4);
            lua.Call(3, 0);
        }

        // Class wraps: the class table is a static lib named after the type, and its vars are also
        // members of the type's objects (getter with (obj), setter with (obj, value)).
        readonly Dictionary<Type, Dictionary<string, LuaCSFunction>[]> classes = new Dictionary<Type, Dictionary<string, LuaCSFunction>[]>();
        Type cls;

        public int BeginClass(Type t, Type baseType, string name = null)
        {
            BeginStaticLibs(name ?? t.Name);
            cls = t;
            classes[t] = new[] { new Dictionary<string, LuaCSFunction>(), new Dictionary<string, LuaCSFunction>() };
            return 0;
        }

        public void EndClass()
        {
            EndStaticLibs();
            cls = null;
        }

        // The getter (which 0) or setter (1) of a class wrap var of o's type or a base type.
        LuaCSFunction ClassVar(object o, int which, string name)
        {
            Dictionary<string, LuaCSFunction>[] c;
            LuaCSFunction f;
            for (Type t = o.GetType(); name != null && t != null; t = t.BaseType)
                if (classes.TryGetValue(t, out c) && c[which].TryGetValue(name, out f)) return f;
            return null;
        }

        /// <summary>Releases f at the next Collect, not while a call through it may still run.</summary>
        public void DelayDispose(LuaFunction f) { if (f != null) delayed.Add(f); }

        public void Collect()
        {
            LuaFunction[] list = delayed.ToArray();
            delayed.Clear();
            foreach (LuaFunction f in list) f.Dispose();
        }

        public void Dispose()
        {
            if (lua == null) return;
            Collect();
            states.Remove(lua.Handle);
            lua.Close();
            lua = null;
            objects.Clear(); back.Clear(); funcs.Clear();
        }

        // ---- C# functions as Lua values ----

        // Pushes the C closure for f (upvalue: ERR); its failures come back as [ERR, message].
        void PushRaw(LuaCSFunction f)
        {
            KeraLua.LuaFunction k = L =>
            {
                int n;
                try { n = f(L); }
                catch (Exception e) { n = LuaDLL.toluaL_exception(L, e); }
                if (n >= 0) return n;
                Lua l = Lua.FromIntPtr(L);
                l.PushCopy(Lua.UpValueIndex(1));
                l.Insert(-2);
                return 2;
            };
            callbacks.Add(k);
            lua.RawGetInteger(LuaRegistry.Index, errRef);
            lua.PushCClosure(k, 1);
        }

        // Pushes a Lua function that calls f and raises its error.
        internal void PushFunction(LuaCSFunction f)
        {
            lua.RawGetInteger(LuaRegistry.Index, wrapRef);
            PushRaw(f);
            lua.Call(1, 1);
        }

        internal static string ErrorText(Lua l, int i)
        {
            return l.IsStringOrNumber(i) ? l.ToString(i, false) : "(error object is a " + l.TypeName(i) + " value)";
        }

        // ---- Lua functions ----

        // One LuaFunction per Lua function, so that `==` between two reads of it holds (event -=).
        internal LuaFunction GetFunctionRef(Lua l, int index)
        {
            index = l.AbsIndex(index);
            l.RawGetInteger(LuaRegistry.Index, funcRefsRef);
            l.PushCopy(index);
            l.RawGet(-2);
            LuaFunction f;
            if (l.IsInteger(-1) && funcs.TryGetValue((int)l.ToInteger(-1), out f))
            {
                l.Pop(2);
                f.AddRef();
                return f;
            }
            l.Pop(1);
            l.PushCopy(index);
            int reference = l.Ref(LuaRegistry.Index);
            l.PushCopy(index);
            l.PushInteger(reference);
            l.RawSet(-3);
            l.Pop(1);
            f = new LuaFunction(reference, this);
            funcs[reference] = f;
            return f;
        }

        internal void ReleaseFunction(int reference)
        {
            if (lua == null) return;
            funcs.Remove(reference);
            lua.RawGetInteger(LuaRegistry.Index, funcRefsRef);
            lua.RawGetInteger(LuaRegistry.Index, reference);
            lua.PushNil();
            lua.RawSet(-3);
            lua.Pop(1);
            lua.Unref(LuaRegistry.Index, reference);
        }

        // ---- C# objects ----

        internal void PushObject(Lua l, object o)
        {
            bool byRef = !o.GetType().IsValueType;
            int id;
            if (byRef && back.TryGetValue(o, out id))
            {
                l.RawGetInteger(LuaRegistry.Index, cacheRef);
                if (l.RawGetInteger(-1, id) == LuaType.UserData) { l.Remove(-2); return; }
                l.Pop(2);
            }
            id = ++nextId;
            objects[id] = o;
            Marshal.WriteInt32(l.NewUserData(sizeof(int)), id);
            l.GetMetaTable(ObjectMeta);
            l.SetMetaTable(-2);
            if (!byRef) return;
            back[o] = id;
            l.RawGetInteger(LuaRegistry.Index, cacheRef);
            l.PushCopy(-2);
            l.RawSetInteger(-2, id);
            l.Pop(1);
        }

        /// <summary>True if the value at index is a C# object handle; o is the object.</summary>
        internal bool TryGetObject(Lua l, int index, out object o)
        {
            o = null;
            IntPtr p = l.TestUserData(index, ObjectMeta);
            return p != IntPtr.Zero && objects.TryGetValue(Marshal.ReadInt32(p), out o);
        }

        static int ObjectGc(IntPtr L)
        {
            Lua l = Lua.FromIntPtr(L);
            LuaState s = Get(L);
            IntPtr p = l.TestUserData(1, ObjectMeta);
            object o;
            if (s == null || p == IntPtr.Zero) return 0;
            int id = Marshal.ReadInt32(p), live;
            if (s.objects.TryGetValue(id, out o) && s.back.TryGetValue(o, out live) && live == id) s.back.Remove(o);
            s.objects.Remove(id);
            return 0;
        }

        // rawindex(o, k) -> true for a method name (Lua side builds the caller), else false, value.
        static int ObjectIndex(IntPtr L)
        {
            object o = ToLua.CheckSelf(L);
            Lua l = Lua.FromIntPtr(L);
            string name = l.Type(2) == LuaType.String ? l.ToString(2, false) : null;
            LuaCSFunction get = Get(L).ClassVar(o, 0, name);
            if (get != null)
            {
                l.PushBoolean(false);
                int n = get(L);
                return n < 0 ? n : 2;
            }
            if (name != null)
            {
                bool isMethod;
                object value;
                if (Reflect.TryGet(o, name, out value, out isMethod))
                {
                    l.PushBoolean(isMethod);
                    if (isMethod) return 1;
                    ToLua.Push(L, value);
                    return 2;
                }
            }
            object r;
            if (!Reflect.TryGetItem(L, o, 2, out r))
                throw new LuaException("field or property " + l.ToString(2, false) + " does not exist in " + LuaMisc.GetTypeName(o.GetType()));
            l.PushBoolean(false);
            ToLua.Push(L, r);
            return 2;
        }

        static int ObjectNewIndex(IntPtr L)
        {
            object o = ToLua.CheckSelf(L);
            Lua l = Lua.FromIntPtr(L);
            string name = l.Type(2) == LuaType.String ? l.ToString(2, false) : null;
            LuaCSFunction set = Get(L).ClassVar(o, 1, name);
            if (set != null)
            {
                l.Remove(2);
                return set(L);
            }
            if (name != null && Reflect.TrySet(L, o, name, 3)) return 0;
            if (Reflect.TrySetItem(L, o, 2, 3)) return 0;
            throw new LuaException("field or property " + l.ToString(2, false) + " does not exist or cannot be set in " + LuaMisc.GetTypeName(o.GetType()));
        }

        // rawcall(name, self, args...)
        static int ObjectCall(IntPtr L)
        {
            Lua l = Lua.FromIntPtr(L);
            string name = l.ToString(1, false);
            object self;
            if (!Get(L).TryGetObject(l, 2, out self) || self == null)
                throw new LuaException("call " + name + " on a nil or non-object value (use obj:" + name + "(...))");
            return Reflect.CallMethod(L, self, name, 3);
        }

        // rawop(event, a, b)
        static int ObjectOp(IntPtr L)
        {
            Lua l = Lua.FromIntPtr(L);
            LuaState s = Get(L);
            string e = l.ToString(1, false);
            object a, b;
            bool hasA = s.TryGetObject(l, 2, out a), hasB = s.TryGetObject(l, 3, out b);
            EventObject ev = a as EventObject;
            if (ev != null && (e == "__add" || e == "__sub"))
            {
                if (!l.IsFunction(3)) throw new LuaException("event " + ev.name + ": a function must follow + or -");
                ev.op = e == "__add" ? EventOp.Add : EventOp.Sub;
                ev.func = s.GetFunctionRef(l, 3);
                l.PushCopy(2);
                return 1;
            }
            switch (e)
            {
                case "__eq": l.PushBoolean(Equals(a, b)); return 1;
                case "__tostring": l.PushString(a == null ? "null" : a.ToString()); return 1;
                case "__call":
                    Delegate d = a as Delegate;
                    if (d == null) throw new LuaException("attempt to call a " + LuaMisc.GetTypeName(a.GetType()) + " value");
                    int n = Reflect.TryInvoke(L, d, d.GetType().GetMethod("Invoke"), 3);
                    if (n < 0) throw new LuaException("arguments do not match " + LuaMisc.GetTypeName(d.GetType()));
                    return n;
            }
            return Reflect.Operator(L, e, hasA ? a : null, hasB ? b : null);
        }
    }
}
