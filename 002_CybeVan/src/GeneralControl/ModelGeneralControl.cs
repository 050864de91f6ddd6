/*
 * Acts on a sibling ARModel when played. After an optional delay, it can switch that model's
 * animation, close it, start its looping movement and move it toward this control's target. Play
 * restarts the single coroutine, so repeated calls cancel a pending delay.
 */
using CybeVan.Model;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using CybeVan.Attribute;
using CybeVan;
using CybeVan.Core.Tool;

namespace CybeVan.GeneralControl
{
    [Serializable]
    public class ModelGeneralControl : BaseControl
    {
        // 兄弟模型
        [Label("兄弟模型")]
        [SerializeField]
        private ARModel modelObject;

        // 修改动作
        [Label("切换动画")]
        [SerializeField]
        private AnimationClip changeAnimationClip;

        // 是否移除模型
        [SerializeField]
        [Label("激活模型")]
        private bool closeModel;

        // 是否激活模型
        [SerializeField]
        [Label("激活模型")]
        private bool enableModel;

        // 切换模型开关
        [Label("模型开关")]
        [SerializeField]
        private bool toggleModel;

        // 切换模型循环
        [Label("模型自动循环")]
        [SerializeField]
        private bool moveLoop;

        // 忽视Y偏移
        [Label("移动时忽略Y值偏差(不再高度上移动)")]
        [SerializeField]
        private bool moveIgnoreYPosition;

        // 模型移动接触自己
        [SerializeField]
        [Label("模型移向自己")]
        private bool moveToSelf;

        // 触发延迟
        [SerializeField]
        [Label("触发延迟")]
        private float playDeplay;

        public override void Init(MonoBehaviour mono, ARModel target, Animation animation, AnimationState state, AudioSource backAudioSource, AudioSource modelAudioSource, AudioSource effectAudioSource)
        {
            base.Init(mono, target, animation, state, backAudioSource, modelAudioSource, effectAudioSource);
        }

        public override void Play(bool isForce)
        {
            if(cu != null) 
            {
                // A previous run still waiting on its delay is cancelled before the new one
                // starts.
                mono.StopCoroutine(cu);
            }
            cu = mono.StartCoroutine(playAnsyc());
            base.Play(isForce);
        }

        public override void Quit()
        {
            base.Quit();
        }

        /// <summary>
        /// 播放动作
        /// </summary>
        /// <returns></returns>
        private IEnumerator playAnsyc() 
        {
            // With no sibling model set, nothing happens, not even the delay.
            if(modelObject != null) 
            {
                if(playDeplay > 0)
                {
                    yield return new WaitForSeconds(playDeplay);
                }
                // These actions run in this order and each has its own flag, so several can apply
                // in one run.
                if (modelObject != null && changeAnimationClip)
                {
                    modelObject.PlayAnim(changeAnimationClip);
                }
                if (closeModel)
                {
                    modelObject.Close();
                }
                if (moveLoop)
                {
                    modelObject.MoveToLoop();
                }
                if (moveToSelf)
                {
                    // Moves the sibling toward this control's own target; moveIgnoreYPosition is
                    // passed through for the height handling.
                    modelObject.MoveToTarget(target, moveIgnoreYPosition);
                }
            }
        }

        public override string ToString()
        {
            return modelObject == null ? "未命名模型" : modelObject.name;
        }

        [Serializable]
        public class ModelGeneralCollection : ArrayTemplate<ModelGeneralControl>
        {
            
        }
    }
}
