// Stand-in for the CLRSharp (L#) runtime's delegate binding registry (Delegate_Binder and the
// Delegate_BindTool / Delegate_BindTool_Ret tools). Script code runs on the CLR here, so script
// methods become host delegates natively; the registry records each binding and checks that the
// tool's type arguments fit the delegate's Invoke signature.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace CLRSharp
{
    public interface IDelegate_BindTool
    {
        Type ReturnType { get; }
        Type[] ParamTypes { get; }
    }

    public static class Delegate_Binder
    {
        static readonly Dictionary<Type, IDelegate_BindTool> binds = new Dictionary<Type, IDelegate_BindTool>();

        public static void RegBind(Type deleType, IDelegate_BindTool bindTool)
        {
            if (deleType == null || !typeof(Delegate).IsAssignableFrom(deleType))
                throw new ArgumentException("CLRSharp: not a delegate type: " + deleType);
            MethodInfo invoke = deleType.GetMethod("Invoke");
            ParameterInfo[] ps = invoke.GetParameters();
            bool fits = invoke.ReturnType == bindTool.ReturnType && ps.Length == bindTool.ParamTypes.Length;
            for (int i = 0; fits && i < ps.Length; i++) fits = ps[i].ParameterType == bindTool.ParamTypes[i];
            if (!fits) throw new ArgumentException("CLRSharp: bind tool " + bindTool.GetType() + " does not fit delegate " + deleType);
            lock (binds) binds[deleType] = bindTool;
        }
    }

    public abstract class Delegate_BindToolBase : IDelegate_BindTool
    {
        readonly Type ret;
        readonly Type[] pars;
        protected Delegate_BindToolBase(Type ret, params Type[] pars) { this.ret = ret; this.pars = pars; }
        public Type ReturnType { get { return ret; } }
        public Type[] ParamTypes { get { return (Type[])pars.Clone(); } }
    }

    public class Delegate_BindTool : Delegate_BindToolBase { public Delegate_BindTool() : base(typeof(void)) { } }
    public class Delegate_BindTool<T1> : Delegate_BindToolBase { public Delegate_BindTool() : base(typeof(void), typeof(T1)) { } }
    public class Delegate_BindTool<T1, T2> : Delegate_BindToolBase { public Delegate_BindTool() : base(typeof(void), typeof(T1), typeof(T2)) { } }
    public class Delegate_BindTool<T1, T2, T3> : Delegate_BindToolBase { public Delegate_BindTool() : base(typeof(void), typeof(T1), typeof(T2), typeof(T3)) { } }
    public class Delegate_BindTool<T1, T2, T3, T4> : Delegate_BindToolBase { public Delegate_BindTool() : base(typeof(void), typeof(T1), typeof(T2), typeof(T3), typeof(T4)) { } }
}
