/*
 * A Unity component that runs a script behaviour chosen in the inspector, either a uLua engine or
 * an L# engine, and passes each Unity message it gets on to that engine through
 * IScEngineInterface. Awake builds the engine with initSc, copies the frame-call flag onto it and
 * calls its Awake. Every later callback calls scInterface with no null check, so they all depend
 * on Awake having succeeded. Script source comes from scriptAsset when it is set, and from
 * scriptText otherwise. The args list lets scripts look up Unity objects assigned in the
 * inspector, either by position or by name.
 */
using Assets.script.ScEngine;
using Assets.script.ScEngine.uLua;
using Assets.script.ScEngine.lshaprp;
using CLRSharp;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.script.ScEngine {
    public class ScEngine : MonoBehaviour {
        /// <summary>
        /// Selects which backend initSc builds; Unity stores enum fields by their numeric value, so
        /// renumbering these changes what saved scenes load.
        /// </summary>
        public enum ScType {
            Ulua = 0,
            LSharp = 1
        }

        /// <summary>
        /// One name/object pair that can be edited in the inspector; Serializable lets Unity show
        /// and save it inside the args list.
        /// </summary>
        [Serializable]
        public struct ArgsNode {
            public String Name;
            public UnityEngine.Object Object;
        }

        [SerializeField]
        ScType useScEngineType;


        [SerializeField]
        private TextAsset scriptAsset;
        /// <summary>
        /// Fallback script source, used only when scriptAsset is null.
        /// </summary>
        [SerializeField]
        private String scriptText;

        /// <summary>
        /// Copied to the engine in Awake before the engine's own Awake runs; the L# engine uses it
        /// to decide whether Update and OnRenderObject reach the script.
        /// </summary>
        [SerializeField]
        private bool isUseFrameCall;
        //是否使用调试模式
        [SerializeField]
        private bool isDebug;

        /// <summary>
        /// Engine built by initSc; it is null until Awake, and every Unity callback below
        /// dereferences it directly.
        /// </summary>
        private IScEngineInterface scInterface;

        [SerializeField]
        private List<ArgsNode> args = new List<ArgsNode>();

        /// <summary>
        /// Index access into args; any out-of-range index, negative ones included, gives null
        /// instead of throwing, e.g. with 2 entries this[2] is null.
        /// </summary>
        public UnityEngine.Object this[int index] {
            get {
                if (index >= 0 && index < args.Count) {
                    return args[index].Object;
                }
                return null;
            }
        }

        /// <summary>
        /// Linear scan that returns the first entry whose Name matches exactly; a duplicate name
        /// later in the list is never reached, and no match gives null.
        /// </summary>
        public UnityEngine.Object this[String name] {
            get {
                for (int i = 0; i < args.Count; i++) {
                    if (args[i].Name == name) {
                        return args[i].Object;
                    }
                }
                return null;
            }
        }


        /// <summary>
        /// Same bounds rule as the int indexer: an index out of range returns null.
        /// </summary>
        public UnityEngine.Object GetObjectByIndex(int index) {
            if (index >= 0 && index < args.Count) {
                return args[index].Object;
            }
            return null;
        }
        /// <summary>
        /// Same first-match lookup as the string indexer.
        /// </summary>
        public UnityEngine.Object GetObjectByName(String name) {
            for (int i = 0; i < args.Count; i++) {
                if (args[i].Name == name) {
                    return args[i].Object;
                }
            }
            return null;
        }

        /// <summary>
        /// Creates scInterface according to useScEngineType and initialises it with this
        /// GameObject; when both sources are set, the asset wins over scriptText. For L# with
        /// isDebug the engine comes from InitDebug and gets no script source. An enum value
        /// matching neither case leaves scInterface null.
        /// </summary>
        private void initSc() {
            switch (useScEngineType) {
                case ScType.Ulua: {
                        scInterface = new uLuaScEngine();
                        if (scriptAsset != null) {
                            scInterface.Init(this.gameObject, scriptAsset);
                        }
                        else {
                            scInterface.Init(this.gameObject, scriptText);
                        }
                        break;
                    }
                case ScType.LSharp: {
                        LShaprScEngine debugEngine = new LShaprScEngine();
                        if (isDebug) {
                            debugEngine.InitDebug(this.gameObject);
                            scInterface = debugEngine;
                        }
                        else {
                            scInterface = new LShaprScEngine();
                            if (scriptAsset != null) {
                                scInterface.Init(this.gameObject, scriptAsset);
                            }
                            else {
                                scInterface.Init(this.gameObject, scriptText);
                            }
                        }
                        break;
                    }

            }
        }

        /// <summary>
        /// Unity calls Awake before OnEnable and Start, so the engine exists before those run; a
        /// null engine stops here with an exception.
        /// </summary>
        void Awake() {
            initSc();
            if (scInterface != null) {
                // Set before scInterface.Awake so the flag is already in place for the first call
                // into the script.
                scInterface.IsUseFrameCall = isUseFrameCall;
                scInterface.Awake();
            }
            else {
                throw new Exception("脚本引擎初始化失败");
            }
        }



        public void OnDisable() {
            scInterface.OnDisable();
        }

        public void OnEnable() {
            scInterface.OnEnable();
        }

        public void OnRenderObject() {
            scInterface.OnRenderObject();
        }

        public void OnTriggerEnter(Collider other) {
            scInterface.OnTriggerEnter(other);
        }

        public void Start() {
            scInterface.Start();
        }

        public void Update() {
            scInterface.Update();
        }

        public void OnDestroy() {
            scInterface.OnDestroy();
        }

        public void OnCollisionEnter(Collision collision) {
            scInterface.OnCollisionEnter(collision);
        }

        public void OnCollisionExit(Collision collision) {
            scInterface.OnCollisionExit(collision);
        }

        public void OnCollisionStay(Collision collision) {
            scInterface.OnCollisionStay(collision);
        }

        public void OnTriggerExit(Collider other) {
            scInterface.OnTriggerExit(other);
        }
        public void OnTriggerStay(Collider other) {
            scInterface.OnTriggerStay(other);
        }


        /// <summary>
        /// This is not a built-in Unity message, so it runs only when other code calls it; it
        /// passes the image target on to the engine.
        /// </summary>
        public void OnTrackFound(Vuforia.TrackableBehaviour imageTarget) {
            scInterface.OnTrackFound(imageTarget);
        }

        public void OnTrackLost(Vuforia.TrackableBehaviour imageTarget) {
            scInterface.OnTrackLost(imageTarget);
        }
    }
}
