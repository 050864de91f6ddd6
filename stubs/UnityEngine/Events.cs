// Stand-in for the Unity engine's UnityEvent and UnityAction (UnityEngine.Events), with the calls a scene wires (persistent calls).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 a);
    public delegate void UnityAction<T0, T1>(T0 a, T1 b);

    public enum PersistentListenerMode { EventDefined, Void, Object, Int, Float, String, Bool }
    /// <summary>The one constant argument of a persistent call; its mode says which is used.</summary>
    [Serializable] public class ArgumentCache { public Object m_ObjectArgument; public int m_IntArgument; public float m_FloatArgument; public string m_StringArgument; public bool m_BoolArgument; }
    /// <summary>A call the scene wires: the target's method by name, with the mode's argument (none for Void, the event's own for
    /// EventDefined). A GameObject target means itself or, when it has no such method, its component that has it.</summary>
    [Serializable] public class PersistentCall
    {
        public Object m_Target;
        public string m_MethodName;
        public PersistentListenerMode m_Mode = PersistentListenerMode.Void;
        public ArgumentCache m_Arguments = new ArgumentCache();
        internal void Invoke(object[] eventArgs)
        {
            ArgumentCache c = m_Arguments;
            object[] args = m_Mode == PersistentListenerMode.EventDefined ? eventArgs : m_Mode == PersistentListenerMode.Void ? new object[0]
                : new[] { new object[] { c.m_ObjectArgument, c.m_IntArgument, c.m_FloatArgument, c.m_StringArgument, c.m_BoolArgument }[(int)m_Mode - 2] };
            GameObject g = m_Target as GameObject;
            foreach (Object t in g == null ? new[] { m_Target } : new Object[] { g }.Concat(g.GetComponents<Component>()))
                for (Type ty = t == null ? null : t.GetType(); ty != null; ty = ty.BaseType)
                    foreach (MethodInfo m in ty.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        ParameterInfo[] p = m.GetParameters();
                        if (m.Name != m_MethodName || p.Length != args.Length) continue;
                        // An object argument that names a GameObject stands for its component of the parameter's type.
                        object[] a = args.Select((x, i) => x is GameObject && typeof(Component).IsAssignableFrom(p[i].ParameterType) ? ((GameObject)x).GetComponent(p[i].ParameterType) : x).ToArray();
                        if (a.Where((x, i) => x == null ? args[i] != null || p[i].ParameterType.IsValueType : !p[i].ParameterType.IsInstanceOfType(x)).Any()) continue;
                        m.Invoke(t, a); return;
                    }
        }
    }
    [Serializable] public class PersistentCallGroup { public List<PersistentCall> m_Calls = new List<PersistentCall>(); }

    public abstract partial class UnityEventBase
    {
        [SerializeField] PersistentCallGroup m_PersistentCalls = new PersistentCallGroup();
        /// <summary>The scene's calls run before the listeners added at run time, as on the engine.</summary>
        protected void InvokePersistent(params object[] args) { foreach (PersistentCall c in m_PersistentCalls.m_Calls.ToArray()) c.Invoke(args); }
    }
    [Serializable]
    public partial class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> calls = new List<UnityAction>();
        public void AddListener(UnityAction a) { calls.Add(a); }
        public void RemoveAllListeners() { calls.Clear(); }
        public void Invoke() { InvokePersistent(); foreach (UnityAction a in calls.ToArray()) a(); }
    }
    [Serializable]
    public abstract partial class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> a) { calls.Add(a); }
        public void Invoke(T0 v) { InvokePersistent(v); foreach (UnityAction<T0> a in calls.ToArray()) a(v); }
    }
}
