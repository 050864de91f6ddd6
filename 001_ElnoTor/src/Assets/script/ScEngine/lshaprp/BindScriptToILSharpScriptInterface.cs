/*
 * Connects an L#-interpreted script object to ILSharpScriptInterface so the host engine can call
 * it like an ordinary C# object. Registered with a CLRSharp environment as an ICrossBind, it
 * reports the interface type it serves and wraps each interpreted instance in a BindClass.
 * BindClass resolves the script's lifecycle, collision, trigger, tracking and setter methods once
 * at construction, by name and parameter type, and keeps them as IMethod handles. Each interface
 * member then invokes the matching handle on the wrapped instance, which relies on
 * ThreadContext.activeContext being set when the call happens.
 */
using Assets.script.ScEngine.lshaprp;
using CLRSharp;
using System;
using UnityEngine;

namespace Assets.script.ScEngine.lshaprp {
    public class BindScriptToILSharpScriptInterface : ICrossBind {
        /// <summary>
        /// Identifies the interface type that this binder produces wrappers for.
        /// </summary>
        public Type Type {
            get { return typeof(ILSharpScriptInterface); }
        }

        /// <summary>
        /// Static counterpart of CreateBind; each call makes a new wrapper, so two calls for one
        /// instance give two distinct objects sharing the same script instance.
        /// </summary>
        public static ILSharpScriptInterface Create(CLRSharp_Instance inst) {
            return new BindClass(inst);
        }

        /// <summary>
        /// ICrossBind entry point; it builds a fresh BindClass around the interpreted instance on
        /// each call.
        /// </summary>
        public object CreateBind(CLRSharp_Instance inst) {
            return new BindClass(inst);
        }


        public class BindClass : ILSharpScriptInterface {
            /// <summary>
            /// The interpreted object that every handle below is invoked on.
            /// </summary>
            CLRSharp_Instance inst;

            /// <summary>
            /// Method handles resolved once in regFunc, so repeated and per-frame calls reuse them
            /// instead of looking each method up by name.
            /// </summary>
            IMethod gameObject_set;
            IMethod start, awake, enable, disable, renderObject;
            IMethod triggerEnter, triggerStay, triggerExit;
            IMethod collisionExit, collisionStay, collisionEnter;
            IMethod updata;
            IMethod destory;
            IMethod input_set;
            IMethod trackFound;
            IMethod trackLost;

            public BindClass(CLRSharp_Instance inst) {
                this.inst = inst;
                regFunc();
            }

            /// <summary>
            /// Looks up each script method by exact name and parameter list, with host types
            /// translated into the environment's type objects. Lifecycle methods take no
            /// parameters; the others take one Collider, one Collision or one tracking target.
            /// </summary>
            void regFunc() {
                gameObject_set = inst.type.GetMethod("set_GameObject", MethodParamList.Make(inst.type.env.GetType(typeof(GameObject))));
                // The set_ScEngine lookup uses a GameObject parameter, matching the GameObject
                // type of the ScEngine property below.
                input_set = inst.type.GetMethod("set_ScEngine", MethodParamList.Make(inst.type.env.GetType(typeof(GameObject))));

                awake = inst.type.GetMethod("Awake", MethodParamList.constEmpty());
                enable = inst.type.GetMethod("OnEnable", MethodParamList.constEmpty());
                renderObject = inst.type.GetMethod("OnRenderObject", MethodParamList.constEmpty());
                start = inst.type.GetMethod("Start", MethodParamList.constEmpty());
                updata = inst.type.GetMethod("Update", MethodParamList.constEmpty());
                disable = inst.type.GetMethod("OnDisable", MethodParamList.constEmpty());
                destory = inst.type.GetMethod("OnDestroy", MethodParamList.constEmpty());

                triggerEnter = inst.type.GetMethod("OnTriggerEnter", MethodParamList.Make(inst.type.env.GetType(typeof(Collider))));
                triggerStay = inst.type.GetMethod("OnTriggerStay", MethodParamList.Make(inst.type.env.GetType(typeof(Collider))));
                triggerExit = inst.type.GetMethod("OnTriggerExit", MethodParamList.Make(inst.type.env.GetType(typeof(Collider))));

                collisionEnter = inst.type.GetMethod("OnCollisionEnter", MethodParamList.Make(inst.type.env.GetType(typeof(Collision))));
                collisionStay = inst.type.GetMethod("OnCollisionStay", MethodParamList.Make(inst.type.env.GetType(typeof(Collision))));
                collisionExit = inst.type.GetMethod("OnCollisionExit", MethodParamList.Make(inst.type.env.GetType(typeof(Collision))));

                trackFound = inst.type.GetMethod("OnTrackFound", MethodParamList.Make(inst.type.env.GetType(typeof(Vuforia.TrackableBehaviour))));
                trackLost = inst.type.GetMethod("OnTrackLost", MethodParamList.Make(inst.type.env.GetType(typeof(Vuforia.TrackableBehaviour))));

            }


