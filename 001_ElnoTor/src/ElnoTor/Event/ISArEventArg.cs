using ElnoTor.Core;
using UnityEngine;

namespace ElnoTor.Event
{
    /// <summary>
    /// 提供基本事件参数类型
    /// 提供参数属性为 事件发送对象 dispose 使用完毕回收事件参数 reset 重置参数使用状态 can reset 是否支持重置
    /// </summary>
    public interface ISArEventArg : IDisposableEx
    {
        /// <summary>
        /// 事件发送对象
        /// </summary>
        GameObject Sender { get; }
    }
   
}
