/*
 * Watches the device orientation every frame and raises one of four serialized events when it
 * changes to portrait, upside-down portrait, landscape left or landscape right. Start records the
 * orientation the app starts in, so no event fires for it. Update compares the stored value with
 * the current one, stores the new value, then switches on it. Other orientations, such as face up,
 * face down or unknown, are stored but raise nothing.
 */
using ElnoTor.ComponentController;
using ElnoTor.Event;
using UnityEngine;

namespace ElnoTor.Extern
{
    public class SArOrientationControl : SArComponentController {
        [SerializeField]
        private SArEvent OnOrientationChangePortrait;
        [SerializeField]
        private SArEvent OnOrientationChangeLandscapeLeft;
        [SerializeField]
        private SArEvent OnOrientationChangeLandscapeRight;
        [SerializeField]
        private SArEvent OnOnOrientationPortraitUpsideDown;

        /// <summary>
        /// Last orientation seen. Because face-up and face-down are stored too, a phone that goes
        /// portrait, then flat, then portrait again fires the portrait event a second time.
        /// </summary>
        private DeviceOrientation d;

        private void Start()
        {
            d = Input.deviceOrientation;
        }
        public void Update()
        {
            if (d != Input.deviceOrientation)
            {
                d = Input.deviceOrientation;

                switch (d) {
                    case DeviceOrientation.LandscapeLeft:
                        if (OnOrientationChangeLandscapeLeft != null) {
                            // A missing event is skipped, but the log line after each if still
                            // runs.
                            OnOrientationChangeLandscapeLeft.Invoke(DefaultEventArg.Create(gameObject));
                        } Debug.Log("1...");

                        break;
                    case DeviceOrientation.LandscapeRight:
                        if (OnOrientationChangeLandscapeRight != null) {
                            OnOrientationChangeLandscapeRight.Invoke(DefaultEventArg.Create(gameObject));
                        }      Debug.Log("2...");
                        break;

                    case DeviceOrientation.Portrait:
                        if (OnOrientationChangePortrait != null) {
                            OnOrientationChangePortrait.Invoke(DefaultEventArg.Create(gameObject));
                        }      Debug.Log("3...");
                        break;
                    case DeviceOrientation.PortraitUpsideDown:
                        if (OnOnOrientationPortraitUpsideDown != null) {
                            OnOnOrientationPortraitUpsideDown.Invoke(DefaultEventArg.Create(gameObject));
                        }       Debug.Log("4...");
                        break;                          
                }
            }
        }
    }
}
