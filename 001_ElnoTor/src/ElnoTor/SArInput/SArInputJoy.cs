/*
 * Input device for SArStandInput whose per-frame Update does nothing. Open and Close only switch
 * isEnable and return its new value. It reports support for every platform, so the hub's platform
 * filter always accepts it.
 */
using ElnoTor;
using ElnoTor.Core;
using ElnoTor.SArInput;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace ElnoTor.SArInput {
    public class SArInputJoy : SArStandInput.IInputDevice
    {
        GameObject component;
        [SerializeField]
        Image joyTouchImage;
        [SerializeField]
        Image jouAreaImage;
        /// <summary>
        /// Static readonly fields are computed once from the screen size when the type is first
        /// used. A later resolution change does not update them.
        /// </summary>
        static readonly float widthMoveSpace = Screen.width / 20f;
        static readonly float heightMoveSpace = Screen.height / 30f;

        private bool isEnable = false;
        private bool isMoved(Vector2 src, Vector2 dst)
        {
            // Counts as moved only when both axes pass their limits, e.g. on a 1080 by 1920 screen
            // more than 54 pixels across and 64 down.
            return Mathf.Abs(dst.x - src.x) > widthMoveSpace && Mathf.Abs(dst.y - src.y) > heightMoveSpace;
        }


        public bool IsSupportPlatform(RuntimePlatform platform)
        {
            return true;
        }

        Vector2 dragPostion;
        Transform mTransform;
        Vector3 origin;

        float fDragRadius = 0.0f; 

        Vector3 initPos;
        float fScreenRate = 0.0f;

        Vector2 JoyStickAxis;

        public void Update(SArStandInput input)
        {
        }

        public bool Open()
        {
            if (component != null)
            {
                InputComponent main = component.GetComponentInChildren<InputComponent>();
                
            }
            isEnable = true;

            return isEnable;
        }

        public bool Close()
        {
            isEnable = false;

            return isEnable;
        }
    }
}
