/*
 * Extends IDisposable with a call that makes a disposed object usable again.
 */
using System;

namespace ElnoTor.Core
{
    /// <summary>
    /// 提供支持可以重置的Dispose
    /// </summary>
    public interface IDisposableEx : IDisposable
    {
        void ReSetDisposable();
    }
}
