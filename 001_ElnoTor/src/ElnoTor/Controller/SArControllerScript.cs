/*
 * Controller that delegates to another controller chosen by class name and created lazily on the
 * first sensor event or message. init has the same two paths as SArComponentControllerScript. It
 * either gets an ISArScriptController from SArScalableFramework and gives it the events, a default
 * arg and this controller's own Appliction, or builds a local SArControllerAbstract component
 * through SArComponentFactory. The local one gets this controller's Appliction through its own
 * Init, so later sensor events reach it through its own subscription. The framework one gets every
 * sensor event forwarded from here.
 */
using ElnoTor.Attribute.Extend;
using ElnoTor.Core;
using ElnoTor.Event;
using ElnoTor.LSharp;
using ElnoTor.Sensor;
using UnityEngine;
using Assets.Script.ElnoTor.Attribute.SArDraw;
using ElnoTor.Controller;

namespace ElnoTor.Controller
{
    public class SArControllerScript : SArControllerAbstract
    {
        [SerializeField, SArArrayDraw(false, false)]
        private SArEvent[] events;

        [SArClassNameToMonoScript(typeof(ISArScriptController))]
        [SerializeField]
        private string controllerClassName;
        /// <summary>
        /// At most one of the two is set, since init runs only while both are null and each branch
        /// assigns one.
        /// </summary>
        private ISArScriptController controller;
        private SArControllerAbstract localController;

        protected override void Awake()
        {
            base.Awake();
        }

        private void init()
        {
            if (SArComponentFactory.Contains(controllerClassName))
            {
                // Known class names use the framework only when its version is above 1.0;
                // otherwise, including when no framework exists, the factory builds a local
                // component.
                if (SArScalableFramework.FrameWork != null && SArScalableFramework.FrameWork.Verison > 1.0f)
                {
                    if (controller == null)
                    {
                        controller = SArScalableFramework.FrameWork.CreateController(controllerClassName);
                        controller.Events = events;
                        controller.EventArg = DefaultEventArg.Create(gameObject);
                        controller.Applictaon = this.Appliction;
                    }
                }
                else
                {
                    localController = SArComponentFactory.Create(gameObject, controllerClassName) as SArControllerAbstract;
                    // Appliction is whatever this controller's own Init stored, so the local
                    // controller subscribes to the same sensors. If Init never ran here, it
                    // receives null and logs its init failure.
                    localController.Init(this.Appliction);
                }
            }
            else
            {

                // Names the factory does not know can only come from the framework; with no
                // framework both fields stay null and init is retried on the next call.
                if (SArScalableFramework.FrameWork != null && controller == null)
                {
                    controller = SArScalableFramework.FrameWork.CreateController(controllerClassName);
                    controller.Events = events;
                    controller.EventArg = DefaultEventArg.Create(gameObject);
                    controller.Applictaon = this.Appliction;
                }
            }
        }

        /// <summary>
        /// Sensor events prefer the framework controller, while messages prefer the local one.
        /// Initialization runs on whichever call comes first. A local controller hears later sensor
        /// events through its own Init, so it is handed only the event that creates it.
        /// </summary>
        internal override void onSensorFound(ISArSensor sArSensor, SArMetaInf sArMetaInf)
        {
            base.onSensorFound(sArSensor, sArMetaInf);
            // Taken before init runs, so the forwarding branch below can tell the creating call
            // apart from later calls.
            bool isInit = localController == null && controller == null;
            if (isInit)
            {
                init();
            }
            if (controller != null)
            {
                controller.OnSensorFound(sArSensor, sArMetaInf);
            }
            else if (isInit && localController != null)
            {
                localController.onSensorFound(sArSensor, sArMetaInf);
            }
        }

        internal override void onSensorLost(ISArSensor sArSensor, SArMetaInf sArMetaInf)
        {
            base.onSensorLost(sArSensor, sArMetaInf);
            bool isInit = localController == null && controller == null;
            if (isInit)
            {
                init();
            }
            if (controller != null)
            {
                controller.OnSensorLost(sArSensor, sArMetaInf);
            }
            else if (isInit && localController != null)
            {
                localController.onSensorLost(sArSensor, sArMetaInf);
            }
        }

        public override void SendMessageInt(int value)
        {
            if (localController == null && controller == null)
            {
                init();
            }
            if (localController != null)
            {
                localController.SendMessageInt(value);
            }
            else if (controller != null)
            {
                controller.SendMessageInt(value);
            }
        }

        public override void SendMessageStr(string msg)
        {
            if (localController == null && controller == null)
            {
                init();
            }
            if (localController != null)
            {
                localController.SendMessageStr(msg);
            }
            else if (controller != null)
            {
                controller.SendMessageStr(msg);
            }
        }


    }
}
