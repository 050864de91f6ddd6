/*
 * Runs a model's appearance sequence. Init stores the host MonoBehaviour, the model and the audio
 * sources and prepares the music and effects. The Show coroutine then starts them, runs the
 * appearance chosen by showModel and ends them when it finishes. Stop ends the music, the effects
 * and the current appearance early.
 */
using System;
using System.Collections;
using CybeVan.Attribute;
using CybeVan.GeneralControl;
using CybeVan.Model;
using CybeVan.Model.ShowMode;
using UnityEngine;

namespace CybeVan.Control
{
    [Serializable]
    public class ShowModelControl
    {
        [Label("出现方式")]
        [SerializeField]
        private ShowFactory.ShowMode showModel = ShowFactory.ShowMode.Node;

        [SerializeField]
        [Label("出现使用时间")]
        private float useTime;

        [Label("出现时播放音频")]
        [SerializeField]
        private ModelMusicGroundControl music;
        [Collection("出现时特效", typeof(EffectGeneralControl), true, true, true, true)]
        [SerializeField]
        [ObjectDefineDraw]
        private EffectCollectoin effect;

        [SerializeField]
        [Label("底部出现方块盒")]
        private GameObject depthCube;
        private MonoBehaviour mono;
        private ARModel model;
        private AudioSource modelAudioSource;
        private AudioSource effectAudioSource;

        private Show show = null;

        public ShowFactory.ShowMode Mode { get { return showModel; } }

        public void Init(MonoBehaviour mono, ARModel model, AudioSource modelAudioSource, AudioSource effectAudioSource)
        {
            this.mono = mono;
            this.model = model;
            this.modelAudioSource = modelAudioSource;
            this.effectAudioSource = effectAudioSource;
            if (music != null)
                music.Init(mono, model, null, null, null, modelAudioSource, effectAudioSource);
            if (effect != null)
                effect.WhileRun(o => o.Init(mono, model, null, null, null, modelAudioSource, effectAudioSource));
        }

        public IEnumerator Show()
        {
            if (music != null)
                music.Play(true);
            if (effect != null)
                effect.WhileRun(o => o.Play(true));


            // Yielding the nested coroutine waits until ShowModel finishes. A mode that the
            // factory maps to null still lasts useTime seconds, so the music and effects run for
            // the same time as they would with an appearance.
            show = ShowFactory.Get(showModel);

            if (show != null)
                yield return mono.StartCoroutine(show.ShowModel(mono, model, depthCube, useTime));
            else
                yield return new WaitForSeconds(useTime);


            if (music != null)
                music.Quit();
            if (effect != null)
                effect.WhileRun(o => o.Quit());

            if (show != null)
                show.Quit();

            

        }

        public void Stop()
        {
            if (music != null)
                music.Quit();
            if (effect != null)
                effect.WhileRun(o => o.Quit());
            if (show != null)
            {
                show.Quit();
                // Clearing the reference makes a second Stop skip Quit on the appearance; the Show
                // coroutine does not clear it, so a Stop after a finished show quits it again.
                show = null;
            }
        }
    }
}
