using System;
using UnityEngine;

namespace Assets.script.ScEngine.lshaprp {
    /// <summary>
    /// Put on an object with a collider: its collisions are raised as one static event, so that
    /// script code that is no component (an L# script object) can hear them. The arguments are the
    /// object this sits on and the object it hit.
    /// </summary>
    public class ColiderTriger : MonoBehaviour {
        public static event Action<GameObject, GameObject> OnCollisionEnterEvent;

        void OnCollisionEnter(Collision collision) {
            if (OnCollisionEnterEvent != null) {
                OnCollisionEnterEvent(gameObject, collision.gameObject);
            }
        }
    }
}
