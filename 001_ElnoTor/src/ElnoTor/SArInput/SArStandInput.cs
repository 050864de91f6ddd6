using System.Linq;
using ElnoTor.Core;
using UnityEngine;

namespace ElnoTor.SArInput 
{
    /// <summary>
    /// Singleton input hub that owns a list of input devices, drives them from its own Update, and
    /// exposes C# events for click, long press, drag, swipe, pinch and joystick input. Devices
    /// report gestures by calling the OnXxxEvent methods. Each method first notifies the statistics
    /// object when it reports IsOpenInput, then raises the matching event if it has handlers. The
    /// default statistics object reports false, so nothing is recorded until RegStatisticsDevice
    /// replaces it. Static helpers raycast from screen points and classify swipe directions.
    /// </summary>
    public class SArStandInput : SArSingletionUnity<SArStandInput> {
        public delegate void OnClickDelegate(GameObject obj, Vector2 position);
        public delegate void OnLongPressDelegate(GameObject obj, Vector2 position);
        public delegate void OnDragDelegate(GameObject obj, Vector2 start, Vector2 end);
        public delegate void OnSwipeDelegate(SwipeDriection driection, Vector2 start, Vector2 end);
        public delegate void OnPinchDelegate(float distance);
        public delegate void OnJoyMoveDelegate(Vector2 delate);
        public delegate void OnJoyBtnClickDelegate(string btnName);
        public delegate void OnJoyBtnPressDownDelegate(string btnName);

        public enum SwipeDriection
        {
            Left,
            Up,
            Right,
            Down
        }

        public enum InputEvent
        {
            Click, Drag, Swipe, Pinch, JoyMove, JoyBtnClick, JoyBtnPressDown, LongPress
        }

        /// <summary>
        /// The hub checks IsSupportPlatform when it registers a device. It then calls Update every
        /// frame, passing itself so the device can call the OnXxxEvent methods. Open and Close
        /// return the device's resulting enabled state.
        /// </summary>
        public interface IInputDevice
        {
            /// <summary>
            /// 打开输入设备，在平台判定通过之后
            /// </summary>
            bool Open();
            /// <summary>
            /// 关闭输入设备
            /// </summary>
            bool Close();

            bool IsSupportPlatform(RuntimePlatform platform);

            void Update(SArStandInput input);
        }

        public interface IInputStatistics
        {

            bool IsOpenInput { get; }

            void InputEventHappen(InputEvent inputType);
        }

        /// <summary>
        /// Default statistics object: it never asks for events and ignores any it gets.
        /// </summary>
        private class mmStatistics : IInputStatistics
        {
            public bool IsOpenInput { get { return false; } }

            public void InputEventHappen(SArStandInput.InputEvent inputType)
            {
                
            }
        }

        public event OnClickDelegate OnClick;
        public event OnLongPressDelegate OnLongPress;

        public event OnDragDelegate OnDrag;
        public event OnSwipeDelegate OnSwipe;
        public event OnPinchDelegate OnPinch;
        public event OnJoyMoveDelegate OnJoyMove;

        public event OnJoyBtnClickDelegate OnJoyBtnClick;
        public event OnJoyBtnPressDownDelegate OnJoyBtnPressDown;

        /// <summary>
        /// Devices are updated in list order, so the registration order decides which device
        /// reports first in a frame.
        /// </summary>
        System.Collections.Generic.List<IInputDevice> devices = new System.Collections.Generic.List<IInputDevice>();
        IInputStatistics statistics = new mmStatistics();

        protected override void pInit()
        {
            base.pInit();
            // Only components on this object or its children that implement the device interface
            // and support the running platform are taken. They are not checked for duplicates.
            devices.AddRange(base.gameObject.GetComponentsInChildren<SArStandInput.IInputDevice>().Where((o) => { return o.IsSupportPlatform(Application.platform); }));

            // Fallback when no child devices are found. RegInputDevice filters by platform again,
            // so Windows and WebGL get mouse and joy, iPhone and Android get touch and joy, and
            // other platforms get joy alone.
            if (devices.Count == 0) {
				RegInputDevice(new SArInputMouse());
				RegInputDevice(new SArInputTouch());
                RegInputDevice(new SArInputJoy());
            }
        }

        public void Update()
        {
            for (int i = 0; i < devices.Count; i++)
            {
                devices[i].Update(this);
            }
        }

        /// <summary>
        /// Only the first device of type T is opened. Nothing happens if none matches.
        /// </summary>
        public void OpenDevice<T>()
        {
            for(int i = 0;i<devices.Count; i++)
            {
                if(devices[i] is T)
                {
                    devices[i].Open();
                    return;
                }
            }
        }
		public void CloseDevice<T>()
		{
			for (int i = 0; i < devices.Count; i++)
			{
				if (devices[i] is T)
				{
					devices[i].Close();
					return;
				}
			}
		}

