/*
 * When invoked, this action finds three Text children and two AudioSource children of the
 * configured canvas by their object names, then runs a coroutine through SArTaskManager. The
 * coroutine loads the Chinese and then the English resource, binding each to its audio source once
 * loaded. Afterwards it writes the three configured strings into the texts while leaving those
 * text objects inactive. A stored coroutine handle keeps a second run from starting while one is
 * still going.
 */
using ElnoTor;
using ElnoTor.Action;
using ElnoTor.Attribute;
using ElnoTor.Core;
using ElnoTor.Event;
using ElnoTor.Resource;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace DraraRaDK.Action.General.privifen
{
    public class SArActionUiDataControl : SArActionAbstract
    {

        [SerializeField]
        private string chName;

        [SerializeField]
        private string cnPyName;

        [SerializeField]
        private string enName;

        private Text chText;

        private Text enText;

        private Text pytext;

        private AudioSource uiChAudio;

        private AudioSource uiEnAudio;


        [SerializeField]
        [SArResourePamramDraw(true,true,true)]
        private SArResourcePamram chpamram;

        [SArResourePamramDraw(true, true, true)]
        [SerializeField]
        private SArResourcePamram enpamram;

        private Coroutine uidataCoroutine;

        private AudioClip ChMusic;

        private AudioClip EnMusic;

        [SerializeField]
        private Canvas canvas;

        protected override void pOnInvokeStart(ISArEventArg arg, SArActionPamram[] pamrams)
        {
            base.pOnInvokeStart(arg, pamrams);
            // Runs before onInvoke on every Invoke, so these fields are set before the coroutine
            // reads them; Find returns null for a missing child name, and GetComponent on that
            // null throws.
            chText = canvas.gameObject.transform.Find("chName").GetComponent<Text>();
            enText = canvas.gameObject.transform.Find("enName").GetComponent<Text>();
            pytext = canvas.gameObject.transform.Find("pyName").GetComponent<Text>();
            uiChAudio = canvas.gameObject.transform.Find("chBtn").GetComponent<AudioSource>();
            uiEnAudio = canvas.gameObject.transform.Find("enBtn").GetComponent<AudioSource>();
        }

        protected override void onInvoke(ISArEventArg arg, SArActionPamram[] pamrams)
        {
            // Later invokes during a run only log; the handle is cleared when the coroutine
            // finishes.
            if (uidataCoroutine==null)
            {
                uidataCoroutine = SArTaskManager.Run(uidatacontrol());
            }
            SArLog.Log?.Invoke("ui control");
        }

        private IEnumerator uidatacontrol()
        {
            SArLog.Log?.Invoke(chpamram.Uri);
            using (SArResourceHelper get1 = chpamram.Resouce.GetByName(chpamram.NameSpace, chpamram.Uri))
            {
                // Waits for the load before binding; the using block disposes the helper right
                // after, and the English load starts only when this one is done.
                yield return get1.Coroutine;
                SArLog.Log?.Invoke("get1");
                get1.Data.BindResource(uiChAudio);
            }

            SArLog.Log?.Invoke(enpamram.Uri);
            using (SArResourceHelper get2 = enpamram.Resouce.GetByName(enpamram.NameSpace, enpamram.Uri))
            {
                yield return get2.Coroutine;
                SArLog.Log?.Invoke("get2");
                get2.Data.BindResource(uiEnAudio);
            }
            SArLog.Log?.Invoke(chpamram.Resouce.name);
            SArLog.Log?.Invoke(chName);
            SArLog.Log?.Invoke(chText);
            chText.gameObject.SetActive(false);
            enText.gameObject.SetActive(false);
            pytext.gameObject.SetActive(false);
            chText.text = chName;
            enText.text = enName;
            pytext.text = cnPyName;


            SArLog.Log?.Invoke("data control");
            uidataCoroutine = null;
        }





    }
}
