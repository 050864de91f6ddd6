// Stand-in for Vuforia's ARCamera behaviour (VuforiaAbstractBehaviour/VuforiaBehaviour): start-up, pause and tracker-update callbacks.
using System;
using UnityEngine;

namespace Vuforia
{
    public static class VuforiaUnity
    {
        public enum InitError
        {
            INIT_EXTERNAL_DEVICE_NOT_DETECTED = -10, INIT_LICENSE_ERROR_PERMISSION_DENIED = -9, INIT_LICENSE_ERROR_CANCELED_KEY = -8,
            INIT_LICENSE_ERROR_NO_NETWORK_TRANSIENT = -7, INIT_LICENSE_ERROR_NO_NETWORK_PERMANENT = -6, INIT_LICENSE_ERROR_INVALID_KEY = -5,
            INIT_LICENSE_ERROR_MISSING_KEY = -4, INIT_NO_CAMERA_ACCESS = -3, INIT_DEVICE_NOT_SUPPORTED = -2, INIT_ERROR = -1, INIT_SUCCESS = 0
        }
    }

    public abstract class VuforiaAbstractBehaviour : MonoBehaviour
    {
        public enum WorldCenterMode { SPECIFIC_TARGET, FIRST_TARGET, CAMERA, DEVICE_TRACKING }

        [SerializeField] protected WorldCenterMode mWorldCenterMode = WorldCenterMode.FIRST_TARGET;
        [SerializeField] protected string mAppLicenseKey = "";
        Action started, initialized, trackablesUpdated;
        Action<bool> paused;
        Action<VuforiaUnity.InitError> initError;

        public bool HasStarted { get; private set; }
        public bool IsInitialized { get; private set; }
        public WorldCenterMode WorldCenterModeSetting { get { return mWorldCenterMode; } }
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
        public void UnregisterTrackablesUpdatedCallback(Action cb) { trackablesUpdated -= cb; }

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
        /// <summary>Each frame after the tracker's pass.</summary>
        void LateUpdate() { if (HasStarted && trackablesUpdated != null) trackablesUpdated(); }
        void OnApplicationPause(bool pause)
        {
            if (pause) CameraDevice.Instance.Stop(); else CameraDevice.Instance.Start();
            if (paused != null) paused(pause);
        }
    }

    public class VuforiaBehaviour : VuforiaAbstractBehaviour
    {
        public static VuforiaBehaviour Instance { get { return FindObjectOfType<VuforiaBehaviour>(); } }
    }
}
