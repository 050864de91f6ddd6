// Stand-in for Vuforia's tracker manager, object tracker, datasets (a dataset XML's image targets become scene objects) and state manager.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using UnityEngine;

namespace Vuforia
{
    /// <summary>
    /// Holds the trackers in a singleton keyed by type, and datasets that turn a dataset XML's
    /// ImageTarget elements into targets, each bound to an unclaimed scene ImageTargetBehaviour of
    /// that name or to a new scene object. Activating a dataset only puts it in a list, and targets
    /// change status through TrackableBehaviour.
    /// </summary>
    public class TrackerManager
    {
        static readonly TrackerManager instance = new TrackerManager();
        public static TrackerManager Instance { get { return instance; } }
        readonly Dictionary<Type, Tracker> trackers = new Dictionary<Type, Tracker>();
        readonly StateManager stateManager = new StateManager();

        /// <summary>The tracker of that type; the object tracker exists from the start, as the ARCamera initialises it.</summary>
        public T GetTracker<T>() where T : Tracker
        {
            Tracker t;
            // An ObjectTracker is created on first request here, while Vuforia's GetTracker
            // returns null for a tracker that InitTracker has not made; for every other type this
            // stub still gives null.
            if (!trackers.TryGetValue(typeof(T), out t) && typeof(T) == typeof(ObjectTracker)) return InitTracker<T>();
            return (T)t;
        }
        public T InitTracker<T>() where T : Tracker
        {
            Tracker t;
            if (!trackers.TryGetValue(typeof(T), out t)) { t = (Tracker)Activator.CreateInstance(typeof(T), true); trackers[typeof(T)] = t; }
            return (T)t;
        }
        public StateManager GetStateManager() { return stateManager; }
    }

    public abstract class Tracker
    {
        public bool IsActive { get; private set; }
        public virtual bool Start() { IsActive = true; return true; }
        public virtual void Stop() { IsActive = false; }
    }

    public class TargetFinder
    {
        /// <summary>
        /// Does nothing in this stub, while Vuforia's TargetFinder clears the targets it created
        /// and, when asked, destroys their scene objects.
        /// </summary>
        public void ClearTrackables(bool destroyGameObjects) { }
    }

    public class ObjectTracker : Tracker
    {
        readonly List<DataSet> dataSets = new List<DataSet>();
        readonly List<DataSet> active = new List<DataSet>();
        readonly TargetFinder finder = new TargetFinder();

        public TargetFinder TargetFinder { get { return finder; } }
        public DataSet CreateDataSet() { DataSet d = new DataSet(); dataSets.Add(d); return d; }
        public bool DestroyDataSet(DataSet d, bool destroyGameObjects)
        {
            if (active.Contains(d) || !dataSets.Remove(d)) return false;
            if (destroyGameObjects) d.DestroyAll();
            return true;
        }
        public bool DestroyAllDataSets(bool destroyGameObjects)
        {
            foreach (DataSet d in active.ToArray()) DeactivateDataSet(d);
            foreach (DataSet d in dataSets.ToArray()) DestroyDataSet(d, destroyGameObjects);
            return true;
        }
        public bool ActivateDataSet(DataSet d)
        {
            if (d == null || !dataSets.Contains(d)) return false;
            if (!active.Contains(d)) active.Add(d);
            return true;
        }
        public bool DeactivateDataSet(DataSet d) { return active.Remove(d); }
        public IEnumerable<DataSet> GetActiveDataSets() { return active.ToArray(); }
        /// <summary>Extended tracking ends for every target: targets seen only by extended tracking count as lost.</summary>
        public bool ResetExtendedTracking()
        {
            foreach (TrackableBehaviour t in TrackableBehaviour.all.ToArray())
                if (t.enabled && t.CurrentStatus == TrackableBehaviour.Status.EXTENDED_TRACKED) t.OnTrackerUpdate(TrackableBehaviour.Status.NOT_FOUND);
            return true;
        }
        public ImageTargetBuilder ImageTargetBuilder { get { return ImageTargetBuilder.Instance; } }
    }

    public enum VuforiaStorageType { STORAGE_APP, STORAGE_APPRESOURCE, STORAGE_ABSOLUTE }

