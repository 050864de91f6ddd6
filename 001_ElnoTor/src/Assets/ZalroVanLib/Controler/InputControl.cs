/*
 * Turns FingerGestures callbacks and mouse presses into this component's own events for clicks on
 * objects or empty space, one-finger moves, drags after a long press, pinches and swipes. regEvent
 * and unregEvent handle subscription, and a flag keeps them from subscribing or unsubscribing
 * twice. That lets OnEnable, Start and Found all call regEvent, while OnDisable and Lost undo it.
 * Update raises clicks only while subscribed, so Lost also stops clicks. Each finger down sets the
 * mode for the gesture: it clears drag mode and sets pinch mode from the touch count, and a long
 * press later switches to drag.
 */
using Assets.ZalroVanLib.Interface;
using Assets.PriveDorLib.Tool;
using System;
using UnityEngine;

namespace Assets.ZalroVanLib.Controler
{
    public class InputControl : MonoBehaviour, IFoundLost
    {
        public event Action<Vector2> OnClick;//单击

        public event Action<Vector2> OnDoubleClick;

        public event Action<GameObject> OnClickObject;

        public event Action<GameObject> OnDoubleClickObject;

        public event Action<GameObject, Vector2, Vector2> OnDrag;

        public event Action<Vector2, Vector2> OnMove;

        public event Action<float> OnPinch;

        public event Action<Direction, Vector2, float> OnSwipe;//滑动

        /// <summary>
        /// Bit flags: Horizontal 3 is Right | Left, Vertical 12 is Up | Down, and All 15 is all
        /// four.
        /// </summary>
        public enum Direction
        {
            Right = 1, 
            Left = 2, 
            Up = 4, 
            Down = 8, 
            None = 0, 
            All = 15, 
            Vertical = 12, 
            Horizontal = 3
        }

        /// <summary>
        /// Set by a long press and cleared on each finger down; it decides between OnDrag and
        /// OnMove.
        /// </summary>
        private bool isDrag;//是否长按

        /// <summary>
        /// True when two touches were present at the last finger down; it suppresses move and drag
        /// events.
        /// </summary>
        private bool isPinch;

        /// <summary>
        /// Last seen finger position. It updates on every move, so each event carries a single
        /// step.
        /// </summary>
        private Vector2 dragStartPos;//拖动开始位置

        private float pinchDistance;

        /// <summary>
        /// Object under the finger when a move starts in drag mode; it is the target passed to
        /// OnDrag.
        /// </summary>
        private GameObject dragObj;

        public void OnEnable()
        {
            regEvent();
        }

        /// <summary>
        /// Keeps a second regEvent call, such as Start after OnEnable, from adding duplicate
        /// handlers.
        /// </summary>
        bool isRegEvent;
        private void regEvent()
        {
            if (!isRegEvent)
            {
                FingerGestures.OnFingerDown += OnFingerDown;
                FingerGestures.OnFingerUp += OnFingerUp;

                FingerGestures.OnFingerDragBegin += OnFingerDragBegin;
                FingerGestures.OnFingerDragMove += OnFingerDragMove;
                FingerGestures.OnFingerDragEnd += OnFingerDragEnd;

                FingerGestures.OnFingerSwipe += OnFingerSwipe;
                FingerGestures.OnFingerTap += OnFingerTap;
                FingerGestures.OnFingerLongPress += OnFingerLongPress;

                FingerGestures.OnFingerMoveBegin += OnFingerMoveBegin;
                FingerGestures.OnFingerMove += OnFingerMove;
                FingerGestures.OnFingerMoveEnd += OnFingerMoveEnd;

                FingerGestures.OnPinchBegin += OnPinchBegin;
                FingerGestures.OnPinchMove += OnPinchMove;
                FingerGestures.OnPinchEnd += OnPinchEnd;
                isRegEvent = true;
            }
            UnityEngine.Debug.Log("ZZZZZZZZZZZ reg event");
        }

        /// <summary>
        /// On a left press that is not over UI, raises OnClickObject with the object under the
        /// pointer, or OnClick with the screen position if no object is found.
        /// </summary>
        public void Update()
        {
            if (isRegEvent)
            {
                if (Input.GetMouseButtonDown(0))
                {
                    if (DraleLin.IsClickUi())
                    {
                        return;
                    }
                    GameObject go = DraleLin.GetGameObject(Input.mousePosition);
                    if (go != null)
                    {
                        if (OnClickObject != null)
                        {
                            OnClickObject(go);
                        }
                    }else if(OnClick != null)
                    {
                        OnClick((Vector2)Input.mousePosition);
                    }
                }
            }
        }
        
