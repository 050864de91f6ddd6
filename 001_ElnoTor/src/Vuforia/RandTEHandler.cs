/*
 * Shows one randomly chosen child model on an image target when tracking reports it found, and
 * hides and resets it when tracking is lost, unless the shared StaticValue.isLock flag is set.
 * Start deactivates every child without a particle emitter and registers this handler for tracking
 * callbacks. Found tracking enables the renderers and colliders, optionally bursts the particle
 * effect, then activates a model, plays its animation and first audio source, and attaches gesture
 * components. Lost tracking, or Update seeing the lock released, cancels pending coroutines,
 * removes the gesture components, restores the model's saved local transform and deactivates it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Vuforia
{
	public class RandTEHandler : MonoBehaviour,
									ITrackableEventHandler
	{
        /// <summary>
        /// The "first" loop settings apply when a model appears; the "two" settings are only handed
        /// to ModelSingleTap for its own later playback.
        /// </summary>
        public bool firstAudioLoop = false;
        public bool twoAudioLoop =  false;
        public WrapMode firstAnimationLoop = WrapMode.Loop;
        public WrapMode twoAnimationLoop = WrapMode.Once;
 
        /// <summary>
        /// needGesture decides whether ModelSingleTap and FingerEvent are added at all; the
        /// remaining flags are copied onto FingerEvent.
        /// </summary>
        public bool needGesture = true;
        public bool needScale = true;
        public bool needTranslate = true;
        public bool needRotate = true;
        public bool needUpdownRotate = false;

        public EllipsoidParticleEmitter effect;           //背景粒子效果
        public float effectDismissTime = 0.8f;            //背景粒子消失时间
        public float prefabShowTime = 0.35f;               //内部模型显示时间



        private TrackableBehaviour mTrackableBehaviour;
        private ImageTargetBehaviour mImageTargetBehaviour;

        /// <summary>
        /// Filled in Start with the children that become candidates for StartAugmentation's random
        /// pick.
        /// </summary>
        private List<Transform> models;                 //子模型集合
        private GameObject prefab;                      //内部显示的模型
        private AudioSource[] musics;
        private Animation animation;
        /// <summary>
        /// Captured when a model is activated so StopAugmentation can undo any gesture moves,
        /// rotations or scaling.
        /// </summary>
        private Vector3 initPosition;
        private Quaternion initRotation;
        private Vector3 initScale;

      
        void Start()
        {
            models = new List<Transform>();
            foreach (Transform item in transform)
            {
                // Children carrying an EllipsoidParticleEmitter are skipped, so the effect object
                // stays active and is never picked as a model.
                if (item.gameObject.GetComponent<EllipsoidParticleEmitter>() == null)
                {
                    item.gameObject.SetActive(false);
                    models.Add(item);
                }
            }
            if (effect)
            {
                effect.emit = false;
            }


            mImageTargetBehaviour = GetComponent<ImageTargetBehaviour>();
            mTrackableBehaviour = GetComponent<TrackableBehaviour>();

            if (mTrackableBehaviour)
            {
                mTrackableBehaviour.RegisterTrackableEventHandler(this);
            }
        }

        void Update()
        {
            // While locked, disabling the target stops further tracking updates, and
            // OnTrackingLost skips its hiding, so the current model stays on screen.
            if (StaticValue.isLock) //锁定则关闭目标识别并隐藏
            {
                if (mImageTargetBehaviour && mImageTargetBehaviour.enabled)
                {
                    mImageTargetBehaviour.enabled = false;
                }
            }
            else //解锁则从头执行识别
            {
                // The enabled check makes this reset run once per unlock; re-enabling the target
                // lets detection start over with a fresh random model.
                if (mImageTargetBehaviour && !mImageTargetBehaviour.enabled)
                {
                    StopAugmentation();
                    HideObject();
                    mImageTargetBehaviour.enabled = true;
                }
            }
        }

        /// <summary>
        /// 当被追踪到时触发执行的方法
        /// </summary>
        /// <param name="previousStatus">以前的状态.</param>
        /// <param name="newStatus">现在的状态.</param>
        public void OnTrackableStateChanged(TrackableBehaviour.Status previousStatus, TrackableBehaviour.Status newStatus)
        {
            if (newStatus == TrackableBehaviour.Status.DETECTED ||
                newStatus == TrackableBehaviour.Status.TRACKED ||
                newStatus == TrackableBehaviour.Status.EXTENDED_TRACKED)
            {
                //当被追踪到时要执行的操作
                OnTrackingFound();
            }
            else
            {
                //当不被追踪时要执行的操作
                OnTrackingLost();
            }
        }


        /// <summary>
        /// Delays activation so the model appears partway through the particle burst.
        /// </summary>
        IEnumerator showPrefab(float waitTime)
        {  //显示模型
            yield return new WaitForSeconds(waitTime);
            StartAugmentation();
        }

        IEnumerator closeEffect(float waitTime)
        {
            yield return new WaitForSeconds(waitTime);
            effect.emit = false;
        }




        /// <summary>
        /// Renderers and colliders are switched on before StartAugmentation activates the model;
        /// with the defaults the model shows after 0.35 s and the emitter stops at 0.8 s.
        /// </summary>
        private void OnTrackingFound()
        {
            ShowObject();
            if (effect)
            {
                effect.emit = true;
                StartCoroutine(showPrefab(prefabShowTime));          //0.35s后显示模型
                StartCoroutine(closeEffect(effectDismissTime));      //0.8s后关闭粒子特效
            }
            else
            {
                StartAugmentation();
            }

            Debug.Log("Trackable " + mTrackableBehaviour.TrackableName + " found  trakingNumber:"+StaticValue.trakingNumber);
        }

        private void OnTrackingLost()
        {
            if (!StaticValue.isLock)
            {
                // Cancels any pending showPrefab or closeEffect, so a model cannot be activated
                // after the target is already lost.
                StopAllCoroutines();
                if (effect)
                {
                    effect.emit = false;
                }
                StopAugmentation();
                HideObject();
            }
            Debug.Log("Trackable " + mTrackableBehaviour.TrackableName + " lost");
        }

        private void StartAugmentation()
        {
            // Random.Range with ints excludes the upper bound: with three model children, id is 0,
            // 1 or 2.
            int id = Random.Range(0, models.Count);
            prefab = models[id].gameObject;

            if (prefab != null)
            {
                   prefab.SetActive(true);
                   

                    initPosition = prefab.transform.localPosition;
                    initRotation = prefab.transform.localRotation;
                    initScale = prefab.transform.localScale;

                    // Every AudioSource is kept so StopAugmentation can stop all of them, though
                    // only the first one is started here.
                    musics =prefab.GetComponents<AudioSource>();
                    animation = prefab.GetComponent<Animation>();

                    if (needGesture)
                    {
                        ModelSingleTap modelTap = prefab.AddComponent<ModelSingleTap>();
                        modelTap.animationLoop = twoAnimationLoop;
                        modelTap.audioLoop = twoAudioLoop;
                        FingerEvent fingerEvent = prefab.AddComponent<FingerEvent>();
                        fingerEvent.needScale = needScale;
                        fingerEvent.needTranslate = needTranslate;
                        fingerEvent.needRotate = needRotate;
                        fingerEvent.allRotate = needUpdownRotate;
                    }
                    if (animation!=null)
                    {
                        animation.wrapMode = firstAnimationLoop;
                        animation.Play();
                    }
                    // A source that is already playing is left alone rather than restarted.
                    if (musics!=null && musics.Length>0 && !musics[0].isPlaying)
                    {
                        musics[0].loop = firstAudioLoop;
                        musics[0].Play();
                    }
            }
        }

        private void StopAugmentation()
        {
            if (prefab != null)
            {
                if (animation != null)
                {
                    animation.Stop();
                }
                if (musics != null)
                {
                    for (int i= 0; i < musics.Length; i++)
                    {
                        musics[i].Stop();
                    }
                }
                // The gesture components are removed so each activation adds its own, configured
                // from the current flags.
                Destroy(prefab.GetComponent<ModelSingleTap>());
                Destroy(prefab.GetComponent<FingerEvent>());
                // Restoring the transform before deactivating means a model picked again later
                // starts from its original pose.
                prefab.transform.localPosition = initPosition;
                prefab.transform.localRotation = initRotation;
                prefab.transform.localScale = initScale;
                prefab.SetActive(false);
            }
        }

        //通过激活ImageTarget对象下的渲染器和碰撞器组件来进行模型展示
        private void ShowObject()
        {
            // Passing true includes components under inactive children, so the hidden models and
            // the effect are switched on as well.
            Renderer[] rendererComponents = GetComponentsInChildren<Renderer>(true);
            Collider[] colliderComponents = GetComponentsInChildren<Collider>(true);

            foreach (Renderer component in rendererComponents)
                component.enabled = true;

            foreach (Collider component in colliderComponents)
                component.enabled = true;

        }

        //通过取消激活ImageTarget对象下的渲染器和碰撞器组件来进行模型隐藏
        public void HideObject()
        {
            // Public, unlike ShowObject; Update and OnTrackingLost call it after StopAugmentation
            // so nothing under the target stays visible or hit-testable.
            Renderer[] rendererComponents = GetComponentsInChildren<Renderer>(true);
            Collider[] colliderComponents = GetComponentsInChildren<Collider>(true);

            foreach (Renderer component in rendererComponents)
                component.enabled = false;

            foreach (Collider component in colliderComponents)
                component.enabled = false;
        }


	}

}
