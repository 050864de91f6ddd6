/*
 * Abstract base for actions whose public Invoke runs pOnInvokeStart, the abstract onInvoke and
 * pOnInvokeEnd in that order on the calling thread. The default start hook queues a trace record
 * in SArAnalysis and logs the call with Time.time; the end hook is empty. Overrides of
 * pOnInvokeStart keep the record only if they call the base.
 */
using System;
using UnityEngine;

using ElnoTor.Event;
using ElnoTor.Core;
using ElnoTor.Debugger;

namespace ElnoTor.Action
{
    /// <summary>
    /// 动作的抽象基类
    /// </summary>
    [Serializable]
    public abstract class SArActionAbstract : SArBaseAbstract
    {
        /// <summary>
        /// 动作唯一名称
        /// </summary>
        [SerializeField]
        private string actionName;
        /// <summary>
        /// 动作唯一名称
        /// </summary>
        public string ActionName => actionName;

        /// <summary>
        /// 应用引用
        /// </summary>
        public SyroRen Applictaion { get; internal set; }

        /// <summary>
        /// 动作的激活方法
        /// </summary>
        /// <param name="pamrams"></param>
        public void Invoke(ISArEventArg arg, SArActionPamram[] pamrams)
        {
            pOnInvokeStart(arg, pamrams);
            onInvoke(arg,pamrams);
            pOnInvokeEnd(arg, pamrams);
        }

        /// <summary>
        /// 动作的激活实现方法
        /// </summary>
        /// <param name="pamrams"></param>
        protected abstract void onInvoke(ISArEventArg arg,SArActionPamram[] pamrams);

        /// <summary>
        /// 记录动作打印日志方法
        /// </summary>
        /// <param name="pamrams"></param>
        protected virtual void pOnInvokeStart(ISArEventArg arg, SArActionPamram[] pamrams)
        {

            // Record layout is the time, a '/', the sender name, then the action name and the type
            // name joined by the same separator text SArAnalysis uses; SArAnalysis splits on '/',
            // so the time format contains none. arg and arg.Sender must not be null here.
            SArAnalysis.AddAnalysisMsg(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "/" + arg.Sender.name + "\\u0001" + ActionName + "\\u0001" + this.GetType().FullName);

            SArLog.LogFormat?.Invoke("call invoke  time is {0} actionName is {1}，actionClass is {2}", Time.time, ActionName, this.GetType().FullName);
            
        }

        /// <summary>
        /// 记录动作执行完毕修改状态
        /// </summary>
        /// <param name="pamrams"></param>
        protected virtual void pOnInvokeEnd(ISArEventArg arg, SArActionPamram[] pamrams)
        {
        }


        protected SArActionAbstract() { }

        protected override void Awake()
        {
            base.Awake();
        }
    }
}
