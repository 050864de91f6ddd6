/*
 * Runs one voice-keyword prompt as a control step: after an optional delay it sends the keyword
 * list out through SystemMessageHandle, listens for a reply, and turns the outcome into a success
 * or failure clip or scene swap. Play starts the playAnsyc coroutine, which either times out into
 * a failure or is stopped early by onGetSystemMessage when a 1034 message arrives; both routes end
 * in onMatchingResult. The isVoiceClose flag and the OnRevMessage subscription are shared by the
 * coroutine, the handler, onMatchingResult and Quit, so the 1035 message goes out at most once per
 * session, however it ends.
 */
using Assets.Script.CybeVan.Adapter;
using CybeVan.Attribute;
using CybeVan.Core.Input;
using CybeVan.Core.Tool;
using CybeVan.Model;
using CybeVan.Scene;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace CybeVan.GeneralControl
{
    /// <summary>
    /// 语音匹配
    /// </summary>
    [Serializable]
    public class VoiceGeneralControl:BaseControl
    {
        /// <summary>
        /// Seconds of listening, counted after the activation delay; with the defaults of 5 and 15,
        /// a silent prompt fails 20 seconds after Play.
        /// </summary>
        [CybeVan.Attribute.Label("等待语音时间")]
        [SerializeField]
        private float waitTimeFail = 15;      

        /// <summary>
        /// 语音关键字
        /// </summary>
        [CybeVan.Attribute.Label("关键字 以 | 分隔开")]
        [SerializeField]
        private string keyword;

        /// <summary>
        /// 激活延迟
        /// </summary>
        [CybeVan.Attribute.Label("激活延迟")]
        [SerializeField]
        private float deplayPlayTime=5;

        /// <summary>
        /// When true, ARStandInput is stopped from the start of the delay until a reply, timeout or
        /// Quit. Each of those paths clears the stop whether or not this flag set it.
        /// </summary>
        [SerializeField]
        [CybeVan.Attribute.Label("中断所有输入")]
        private bool isStopAllInputEvent = true;

        /// <summary>
        /// Set false once the 1033 message has gone out, and back to true when the 1035 message is
        /// sent, so that message is never sent twice for one session.
        /// </summary>
        private bool isVoiceClose=true;

        [SerializeField]
        [Label("成功切换动画")]
        private AnimationClip successPlayClip;

        [CybeVan.Attribute.Label("成功过场后跳入")]
        [SerializeField]
        private AnimationClip successPlayOverJumpClip;

        [SerializeField]
        [Label("失败过场后跳入")]
        private AnimationClip failPlayOverJumpClip;

        [SerializeField]
        [Label("失败切换动画")]
        private AnimationClip failPlayClip;

        //切换场景
        [SerializeField]
        [Label("成功切换场景")]
        private ARScene successJumpScene;

        //切换场景
        [SerializeField]
        [Label("失败切换场景")]
        private ARScene failJumpScene;

        /// <summary>
        /// Kept so the reply handler and Quit can stop the countdown; cleared when the countdown
        /// ends or is stopped.
        /// </summary>
        protected Coroutine playCoroutine = null;

        public override void Quit()
        {
            base.Quit();
            // Quitting mid-listen stops the countdown, unhooks the handler and closes the session,
            // so no result is raised at all.
            if (mono != null)
            {
                if (playCoroutine != null)
                    mono.StopCoroutine(playCoroutine);
            }

            SystemMessageHandle.OnRevMessage -= onGetSystemMessage;
            if (!isVoiceClose)
            {
                SystemMessageHandle.SendMessage("{'what':1035,'data':''}");
                isVoiceClose = true;
            }
            
            CybeVanLogger.LogFormat("this is quit,the voice is stop...");
            Singletion<ARStandInput>.Instance.Stop = false;
           
        }

        public override void ReSet()
        {
            base.ReSet();
        }

        public override void Play(bool isForce)
        {
            // mono must already be set, since it hosts the coroutine; the coroutine is started
            // before base.Play runs.
            playCoroutine = mono.StartCoroutine(playAnsyc());
            base.Play(isForce);
        }

        protected IEnumerator playAnsyc()
        {
            if (isStopAllInputEvent)
                Singletion<ARStandInput>.Instance.Stop = true;
            if (deplayPlayTime > 0)
            {
                yield return new WaitForSeconds(deplayPlayTime);
            }
            //关键字
            float releseTime = 0;
            // Each keyword is wrapped in single quotes and the results are comma-joined: keyword
            // "yes|ok" gives 'yes','ok', and the message sent becomes
            // {'what':1033,'data':{'userwords':{'userword':[{'name':'CybeVan','words':['yes','ok']}]}}}.
            string[] keys = keyword.Split(new char[] { '|' });
            string keys2 = keyword;
            if (keys != null && keys.Length > 0)
            {
                for (int i = 0; i < keys.Length; i++)
                {
                   keys[i]= "'" + keys[i] + "'";
                }
                keys2 = String.Join(",", keys);
            }

            keys2 = "{'userword':[{'name':'CybeVan','words':[" + keys2 + "]}]}";
            keys2 = "{'what':1033,'data':"+ "{'userwords':" + keys2+"}}";
            SystemMessageHandle.SendMessage(keys2);
            CybeVanLogger.LogFormat("send message is {0}", keys2);
            isVoiceClose = false;
            // The handler is attached only after the message is sent. Whichever of timeout, reply
            // or Quit comes first removes it again.
            SystemMessageHandle.OnRevMessage += onGetSystemMessage;

            //15s未接收语音
            while (releseTime < waitTimeFail)
            {
                releseTime += Time.deltaTime;
                yield return 1;
            }

            CybeVanLogger.LogFormat("this is can deplay no call ,the voice is stop");
            Singletion<ARStandInput>.Instance.Stop = false;
            SystemMessageHandle.OnRevMessage -= onGetSystemMessage;
            if (!isVoiceClose)
            {
                SystemMessageHandle.SendMessage("{'what':1035,'data':''}");
                isVoiceClose = true;
            }
            // Reached only when no reply stopped the coroutine first, so a timeout counts as a
            // failed match.
            onMatchingResult(false);
            playCoroutine = null;
        }

        private void onGetSystemMessage(int i,string s,object args)
        {
            if (i == 1034)
            {
                // Stopping the countdown here keeps the timeout path from reporting a second,
                // failing result.
                if (mono != null && playCoroutine != null)
                {
                    mono.StopCoroutine(playCoroutine);
                    playCoroutine = null;
                }

                CybeVanLogger.LogFormat("voice get message is {0}", args);
                //接收到消息后立刻停止语音
               Singletion<ARStandInput>.Instance.Stop = false;
                CybeVanLogger.LogFormat("args is {0}", args);
                // Args that are not an IList count as a failure. Each item's text is compared
                // exactly with each raw keyword, without the quotes added for sending: keyword
                // "yes|ok" with args ["maybe","ok"] succeeds, and later items never undo a match.
                IList list= args as IList;
                bool isSuccess = false;
                if (list != null)
                {
                    for (int j = 0; j < list.Count; j++)
                    {
                        string v=list[j].ToString();
                       string[] keys=keyword.Split(new char[] { '|' });
                        foreach(var k in keys)
                        {
                            if (k == v)
                            {
                                isSuccess = true;
                                break;
                            }
                        }
                    }

                    CybeVanLogger.LogFormat("voice result is {0}", isSuccess);
                }

                onMatchingResult(isSuccess);
            }
        }

        private void onMatchingResult(bool  success)
        {
            // Unhooks and closes the session here as well, because the reply handler reaches this
            // point without doing either itself.
            SystemMessageHandle.OnRevMessage -= onGetSystemMessage;
            if (!isVoiceClose)
            {
                SystemMessageHandle.SendMessage("{'what':1035,'data':''}");
                isVoiceClose = true;
            }

            if (success)
            {
                if (successPlayClip != null)
                {
                   // A success clip plays when the model has a matching control, and jumps on to
                   // the follow-up clip when one is set; with a success clip set the success scene
                   // is never used.
                   AnimPlayControl cc= target[successPlayClip.name];
                    if (cc != null)
                    {
                        if (successPlayOverJumpClip != null)
                        {
                            cc.IsDeplayJump = true;
                            cc.JumpAnimation = successPlayOverJumpClip.name;
                        }
                        cc.Play(true);
                    }

                }
                else
                {
                    if (successJumpScene != null)
                    {
                        successJumpScene.Handle.SwapScene(successJumpScene);
                    }
                }
            }
            else
            {
                //失败切换场景
                if (failJumpScene != null)
                {
                    // The failure scene wins over the failure clip; the current scene is closed
                    // before the swap, so the failure scene may be the current one.
                    target.Scene.Close();
                    failJumpScene.Handle.SwapScene(failJumpScene);
                }
                else if (failPlayClip != null)
                {
                    // The failure clip always jumps on when it ends, to failPlayOverJumpClip if
                    // that is set, otherwise to the clip named by state.
                    AnimPlayControl cc = target[failPlayClip.name];
                    if (cc != null)
                    {
                        cc.IsDeplayJump = true;
                        if (failPlayOverJumpClip != null)
                            cc.JumpAnimation = failPlayOverJumpClip.name;
                        else
                            cc.JumpAnimation = state.name;
                        cc.Play(true);
                    }

                }
            }

            CybeVanLogger.LogFormat("voice call result is {0}", success);
        }
    }
}
