/*
 * Spawns a timed copy of a resource as an effect when invoked, with effectCoroutine tracking one
 * effect at a time. playEffect waits for the resource helper and then for delayed seconds. It
 * instantiates the loaded object at the bind path's position and rotation, parents it there and
 * activates it. After liveTime seconds it destroys the copy and clears the handle.
 */
using ElnoTor.Action;
using ElnoTor.Event;
using ElnoTor.Resource;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using ElnoTor.Attribute;
using ElnoTor.Core;
using ElnoTor.Event;

namespace ElnoTor.Action.General
{
    public class SArActionEffect : SArActionAbstract
    {
        [SerializeField]
        float delayed;
        [SerializeField]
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
            // A missing parameter is only logged; one effect plays at a time.
            if (pamram == null || pamram.Resouce == null)
            {
                SArLog.Log("pamram error");
            }
            else if (effectCoroutine == null)
            {
                effectCoroutine = SArTaskManager.Run(playEffect());
            }
        }

        IEnumerator playEffect()
        {
            using (SArResourceHelper h = pamram.Resouce.GetByName(pamram.NameSpace,pamram.Uri))
            {
                yield return h.Coroutine;
                yield return new WaitForSeconds(delayed);
                // A copy of the effect plays at the bind path, and is removed after its life time.
                pos = pamram.BindPath;
                effect = (GameObject)GameObject.Instantiate(h.Data.Resource, pos.transform.position, pos.transform.rotation);
                // SetParent keeps the world pose by default, so the copy stays at the spawn pose
                // and then follows the bind path's transform.
                effect.transform.SetParent(pos.transform);
                effect.SetActive(true);
            }
            yield return new WaitForSeconds(liveTime);
            Destroy(effect);
            effectCoroutine = null;
        }
    }
}
