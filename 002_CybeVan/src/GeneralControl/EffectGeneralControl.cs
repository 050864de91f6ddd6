/*
 * Spawns a copy of an effect prefab after a delay, can parent it to a bind transform, plays an
 * attached music control, can vibrate the device, and destroys the copy after playTime. Play and
 * Quit cancel running coroutines through the shared mono, and playAnsyc does the work. When the
 * animation loops and isFollowAnimPlayTime is set, nextTrigger re-runs playAnsyc once per loop. A
 * serial counter stops an older run from destroying a newer copy. EffectCollectoin can build one
 * control per animation event of a clip, using the event time as the delay.
 */
using CybeVan.Core.Tool;
using CybeVan.Model;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using CybeVan.Attribute;

namespace CybeVan.GeneralControl
{
    /// <summary>
    /// 触发时间到的时候响应
    /// </summary>
    [System.Serializable]
    public class EffectGeneralControl: BaseControl
    {
        // 特效预设
        [SerializeField]
        [Label("特效预设")]
        private GameObject effect;
        // 特效延迟
        [SerializeField]
        [Label("特效延迟")]
        private float deplayTime;

        // 特效播放时间
        [Label("特效播放时间")]
        [SerializeField]
        private float playTime;

        // 绑定对象
        [SerializeField]
        [Label("特效绑定对象")]
        private Transform bindTransform;

        // 清除角度
        [SerializeField]
        [Label("特效绑定是否清除对象旋转")]
        private bool isClearRotation;

        // 特效音乐
        [SerializeField]
        [ObjectDefineDraw("特效音乐")]
        private EffectMusicGroundControl effectMusic;

        // 是否跟随播放时间
        [SerializeField]
        [Label("特效是否跟随动画时间")]
        private bool isFollowAnimPlayTime;

        // 开启震动感应
        [Label("震动")]
        [SerializeField]
        private bool isZd;

        // 复用对象
        private GameObject tmpGameObject = null;

        /// <summary>
        /// The pending nextTrigger wait for the next loop; stopped in Play and Quit so only one
        /// repetition chain runs.
        /// </summary>
        private Coroutine nextCoroutine = null;

        /// <summary>
        /// Incremented at the start of each playAnsyc; a run whose serial no longer matches after
        /// playTime skips the destroy.
        /// </summary>
        private int playSerial = 0;

        /// <summary>
        /// Used by EffectCollectoin to set the delay from an animation event time.
        /// </summary>
        public EffectGeneralControl(float time) 
        {
            this.deplayTime = time;
        }

        public EffectGeneralControl() 
        {
            
        }

        public override void Init(MonoBehaviour mono, ARModel target, Animation animation, AnimationState state, AudioSource backAudioSource, AudioSource modelAudioSource, AudioSource effectAudioSource)
        {
            base.Init(mono, target, animation, state, backAudioSource, modelAudioSource, effectAudioSource);
            if(effectMusic != null) 
            {
                effectMusic.Init(mono, target, animation, state, backAudioSource, modelAudioSource, effectAudioSource);
            } 
        }

        public override void Play(bool isForce)
        {
            // Without force, a copy that still exists blocks the replay, and base.Play is skipped
            // as well.
            if(!isForce) if (tmpGameObject != null) { return;}
            if(cu != null) 
            {
                mono.StopCoroutine(cu);
                cu = null;
            }
            if(nextCoroutine != null) 
            {
                mono.StopCoroutine(nextCoroutine);
                nextCoroutine = null;
            }
            // Starts a fresh run without an explicit position.
            cu = mono.StartCoroutine(playAnsyc(false,Vector3.zero));
            
            base.Play(isForce);
        }

        public override void Quit()
        {
            base.Quit();
            if(cu != null) 
            {
                mono.StopCoroutine(cu);
                cu = null;
            }
            if(nextCoroutine != null) 
            {
                mono.StopCoroutine(nextCoroutine);
                nextCoroutine = null;
            }
            // Stops the music and destroys the current copy, so neither outlives the control.
            if(effectMusic != null) effectMusic.Quit();
            if (tmpGameObject != null) 
            {
                GameObject.Destroy(tmpGameObject);
                tmpGameObject = null;
            }
        }

        private IEnumerator nextTrigger(float time) 
        {
            yield return new WaitForSeconds(time);
            // Cleared before restarting because playAnsyc schedules the next wait itself, which
            // forms one chain of runs per loop.
            nextCoroutine = null;
            cu = mono.StartCoroutine(playAnsyc(false,Vector3.zero));
        }

        protected IEnumerator playAnsyc(bool usePosition,Vector3 position) 
        {
            int serial = ++playSerial;
            // Any earlier copy and its music are cleared first, so only one instance exists at a
            // time.
            if(effectMusic != null) effectMusic.Quit();
            if (tmpGameObject != null) 
            {
                GameObject.Destroy(tmpGameObject);
                tmpGameObject = null;
            }
            // Example: a 2 s looping clip with deplayTime 0.5 schedules the next run after 2.5 s;
            // a negative sum is clamped to 0. This is scheduled before this run's own delay.
            if(animation != null && state != null && isFollowAnimPlayTime && state.wrapMode == WrapMode.Loop) 
            {
                nextCoroutine = mono.StartCoroutine(nextTrigger(state.length + this.deplayTime > 0 ? state.length + this.deplayTime : 0 ));
                CybeVanLogger.Log("play next effect..." + (state.length + this.deplayTime));
            } 

            if (deplayTime > 0f) 
            {
                yield return new WaitForSeconds(deplayTime);
            }
            if (effectMusic != null) effectMusic.Play(true);
            // 生成实体
            if (effect != null) 
            {
                tmpGameObject = GameObject.Instantiate(effect);
                tmpGameObject.SetActive(true);
            }
            // 放置目标对象下面
            if (bindTransform != null && tmpGameObject != null) 
            {
                // Placed at the bind transform's origin; rotation is reset only when
                // isClearRotation is set.
                tmpGameObject.transform.SetParent(bindTransform.transform);
                tmpGameObject.transform.localPosition = Vector3.zero;
                if(isClearRotation) tmpGameObject.transform.localRotation = Quaternion.identity;
            }
            // 放置特定位置
            if (usePosition) 
            {
                tmpGameObject.transform.position = position;
                tmpGameObject.transform.localPosition = Vector3.zero;
                if(isClearRotation) tmpGameObject.transform.localScale = Vector3.zero;
            }
            if(isZd)
            {
                Handheld.Vibrate();
            }
            // With playTime 0 or less, the copy stays until the next run or Quit.
            if(playTime > 0) 
            {
                yield return new WaitForSeconds(playTime);
                if (serial != playSerial) yield break;
                GameObject.Destroy(tmpGameObject);
            }
            cu = null;
        }

        public override string ToString()
        {
            return effect == null ? "空特效" : effect.gameObject.name;
        }
    }

    [System.Serializable]
    public class EffectCollectoin : ArrayTemplate<EffectGeneralControl> 
    {
        public EffectCollectoin() 
        {

        }

        public EffectCollectoin(AnimationClip clip) 
        {
            AnimationEvent[] allEvents = clip.events;
            foreach (var item in allEvents)
            {
                // Each event becomes a control whose delay equals the event's time in seconds.
                collection.Add(new EffectGeneralControl(item.time));
            }
        }

    }
}
