/*
 * Base UI transition whose entry and exit invoke the completion callbacks at once; subclasses
 * override them to animate first, and override the run hooks to start and stop a continuous
 * effect.
 */
using UnityEngine;

namespace Vuforia.Ui
{
    public class UiEffect : MonoBehaviour
    {
        [SerializeField]
        protected float runEffectRunTime;

        /// <summary>
        /// UiControl sets these before each call, playing sound after entry and deactivating the
        /// panel after exit, so overrides must invoke them at the end.
        /// </summary>
        public System.Action OnExitOverAction;

        public System.Action OnLoadEffectOverAction;

        public virtual void LoadEffect()
        {
            if (OnLoadEffectOverAction != null)
            {
                OnLoadEffectOverAction();
            }
        }

        public virtual void ExitEffect()
        {
            if (OnExitOverAction != null)
            {
                OnExitOverAction();
            }
        }

        public virtual void RunEffectStart()
        {

        }

        public virtual void RunEffectStop()
        {

        }
    }
}
