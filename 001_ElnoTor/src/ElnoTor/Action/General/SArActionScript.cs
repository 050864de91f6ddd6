/*
 * Runs a script action chosen by className, creating it lazily on the first invoke once
 * Applictaion is set. init picks one of two targets. If the component factory knows the name and
 * the framework is absent or at version 1 or below, an added component becomes bindClass.
 * Otherwise the framework creates an ISArScriptAction, which receives the events, the application
 * and this GameObject. onInvoke forwards the argument with the serialized args, not the pamrams it
 * receives, to whichever target exists, and logs around script calls.
 */
using System;
using UnityEngine;
using ElnoTor.Action;
using ElnoTor.Event;
using ElnoTor.LSharp;
using Assets.Script.ElnoTor.Attribute.SArDraw;
using ElnoTor.Attribute;
using ElnoTor.Attribute.Extend;
using ElnoTor.Core;

namespace ElnoTor.Action.General
{
    [AddComponentMenu("行为/特殊/使用脚本")]
    public class SArActionScript : SArActionAbstract
    {
        [SArArrayDraw(true,false)][SerializeField]
        SArEvent[] events;
        [SArActionPamramDraw(true,false)]
        [SerializeField]
        SArActionPamram[] args;
        [SerializeField][SArClassNameToMonoScript(typeof(ISArScriptAction))]
        string className;
        SArActionAbstract bindClass;
        ISArScriptAction action;
        bool usLocal = false;

        protected override void Awake()
        {
            base.Awake();
        }

        protected override void OnEnable()
        {
            base.OnEnable();
        }

        protected override void OnDisable()
        {
            base.OnDisable();
        }

        protected override void Start()
        {
            base.Start();
        }

        void init()
        {
            // Cases: a registered name with framework Verison 2 gives a framework action; a
            // registered name with no framework gives a component; an unregistered name with no
            // framework gives neither.
            if (SArComponentFactory.Contains(className))
            {
                if (SArScalableFramework.FrameWork != null && SArScalableFramework.FrameWork.Verison > 1)
                {
                    if (action == null)
                    {
                        action = SArScalableFramework.FrameWork.CreateAction<ISArScriptAction>(className);
                    }
                }
                else
                {
                    bindClass = SArComponentFactory.Create(this.gameObject, className) as SArActionAbstract;
                    bindClass.Applictaion = Applictaion;
                }
            }
            else if (SArScalableFramework.FrameWork != null && action == null)
            {
                action = SArScalableFramework.FrameWork.CreateAction<ISArScriptAction>(className);
                
            }
            if (action != null)
            {
                action.Events = events;
                action.Applictaon = this.Applictaion;
                action.ActionComponent = this.gameObject;
            }
        }
        protected override void onInvoke(ISArEventArg arg, SArActionPamram[] pamrams)
        {
            // This check runs on every invoke, so creation is retried for as long as neither
            // target exists.
            if (bindClass == null && action == null && Applictaion != null)
            {
                init();
            }
            if (bindClass != null)
            {
                bindClass.Invoke(arg, args);
            }else if (action != null)
            {
                SArLog.LogFormat("*******************  call time is {0},actionName is {1} regeng script is {2} start", Time.time,this.ActionName,className);
                action.Invoke(arg, args);
                SArLog.LogFormat("*******************  call time is {0},actionName is {1} regeng script is {2} end", Time.time, this.ActionName,className);
            }
        }
    }
}
