/*
 * State controller that maps sensor found and lost notifications to per-id show and hide events.
 * Awake indexes the serialized nodes by id. The overridden sensor handlers look up the metadata's
 * "Id" value, and on a match they invoke the node's show or hide event with an
 * SArControllerPamramSensor built from this GameObject and the metadata. Unmatched ids are
 * ignored. The handlers are reached through the sensor subscription that the inherited Init adds.
 */
using System;
using ElnoTor.Action;
using ElnoTor.Attribute.Extend;
using ElnoTor.Core;
using ElnoTor.Event;
using ElnoTor.Sensor;
using ElnoTor.SArDraw.Extend;
using System.Collections.Generic;
using UnityEngine;

namespace ElnoTor.Controller.ControllerUseState
{
    [AddComponentMenu("控制器/简单一对一控制器（带简单的状态变换实现)")]
    public class SArControllerSimpleWithState : SArControllerState
    {

        [Serializable]
        public class BindEventNode
        {
            [SerializeField]
            private string id;
            [SArAutoExpand]
            [SerializeField]
            private SArEvent showEvent;
            [SArAutoExpand]
            [SerializeField]
            private SArEvent hideEvent;

            public string Id
            {
                get
                {
                    return this.id;
                }
            }

            public SArEvent ShowEvent
            {
                get
                {
                    return this.showEvent;
                }
            }

            public SArEvent HideEvent
            {
                get
                {
                    return this.hideEvent;
                }
            }


        }
        [SerializeField, SArArrayDraw(true, true)]
        private BindEventNode[] showHideNodes;
        private Dictionary<string, BindEventNode> caches = new Dictionary<string, BindEventNode>();

        protected override void Awake()
        {
            base.Awake();
            if (showHideNodes != null)
            {
                for (int i = 0; i < showHideNodes.Length; i++)
                {
                    // Dictionary.Add throws on a repeated or null key, so every node needs a
                    // distinct, non-null Id.
                    caches.Add(showHideNodes[i].Id, showHideNodes[i]);
                }
            }
        }

        internal override void onSensorFound(ISArSensor sArSensor, SArMetaInf sArMetaInf)
        {
            SArLog.Log("Found event action run...");
            BindEventNode node = null;
            if (caches.TryGetValue(sArMetaInf["Id"], out node))
            {
                // The argument is built whenever an id matches, even when the node has no show
                // event.
                SArControllerPamramSensor pamramSensor = SArControllerPamramSensor.Create(this.gameObject, sArMetaInf);
                if (node.ShowEvent != null)
                {
                    node.ShowEvent.Invoke(pamramSensor);
                }
            }
        }

        internal override void onSensorLost(ISArSensor sArSensor, SArMetaInf sArMetaInf)
        {
            SArLog.Log("Lost event action run...");
            BindEventNode node = null;
            if (caches.TryGetValue(sArMetaInf["Id"], out node))
            {
                SArControllerPamramSensor pamramSensor = SArControllerPamramSensor.Create(this.gameObject, sArMetaInf);
                if (node.HideEvent != null)
                {
                    node.HideEvent.Invoke(pamramSensor);
                }
            }
        }

    }
}
