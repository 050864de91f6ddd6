/*
 * Checks Screen.orientation every frame and, when it differs from the value last seen, stores the
 * new one and raises OnDirectionChange with a rotation argument for this object; Start records the
 * initial orientation, so startup raises nothing.
 */
using ElnoTor.Core;
using ElnoTor.Event;
using UnityEngine;

namespace ElnoTor.ComponentController
{
    public class SArComponentControlRotation : SArComponentController
    {
        private ScreenOrientation currectScreenOrientation;
        public SArEvent OnDirectionChange;
        public void Start()
        {
            currectScreenOrientation = Screen.orientation;
        }
        public void Update()
        {
            if(Screen.orientation!=currectScreenOrientation)
            {
                currectScreenOrientation = Screen.orientation;
                if(OnDirectionChange!=null)
                {
                    OnDirectionChange.Invoke(new SArScreenRotationArg(this.gameObject));
                }
            }
        }
    }
}
