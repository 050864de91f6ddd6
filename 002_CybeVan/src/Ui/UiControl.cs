/*
 * A panel that adds its own AudioSource for the music controller at Awake. It also records whether
 * each direct child carrying a Graphic is active. Open optionally passes data to every receiver,
 * activates the panel and starts the music. Close puts the recorded child states back and hides
 * the panel, so a reopened panel looks as it did at start.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using CybeVan.Core;
using CybeVan.Attribute;
using CybeVan.Ui;

namespace CybeVan.Ui
{
    public class UiControl : ARMonoBehaviour
    {
        [ObjectDefineDraw("音乐播放控制器")]
        [SerializeField]
        public CybeVan.GeneralControl.BackMusicGroundControl musicControl = new CybeVan.GeneralControl.BackMusicGroundControl();

        private AudioSource musicPlayer;
        [SerializeField]
        [Collection("接受数据", typeof(UiRevData), true, true, true, true, false)]
        [ObjectDefineDraw]
        private UiRevData.UiRevDataCollection revData = new UiRevData.UiRevDataCollection();

        private class InitState
        {
            public Graphic control;
            public bool state;
        }

        private List<InitState> states = new List<InitState>();

        protected override void Awake()
        {
            base.Awake();
            init();
        }

        private void init()
        {
            // playOnAwake is off, so sound starts only through musicControl.Play.
            musicPlayer = gameObject.AddComponent<AudioSource>();
            musicPlayer.playOnAwake = false;

            musicControl.Init(this, null, null, null,  musicPlayer, null, null);

            for (int i = 0; i < transform.childCount; i++)
            {
                Transform u = transform.GetChild(i);
                Graphic g = u.GetComponent<Graphic>();
                // Only direct children are recorded; deeper graphics are not restored by Close.
                if (g != null) states.Add(new InitState() { control = g, state = g.gameObject.activeSelf });
            }
        }

        public void OpenOtherGroup(UiControl group)
        {
            group.Open();
        }

        public void Open(UiSetData.UiSetDataCollection target)
        {
            // Every receiver gets the data before the panel becomes active.
            revData.WhileRun(o => o.SetData(target));
            Open();
        }

        public void Open()
        {
            if (!this.gameObject.activeSelf)
            {
                this.gameObject.SetActive(true);
            }
            if (musicControl != null) musicControl.Play(true);
        }

        public void Toggle()
        {
            // Open after activation finds the object active already, so it only plays the music.
            if (!this.gameObject.activeSelf)
            {
                this.gameObject.SetActive(true);
                Open();
            }
            else
            {
                Close();
                this.gameObject.SetActive(false);
            }
        }

        public void Close()
        {
            foreach (var state in states)
            {
                // Restores each child's recorded state, whatever it was changed to while open.
                state.control.gameObject.SetActive(state.state);
            }
            this.gameObject.SetActive(false);
        }
    }
}
