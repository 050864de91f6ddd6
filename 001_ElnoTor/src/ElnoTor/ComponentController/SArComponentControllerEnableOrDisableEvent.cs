/*
 * Raises one serialized SArEvent at each of Start, OnEnable, OnDisable and OnDestroy, passing
 * itself so handlers get this GameObject as sender. The base lifecycle method always runs first,
 * and an unassigned event is skipped. Unity calls OnEnable before Start, so onEnableEvent fires
 * ahead of onStartEvent on first activation, and OnDisable runs before OnDestroy when an active
 * object is destroyed.
 */
using ElnoTor.Event;
using UnityEngine;

namespace ElnoTor.ComponentController
{
    /// <summary>
    /// 接受和发送SArEvent组件
    /// </summary>
    public class SArComponentControllerEnableOrDisableEvent : SArComponentController
    {
        [SerializeField]
        private SArEvent onStartEvent;

        [SerializeField]
        private SArEvent onEnableEvent;

        [SerializeField]
        private SArEvent onDisableEvent;

        [SerializeField]
        private SArEvent onDestoryEvent;

        protected override void OnDisable()
        {
            base.OnDisable();
            if (onDisableEvent != null)
            {
                onDisableEvent.Invoke(this);
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            if (onEnableEvent != null)
            {
                onEnableEvent.Invoke(this);
            }
        }

        protected override void Start()
        {
            base.Start();

            if (onStartEvent != null)
            {
                onStartEvent.Invoke(this);
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            if (onDestoryEvent != null)
            {
                onDestoryEvent.Invoke(this);
            }
        }
    }

}
