/*
 * Shows a resource's models when a sensor reports on an image. onInvoke stores the sensor Meta and
 * starts showModel unless one is already running; if one is running it only reveals the wait UI.
 * showModel waits 0.2 seconds the first time any instance runs, activates the resource and shows
 * the wait UI while res.Resotre runs as its own task, then hides the wait UI. It then checks the
 * image state: when found it activates every prefab entry, resets the transform and raises
 * OnFoundOverEvent; when not found it hides the resource and its bound objects.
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
    /// 默认的显示逻辑
    /// </summary>
    [AddComponentMenu("行为/显示消失/默认丢失模型")]
    public class SArLogicActionShow : SArActionAbstract
    {
        [SerializeField]
        private SArEvent OnFoundOverEvent;
        [SerializeField]
        SArResource res;
        /// <summary>
        /// isInit is static, so the 0.2 second first-run wait happens once across all instances of
        /// this class, not once per instance.
        /// </summary>
        static bool isInit = false;
        Coroutine showCoroutine;
        /// <summary>
        /// meta is a field, so the coroutine reads the Meta from the latest invoke; an invoke made
        /// during the restore replaces it before the found check.
        /// </summary>
        SArMetaInf meta;
        /// <summary>
        /// 检测匹配器开启
        /// </summary>
        protected override void onInvoke(ISArEventArg arg,SArActionPamram[] pamrams)
        {
            SArControllerPamramSensor sensorArg = arg as SArControllerPamramSensor;
            meta = sensorArg.Meta;
            //如果图片匹配上去执行相关代码
            if (showCoroutine == null)
            {
                showCoroutine = SArTaskManager.Run(showModel(arg));
            }
            else
            {
                if(SyroRen.WaitUi != null)
                {
                    SyroRen.WaitUi.gameObject.SetActive(true);
                }
            }
            SArLog.Log(res.gameObject.name + " show ..");
        }

        IEnumerator showModel(ISArEventArg arg)
        {
            if (!isInit)
            {
                yield return new WaitForSeconds(0.2f);
                isInit = true;
            }
            res.gameObject.SetActive(true);
            if (SyroRen.WaitUi != null)
            {
                SyroRen.WaitUi.gameObject.SetActive(true);
            }
            //开启资源匹配状态
            yield return SArTaskManager.Run(res.Resotre());
            if (SyroRen.WaitUi != null)
            {
                SyroRen.WaitUi.gameObject.SetActive(false);
            }
            //处理图片匹配逻辑
            if (meta.Image.IsFound)
            {
                res.gameObject.SetActive(true);
                //开启模型
                foreach (SArResourceEntity entity in res.Resources)
                {
                    // Only prefab entries are switched on here, while the not-found branch hides
                    // every entry that has a bound resource.
                    if (entity.ResourceType == SArResourceBind.ResourceType.Prefab)
                    {
                        entity.BindResource.Resource.SetActive(true);
                    }
                }
                //设置模型初始位置
                res.ResetTransform();
                //开启乐器图片提示
                if (OnFoundOverEvent != null)
                {
                    OnFoundOverEvent.Invoke(arg);
                }
            }
            else
            {
                //如果没有匹配上隐藏相关模型
                res.gameObject.SetActive(false);
                //关闭模型
                foreach (SArResourceEntity entity in res.Resources)
                {
                    if (entity.BindResource != null)
                    {
                        entity.BindResource.gameObject.SetActive(false);
                    }
                }
            }
            showCoroutine = null;
            yield break;

        }

    }
}
