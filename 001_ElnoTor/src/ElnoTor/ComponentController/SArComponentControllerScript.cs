/*
 * Forwards integer and string messages to a controller that is created on first use from the
 * configured class name. init takes one of two paths. It either asks SArScalableFramework for a
 * controller and gives it the events, a default arg and the scene's SyroRen, or has
 * SArComponentFactory build a local component on this GameObject. A message goes to the local
 * controller when it exists, and otherwise to the framework one.
 */
using ElnoTor.Attribute.Extend;
using ElnoTor.Core;
using ElnoTor.Event;
using ElnoTor.LSharp;
using ElnoTor.ComponentController;
using Assets.Script.ElnoTor.Attribute.SArDraw;
using UnityEngine;
using ElnoTor.Controller;

namespace ElnoTor.ComponentController
{
    public class SArComponentControllerScript : SArComponentController
    {
        [SerializeField, SArArrayDraw(false, false)]
        private SArEvent[] events;

        [SArClassNameToMonoScript(typeof(ISArComponentController))]
        [SerializeField]
        private string controllerClassName;
        /// <summary>
        /// At most one of these two is set, since init runs only while both are null and each
        /// branch assigns one.
        /// </summary>
        private ISArComponentController scriptController;
        private SArComponentController localController;

        protected override void Awake()
        {
            base.Awake();
        }

        private void init()
        {
            if (SArComponentFactory.Contains(controllerClassName))
            {
                // Class names the factory knows still go to the framework when its version is
                // above 1.0; at version 1.0 itself, or with no framework, the factory builds a
                // local component instead.
                if (SArScalableFramework.FrameWork != null && SArScalableFramework.FrameWork.Verison > 1.0f)
                {
                    if (scriptController == null)
                    {
                        scriptController = SArScalableFramework.FrameWork.CreateComponentController(controllerClassName);
                        scriptController.Events = events;
                        scriptController.EventArg = DefaultEventArg.Create(gameObject);
                        scriptController.Applictaon = GameObject.FindObjectOfType<SyroRen>();
                    }
                }
                else
                {
                    // The as cast yields null when the created object is not an
                    // SArComponentController, which leaves both fields null so the next message
                    // retries init.
                    localController = SArComponentFactory.Create(gameObject, controllerClassName) as SArComponentController;
                }
            }
            else
            {
                if (SArScalableFramework.FrameWork != null)
                {
                    if (scriptController == null)
                    {
                        scriptController = SArScalableFramework.FrameWork.CreateComponentController(controllerClassName);
                        scriptController.Events = events;
                        scriptController.EventArg = DefaultEventArg.Create(gameObject);
                        scriptController.Applictaon = GameObject.FindObjectOfType<SyroRen>();
                    }
                }
            }

        }

        public override void SendMessageInt(int value)
        {
            // If init creates nothing, for example an unknown name with no framework, the message
            // is dropped and the next message tries again.
            if (scriptController == null && localController == null)
            {
                init();
            }
            if (localController != null)
            {
                localController.SendMessageInt(value);
            }
            else if (scriptController != null)
            {
                scriptController.SendMessageInt(value);
            }
        }

        public override void SendMessageStr(string msg)
        {
            if (scriptController == null && localController == null)
            {
                init();
            }
            if (localController != null)
            {
                localController.SendMessageStr(msg);
            }
            else if (scriptController != null)
            {
                scriptController.SendMessageStr(msg);
            }
        }


    }
}
