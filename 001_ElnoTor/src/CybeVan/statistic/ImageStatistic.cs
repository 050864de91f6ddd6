/*
 * Reports Vuforia image-target tracking changes to the CybeVan statistics singleton and
 * rebroadcasts them through two static events shared by every instance. Start launches a coroutine
 * that, one frame later, looks up the TrackableBehaviour on the same GameObject and registers this
 * component as its handler. After that, Vuforia calls OnTrackableStateChanged, which records found
 * or lost with the inspector-set ImageId and then raises the matching event.
 */
using System;

namespace CybeVan.statistic
{
    using System.Collections;
    using CybeVan.Core.Tool;
    using UnityEngine;
    using Vuforia;

    /// <summary>
    ///     该类为图片目标统计工具
    /// </summary>
    public class ImageStatistic : MonoBehaviour, ITrackableEventHandler
    {
        /// <summary>
        /// Identifier set in the inspector and passed with every found and lost record, kept apart
        /// from the trackable's own name.
        /// </summary>
        [SerializeField]
        private string ImageId;

        /// <summary>
        ///     image target
        /// </summary>
        private TrackableBehaviour image;
        /// <summary>
        /// 找到槽点时的事件
        /// </summary>
        public static event Action<TrackableBehaviour> OnFoundImageTarget;
        /// <summary>
        /// 丢失槽点时的事件
        /// </summary>
        public static event Action<TrackableBehaviour> OnLostImageTarget;

        private void Start()
        {
            StartCoroutine(init());
        }

        private IEnumerator init()
        {
            // Defers the component lookup and handler registration until the frame after Start
            // runs.
            yield return null;
            image = GetComponent<TrackableBehaviour>();
            if (image == null)
            {
                CybeVanLogger.Log("Find ImageTarget type is fail");
                yield break;
            }
            image.RegisterTrackableEventHandler(this);
            CybeVanLogger.Log("add statistic tool in " + image.TrackableName);
        }

        /// <summary>
        ///     Identify/Find是识别或找到。Track是追踪。 Lost就是失去。
        /// </summary>
        /// <param name="previousStatus"></param>
        /// <param name="newStatus"></param>
        public void OnTrackableStateChanged(TrackableBehaviour.Status previousStatus,
            TrackableBehaviour.Status newStatus)
        {
            // Any of these three statuses counts as found, so DETECTED followed by TRACKED records
            // and raises found twice. Every other status counts as lost unless StaticValue.isLock
            // is true, in which case the loss is neither recorded nor raised.
            if (newStatus == TrackableBehaviour.Status.DETECTED ||
                newStatus == TrackableBehaviour.Status.TRACKED ||
                newStatus == TrackableBehaviour.Status.EXTENDED_TRACKED)
            {
                //图片被找到
                CybeVanStatistic.Instance.TrackImageFound(image, ImageId);
                if (OnFoundImageTarget != null)
                {
                    OnFoundImageTarget(image);
                }
            }
            else if(!StaticValue.isLock)
            {
                //图片被丢弃
                CybeVanStatistic.Instance.TrackImageLost(image, ImageId);
                if (OnLostImageTarget != null)
                {
                    OnLostImageTarget(image);
                }
            }
        }

    }
}
