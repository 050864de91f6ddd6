/*
 * Plays audio from a resource when the action is invoked, with audioCoroutine allowing one run at
 * a time. playAudio restores the resource, waits delay seconds and takes the AudioSource from the
 * resource's own GameObject. It then loads the named entry through a helper, binds the loaded data
 * to that AudioSource and plays it. The handle is cleared at the end of the run or on disable,
 * which lets the next invoke start again.
 */
using ElnoTor.Action;
using ElnoTor.Attribute;
using ElnoTor.Core;
using ElnoTor.Event;
using ElnoTor.Resource;
using System.Collections;
using UnityEngine;
using ElnoTor.Resource;
using System.Collections.Generic;
using ElnoTor.Attribute;
namespace DraraRaDK.Action.General.privifen
{
    public class SArActionAudioPlay : SArActionAbstract
    {
        [SArResourePamramDraw(true,true,true)][SerializeField]
        SArResourcePamram pamram;
        Coroutine audioCoroutine;
        AudioSource audio;
        SArResource audioRes;
        float delay;

        /// <summary>
        /// The override has an empty body, so the base pOnInvokeStart step does not run for this
        /// action.
        /// </summary>
        protected override void pOnInvokeStart(ISArEventArg arg, SArActionPamram[] pamrams)
        {
            
        }
        protected override void onInvoke(ISArEventArg arg, SArActionPamram[] pamrams)
        {
            if(audioCoroutine == null)
            {
                audioCoroutine = SArTaskManager.Run(playAudio());
            }
            
        }

        IEnumerator playAudio()
        {
            
            SArLog.Log("Audio Coroutine");
            if (pamram == null || pamram.Resouce == null)
            {
                SArLog.LogError("not set args");
            }
            //设置播放器播放相关内容
            if (pamram.Resouce != null)
            {

            
                audioRes = pamram.Resouce;
                audioRes.Resotre();
                yield return new WaitForSeconds(delay);
                audio = audioRes.GetComponent<AudioSource>();
                SArLog.Log(pamram.Uri);
                using (SArResourceHelper h = pamram.Resouce.GetByName(pamram.NameSpace,pamram.Uri))
                {
                    yield return h.Coroutine;
                    h.Data.BindResource<AudioSource>(audio);
                }
                // Play runs only after the binding above and after the helper has been disposed at
                // the end of its using block.
                audio.Play();
            }
            audioCoroutine = null;
            yield break;

        }
        
        protected override void OnDisable()
        {
            base.OnDisable();
            if(audioCoroutine != null)
            {
                audioCoroutine = null;
            }
        }

    }
}
