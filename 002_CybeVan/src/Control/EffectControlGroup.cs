/*
 * Holds a list of EffectControl entries and, on each Play, picks which of them to run according to
 * mode: the first, a random one, the next in rotation, or all of them. The picked entries are kept
 * in playEffects, so Stop and ReSet act only on the selection from the most recent Play. Both Play
 * overloads forward their arguments unchanged, and isForce defaults to true, so each entry
 * restarts even while its previous copy still exists.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CybeVan.Control
{
    [Serializable]
    public class EffectControlGroup
    {
        [SerializeField]
        private List<EffectControl> effects = new List<EffectControl>();

        [SerializeField]
        private EffectSelectMode mode = EffectSelectMode.All;

        private List<EffectControl> playEffects = new List<EffectControl>();

        private int trrigerNumber = 0;

        public void Play(MonoBehaviour mono, Animation anim, AnimationState state, AudioSource effectAudioSource, bool isForce = true)
        {
            selectEffect();
            foreach (var play in playEffects)
            {
                play.Play(mono, anim, state, effectAudioSource, isForce);
            }
        }

        public void Play(MonoBehaviour mono, Animation anim, AnimationState state, AudioSource effectAudioSource, Vector3 position, bool isForce = true)
        {
            selectEffect();
            foreach (var play in playEffects)
            {
                play.Play(mono, anim, state, effectAudioSource, position, isForce);
            }
        }

        public void Stop()
        {
            foreach (var play in playEffects)
            {
                play.Stop();
            }
        }

        /// <summary>
        /// 回收控制器到初始状态
        /// </summary>
        public void ReSet()
        {
            // Same as Stop; ReSet is not called on the individual entries.
            Stop();
        }

        private void selectEffect()
        {
            // Clearing first drops the previous selection, so effects picked by an earlier Play
            // can no longer be reached by Stop. A null or empty list leaves nothing to play.
            playEffects.Clear();
            if (effects == null || effects.Count == 0) return;

            if (mode == EffectSelectMode.All)
                playEffects.AddRange(effects);
            else
            {
                //选择指定播放的模式
                switch (mode)
                {
                    case EffectSelectMode.Normal: //普通模式
                        playEffects.Add(effects[0]);
                        break;

                    case EffectSelectMode.Random://随机模式
                        playEffects.Add(effects[UnityEngine.Random.Range(0, effects.Count)]);
                        break;

                    case EffectSelectMode.Sequence: //依次播放模式
                        // trrigerNumber counts Sequence plays; with three effects, successive
                        // Plays pick index 0, 1, 2, 0.
                        playEffects.Add(effects[trrigerNumber % effects.Count]);
                        trrigerNumber++;
                        break;
                }
            }
        }

        public enum EffectSelectMode
        {
            /// <summary>
            /// 默认
            /// </summary>
            Normal = 0,

            /// <summary>
            /// 随机
            /// </summary>
            Random,

            /// <summary>
            /// 依次
            /// </summary>
            Sequence,

            /// <summary>
            /// 全部播放
            /// </summary>
            All,
        }
    }
}
