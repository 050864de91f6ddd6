/*
 * Drives a bilingual name card. ShowUi fills the texts from an IZyWJm node, rebinds both buttons
 * to that node and opens the panel with both languages hidden, while CloseUi stops the sound and
 * hides everything. The flags chEnable and enEnable are shared by the two click handlers, which
 * keep at most one language showing. Every press goes through play, which stops the current sound
 * and notifies SubjectNotify before any new clip starts.
 */
using Assets.PriveDorLib.Tool;
using Assets.ZalroVanLib.Interface;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.ZalroVanLib.Controler
{
    /// <summary>
    /// The Chinese/English panel of a card: a Chinese and an English button, each showing its
    /// name and intro text and playing its sound. Pressing one tells the observers of ChEnUi, so
    /// the model's narration stops.
    /// </summary>
    public class ChEnUi : MonoBehaviour, IUiBind
    {
        /// <summary>
        /// Set in Awake to the panel that woke last. OnDestroy clears it only while it still points
        /// at this object, so destroying an older panel does not drop a newer one.
        /// </summary>
        public static ChEnUi Ui
        {
            get;
            private set;
        }

        [SerializeField]
        private Button chBtn;
        [SerializeField]
        private Button enBtn;
        [SerializeField]
        private Text chText;
        [SerializeField]
        private Text enText;
        [SerializeField]
        private Text pyText;
        [SerializeField]
        private Text chIntroText;
        [SerializeField]
        private Text enIntroText;
        [SerializeField]
        private AudioSource sound;

        /// <summary>
        /// Toggle state of each language. ShowUi resets both to false, so the first press on a new
        /// card always turns its language on.
        /// </summary>
        private bool chEnable;
        private bool enEnable;

        public AudioSource Sound { get { return sound; } }

        void Awake()
        {
            Ui = this;
            // The panel starts hidden until ShowUi is called.
            CloseUi();
        }

        void OnDestroy()
        {
            if (Ui == this)
            {
                Ui = null;
            }
        }

        public void ShowUi(IZyWJm node)
        {
            // Stops the previous card's clip before the texts change to the new node.
            sound.Stop();
            chText.text = node.ChName;
            enText.text = node.EnName;
            pyText.text = node.ChPyName;
            setText(chIntroText, node.ChIntroText);
            setText(enIntroText, node.EnIntroText);
            // Must come before the panel opens, so the buttons play the new node's clips and not
            // the last card's.
            BindEvent(node);
            showCh(false);
            showEn(false);
            chEnable = false;
            enEnable = false;
            chBtn.gameObject.SetActive(true);
            enBtn.gameObject.SetActive(true);
            gameObject.SetActive(true);
        }

        public void CloseUi()
        {
            sound.Stop();
            showCh(false);
            showEn(false);
            chBtn.gameObject.SetActive(false);
            enBtn.gameObject.SetActive(false);
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Each button toggles its language: on, it hides the other language and plays its own
        /// sound; off, it hides its texts and stops the sound.
        /// </summary>
        public void BindEvent(IZyWJm node)
        {
            // Null when the node does not implement ICuckooDataChild; both handlers then play at
            // volume 1.
            ICuckooDataChild volumes = node as ICuckooDataChild;
            chBtn.onClick.RemoveAllListeners();
            enBtn.onClick.RemoveAllListeners();
            chBtn.onClick.AddListener(delegate ()
            {
                chEnable = !chEnable;
                enEnable = false;
                showEn(false);
                showCh(chEnable);
                // Example: the first press sets chEnable to true, hides the English texts and
                // plays ChMusic at ChVolume. A second press sets it to false, so play gets a null
                // clip, stops the sound and starts nothing.
                play(chEnable ? node.ChMusic : null, volumes == null ? 1 : volumes.ChVolume);
            });
            enBtn.onClick.AddListener(delegate ()
            {
                enEnable = !enEnable;
                chEnable = false;
                showCh(false);
                showEn(enEnable);
                play(enEnable ? node.EnMusic : null, volumes == null ? 1 : volumes.EnVolume);
            });
        }

        void play(AudioClip clip, float volume)
        {
            sound.Stop();
            // Placed before the clip check, so a press that turns a language off also notifies.
            Singletion<SubjectNotify>.Instance.Notify(this, null);
            if (clip != null)
            {
                sound.clip = clip;
                sound.loop = false;
                sound.volume = volume;
                sound.Play();
            }
        }

        void showCh(bool show)
        {
            chText.gameObject.SetActive(show);
            pyText.gameObject.SetActive(show);
            // The intro texts are optional and skipped when unassigned; chText and pyText are used
            // without a check.
            if (chIntroText != null) chIntroText.gameObject.SetActive(show);
        }

        void showEn(bool show)
        {
            enText.gameObject.SetActive(show);
            if (enIntroText != null) enIntroText.gameObject.SetActive(show);
        }

        static void setText(Text text, string value)
        {
            if (text != null)
            {
                text.text = value;
            }
        }
    }
}
