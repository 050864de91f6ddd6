/*
 * Base for controllers that react to the sensor events of a SyroRen application and to messages.
 * Init stores the application and subscribes the virtual onSensorFound and onSensorLost to its
 * Sensors. Subclasses override those hooks and the empty SendMessageStr and SendMessageInt
 * defaults.
 */
using ElnoTor.ComponentController;
using ElnoTor.Core;
using ElnoTor.Event;
using ElnoTor.Sensor;
using UnityEngine;

namespace ElnoTor.Controller
{
    public abstract class SArControllerAbstract : SArBaseAbstract
    {
        private SyroRen application;
        public SyroRen Appliction
        {
            get
            {
                return application;
            }
        }

        internal void Init(SyroRen application)
        {
            SArLog.Log(" find SyroRen application.... init start");
            this.application = application;
            // The field is assigned before this check, so a null application leaves Appliction
            // null and attaches no sensor handlers.
            if (application == null)
            {
                SArLog.LogError("can't find SyroRen application.... init fail");
                return;
            }
            if (application.Sensors != null)
            {
                SArLog.Log(" reg on found lost event..,.");
                // Each call to Init adds the handlers again, so calling it twice makes each sensor
                // event reach this controller twice.
                application.Sensors.OnFound += onSensorFound;
                application.Sensors.OnLost += onSensorLost;
            }
            SArLog.Log(" find SyroRen application.... init start");
        }

        internal virtual void onSensorLost(ISArSensor sArSensor, SArMetaInf sArMetaInf)
        {

        }

        internal virtual void onSensorFound(ISArSensor sArSensor, SArMetaInf sArMetaInf)
        {
        }
        protected override void Awake()
        {
            base.Awake();
        }

        public virtual void SendMessageStr(string msg)
        {

        }

        public virtual void SendMessageInt(int value)
        {

        }
    }
}
