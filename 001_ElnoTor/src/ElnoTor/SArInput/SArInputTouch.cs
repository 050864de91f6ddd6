using ElnoTor;
using ElnoTor.Core;
using ElnoTor.SArInput;
using UnityEngine;
using UnityEngine.EventSystems;

namespace ElnoTor.SArInput {
    /// <summary>
    /// Touch input device for iPhone and Android. On each enabled frame with touches, it first
    /// tests whether the first touch is over UI. It then treats two or more touches as a pinch and
    /// a single touch as a small state machine for click, long press, drag and swipe. tmpPosition
    /// keeps the reference positions between frames, and the gesture flags persist until the single
    /// touch ends.
    /// </summary>
    public class SArInputTouch : SArStandInput.IInputDevice {
        public const float LongPressTime = 1f; 
        public const float DragPressTime = 0.3f;
        /// <summary>
        /// A pinch is reported only after more than this many consecutive pinch moves in one
        /// direction.
        /// </summary>
        public const int PinchInverse = 3;
        private bool isPinch;
        private bool isDrag;
        private bool isLongPress;
        private bool isMove;
        /// <summary>
        /// The object hit when the single touch began. A drag or long press needs it.
        /// </summary>
        private GameObject clickObject;
        private float downTime = -1f;
        private Vector2[] tmpPosition = new Vector2[2];
        private float upDistance;
        private int pinchCount;
        private bool isEnable = true;
        private bool clickUi = false;
        private static readonly float longPressTime = 1f;
        private static readonly float dragPressTime = 0.2f;
        private static readonly float widthMoveSpace = Screen.width / 20f;
        private static readonly float heightMoveSpace = Screen.height / 30f;

        public bool IsSupportPlatform(RuntimePlatform platform)
        {
            switch (platform)
            {
                case RuntimePlatform.IPhonePlayer:
                    return true;
                case RuntimePlatform.Android:
                    return true;
                default:
                    return false;
            }
        }

        private bool isMoved(Vector2 src, Vector2 dst)
        {
            // Either axis passing its limit counts, e.g. on a 1080 by 1920 screen more than 54
            // pixels across or 64 down.
            return Mathf.Abs(dst.x - src.x) > widthMoveSpace || Mathf.Abs(dst.y - src.y) > heightMoveSpace;
        }

