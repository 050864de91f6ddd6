/*
 * Loads a compiled script module into the CLRSharp interpreter, creates its main
 * ISArScalableFramwork object and publishes this component as the static FrameWork. Later callers
 * use it to build actions, controllers and component controllers from that module by class name.
 * SetScript must supply the module before Init runs. Init registers cross-bindings, loads the
 * module, registers delegate bindings, and registers extern type bindings only once the main
 * object exists. With isDebug set, the interpreter is bypassed and instances come from reflection
 * on local assemblies. The Create methods resolve types through ThreadContext.activeContext, which
 * the published instance disposes in OnDestroy.
 */
using ElnoTor.Action;
using ElnoTor.Attribute;
using ElnoTor.Core;
using Assets.Script.ElnoTor.Attribute.SArDraw;
using System;
using System.IO;
using UnityEngine;

using Debugger;
using ElnoTor.Voice;
using CLRSharp;
using System.Reflection;
using ElnoTor.SArInput;
using ElnoTor.Sensor;
using ElnoTor.LSharp;

namespace ElnoTor.LSharp
{
    public class SArScalableFramework : SArBaseAbstract
    {
        /// <summary>
        /// Each failing branch of Init sets this to false; only the end of a successful pass sets
        /// it to true.
        /// </summary>
        private bool isInitSuccess = false;
        /// <summary>
        /// Exposed read-only through Script; Init itself loads the module from the TextAsset given
        /// to SetScript, not from this field.
        /// </summary>
        [SerializeField]
        [SArResourePamramDraw(true, true, true)]
        private SArResourcePamram script;
        /// <summary>
        /// Full type name that Init resolves: through env.GetType in the loaded module, or through
        /// Assembly.CreateInstance in debug, so the namespace must be included.
        /// </summary>
        [SerializeField]
        [SArClassNameToMonoScript(typeof(ISArScalableFramwork))]
        private string mainClassName;

        /// <summary>
        /// Chooses the reflection path in Init and in all three Create methods.
        /// </summary>
        [SerializeField]
        private bool isDebug;

        /// <summary>
        /// Stays null until Init succeeds and is cleared again in OnDestroy; Verison reports -1
        /// while it is null.
        /// </summary>
        private ISArScalableFramwork mainClass;
        private TextAsset asset;

        /// <summary>
        /// Set by the first successful Init and cleared only by that same instance's OnDestroy,
        /// which limits each scene to one interpreter.
        /// </summary>
        public static SArScalableFramework FrameWork { get; private set; }

        public SArResourcePamram Script
        {
            get
            {
                return script;
            }
        }

        /// <summary>
        /// Only the reference is stored; the bytes are read during Init, so calling this after Init
        /// does not change the loaded module.
        /// </summary>
        public void SetScript(TextAsset asset)
        {
            this.asset = asset;
        }

