/*
 * Vuforia image-target handler that shows the object in nv while its target is tracked and resets
 * it when tracking is lost. Start hides nv, records its local transform, stops its audio and
 * registers for tracking events. DETECTED, TRACKED and EXTENDED_TRACKED lead to showing renderers
 * and starting the augmentation; any other status hides and stops. Starting attaches
 * ModelSingleTap and FingerEvent when needGesture is set, restores the saved transform and plays
 * the animation and first audio source. Stopping destroys those components and restores
 * everything. The static PanDuan flags decide whether nan appears too. Update follows
 * StaticValue.isLock, re-enabling the target only after a full reset.
 */
using UnityEngine;

using Vuforia;

namespace Vuforia
{
    /// <summary>
    /// A custom handler that implements the ITrackableEventHandler interface.
    /// </summary>
    public class NvTHEHandler : MonoBehaviour, ITrackableEventHandler
    {
        #region PRIVATE_MEMBER_VARIABLES

        /// <summary>
        /// Both are assigned through GetComponent in Start, so the lock branches in Update switch
        /// the image target.
        /// </summary>
        private TrackableBehaviour mTrackableBehaviour;
        private ImageTargetBehaviour mImageTargetBehaviour;

        /// <summary>
        /// Every AudioSource on nv: the first is started when the target is found, and all of them
        /// are stopped when it is lost.
        /// </summary>
        private AudioSource[] musics;
        private Animation animation;

        /// <summary>
        /// nv's local transform as it was in Start, before any gesture moved it; every start and
        /// stop restores these so gesture changes don't carry over.
        /// </summary>
        private Vector3 initPosition;
        private Quaternion initRotation;
        private Vector3 initScale;
        #endregion // PRIVATE_MEMBER_VARIABLES

        #region PUBLIC_MEMBER_VARIABLES
        /// <summary>
        /// 获取绿色物体
        /// </summary>
        public GameObject nan;
        /// <summary>
        /// 获取红色物体
        /// </summary>
        public GameObject nv;
        /// <summary>
        /// 始皇的物体
        /// </summary>
        public GameObject he;
        /// <summary>
        /// 第一次动画次数
        /// </summary>
        public WrapMode firstAnimationLoop = WrapMode.Loop;
        /// <summary>
        /// 第二次动画次数
        /// </summary>
        public WrapMode twoAnimationLoop = WrapMode.Once;

        #region 语音的次数
        /// <summary>
        /// 第一次语音次数
        /// </summary>
        public bool firstAudioLoop;
        /// <summary>
        /// 第二次语音次数
        /// </summary>
        public bool twoAudioLoop;
        #endregion
        #region 手势相关的
        /// <summary>
        /// 页面是否响应手势
        /// </summary>
        public bool needGesture = true;
        /// <summary>
        /// 能否缩放
        /// </summary>
        public bool needScale = true;
        /// <summary>
        /// 能否平移
        /// </summary>
        public bool needTranslate = true;
        /// <summary>
        /// 能否旋转
        /// </summary>
        public bool needRotate = true;
        /// <summary>
        /// 上下翻转
        /// </summary>
        public bool needUpdownRotate;
        #endregion
        #endregion //PUBLIC_MEMBER_VARIABLES
        #region MONOBEHAVIOUR_METHODS

        // Use this for initialization
        void Start()
        {
            // nv must be assigned in the inspector, since Start dereferences it at once; it stays
            // hidden until the first detection.
            nv.SetActive(false);
            initPosition = nv.transform.localPosition;
            initRotation = nv.transform.localRotation;
            initScale = nv.transform.localScale;

            musics = nv.GetComponents<AudioSource>();

            if (musics != null)
            {
                for (int i = 0; i < musics.Length; i++)
                {
                    // Every source is stopped up front so nothing sounds before the target is
                    // tracked.
                    musics[i].Stop();
                }
            }

            animation = nv.GetComponent<Animation>();

            mTrackableBehaviour = GetComponent<TrackableBehaviour>();
            mImageTargetBehaviour = GetComponent<ImageTargetBehaviour>();
            // Without a TrackableBehaviour on this object nothing registers, and found and lost
            // never fire.
            if (mTrackableBehaviour)
            {
                mTrackableBehaviour.RegisterTrackableEventHandler(this);
            }
        }


        void Update()
        {
            if (StaticValue.isLock)
            {
                // The enabled check makes this write happen once, on the first locked frame.
                if (mImageTargetBehaviour && mImageTargetBehaviour.enabled)
                {
                    mImageTargetBehaviour.enabled = false;
                }
            }
            else
            {
                // On the first unlocked frame the model is stopped and hidden before the target is
                // enabled again, so it reappears only on a fresh detection.
                if (mImageTargetBehaviour && !mImageTargetBehaviour.enabled)
                {
                    StopAugmentation();
                    HideObject();
                    mImageTargetBehaviour.enabled = true;
                }
            }
        }


        #endregion // MONOBEHAVIOUR_METHODS
        #region PUBLIC_VOID_MEHTODS

