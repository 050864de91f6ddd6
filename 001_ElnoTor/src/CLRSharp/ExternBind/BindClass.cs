using CLRSharp;

namespace CLRSharp.ExternBind
{
    /// <summary>
    /// Base of the generated wrappers (AudioSourceBind, TransformBind...): _this is the engine
    /// object a script call is made on, and GetMethod hands the runtime the wrapper's own method of
    /// that name and parameter list, which calls the engine member directly instead of by
    /// reflection.
    /// </summary>
    public class BindClass<T> : IGetMethod
    {
        protected T _this;

        public void SetBindThis(object _this)
        {
            this._this = (T)_this;
        }

        /// <summary>
        /// Null when the wrapper has no such method, so the runtime falls back to its own lookup.
        /// </summary>
        public IMethod GetMethod(ICLRType clrType, string fullName, MethodParamList types)
        {
            IMethod method = clrType.env.GetType(((object)this).GetType()).GetMethod(fullName, types);
            return method == null ? null : new BindMethod(this, method);
        }

        /// <summary>
        /// A wrapper method: each call first points the wrapper at the object it is made on.
        /// </summary>
        class BindMethod : IMethod
        {
            readonly BindClass<T> bind;
            readonly IMethod method;

            public BindMethod(BindClass<T> bind, IMethod method)
            {
                this.bind = bind;
                this.method = method;
            }

            public string Name
            {
                get { return method.Name; }
            }

            public object Invoke(ThreadContext context, object _this, object[] _params)
            {
                bind.SetBindThis(_this);
                return method.Invoke(context, bind, _params);
            }
        }
    }
}
