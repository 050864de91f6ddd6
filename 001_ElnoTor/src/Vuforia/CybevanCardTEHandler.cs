/*
 * Shows the target's first child as the augmentation while the image target is tracked and hides
 * it when tracking is lost. Start captures that child's pose, stops its sounds, adds gesture
 * components and registers for tracking events. On detection the renderers are enabled, and the
 * child is shown either at once or after the particle effect's delay. On loss it is stopped and
 * hidden unless StaticValue.isLock is set, and Update disables the image target while the lock
 * holds. A pending delayed show is cancelled by name in StopAugmentation.
 */
using UnityEngine;
using System.Collections;

namespace Vuforia
{
    public class CybevanCardTEHandler : MonoBehaviour, ITrackableEventHandler
    {
        // Animation Mode
        public WrapMode firstAnimationLoop = WrapMode.Loop;
        /// <summary>
        /// Not read here; firstAnimationLoop is the wrap mode used on every show.
        /// </summary>
        public WrapMode twoAnimationLoop = WrapMode.Once;
        public bool firstAudioLoop = false;
        public bool twoAudioLoop = false;

        /// <summary>
        /// When true, ZallariaFingerTap and FingerEvent are added once in Start and the flags below
        /// are copied into FingerEvent.
        /// </summary>
        public bool needGesture = true;
        public bool needUpdownRotate = false;
        public bool needScale = true;
        public bool needTranslate = true;
        public bool needRotate = true;

        /// <summary>
        /// Optional. Starts on detection, the child appears after prefabShowTime and emission stops
        /// after effectDismissTime.
        /// </summary>
        public EllipsoidParticleEmitter effect;
        public float effectDismissTime = 0.8f;
        public float prefabShowTime = 0.35f;

        private TrackableBehaviour mTrackableBehaviour;
        private ImageTargetBehaviour mImageTargetBehaviour;

        private GameObject prefab;
        private AudioSource[] musics;
        private Animation animation;
        private Vector3 initPosition;
        private Quaternion initRotation;
        private Vector3 initScale;

        void Start()
        {
            // The target needs at least one child; the first one is the augmentation.
            prefab = transform.GetChild(0).gameObject;
            // Hidden from the start so it appears only after detection.
            prefab.SetActive(false);
            if (prefab)
            {
                // Captured once, so every show restarts from the scene pose.
                initPosition = prefab.transform.localPosition;
                initRotation = prefab.transform.localRotation;
                initScale = prefab.transform.localScale;

                musics = prefab.GetComponents<AudioSource>();
                // Stops any AudioSource on the child that is already playing.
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
                    ZallariaFingerTap modelSingleTap = prefab.AddComponent<ZallariaFingerTap>();
                    FingerEvent fingerEvent = prefab.AddComponent<FingerEvent>();
                    fingerEvent.needScale = needScale;
                    fingerEvent.needTranslate = needTranslate;
                    fingerEvent.needRotate = needRotate;
                    fingerEvent.allRotate = needUpdownRotate;
                }

           }
            //Reset effect
            if (effect)
                effect.emit = false;

            mImageTargetBehaviour = GetComponent<ImageTargetBehaviour>();
            mTrackableBehaviour = GetComponent<TrackableBehaviour>();
            if (mTrackableBehaviour)
            {
                mTrackableBehaviour.RegisterTrackableEventHandler(this);
            }
        }

        /// <summary>
        /// While locked, the image target is disabled. After unlock the child is stopped and hidden
        /// before tracking is re-enabled, so it reappears only on a new detection.
        /// </summary>
        void Update()
        {
            if (StaticValue.isLock)
            {
                if (mImageTargetBehaviour && mImageTargetBehaviour.enabled)
                {
                    mImageTargetBehaviour.enabled = false;
                }
            }
            else
            {
                if (mImageTargetBehaviour && mImageTargetBehaviour.enabled == false)
                {
                    StopAugmentation();
                    HideObject(); 
                    mImageTargetBehaviour.enabled = true;
                }  
            }
        }
        
        /// <summary>
        /// Implementation of the ITrackableEventHandler function called when the
        /// tracking state changes.
        /// </summary>
        public void OnTrackableStateChanged(TrackableBehaviour.Status previousStatus, TrackableBehaviour.Status newStatus)
        {
            // DETECTED, TRACKED and EXTENDED_TRACKED count as found; every other status counts as
            // lost.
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

        IEnumerator showPrefab(float waitTime)
        {
            yield return new WaitForSeconds(waitTime);
            // No tracking check here; a pending run is cancelled by StopCoroutine in
            // StopAugmentation.
            StartAugmentation();
        }

        IEnumerator closeEffect(float waitTime)
        {
            yield return new WaitForSeconds(waitTime);
            effect.emit = false;
        }

        private void OnTrackingFound()
        {
            // Enables renderers and colliders under the target; the child stays inactive until
            // StartAugmentation.
            ShowObject();
            if (effect)
            {
                // Trigger Particle effect
                effect.emit = true;
                // Delay to show prefab
                StartCoroutine("showPrefab", prefabShowTime);
                // Delay to close effect
                StartCoroutine(closeEffect(effectDismissTime));
            }
            else { StartAugmentation(); }
            
            // StaticValue.trakingNumber is only logged here.
            Debug.Log("Trackable " + mTrackableBehaviour.TrackableName + " found  trakingNumber:" + StaticValue.trakingNumber);
        }

        private void OnTrackingLost()
        {
            // While locked, the child stays visible after the target is lost.
            if (StaticValue.isLock == false)
            {
                StopAugmentation();
                HideObject();
            }
                
            Debug.Log("Trackable " + mTrackableBehaviour.TrackableName + " lost");
        }

        /// <summary>
        /// Activates the child, resets its pose to undo gesture changes from the last show, and
        /// restarts its animation with firstAnimationLoop.
        /// </summary>
        private void StartAugmentation()
        {
            if (prefab != null)
            {
                prefab.SetActive(true);

                // Restore the position to the original status
                prefab.transform.localPosition = initPosition;
                prefab.transform.localRotation = initRotation;
                prefab.transform.localScale = initScale;

                if (animation != null)
                {
                    //set animation
                    animation.wrapMode = firstAnimationLoop;
                    animation.Play();
                }
            }

        }

        private void StopAugmentation()
        {
            // Cancels a delayed show that has not fired yet; the closeEffect coroutine keeps
            // running.
            StopCoroutine("showPrefab");
            if (prefab != null)
            {
                // Stop animation & sound
                if (animation != null) animation.Stop();
                if (musics != null)
                {
                    for (int i = 0; i < musics.Length; i++)
                    {
                        musics[i].Stop();
                    }
                }

                // Sounds and animation are stopped first, then the child is deactivated.
                prefab.SetActive(false);
            }
        }

        private void ShowObject()
        {
            // includeInactive is true, so the inactive child's components are switched as well.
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

        /// <summary>
        /// Public, and also called from Update when the lock is released.
        /// </summary>
        public void HideObject()
        {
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
}
