/*
 * Plays a named clip on the Animation component of a loaded resource when the action is invoked.
 * onInvoke starts playAnim through SArTaskManager and keeps the handle in animCoroutine, which
 * blocks further runs until playAnim or OnDisable clears it. playAnim waits for the resource
 * helper and then the configured delay. It sets the wrap mode, plays the clip and raises
 * onAnimStart, then polls each frame until the clip stops or its normalized time reaches 1, and
 * raises onAnimOver. The component passes itself as the event argument, and Sender returns its own
 * GameObject.
 */
using ElnoTor.Action;
using ElnoTor.Attribute;
using ElnoTor.Core;
using ElnoTor.Event;
using ElnoTor.Resource;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DraraRaDK.Action.General.privifen
{
    public class SArActionAnimPlay : SArActionAbstract, IDisposable, IDisposableEx, ISArEventArg
    {
        Animation anim;
        [SerializeField]
        float delay;
        SArResource animRes;
        [SerializeField]
        SArEvent onAnimOver;
        [SerializeField]
        SArEvent onAnimStart;
        [SerializeField]
        [SArResourePamramDraw(true,true,true)]
        SArResourcePamram pamram;
        Coroutine animCoroutine;
        AnimationState animstate;
        void IDisposableEx.ReSetDisposable() { }
        protected override void pOnInvokeStart(ISArEventArg arg, SArActionPamram[] pamrams)
        {
            base.pOnInvokeStart(arg, pamrams);
        }

        protected override void onInvoke(ISArEventArg arg, SArActionPamram[] pamrams)
        {
            // One playback at a time; invokes during the load, the delay or the clip are ignored.
            if (animCoroutine == null)
            {
                animCoroutine = SArTaskManager.Run(playAnim());
            }
        }

        IEnumerator playAnim()
        {
            // The helper's using scope spans the whole playback, so it is disposed only after
            // onAnimOver fires or after the early exit below.
            using (SArResourceHelper h = pamram.Resouce.GetByName(pamram.NameSpace,pamram.Uri))
            {
                yield return h.Coroutine;
                if (h == null || pamram.Resouce == null)
                {
                    SArLog.Log("null pamram");
                    animCoroutine = null;
                    yield break;
                }

                yield return new WaitForSeconds(delay);

                // The Animation is looked up on the loaded resource's GameObject; when it has
                // none, neither event fires and the run just ends.
                anim = h.Data.Resource.gameObject.GetComponent<Animation>();
                if (anim != null)
                {
                    anim.wrapMode = pamram.AnimPlayMode;
                    // The state is cached so the wait loop can read its normalizedTime each frame
                    // without indexing the Animation again.
                    animstate = anim[pamram.AnimClipName];
                    anim.Play(pamram.AnimClipName);
                    SArLog.Log(anim.name + "播放器");
                    SArLog.Log(pamram.AnimClipName + "Play");
                    onAnimStart.Invoke(this);
                    // Over is raised when the clip ends (or, held or looped, reaches its end).
                    while (anim.IsPlaying(pamram.AnimClipName) && animstate.normalizedTime < 1.0f)
                    {
                        yield return 1;
                    }
                    onAnimOver.Invoke(this);
                }
            }
            // Clearing the handle lets onInvoke start the next playback; the early exit above
            // clears it the same way.
            animCoroutine = null;
            yield break;
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            if (animCoroutine != null)
            {
                // Dropping the handle on disable lets the next invoke after re-enabling start a
                // new playback.
                animCoroutine = null;
            }
        }

        public void Dispose()
        {
            
        }

        public GameObject Sender
        {
            get { return gameObject; }
        }
    }
}
