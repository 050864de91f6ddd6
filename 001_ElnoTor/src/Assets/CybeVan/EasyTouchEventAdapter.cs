/*
 * Routes EasyTouch gestures, EasyJoystick and EasyButton input, mouse clicks and the gyroscope to
 * the ARStandInput callback properties, and registers itself with the ARStandInput singleton in
 * Start. JoystickState selects the mode: when false, clicks, drags, swipes and pinches are
 * forwarded and joystick events are dropped; when true, only joystick moves and button presses
 * pass through. The drag and swipe handlers keep the last reported position, so each callback gets
 * one consecutive segment rather than the whole stroke. Subscriptions are added in OnEnable and
 * removed in OnDisable.
 */
using CybeVan.Core.Input;
using CybeVan.Core.Tool;
using UnityEngine;

namespace Assets.CybeVan {
    public class EasyTouchEventAdapter : MonoBehaviour, IARStandAdapter {

        [SerializeField]
        private EasyTouch touch;        
        [SerializeField]
        private EasyJoystick joy;
        [SerializeField]
        private EasyButton[] btns;

        private bool isDrag;
        private bool isPinch;
        /// <summary>
        /// Previous drag point: each OnDrag reports the segment from here to the new point and then
        /// moves this point forward.
        /// </summary>
        private Vector2 dragStartPos;
        /// <summary>
        /// Plays the same role for swipes and is seeded from the start position of a single-finger
        /// touch.
        /// </summary>
        private Vector2 swipePosition;
        private float pinchDistance;
        private GameObject dragObj;

        public void Start() {
            Singletion<ARStandInput>.Instance.Set (this);
            CloseJoystick ();
            // The adapter starts in touch mode with the joystick hidden.
            JoystickState = false;
            CybeVanLogger.Log("reg click...");
        }

        public void OnEnable() {            
            // These events are static, so each += here needs the matching -= in OnDisable, or a
            // disabled or destroyed adapter would keep receiving them.
            EasyTouch.On_TouchStart += OnTouchStart;
            EasyTouch.On_Swipe += OnSwipeEvent;
            EasyTouch.On_PinchIn += OnPinchIn;
            EasyTouch.On_PinchOut += OnPinchOut;
            EasyTouch.On_DragStart += onDragStart;
            EasyTouch.On_Drag += OnDrag;
            EasyJoystick.On_JoystickMove += OnJoyStickMove;
            EasyButton.On_ButtonPress += OnJoyBtnClick;
        }

        private void onDragStart(Gesture gesture) {
            if(null != gesture.pickObject) {
                dragStartPos = gesture.position;
            }
        }

        private void OnTouchStart(Gesture gesture) {
            // Two fingers arm pinch handling and block swipes, while one finger disarms it and
            // sets the swipe origin; any other count leaves both unchanged.
            if(gesture.touchCount == 2) {
                isPinch = true;
            }else if(gesture.touchCount == 1) {
                isPinch = false;
                swipePosition = gesture.startPosition;
            }
        }

        public void OnDisable() {

            // Hides the joystick before unsubscribing; JoystickState keeps its current value.
            CloseJoystick ();

            EasyTouch.On_TouchStart -= OnTouchStart;
            EasyTouch.On_Swipe -= OnSwipeEvent;
            EasyTouch.On_PinchIn -= OnPinchIn;
            EasyTouch.On_PinchOut -= OnPinchOut;
            EasyTouch.On_DragStart -= onDragStart;
            EasyTouch.On_Drag -= OnDrag;
            EasyJoystick.On_JoystickMove -= OnJoyStickMove;
            EasyButton.On_ButtonPress -= OnJoyBtnClick;
            CybeVanLogger.Log("on disable reg adapter....");
        }

        public void Update() {
            #region click
            // A left press outside joystick mode is ignored over UI; otherwise it becomes an
            // object click when CybeVanTool.GetGameObject finds an object under the pointer, or a
            // plain screen click when it finds none.
            if (Input.GetMouseButtonDown(0)&& (!JoystickState)) {

                if(CybeVanTool.IsClickUi()) {
                    // Returning here also skips the gyroscope callback for this frame.
                    return;
                }
                GameObject clickObj = CybeVanTool.GetGameObject (Input.mousePosition);
                if (null != clickObj) {
                    if (null != OnClickObject)
                        OnClickObject (clickObj, Input.mousePosition);
                } else {
                    if (null != OnClick)
                        OnClick (Input.mousePosition);
                }
            }
            #endregion

            #region gyroscope

            // Sends the gyroscope attitude every frame while a handler is set, in either mode.
            if(null != OnGyroscopeChanged) {
                OnGyroscopeChanged (Input.gyro.attitude);
            }

            #endregion
        }

