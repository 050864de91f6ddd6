using ElnoTor.Action;
using ElnoTor.Event;
using UnityEngine;

namespace ElnoTor.LSharp
{
    /// <summary>
    /// 脚本行为
    /// 脚本的基础执行流程：
    /// 脚本调用Invoke时 ，如果立即执行，脚本立即调用Unity的接口Update ，如果延迟执行，将会在下一次Update时进行调用。
    /// call Invoke -> call Update or wait -> call Update
    /// Invoke call only once time .
    /// </summary>
    public interface ISArScriptAction
    {
        /// <summary>
        /// 供脚本访问的基础接口
        /// </summary>
        ElnoTor.SyroRen Applictaon { set; }

        /// <summary>
        /// 响应脚本的游戏体
        /// </summary>
        UnityEngine.GameObject ActionComponent { set; }

        /// <summary>
        /// 响应脚本的接收事件源
        /// </summary>
        SArEvent[] Events { set; }

        /// <summary>
        /// 提供行为参数信息
        /// </summary>
        string[] ArgInfo { get; }

        /// <summary>
        /// 提供可响应的事件信息
        /// </summary>
        string[] EventInfo { get; }

        /// <summary>
        /// 调用脚本的执行过程
        /// </summary>
        /// <param name="arg">调用该脚本所使用的事件参数</param>
        /// <param name="pamrams">调用该脚本所使用的参数</param>
        void Invoke(ISArEventArg arg, SArActionPamram[] pamrams);

        /// <summary>
        /// 当脚本根据条件每帧检测时，由于该方法在SynScript需要调用OnEnable激活物体，
        /// 脚本的每帧执行方法最好不用提供OnEnable方法。
        /// </summary>
        void OnEnable();

        /// <summary>
        /// 当脚本根据条件每帧检测时，由于该方法在SynScript需要调用OnDisable激活物体，
        /// 脚本的每帧执行方法最好不用提供OnDisable方法。
        /// </summary>
        void OnDisable();
    }
}