            /// <summary>
            /// Write-only properties: setting one passes the value to the script's matching set_
            /// method as a single-element argument array.
            /// </summary>
            public GameObject ScEngine {
                set {
                    input_set.Invoke(ThreadContext.activeContext, inst, new object[] { value });
                }
            }

            public GameObject GameObject {
                set {
                    this.gameObject_set.Invoke(ThreadContext.activeContext, this.inst, new object[] { value });
                }
            }

            /// <summary>
            /// Handlers with no parameters pass null as the argument array.
            /// </summary>
            public void OnDisable() {
                disable.Invoke(ThreadContext.activeContext, inst, null);
            }

            public void OnEnable() {
                enable.Invoke(ThreadContext.activeContext, inst, null);
            }

            public void OnRenderObject() {
                renderObject.Invoke(ThreadContext.activeContext, inst, null);
            }

            public void Start() {
                start.Invoke(ThreadContext.activeContext, inst, null);
            }

            /// <summary>
            /// Reached every frame whenever the host forwards Update, which is why the handle is
            /// resolved in advance rather than here.
            /// </summary>
            public void Update() {
                updata.Invoke(ThreadContext.activeContext, inst, null);
            }



            public void Awake() {
                awake.Invoke(ThreadContext.activeContext, inst, null);
            }

            public void OnDestroy() {
                destory.Invoke(ThreadContext.activeContext, inst, null);
            }

            /// <summary>
            /// Handlers with one parameter wrap the Unity object in a new single-element array on
            /// each call.
            /// </summary>
            public void OnCollisionEnter(Collision collision) {
                collisionEnter.Invoke(ThreadContext.activeContext, inst, new object[] { collision });
            }

            public void OnCollisionExit(Collision collision) {
                collisionExit.Invoke(ThreadContext.activeContext, inst, new object[] { collision });
            }

            public void OnCollisionStay(Collision collision) {
                collisionStay.Invoke(ThreadContext.activeContext, inst, new object[] { collision });
            }

            public void OnTriggerEnter(Collider other) {
                triggerEnter.Invoke(ThreadContext.activeContext, inst, new object[] { other });
            }

            public void OnTriggerExit(Collider other) {
                triggerExit.Invoke(ThreadContext.activeContext, inst, new object[] { other });
            }

            public void OnTriggerStay(Collider other) {
                triggerStay.Invoke(ThreadContext.activeContext, inst, new object[] { other });
            }


            /// <summary>
            /// Only the two tracking handlers check for null first; when no handle was resolved,
            /// the event is ignored instead of invoked.
            /// </summary>
            public void OnTrackFound(Vuforia.TrackableBehaviour imageTarget) {
                if (trackFound != null) {
                    trackFound.Invoke(ThreadContext.activeContext, inst, new object[] { imageTarget });
                }
            }

            public void OnTrackLost(Vuforia.TrackableBehaviour imageTarget) {
                if (trackLost != null) {
                    trackLost.Invoke(ThreadContext.activeContext, inst, new object[] { imageTarget });
                }
            }
        }
    }

}
