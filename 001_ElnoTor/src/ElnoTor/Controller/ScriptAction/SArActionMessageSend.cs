/*
 * Two actions that pass their first parameter as a message to a controller on the same GameObject,
 * one as an int and one as a string. Each looks for an SArControllerAbstract first and falls back
 * to an SArComponentController, doing nothing when neither is present. A null or empty parameter
 * array logs an error and sends nothing.
 */
using ElnoTor.Action;
using ElnoTor.Attribute;
using ElnoTor.ComponentController;
using ElnoTor.Controller;
using ElnoTor.Core;
using ElnoTor.Event;

namespace ElnoTor.Controller.ScriptAction
{
    [SArActionPamramInfo(SArActionPamram.PamramType.Int)]
    public class SArActionSendMessageInt : SArActionAbstract
    {
        protected override void onInvoke(ISArEventArg arg, SArActionPamram[] pamrams)
        {
            if (pamrams == null || pamrams.Length == 0)
            {
                SArLog.LogError("error arg ...");
                return;
            }
            // When both kinds sit on this GameObject, the SArControllerAbstract receives the
            // message and the component controller does not.
            SArControllerAbstract controller = GetComponent<SArControllerAbstract>();
            if (controller == null)
            {
                SArComponentController componentController = GetComponent<SArComponentController>();
                if (componentController != null)
                {
                    // The parameter value must unbox to int; SArActionSendMessageStr below casts
                    // it to string instead.
                    componentController.SendMessageInt((int)pamrams[0].GetPamram());
                }
            }
            else
            {
                controller.SendMessageInt((int)pamrams[0].GetPamram());
            }

        }
    }

    [SArActionPamramInfo(SArActionPamram.PamramType.String)]
    public class SArActionSendMessageStr : SArActionAbstract
    {
        protected override void onInvoke(ISArEventArg arg, SArActionPamram[] pamrams)
        {
            if (pamrams == null || pamrams.Length == 0)
            {
                SArLog.LogError("error arg ...");
                return;
            }
            SArControllerAbstract controller = GetComponent<SArControllerAbstract>();
            if (controller == null)
            {
                SArComponentController componentController = GetComponent<SArComponentController>();
                if (componentController != null)
                {
                    componentController.SendMessageStr((string)pamrams[0].GetPamram());
                }
            }
            else
            {
                controller.SendMessageStr((string)pamrams[0].GetPamram());
            }
        }
    }
}
