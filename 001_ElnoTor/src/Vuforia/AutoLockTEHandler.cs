/*
 * Drives an image target's first child model like a plain tracked handler, but once the model has
 * been shown it stays on screen after tracking is lost and flies to an overlay anchor. Start
 * places OverlayPosition at the init2D values, caches the model and its starting local pose, adds
 * gesture components and registers for tracking events. OnTrackableStateChanged records isTraking
 * and dispatches to OnTrackingFound or OnTrackingLost, which either run the first-show sequence or
 * set the mDoAnimationTo2D and mDoAnimationTo3D flags. Update acts on those flags each frame to
 * ease the model between the anchor and its tracked pose, and also follows StaticValue.isLock and
 * StaticValue.trakingNumber.
 */
using UnityEngine;
using System.Collections;

namespace Vuforia
{
    public class AutoLockTEHandler : MonoBehaviour,ITrackableEventHandler
    {
        #region PUBLIC_MEMBER_VARIABLES
        /// <summary>
        /// Anchor the model eases toward when tracking is lost after its first show; Start
        /// overwrites its local pose with the three init2D values below.
        /// </summary>
        public GameObject OverlayPosition;

        public Vector3 init2DPosition = new Vector3(0, 0, 800);
        /// <summary>
        /// Euler angles in degrees, turned into a quaternion in Start; the default tilts the anchor
        /// 30 degrees about X.
        /// </summary>
        public Vector3 init2DRotation = new Vector3(-30, 0, 0);
        public Vector3 init2DScale = new Vector3(1, 1, 1);

        public bool firstAudioLoop = false;
        public WrapMode firstAnimationLoop = WrapMode.Loop;
        public bool twoAudioLoop = false;
        public WrapMode twoAnimationLoop = WrapMode.Once;

        public bool needUpdownRotate = false;
        public bool needGesture =true;
        public bool needScale = true;
        public bool needTranslate = true;
        public bool needRotate = true;
        #endregion

        #region PRIVATE_MEMBER_VARIABLES

        private TrackableBehaviour mTrackableBehaviour;
        private ImageTargetBehaviour mImageTargetBehaviour;

        private GameObject prefab;
        private AudioSource[] musics;
        private Animation animation;
        private Vector3 initPosition;
        private Quaternion initRotation;
        private Vector3 initScale;

        public EllipsoidParticleEmitter effect;

        public float effectDismissTime = 0.8f;

        public float prefabShowTime = 0.35f;

        /// <summary>
        /// The handlers set at most one of these at a time; Update steps the matching ease each
        /// frame and clears the flag on arrival.
        /// </summary>
        private bool mDoAnimationTo2D = false;
        private bool mDoAnimationTo3D = false;

        /// <summary>
        /// True until StartAugmentation first runs; while true, lost and found events hide and
        /// replay the model instead of easing it.
        /// </summary>
        private bool isFirst = true;

        /// <summary>
        /// Set in OnTrackableStateChanged before dispatch, so the delayed showPrefab and the reset
        /// check in Update both see the latest status.
        /// </summary>
        private bool isTraking=false;
        #endregion // PRIVATE_MEMBER_VARIABLES

        #region UNTIY_MONOBEHAVIOUR_METHODS

