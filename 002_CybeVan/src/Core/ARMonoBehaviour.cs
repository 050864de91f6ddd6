/*
 * Gives a Unity component two small state machines, one shared by all instances through static
 * fields and one per object, and invokes inspector-set UnityEvents when a state changes to a
 * matching value. Setters store a new value only when it differs, then send a flag through
 * GlobalSubject. The handlers registered in Awake check that flag and invoke every node whose
 * NeedState equals the current value. Lifecycle UnityEvents and UI calls forwarded to
 * UiCollection.Ui complete the component.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.Rendering;
using CybeVan.Data;
using CybeVan.Core.Base;
using CybeVan.Ui;
using CybeVan.Ui.Base;
using CybeVan.Core.Input;
using CybeVan.Core.Tool;
using CybeVan.Attribute;
using CybeVan;
using CybeVan.Core.ScriptEngine;
using UnityEngine.Events;

namespace CybeVan.Core
{
    public class ARMonoBehaviour : MonoBehaviour
    {

        /// <summary>
        /// 内部关注状态主体 的索引
        /// </summary>
        public static readonly int NotifyFlagGlobalIntStateChange = ++GlobalSubject.MaxMessageFlagId;
        public static readonly int NotifyFlagGlobalStringStateChange = ++GlobalSubject.MaxMessageFlagId;

        /// <summary>
        /// 管理器状态主体 的索引
        /// </summary>
        public static readonly int NotifyFlagIntStateChange = ++GlobalSubject.MaxMessageFlagId;
        public static readonly int NotifyFlagStringStateChange = ++GlobalSubject.MaxMessageFlagId;


        /// <summary>
        /// 全局脚本数据
        /// </summary>
        [Collection("Ui数据", typeof(UiSetData),true)]
        [ObjectDefineDraw]
        [SerializeField] private UiSetData.UiSetDataCollection uiDatas = new UiSetData.UiSetDataCollection();

        #region 状态机



        // 全局状态
        private static int globalState = -1;
        private static String globalStrState = null;

        // 自身状态
        private int state = -1;
        private string stateString = "";

        /// <summary>
        /// 全局监听Int状态值
        /// </summary>
        [Collection("全局Int状态机", typeof(StateEventIntNode), true)]
        [SerializeField]
        [ObjectDefineDraw]
        protected StateEventIntCollection globalEventIntNodes = null;

        /// <summary>
        /// 全局监听字符串状态值
        /// </summary>
        [Collection("全局Str状态机", typeof(StateEventStringNode), true)]
        [SerializeField]
        [ObjectDefineDraw]
        protected StateEventStrCollection globalEventStringNodes = null;

        /// <summary>
        /// 自身关注的Int状态值
        /// </summary>
        [Collection("自身Int状态机", typeof(StateEventIntNode), true)]
        [SerializeField]
        [ObjectDefineDraw]
        protected StateEventIntCollection objectEventIntNodes = null;

        /// <summary>
        /// 自身关注的字符串状态值
        /// </summary>
        [Collection("自身Str状态机", typeof(StateEventStringNode), true)]
        [SerializeField]
        [ObjectDefineDraw]
        protected StateEventStrCollection objectEventStringNodes = null;
        [SerializeField]
        private UnityEvent startEvent;
        [SerializeField]
        private UnityEvent enableEvent;
        [SerializeField]
        private UnityEvent disableEvent;

        /// <summary>
        /// One inspector row: when the watched int state becomes NeedState, TriggerEvent runs;
        /// several rows may share a value and all of them fire.
        /// </summary>
        [Serializable]
        public class StateEventIntNode
        {
            [Label("需求状态")]
            [SerializeField]
            private int needState;
            [SerializeField]
            private UnityEvent triggerEvent;

            public int NeedState => needState;

            public UnityEvent TriggerEvent => triggerEvent;

            /// <summary>
            /// Row label for the inspector list: a placeholder text when needState is -1, otherwise
            /// the number.
            /// </summary>
            public override string ToString()
            {
                return needState == -1 ? "整型状态" : needState.ToString();
            }
        }

        [Serializable]
        public class StateEventStringNode
        {
            [SerializeField]
            [Label("需求状态")]
            private string needState;
            [SerializeField]
            private UnityEvent triggerEvent;

            public string NeedState => needState;

            public UnityEvent TriggerEvent => triggerEvent;

            public override string ToString()
            {
                return needState != null ? needState : "字符串型状态";
            }
        }

        [Serializable]
        public class StateEventStrCollection : ArrayTemplate<StateEventStringNode>
        {

        }

        [Serializable]
        public class StateEventIntCollection : ArrayTemplate<StateEventIntNode>
        {

        }

        #endregion



        /// <summary>
        /// Registers one handler under the ARMonoBehaviour type for global messages and one under
        /// this object's runtime type for its own; overrides must call base.Awake or the component
        /// never reacts to state changes.
        /// </summary>
        protected virtual void Awake()
        {
            //把当前行为添加到消息主体
            // 用于关注全局状态值
            GlobalSubject.AddRev<ARMonoBehaviour>(null, onGetARMonoBehaviorMessage, false);

            // 用于关注自身状态
            GlobalSubject.AddRev(GetType(), null, onGetStateMachineChange, false);
        }

        protected virtual void Start()
        {
            startEvent?.Invoke();
        }

        protected virtual void OnEnable()
        {
            enableEvent?.Invoke();
        }
        protected virtual void OnDisable()
        {
            disableEvent?.Invoke();
        }

        /// <summary>
        /// Undoes both Awake registrations with the same type keys; overrides must call
        /// base.OnDestroy.
        /// </summary>
        protected virtual void OnDestroy()
        {
            //把该行为从主体中移除
            GlobalSubject.Remove<ARMonoBehaviour>(onGetARMonoBehaviorMessage);

            GlobalSubject.Remove(GetType(), onGetStateMachineChange);
        }

        protected EngineComponent GetScEngine()
        {
            return null;
        }


        #region 状态机设置监听

        public void SetState(int state)
        {
            intValueChange(state);//将新的传入状态传入触发是否触发状态变化的方法
        }
        public void SetState(string state)
        {
            strValueChange(state);//将新的传入状态传入触发是否触发状态变化的方法
        }

        /// <summary>
        /// 重置自身Int状态值
        /// </summary>
        public void ReSetStateInt()
        {
            state = -1;
        }

        /// <summary>
        /// 重置自身Str状态值
        /// </summary>
        public void ReSetStateString()
        {
            stateString = null;
        }
        public int StateValue => state;
        public string StateStrValue => stateString;

        public void SetGlobalState(int state)
        {
            globalIntValueChange(state);//将新的传入状态传入触发是否触发状态变化的方法
        }
        public void SetGlobalState(string state)
        {
            globalStrValueChange(state);//将新的传入状态传入触发是否触发状态变化的方法
        }

        /// <summary>
        /// 重置全局Int状态值
        /// </summary>
        public void ReSetSGlobaltateInt()
        {
            globalIntValueChange(-1);
        }

        /// <summary>
        /// 重置全局Str状态值
        /// </summary>
        public void ReSetGlobalStateString()
        {
            globalStrValueChange(null);
        }

        public static int GlobalState => globalState;
        public static string GlobalStrState => globalStrState;

        /// <summary>
        /// Example: with globalState 2, SetGlobalState(2) returns at the equality check, while
        /// SetGlobalState(3) stores 3 and notifies with the global int flag, this object as sender.
        /// </summary>
        private void globalIntValueChange(int value)
        {
            if (globalState == value) return;
            // handle value changed
            globalState = value;

            // 发出消息
            GlobalSubject.Notify<ARMonoBehaviour>(this, NotifyFlagGlobalIntStateChange);
        }

        private void globalStrValueChange(string value)
        {
            if (globalStrState == value) return;
            // handle value changed
            globalStrState = value;

            // 发出消息
            GlobalSubject.Notify<ARMonoBehaviour>(this, NotifyFlagGlobalStringStateChange);
        }



        /// <summary>
        /// Notifies under GetType(), the same key the Awake registration used for this object's
        /// handler.
        /// </summary>
        private void intValueChange(int value)          //脚本组件状态值是否改变触发的方法
        {
            if (state == value) return;
            // handle value changed
            state = value;//将新的传入状态赋值给当前的脚本组件状态值

            // 发出消息
            var type = GetType();
            CybeVanLogger.LogFormat($"");
            GlobalSubject.Notify(type, this, NotifyFlagIntStateChange);
        }

        /// <summary>
        /// Null or empty input is dropped before the change check; from "idle", SetState("run")
        /// stores and notifies, and a second SetState("run") returns early.
        /// </summary>
        private void strValueChange(string value)
        {
            if (String.IsNullOrEmpty(value)) return;
            if (stateString == value) return;
            // handle value changed
            stateString = value;//将新的传入状态赋值给当前的脚本组件状态值

            // 发出消息
            GlobalSubject.Notify(GetType(), this, NotifyFlagStringStateChange);
        }


        /// <summary>
        /// Ignores the sender o and the arguments and compares nodes with the static value, so each
        /// receiving instance runs its own global node lists; a null list is skipped.
        /// </summary>
        private void onGetARMonoBehaviorMessage(object o, int i, object[] arg3)//该方法公共关注状态
        {
            if (i == NotifyFlagGlobalIntStateChange)
            {
                if (globalEventIntNodes != null)
                {
                    foreach (var obj in globalEventIntNodes)
                    {
                        if (obj.NeedState == globalState) obj.TriggerEvent?.Invoke();
                    }
                }
                CybeVanLogger.LogFormat($"call in Global Int message invoke");
            }
            if (i == NotifyFlagGlobalStringStateChange)
            {
                if (globalEventStringNodes != null)
                {
                    foreach (var obj in globalEventStringNodes)
                    {
                        if (obj.NeedState == globalStrState) obj.TriggerEvent?.Invoke();
                    }
                }
                CybeVanLogger.LogFormat($"call in Global String message invoke");
            }
        }

        /// <summary>
        /// Compares nodes with this receiving instance's own state or stateString, not the
        /// sender's, so any other instance that gets the message checks its own value.
        /// </summary>
        private void onGetStateMachineChange(object o, int i, object[] arg3)//该方法公共关注状态
        {
            if (i == NotifyFlagIntStateChange)
            {
                if (objectEventIntNodes != null)
                {
                    foreach (var obj in objectEventIntNodes)
                    {
                        if (obj.NeedState == state) obj.TriggerEvent?.Invoke();
                    }
                }
                CybeVanLogger.LogFormat("call in Self {0} Int message invoke", gameObject.name);
            }
            if (i == NotifyFlagStringStateChange)
            {
                if (objectEventStringNodes != null)
                {
                    foreach (var obj in objectEventStringNodes)
                    {
                        if (obj.NeedState == stateString) obj.TriggerEvent?.Invoke();
                    }
                }
                CybeVanLogger.LogFormat("call in Self {0} String message invoke", gameObject.name);
            }
        }
        #endregion

        /// <summary>
        /// Each UI helper does nothing when UiCollection.Ui is null; the open calls pass this
        /// component's uiDatas with the name, the close calls pass only the name or nothing.
        /// </summary>
        public void OpenUi(string name)
        {
            if (UiCollection.Ui != null)
                UiCollection.Ui.OpenUi(uiDatas, name);
        }
        public void CloseUi(string name)
        {
            if (UiCollection.Ui != null)
                UiCollection.Ui.CloseUi(name);
        }
        public void OpenUiInStack(string name)
        {
            if (UiCollection.Ui != null)
                UiCollection.Ui.OpenUiInStack(uiDatas, name);
        }
        public void CloseInStack()
        {
            if (UiCollection.Ui != null)
                UiCollection.Ui.CloseInStack();
        }

        public void CloseAllUi()
        {
            if (UiCollection.Ui != null)
                UiCollection.Ui.ClearUi();
        }

        public UiSetData.UiSetDataCollection UiData => uiDatas;

    }
}
