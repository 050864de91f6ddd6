/*
 * Handles one step of the shared recipe sequence, chosen by the public field i. When its target is
 * found and SCf.Guo is set, it acts only if i equals SCf.Step. It then cross-fades CaiPu's clip
 * for that step, plays the matching AudioSource, switches the step's props and sets SCf.Step to i
 * + 1. The handler with i == 2 also hides Pan and decides whether CaiPu is shown. When tracking is
 * lost at step 7, it turns everything off and stops its audio. CFTEHandler, Step3 and Step5 also
 * write SCf.Step, so the order in which targets are found drives the flow.
 */
using UnityEngine;
using Vuforia;


namespace Vuforia
{
    public class CFchufa : MonoBehaviour, ITrackableEventHandler
    {
        private TrackableBehaviour mTrackableBehaviour;
        private ImageTargetBehaviour mImageTargetBehaviour;
        private Animation move;
        private int j;
        private AudioSource[] musics;
        private AudioSource music;
        private int count;

        public GameObject CaiPu;

        /// <summary>
        /// Step this instance handles; it also picks the clip name and the audio index, i - 2.
        /// </summary>
        public int i;

        public GameObject ChaocaiYan;
        public GameObject CaiYan;
        public GameObject fire;
        public GameObject liao;
        public GameObject Pan;
        public GameObject[] CaiPuAll;



        void Start()
        {
            
           
            mTrackableBehaviour = GetComponent<TrackableBehaviour>();
            mImageTargetBehaviour = GetComponent<ImageTargetBehaviour>();
            if (mTrackableBehaviour)
            {
                mTrackableBehaviour.RegisterTrackableEventHandler(this);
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
            // Only the first-step handler hides Pan and stops Pan's AudioSource. If any CaiPuAll
            // entry is already active, it turns CaiPu off; otherwise it turns CaiPu on. The count
            // is reset to 0 only after a positive count.
            if (i == 2)
            {
                if (Pan != null && Pan)
                {
                    Pan.SetActive(false);
                    music = Pan.GetComponent<AudioSource>();
                    music.Stop();
                    Debug.Log("1111111111111111111111111111111111111111111111111111");
                }
                for (int j = 0; j < CaiPuAll.Length; j++)
                {
                    if (CaiPuAll[j].activeInHierarchy)
                    {
                        count++;

                    }
                }
                if (count > 0)
                {
                    CaiPu.SetActive(false);
                    count = 0;
                }
                else
                {
                    CaiPu.SetActive(true);
                }

            }

            // CaiPu must be active and the sequence open. A handler whose i differs from SCf.Step
            // does nothing here, so steps advance only in order.
            if (SCf.Guo == true && CaiPu.activeInHierarchy)
            {
                 if (i == SCf.Step)
                {
                    move = CaiPu.GetComponent<Animation>();
                    musics = CaiPu.GetComponents<AudioSource>();
                    Debug.Log("LoadloadLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLL");
                    // The clip name is "Take 00" followed by i, e.g. i = 4 gives "Take 004". This
                    // keeps the three-digit pattern only for single-digit i.
                    string anim = "Take 00" + i;
                    move.CrossFade(anim);
                    if (musics != null)
                    {
                        for (j = 0; j < musics.Length; j++)
                        {
                            // Only the source at index i - 2 plays; for i = 2 that is index 0, for
                            // i = 6 index 4. CaiPu needs at least i - 1 AudioSources.
                            if (j == (i - 2))
                            {
                                musics[j].Play();
                            }
                            else
                            { 
                                musics[j].Stop();
                            }
                        }

                    }
                    Debug.Log("SSSSSSSSSSSSSSSyingpingSSSSSSSSSSSSSSSS");
                    if (ChaocaiYan != null && fire != null && i == 2)
                    {
                        ChaocaiYan.SetActive(true);
                        fire.SetActive(true);

                    }
                    if (liao != null )
                    {
                      if ( i == 5)
                        { 
                        liao.SetActive(true);
                        }
                      else
                      {
                        liao.SetActive(false);
                      }
                    }
                    if (CaiYan != null && i == 6)
                    {
                        CaiYan.SetActive(true);
                    }

                    // For example, i = 6 leaves Step at 7, which this method's else branch and
                    // OnTrackingLost treat as the end.
                    SCf.Step = i + 1;

                    Debug.Log("DDDDDDDDDDDDDDDDDdonghuaDDDDDDDDDDDDDDDDD");
                }
                 else
                {
                    // After the last step, finding a target that is not the current step drops
                    // Step to 0. CFTEHandler must be found again to set it back to 2 before any
                    // step handler advances.
                    if(SCf.Step == 7)
                    {
                        SCf.Step = 0;
                    }
                }
            }

            Debug.Log("Trackable " + mTrackableBehaviour.TrackableName + " found");
        }

        private void OnTrackingLost()
        {

            // Cleanup runs only at step 7; losing a target mid-sequence leaves the current props
            // and audio as they are.
            if (SCf.Step == 7)
            {

                if (CaiPu != null)
                {
                    CaiPu.SetActive(false);
                }
                if (CaiYan != null && CaiYan)
                {
                    CaiYan.SetActive(false);
                }
                if (liao != null )
                {
                    liao.SetActive(false);
                }
                if (ChaocaiYan != null && ChaocaiYan)
                {
                    ChaocaiYan.SetActive(false);
                }
                if (fire != null && fire)
                {
                    fire.SetActive(false);
                }
                if (musics != null)
                {
                    for (j = 0; j < musics.Length; j++)
                    {
                        musics[j].Stop();
                    }

                }
            }

            Debug.Log("Trackable " + mTrackableBehaviour.TrackableName + " lost");
        }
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
