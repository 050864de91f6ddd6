/*
 * Shows a two-button panel in which each button toggles its own text and sound: chBtn shows chText
 * with pyText and plays chSound, and enBtn shows enText and plays enSound. On invoke both sounds
 * stop and showUi resets the panel: both buttons are visible, all texts hidden, both flags false
 * and fresh listeners attached. Pressing one button hides the other side's text, stops its sound
 * and clears its flag, so at most one text group and one sound are active. Pressing the same
 * button again hides its text and stops its sound.
 */
using ElnoTor.Action;
using ElnoTor.Attribute;
using ElnoTor.Core;
using ElnoTor.Event;
using ElnoTor.Resource;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DraraRaDK.Action.General.privifen
{
    [AddComponentMenu("行为/中英文Ui")]
    public class SArActionChEnUi : SArActionAbstract
    {
        static public SArActionChEnUi Ui
        {
            get;
            private set;
        }
        [SerializeField]
        Button chBtn;
        [SerializeField]
        Button enBtn;
        [SerializeField]
        Text chText;
        [SerializeField]
        Text enText;
        [SerializeField]
        Text pyText;
        [SerializeField]
        AudioSource chSound;
        [SerializeField]
        AudioSource enSound;
        /// <summary>
        /// These flags record whether each side is showing, so the next press of that button turns
        /// it off instead of on.
        /// </summary>
        private bool chEnable;
        private bool enEnable;

        protected override void onInvoke(ISArEventArg arg, SArActionPamram[] pamrams)
        {
            // Stopping both sounds first keeps a clip from the last showing from running on after
            // the panel is reset.
            chSound.Stop();
            enSound.Stop();
            showUi();
            SArLog.Log("ChEnUi");
        }
        /// <summary>
        /// Hides each text and button, then the panel's own GameObject; showUi turns the buttons
        /// back on but does not reactivate the panel itself.
        /// </summary>
        void closeBtn()
        {
            chText.gameObject.SetActive(false);
            enText.gameObject.SetActive(false);
            pyText.gameObject.SetActive(false);
            enBtn.gameObject.SetActive(false);
            chBtn.gameObject.SetActive(false);
            this.gameObject.SetActive(false);
        }
        /// <summary>
        /// Listeners are cleared before being added so repeated shows don't stack handlers and play
        /// a clip twice; both texts start hidden, and so do their toggles.
        /// </summary>
        public void showUi()
        {
            Canvas canvas = GetComponent<Canvas>();
            chEnable = false;
            enEnable = false;
            enBtn.onClick.RemoveAllListeners();
            chBtn.onClick.RemoveAllListeners();
            enBtn.gameObject.SetActive(true);
            chBtn.gameObject.SetActive(true);
            chText.gameObject.SetActive(false);
            pyText.gameObject.SetActive(false);
            enText.gameObject.SetActive(false);
            //设置button监听者
            chBtn.onClick.AddListener(delegate () {
                if (!chEnable)
                {
                    enText.gameObject.SetActive(false);
                    chText.gameObject.SetActive(true);
                    pyText.gameObject.SetActive(true);
                    if (enSound.isPlaying)
                    {
                        enSound.Stop();
                    }
                    // A side with no clip assigned still shows its text; only playback is skipped.
                    if (chSound.clip != null)
                    {
                        // Loop and volume are forced on every press, so the clip plays once at
                        // volume 1 whatever the source was set to.
                        chSound.loop = false;
                        chSound.volume = 1f;
                        chSound.Play();
                        SArLog.Log("chsound");
                    }
                    chEnable = true;
                }
                else
                {
                    chText.gameObject.SetActive(false);
                    pyText.gameObject.SetActive(false);
                    if (chSound.isPlaying)
                    {
                        chSound.Stop();
                    }
                    chEnable = false;
                }
                // Any chBtn press clears enEnable, so the next enBtn press shows enText again
                // rather than hiding it; for example, en shown, then ch pressed, then en pressed
                // shows en again.
                enEnable = false;
            });
            enBtn.onClick.AddListener(delegate () {
                if (!enEnable)
                {
                    chText.gameObject.SetActive(false);
                    pyText.gameObject.SetActive(false);
                    enText.gameObject.SetActive(true);
                    if (chSound.isPlaying)
                    {
                        chSound.Stop();
                    }
                    if (enSound.clip != null)
                    {
                        enSound.loop = false;
                        enSound.volume = 1f;
                        enSound.Play();
                    }
                    enEnable = true;
                }
                else
                {
                    enText.gameObject.SetActive(false);
                    if (enSound.isPlaying)
                    {
                        enSound.Stop();
                    }
                    enEnable = false;
                }
                chEnable = false;
            });

        }

    }
}
