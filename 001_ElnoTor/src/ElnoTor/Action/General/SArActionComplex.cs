/*
 * Forwards each invocation to every handle in complexHandles, in array order, passing the same
 * event argument; the action's own parameters are not passed on, and an empty array does nothing.
 */
using System;
using UnityEngine;
using ElnoTor.Attribute.Extend;
using ElnoTor.Action;
using UnityEngine.UI;
using ElnoTor.Event;
using ElnoTor.Core;

namespace ElnoTor.Action.General
{
    [AddComponentMenu("行为/特殊/默认组合行为")]
    public class SArActionComplex : SArActionAbstract
    {
        [SerializeField][SArArrayDraw(true, true)]
        SArEventHandle[] complexHandles;
        protected override void onInvoke(ISArEventArg arg, SArActionPamram[] pamrams)
        {
            for (int i = 0; i < complexHandles.Length; i++)
            {
                complexHandles[i].Invoke(arg);
            }
        }
    }
}