        private void unregEvent()
        {
            if (isRegEvent)
            {
                FingerGestures.OnFingerDown -= OnFingerDown;
                FingerGestures.OnFingerUp -= OnFingerUp;

                FingerGestures.OnFingerDragBegin -= OnFingerDragBegin;
                FingerGestures.OnFingerDragMove -= OnFingerDragMove;
                FingerGestures.OnFingerDragEnd -= OnFingerDragEnd;

                FingerGestures.OnFingerSwipe -= OnFingerSwipe;
                FingerGestures.OnFingerTap -= OnFingerTap;
                FingerGestures.OnFingerLongPress -= OnFingerLongPress;

                FingerGestures.OnFingerMoveBegin -= OnFingerMoveBegin;
                FingerGestures.OnFingerMove -= OnFingerMove;
                FingerGestures.OnFingerMoveEnd -= OnFingerMoveEnd;
                
                FingerGestures.OnPinchBegin -= OnPinchBegin;
                FingerGestures.OnPinchMove -= OnPinchMove;
                FingerGestures.OnPinchEnd -= OnPinchEnd;
                isRegEvent = false;
            }
            UnityEngine.Debug.Log("ZZZZZZZZZZZ unreg event");
        }

        public void Start()
        {
            regEvent();
        }

        public void OnDisable()
        {
            unregEvent();
            UnityEngine.Debug.Log("ZZZZZZZZZZZ unreg event");
        }

        private void OnPinchEnd(Vector2 fingerPos1, Vector2 fingerPos2)
        {
        }

        /// <summary>
        /// Reports the change in finger spread since the previous step. For example, 100 at begin
        /// then 120 gives +20, and a following 110 gives -10.
        /// </summary>
        private void OnPinchMove(Vector2 fingerPos1, Vector2 fingerPos2, float delta)
        {
            if (isPinch)
            {
                float batch = Vector2.Distance(fingerPos2, fingerPos1);
                if(OnPinch != null)
                {
                    OnPinch(batch - pinchDistance);
                }
                pinchDistance = batch;
            }
        }

        /// <summary>
        /// The baseline is set only when finger down has already marked a pinch.
        /// </summary>
        private void OnPinchBegin(Vector2 fingerPos1, Vector2 fingerPos2)
        {
            if (isPinch)
            {
                pinchDistance = Vector2.Distance(fingerPos1, fingerPos2);
            }
        }

        private void OnFingerMoveEnd(int fingerIndex, Vector2 fingerPos)
        {
        }

        /// <summary>
        /// Both events receive the previous and current positions. dragStartPos still updates
        /// during a pinch, so the next move starts from the current point.
        /// </summary>
        private void OnFingerMove(int fingerIndex, Vector2 fingerPos)
        {
            if (!isPinch)
            {
                if (!isDrag)
                {
                    if (OnMove != null)
                    {
                        OnMove(dragStartPos, fingerPos);
                    }
                }
                else
                {
                    if (dragObj != null)
                    {
                        if(OnDrag != null)
                        {
                            OnDrag(dragObj, dragStartPos, fingerPos);
                        }
                    }
                }
            }
            dragStartPos = fingerPos;
        }

        /// <summary>
        /// In drag mode, the object under the finger is captured once here and reused for the whole
        /// move.
        /// </summary>
        private void OnFingerMoveBegin(int fingerIndex, Vector2 fingerPos)
        {
            if (isDrag)
            {
                dragObj = DraleLin.GetGameObject(fingerPos);
            }
            dragStartPos = fingerPos;
        }

        /// <summary>
        /// Touch counts other than one or two, such as zero, leave isPinch as it was.
        /// </summary>
        private void OnFingerDown(int fingerIndex, Vector2 fingerPos)
        {
            isDrag = false;

            if (Input.touches.Length == 2)
            {
                isPinch = true;
            }else if (Input.touches.Length == 1)
            {
                isPinch = false;
            }
        }

        private void OnFingerUp(int fingerIndex, Vector2 fingerPos, float timeHeldDown)
        {
        }

        private void OnFingerDragBegin(int fingerIndex, Vector2 fingerPos, Vector2 startPos)
        {
        }

        private void OnFingerDragEnd(int fingerIndex, Vector2 fingerPos)
        {
        }

        private void OnFingerDragMove(int fingerIndex, Vector2 fingerPos, Vector2 delta)
        {
        }

        private void OnFingerSwipe(int fingerIndex, Vector2 startPos, FingerGestures.SwipeDirection direction, float velocity)
        {
            if (OnSwipe != null)
            {
                // The cast keeps the numeric value, so it depends on FingerGestures.SwipeDirection
                // using the same numbers as Direction.
                OnSwipe((Direction)direction,startPos, velocity);
            }
        }

        private void OnFingerTap(int fingerIndex, Vector2 fingerPos,int tapCount)
        {
        }

        /// <summary>
        /// Switches to drag mode; the next move begin picks the drag target.
        /// </summary>
        private void OnFingerLongPress(int fingerIndex, Vector2 fingerPos)
        {
            isDrag = true;
        }

        /// <summary>
        /// Found and Lost tie subscription to the IFoundLost calls, in addition to enable and
        /// disable.
        /// </summary>
        public void Found()
        {
            regEvent();
        }

        public void Lost()
        {
            unregEvent();
        }

    }
}