        /// <summary>
        /// Implementation of the ITrackableEventHandler function called when the
        /// tracking state changes.
        /// </summary>
        public void OnTrackableStateChanged(
                                        TrackableBehaviour.Status previousStatus,
                                        TrackableBehaviour.Status newStatus)
        {
            // EXTENDED_TRACKED counts as found; any other status counts as lost.
            if (newStatus == TrackableBehaviour.Status.DETECTED ||
                newStatus == TrackableBehaviour.Status.TRACKED ||
                newStatus == TrackableBehaviour.Status.EXTENDED_TRACKED)
            {
                OnTrackingFound();
            }
            else
            {
                OnTrackingLost();
            }
        }
        #endregion // PUBLIC_VOID_MEHTODS
        #region PRIVATE_VOID_MEHTODS

        /// <summary>
        /// Renderers and colliders are enabled before the augmentation starts playing.
        /// </summary>
        private void OnTrackingFound()
        {
            ShowObject();

            StartAugmentation();

            Debug.Log("Trackable " + mTrackableBehaviour.TrackableName + " found");
        }

        /// <summary>
        /// The reverse of OnTrackingFound: renderers are hidden first, then playback and gestures
        /// are torn down.
        /// </summary>
        private void OnTrackingLost()
        {
            HideObject();

            StopAugmentation();

            Debug.Log("Trackable " + mTrackableBehaviour.TrackableName + " lost");
        }


        /// <summary>
        /// Nothing here runs unless nan is assigned, including showing nv. When hunqinga and
        /// hunqingb are both set, hunqingc hides nan and nv, and otherwise both are shown. When
        /// hunqinga is false, only nv is shown.
        /// </summary>
        void StartAugmentation()
        {
            if (nan != null)
            {
                PanDuan.hunqingb = true;

                if (PanDuan.hunqinga && PanDuan.hunqingb)
                {
                    if (PanDuan.hunqingc)
                    {
                        nan.SetActive(false);
                        nv.SetActive(false);
                    }
                    else
                    {
                        nv.SetActive(true);
                        nan.SetActive(true);
                    }
                }
                else
                {
                    nv.SetActive(true);
                }
                if (nv)
                {
                    if (needGesture)
                    {
                        // These components are added on every start; StopAugmentation destroys
                        // them, so they don't pile up across detections. ModelSingleTap receives
                        // the second-stage loop settings.
                        ModelSingleTap modelTap = nv.AddComponent<ModelSingleTap>();
                        modelTap.animationLoop = twoAnimationLoop;
                        modelTap.audioLoop = twoAudioLoop;
                        FingerEvent fingerEvent = nv.AddComponent<FingerEvent>();
                        fingerEvent.needScale = needScale;
                        fingerEvent.needTranslate = needTranslate;
                        fingerEvent.needRotate = needRotate;
                        fingerEvent.allRotate = needUpdownRotate;
                    }

                    // Restores the transform saved in Start so a new detection never inherits an
                    // earlier gesture's scale, position or rotation.
                    nv.transform.localPosition = initPosition;
                    nv.transform.localRotation = initRotation;
                    nv.transform.localScale = initScale;

                    if (animation != null)
                    {
                        // The first play uses firstAnimationLoop; Play() with no name plays the
                        // Animation component's default clip.
                        animation.wrapMode = firstAnimationLoop;
                        animation.Play();
                    }


                    if (musics != null)
                    {
                        // Only the first source is started, and only if it is idle; its loop flag
                        // comes from firstAudioLoop.
                        if (musics.Length > 0 && !musics[0].isPlaying)
                        {
                            musics[0].loop = firstAudioLoop;
                            musics[0].Play();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs only with nv assigned. It clears hunqingb, stops the animation and all audio, and
        /// removes the gesture components (Destroy takes effect at the end of the frame). It then
        /// restores the saved transform and hides nv.
        /// </summary>
        void StopAugmentation()
        {
            if (nv != null)
            {
                PanDuan.hunqingb = false;

                if (animation != null)
                {
                    animation.Stop();
                }

                if (musics != null)
                {
                    for (int i = 0; i < musics.Length; i++)
                    {
                        musics[i].Stop();
                    }
                }

                Destroy(nv.GetComponent<ModelSingleTap>());
                Destroy(nv.GetComponent<FingerEvent>());

                nv.transform.localPosition = initPosition;
                nv.transform.localRotation = initRotation;
                nv.transform.localScale = initScale;

                nv.SetActive(false);
            }
        }


        private void ShowObject()
        {
            // Passing true includes inactive children, so nothing under the target is missed.
            Renderer[] rendererComponents = GetComponentsInChildren<Renderer>(true);
            Collider[] colliderComponents = GetComponentsInChildren<Collider>(true);

            // Enable rendering:
            foreach (Renderer component in rendererComponents)
            {
                component.enabled = true;
            }

            // Enable colliders:
            foreach (Collider component in colliderComponents)
            {
                component.enabled = true;
            }
        }


        private void HideObject()
        {
            // Also includes inactive children, matching ShowObject, so later activation of a child
            // doesn't make it visible while tracking is lost.
            Renderer[] rendererComponents = GetComponentsInChildren<Renderer>(true);
            Collider[] colliderComponents = GetComponentsInChildren<Collider>(true);

            // Disable rendering:
            foreach (Renderer component in rendererComponents)
            {
                component.enabled = false;
            }

            // Disable colliders:
            foreach (Collider component in colliderComponents)
            {
                component.enabled = false;
            }
        }
    }
    #endregion // PRIVATE_VOID_MEHTODS
}
