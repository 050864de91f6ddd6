/*
 * Runs step 5 of the shared sequence. When its target is found and SCf.Step is 5, the first active
 * CaiPu entry cross-fades to "Take 005", liao is switched on, only the entry's AudioSource at
 * index 3 plays, and SCf.Step moves to 6. It does not check SCf.Guo. Losing the target only hides
 * this target's own renderers and colliders.
 */
using UnityEngine;
using Vuforia;


namespace Vuforia
{
    public class Step5 : MonoBehaviour, ITrackableEventHandler
    {
        private TrackableBehaviour mTrackableBehaviour;

        private Animation movies;
        private AudioSource[] videos;

        public GameObject[] CaiPu;//菜谱小图
        public GameObject liao;


        void Start()
        {

            mTrackableBehaviour = GetComponent<TrackableBehaviour>();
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

            // Step is incremented inside the loop, so only the first active entry at Step 5 plays;
            // others then see Step 6 and are skipped.
            for (int i = 0; i < CaiPu.Length; i++)
            {
                if (CaiPu[i].activeInHierarchy)
                {
                    movies = CaiPu[i].GetComponent<Animation>();
                    videos = CaiPu[i].GetComponents<AudioSource>();



                    if (SCf.Step == 5)
                    {
                        Debug.Log("ssssssssssssssss" + CaiPu[i].name + "SSSSSSSSSSSSS");
                        movies.CrossFade("Take 005");
                        // liao is switched on only here. CFchufa turns it off at its other steps
                        // and on loss at step 7, and CFTEHandler turns it off on loss.
                        if (liao != null)
                        {
                            liao.SetActive(true);
                        }
                        // The entry needs at least five AudioSources; index 3 (5 - 2) plays and
                        // the rest stop.
                        for (int j = 0; j < 5; j++)
                        {
                            if (j == 3)
                            {
                                videos[j].Play();
                            }
                            else
                            {
                                videos[j].Stop();
                            }
                        }

                        SCf.Step = SCf.Step + 1;
                        Debug.Log("kkkkkkkkkkkkkkk" + SCf.Step + "KKKKKKKKKKKKKKKKKKKKKKKKK");
                    }

                }


            }

            Debug.Log("Trackable " + mTrackableBehaviour.TrackableName + " found");
        }

        /// <summary>
        /// Audio and SCf.Step are untouched; only rendering and collision are turned off.
        /// </summary>
        private void OnTrackingLost()
        {
            HideObject();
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
