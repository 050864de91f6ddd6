/*
 * Serializable entry that pairs a target state with the event SArControllerState invokes when its
 * state changes to that value; the state is set in the inspector and is read-only at runtime.
 */
using ElnoTor.Event;
using System;
using UnityEngine;

namespace ElnoTor.Controller.ControllerUseState
{
    [Serializable]
    public class SArEventStateChange
    {
        [SerializeField]
        private int needState;
        [SerializeField]
        private SArEvent onStateChangeEvent;

        public ISArState StateComponent { get; internal set; }
        public int NeedState
        {
            get
            {
                return needState;
            }
        }

        public SArEvent Event
        {
            get
            {
                return this.onStateChangeEvent;
            }
        }
    }
}
