// Stand-in for ToLua's LuaFunction: a counted reference to a Lua function, called from C# either
// at once (Call) or step by step (BeginPCall, Push..., PCall, Check... for the results, EndPCall).
using System;
using System.Collections.Generic;
using KeraLua;

namespace LuaInterface
{
    public class LuaFunction : IDisposable
    {
        internal readonly int reference;
        readonly LuaState state;
        int refCount = 1;
        // One frame per BeginPCall not yet ended: stack top before the call, index of the next result to read.
        readonly Stack<int[]> frames = new Stack<int[]>();

        internal LuaFunction(int reference, LuaState state) { this.reference = reference; this.state = state; }

        internal void AddRef() { refCount++; }

        public LuaState GetLuaState() { return state; }

        /// <summary>Calls the function with args; returns its results (numbers as double).</summary>
        public object[] Call(params object[] args)
        {
            BeginPCall();
            foreach (object a in args) Push(a);
            PCall();
            object[] r = ToLua.Results(L, frames.Peek()[0] + 1);
            EndPCall();
            return r;
        }

        Lua L
        {
            get
            {
                if (state.lua == null || refCount <= 0) throw new LuaException("the Lua function has been disposed");
                return state.lua;
            }
        }

        public void BeginPCall()
        {
            Lua l = L;
            l.CheckStack(20);
            frames.Push(new[] { l.GetTop(), 0 });
            l.RawGetInteger(LuaRegistry.Index, reference);
        }

        public void Push(double n) { LuaDLL.lua_pushnumber(L.Handle, n); }
        public void Push(bool b) { L.PushBoolean(b); }
        public void Push(string s) { L.PushString(s); }
        public void Push(object o) { ToLua.Push(L.Handle, o); }
        // Without it a GameObject would go to Push(bool) through UnityEngine.Object's conversion to bool.
        public void Push(UnityEngine.Object o) { ToLua.Push(L.Handle, (object)o); }
        public void PushObject(object o) { ToLua.Push(L.Handle, o); }
        public void PushValue<T>(T v) where T : struct { ToLua.Push(L.Handle, v); }

        /// <summary>Runs the call; a Lua error ends the call and is thrown as LuaException.</summary>
        public void PCall()
        {
            Lua l = L;
            int[] f = frames.Peek();
            if (l.PCall(l.GetTop() - f[0] - 1, -1, 0) != LuaStatus.OK)
            {
                string msg = LuaState.ErrorText(l, -1);
                EndPCall();
                throw new LuaException(msg);
            }
            f[1] = f[0] + 1;
        }

        public bool CheckBoolean() { return (bool)CheckObject(typeof(bool)); }
        public double CheckNumber() { return (double)CheckObject(typeof(double)); }

        /// <summary>The next result of the call, as type t.</summary>
        public object CheckObject(Type t)
        {
            int[] f = frames.Peek();
            return ToLua.CheckObject(L.Handle, f[1]++, t);
        }

        public void EndPCall()
        {
            int[] f = frames.Pop();
            if (state.lua != null) state.lua.SetTop(f[0]);
        }

        /// <summary>Drops one reference; the last one releases the Lua function.</summary>
        public void Dispose()
        {
            if (refCount <= 0 || --refCount > 0) return;
            state.ReleaseFunction(reference);
        }
    }
}
