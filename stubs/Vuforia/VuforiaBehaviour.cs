// Stand-in for Vuforia's ARCamera behaviour (VuforiaAbstractBehaviour/VuforiaBehaviour): start-up, tracker-update and pause callbacks.
using System;
using UnityEngine;

namespace Vuforia
{
    public static class VuforiaUnity
    {
        public enum InitError
        {
            INIT_SUCCESS = 0
        }
    }

    public abstract class VuforiaAbstractBehaviour : MonoBehaviour
    {
        public enum WorldCenterMode { SPECIFIC_TARGET, FIRST_TARGET }

        [SerializeField] protected WorldCenterMode mWorldCenterMode = WorldCenterMode.FIRST_TARGET;
        [SerializeField] protected string mAppLicenseKey = "";
        Action started, initialized, trackablesUpdated;
        Action<bool> paused;
        Action<VuforiaUnity.InitError> initError;

        public bool HasStarted { get; private set; }
        public bool IsInitialized { get; private set; }
        public void SetWorldCenterMode(WorldCenterMode m) { mWorldCenterMode = m; }
        public void SetAppLicenseKey(string key) { mAppLicenseKey = key; }

        // A callback registered after the event has happened is called at once, as Vuforia does.
        public void RegisterVuforiaInitializedCallback(Action cb) { initialized += cb; if (IsInitialized && cb != null) cb(); }
        public void UnregisterVuforiaInitializedCallback(Action cb) { initialized -= cb; }
        public void RegisterVuforiaStartedCallback(Action cb) { started += cb; if (HasStarted && cb != null) cb(); }
        public void UnregisterVuforiaStartedCallback(Action cb) { started -= cb; }
        public void RegisterVuforiaInitErrorCallback(Action<VuforiaUnity.InitError> cb) { initError += cb; }
        public void UnregisterVuforiaInitErrorCallback(Action<VuforiaUnity.InitError> cb) { initError -= cb; }
        public void RegisterOnPauseCallback(Action<bool> cb) { paused += cb; }
        public void UnregisterOnPauseCallback(Action<bool> cb) { paused -= cb; }
        public void RegisterTrackablesUpdatedCallback(Action cb) { trackablesUpdated += cb; }

        /// <summary>Initialises the SDK and starts the camera and the object tracker, then tells the callbacks.</summary>
        void Start()
        {
            IsInitialized = true;
            if (initialized != null) initialized();
            if (!CameraDevice.Instance.IsStarted) { CameraDevice.Instance.Init(CameraDevice.CameraDirection.CAMERA_DEFAULT); CameraDevice.Instance.Start(); }
            ObjectTracker tracker = TrackerManager.Instance.GetTracker<ObjectTracker>() ?? TrackerManager.Instance.InitTracker<ObjectTracker>();
            tracker.Start();
            HasStarted = true;
            if (started != null) started();
        }
        /// <summary>The app's pause and resume reach the pause callbacks.</summary>
        void OnApplicationPause(bool pause) { if (paused != null) paused(pause); }
        /// <summary>Each frame after the tracker's pass.</summary>
        void LateUpdate() { if (HasStarted && trackablesUpdated != null) trackablesUpdated(); }
    }

    public class VuforiaBehaviour : VuforiaAbstractBehaviour
    {
    }
}
