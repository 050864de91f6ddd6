/*
 * Contract for a script engine bound to a GameObject. It is initialised from script text or a
 * TextAsset and calls named script functions with any number of arguments, returning results as an
 * object array. It also receives forwarded MonoBehaviour lifecycle, collision and trigger
 * callbacks, plus Vuforia found and lost events.
 */
using UnityEngine;

namespace Assets.script.ScEngine
{
    public interface IScEngineInterface
    {
        GameObject ScEngine{ get;set;} 
        GameObject GameObject { set; }
        bool IsUseFrameCall { get; set; }
        void Init(GameObject obj, string script);
        void Init(GameObject obj, TextAsset asset);
        object[] CallFunc(string callName, params object[] objs);
        #region MonoBehaviour
        //内部使用接口
        void OnDisable();
        void OnEnable();
        void OnRenderObject();
        void Start();
        void Update();
        void Awake();
        void OnDestroy();

        void OnCollisionEnter(Collision collision);
        void OnCollisionExit(Collision collision);
        void OnCollisionStay(Collision collision);

        void OnTriggerEnter(Collider other);
        void OnTriggerExit(Collider other);
        void OnTriggerStay(Collider other);
        #endregion
        #region ITrackableEventHandler
        /// <summary>
        /// StandHandle forwards its found and lost tracking changes here when an engine is
        /// attached.
        /// </summary>
        void OnTrackFound(Vuforia.TrackableBehaviour imageTarget);
        void OnTrackLost(Vuforia.TrackableBehaviour imageTarget);

        #endregion
    }
}
