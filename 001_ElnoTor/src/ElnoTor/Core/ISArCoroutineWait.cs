/*
 * Exposes a Unity Coroutine handle that callers can yield on.
 */
using UnityEngine;

namespace ElnoTor.Core
{
    /// <summary>
    /// 提供可等待的协程
    /// </summary>
    public interface ISArCoroutineWait
    {
        Coroutine Coroutine { get; }
    }
}
