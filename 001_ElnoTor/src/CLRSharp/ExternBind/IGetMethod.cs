/*
 * Resolves an IMethod on a CLR type by full name and parameter list, with a settable bound
 * instance.
 */
using CLRSharp;

namespace CLRSharp.ExternBind
{
    public interface IGetMethod
    {
        IMethod GetMethod(ICLRType clrType, string fullName, MethodParamList types);
        void SetBindThis(object _this);
    }
}
