/*
 * Image-target handler for one animal of one team, given by type. When the target is found and
 * TargetManage.isCanDistinguish allows it, a pooled copy of Animial is placed under the target
 * with FingerEvent and AnimationAndAudio. It is registered with TargetManage as RedModel,
 * BlueModel or SameTeamAnimial. On loss, unless StaticValue.isLock is set, StopAugmentation stops
 * playback and tells TargetManage. It also re-parents the opposing model, checks whether any
 * target is still seen, restores materials and returns the object to ObjectPoolManager.
 * isActiveNum is static and shared by every instance.
 */
using System;
using UnityEngine;

using Vuforia;

namespace Vuforia
{
    /// <summary>
    /// A custom handler that implements the ITrackableEventHandler interface.
    /// </summary>
    public class ShiTouTEHandler : MonoBehaviour, ITrackableEventHandler
    {
        #region PRIVATE_MEMBER_VARIABLES
        /// <summary>
        /// Prefab cloned by ObjectPoolManager when this target has no child and the pool list for
        /// type is empty.
        /// </summary>
        public GameObject Animial;
        /// <summary>
        /// Chooses the pool list, the spawn scale, the team and the clip set given to
        /// AnimationAndAudio.
        /// </summary>
        public TargetType type;
        public bool needUpdownRotate;
        /// <summary>
        /// Computed once in Start from type; a later change to type does not update it.
        /// </summary>
        private bool isRed;
        private TrackableBehaviour mTrackableBehaviour;
        private ImageTargetBehaviour mImageTargetBehaviour;

        /// <summary>
        /// The model now spawned for this target; null when there is none, which makes
        /// StopAugmentation do nothing.
        /// </summary>
        private GameObject prefab;
        /// <summary>
        /// Shared by all instances; every Start and StopAugmentation resets it to 0.
        /// </summary>
        public static int isActiveNum;

        private Vector3 initPosition;
        private Quaternion initRotation;
        private Vector3 initScale;

        private AnimationAndAudio animAndAudio;
        private TargetManage manage;
        /// <summary>
        /// Keeps its previous value when type matches none of the six scale cases.
        /// </summary>
        private float InitScale; //初始缩放大小
        /// <summary>
        /// Scratch reference for ResetPosition, overwritten on each call.
        /// </summary>
        private AnimationAndAudio resetAnimAndAudio;
        private AnimationAndAudio temp;
        #endregion // PRIVATE_MEMBER_VARIABLES
        #region 手势相关的设置
        /// <summary>
        /// 是否允许触发手势
        /// </summary>
        public bool needGesture = true;
        /// <summary>
        /// 缩放
        /// </summary>
        public bool needScale = true;
        /// <summary>
        /// 平移
        /// </summary>
        public bool needTranslate = true;
        /// <summary>
        /// 旋转
        /// </summary>
        public bool needRotate = true;
        #endregion
        #region MONOBEHAVIOUR_METHODS

        // Use this for initialization
        void Start()
        {
            // Each handler's Start resets the shared counter, so the value after loading is 0
            // whatever order the handlers start in.
            isActiveNum = 0;
            mImageTargetBehaviour = GetComponent<ImageTargetBehaviour>();
            mTrackableBehaviour = GetComponent<TrackableBehaviour>();
            if (mTrackableBehaviour)
            {
                mTrackableBehaviour.RegisterTrackableEventHandler(this);
            }

            // Only the three Red types are red; everything else is treated as blue.
            if (type == TargetType.Elephant_Red || type == TargetType.Mouse_Red || type == TargetType.Tiger_Red)
            {
                isRed = true;
            }
            else
            {
                isRed = false;
            }

            manage = TargetManage.Instance;
        }

