/*
 * Spawns a copy of a configured effect object in a coroutine, optionally after a delay. It then
 * attaches the copy to a bind object or moves it to a trigger position, starts an attached
 * MusicControl on the given AudioSource, and destroys the copy after playTime. When the supplied
 * AnimationState loops and isFollowAnimTime is set, nextTrigger restarts the effect once per
 * cycle. Play stores the MonoBehaviour, animation state and audio source, so stop() and the
 * restarts use whatever the latest Play supplied; copyGameObject holds only the most recent copy.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CybeVan.Control
{
    /// <summary>
    /// 用于控制拖尾，粒子特效的播放，和音效的控制，和其他效果的控制
    /// </summary>
    [Serializable]
    public class EffectControl
    {
        /// <summary>
        /// 特效的物体,可以包含拖尾，粒子等等
        /// </summary>
        [SerializeField]
        private GameObject effect = null;

        /// <summary>
        /// 绑定的物体，一般情况下绑定到目标模型的骨骼节点上
        /// </summary>
        [SerializeField]
        private GameObject bindGameObject = null;

        /// <summary>
        /// 播放的特效是否跟随动画时间
        /// </summary>
        [SerializeField]
        private bool isFollowAnimTime = true;

        /// <summary>
        /// 特效的绑定点是否归零
        /// </summary>
        private bool isEffectBindClearPosition = true;

        private MonoBehaviour mono = null;
        private Animation anim = null;
        private AnimationState state = null;

        [SerializeField]
        private bool isTriggerPosition = false;

        private AudioSource effectAudioSource = null;

        private Vector3 position;

        [SerializeField]
        private MusicControl effectMusicControl = null;

        [SerializeField]
        private float deplayTime = -1;

        [SerializeField]
        private float playTime = -1;

        public bool IsTriggerPosition
        {
            get { return isTriggerPosition; }
        }

        /// <summary>
        /// 播放
        /// </summary>
        /// <param name="mono"></param>
        /// <param name="anim"></param>
        /// <param name="state"></param>
        /// <param name="effectAudioSource">特效音效源，会与特效配置对比是否重复，不重复就选择</param>
        /// <param name="position"></param>
        /// <param name="isForce"></param>
        public void Play(MonoBehaviour mono, Animation anim, AnimationState state, AudioSource effectAudioSource, Vector3 position, bool isForce)
        {
            this.mono = mono;
            this.anim = anim;
            this.state = state;
            this.effectAudioSource = effectAudioSource;
            this.position = position;

            // Without isForce, the call is skipped while the previous copy still exists; Unity's
            // null check treats a destroyed copy as null, so a finished effect does not block. The
            // context fields above are updated even when it returns here.
            if (isForce == false && copyGameObject != null) return;

            // Stopping first cancels the previous play and restart coroutines and destroys the old
            // copy before a new one starts.
            stop();
            playCoroutine = mono.StartCoroutine(playAnsyc());
        }

        /// <summary>
        /// 播放
        /// </summary>
        /// <param name="mono"></param>
        /// <param name="anim"></param>
        /// <param name="state"></param>
        /// <param name="effectAudioSource">特效音效源，会与特效配置对比是否重复，不重复就选择</param>
        /// <param name="isForce"></param>
        public void Play(MonoBehaviour mono, Animation anim, AnimationState state, AudioSource effectAudioSource, bool isForce)
        {
            // This overload leaves the stored position unchanged, so with isTriggerPosition set
            // the copy goes to the position from the last call of the other overload, or
            // Vector3.zero if there was none.
            this.mono = mono;
            this.anim = anim;
            this.state = state;
            this.effectAudioSource = effectAudioSource;

            if (isForce == false && copyGameObject != null) return;

            stop();
            playCoroutine = mono.StartCoroutine(playAnsyc());
        }

        /// <summary>
        /// 停止特效播放
        /// </summary>
        public void Stop()
        {
            stop();
        }

        /// <summary>
        /// 回收控制器到初始状态
        /// </summary>
        public void ReSet()
        {
            // Unlike Stop, this leaves running coroutines and the audio source as they are.
            if (copyGameObject != null) GameObject.Destroy(copyGameObject);
        }

        private Coroutine playCoroutine = null;
        private Coroutine nextCoroutine = null;
        private GameObject copyGameObject = null;

        private IEnumerator<object> playAnsyc()
        {
            if (deplayTime > 0)
            {
                yield return new WaitForSeconds(deplayTime);
            }
            if (state != null && isFollowAnimTime && state.wrapMode == WrapMode.Loop)
            {
                // The restart timer counts state.length plus the delay, and the new playAnsyc
                // waits the delay again. Example: length 2 and deplayTime 0.5 give copies at 0.5,
                // 3.5 and 6.5 seconds after Play, destroyed at 3.0, 6.0 and so on.
                nextCoroutine = mono.StartCoroutine(nextTrigger(state.length + (deplayTime > 0 ? deplayTime : 0)));
            }
            copyGameObject = GameObject.Instantiate(effect);
            copyGameObject.gameObject.SetActive(true);
            // The music control is forced, so it restarts even if the shared AudioSource is
            // already playing.
            if (effectMusicControl != null) effectMusicControl.Play(mono, effectAudioSource, true);
            if (bindGameObject != null)
            {
                copyGameObject.transform.parent = bindGameObject.transform;
                copyGameObject.transform.localPosition = Vector3.zero;
                if (isEffectBindClearPosition)
                    copyGameObject.transform.localPosition = Vector3.zero;
            }
            if (isTriggerPosition)
            {
                // Runs after the parenting, so this world position overrides the zeroed local
                // position while the copy stays parented.
                copyGameObject.transform.position = position;
            }
            copyGameObject.SetActive(true);
            // With playTime zero or less, the copy lives until stop, ReSet or the next looping
            // restart destroys it.
            if (playTime > 0)
            {
                yield return new WaitForSeconds(playTime);
                GameObject.Destroy(copyGameObject);
            }
        }

        /// <summary>
        /// The fresh playAnsyc schedules the next restart again, so the cycle continues until stop
        /// cancels nextCoroutine.
        /// </summary>
        private IEnumerator<object> nextTrigger(float time)
        {
            yield return new WaitForSeconds(time);
            if (copyGameObject != null) GameObject.Destroy(copyGameObject);
            playCoroutine = mono.StartCoroutine(playAnsyc());
        }

        /// <summary>
        /// 停止协程、音效并销毁特效实例
        /// </summary>
        private void stop()
        {
            // Uses the mono stored by the last Play, because a coroutine must be stopped on the
            // MonoBehaviour that started it.
            if (playCoroutine != null) mono.StopCoroutine(playCoroutine);
            if (nextCoroutine != null) mono.StopCoroutine(nextCoroutine);
            // Stopping the shared source also silences a clip that effectMusicControl is currently
            // playing on it.
            if (effectAudioSource != null) effectAudioSource.Stop();
            if (copyGameObject != null) GameObject.Destroy(copyGameObject);
        }

    }
}
