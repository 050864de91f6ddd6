/*
 * Implements IScEngineInterface for L# scripts: it loads the asset's bytes as a module into a
 * CLRSharp environment, creates the script object through its static Create method, and forwards
 * each Unity callback to it through ILSharpScriptInterface. Init or InitDebug must run before any
 * callback, because every forwarder dereferences procInterface. Update and OnRenderObject reach
 * the script only when IsUseFrameCall is true, while the other callbacks always pass through. The
 * string-based Init and CallFunc both throw.
 */
using Assets.script.ScEngine;
using CLRSharp;
using CybeVan.Core.Tool;
using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Assets.script.ScEngine.uLua;
using CybeVan;
using Vuforia;

namespace Assets.script.ScEngine.lshaprp {
    public class LShaprScEngine : IScEngineInterface {
        /// <summary>
        /// Interpreter environment, its execution context and the script's entry type, held in
        /// fields after Init.
        /// </summary>
        private CLRSharp_Environment env;
        private ThreadContext context;
        private ICLRType wantType;

        public GameObject ScEngine { get; set; }
        public bool IsUseFrameCall { get; set; }

        /// <summary>
        /// Receives the forwarded callbacks: the object returned by the script's Create in normal
        /// mode, or an instance of a class in the executing assembly in debug mode.
        /// </summary>
        ILSharpScriptInterface procInterface;

        /// <summary>
        /// The setter accepts and discards the value; the GameObject reaches the script through
        /// Init or InitDebug instead.
        /// </summary>
        public GameObject GameObject {
            set {
            }
        }

        public void Init(GameObject obj, String script) {

            throw new Exception("LSharp not support this init....");

        }

        /// <summary>
        /// Bypasses the interpreter: reflection creates LSharpSengine from the running assembly by
        /// that bare type name. A type that is missing, or one that does not implement the
        /// interface, leaves procInterface null and throws.
        /// </summary>
        public void InitDebug(GameObject obj) {
            procInterface = Assembly.GetExecutingAssembly().CreateInstance("LSharpSengine") as ILSharpScriptInterface;
            if (procInterface == null) {
                throw new Exception("create Debug Interface exception...");
            }
            // Both properties receive the host GameObject.
            procInterface.GameObject = obj;
            procInterface.ScEngine = obj;
        }

        /// <summary>
        /// The binder for ILSharpScriptInterface is registered with the environment before the
        /// script object is created and cast to that interface below.
        /// </summary>
        public void Init(GameObject obj, TextAsset asset) {
            env = new CLRSharp_Environment(new LSharpLogger());
            env.RegCrossBind(new BindScriptToILSharpScriptInterface());
            env.RegCrossBind(new CrossBind_IDisposable());
            Stream stream = new MemoryStream(asset.bytes);
            env.LoadModule(stream);//加载模块


            context = new ThreadContext(env);
            // The script's entry type must be named LSharpSengine and expose a static
            // parameterless Create, which is invoked with a null instance.
            wantType = env.GetType("LSharpSengine");
            if (wantType == null) {
                throw new Exception("获取类型错误");
            }

            var func = wantType.GetMethod("Create", MethodParamList.constEmpty());
            object inst = func.Invoke(context, null, null);
            if (inst == null) {
                throw new Exception("Can't Create Scengine Component");
            }


            // A non-null result that is not an ILSharpScriptInterface fails here, with its own
            // message.
            procInterface = inst as ILSharpScriptInterface;
            if (procInterface == null) {
                throw new Exception("生成脚本引擎接口错误。。");
            }

            procInterface.GameObject = obj;
            procInterface.ScEngine = obj;
        }

        public object[] CallFunc(string callName, params object[] objs) {
            throw new Exception("此脚本引擎不支持此方法");
        }

        public void OnDisable() {
            procInterface.OnDisable();
        }

        public void OnEnable() {
            procInterface.OnEnable();
        }

        /// <summary>
        /// Frame-driven callbacks are gated by IsUseFrameCall, which ScEngine copies from the
        /// inspector before Awake.
        /// </summary>
        public void OnRenderObject() {
            if (IsUseFrameCall) {
                procInterface.OnRenderObject();
            }
        }

        public void Start() {
            procInterface.Start();
        }

        public void Update() {
            if (IsUseFrameCall) {
                procInterface.Update();
            }
        }

        public void Awake() {
            procInterface.Awake();
        }

        public void OnDestroy() {
            procInterface.OnDestroy();
        }

        public void OnCollisionEnter(Collision collision) {
            procInterface.OnCollisionEnter(collision);
        }

        public void OnCollisionExit(Collision collision) {
            procInterface.OnCollisionExit(collision);
        }

        public void OnCollisionStay(Collision collision) {
            procInterface.OnCollisionStay(collision);
        }

        public void OnTriggerEnter(Collider other) {
            procInterface.OnTriggerEnter(other);
        }

        public void OnTriggerExit(Collider other) {
            procInterface.OnTriggerExit(other);
        }

        public void OnTriggerStay(Collider other) {
            procInterface.OnTriggerStay(other);
        }


        public void OnTrackFound(Vuforia.TrackableBehaviour imageTarget) {
            procInterface.OnTrackFound(imageTarget);
        }

        public void OnTrackLost(Vuforia.TrackableBehaviour imageTarget) {
            procInterface.OnTrackLost(imageTarget);
        }

    }
}
