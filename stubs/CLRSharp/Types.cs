// Stand-in for the CLRSharp (L#) runtime: types and methods as the runtime shows them (ICLRType,
// IMethod, MethodParamList), script objects held by the host (CLRSharp_Instance) and boxed values
// (VBox). Types and methods wrap System.Type and System.Reflection members.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace CLRSharp
{
    public interface ICLRType
    {
        CLRSharp_Environment env { get; }
        string Name { get; }
        string FullName { get; }
        Type TypeForSystem { get; }
        /// <summary>The method of that name and exactly those parameter types (".ctor" for a constructor); null if none.</summary>
        IMethod GetMethod(string funcname, MethodParamList types);
    }

    public interface IMethod
    {
        string Name { get; }
        /// <summary>Calls the method: _this null for a static one, else the object or its CLRSharp_Instance.</summary>
        object Invoke(ThreadContext context, object _this, object[] _params);
    }

    /// <summary>A parameter type list used to pick a method overload.</summary>
    public class MethodParamList : IReadOnlyList<ICLRType>
    {
        static readonly MethodParamList empty = new MethodParamList(new ICLRType[0]);
        readonly ICLRType[] types;

        MethodParamList(ICLRType[] types) { this.types = types; }

        public static MethodParamList constEmpty() { return empty; }

        public static MethodParamList Make(params ICLRType[] types)
        {
            return types == null || types.Length == 0 ? empty : new MethodParamList((ICLRType[])types.Clone());
        }

        public int Count { get { return types.Length; } }
        public ICLRType this[int index] { get { return types[index]; } }
        public IEnumerator<ICLRType> GetEnumerator() { return ((IEnumerable<ICLRType>)types).GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return types.GetEnumerator(); }

        internal bool Matches(ParameterInfo[] ps)
        {
            if (ps.Length != types.Length) return false;
            for (int i = 0; i < ps.Length; i++)
                if (types[i] == null || types[i].TypeForSystem != ps[i].ParameterType) return false;
            return true;
        }
    }

    /// <summary>A script object as the host holds it.</summary>
    public class CLRSharp_Instance
    {
        public readonly ICLRType type;
        /// <summary>The script object itself.</summary>
        public readonly object value;
        readonly Dictionary<ICrossBind, object> binds = new Dictionary<ICrossBind, object>();

        internal CLRSharp_Instance(ICLRType type, object value)
        {
            this.type = type;
            this.value = value;
        }

        internal object GetBind(ICrossBind bind)
        {
            object o;
            if (!binds.TryGetValue(bind, out o))
            {
                o = bind.CreateBind(this);
                binds.Add(bind, o);
            }
            return o;
        }

        public override string ToString() { return "CLRSharp_Instance(" + type.FullName + ")"; }
    }

    /// <summary>A number or bool handed back from a script call.</summary>
    public class VBox
    {
        internal readonly object value;

        internal VBox(object value) { this.value = value; }

        internal static bool IsBoxable(Type t)
        {
            return t.IsPrimitive && t != typeof(IntPtr) && t != typeof(UIntPtr);
        }

        public float ToFloat() { return Convert.ToSingle(value); }

        public override string ToString() { return Convert.ToString(value); }
    }

    sealed class CLRType_Reflection : ICLRType
    {
        const BindingFlags All = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance
                                 | BindingFlags.Static | BindingFlags.DeclaredOnly;
        readonly Type type;

        public CLRType_Reflection(CLRSharp_Environment env, Type type)
        {
            this.env = env;
            this.type = type;
        }

        public CLRSharp_Environment env { get; private set; }
        public string Name { get { return type.Name; } }
        public string FullName { get { return type.FullName; } }
        public Type TypeForSystem { get { return type; } }

        public IMethod GetMethod(string funcname, MethodParamList types)
        {
            if (types == null) types = MethodParamList.constEmpty();
            if (funcname == ".ctor")
            {
                foreach (ConstructorInfo c in type.GetConstructors(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance))
                    if (types.Matches(c.GetParameters())) return new Method_Reflection(this, c);
                return null;
            }
            for (Type t = type; t != null; t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(All))
                    if (m.Name == funcname && !m.IsGenericMethodDefinition && types.Matches(m.GetParameters()))
                        return new Method_Reflection(this, m);
            // "Interface.Full.Name.Method": the type's implementation of that interface method,
            // whether it is implemented explicitly (found above by its own name) or implicitly.
            int dot = funcname.LastIndexOf('.');
            if (dot > 0 && !type.IsInterface)
            {
                string iname = funcname.Substring(0, dot), mname = funcname.Substring(dot + 1);
                foreach (Type i in type.GetInterfaces())
                {
                    if (i.FullName != iname) continue;
                    InterfaceMapping map = type.GetInterfaceMap(i);
                    for (int k = 0; k < map.InterfaceMethods.Length; k++)
                        if (map.InterfaceMethods[k].Name == mname && types.Matches(map.InterfaceMethods[k].GetParameters()))
                            return new Method_Reflection(this, map.TargetMethods[k]);
                }
            }
            return null;
        }

        public override string ToString() { return FullName; }
    }

    sealed class Method_Reflection : IMethod
    {
        readonly CLRType_Reflection owner;
        readonly MethodBase method;
        readonly ParameterInfo[] ps;

        public Method_Reflection(CLRType_Reflection owner, MethodBase method)
        {
            this.owner = owner;
            this.method = method;
            ps = method.GetParameters();
        }

        public string Name { get { return method.Name; } }

        public object Invoke(ThreadContext context, object _this, object[] _params)
        {
            object[] args = new object[ps.Length];
            if ((_params == null ? 0 : _params.Length) != ps.Length)
                throw new TargetParameterCountException(owner.FullName + "." + method.Name + " takes " + ps.Length + " arguments");
            for (int i = 0; i < ps.Length; i++) args[i] = ToScript(_params[i], ps[i].ParameterType);

            object result;
            Type declared;
            try
            {
                var ctor = method as ConstructorInfo;
                if (ctor != null)
                {
                    result = ctor.Invoke(args);
                    declared = ctor.DeclaringType;
                }
                else
                {
                    object target = method.IsStatic ? null : ToScript(_this, null);
                    if (target == null && !method.IsStatic)
                        throw new NullReferenceException("CLRSharp: " + owner.FullName + "." + method.Name + " called without an object");
                    result = method.Invoke(target, args);
                    declared = ((MethodInfo)method).ReturnType;
                }
            }
            catch (TargetInvocationException e) when (e.InnerException != null)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
            for (int i = 0; i < ps.Length; i++)   // ref/out values back to the caller
                if (ps[i].ParameterType.IsByRef) _params[i] = owner.env.ToHost(args[i], ps[i].ParameterType.GetElementType());
            return owner.env.ToHost(result, declared);
        }

        static object ToScript(object o, Type want)
        {
            var inst = o as CLRSharp_Instance;
            if (inst != null) return inst.value;
            var box = o as VBox;
            if (box == null) return o;
            object v = box.value;
            if (want == null) return v;
            if (want.IsByRef) want = want.GetElementType();
            if (want.IsEnum) return Enum.ToObject(want, v);
            if (want.IsPrimitive && v.GetType() != want) return Convert.ChangeType(v, want);
            return v;
        }

        public override string ToString() { return owner.FullName + "." + method.Name; }
    }
}
