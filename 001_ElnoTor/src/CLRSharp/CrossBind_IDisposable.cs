/*
 * Adapts an interpreted CLRSharp_Instance to the host IDisposable interface: CreateBind wraps the
 * instance, and the wrapper's Dispose finds the script type's Dispose and runs it through the
 * active thread context.
 */
using System;

namespace CLRSharp
{
    public class CrossBind_IDisposable : ICrossBind
    {
        public System.Type Type
        {
            get { return typeof(IDisposable); }
        }

        public object CreateBind(CLRSharp_Instance inst)
        {
            return new Base_IDisposable(inst);
        }

        private class Base_IDisposable : IDisposable
        {
            CLRSharp_Instance inst;

            public Base_IDisposable(CLRSharp_Instance inst)
            {
                this.inst = inst;
            }

            #region IDisposable 成员

            public void Dispose()
            {
                ThreadContext ctx = ThreadContext.activeContext;
                var type = ctx.environment.GetType(typeof(IDisposable));
                // The method is looked up by the interface's full name followed by ".Dispose" with
                // an empty parameter list, and whatever Invoke returns is discarded.
                IMethod method_dispose = inst.type.GetMethod(type.FullName + ".Dispose", MethodParamList.constEmpty());

                object ret = method_dispose.Invoke(ctx, inst, null);
            }

            #endregion

        }

    }
}