        public void Init()
        {
            SArLog.Log("init scengine");
            if (!isDebug)
            {
                // A second instance logs an error and reuses the existing main object, but it does
                // not set FrameWork or isInitSuccess, so isInitSuccess keeps its default of false.
                if (FrameWork != null)
                {
                    SArLog.LogError("已经存在热更脚本引擎，一个场景只能有一个热更脚本引擎");
                    mainClass = FrameWork.mainClass;
                    return;
                }
                CLRSharp.CLRSharp_Environment env = new CLRSharp.CLRSharp_Environment(null);
                //绑定映射类
                regBindClass(env);

                //加载热更模块
                if (asset == null)
                {
                    // Without a module, Init stops here quietly, with no log entry, unlike the
                    // checks that follow.
                    isInitSuccess = false;
                    return;
                }
                // The whole TextAsset byte array is wrapped in memory and handed to the
                // interpreter as one module.
                MemoryStream md_main = new MemoryStream(asset.bytes);
                env.LoadModule(md_main);

                //绑定热更的代理
                regBindDelegate(env);

                //加载资源
                ThreadContext context = new ThreadContext(env);

                // The class name is checked only after the module has been loaded and its
                // delegates bound.
                if (string.IsNullOrEmpty(mainClassName))
                {
                    isInitSuccess = false;

                    SArLog.LogError("not asset in scengine ....");
                    return;
                }
                // Returns null when the loaded module defines no type with this full name.
                ICLRType type = env.GetType(mainClassName);
                if (type == null)
                {
                    SArLog.LogError("获取类型错误");
                    isInitSuccess = false;
                    return;
                }
                // The main class must expose a parameterless CreateInstance, which is invoked with
                // a null target object.
                IMethod method = type.GetMethod("CreateInstance", CLRSharp.MethodParamList.constEmpty());
                object o = method.Invoke(context, null, null);
                if (o == null)
                {
                    SArLog.LogError("Can't Create Scengine Component");
                    isInitSuccess = false;
                    return;
                }
                // The as cast turns an object that does not implement ISArScalableFramwork into
                // null, which the next check catches.
                mainClass = o as ISArScalableFramwork;
                if (mainClass == null)
                {
                    SArLog.LogError("生成脚本引擎接口错误。。");
                    isInitSuccess = false;
                    return;
                }
                // A SyroRen must exist on this object or on a parent (inactive ones count),
                // otherwise indexing [0] throws.
                mainClass.Applictaion = GetComponentsInParent<SyroRen>(true)[0];
                // FrameWork is published only after mainClass is valid; the extern type bindings
                // are registered after it and never on the debug path.
                FrameWork = this;
                regDefineType(env);
            }
            else
            {
                // The debug path checks only that a name is set; no module or context is involved.
                if (string.IsNullOrEmpty(mainClassName))
                {
                    SArLog.LogError("生成脚本引擎接口错误。。");
                    isInitSuccess = false;
                    return;
                }
                // Assembly.CreateInstance looks in the assembly that defines this class and
                // returns null when no type has this full name.
                this.mainClass = typeof(SArScalableFramework).Assembly.CreateInstance(mainClassName) as ISArScalableFramwork;
                mainClass.Applictaion = GetComponentsInParent<SyroRen>(true)[0];
                FrameWork = this;
            }
            // Reached by both the interpreted and the debug path.
            isInitSuccess = true;
        }

        protected override void Awake()
        {
            base.Awake();

        }

        /// <summary>
        /// Returns -1 before Init succeeds or after OnDestroy; otherwise it returns the value
        /// reported by the script's main object.
        /// </summary>
        public float Verison
        {
            get
            {
                if (mainClass == null)
                {
                    return -1;
                }
                return mainClass.Verision;
            }
        }
        /// <summary>
        /// Queues animName to play after the current animations by using Animation.PlayQueued's
        /// default queue and play modes.
        /// </summary>
        public static void PlayQueued(UnityEngine.Animation animation, string animName)
        {

            animation.PlayQueued(animName);
        }
        /// <summary>
        /// 创建一个action，进行对该脚本进行初始
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="className"></param>
        /// <returns></returns>
        public T CreateAction<T>(string className) where T : class
        {
            if (isDebug)
            {
                // Debug lookups use the assembly that defines General.Sensor.VuforiaSensor, which
                // is not necessarily the assembly Init searches for the main class.
                return typeof(General.Sensor.VuforiaSensor).Assembly.CreateInstance(className) as T;
            }
            else
            {
                // Relies on ThreadContext.activeContext, so an interpreted Init must have
                // succeeded beforehand.
                CLRSharp.ICLRType type = ThreadContext.activeContext.environment.GetType(className);
                if (type == null)
                {
                    SArLog.LogError("not find this type...");
                    return null;
                }
                CLRSharp.IMethod creMeth = type.GetMethod("CreateInstance", CLRSharp.MethodParamList.constEmpty());
                if (creMeth == null)
                {
                    SArLog.LogError("not find create method");
                    return null;
                }
                // Besides the logged failures above, a created object that is not a T also yields
                // null, and that case is not logged.
                var obj = creMeth.Invoke(ThreadContext.activeContext, null, null) as T;
                return obj;
            }
        }

