/*
 * Plays a set of reactions on a model target: it either swaps to another scene, or plays an
 * animation clip, an audio control and a set of effects. In the second case it also arms a further
 * set of effects that fires on collider messages from the target. Init must run first, since it
 * hands the same MonoBehaviour, target and audio sources to the audio control and to every effect
 * so they play on shared sources. Quit stops the audio and effects and disarms the collision
 * effects through colliderHandlerActive, which the handler registered in Play reads each time a
 * message arrives.
 */
using CybeVan.Attribute;
using CybeVan.Core.Tool;
using CybeVan.GeneralControl;
using CybeVan.Model;
using System;
using UnityEngine;

namespace Assets.Script.CybeVan.GeneralControl
{
    [Serializable]
    public class SelfModelControl : BaseControl
    {
        [Label("切换到动画")]
        [SerializeField]
        private AnimationClip playClip;



        [Label("切换到场景")]
        [SerializeField]
        private global::CybeVan.Scene.ARScene swpapScene;

        [SerializeField]
        [ObjectDefineDraw("播放音频")]
        private ModelMusicGroundControl playAudioClip;

        [ObjectDefineDraw]
        [SerializeField]
        [Collection("播放特效",typeof(EffectGeneralControl),true,true,true,true)]
        private EffectCollectoin playEffect;

        [ObjectDefineDraw]
        [SerializeField]
        [Collection("碰撞时特效", typeof(EffectGeneralControl), true, true, true, true)]
        private EffectCollectoin colliderTriggerEffect;

        /// <summary>
        /// Not serialized, so each instance starts false; it keeps Play from registering the
        /// collision handler with GlobalSubject more than once.
        /// </summary>
        [NonSerialized]
        private bool colliderHandlerAdded;

        /// <summary>
        /// Read by the registered handler on every message; Play sets it and Quit clears it.
        /// </summary>
        [NonSerialized]
        private bool colliderHandlerActive;

        public override void Init(MonoBehaviour mono, ARModel target, Animation animation, AnimationState state,
            AudioSource backAudioSource, AudioSource modelAudioSource, AudioSource effectAudioSource)
        {
            base.Init(mono, target, animation, state, backAudioSource, modelAudioSource, effectAudioSource);

            // A null child is simply skipped, so any of the three can be left unset.
            if (playAudioClip != null)
                playAudioClip.Init(mono, target, animation, state, backAudioSource, modelAudioSource, effectAudioSource);
            if (playEffect != null)
                playEffect.WhileRun(o => o.Init(mono, target, animation, state, backAudioSource, modelAudioSource, effectAudioSource));
            if (colliderTriggerEffect != null)
                colliderTriggerEffect.WhileRun(o => o.Init(mono, target, animation, state, backAudioSource, modelAudioSource,
                    effectAudioSource));
        }


        public override void Play(bool isForce)
        {
            base.Play(isForce);
            // When a scene is set, Play only swaps scenes through that scene's handle, and the
            // animation, audio and both effect sets are skipped.
            if (swpapScene != null)
            {
                swpapScene.Handle.SwapScene(swpapScene);
            }
            else
            {
                #region 直接播放
                //播放动画
                if (playClip != null && target != null)
                    target.PlayAnim(playClip);


                //播放音频
                if (playAudioClip != null)
                    playAudioClip.Play(true);

                if (playEffect != null)
                    playEffect.WhileRun(o => o.Play(true));

                // The collision handler is added once and stays inactive after Quit until the next
                // Play. The collision effects run only when the message comes from this target with
                // the collider flag.
                if (colliderTriggerEffect != null)
                    colliderHandlerActive = true;
                if (colliderTriggerEffect != null && !colliderHandlerAdded)
                {
                    colliderHandlerAdded = true;
                    GlobalSubject.AddRev<ARModel>(target, (sender, flag, args) =>
                    {
                        if (colliderHandlerActive && sender == target && flag == ARModel.NotifyModelCollider)
                        {
                            colliderTriggerEffect.WhileRun(o => o.Play(true));
                            
                        }
                    });
                }

                #endregion
            }
        }

        public override void Quit()
        {
            base.Quit();
            if (playAudioClip != null)
                playAudioClip.Quit();
            if (playEffect != null)
                playEffect.WhileRun(o => o.Quit());
            // Cleared before the collision effects quit, so a collider message that arrives
            // afterwards no longer restarts them.
            colliderHandlerActive = false;
            if (colliderTriggerEffect != null)
                colliderTriggerEffect.WhileRun(o => o.Quit());
        }
    }
}
