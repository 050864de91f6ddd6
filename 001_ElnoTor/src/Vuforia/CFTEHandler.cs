/*
 * Drives the Pan model from one Vuforia image target. When the target is detected or tracked, it
 * shows the child renderers and colliders, puts Pan back at the transform saved in Start, and
 * plays Pan's first AudioSource. It also opens the shared sequence by setting SCf.Guo true and
 * SCf.Step to 2. On loss while StaticValue.isLock is false, it hides everything, stops Pan's
 * audio, clears SCf.Guo and turns off the step objects and every CaiPu entry. Update links the
 * image target's enabled state to StaticValue.isLock and clears the scene when the lock is
 * released.
 */
using UnityEngine;

namespace Vuforia
{
    public class CFTEHandler : MonoBehaviour, ITrackableEventHandler
    {
        private ImageTargetBehaviour mImageTargetBehaviour;
        private TrackableBehaviour mTrackableBehaviour;

        private AudioSource[] musics;
        private Animation animation;
        /// <summary>
        /// Pan's local pose as set up in the scene; it is restored on every detection, so each
        /// showing starts from the same place.
        /// </summary>
        Vector3 initPosition;
        Quaternion initRotation;
        Vector3 initScale;

        private Animation movies;
        private AudioSource[] videos;

        public GameObject Pan;//锅大图

        public GameObject CaiYan;     
        public GameObject ChaocaiYan;
        public GameObject liao;
        public GameObject fire;


        public GameObject[] CaiPu;//菜谱小图




        void Start()
        {

            Pan.SetActive(false);
           

            if (Pan != null)
            {
                initPosition = Pan.transform.localPosition;
                initRotation = Pan.transform.localRotation;
                initScale = Pan.transform.localScale;
                // StartAugmentation plays only index 0, so Pan needs at least one AudioSource.
                musics = Pan.GetComponents<AudioSource>();
            }

            if (musics != null)
            {
                for (int i = 0; i < musics.Length; i++)
                {
                    musics[i].Stop();
                }
            }
            animation = Pan.GetComponent<Animation>();
            mTrackableBehaviour = GetComponent<TrackableBehaviour>();
            mImageTargetBehaviour = GetComponent<ImageTargetBehaviour>();
            if (mTrackableBehaviour)
            {
                mTrackableBehaviour.RegisterTrackableEventHandler(this);
            }
        }

        /// <summary>
        /// While locked, the image target component is switched off whenever it is found on. After
        /// the lock clears, the first frame that finds it off stops and hides the content and then
        /// switches it back on. This clears whatever stayed on screen during the lock.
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

        private void OnTrackingFound()
        {
            ShowObject();

            StartAugmentation();
            Debug.Log("sssssssssssssssssssssssssssssssssssssssssssssss");
            Debug.Log("Trackable " + mTrackableBehaviour.TrackableName + " found");
        }

        private void OnTrackingLost()
        {
            // While locked, the content stays on screen after the target is gone; Update clears it
            // once the lock is released.
            if (!StaticValue.isLock)
            {
                HideObject();

                StopAugmentation();
                Debug.Log("Trackable " + mTrackableBehaviour.TrackableName + " lost");
            }
        }
        void StartAugmentation()
        {
            if (Pan != null)
            {
                Pan.SetActive(true);
                Pan.transform.localPosition = initPosition;
                Pan.transform.localRotation = initRotation;
                Pan.transform.localScale = initScale;
                musics[0].Play();
                SCf.Guo = true;
                // Every detection resets Step to 2, even mid-sequence, so the CFchufa handler with
                // i == 2 is the only one that can advance next.
                SCf.Step = 2;
            }
        }
        /// <summary>
        /// With Guo false, no CFchufa handler advances SCf.Step until this target is found again.
        /// </summary>
        void StopAugmentation()
        {
            if (Pan != null && musics!=null)
            {
               
                for (int i = 0; i < musics.Length; i++)
                {
                    musics[i].Stop();
                }
            
            }


            Pan.SetActive(false);

            SCf.Guo = false;
            if (fire != null)
            { 
                  fire.SetActive(false);
            }
            if (ChaocaiYan != null)
            { 
                  ChaocaiYan.SetActive(false);
            }
            if (CaiYan != null)
            { 
                  CaiYan.SetActive(false);
            }
            if (liao != null)
            { 
                  liao.SetActive(false);
            }
            for (int i = 0; i < CaiPu.Length; i++)
            {
                CaiPu[i].SetActive(false);
            }
 
        }

        /// <summary>
        /// The true argument includes inactive children, so everything HideObject turned off comes
        /// back.
        /// </summary>
        private void ShowObject()
        {
            Renderer[] rendererComponents = GetComponentsInChildren<Renderer>(true);
            Collider[] colliderComponents = GetComponentsInChildren<Collider>(true);
            foreach (Renderer component in rendererComponents)
            {
                component.enabled = true;
            }
            foreach (Collider component in colliderComponents)
            {
                component.enabled = true;
            }
        }

        private void HideObject()
        {
            Renderer[] rendererComponents = GetComponentsInChildren<Renderer>(true);
            Collider[] colliderComponents = GetComponentsInChildren<Collider>(true);
            foreach (Renderer component in rendererComponents)
            {
                component.enabled = false;
            }
            foreach (Collider component in colliderComponents)
            {
                component.enabled = false;
            }
        }
    }

}