        #region joystick
        private void OnJoyBtnClick(string buttonName) {
            // Button presses and joystick moves are forwarded only in joystick mode.
            if (null != OnJoyButtonClick)
                if (JoystickState) {
                    OnJoyButtonClick (buttonName);
                }
        }

        private void OnJoyStickMove(MovingJoystick move) {
            if (null != OnJoyMove)
                if (JoystickState) {
                    OnJoyMove (move.joystickAxis);
                }
        }
        #endregion

        #region dragEvent
        private void OnDrag(Gesture gesture) {
            if(null != gesture.pickObject) {
                // The drag point advances only in touch mode.
                if(!JoystickState) {
                    if (null != OnDragObject)
                        OnDragObject(gesture.pickObject, dragStartPos,gesture.position);
                    dragStartPos = gesture.position;
                }
            }
        }

        #region pinchEvent
        /// <summary>
        /// Pinch out passes deltaPinch unchanged and pinch in negates it, so a delta of 12 arrives
        /// as +12 when the fingers spread and -12 when they close.
        /// </summary>
        private void OnPinchOut(Gesture gesture) {
            if (isPinch && null != OnPinch) {
                if (!JoystickState) {
                    OnPinch (gesture.deltaPinch);
                }
            }
        }

        private void OnPinchIn(Gesture gesture) {
            if(isPinch && null != OnPinch) {
                if (!JoystickState) {
                    OnPinch (-gesture.deltaPinch);
                }
            }
        }
        #endregion

        #endregion

        #region swipeEvent
        private void OnSwipeEvent(Gesture gesture) {
            // Swipes are dropped while a two-finger touch has armed pinching.
            if(!isPinch && (!JoystickState) && null != OnSwipe){
                OnSwipe(swipePosition, gesture.position);
                swipePosition = gesture.position;
            }
        }
        #endregion

        #region regInterface
        /// <summary>
        /// Consumer callbacks, each invoked by the handlers above only when it is non-null.
        /// </summary>
        public ARStandInput.ClickEvent OnClick { get; set; }

        public ARStandInput.ClickObjectEvent OnClickObject { get; set; }

        public ARStandInput.DoubleClickEvent OnDoubleClick { get; set; }

        public ARStandInput.DoubleClickObjectEvent OnDoubleClickObject { get; set; }

        public ARStandInput.DragObjectEvent OnDragObject { get; set; }

        public ARStandInput.SwipeEvent OnSwipe { get; set; }

        public ARStandInput.PinchEvent OnPinch { get; set; }

        public ARStandInput.JoyMoveEvent OnJoyMove { get; set; }

        public ARStandInput.JoyButtonDownEvent OnJoyButtonDown { get; set; }

        public ARStandInput.JoyButtonClickEvent OnJoyButtonClick { get; set; }

        public ARStandInput.JoyButtonUpEvent OnJoyButtonUp { get; set; }

        public ARStandInput.GyroscopeEvent OnGyroscopeChanged { get; set; }

        #endregion

        public bool RegAdapter { get;  set; }

        /// <summary>
        /// True means joystick mode and false means touch mode; CloseTouch and OpenTouch set it
        /// independently of whether the joystick is visible.
        /// </summary>
        public bool JoystickState { get; set; }

        /// <summary>
        /// Only shows the joystick and the buttons; use CloseTouch to change the input mode. Each
        /// element of btns must be non-null.
        /// </summary>
        public void OpenJoystick() {
            if (null != joy)
                joy.gameObject.SetActive (true);
            if (null != btns && btns.Length > 0) {
                for (int i = 0; i < btns.Length; i++) {
                    btns [i].gameObject.SetActive (true);
                }
            }
        }

        public void CloseJoystick() {
            if (null != joy)
                joy.gameObject.SetActive (false);
            if (null != btns && btns.Length > 0) {
                for (int i = 0; i < btns.Length; i++) {
                    btns [i].gameObject.SetActive (false);
                }
            }
        }

        public void OpenTouch() {
            JoystickState = false;
        }

        /// <summary>
        /// Switches to joystick mode, which suppresses forwarding of touches and clicks.
        /// </summary>
        public void CloseTouch() {
            JoystickState = true;
        }

    }
}