        public ISArScriptController CreateController(string className)
        {
            if (isDebug)
            {
                // Uses the same lookup as CreateAction, with the result cast to
                // ISArScriptController.
                return typeof(General.Sensor.VuforiaSensor).Assembly.CreateInstance(className) as ISArScriptController;
            }
            else
            {
                CLRSharp.ICLRType type = ThreadContext.activeContext.environment.GetType(className);
                if (type == null)
                {
                    SArLog.LogError("not find this type...");
                    return null;
                }
                CLRSharp.IMethod creMeth = type.GetMethod("CreateInstance", CLRSharp.MethodParamList.constEmpty());
                if (creMeth == null)
                {
                    SArLog.LogError("not find create method");
                    return null;
                }
                // Returns null without a log when the created object does not implement
                // ISArScriptController.
                var obj = creMeth.Invoke(ThreadContext.activeContext, null, null) as ISArScriptController;
                return obj;

            }
        }

        public ISArComponentController CreateComponentController(string className)
        {
            if (isDebug)
            {
                // Uses the same pattern again, with the result cast to ISArComponentController.
                return typeof(General.Sensor.VuforiaSensor).Assembly.CreateInstance(className) as ISArComponentController;
            }
            else
            {
                CLRSharp.ICLRType type = ThreadContext.activeContext.environment.GetType(className);
                if (type == null)
                {
                    SArLog.LogError("not find this type...");
                    return null;
                }
                CLRSharp.IMethod creMeth = type.GetMethod("CreateInstance", CLRSharp.MethodParamList.constEmpty());
                if (creMeth == null)
                {
                    SArLog.LogError("not find create method");
                    return null;
                }
                // Returns null without a log when the created object does not implement
                // ISArComponentController.
                var obj = creMeth.Invoke(ThreadContext.activeContext, null, null) as ISArComponentController;
                return obj;

            }
        }

