/*
 * Shows and hides the children of a Vuforia image target as it is found and lost, and keeps a
 * shared record of which target names have been found. Awake records each child's local position,
 * scale and rotation, then hides the child. On detection the children are put back to that
 * recorded pose and shown, so any movement made while they were visible is undone on the next
 * find. Update enables or disables the target each frame to follow StaticValue.isLock. DefaultLost
 * only hides children while the target is enabled, so while locked, lost events leave the content
 * shown.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using UnityEngine.SceneManagement;
using CybeVan.Core.Tool;
using CybeVan.Track;
using Vuforia;
namespace CybeVan.BinNew
{
    public class ResultState
    {
        public bool IsSuccess;
    }
    public class DefaultHandle : MonoBehaviour, ITrackableEventHandler
    {

        /// <summary>
        /// Shared by every DefaultHandle; this class only ever adds names and never removes them,
        /// so the set holds each distinct target name found so far.
        /// </summary>
        private static HashSet<string> imagesCaches = new HashSet<string>();

        public static bool IsContain(string name)
        {
            return imagesCaches.Contains(name);
        }

        /// <summary>
        /// Counts distinct names, not found events: a target found twice counts once.
        /// </summary>
        public static int TrackedNumber()
        {
            return imagesCaches.Count;
        }
        private TrackableBehaviour imageTarget;

        private class ysPosition
        {
            public Transform prefab;
            public Vector3 position;
            public Vector3 scale;
            public Quaternion rotation;
        }

        Coroutine runCoroutine;
        List<ysPosition> prefabs = new List<ysPosition>();


        /// <summary>
        /// Registration needs a TrackableBehaviour on the same object; without one no state changes
        /// arrive and the children stay hidden.
        /// </summary>
        void Awake()
        {
            imageTarget = GetComponent<TrackableBehaviour>();
            if (imageTarget)
            {
                imageTarget.RegisterTrackableEventHandler(this);
            }
            for (var i = 0; i < transform.childCount; i++)
            {
                ysPosition ys = new ysPosition();
                ys.prefab = transform.GetChild(i);
                ys.position = ys.prefab.localPosition;
                ys.scale = ys.prefab.localScale;
                ys.rotation = ys.prefab.localRotation;
                ys.prefab.gameObject.SetActive(false);
                prefabs.Add(ys);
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
                //当摄像机扫描到ARImage的时候触发该函数

                CybeVanLogger.LogFormat("found tarcked ....");
                if (!imagesCaches.Contains(imageTarget.TrackableName))
                {
                    imagesCaches.Add(imageTarget.TrackableName);
                }
                foreach (var ys in prefabs)
                {
                    ys.prefab.localPosition = ys.position;
                    ys.prefab.localScale = ys.scale;
                    ys.prefab.localRotation = ys.rotation;
                    ys.prefab.gameObject.SetActive(true);
                }
            }
            else
            {
                CybeVanLogger.LogFormat("found tarcked ....");
                DefaultLost();
            }
        }

        /// <summary>
        /// Runs every frame, so clearing the lock re-enables the target on the next frame.
        /// </summary>
        void Update()
        {

            if (StaticValue.isLock)
            {
                if (imageTarget && imageTarget.enabled)
                {
                    imageTarget.enabled = false;
                }
            }
            else
            {
                if (imageTarget && !imageTarget.enabled)
                {
                    imageTarget.enabled = true;
                }
            }

        }

        public void DefaultLost()
        {
            //挪开摄像机后 隐藏物体
            if (imageTarget != null && imageTarget.enabled)
            {
                foreach (var prefab in prefabs)
                {
                    prefab.prefab.gameObject.SetActive(false);
                }
            }
        }
    }
}
