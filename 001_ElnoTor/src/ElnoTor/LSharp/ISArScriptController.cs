using ElnoTor.Action;
using ElnoTor.Event;
using ElnoTor.Sensor;
using UnityEngine;

namespace ElnoTor.LSharp
{
    /// <summary>
    /// 脚本控制器
    /// </summary>
    public interface ISArScriptController
    {
        /// <summary>
        /// 供脚本访问的上下文
        /// </summary>
        ElnoTor.SyroRen Applictaon { set; }

        /// <summary>
        /// 响应脚本的游戏体
        /// </summary>
        UnityEngine.GameObject ControllerGameObject { set; }

        /// <summary>
        /// 响应脚本的接收事件
        /// </summary>
        SArEvent[] Events { set; }

        /// <summary>
        /// 提供事件信息 ， 该接口为动态生成的信息
        /// </summary>
        string[] EventInfo { get; }

        /// <summary>
        /// 提供事件参数 ， 该接口为动态生成的信息
        /// </summary>
        ElnoTor.Event.ISArEventArg EventArg { set; }

        /// <summary>
        /// 当 Sensor 丢失时由SensorContol调用的事件
        /// </summary>
        void OnSensorLost(ISArSensor sArSensor, SArMetaInf sArMetaInf);

        /// <summary>
        /// 当 Sensor 发现时由SensorContol调用的事件
        /// </summary>
        void OnSensorFound(ISArSensor sArSensor, SArMetaInf sArMetaInf);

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
