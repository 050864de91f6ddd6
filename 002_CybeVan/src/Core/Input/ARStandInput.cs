/*
 * Relays input gestures from one platform adapter to C# events that game code subscribes to,
 * through a lazily created singleton. Set stores the adapter in a static field and overwrites each
 * of its callback delegates with a lambda that raises the matching event only when it has
 * subscribers and Stop is false. The joystick and touch methods pass through to the adapter and do
 * nothing until Set has been called.
 */
using CybeVan.Core.Tool;
using UnityEngine;

namespace CybeVan.Core.Input
{
    /// <summary>
    /// 操作适配层管理
    /// </summary>
    public class ARStandInput : Singletion<ARStandInput>
    {

        public delegate void ClickEvent(Vector2 position);

        public delegate void ClickObjectEvent(GameObject obj, Vector2 position);

        public delegate void DoubleClickEvent(Vector2 position);

        public delegate void DoubleClickObjectEvent(GameObject obj, Vector2 position);

        public delegate void DragObjectEvent(GameObject obj, Vector2 srcPosition, Vector2 dstPosition);

        public delegate void GyroscopeEvent(Quaternion delate);

        public delegate void JoyButtonClickEvent(string btnName);

        public delegate void JoyButtonDownEvent(string btnName);

        public delegate void JoyButtonUpEvent(string btnName);

        public delegate void JoyMoveEvent(Vector2 delate);

        public delegate void PinchEvent(float distance);

        public delegate void SwipeEvent(Vector3 start, Vector3 end);
        /// <summary>
        /// Static though the class is a singleton; every pass-through method and JoystickState
        /// check it for null first.
        /// </summary>
        private static IARStandAdapter adapter;

        public event ClickEvent OnClick;

        public event ClickObjectEvent OnClickObject;

        public event DoubleClickEvent OnDoubleClick;

        public event DoubleClickObjectEvent OnDoubleClickObject;

        public event DragObjectEvent OnDragObject;

        public event SwipeEvent OnSwipe;

        public event PinchEvent OnPinch;

        public event JoyMoveEvent OnJoyMove;

        public event JoyButtonDownEvent OnJoyButtonDown;

        public event JoyButtonClickEvent OnJoyButtonClick;

        public event JoyButtonUpEvent OnJoyButtonUp;

        public event GyroscopeEvent OnGyroscopeChanged;

        /// <summary>
        /// Must run before any event can fire; the callbacks are assigned with =, so calling Set
        /// again on the same adapter replaces the earlier lambdas instead of stacking them.
        /// </summary>
        public void Set(IARStandAdapter ater)
        {
            adapter = ater;
            setAdapter(ater);
        }

        private bool m_stop = false;
        /// <summary>
        /// When true, every forwarded gesture is dropped.
        /// </summary>
        public bool Stop { get => m_stop; set => m_stop = value; }

        /// <summary>
        /// 操作杆活跃状态
        /// </summary>
        public bool JoystickState => adapter != null && adapter.JoystickState;

        /// <summary>
        /// 打开全屏摇杆控制插件
        /// </summary>
        public void OpenJoystick()
        {
            if (adapter != null)
                adapter.OpenJoystick();
        }

        /// <summary>
        /// 关闭全屏摇杆控制插件
        /// </summary>
        public void CloseJoystick()
        {
            if (adapter != null)
                adapter.CloseJoystick();
        }

        /// <summary>
        /// Each lambda reads its event and Stop at call time, so subscribers added or Stop changed
        /// after Set still take effect.
        /// </summary>
        private void setAdapter(IARStandAdapter adapter)
        {
            adapter.OnClick = position =>
            {
                // Example: with Stop true, a click from the adapter reaches no subscriber and is
                // not kept; setting Stop back to false affects only later gestures.
                if (OnClick != null && !Stop) OnClick(position);
            };
            adapter.OnClickObject = (o, position) =>
            {
                if (OnClickObject != null && !Stop)
                    OnClickObject(o, position);
            };
            adapter.OnDoubleClick = position =>
            {
                if (OnDoubleClick != null&&!Stop)
                    OnDoubleClick(position);
            };
            adapter.OnDoubleClickObject = (o, position) =>
            {
                if (OnDoubleClickObject != null && !Stop)
                    OnDoubleClickObject(o, position);
            };
            adapter.OnDragObject = (o, position, dstPosition) =>
            {
                if (OnDragObject != null && !Stop)
                    OnDragObject(o, position, dstPosition);
            };
            adapter.OnPinch = (distance) =>
            {
                if (OnPinch != null && !Stop)
                    OnPinch(distance);
            };

            adapter.OnSwipe = (start, end) =>
            {
                if (OnSwipe != null && !Stop)
                    OnSwipe(start, end);
            };

            adapter.OnJoyMove = (delate) =>
            {
                if (OnJoyMove != null && !Stop)
                    OnJoyMove(delate);
            };

            adapter.OnJoyButtonClick = (btnName) =>
            {
                if (OnJoyButtonClick != null && !Stop)
                    OnJoyButtonClick(btnName);
            };

            adapter.OnJoyButtonDown = (btnName) =>
            {
                if (OnJoyButtonDown != null && !Stop)

                    OnJoyButtonDown(btnName);
            };

            adapter.OnJoyButtonUp = (btnName) =>
            {
                if (OnJoyButtonUp != null&&!Stop)
                    OnJoyButtonUp(btnName);
            };

            //陀螺仪
            adapter.OnGyroscopeChanged = (q) =>
            {
                if (OnGyroscopeChanged != null&&!Stop)
                {
                    OnGyroscopeChanged(q);
                }
            };
        }

        /// <summary>
        /// Makes the same adapter call as OpenJoystick; OpenJoystick and CloseJoystick leave
        /// subscribers in place, unlike CloseJoy.
        /// </summary>
        public void OpenJoy()
        {
            if (adapter != null)
                adapter.OpenJoystick();
        }

        /// <summary>
        /// Besides closing the adapter's joystick, removes every subscriber of the four joystick
        /// events, so listeners must subscribe again after a later OpenJoy; nothing is cleared when
        /// no adapter is set.
        /// </summary>
        public void CloseJoy()
        {
            if (adapter != null)
            {
                OnJoyMove = null;
                OnJoyButtonClick = null;
                OnJoyButtonUp = null;
                OnJoyButtonDown = null;
                adapter.CloseJoystick();
            }
        }

        public void OpenTouch()
        {
            if (adapter != null)
                adapter.OpenTouch();
        }

        public void CloseTouch()
        {
            if (adapter != null)
                adapter.CloseTouch();
        }
    }
}
