/*
 * Hosts one Lua script for a card object. Init creates a LuaState, registers the wraps, sets the
 * object globals and runs the script chunk once, so its global functions exist before any message
 * arrives. Each forwarded message then goes through call, which looks up the Lua global function
 * of that name once and keeps it in funcs. Update and OnRenderObject reach the script only while
 * IsUseFrameCall is set. OnDestroy disposes the cached functions and then the state.
 */
using System;
using System.Collections.Generic;
using LuaInterface;
using UnityEngine;

namespace Assets.script.ScEngine.uLua {
    /// <summary>
    /// Runs a card script in Lua (ToLua). The script's global functions of the same names get the
    /// messages that ScEngine forwards; it sees its objects as the globals gameObject and ScEngine,
    /// and the libs StaticValue, ModelShow and ARStandInput.
    /// </summary>
    public class uLuaScEngine : IScEngineInterface {
        private LuaState lua;
        private readonly Dictionary<string, LuaFunction> funcs = new Dictionary<string, LuaFunction>();
        private GameObject scEngine;

        public GameObject ScEngine {
            get { return scEngine; }
            set {
                scEngine = value;
                // Before Init there is no state, so the value is only stored here; Init assigns it
                // again once the state exists.
                if (lua != null) setGlobal("ScEngine", value);
            }
        }

        public GameObject GameObject {
            set {
                // There is no backing field, so a value set before Init is not kept; Init assigns
                // it itself for that reason.
                if (lua != null) setGlobal("gameObject", value);
            }
        }

        public bool IsUseFrameCall { get; set; }

        public void Init(GameObject obj, TextAsset asset) {
            Init(obj, asset.text, asset.name);
        }

        public void Init(GameObject obj, string script) {
            Init(obj, script, obj.name);
        }

        /// <summary>
        /// What ToLua's generated binder does: the wraps and the delegate factory are registered
        /// before the script runs.
        /// </summary>
        private void Init(GameObject obj, string script, string chunkName) {
            lua = new LuaState();
            lua.Start();
            StaticValueWrap.Register(lua);
            CybeVan_BinNew_ModelShowWrap.Register(lua);
            CybeVan_Core_Input_ARStandInputWrap.Register(lua);
            DelegateFactory.Register();
            // The globals are set before DoString so that the chunk's top-level code can already
            // read gameObject and ScEngine.
            GameObject = obj;
            ScEngine = obj;
            lua.DoString(script, chunkName);
        }

        private void setGlobal(string name, object value) {
            // Builds a one-line chunk that returns a setter: for the name "ScEngine" it is
            // function(v) ScEngine = v end. The setter is called with the value and then disposed.
            LuaFunction set = (LuaFunction)lua.DoString("return function(v) " + name + " = v end", "uLuaScEngine")[0];
            set.Call(value);
            set.Dispose();
        }

        private object[] call(string name, params object[] args) {
            LuaFunction func;
            // The lookup result is cached even when it is null, so a function the script lacks is
            // looked up only once.
            if (!funcs.TryGetValue(name, out func)) {
                func = lua.GetFunction(name);
                funcs[name] = func;
            }
            // Null means the script defines no such function, so a CallFunc caller gets null
            // rather than an array.
            if (func == null) return null;
            return func.Call(args);
        }

        public object[] CallFunc(string callName, params object[] objs) {
            return call(callName, objs);
        }

        public void OnDisable() { call("OnDisable"); }
        public void OnEnable() { call("OnEnable"); }
        public void OnRenderObject() { if (IsUseFrameCall) call("OnRenderObject"); }
        public void Start() { call("Start"); }
        public void Update() {
            // Functions the wraps gave up are freed once a frame, as ToLua's looper does.
            lua.Collect();
            if (IsUseFrameCall) call("Update");
        }
        public void Awake() { call("Awake"); }

        public void OnDestroy() {
            call("OnDestroy");
            // The cached functions are freed before the state they belong to is disposed, and
            // funcs is cleared so none of them is reused.
            foreach (LuaFunction f in funcs.Values) if (f != null) f.Dispose();
            funcs.Clear();
            lua.Dispose();
        }

        public void OnCollisionEnter(Collision collision) { call("OnCollisionEnter", collision); }
        public void OnCollisionExit(Collision collision) { call("OnCollisionExit", collision); }
        public void OnCollisionStay(Collision collision) { call("OnCollisionStay", collision); }
        public void OnTriggerEnter(Collider other) { call("OnTriggerEnter", other); }
        public void OnTriggerExit(Collider other) { call("OnTriggerExit", other); }
        public void OnTriggerStay(Collider other) { call("OnTriggerStay", other); }
        public void OnTrackFound(Vuforia.TrackableBehaviour imageTarget) { call("OnTrackFound", imageTarget); }
        public void OnTrackLost(Vuforia.TrackableBehaviour imageTarget) { call("OnTrackLost", imageTarget); }
    }
}
