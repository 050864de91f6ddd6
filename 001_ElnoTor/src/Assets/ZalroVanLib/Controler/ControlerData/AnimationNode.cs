using Assets.PriveDorLib.Tool;
using Assets.ZalroVanLib.Interface;
using System;
using UnityEngine;

namespace Assets.ZalroVanLib.Controler.ControlerData
{
    /// <summary>
    /// One animation of a model node: the clip to play on the model's Animation, with the voice
    /// played on the model's audio source and the effect sound played beside it.
    /// </summary>
    [Serializable]
    public class AnimationNode
    {
        [SerializeField]
        private string animName;

        [SerializeField]
        private WrapMode wrapMode = WrapMode.Once;

        [SerializeField]
        private bool isFade;

        [SerializeField]
        private float animDeplayTime = -1;

        [SerializeField]
        private float animPlayTime = -1;

        [SerializeField]
        private MusicNode animMusic;

        [SerializeField]
        private MusicNode effectMusic;

        /// <summary>
        /// Counts the plays, so Sequence music moves on at each play.
        /// </summary>
        private int playCount;

        private MonoBehaviour mono;

        private Coroutine animCoroutine;

        public string AnimName { get { return animName; } }

        public void Play(MonoBehaviour mono, AudioSource animAudio, AudioSource effectAudio, Animation anim, ISoundSelect iss)
        {
            this.mono = mono;
            if (anim != null)
            {
                animCoroutine = mono.StartCoroutine(DraleLin.PlayAnim(anim, animName, wrapMode, isFade, animDeplayTime, animPlayTime));
            }
            if (animMusic != null)
            {
                animMusic.Play(mono, animAudio, iss == null ? animMusic.GetClip(playCount) : iss.GetClip(animMusic, playCount));
            }
            if (effectMusic != null)
            {
                effectMusic.Play(mono, effectAudio, iss == null ? effectMusic.GetClip(playCount) : iss.GetClip(effectMusic, playCount));
            }
            playCount++;
        }

        /// <summary>
        /// Stops a play that still waits for its delay or its play time; the clip itself is
        /// stopped by the model node.
        /// </summary>
        public void Stop()
        {
            if (mono != null && animCoroutine != null)
            {
                mono.StopCoroutine(animCoroutine);
            }
            animCoroutine = null;
        }
    }
}
