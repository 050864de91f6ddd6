// Stand-in for the CLRSharp (L#) runtime: the environment that loads script modules
// (CLRSharp_Environment), the per-thread call context (ThreadContext), and the two interfaces the
// host implements (ICLRSharp_Logger, ICrossBind). Script DLLs are real .NET assemblies here and
// run on the CLR through System.Reflection instead of an IL interpreter.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace CLRSharp
{
    public interface ICLRSharp_Logger
    {
        void Log(string str);
    }

    /// <summary>Turns a script object into an object of the host type <see cref="Type"/>.</summary>
    public interface ICrossBind
    {
        Type Type { get; }
        object CreateBind(CLRSharp_Instance inst);
    }

    public class CLRSharp_Environment
    {
        public ICLRSharp_Logger logger { get; private set; }

        readonly List<Assembly> modules = new List<Assembly>();
        readonly Dictionary<Type, ICLRType> types = new Dictionary<Type, ICLRType>();
        readonly Dictionary<Type, ICrossBind> crossBinds = new Dictionary<Type, ICrossBind>();
        readonly ConditionalWeakTable<object, CLRSharp_Instance> instances = new ConditionalWeakTable<object, CLRSharp_Instance>();

        public CLRSharp_Environment(ICLRSharp_Logger logger)
        {
            this.logger = logger;
        }

        public void RegCrossBind(ICrossBind bind)
        {
            crossBinds[bind.Type] = bind;
        }

        /// <summary>Loads a script module (a .NET assembly) from its bytes, with optional symbols.</summary>
        public void LoadModule(Stream dllStream, Stream pdbStream = null)
        {
            Assembly asm = pdbStream == null ? Assembly.Load(ReadAll(dllStream))
                                             : Assembly.Load(ReadAll(dllStream), ReadAll(pdbStream));
            modules.Add(asm);
            if (logger != null) logger.Log("CLRSharp LoadModule: " + asm.GetName().Name);
        }

        /// <summary>A script type by full name ('/' or '+' for nested types); null if no module has it.</summary>
        public ICLRType GetType(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            string n = name.Replace('/', '+');
            for (int i = modules.Count - 1; i >= 0; i--)
            {
                Type t = modules[i].GetType(n, false);
                if (t != null) return GetType(t);
            }
            return null;
        }

        /// <summary>The runtime's view of a host or script System.Type.</summary>
        public ICLRType GetType(Type type)
        {
            if (type == null) return null;
            ICLRType t;
            if (!types.TryGetValue(type, out t))
            {
                t = new CLRType_Reflection(this, type);
                types.Add(type, t);
            }
            return t;
        }

        internal bool IsScriptType(Type t)
        {
            return t != null && modules.Contains(t.Assembly);
        }

        internal CLRSharp_Instance GetInstance(object scriptObject)
        {
            return instances.GetValue(scriptObject, o => new CLRSharp_Instance(GetType(o.GetType()), o));
        }

        /// <summary>
        /// What a call into the script hands back to the host. Script objects come back as their
        /// CLRSharp_Instance; where the method's declared type is a host type with a registered cross
        /// bind, as that bind's object (made once per instance); under any other host type as the
        /// object itself, which really is of that type here. Numbers and bools come back as VBox.
        /// </summary>
        internal object ToHost(object value, Type declared)
        {
            if (value == null) return null;
            Type vt = value.GetType();
            if (IsScriptType(vt))
            {
                CLRSharp_Instance inst = GetInstance(value);
                if (declared == null || declared == typeof(object) || IsScriptType(declared)) return inst;
                ICrossBind bind;
                if (crossBinds.TryGetValue(declared, out bind)) return inst.GetBind(bind);
                return value;
            }
            if (VBox.IsBoxable(vt)) return new VBox(value);
            return value;
        }

        static byte[] ReadAll(Stream s)
        {
            var ms = new MemoryStream();
            s.CopyTo(ms);
            return ms.ToArray();
        }
    }

    /// <summary>The call context; the last one made on a thread is that thread's activeContext.</summary>
    public class ThreadContext : IDisposable
    {
        [ThreadStatic] static ThreadContext active;

        public static ThreadContext activeContext { get { return active; } }

        public CLRSharp_Environment environment { get; private set; }

        public ThreadContext(CLRSharp_Environment env)
        {
            environment = env;
            active = this;
        }

        public void Dispose()
        {
            if (active == this) active = null;
        }
    }
}
