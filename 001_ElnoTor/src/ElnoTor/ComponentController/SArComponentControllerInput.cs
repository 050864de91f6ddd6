/*
 * Relays gestures from the shared SArStandInput singleton to this object's serialized events.
 * OnEnable attaches four handlers and OnDisable detaches the same four, so only enabled components
 * react. Each handler wraps the gesture data in an SArInputEventArg whose sender is this
 * GameObject, then invokes the matching event when it is assigned. Clicks are filtered per
 * component, while drag, pinch and swipe reach every enabled instance whatever object they
 * touched.
 */
using System;
using ElnoTor.Action;
using ElnoTor.Core;
using ElnoTor.Event;
using ElnoTor.SArInput;
using UnityEngine;

namespace ElnoTor.ComponentController
{
    public class SArComponentControllerInput : SArComponentController, System.IDisposable, IDisposableEx, ISArEventArg
    {
        [SerializeField]
        private SArEvent onClickEvent;
        [SerializeField]
        private SArEvent onRotationEvent;
        [SerializeField]
        private SArEvent onScaleEvent;
        [SerializeField]
        private SArEvent onDragEvent;

        [SerializeField]
        private SArEvent onClickSpace;

        public GameObject Sender { get; private set; }

        void IDisposableEx.ReSetDisposable()
        {

        }

        protected override void OnEnable()
        {
            base.OnEnable();
            // These subscriptions pair with the removals in OnDisable; without those removals the
            // singleton would keep calling the handlers of a disabled or destroyed component.
            SArSingletionUnity<SArStandInput>.Instance.OnClick += onClickObject;
            SArSingletionUnity<SArStandInput>.Instance.OnDrag += onDragObject;
            SArSingletionUnity<SArStandInput>.Instance.OnPinch += onPinch;
            SArSingletionUnity<SArStandInput>.Instance.OnSwipe += onRotation;
        }

        /// <summary>
        /// Swipes are published as rotation: the direction and both screen points go into the arg
        /// unchanged.
        /// </summary>
        private void onRotation(SArStandInput.SwipeDriection driection, Vector2 start, Vector2 end)
        {
            if (onRotationEvent != null)
            {
                onRotationEvent.Invoke(SArInputEventArg.CreateWithSwipe(this.gameObject, driection, start, end));
            }
            SArLog.Log("rotation event scale..");
        }

        private void onPinch(float distance)
        {
            if (onScaleEvent != null)
            {
                onScaleEvent.Invoke(SArInputEventArg.CreateWithPinch(this.gameObject, distance));
            }
            SArLog.Log("click event scale..");
        }

        private void onDragObject(GameObject go, Vector2 start, Vector2 end)
        {

            if (onDragEvent != null)
            {
                onDragEvent.Invoke(SArInputEventArg.CreateWithDrag(this.gameObject, go, start, end));
            }
            SArLog.Log("drag event scale..");
        }

        private void onClickObject(GameObject go, Vector2 position)
        {
            // Only the component that FindObjectBySelfOrParent returns for the hit transform fires
            // onClickEvent, so a hit on a child object reaches that one controller and not every
            // listener.
            if (go != null && SArGeneralTool.FindObjectBySelfOrParent<SArComponentControllerInput>(go.transform) == this)
            {
                if (onClickEvent != null)
                {
                    onClickEvent.Invoke(SArInputEventArg.CreateWithClick(this.gameObject, go, position));
                }
                SArLog.Log("click event touch..");
            }
            // A click that hit no object fires onClickSpace on every enabled instance, with a null
            // target in the arg.
            if (go == null)
            {
                if (onClickSpace != null)
                {
                    onClickSpace.Invoke(SArInputEventArg.CreateWithClick(this.gameObject, null, position));
                }
                SArLog.Log("click sapce");
            }

        }

        protected override void OnDisable()
        {
            base.OnDisable();
            SArSingletionUnity<SArStandInput>.Instance.OnClick -= onClickObject;
            SArSingletionUnity<SArStandInput>.Instance.OnDrag -= onDragObject;
            SArSingletionUnity<SArStandInput>.Instance.OnPinch -= onPinch;
            SArSingletionUnity<SArStandInput>.Instance.OnSwipe -= onRotation;
        }

        #region IDisposable Support

        public void Dispose()
        {

        }

        #endregion
    }
}
