/*
 * Invokes UnityEvents assigned in the inspector whenever this component is enabled or disabled,
 * including through its GameObject, so scene setup can react without code.
 */
using UnityEngine.Events;
using UnityEngine;
namespace Vuforia.Ui
{
    /// <summary>
    /// game object enable event invoke
    /// </summary>
    public class GameObjectEnableRun:MonoBehaviour
    {
        [SerializeField]
        private UnityEvent OnEnbaleEvent;
        [SerializeField]
        private UnityEvent OnDisableEvent;

        public void OnDisable()
        {
           

            // The null checks cover events that were never initialised.
            if (OnDisableEvent != null)
                OnDisableEvent.Invoke();
        }
        public void OnEnable()
        {
            if (OnEnbaleEvent != null)
            {
                OnEnbaleEvent.Invoke();
            }
        }
    }
}