        void Start()
        {
            // The anchor's pose is fixed here from the inspector values, before the model is
            // cached.
            OverlayPosition.transform.localPosition = init2DPosition;
            OverlayPosition.transform.localRotation = Quaternion.Euler(init2DRotation);
            OverlayPosition.transform.localScale = init2DScale;

            // The model must be the first child of this target; it starts inactive until
            // StartAugmentation.
            prefab = transform.GetChild(0).gameObject;
            prefab.SetActive(false);
            if (prefab != null)
            {
                initPosition = prefab.transform.localPosition;
                initRotation = prefab.transform.localRotation;
                initScale = prefab.transform.localScale;

                musics = prefab.GetComponents<AudioSource>();
                if (musics != null)
                {
                    for (int i = 0; i < musics.Length; i++)
                    {
                        musics[i].Stop();
                    }
                }

                animation = prefab.GetComponent<Animation>();
                if (needGesture)
                {
                    ModelSingleTap modelSingle = prefab.AddComponent<ModelSingleTap>();
                    modelSingle.animationLoop = twoAnimationLoop;
                    modelSingle.audioLoop = twoAudioLoop;

                    FingerEvent fingerEvent = prefab.AddComponent<FingerEvent>();
                    fingerEvent.needScale = needScale;
                    fingerEvent.needTranslate = needTranslate;
                    fingerEvent.needRotate = needRotate;
                    fingerEvent.allRotate = needUpdownRotate;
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
            if (StaticValue.isLock)
            {
                if (mImageTargetBehaviour)
                {
                    if (mImageTargetBehaviour.enabled)
                    {
                        mImageTargetBehaviour.enabled = false;
                        // Clearing both flags freezes the model wherever it is while the lock
                        // holds.
                        mDoAnimationTo2D = false;
                        mDoAnimationTo3D = false;
                    }
                }
            }
            else
            {
                if (mImageTargetBehaviour)
                {
                    if (!mImageTargetBehaviour.enabled)
                    {
                        mImageTargetBehaviour.enabled = true;
                        // On unlock the model starts easing to the overlay anchor, and the
                        // re-enabled target component lets a later find bring it back.
                        mDoAnimationTo2D = true;
                        mDoAnimationTo3D = false;
                    }
                }
            }
            if (prefab == null)
            {
                mDoAnimationTo2D = false;
                mDoAnimationTo3D = false;
                return;
            } 
            
            // While StaticValue.trakingNumber is above zero and this target is not tracked, a
            // model still active here is stopped, hidden and returned to the first-show state.
            if (prefab.activeInHierarchy&&StaticValue.trakingNumber>0&&!isTraking)
            {
                StopAugmentation();
                HideObject();
                isFirst = true;
            }
            if (mDoAnimationTo2D)
            {
                // The factor Time.deltaTime * 3 makes this an exponential ease: at 60 frames per
                // second t is 0.05, so each frame closes 5% of the remaining gap in world space.
                prefab.transform.position = Vector3.Lerp(prefab.transform.position, OverlayPosition.transform.position, Time.deltaTime * 3);
                prefab.transform.rotation = Quaternion.Slerp(prefab.transform.rotation, OverlayPosition.transform.rotation, Time.deltaTime * 3);
                // The 2D ease stops within 1 world unit of the anchor, while the 3D ease below
                // uses a much tighter 0.01 in local space; neither ease touches scale.
                if (Vector3.Distance(prefab.transform.position, OverlayPosition.transform.position) < 1)
                    mDoAnimationTo2D = false;
            }
            if (mDoAnimationTo3D)
            {
                // Eases back to the pose captured in Start in local coordinates, so it moves
                // toward the target's own frame.
                prefab.transform.localPosition = Vector3.Lerp(prefab.transform.localPosition, initPosition, Time.deltaTime * 3);
                prefab.transform.localRotation = Quaternion.Slerp(prefab.transform.localRotation, initRotation, Time.deltaTime * 3);
                if (Vector3.Distance(prefab.transform.localPosition, initPosition) < 0.01f)
                    mDoAnimationTo3D = false;
            }
        }
        #endregion // UNTIY_MONOBEHAVIOUR_METHODS

        #region PUBLIC_METHODS

        public void OnTrackableStateChanged(
                                        TrackableBehaviour.Status previousStatus,
                                        TrackableBehaviour.Status newStatus)
        {
            if (newStatus == TrackableBehaviour.Status.DETECTED ||
                newStatus == TrackableBehaviour.Status.TRACKED ||
                newStatus == TrackableBehaviour.Status.EXTENDED_TRACKED)
            {
                isTraking = true;
                OnTrackingFound();
            }
            else
            {
                isTraking = false;
                OnTrackingLost();
            }
        }
        #endregion // PUBLIC_METHODS

        #region 特效、音效加载
        /// <summary>
        /// The isTraking check drops the show if the target was lost during the wait, because
        /// StopAugmentation here does not cancel this coroutine.
        /// </summary>
        private IEnumerator showPrefab(float waitTime)
        {
            yield return new WaitForSeconds(waitTime);
            if (isTraking)
                StartAugmentation();
        }
        private IEnumerator closeEffect(float waitTime)
        {
            yield return new WaitForSeconds(waitTime);
            effect.emit = false;
        }
        private void OnTrackingFound()
        {
            // The first find after start or a reset plays the effect and the intro; later finds
            // reuse the model that is already active.
            if (isFirst)
            {
                ShowObject();
                if (effect)
                {
                    effect.emit = true;
                    StartCoroutine(showPrefab(prefabShowTime));
                    StartCoroutine(closeEffect(effectDismissTime));
                }
                else
                    StartAugmentation();
            }
            else
            {
                // Snaps the model to the anchor's world pose, so the 3D ease starts from where the
                // model was shown off-target.
                prefab.transform.position = OverlayPosition.transform.position;
                prefab.transform.rotation = OverlayPosition.transform.rotation;
                mDoAnimationTo2D = false;
                mDoAnimationTo3D = true;
            }
            Debug.Log("Trackable " + mTrackableBehaviour.TrackableName + " found  trakingNumber:" + StaticValue.trakingNumber);
        }

        private void OnTrackingLost()
        {
            // While locked, a lost event changes nothing and the model stays where it is.
            if (!StaticValue.isLock)
            {
                if (isFirst)
                {
                    StopAugmentation();
                    HideObject();
                }
                else
                {
                    // After the first show, the model stays active and visible and eases to the
                    // overlay anchor instead of hiding.
                    mDoAnimationTo2D = true;
                    mDoAnimationTo3D = false;
                }
            }
            Debug.Log("Trackable " + mTrackableBehaviour.TrackableName + " lost");
        }
        #endregion

        #region PRIVATE_METHODS

        private void StartAugmentation()
        {
            if (prefab != null)
            {
                // Ends the first-show state, so later lost and found events ease the model instead
                // of replaying this sequence.
                isFirst = false;
                prefab.SetActive(true);
                prefab.transform.localPosition = initPosition;
                prefab.transform.localRotation = initRotation;
                prefab.transform.localScale = initScale;

                if (animation != null)
                {
                    animation.wrapMode = firstAnimationLoop;
                    animation.Play();
                }
                // Only the first audio source plays, and it is not restarted if it is already
                // playing.
                if (musics != null && musics.Length > 0)
                {
                    if (!musics[0].isPlaying)
                    {
                        musics[0].loop = firstAudioLoop;
                        musics[0].Play();
                    }
                }
            }
        }

        /// <summary>
        /// Leaves a pending showPrefab running; its isTraking check keeps a lost target from being
        /// shown.
        /// </summary>
        private void StopAugmentation()
        {
            if (prefab != null)
            {
                if (animation != null)
                {
                    animation.Stop();
                }
                if (musics!=null)
                {
                    for (int i = 0; i < musics.Length; i++)
                    {
                        musics[i].Stop();
                    }
                }
                prefab.SetActive(false);
            }
        }
        /// <summary>
        /// Includes inactive children, so the model's components are enabled even before it is
        /// activated.
        /// </summary>
        private void ShowObject()
        {
            // Gets the Renderer and Collider components
            Renderer[] rendererComponents = GetComponentsInChildren<Renderer>(true);
            Collider[] colliderComponents = GetComponentsInChildren<Collider>(true);

            // Enables Renderer and Collider components
            foreach (Renderer component in rendererComponents)
            {
                component.enabled = true;
            }
            foreach (Collider component in colliderComponents)
            {
                component.enabled = true;
            }
        }
        /// <summary>
        /// Public; disables every renderer and collider under the target without deactivating the
        /// model or changing isFirst.
        /// </summary>
        public void HideObject()
        {
            // Gets the Renderer and Collider components
            Renderer[] rendererComponents = GetComponentsInChildren<Renderer>(true);
            Collider[] colliderComponents = GetComponentsInChildren<Collider>(true);

            // Disables Renderer and Collider components
            foreach (Renderer component in rendererComponents)
            {
                component.enabled = false;
            }
            foreach (Collider component in colliderComponents)
            {
                component.enabled = false;
            }
        }
        #endregion // PRIVATE_METHODS


    }
}
