/*
 * A singleton input front end that declares the InputButton kinds and the callback signatures for
 * clicks, gestures and joystick events. It also supplies a touch handler on demand.
 */
#region Using Statements
using UnityEngine;
using UnityEngine.UI;
#endregion

namespace script.input {
    public class GeneralInput : CybeVan.Core.Tool.SingletionUnity3d<GeneralInput>, IGeneralInput {

        public enum InputButton { Left, Right, Middle, Touch, None }

        private IGeneralTouch touch;
        private IGeneralJoy joy;

        public delegate void OnClickDelegate(GameObject obj, InputButton btn, Vector2 pos);
        public delegate void OnDoubleClickDelegate(GameObject obj, InputButton btn, Vector2 pos);
        public delegate void OnLongPressedDelegate(GameObject obj, InputButton btn, Vector2 pos);
        public delegate void OnSwipeDelegate(InputButton btn, Vector2 start, Vector2 end);
        public delegate void OnDragDelegate(GameObject obj, InputButton btn, Vector2 start, Vector2 end);
        public delegate void OnPinchDelegate(InputButton btn, float distance);

        public delegate void JoyButtonDownDelegate(string name);
        public delegate void JoyButtonPressedDelegate(string name);
        public delegate void JoyButtonUpDelegate(string name);
        public delegate void JoyMoveStartDelegate();
        public delegate void JoyMoveDelegate(Vector2 deleta);
        public delegate void JoyMoveEndDelegate();

        /// <summary>
        /// The GeneralTouch component is looked up on this GameObject, added if it is absent, and
        /// then cached. Every call re-enables it, so calling Touch() also turns touch input back
        /// on.
        /// </summary>
        public IGeneralTouch Touch() {
            if (touch == null) {
                touch = gameObject.GetComponent<GeneralTouch>();
                if (touch == null) {
                    touch = gameObject.AddComponent<GeneralTouch>();
                }
            }
            touch.IsEnable = true;
            return touch;
        }


    }


}
