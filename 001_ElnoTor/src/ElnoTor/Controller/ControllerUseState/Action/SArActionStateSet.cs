/*
 * Action that moves an assigned SArControllerState to the integer given as its first parameter;
 * with no controller assigned it does nothing.
 */
using ElnoTor.Action;
using ElnoTor.Attribute;
using ElnoTor.ComponentController;
using ElnoTor.Controller.ControllerUseState;
using ElnoTor.Core;
using ElnoTor.Event;
using UnityEngine;

namespace ElnoTor.Controller.ControllerUseState.Action
{
    [AddComponentMenu("行为/状态控制器/改变状态")]
    [SArActionPamramInfo(SArActionPamram.PamramType.Int)]
    public class SArActionStateSet : SArActionAbstract
    {
        [SerializeField]
        private SArControllerState stateController;

        protected override void onInvoke(ISArEventArg arg, SArActionPamram[] pamrams)
        {
            if (stateController != null)
            {
                // Requires at least one parameter whose value unboxes to int.
                int state = (int)pamrams[0].GetPamram();
                stateController.SetState(state);
            }
        }


    }
}