		public void RegInputDevice(IInputDevice device)
        {
            // For the device classes shown, which don't override Equals, Contains compares
            // instances, so only the same object is rejected twice.
            if (device.IsSupportPlatform(Application.platform) && !devices.Contains(device))
            {
                devices.Add(device);
            }
        }


        public void RegStatisticsDevice(IInputStatistics statistics)
        {
            // Passing null makes every later OnXxxEvent call throw when it reads IsOpenInput.
            this.statistics = statistics;
        }

        public void UnRegInputDevice(IInputDevice device)
        {
            // Removing a device does not close it.
            devices.Remove(device);
        }

        /// <summary>
        /// Statistics are recorded before the event is raised. An exception in a handler propagates
        /// back into the device's Update.
        /// </summary>
        public void OnClickEvent(GameObject obj, Vector2 position)
        {
            if(statistics.IsOpenInput)
            {
                statistics.InputEventHappen(InputEvent.Click);
            }

            if(OnClick != null)
            {
                OnClick(obj, position);
            }
        }

        public void OnDragEvent( GameObject obj, Vector2 start, Vector2 end)
        {
            if (statistics.IsOpenInput)
            {
                statistics.InputEventHappen(InputEvent.Drag);
            }

            if (OnDrag != null)
            {
                OnDrag(obj, start, end);
            }
        }

        public void OnLongPressEvent(GameObject obj, Vector2 position)
        {
            if (statistics.IsOpenInput) {
                statistics.InputEventHappen(InputEvent.LongPress);
            }

            if (OnLongPress != null)
            {
                OnLongPress(obj, position);
            }
        }

        public void OnSwipeEvent(SwipeDriection direction,Vector2 start, Vector2 end)
        {
            if (statistics.IsOpenInput)
            {
                statistics.InputEventHappen(InputEvent.Swipe);
            }

            if (OnSwipe != null)
            {
                OnSwipe(direction, start, end);
            }
        }

        public void OnPinchEvent(float distance)
        {
            if (statistics.IsOpenInput)
            {
                statistics.InputEventHappen(InputEvent.Pinch);
            }

            if (OnPinch != null)
            {
                OnPinch(distance);
            }
        }

        public void OnJoyMoveEvent(Vector2 deleta)
        {
            if (statistics.IsOpenInput)
            {
                statistics.InputEventHappen(InputEvent.JoyMove);
            }

            if (OnJoyMove != null)
            {
                OnJoyMove(deleta);
            }
        }

        public void OnJoyBtnClickEvent(string btnName)
        {
            if (statistics.IsOpenInput)
            {
                statistics.InputEventHappen(InputEvent.JoyBtnClick);
            }

            if (OnJoyBtnClick != null)
            {
                OnJoyBtnClick(btnName);
            }
        }

        public void OnJoyBtnPressDOwnEvent(string btnName)
        {
            if (statistics.IsOpenInput)
            {
                statistics.InputEventHappen(InputEvent.JoyBtnPressDown);
            }

            if (OnJoyBtnPressDown != null)
            {
                OnJoyBtnPressDown(btnName);
            }
        }

        public static GameObject FindObject(Vector2 position){
            // Uses the camera from GetMainCamera and falls back to Camera.main when that returns
            // null. The raycast uses the default layers and unlimited distance, and returns the
            // hit collider's GameObject or null.
            Camera cam = SArCameraExtendFunction.GetMainCamera() ?? Camera.main;
            Ray r = cam.ScreenPointToRay(position); 
            RaycastHit rayHit;
            if(Physics.Raycast(r, out rayHit) && rayHit.collider != null){
                return rayHit.collider.gameObject;
            }

            return null;
        }

        /// <summary>
        /// The direction of the larger axis of a move; screen y grows upwards.
        /// </summary>
        public static SwipeDriection GetSwipeDriection(Vector2 start, Vector2 end)
        {
            // Example: a move from (0, 0) to (30, -40) is larger on y and negative, so it gives
            // Down. Ties go horizontal, so (10, 10) gives Right.
            Vector2 d = end - start;
            if (Mathf.Abs(d.x) >= Mathf.Abs(d.y)) return d.x < 0 ? SwipeDriection.Left : SwipeDriection.Right;
            return d.y < 0 ? SwipeDriection.Down : SwipeDriection.Up;
        }

        public static GameObject FindObjectWithCamera(Camera camera, Vector2 position)
        {
            // Same raycast as FindObject, but with the caller's camera.
            Ray r = camera.ScreenPointToRay(position);
            RaycastHit rayHit;
            if (Physics.Raycast(r, out rayHit) && rayHit.collider != null)
            {
                return rayHit.collider.gameObject;
            }
            return null;
        }
    }
}
