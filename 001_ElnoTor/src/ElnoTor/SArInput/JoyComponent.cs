/*
 * Joystick drag handler that forwards each drag's pointer delta to the SArStandInput singleton as
 * a joystick-move event. The enable flag is set on begin and during drags and cleared on end. The
 * explicit Sender builds its value from the player field.
 */
using ElnoTor.ComponentController;
using ElnoTor.Core;
using ElnoTor.Event;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace ElnoTor.SArInput
{
    public class JoyComponent : SArComponentController, IDragHandler, IBeginDragHandler, IEndDragHandler, ISArEventArg
    {
        private Vector2 delta;
        private GameObject player;

        bool enable = false;
        private Coroutine joyCoroutine;

        GameObject ISArEventArg.Sender
        {
            get{
                // Whatever the player field holds decides the sender seen by handlers.
                return DefaultEventArg.Create(player).Sender;
            }
        }

        void System.IDisposable.Dispose()
        {
        }
        protected override void OnEnable()
        {
            base.OnEnable();
        }

        protected override void OnDisable()
        {
            base.OnDisable();
        }

        public void OnDrag(PointerEventData eventData)
        {
            if (!enable) enable = true;
            // The event reports the pointer movement since the previous drag event, in screen
            // pixels.
            SArStandInput.Instance.OnJoyMoveEvent(eventData.delta);
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            if (enable) enable = false;
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            if (!enable) enable = true;
        }
    }
}
