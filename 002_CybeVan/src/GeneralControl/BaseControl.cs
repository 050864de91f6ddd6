/*
 * Keeps the shared references and a play counter for a controller acting on an ARModel. Init must
 * run first, storing the host MonoBehaviour, animation, its state and three audio sources. The
 * virtual Play counts calls, ReSet zeroes the count, and Quit stops the coroutine in cu through
 * the host.
 */
using CybeVan.Model;
using UnityEngine;

namespace CybeVan.GeneralControl
{
    // 这是对目标对象的基础控制器，负责控制目标对象的各种行为，如播放声音、播放动画、播放特效
    [System.Serializable()]
    public class BaseControl
    {
        protected MonoBehaviour mono;
        protected ARModel target;
        protected Animation animation;
        protected AudioSource backAudioSource;
        protected AudioSource modelAudioSource;
        protected AudioSource effectAudioSource;
        protected AnimationState state;

        protected int playCount = 0;
        protected Coroutine cu = null;

        /// <summary>
        /// Serialized but hidden in the inspector; nothing in this class assigns it, so IsEnable
        /// reads the serialized value, which starts as false.
        /// </summary>
        [HideInInspector, SerializeField] protected bool enable = false;
        public  bool IsEnable => enable;


        private bool openEdit = false;
        public virtual bool IsOpenEdit
        {
            get => openEdit;
            set => openEdit = value;
        }

        public virtual void Init(MonoBehaviour mono, ARModel target, Animation animation, AnimationState state, AudioSource backAudioSource, AudioSource modelAudioSource, AudioSource effectAudioSource)
        {
            this.animation = animation;
            this.mono = mono;
            this.target = target;
            this.backAudioSource = backAudioSource;
            this.modelAudioSource = modelAudioSource;
            this.effectAudioSource = effectAudioSource;
            this.state = state;
        }

        public virtual void Play(bool isForce)
        {
            playCount++;
        }

        public virtual void Quit()
        {
            // Before Init, mono is null and nothing is stopped; cu keeps its reference after being
            // stopped.
            if (mono != null && cu != null)
                mono.StopCoroutine(cu);
        }

        public virtual void ReSet()
        {
            playCount = 0;
        }
    }
}
