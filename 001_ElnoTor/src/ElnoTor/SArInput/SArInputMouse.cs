/*
 * Mouse input device for the Windows editor, the Windows player and WebGL. Each enabled Update
 * lazily creates trackers for buttons 0, 1 and 2, runs the static UpdateFrame once, then updates
 * each button. UpdateFrame fills static state shared by all buttons: whether the pointer has left
 * a move radius around an anchor, and which object lies under the pointer. Each button then turns
 * press, hold and release into click, long press, drag and swipe calls on the SArStandInput it is
 * given.
 */
using ElnoTor;
using ElnoTor.Core;
using ElnoTor.SArInput;
using UnityEngine;
using UnityEngine.EventSystems;

namespace ElnoTor.SArInput {
    public class SArInputMouse : SArStandInput.IInputDevice
    {
        /// <summary>
        /// Created on the first enabled Update rather than in a constructor.
        /// </summary>
        private MouseButtonDevice[] buttons;
        private bool isEnable = true; 

        public bool IsSupportPlatform(RuntimePlatform platform)
        {
            switch (platform)
            {
                case RuntimePlatform.WindowsEditor:
                    return true;
                case RuntimePlatform.WindowsPlayer:
                    return true;
                case RuntimePlatform.WebGLPlayer:
                    return true;
                default:
                    return false;
            }
        }

        public void Update(SArStandInput input)
        {
            if (isEnable) {
                if (buttons == null) {
                    buttons = new MouseButtonDevice[]{new MouseButtonDevice(0), new MouseButtonDevice(1), new MouseButtonDevice(2)};

                }
                // Must run before the button updates so they read this frame's isMove and
                // clickObject.
                MouseButtonDevice.UpdateFrame();
                for(var i = 0; i < buttons.Length; i++) {
                    buttons[i].Update(input);
                }
            }
        }

        public bool Open () {
            isEnable = true;
            return isEnable;
        }

        public bool Close () {
            isEnable = false;
            // Always returns false, matching the new disabled state.
            return false;
        }

        class MouseButtonDevice {
            public const float LongPressTime = 1f; 
            public const float DragPressTime = 0.4f; 
            /// <summary>
            /// Compared against a squared distance, so 100 means a move of more than 10 pixels.
            /// </summary>
            public const float MoveRadius = 100f; 

            /// <summary>
            /// ture=鼠标按下了,false=鼠标没有按下
            /// </summary>
            bool isPressDown;
            /// <summary>
            /// 记录持续按住的时间
            /// </summary>
            float pressTime;
            /// <summary>
            /// true = 计算拖动
            /// </summary>
            bool isDrag;
            /// <summary>
            /// 计算长按
            /// </summary>
            bool isLongPress;
            /// <summary>
            /// 可拖动的obj
            /// </summary>
            GameObject dragObject;
            

            /// <summary>
            /// Shared by all three button trackers, unlike the per-button fields above.
            /// </summary>
            private static bool isMove = false;
            private static Vector2 upFramePosition = Vector2.zero;
            private static bool isCaculMouseMove = false;
            int lookMouseIndex=-1;
            private static GameObject clickObject = null;

            public bool isDownUi = false;


            public MouseButtonDevice(int index) {
                lookMouseIndex = index;
            }

            public static void UpdateFrame () {
                // While any key or button is held, movement is measured from the anchor and the
                // object under the pointer is raycast again. While nothing is held, the anchor
                // follows the cursor, so each press starts measuring from where it began.
                if (Input.anyKey) {
                    Vector2 pos = Input.mousePosition;
                    // Example: anchor (100, 100) and pointer (106, 108) give 36 + 64 = 100, which
                    // is not a move; (107, 108) gives 113, which is.
                    isMove = Vector2.SqrMagnitude(pos - upFramePosition) > MoveRadius;

                    clickObject = SArStandInput.FindObject(pos);


                }
                else {
                    upFramePosition = Input.mousePosition;
                }
            }

            public void Update(SArStandInput input){
                if(Input.GetMouseButtonUp(lookMouseIndex)) {
                    // A release that ends a drag or long press never produces a click.
                    if (isDrag || isLongPress) {
                        dragObject = null;
                        isDrag = false;
                        isLongPress = false;
						pressTime = 0f;

                    }else if(!isDownUi) {
                            
                        // A press that began over UI produces no click. isDownUi is cleared on
                        // every release.
                        input.OnClickEvent(clickObject, Input.mousePosition);
                        
                    }
                        isDownUi=false;
                        pressTime = 0f;


                } else if(Input.GetMouseButton(lookMouseIndex)) {
                    // While the pointer is over UI, the press is marked and all drag, swipe and
                    // hold handling is skipped for this frame.
                    if(EventSystem.current != null && EventSystem.current.IsPointerOverGameObject())
                    {
                        isDownUi=true;
                        return;
                    }


                    // When moving, an established drag reports from the anchor to the pointer. Any
                    // other move becomes a swipe in the direction of the larger axis. Because a
                    // drag is only armed by holding still first, a move that starts right away is
                    // always a swipe.
                    if (isMove) {
                        if (isDrag && dragObject != null) {
                            input.OnDragEvent(dragObject, upFramePosition, Input.mousePosition);
                        }
                        else {
                            input.OnSwipeEvent(SArStandInput.GetSwipeDriection(upFramePosition, Input.mousePosition), upFramePosition, Input.mousePosition);
                        }
                        // Moving the anchor makes each drag or swipe cover only the motion since
                        // the previous event, and restarts the hold timer.
                        upFramePosition = Input.mousePosition;
                        pressTime = 0f;
                    }
                    else {
                        // The hold timer only runs while an object is under the pointer. After 0.4
                        // seconds a drag is armed, and after 1 second a long press fires once for
                        // that press.
                        pressTime += Time.deltaTime;
                        if (clickObject != null) {
                            if (pressTime > DragPressTime) {
                                isDrag = true;
                                dragObject = clickObject;
                            }
                            if (pressTime > 1f && !isLongPress) {
                                isLongPress = true;
                                input.OnLongPressEvent(clickObject, Input.mousePosition);
                            }
						}
						else {
							pressTime = 0f;
						}
                    }
                }

            }
        }

    }
}
