// Stand-in for the Vuforia tracker: trackable behaviours whose status the player's found/lost commands change.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Vuforia
{
    public interface ITrackableEventHandler
    {
        void OnTrackableStateChanged(TrackableBehaviour.Status previousStatus, TrackableBehaviour.Status newStatus);
    }

    public interface Trackable { string Name { get; } int ID { get; } }

    public abstract partial class TrackableBehaviour : MonoBehaviour
    {
        public enum Status { UNDEFINED = 0, NOT_FOUND = 1, DETECTED = 2, TRACKED = 3, EXTENDED_TRACKED = 4 }
        [SerializeField] protected string mTrackableName = "";
        protected Status mStatus = Status.NOT_FOUND;
        readonly List<ITrackableEventHandler> handlers = new List<ITrackableEventHandler>();
        public string TrackableName { get { return mTrackableName; } }
        public Status CurrentStatus { get { return mStatus; } }
        public virtual Trackable Trackable { get { return null; } }
        public void RegisterTrackableEventHandler(ITrackableEventHandler h) { if (!handlers.Contains(h)) handlers.Add(h); }
        /// <summary>The tracker's update: a new status calls every registered handler with (previous, new).</summary>
        public void OnTrackerUpdate(Status newStatus)
        {
            Status prev = mStatus; mStatus = newStatus;
            if (prev == newStatus) return;
            foreach (ITrackableEventHandler h in handlers.ToArray())
            {
                try { h.OnTrackableStateChanged(prev, newStatus); } catch (Exception e) { Debug.LogException(e); }
            }
        }

        /// <summary>What the camera sees, by target name (the player's last found/lost for it).</summary>
        static readonly Dictionary<string, Status> seen = new Dictionary<string, Status>();
        /// <summary>Every trackable behaviour that is awake and not destroyed, enabled or not (the state manager's list).</summary>
        internal static readonly List<TrackableBehaviour> all = new List<TrackableBehaviour>();

        /// <summary>The player's found/lost: every enabled trackable of that name that is in the scene; returns how many of that name there are.
        /// A disabled one (the project's lock) keeps its status and takes the camera's view in its first frame enabled again.</summary>
        public static int SetStatus(string name, Status s)
        {
            seen[name] = s;
            TrackableBehaviour[] named = all.Where(t => t != null && t.TrackableName == name).ToArray();
            foreach (TrackableBehaviour t in named) if (t.isActiveAndEnabled) t.OnTrackerUpdate(s);
            return named.Length;
        }
        /// <summary>Forgets what the camera saw (a fresh start of the player).</summary>
        public static void ResetTracker() { seen.Clear(); }

        /// <summary>The name the tracker knows this behaviour by (set when a dataset binds or creates it).</summary>
        internal void SetTrackableName(string name) { mTrackableName = name; }

        void Awake() { if (!all.Contains(this)) all.Add(this); }
        /// <summary>The tracker's per-frame pass (after Start, so handlers registered there hear it): an enabled
        /// trackable takes what the camera sees of its name, e.g. after being re-enabled or created while in view.</summary>
        void Update()
        {
            Status s;
            if (seen.TryGetValue(mTrackableName ?? "", out s) && s != mStatus) OnTrackerUpdate(s);
        }
        void OnDestroy() { all.Remove(this); }
    }

    public abstract class DataSetTrackableBehaviour : TrackableBehaviour
    {
        [SerializeField] protected string mDataSetPath = "";
        internal void SetDataSetPath(string p) { mDataSetPath = p; }
    }
}
