using System;
using Assets.Script.ElnoTor.Attribute.SArDraw;
using ElnoTor.Action;
using ElnoTor.Attribute.Extend;
using UnityEngine;

namespace ElnoTor.Event
{
    /// <summary>
    /// A serialized event: the handles set in the scene, each run in turn with the event's argument.
    /// </summary>
    [Serializable]
    public class SArEvent
    {
        [SerializeField]
        [SArEventHandleDraw]
        SArEventHandle[] handles = new SArEventHandle[0];

        public void Invoke(ISArEventArg arg)
        {
            for (int i = 0; i < handles.Length; i++)
            {
                handles[i].Invoke(arg);
            }
        }
    }

    /// <summary>
    /// One handle of an event: the action to run and the parameters set for it.
    /// </summary>
    [Serializable]
    public class SArEventHandle
    {
        [SerializeField]
        SArActionAbstract action;

        [SerializeField]
        [SArArrayDraw(true, true)]
        SArActionPamram[] pamrams = new SArActionPamram[0];

        /// <summary>
        /// A handle with no action set does nothing.
        /// </summary>
        public void Invoke(ISArEventArg arg)
        {
            if (action != null)
            {
                action.Invoke(arg, pamrams);
            }
        }
    }
}