        void Update()
        {
            // Same lock handling as NvTHEHandler: disable once while locked, then stop, hide and
            // re-enable once after unlock.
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
        #endregion // MONOBEHAVIOUR_METHODS
        #region PUBLIC_MEMBER_VARIABLES

        /// <summary>
        /// Implementation of the ITrackableEventHandler function called when the
        /// tracking state changes.
        /// </summary>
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
        #endregion // PUBLIC_MEMBER_VARIABLES

        #region PRIVATE_MEMBER_VARIABLES

        private void OnTrackingFound()
        {
            // While isCanDistinguish is false a detection is ignored entirely, and the renderers
            // stay as they were.
            if (manage.isCanDistinguish)
            {
                ShowObject();
                StartAugmentation();
            }
        }

        private void OnTrackingLost()
        {


            // While locked, losing the target leaves the model and its renderers untouched; only
            // the log line runs.
            if (!StaticValue.isLock)
            {
                StopAugmentation();
                HideObject();
            }

            Debug.Log("Trackable " + mTrackableBehaviour.TrackableName + " lost");
        }

        /// <summary>
        /// 目标发现后，让AR动起来
        /// </summary>
        void StartAugmentation()
        {
            // A model left under this target by an earlier StopAugmentation stays parented here,
            // so it is found as child 0 and reused without the pool.
            if (transform.childCount > 0)
            {
                prefab = transform.GetChild(0).gameObject;
            }
            else
            {
                prefab = ObjectPoolManager.Instance.Instantiate(Animial, type);
                prefab.transform.SetParent(this.gameObject.transform);
                prefab.transform.localPosition = Vector3.zero;
            }
            // Kept inactive while configured. Because of that, AnimationAndAudio.Start, which
            // reads parent, runs only after reactivation below, once Type and parent are set.
            prefab.SetActive(false);
            if (prefab != null)
            {
                prefab.transform.localPosition = Vector3.zero;
                prefab.transform.localRotation = Quaternion.Euler(Vector3.zero);

                // Spawn scale by animal: elephant 1, mouse 3.5, tiger 1.2; a mouse gets localScale
                // (3.5, 3.5, 3.5).
                switch (type)
                {
                    case TargetType.Elephant_Red:
                    case TargetType.Elephant_Blue:
                        InitScale = 1f;
                        break;
                    case TargetType.Mouse_Red:
                    case TargetType.Mouse_Blue:
                        InitScale = 3.5f;
                        break;
                    case TargetType.Tiger_Red:
                    case TargetType.Tiger_Blue:
                        InitScale = 1.2f;
                        break;
                }

                prefab.transform.localScale = Vector3.one * InitScale;

                if (needGesture)
                {
                    // Added on every spawn and removed in StopAugmentation.
                    FingerEvent fingerEvent = prefab.AddComponent<FingerEvent>() as FingerEvent;
                    fingerEvent.needScale = needScale;
                    fingerEvent.needTranslate = needTranslate;
                    fingerEvent.needRotate = needRotate;
                    fingerEvent.allRotate = needUpdownRotate;
                }

                // Setting Type runs ChangeState at once. parent is this target's transform, which
                // AnimationAndAudio searches for audio via its root and which ResetPosition
                // re-parents to.
                animAndAudio = prefab.AddComponent<AnimationAndAudio>();
                animAndAudio.Type = type;
                animAndAudio.parent = prefab.transform.parent;

                if (isRed)
                {
                    // The first model of a team fills RedModel or BlueModel; any later one
                    // overwrites SameTeamAnimial. If distinguishing is off, the object goes
                    // straight back to the pool and prefab is cleared.
                    if (manage.isCanDistinguish)
                    {
                        if (manage.RedModel == null)
                        {
                            manage.RedModel = prefab;
                        }
                        else
                        {
                            manage.SameTeamAnimial = prefab;
                        }
                    }
                    else
                    {
                        ObjectPoolManager.Instance.Destory(prefab, type);
                        prefab = null;
                    }
                }
                else
                {
                    if (manage.isCanDistinguish)
                    {
                        if (manage.BlueModel == null)
                        {
                            manage.BlueModel = prefab;
                        }
                        else
                        {
                            manage.SameTeamAnimial = prefab;
                        }
                    }
                    else
                    {
                        ObjectPoolManager.Instance.Destory(prefab, type);
                        prefab = null;
                    }
                }
                // Only a model kept and registered above is shown.
                if (prefab != null)
                {
                    prefab.SetActive(true);
                }
            }
        }
        /// <summary>
        /// 当ModelTarget丢失时的状态
        /// </summary>
        public void StopAugmentation()
        {

            // The prefab check makes repeated loss events harmless once the model has been
            // returned.
            if (prefab != null)
            {
                isActiveNum = 0;
                // Halts this model's fight chain, then has TargetManage reset renderers and stop
                // particles.
                animAndAudio.StopPlay();
                manage.ResetRender();
                manage.ParticleStop();
                // Unless the model is flagged as a same-animal spawn, SameTeamAnimial (possibly
                // null) is passed to SetRedAnimal. The opposing BlueModel is moved back under its
                // own target with its skin reset; the blue branch mirrors this.
                if (isRed)
                {
                    if (!animAndAudio.isSameAnimial)
                    {
                        manage.SetRedAnimal(manage.SameTeamAnimial);
                    }

                    if (manage.BlueModel != null)
                    {
                        ResetPosition(manage.BlueModel);
                    }
                }
                else
                {
                    if (!animAndAudio.isSameAnimial)
                    {
                        manage.SetBlueAnimal(manage.SameTeamAnimial);
                    }

                    if (manage.RedModel != null)
                    {
                        ResetPosition(manage.RedModel);
                    }
                }

                // The loop breaks at the first DETECTED or TRACKED target, so isActiveNum ends as
                // 0 or 1; EXTENDED_TRACKED is not counted.
                TrackableBehaviour[] tbs = FindObjectsOfType<TrackableBehaviour>();
                for (int i = 0; i < tbs.Length; i++)
                {
                    if (tbs[i].CurrentStatus == TrackableBehaviour.Status.DETECTED || tbs[i].CurrentStatus == TrackableBehaviour.Status.TRACKED)
                    {
                        isActiveNum++;
                        break;
                    }
                }
                // With a target still seen, each remaining red or blue model lacking FingerEvent
                // gets one with allRotate off.
                if (isActiveNum == 1)
                {
                    if (manage.RedModel != null)
                    {
                        if (manage.RedModel.GetComponent<FingerEvent>() == null)
                        {
                            FingerEvent fingerEvent = manage.RedModel.gameObject.AddComponent<FingerEvent>() as FingerEvent;
                            fingerEvent.allRotate = false;
                        }
                    }
                    if (manage.BlueModel != null)
                    {
                        if (manage.BlueModel.GetComponent<FingerEvent>() == null)
                        {
                            FingerEvent fingerEvent = manage.BlueModel.gameObject.AddComponent<FingerEvent>() as FingerEvent;
                            fingerEvent.allRotate = false;
                        }
                    }
                }
                // With no target seen, TargetManage is reinitialised.
                if (isActiveNum <= 0)
                {
                    manage.InitManage();
                }

                if (manage != null)
                {
                    // Clears any rotation applied to the manager's transform.
                    manage.transform.localRotation = Quaternion.Euler(Vector3.zero);
                }
                // ResetSkin reads this model's AnimationAndAudio, so it must run before that
                // component is destroyed below.
                ResetSkin(prefab);
                if (prefab != null)
                {
                    prefab.SetActive(false);
                    // Deactivates the model and parks it in the pool; it stays a child of this
                    // target.
                    ObjectPoolManager.Instance.Destory(prefab, type);
                }
                // Destroy is deferred to the end of the frame; the next StartAugmentation adds
                // fresh components.
                Destroy(prefab.GetComponent<AnimationAndAudio>());
                Destroy(prefab.GetComponent<FingerEvent>());
                // Clears the same-team slot and this handler's model reference, ending the spawn.
                manage.SameTeamAnimial = null;
                prefab = null;
            }
        }

        private void ShowObject()
        {
            // Resets this target's world pose before renderers are enabled.
            transform.rotation = Quaternion.Euler(Vector3.zero);
            transform.position = Vector3.zero;
            // Enable rendering:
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


        public void HideObject()
        {
            // Disable rendering:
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
        /// <summary>
        /// Finds the body SkinnedMeshRenderer by fixed child names for each type; these names must
        /// exist in the model. Red restores material 0 and blue material 2 from TargetManage's
        /// arrays. A model without AnimationAndAudio is skipped.
        /// </summary>
        private void ResetSkin(GameObject go)
        {
            if (go.GetComponent<AnimationAndAudio>() != null)
            {
                AnimationAndAudio AAA = go.GetComponent<AnimationAndAudio>();
                switch (AAA.Type)
                {
                    case TargetType.Elephant_Blue:
                        go.transform.FindChild("Ele_Blue_Geo")
                            .FindChild("Ele_Blue_Elephant_Body_Geo")
                            .GetComponent<SkinnedMeshRenderer>()
                            .material = manage.EleMaterial[2];
                        break;
                    case TargetType.Elephant_Red:
                        go.transform.FindChild("Ele_Red_Geo")
                            .FindChild("Ele_Red_Elephant_Body_Geo")
                            .GetComponent<SkinnedMeshRenderer>()
                            .material = manage.EleMaterial[0];
                        break;
                    case TargetType.Mouse_Blue:
                        go.transform.FindChild("Mouse_Blue_Geo")
                            .FindChild("Mouse_Blue_Mouse_Body")
                            .GetComponent<SkinnedMeshRenderer>()
                            .material = manage.MseMaterial[2];
                        break;
                    case TargetType.Mouse_Red:
                        go.transform.FindChild("Mouse_Red_Geo")
                            .FindChild("Mouse_Red_Mouse_Body")
                            .GetComponent<SkinnedMeshRenderer>()
                            .material = manage.MseMaterial[0];
                        break;
                    case TargetType.Tiger_Blue:
                        go.transform.FindChild("Tiger_Blue_Geo")
                            .FindChild("Tiger_Blue_Body")
                            .GetComponent<SkinnedMeshRenderer>()
                            .material = manage.TigMaterial[2];
                        break;
                    case TargetType.Tiger_Red:
                        go.transform.FindChild("Tiger_Red_Geo")
                            .FindChild("Tiger_Red_Body")
                            .GetComponent<SkinnedMeshRenderer>()
                            .material = manage.TigMaterial[0];
                        break;
                    default:
                        break;
                }
            }
        }
        /// <summary>
        /// Moves a model back under the transform stored in its AnimationAndAudio.parent, centres
        /// it and restores its skin; the model must still carry that component.
        /// </summary>
        private void ResetPosition(GameObject go)
        {
            resetAnimAndAudio = go.GetComponent<AnimationAndAudio>();
            go.transform.SetParent(resetAnimAndAudio.parent);
            go.transform.localPosition = Vector3.zero;
            ResetSkin(go);
        }
    }
    #endregion // PRIVATE_METHODS
}
