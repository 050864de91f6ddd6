/*
 * Joystick behaviour on a UI element, acting as its own event argument. Each drag forwards the
 * pointer delta to the SArStandInput singleton and then invokes onJoyMove. Begin and end drags
 * invoke their events. Independently of dragging, Update reads the stick image's local position as
 * a direction and, once 1.5 seconds have passed, moves and turns the player toward it. Handlers
 * receive this object, and its Sender resolves to the player GameObject.
 */
using System;
using ElnoTor.ComponentController;
using ElnoTor.Core;
using ElnoTor.Event;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace ElnoTor.SArInput
{
    public class InputComponent : SArComponentController, IDragHandler, IBeginDragHandler, IEndDragHandler, ISArEventArg
    {
        /// <summary>
        /// Handlers of onJoyStart, onJoyMove and onJoyEnd see the player as sender, not this
        /// component's GameObject.
        /// </summary>
        GameObject ISArEventArg.Sender { get { return DefaultEventArg.Create(player).Sender; } }
        void IDisposable.Dispose()
        {
        }

        void IDisposableEx.ReSetDisposable()
        {
        }

        private SArInputJoy joy;
        public void Init(SArInputJoy joy)
        {
            this.joy = joy;       
        }
        public GameObject player;
        [SerializeField]
        private float moveSpeed = 500f;
        [SerializeField]
        private float rotateSpeed = 0.1f;
        [SerializeField]
        private Image joyStick;
        private Vector2 delta;

        [SerializeField]
        private SArEvent onJoyStart;
        [SerializeField]
        private SArEvent onJoyMove;
        [SerializeField]
        private SArEvent onJoyEnd;

        /// <summary>
        /// Accumulated time since the first Update, in seconds. The player is not moved until it
        /// passes 1.5.
        /// </summary>
        private float mTime;
        private bool enable;



        public void Update()
        {
            Debug.Log("let it move");
            if (mTime > 1.5f)
            {
                // The stick's offset from its parent centre is used as the direction. For example,
                // (30, 40) has a squared length of 2500, which is more than 1, and gives a look
                // direction of (0.6, 0, 0.8).
                delta = joyStick.rectTransform.localPosition;
                if (player != null && delta.SqrMagnitude() > 1)
                {
                    // Movement always follows the player's current forward, not the stick. The
                    // rotation below turns that forward toward the stick over several frames.
                    player.transform.Translate(player.transform.forward * moveSpeed * Time.deltaTime, Space.World);
                    Quaternion q;
                    q = new Quaternion();
                    q.SetLookRotation(new Vector3(delta.x, 0, delta.y).normalized, player.transform.up);
                    // A fixed factor of 0.1 per frame closes part of the remaining turn each
                    // frame, so turning speed depends on the frame rate.
                    player.transform.rotation = Quaternion.Lerp(player.transform.rotation, q, rotateSpeed);
                }
            }
            
            mTime += Time.deltaTime;
        }
        public void OnDrag(PointerEventData eventData)
        {
            enable = true;

            SArStandInput.Instance.OnJoyMoveEvent(eventData.delta);
            if (onJoyMove != null)
            {
                onJoyMove.Invoke(this);
            }
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            if (onJoyStart != null)
            {
                onJoyStart.Invoke(this);
                SArLog.Log("JOY begin");
            }
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            if (onJoyEnd != null)
            {
                onJoyEnd.Invoke(this);
                SArLog.Log("JOY END");
                // The reset happens only when onJoyEnd is set. Update overwrites delta from the
                // stick position on the next frame anyway.
                delta = new Vector2(0, 0);
            }
        }
    }
}
