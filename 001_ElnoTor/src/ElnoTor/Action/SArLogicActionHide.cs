/*
 * Hides a resource's models when a sensor reports the image as not found, and releases them later
 * if they stay hidden. onInvoke deactivates every bound resource, the wait UI if it is showing and
 * the SArResource object, then raises onLostOverEvent. It then starts releaseResource unless one
 * is already pending. releaseResource cleans the resource only if it is still inactive after
 * deplayTime and again two seconds later, so a show in between keeps it loaded.
 */
using ElnoTor.Controller;
using ElnoTor.Core;
using ElnoTor.Event;
using ElnoTor.Resource;
using ElnoTor.Sensor;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace ElnoTor.Action
{
    /// <summary>
    /// 默认的消失逻辑
    /// </summary>
    [AddComponentMenu("行为/显示消失/默认显示模型")]
    public class SArLogicActionHide : SArActionAbstract
    {
        //模型速放时间
        float deplayTime = 6;
        [SerializeField]
        SArResource res;
        Coroutine releaseCoroutine;
        [SerializeField]
        SArEvent onLostOverEvent;
        protected override void onInvoke(ISArEventArg arg, SArActionPamram[] pamrams) {
            // The argument must be an SArControllerPamramSensor carrying Meta; its image state
            // decides whether anything below runs.
            SArControllerPamramSensor sensorArg = arg as SArControllerPamramSensor;
            SArMetaInf meta = sensorArg.Meta;
            if (!meta.Image.IsFound)
            {
                //隐藏模型
                foreach (SArResourceEntity entity in res.Resources)
                {
                    if (entity.BindResource != null)
                    {
                        entity.BindResource.gameObject.SetActive(false);
                    }
                }
                //隐藏乐器提示图片
                if(SyroRen.WaitUi != null && SyroRen.WaitUi.activeSelf)
                {
                    SyroRen.WaitUi.gameObject.SetActive(false);
                }
                //隐藏SArResource
                res.gameObject.SetActive(false);
                if(onLostOverEvent != null)
                {
                    onLostOverEvent.Invoke(arg);
                }
                //延迟移除模型
                if(releaseCoroutine == null)
                {
                    releaseCoroutine = SArTaskManager.Run(releaseResource());
                }
                SArLog.Log(res.gameObject.name + " hide ..");

            }
        }

        IEnumerator releaseResource()
        {
            // With the default deplayTime of 6, cleaning happens about 8 seconds after the loss,
            // and only if the object is inactive at both checks.
            yield return new WaitForSeconds(deplayTime);
            if (!res.gameObject.activeSelf)
            {
                yield return new WaitForSeconds(2);
                if (!res.gameObject.activeSelf)
                {
                    res.Clean();
                }
            }
            releaseCoroutine = null;
        }
    }
}
