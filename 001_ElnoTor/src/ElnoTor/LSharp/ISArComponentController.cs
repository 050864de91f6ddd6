using ElnoTor.Event;
using UnityEngine;

namespace ElnoTor.LSharp
{
    /// <summary>
    /// 组件控制器基接口
    /// </summary>
    public interface ISArComponentController
    {
        /// <summary>
        /// 应用程序上下文
        /// </summary>
        SyroRen Applictaon { set; }

        /// <summary>
        /// 控制器对象
        /// </summary>
        UnityEngine.GameObject ComponentControllerGameObject { set; }

        /// <summary>
        /// 提供可响应的事件信息
        /// </summary>
        string[] EventInfo { get; }

        /// <summary>
        /// 事件参数
        /// </summary>
        ISArEventArg EventArg { set; }

        /// <summary>
        /// 响应脚本的接收事件
        /// </summary>
        SArEvent[] Events { set; }

        /// <summary>
        /// 发送认为 被 ComponentController.EventInf 组合方式接收
        /// 或者 被 ScriptContollerDelegage 接收
        /// </summary>
        /// <param name="message"></param>
        void SendMessageStr(string message);

        /// <summary>
        /// 发送认为 被 ComponentController.EventInf 组合方式接收
        /// 或者 被 ScriptContollerDelegage 接收
        /// </summary>
        /// <param name="value"></param>
        void SendMessageInt(int value);
    }
}