    /// <summary>A set of image targets. Load reads a Vuforia dataset XML; each target is bound to a scene
    /// ImageTargetBehaviour of its name, or gets a new scene object of its name, as Vuforia does.</summary>
    public class DataSet
    {
        const int TrackableLimit = 1000;
        readonly List<ImageTargetImpl> targets = new List<ImageTargetImpl>();
        readonly Dictionary<ImageTargetImpl, ImageTargetAbstractBehaviour> behaviours = new Dictionary<ImageTargetImpl, ImageTargetAbstractBehaviour>();
        public string Path { get; private set; }
        internal DataSet() { }
        static string Resolve(string path, VuforiaStorageType storage)
        {
            if (storage == VuforiaStorageType.STORAGE_APPRESOURCE && !System.IO.Path.IsPathRooted(path)) return System.IO.Path.Combine(Application.streamingAssetsPath ?? ".", path);
            return path;
        }
        public bool Load(string path) { return Load(path, VuforiaStorageType.STORAGE_ABSOLUTE); }
        public bool Load(string path, VuforiaStorageType storage)
        {
            string file = Resolve(path, storage);
            if (!File.Exists(file)) { Debug.LogError("DataSet.Load: no file " + file); return false; }
            XmlDocument doc = new XmlDocument();
            try { doc.Load(file); } catch (XmlException e) { Debug.LogError("DataSet.Load: " + file + ": " + e.Message); return false; }
            Path = path;
            foreach (XmlElement e in doc.GetElementsByTagName("ImageTarget"))
            {
                string name = e.GetAttribute("name");
                string[] size = e.GetAttribute("size").Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                Vector2 s = new Vector2(size.Length > 0 ? Num(size[0]) : 1, size.Length > 1 ? Num(size[1]) : 1);
                ImageTargetImpl t = new ImageTargetImpl(name, s, ImageTargetType.PREDEFINED);
                targets.Add(t);
                ImageTargetAbstractBehaviour b = TrackableBehaviour.all.OfType<ImageTargetAbstractBehaviour>()
                    .FirstOrDefault(x => x != null && x.TrackableName == name && !behaviours.ContainsValue(x));
                if (b == null) b = NewBehaviour(name);
                b.Bind(t, path); behaviours[t] = b;
            }
            return true;
        }
        static float Num(string s) { return float.Parse(s, System.Globalization.CultureInfo.InvariantCulture); }
        static ImageTargetAbstractBehaviour NewBehaviour(string name)
        {
            GameObject go = new GameObject(name);
            go.SetActive(false);
            ImageTargetBehaviour b = go.AddComponent<ImageTargetBehaviour>();
            b.SetTrackableName(name);
            go.SetActive(true);
            return b;
        }

        public IEnumerable<Trackable> GetTrackables() { return targets.Cast<Trackable>().ToArray(); }
        public bool HasReachedTrackableLimit() { return targets.Count >= TrackableLimit; }
        /// <summary>Removes a target; with destroyGameObject its behaviour's scene object goes too.</summary>
        public bool Destroy(Trackable trackable, bool destroyGameObject)
        {
            ImageTargetImpl t = trackable as ImageTargetImpl;
            if (t == null || !targets.Remove(t)) return false;
            ImageTargetAbstractBehaviour b;
            if (behaviours.TryGetValue(t, out b)) { behaviours.Remove(t); if (destroyGameObject && b != null) UnityEngine.Object.Destroy(b.gameObject); }
            return true;
        }
        internal void DestroyAll() { foreach (ImageTargetImpl t in targets.ToArray()) Destroy(t, true); }
        /// <summary>A target made from a user-defined target source, tracked by the given object (which gets an ImageTargetBehaviour if it has none).</summary>
        public DataSetTrackableBehaviour CreateTrackable(TrackableSource source, GameObject gameObject)
        {
            if (source == null || gameObject == null) return null;
            ImageTargetImpl t = new ImageTargetImpl(source.Name, source.Size, ImageTargetType.USER_DEFINED);
            targets.Add(t);
            ImageTargetAbstractBehaviour b = gameObject.GetComponent<ImageTargetAbstractBehaviour>() ?? gameObject.AddComponent<ImageTargetBehaviour>();
            b.Bind(t, Path); behaviours[t] = b;
            return b;
        }
    }

    public class StateManager
    {
        internal StateManager() { }
        /// <summary>Every image target behaviour in the scene, enabled or not.</summary>
        public IEnumerable<TrackableBehaviour> GetTrackableBehaviours() { return TrackableBehaviour.all.ToArray(); }
    }
}
