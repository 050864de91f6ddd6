/*
 * Controller holding an integer state that fires the serialized events whose NeedState equals each
 * new nonzero state.
 */
using ElnoTor.Attribute.Extend;
using ElnoTor.Event;
using UnityEngine;

namespace ElnoTor.Controller.ControllerUseState
{
    [AddComponentMenu("控制器/带状态的控制器")]
    public class SArControllerState : SArControllerAbstract, ISArState
    {
        private int stateGlobal = 0;

        [SerializeField, SArArrayDraw(true, true)]
        private SArEventStateChange[] stateChangeEvent;

        public int CurrectState
        {
            get
            {
                return stateGlobal;
            }
        }

        public void SetState(int state)
        {
            // Setting the current state again does nothing, and setting 0 changes the state
            // without firing events.
            if (stateGlobal != state)
            {
                if (state != 0)
                {
                    using (SArControllerStatePamram pamram = SArControllerStatePamram.Create(gameObject, stateGlobal, state))
                    {
                        // The state is stored before the events run, so handlers reading
                        // CurrectState see the new value. For example, going from 2 to 3 builds
                        // the argument from 2 and 3, fires every entry with NeedState 3, then
                        // disposes the argument.
                        stateGlobal = state;
                        foreach (SArEventStateChange _event in stateChangeEvent)
                        {
                            if (_event.NeedState == state)
                            {
                                _event.Event.Invoke(pamram);
                            }
                        }
                    }
                }
                else
                {
                    stateGlobal = state;
                }
            }

        }

    }
}