        #region 通道绑定
        /// <summary>
        /// 本地类通道绑定
        /// </summary>
        /// <param name="env"></param>
        private void regBindClass(CLRSharp_Environment env)
        {
            // Registers four cross-bind adapters on env before LoadModule runs, each named after
            // an interface the host uses to reach script objects.
            env.RegCrossBind(new SArBindSISArScalableFramwork());
            env.RegCrossBind(new SArBindISArScriptAction());
            env.RegCrossBind(new SArBindISArScriptController());
            env.RegCrossBind(new SArBindISArScriptComponent());
        }
        /// <summary>
        /// 绑定一些委托类型, 方便使用function和class
        /// </summary>
        /// <param name="env"></param>
        private void regBindDelegate(CLRSharp_Environment env)
        {
            // Each registration maps a host delegate type to a bind tool whose generic arguments
            // list the parameter types used for it; for example, OnDragDelegate uses GameObject,
            // Vector2, Vector2.
            CLRSharp.Delegate_Binder.RegBind(typeof(System.Action<GameObject, GameObject>), new CLRSharp.Delegate_BindTool<GameObject, GameObject>());
            CLRSharp.Delegate_Binder.RegBind(typeof(SArSensorDelegate), new CLRSharp.Delegate_BindTool<ISArSensor>());
            CLRSharp.Delegate_Binder.RegBind(typeof(SArSensorFoundLostDelegate), new CLRSharp.Delegate_BindTool<ISArSensor, SArMetaInf>());
            CLRSharp.Delegate_Binder.RegBind(typeof(SArSensorProgressDelegate), new CLRSharp.Delegate_BindTool<ISArSensor, float, string>());
            CLRSharp.Delegate_Binder.RegBind(typeof(SArFramework.OnRevMessageDelegate), new CLRSharp.Delegate_BindTool<string, int, string, string>());
            CLRSharp.Delegate_Binder.RegBind(typeof(VoiceComponent.VoiceComponentDelegate), new CLRSharp.Delegate_BindTool());
            CLRSharp.Delegate_Binder.RegBind(typeof(VoiceComponent.VoiceComponentResultDelegate), new CLRSharp.Delegate_BindTool<string>());
            CLRSharp.Delegate_Binder.RegBind(typeof(ElnoTor.SArInput.SArStandInput.OnClickDelegate), new CLRSharp.Delegate_BindTool<GameObject, Vector2>());
            CLRSharp.Delegate_Binder.RegBind(typeof(ElnoTor.SArInput.SArStandInput.OnLongPressDelegate), new CLRSharp.Delegate_BindTool<GameObject, Vector2>());
            CLRSharp.Delegate_Binder.RegBind(typeof(ElnoTor.SArInput.SArStandInput.OnDragDelegate), new CLRSharp.Delegate_BindTool<GameObject, Vector2, Vector2>());
            CLRSharp.Delegate_Binder.RegBind(typeof(ElnoTor.SArInput.SArStandInput.OnSwipeDelegate), new CLRSharp.Delegate_BindTool<SArStandInput.SwipeDriection, Vector2, Vector2>());
            CLRSharp.Delegate_Binder.RegBind(typeof(ElnoTor.SArInput.SArStandInput.OnPinchDelegate), new CLRSharp.Delegate_BindTool<float>());
            CLRSharp.Delegate_Binder.RegBind(typeof(ElnoTor.SArInput.SArStandInput.OnJoyMoveDelegate), new CLRSharp.Delegate_BindTool<Vector2>());
            CLRSharp.Delegate_Binder.RegBind(typeof(ElnoTor.SArInput.SArStandInput.OnJoyBtnClickDelegate), new CLRSharp.Delegate_BindTool<string>());
            CLRSharp.Delegate_Binder.RegBind(typeof(ElnoTor.SArInput.SArStandInput.OnJoyBtnPressDownDelegate), new CLRSharp.Delegate_BindTool<string>());
        }
        /// <summary>
        /// 绑定代理使用的类型
        /// </summary>
        /// <param name="env"></param>
        private void regDefineType(CLRSharp.CLRSharp_Environment env)
        {
            // Called only after a successful interpreted Init, so these six Unity types receive
            // their custom extern bindings only on that path.
            CLRSharp.ExternBind.RegUseSelfDefineFunc.RegFunc(typeof(AudioSource), new CLRSharp.ExternBind.AudioSourceBind());
            CLRSharp.ExternBind.RegUseSelfDefineFunc.RegFunc(typeof(Rigidbody), new CLRSharp.ExternBind.RigidbodyBind());
            CLRSharp.ExternBind.RegUseSelfDefineFunc.RegFunc(typeof(UnityEngine.Animation), new CLRSharp.ExternBind.AnimationBind());
            CLRSharp.ExternBind.RegUseSelfDefineFunc.RegFunc(typeof(Transform), new CLRSharp.ExternBind.TransformBind());
            CLRSharp.ExternBind.RegUseSelfDefineFunc.RegFunc(typeof(Texture2D), new CLRSharp.ExternBind.Texture2DBind());
            CLRSharp.ExternBind.RegUseSelfDefineFunc.RegFunc(typeof(WWW), new CLRSharp.ExternBind.WWWBind());
        }
        #endregion

        /// <summary>
        /// Clears the static reference so a later scene can initialise its own engine. The shared
        /// context is disposed only by the instance currently published as FrameWork.
        /// </summary>
        protected override void OnDestroy()
        {
            // Cleared on every instance, so Verison returns -1 afterwards even for a non-published
            // duplicate.
            mainClass = null;
            // A duplicate instance leaves the shared context alone, so the engine keeps running
            // for the instance that owns it.
            if (FrameWork == this)
            {
                FrameWork = null;
                // The context is disposed only when one is present, such as after a debug-path
                // Init.
                if (ThreadContext.activeContext != null)
                {
                    ThreadContext.activeContext.Dispose();
                }
            }
            base.OnDestroy();
        }
    }
}
