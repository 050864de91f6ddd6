/*
 * Keeps the camera in continuous autofocus. Bind hooks Vuforia's started and pause callbacks to
 * restore continuous focus, and UnBind removes them and clears the extended-tracking flag.
 * TriggerAutoFocus runs a one-shot focus, then returns to continuous mode after a second. Helper
 * methods switch camera direction by stopping the object tracker and restarting the camera, then
 * restarting the tracker only if it had been running.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using Vuforia;

public class UDTUIEventHandler : ISampleAppUIEventHandler {

    /// <summary>
    /// Read by other code through ExtendedTrackingIsEnabled, and reset to false by UnBind.
    /// </summary>
    private static bool sExtendedTrackingIsEnabled;

    public UDTUIEventHandler()
    {

    }

    public static bool ExtendedTrackingIsEnabled
    {
        get { return sExtendedTrackingIsEnabled; }
    }

    public override void Bind()
    {
        // Nothing is registered when no VuforiaAbstractBehaviour is loaded. The UnityEngine.Object
        // truth test also treats a destroyed object as absent.
        VuforiaAbstractBehaviour vuforia = (VuforiaAbstractBehaviour)FindObjectOfType(typeof(VuforiaAbstractBehaviour));
        if (vuforia)
        {
            vuforia.RegisterVuforiaStartedCallback(EnableContinuousAutoFocus);
            vuforia.RegisterOnPauseCallback(OnPause);
        }
    }
    
    public override void UnBind()
    {
        VuforiaAbstractBehaviour vuforia = (VuforiaAbstractBehaviour)FindObjectOfType(typeof(VuforiaAbstractBehaviour));

        if (vuforia)
        {
            // The method groups create delegates equal to those registered in Bind, so the same
            // callbacks are removed.
            vuforia.UnregisterVuforiaStartedCallback(EnableContinuousAutoFocus);
            vuforia.UnregisterOnPauseCallback(OnPause);
        }
        
        sExtendedTrackingIsEnabled = false;
    }

    public override void TriggerAutoFocus()
    {
        // The coroutine runs on this behaviour, so the switch back to continuous focus needs the
        // object to stay active through the one-second wait.
        StartCoroutine(TriggerAutoFocusAndEnableContinuousFocusIfSet());
    }


    IEnumerator TriggerAutoFocusAndEnableContinuousFocusIfSet()
    {
        // Trigger autofocus
        CameraDevice.Instance.SetFocusMode(CameraDevice.FocusMode.FOCUS_MODE_TRIGGERAUTO);
        
        // Wait for 1 second and re-enable continuous focus
        yield return new WaitForSeconds(1.0f);
        CameraDevice.Instance.SetFocusMode(CameraDevice.FocusMode.FOCUS_MODE_CONTINUOUSAUTO);
    }

    /// <summary>
    /// Called by Vuforia when app pauses and returns
    /// </summary>
    /// <param name="pause"></param>
    private void OnPause(bool pause)
    {
        if (!pause)
        {
            // Vuforia was just resumed ==> we need to re-enable continuous focus
            CameraDevice.Instance.SetFocusMode(CameraDevice.FocusMode.FOCUS_MODE_CONTINUOUSAUTO);
        }
    }


    
    /// <summary>
    /// If Vuforia was just started ==> enable autofocus
    /// </summary>
    private void EnableContinuousAutoFocus()
    {
        CameraDevice.Instance.SetFocusMode(CameraDevice.FocusMode.FOCUS_MODE_CONTINUOUSAUTO);
    }

    /// <summary>
    /// Returns whether it stopped a running tracker. The caller then restarts only what it stopped
    /// and leaves an idle tracker idle.
    /// </summary>
    private bool stopRunningObjectTracker()
    {
        bool wasActive = false;
        // Get the object tracker:
        ObjectTracker objectTracker = TrackerManager.Instance.GetTracker<ObjectTracker>();
        if (objectTracker != null && objectTracker.IsActive)
        {
            // Stop tracker
            objectTracker.Stop();
            wasActive = true;
        }
        return wasActive;
    }
    
    private bool restartRunningObjectTracker()
    {
        bool started = false;
        // Get the object tracker:
        ObjectTracker objectTracker = TrackerManager.Instance.GetTracker<ObjectTracker>();
        // Returns false if there is no tracker, if it is already active, or if Start fails.
        if (objectTracker != null && !objectTracker.IsActive)
        {
            // Start tracker
            started = objectTracker.Start();
        }
        return started;
    }
    
    /// <summary>
    /// Always reinitialises with the back camera. The tracker is stopped first and restarted only
    /// if it was running.
    /// </summary>
    private void ResetCameraFacingToBack()
    {
        // Stop running tracker
        bool wasActive = stopRunningObjectTracker();

        // Stop Camera
        CameraDevice.Instance.Stop();
        CameraDevice.Instance.Init(CameraDevice.CameraDirection.CAMERA_BACK);
        CameraDevice.Instance.Start();

        // Restart Tracker
        if (wasActive)
        {
            restartRunningObjectTracker();
        }
    }

    /// <summary>
    /// The result reflects only whether Init accepted the new direction. The camera is started and
    /// the tracker restored either way.
    /// </summary>
    private bool ChangeCameraDirection(CameraDevice.CameraDirection direction)
    {
        bool result = false;
        // Stop running tracker
        bool wasActive = stopRunningObjectTracker();

        // Stop Camera
        CameraDevice.Instance.Stop();
        CameraDevice.Instance.Deinit();
        // Start Camera with new direction

        if (CameraDevice.Instance.Init(direction))
        {
            result = true;
        }
        CameraDevice.Instance.Start();
        // Restart Tracker
        if (wasActive)
        {
            restartRunningObjectTracker();
        }
        return result;
    }
}
