using ElnoTor.Action;
using ElnoTor.Event;
using ElnoTor.Resource;
using System;
using UnityEngine;
using UnityEngine.UI;
using ElnoTor.Attribute;
using ElnoTor.Core;
using ElnoTor.Event;

namespace ElnoTor.Action.General
{
    public class SArActionEffect : SArActionAbstract
    {
        float delayed;
        float liveTime;
        GameObject effect;
        GameObject pos;
        [SArResourePamramDraw(true, true, true)]
        [SerializeField]
        SArResourcePamram pamram;
        Coroutine effectCoroutine;
        //播放特效事件
        protected override void onInvoke(ISArEventArg arg, SArActionPamram[] pamrams)
        {
            // A missing parameter is only logged; the resource is fetched and released at once
            // with nothing done in between.
            if (pamram == null || pamram.Resouce == null)
            {
                SArLog.Log("pamram error");
            }
            else
            {
                using (SArResourceHelper h = pamram.Resouce.GetByName(pamram.NameSpace,pamram.Uri))
                {
                    
                }
            }
        }
    }
}
