/*
 * Abstract base for controller components that act as their own event argument and disposable.
 * Sender is this component's GameObject, so a controller can pass itself to an SArEvent and
 * handlers see where it came from. The message methods, Dispose and ReSetDisposable are empty
 * hooks, and the enable and disable overrides only call the base.
 */
using ElnoTor.Core;
using ElnoTor.Event;
using System;
using UnityEngine;


namespace ElnoTor.ComponentController
{
    public abstract class SArComponentController : SArBaseAbstract, System.IDisposable, IDisposableEx, ISArEventArg
    {
        protected SArComponentController() { }
        void IDisposableEx.ReSetDisposable()
        {
        }
        protected override void OnEnable()
        {
            base.OnEnable();
        }
        protected override void OnDisable()
        {
            base.OnDisable();
        }
        #region [ISArEventArg]
        /// <summary>
        /// 发送消息
        /// </summary>
        /// <param name="msg">消息</param>
        public virtual void SendMessageStr(string msg)
        {

        }

        /// <summary>
        /// 发送消息
        /// </summary>
        /// <param name="value">消息</param>
        public virtual void SendMessageInt(int value)
        {

        }

        /// <summary>
        /// 发送者
        /// </summary>
        public GameObject Sender
        {
            get { return gameObject; }
        }

        #endregion

        #region [IDisposeble]
        /// <summary>
        /// 资源释放接口
        /// </summary>
        public virtual void Dispose()
        {
        }
        #endregion
    }
}
