/*
 * Keeps the set of ARHandles currently reported as found, fed by the GlobalSubject notice that
 * Init subscribes. Each cached handle is told when another target joins or leaves. A static
 * ImageLock flag is also switched by system messages.
 */
using System;
using System.Collections.Generic;
using CybeVan.Core.Tool;
using CybeVan.Track;
using Assets.Script.CybeVan.Adapter;

namespace CybeVan.Track
{
    /// <summary>
    /// 识别到多个image target的缓存，解决多个image target互相干扰问题
    /// </summary>
    public class TrackResultCache : SingletionUnity3d<TrackResultCache>
    {
        /// <summary>
        /// A set, so a handle is held once however many find notices arrive.
        /// </summary>
        private HashSet<ARHandle> caches = new HashSet<ARHandle>();
        public bool IsMultiImageTarget
        {
            get { return caches.Count > 1; }
        }
        public bool IsContainImageTarget(ARHandle handle)
        {
            return caches.Contains(handle);
        }
        public bool IsContainImageTarget(string name)
        {
            foreach (var item in caches)
            {
                if (item.TrackImageName == name) return true;
            }
            return false;
        }
        public ARHandle LastFindImageTarget { get; private set; }
        public ARHandle LastLostImageTarget { get; private set; }

        public static void Init()
        {
            // Must run once before any tracking notice arrives. It runs before the package's scene
            // loads, so the instance it subscribes is kept across the load, as the one later read.
            DontDestroyOnLoad(SingletionUnity3d<TrackResultCache>.Instance.gameObject);
            GlobalSubject.AddRev<ARHandle>(null, SingletionUnity3d<TrackResultCache>.Instance.trackImageTargetChanged);
            SystemMessageHandle.OnRevMessage += GetSystemMessage;
        }

        /// <summary>
        /// Code 1036 sets the lock, 1037 clears it, and other codes leave it unchanged.
        /// </summary>
        private static void GetSystemMessage(int arg1, string arg2, object arg3)
        {
            if (arg1 == 1036)
            {
                ImageLock = true;
            }
            else if (arg1 == 1037)
            {
                ImageLock = false;
            }
        }
        public static bool ImageLock = false;

        /// <summary>
        /// On find, LastFindImageTarget updates even for a repeat, but only a new handle triggers
        /// FindOtherImageTarget on every cached handle, itself included. On loss, only a handle
        /// that was actually removed triggers LostOtherImageTarget on the rest.
        /// </summary>
        private void trackImageTargetChanged(object o, int i, object[] arg3)
        {
            ARHandle handle = (ARHandle)o;
            if (i == ARHandle.NotifyFlagFindTrackImage)
            {
                LastFindImageTarget = handle;
                if (caches.Contains(handle))
                {
                    return;
                }
                caches.Add(handle);
                foreach (var item in caches)
                {
                    item.FindOtherImageTarget();
                }
            }
            if (i == ARHandle.NotifyFlagLostTrackImage)
            {
                LastLostImageTarget = handle;
                bool isDel = caches.Remove(handle);
                if (isDel)
                {
                    foreach (var item in caches)
                    {
                        item.LostOtherImageTarget();
                    }
                }
            }
        }
    }
}
