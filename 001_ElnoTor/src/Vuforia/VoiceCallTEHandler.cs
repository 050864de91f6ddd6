/*
 * Ties a tracked image target to speech-triggered model display. Tracking found or lost is only
 * reported outward through StaticValue.sendMsg; a child model appears later, when onSpeechResults
 * gets text containing one of callNames. That name's index picks the same-index child, optionally
 * after a particle burst, and StartAugmentation activates it with gesture components, animation
 * and audio. StopAugmentation undoes that on tracking loss, on a new match, or when
 * StaticValue.isLock clears. The two share prefab, its saved transform and its components, so each
 * Start must be undone by the next Stop.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Vuforia
{
    public class VoiceCallTEHandler : MonoBehaviour, ITrackableEventHandler
    {
        /// <summary>
        /// The "first" settings apply to the playback StartAugmentation begins; the "two" settings
        /// are only handed to ModelSingleTap.
        /// </summary>
        public bool firstAudioLoop = false;
        public WrapMode firstAnimationLoop = WrapMode.Loop;
        public bool twoAudioLoop = false;
        public WrapMode twoAnimationLoop = WrapMode.Once;

        /// <summary>
        /// needGesture decides whether gesture components are added at all; the other flags are
        /// copied onto FingerEvent.
        /// </summary>
        public bool needGesture = true;
        public bool needUpdownRotate = false;
        public bool needScale = true;
        public bool needTranslate = true;
        public bool needRotate = true;

        /// <summary>
        /// Optional; when null a match shows the model at once with no delay.
        /// </summary>
        public EllipsoidParticleEmitter effect;
        public float effectDismissTime = 0.8f;
        public float prefabShowTime = 0.35f;

        private TrackableBehaviour mTrackableBehaviour;
        private ImageTargetBehaviour mImageTargetBehaviour;

        /// <summary>
        /// Index shared by callNames and models; -1 means no name matched.
        /// </summary>
        private int RandKey = -1;
        public string[] callNames;
        private List<Transform> models;

        private GameObject prefab;
        private AudioSource[] musics;
        private Animation animation;
        /// <summary>
        /// Saved on each StartAugmentation so StopAugmentation can undo any gesture-driven moves.
        /// </summary>
        private Vector3 initPosition;
        private Quaternion initRotation;
        private Vector3 initScale;
        /// <summary>
        /// Inserted as raw JSON, not as a quoted string, into the found message.
        /// </summary>
        private string userwords = "{\"userword\":[{\"name\":\"\u6211\u7684\u5e38\u7528\u8bcd\",\"words\":[\"\u827e\u683c\u58eb\",\"\u963f\u6d1b\u4f0a\",\"\u6355\u5c06\",\"\u5361\u9b44\",\"\u745e\u592b\"]}]}";
        // Use this for initialization
        void Start()
        {
            models = new List<Transform>();
            foreach (Transform t in transform)
            {
                // Children carrying the emitter are left out so they do not shift the model
                // indices matched against callNames.
                if (t.gameObject.GetComponent<EllipsoidParticleEmitter>() == null)
                {
                    t.gameObject.SetActive(false);
                    models.Add(t);
                }
            }
            mImageTargetBehaviour = GetComponent<ImageTargetBehaviour>();
            mTrackableBehaviour = GetComponent<TrackableBehaviour>();

            if (mTrackableBehaviour)
            {
                mTrackableBehaviour.RegisterTrackableEventHandler(this);
            }

        }


        // Update is called once per frame
        void Update()
        {
            // While locked, target tracking is switched off so the shown model stays put;
            // unlocking resets the model before tracking resumes.
            if (StaticValue.isLock)
            {
                if (mImageTargetBehaviour && mImageTargetBehaviour.enabled)
                {
                    mImageTargetBehaviour.enabled = false;
                }
            }
            else
            {
                if (mImageTargetBehaviour && !mImageTargetBehaviour.enabled)
                {
                    StopAugmentation();
                    HideObject();
                    mImageTargetBehaviour.enabled = true;
                }
            }

        }

        public void OnTrackableStateChanged(
                                        TrackableBehaviour.Status previousStatus,
                                        TrackableBehaviour.Status newStatus)
        {
            // Every status other than these three counts as lost.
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
            StartAugmentation();
        }
        IEnumerator closeEffect(float waitTime)
        {
            yield return new WaitForSeconds(waitTime);
            effect.emit = false;
        }
        private void OnTrackingFound()
        {
            // Only reports the target's name and word list; no model is shown until a speech
            // match.
            StaticValue.sendMsg("{'what':" + 1020 + ",'data':{'gameObjectName':'" + this.gameObject.name + "','userwords':" + userwords + "}}");
            Debug.Log("Trackable " + mTrackableBehaviour.TrackableName + " found" + "  trakingNumber:" + StaticValue.trakingNumber);
        }

        private void OnTrackingLost()
        {
            StaticValue.sendMsg("{'what':" + 1021 + ",'data':''}");
            // While locked the model stays visible even though tracking was lost.
            if (!StaticValue.isLock)
            {
                StopAugmentation();
                HideObject();
            }

            Debug.Log("Trackable " + mTrackableBehaviour.TrackableName + " lost");
        }

        private void onSpeechResults(string str)
        {
            RandKey = findNumbers(str);
            if (RandKey != -1)
            {
                StopAugmentation();
                if (effect)
                {
                    effect.emit = true;
                    // Started by name so StopAugmentation's StopCoroutine("showPrefab") can cancel
                    // a pending show; closeEffect is not cancelled. With the defaults, the effect
                    // starts at 0 s, the model appears at 0.35 s, and emission stops at 0.8 s.
                    StartCoroutine("showPrefab", prefabShowTime);
                    StartCoroutine(closeEffect(effectDismissTime));
                }
                else
                {
                    StartAugmentation();
                }
            }
        }
        /// <summary>
        /// Returns the first listed name found anywhere in the text; e.g. callNames {"A","B"} and
        /// "call B now" give 1.
        /// </summary>
        int findNumbers(String str) {
            if (callNames != null)
            {
                for (int i = 0; i < callNames.Length; i++)
                {
                    if (str.IndexOf(callNames[i]) > -1)
                    {
                        return i;
                    }
                }
            }
            return -1;
        }
        //开启模型增强
        private void StartAugmentation()
        {
            ShowObject();
            // Assumes models has an entry at RandKey, i.e. children are ordered like callNames.
            prefab = models[RandKey].gameObject;
            if (prefab != null)
            {
                prefab.SetActive(true);
                initPosition = prefab.transform.localPosition;
                initRotation = prefab.transform.localRotation;
                initScale = prefab.transform.localScale;
                musics = prefab.GetComponents<AudioSource>();
                animation = prefab.GetComponent<Animation>();

                // Added fresh on every start and destroyed in StopAugmentation, so they do not
                // pile up across matches.
                if (needGesture)
                {
                    ModelSingleTap mat = prefab.AddComponent<ModelSingleTap>();
                    mat.animationLoop = twoAnimationLoop;
                    mat.audioLoop = twoAudioLoop;

                    FingerEvent fe = prefab.AddComponent<FingerEvent>();
                    fe.needScale = needScale;
                    fe.needTranslate = needTranslate;
                    fe.needRotate = needRotate;
                    fe.allRotate = needUpdownRotate;
                }

                if (animation != null)
                {
                    animation.wrapMode = firstAnimationLoop;
                    animation.Play();
                }
                // Only the first AudioSource is started, and only if it is not already playing.
                if (musics != null && musics.Length > 0 && !musics[0].isPlaying)
                {

                    musics[0].loop = firstAudioLoop;
                    musics[0].Play();
                }
            }
        }
        //停止模型增强
        private void StopAugmentation()
        {
            // Runs before the reset so a delayed show cannot reactivate the model after it was
            // stopped.
            StopCoroutine("showPrefab");
            if (prefab != null)
            {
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

                // Reset order matters: gesture components go first, then the saved transform is
                // restored before deactivating.
                Destroy(prefab.GetComponent<ModelSingleTap>());
                Destroy(prefab.GetComponent<FingerEvent>());
                prefab.transform.localPosition = initPosition;
                prefab.transform.localRotation = initRotation;
                prefab.transform.localScale = initScale;
                prefab.SetActive(false);

            }
        }
        // 显示模型
        void ShowObject()
        {
            // The true argument includes inactive children, so the effect and every hidden model
            // get their renderers and colliders switched on too.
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

        //隐藏模型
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
