/*
 * Resolves className lazily into either a factory component (bindClass) or a framework-created
 * ISArScriptAction, but invokes a framework action only after the resources named in the incoming
 * parameters finish loading. onInvoke calls bindClass directly. For a framework action it starts
 * loadResource, and the loading flag drops further invokes until that run ends. loadResource walks
 * pamrams in order and waits on each resource-type entry's helper until IsComplete. It then
 * invokes the action with the serialized args and resets loadCoroutine and loading.
 */
using ElnoTor.Action;
using ElnoTor.Core;
using ElnoTor.Event;
using ElnoTor.LSharp;
using ElnoTor.Resource;
using Assets.Script.ElnoTor.Attribute.SArDraw;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ElnoTor.Attribute;
using ElnoTor.Attribute.Extend;
namespace ElnoTor.Action.General
{
    [AddComponentMenu("行为/特殊/使用脚本")]
    public class SArActionScriptLoadOver : SArActionAbstract
    {
        [SerializeField][SArArrayDraw(true,false)]
        SArEvent[] events;
        [SArActionPamramDraw(true,false)]
        [SerializeField]
        SArActionPamram[] args;
        [SerializeField]
        [SArClassNameToMonoScript(typeof(ISArScriptAction))]
        string className;
        SArActionAbstract bindClass;
        ISArScriptAction action;
        bool usLocal = false;

        Coroutine loadCoroutine;
        bool loading = false;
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
            // A registered name with framework Verison above 1 gives a framework action, and a
            // registered name otherwise gives an added component. An unregistered name with no
            // framework gives neither, and init is retried on the next invoke.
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
            if (bindClass == null && action == null && Applictaion != null)
            {
                init();
            }
            if (bindClass != null)
            {
                bindClass.Invoke(arg, args);
            }
            else if (action != null)
            {
                // loading is set before the run starts and cleared only at its end, so invokes
                // during a load are dropped, not queued; the argument from the first invoke is the
                // one delivered.
                if (!loading)
                {
                    loading = true;
                    loadCoroutine = SArTaskManager.Run(loadResource(arg, pamrams));
                }
            }
        }

        IEnumerator loadResource(ISArEventArg arg, SArActionPamram[] pamrams)
        {
            // Null or empty pamrams skip all waiting, so the action is invoked without waiting for
            // any load.
            if(pamrams != null && pamrams.Length > 0)
            {
                for (int i = 0; i < pamrams.Length; i++)
                {
                    // Only resource-type entries are waited on; with three entries where only the
                    // second is a resource, only that one helper is polled.
                    if(pamrams[i].Type == SArActionPamram.PamramType.Resource)
                    {
                        SArResourcePamram pam = pamrams[i].GetPamram() as SArResourcePamram;
                        using (SArResourceHelper h = pam.Resouce.GetByName(pam.NameSpace,pam.Uri))
                        {
                            // A null helper counts as loaded. Helpers are awaited one after
                            // another, and each is disposed as its using block ends, before the
                            // next is requested.
                            if (h != null)
                            {
                                while (!h.IsComplete)
                                {
                                    yield return 1;
                                }
                            }

                        }
                    }
                }
            }
            SArLog.LogFormat("*******************  call time is {0},actionName is {1} regeng script is {2} start", Time.time, this.ActionName, className);
            // The action receives the serialized args; the incoming pamrams only decide what to
            // wait for.
            action.Invoke(arg, args);
            SArLog.LogFormat("*******************  call time is {0},actionName is {1} regeng script is {2} end", Time.time, this.ActionName, className);
            loadCoroutine = null;
            loading = false;
        }
    }
}
