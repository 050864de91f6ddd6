using System;
using System.Collections.Generic;

namespace CLRSharp.ExternBind
{
    /// <summary>
    /// The wrappers that script calls on an engine type go through instead of reflection, one per
    /// type (the lines ElnoTor/zpTest/TestScript writes register them).
    /// </summary>
    public static class RegUseSelfDefineFunc
    {
        static readonly Dictionary<Type, IGetMethod> funcs = new Dictionary<Type, IGetMethod>();

        /// <summary>
        /// A later registration for the same type replaces the earlier one.
        /// </summary>
        public static void RegFunc(Type type, IGetMethod bind)
        {
            funcs[type] = bind;
        }
    }
}
