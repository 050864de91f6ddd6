/*
 * Runs step 3 of the shared sequence. When its target is found and SCf.Step is 3, the first active
 * CaiPu entry cross-fades to "Take 003", plays only its AudioSource at index 1, and moves SCf.Step
 * to 4. Unlike CFchufa, it does not check SCf.Guo. Losing the target only hides this target's own
 * renderers and colliders.
 */
using UnityEngine;
using Vuforia;


namespace Vuforia
{
    public class Step3 : MonoBehaviour, ITrackableEventHandler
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

            // Inactive entries are never read. Because Step is incremented inside the loop, only
            // the first active entry seen at Step 3 plays; later entries see Step 4 and are
            // skipped.
            for (int i = 0; i < CaiPu.Length; i++)
            {
                if (CaiPu[i].activeInHierarchy)
                {
                    movies = CaiPu[i].GetComponent<Animation>();
                    videos = CaiPu[i].GetComponents<AudioSource>();



                    if (SCf.Step == 3)
                    {
                        Debug.Log("ssssssssssssssss" + CaiPu[i].name + "SSSSSSSSSSSSS");
                        movies.CrossFade("Take 003");
                        // The entry needs at least five AudioSources. Index 1 plays, which matches
                        // CFchufa's i - 2 rule for step 3; indexes 0, 2, 3 and 4 stop.
                        for (int j = 0; j < 5; j++)
                        {
                            if (j == 1)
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
        /// Audio, animation and SCf.Step are left as they are; only rendering and collision are
        /// turned off.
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