        public void Update(SArStandInput input)
        {
            if (isEnable) {
                if (Input.touchCount == 0) return;

                if(Input.touchCount > 0){
                    if (EventSystem.current != null) {
                        EventSystem sys = EventSystem.current;
                        Touch t = Input.GetTouch(0);
                        // Only the first touch is checked; a touch over UI sets clickUi and skips
                        // the rest of the frame, and clears it again when it ends there.
                        if (sys.IsPointerOverGameObject(t.fingerId)) {
                            clickUi = t.phase != TouchPhase.Ended && t.phase != TouchPhase.Canceled;
                            return;
                        }
                    }

                    // The first frame with two touches only records both positions. Later frames
                    // in which either finger moved compare the finger spacing with that baseline.
                    if(Input.touchCount >= 2){
                        if(!isPinch){
                            isPinch = true;
                            tmpPosition[0] = Input.touches[0].position;
                            tmpPosition[1] = Input.touches[1].position;
                        }else{
                            if(Input.touches[0].phase == TouchPhase.Moved || Input.touches[1].phase == TouchPhase.Moved){
                                if (!clickUi) {
                                    // distance is the old spacing minus the new spacing, so
                                    // -distance is positive when the fingers spread. For example,
                                    // 200 to 220 gives -distance = 20.
                                    float distance = Vector2.Distance(tmpPosition[0], tmpPosition[1]) - Vector2.Distance(Input.touches[0].position, Input.touches[1].position);
                                    // A negative product means the pinch reversed direction, which
                                    // restarts the count at 0. A change of zero, or the first
                                    // frame when upDistance is 0, still counts up. Starting from
                                    // 0, the fourth consecutive move reaches 4 and fires.
                                    pinchCount = upDistance * -distance < 0 ? 0 : ++pinchCount;
                                    // Before the increment can overflow, the count is set back to
                                    // 4, which is still above PinchInverse, so events keep firing.
                                    pinchCount = pinchCount == int.MaxValue ? 4 : pinchCount;
                                    upDistance = -distance;
                                    if (pinchCount > PinchInverse) {
                                        input.OnPinchEvent(-distance);
                                    }
                                }

                                // The baseline is updated even while clickUi blocks the event, so
                                // a later pinch measures only new movement.
                                tmpPosition[0] = Input.touches[0].position;
                                tmpPosition[1] = Input.touches[1].position;
                            }
                        }
                    }else if(Input.touchCount == 1){
                        // Dropping to one finger ends the pinch, so the next two-finger frame
                        // records a new baseline.
                        if(isPinch) isPinch = false;

                        if(Input.touches[0].phase == TouchPhase.Began){
                            tmpPosition[0] = Input.touches[0].position;
                            if (!clickUi) {
                                // Objects under a touch that began on UI are not looked up, so no
                                // drag or long press can follow.
                                clickObject = SArStandInput.FindObject(Input.touches[0].position);
                            }
                        }else if(Input.touches[0].phase == TouchPhase.Stationary){
                            // Time only accumulates on stationary frames. After more than 0.3
                            // seconds on an object a drag is armed, and after more than 1 second a
                            // long press fires once.
                            downTime += Time.deltaTime;
                            if (downTime > DragPressTime && clickObject != null){
                                isDrag = true;
                            }

                            if(downTime > LongPressTime && clickObject != null && !isLongPress){
                                isLongPress = true;
                                if (!clickUi) {
                                    input.OnLongPressEvent(clickObject, Input.touches[0].position);
                                }
                            }

                            tmpPosition[0] = Input.touches[0].position;
                        }else if(Input.touches[0].phase == TouchPhase.Moved){
                            if(isDrag){
                                if (!clickUi) {
                                    // Reports the movement since the previous drag frame, for the
                                    // object found when the touch began.
                                    input.OnDragEvent( clickObject, tmpPosition[0], Input.touches[0].position);
                                }
                                tmpPosition[0] = Input.touches[0].position;
                            }else{
                                // Smaller moves before the first one past the threshold are jitter:
                                // they send no swipe and keep the base where the finger was still.
                                if(!isMove && isMoved(Input.touches[0].position, tmpPosition[0])){
                                    isMove = true;
                                }
                                if (isMove && !clickUi) {
                                    input.OnSwipeEvent(SArStandInput.GetSwipeDriection(tmpPosition[0], Input.touches[0].position), tmpPosition[0], Input.touches[0].position);
                                }

                                if (isMove) tmpPosition[0] = Input.touches[0].position;
                            }
							
						}else if(Input.touches[0].phase == TouchPhase.Ended){
                            // A tap counts only when no drag, swipe or long press happened and the
                            // finger ended within the move limits of its last reference position.
                            // The object is raycast again at the end point, so it may differ from
                            // the one found at Began, or be null.
                            if(!isDrag && !isMove && !isLongPress && !clickUi && !isMoved(Input.touches[0].position, tmpPosition[0])){
								clickObject = SArStandInput.FindObject(Input.touches[0].position);
                                input.OnClickEvent(clickObject, Input.touches[0].position);
                            }

                            // Clears all single-touch state so the next touch starts fresh.
                            clickUi = false;
                            isDrag= false;
                            isLongPress = false;
                            isMove = false;
							clickObject = null;
							downTime = 0f; 
						}
                    }
                }
            }
        }

        public bool Open () {
            isEnable = true;
            return isEnable;
        }

        public bool Close () {
            isEnable = false;

            return isEnable;
        }
    }
}
