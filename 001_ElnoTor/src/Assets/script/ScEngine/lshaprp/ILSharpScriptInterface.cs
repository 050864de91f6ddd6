using UnityEngine;

namespace Assets.script.ScEngine.lshaprp {
    /// <summary>
    /// What an L# script object offers its ScEngine: the objects it runs on, and the messages the
    /// engine forwards. A script class implements it, or is bound to it by
    /// BindScriptToILSharpScriptInterface.
    /// </summary>
    public interface ILSharpScriptInterface {
        GameObject GameObject { set; }
        GameObject ScEngine { set; }
        void Awake();
        void Start();
        void Update();
        void OnEnable();
        void OnDisable();
        void OnDestroy();
        void OnRenderObject();
        void OnCollisionEnter(Collision collision);
        void OnCollisionExit(Collision collision);
        void OnCollisionStay(Collision collision);
        void OnTriggerEnter(Collider other);
        void OnTriggerExit(Collider other);
        void OnTriggerStay(Collider other);
        void OnTrackFound(Vuforia.TrackableBehaviour imageTarget);
        void OnTrackLost(Vuforia.TrackableBehaviour imageTarget);
    }
}
