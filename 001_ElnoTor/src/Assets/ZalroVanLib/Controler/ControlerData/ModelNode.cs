/*
 * Holds the setup for one model prefab and plays it when it is shown or tapped: its animations,
 * one-time effects, background music and vibration. Lost puts the prefab back afterwards. Play
 * increments the show counter and runs the play coroutine on the caller's MonoBehaviour, which
 * also holds the lazily created effect and background audio sources. With the built-in Select,
 * animation 0 plays on a show, and clicks cycle through the rest using clickCount, which is kept
 * across calls. Effects fire once until Init clears the flag, because Lost does not reset it.
 */
using Assets.ZalroVanLib.Interface;
using Assets.PriveDorLib.Tool;
using System;
using System.Collections;
using System.Collections.Generic;
using Vuforia.Ui;

using UnityEngine;

namespace Assets.ZalroVanLib.Controler.ControlerData
{
    [Serializable]
    public class ModelNode : IAnimationSelect
    {
        [SerializeField]
        private GameObject prefab;

        /// <summary>
        /// Taken from, or added to, the MonoBehaviour passed to Play, so it stays null until a play
        /// reaches that step; Lost checks for that.
        /// </summary>
        private AudioSource backAudioSource;

        [SerializeField]
        private MusicNode backMusicNode;

        [SerializeField]
        private float backMusicValue = 0.5f;

        [SerializeField]
        private bool isVibrate;

        [SerializeField]
        private float vibrateDeplayTime = -1;

        [SerializeField]
        private float vibrateTime = -1;

        [SerializeField]
        private List<AnimationNode> animations = new List<AnimationNode>();

        [SerializeField]
        private bool isClickvibrate;

        /// <summary>
        /// Local position, scale and rotation that Lost writes back onto the prefab.
        /// </summary>
        [SerializeField]
        private Vector3 position;

        [SerializeField]
        private Vector3 scale;

        [SerializeField]
        private Quaternion rotation;

        [SerializeField]
        private AudioClip chMusic;

        [SerializeField]
        private AudioClip enMusic;

        [SerializeField]
        private List<EffectNode> effectNodes = new List<EffectNode>();

        /// <summary>
        /// Index of the next click animation. It starts at 1 because index 0 is the non-click one,
        /// and every non-click play and every Lost reset it to 1.
        /// </summary>
        private int clickCount = 1;

        /// <summary>
        /// Delay in seconds before the prefab is shown; zero or a negative value means no wait.
        /// </summary>
        [SerializeField]
        private float modelDeplayTime = -1;

        /// <summary>
        /// Set after the effect nodes run so later plays skip them; only Init clears it.
        /// </summary>
        private bool isPlayEffectNode;

        /// <summary>
        /// Counts Play calls; it picks the background clip and is passed to the animation selector.
        /// </summary>
        private int showCount;

        private AudioSource animAudioSource;

        private AudioSource effectAudioSource;

        public AudioSource AnimAudioSource { get { return animAudioSource; } }

        public AudioClip ChMusic { get { return chMusic; } }

        public AudioClip EnMusic { get { return enMusic; } }

        public GameObject Prefab { get { return prefab; } }

        public void Init()
        {
            isPlayEffectNode = false;
        }

        /// <summary>
        /// Returns at once because the work runs as a coroutine on mono, so mono has to stay active
        /// for the play to finish.
        /// </summary>
        public void Play(MonoBehaviour mono, IAnimationSelect ias, ISoundSelect iss, bool isClick = false)
        {
            showCount++;
            mono.StartCoroutine(play(mono, ias, iss, isClick));
        }

        IEnumerator play(MonoBehaviour mono, IAnimationSelect ias, ISoundSelect iss, bool isClick = false)
        {
            // Other UI sound and music stop before the click check, so even an ignored click
            // silences them.
            if (ChEnUi.Ui != null)
            {
                ChEnUi.Ui.Sound.Stop();
            }

            if (UiGroup.Group != null)
            {
                UiGroup.Group.StopMusic();
            }
            // A single animation leaves nothing for a click to cycle to, so the tap is dropped.
            if(animations.Count == 1 && isClick)
            {
                yield break;
            }
            Animation anim = prefab.GetComponent<Animation>();
            // Created once as a child object of mono and reused on later plays.
            if(effectAudioSource == null)
            {
                GameObject temp = new GameObject("effectAudiosource");
                temp.transform.SetParent(mono.transform);
                effectAudioSource = temp.AddComponent<AudioSource>();
            }

            effectAudioSource.volume = 1;
            // Reuses an AudioSource already on mono and adds one only if none exists.
            if(backAudioSource == null)
            {
                backAudioSource = mono.GetComponent<AudioSource>();
                if(backAudioSource == null)
                {
                    backAudioSource = mono.gameObject.AddComponent<AudioSource>();
                }

                backAudioSource.playOnAwake = false;
            }

            // Looked up on the prefab on every play; a newly added source is set not to loop.
            animAudioSource = prefab.GetComponent<AudioSource>();
            if(animAudioSource == null)
            {
                animAudioSource = prefab.AddComponent<AudioSource>();
                animAudioSource.loop = false;
            }

            animAudioSource.volume = 1;
            if(modelDeplayTime > 0)
            {
                yield return new WaitForSeconds(modelDeplayTime);
            }

            // Activation comes after the delay, so an inactive prefab stays hidden while it waits.
            if (!prefab.activeSelf)
            {
                prefab.SetActive(true);
            }
            if (!isPlayEffectNode)
            {
                foreach (EffectNode item in effectNodes)
                {
                    item.Play(mono, prefab.transform, effectAudioSource);
                }
                isPlayEffectNode = true;
            }

            // The clip depends on showCount. For example, in Sequence mode with 3 clips, the fifth
            // show plays clip 5 % 3 = 2. The call passes isForce as false.
            if(backMusicNode != null)
            {
                backAudioSource.volume = backMusicValue;
                backMusicNode.Play(mono, backAudioSource, backMusicNode.GetClip(showCount), false);
            }

            // Vibration goes with either shows or clicks, whichever isClickvibrate matches, and
            // never both.
            if (isVibrate && isClickvibrate == isClick)
            {
                mono.StartCoroutine(DraleLin.PlayVibrate(-1, -1));
            }

            // A non-click play resets the counter so that the next click starts at index 1.
            clickCount = isClick ? clickCount : 1;
            int aindex = ias == null ? Select(animations.Count, isClick, clickCount,showCount) : ias.Select(animations.Count, isClick, clickCount,showCount);
            // An out-of-range index from a custom selector, or -1 for an empty list, ends the play
            // without touching the running animations.
            if(aindex < 0 || aindex >= animations.Count)
            {
                yield break;
            }

            // Index 0 is kept for non-click plays, so a selector that returns it on a click is
            // ignored.
            if(aindex == 0 && isClick)
            {
                yield break;
            }

            // With the built-in Select and 3 animations, clicks pick 1, then 2. The counter then
            // reaches 3, equal to Count, and wraps to 1.
            if (isClick)
            {
                clickCount++;
                clickCount = clickCount == animations.Count ? 1 : clickCount;
            }

            // Stops each node whose name differs from the Animation component's default clip, so
            // the default clip's node keeps running.
            foreach (AnimationNode item in animations)
            {
                if (item.AnimName != anim.clip.name)
                {
                    item.Stop();
                    anim.Stop(item.AnimName);
                }
            }

            if (effectAudioSource != null)
            {
                if (effectAudioSource.isPlaying)
                {
                    effectAudioSource.Stop();
                }
            }

            if(animAudioSource != null)
            {
                if (animAudioSource.isPlaying)
                {
                    animAudioSource.Stop();
                }
            }

            if (isClick)
            {
                if (effectAudioSource != null)
                {
                    if (effectAudioSource.isPlaying)
                    {
                        effectAudioSource.Stop();
                    }
                }
                if (animAudioSource != null)
                {
                    if (animAudioSource.isPlaying)
                    {
                        animAudioSource.Stop();
                    }
                }
            }
            // The chosen node receives both audio sources, the Animation component and the sound
            // selector.
            animations[aindex].Play(mono, animAudioSource, effectAudioSource, anim, iss);
        }

        /// <summary>
        /// Fallback selector used when Play gets no IAnimationSelect. It returns -1 for no
        /// animations, 0 for a show and otherwise the current clickCount.
        /// </summary>
        public int Select(int animCount, bool isClick, int clickCount, int showCount)
        {
            if(animCount == 0)
            {
                return -1;
            }
            if (!isClick)
            {
                return 0;
            }
            return clickCount;
        }

        /// <summary>
        /// Undoes a show: restores the transform, stops background music, effects, animations and
        /// both sources, then deactivates the prefab. clickCount goes back to 1, but showCount and
        /// the effect flag keep their values.
        /// </summary>
        public void Lost()
        {
            clickCount = 1;
            prefab.transform.localPosition = position;
            prefab.transform.localScale = scale;
            prefab.transform.localRotation = rotation;
            if (backAudioSource != null)
            {
                backAudioSource.Stop();
            }
            foreach (EffectNode item in effectNodes)
            {
                item.Stop();
            }



            prefab.GetComponent<Animation>().Stop();
            foreach (AnimationNode item in animations)
            {
                item.Stop();
            }

            if (effectAudioSource != null)
            {
                if (effectAudioSource.isPlaying)
                {
                    effectAudioSource.Stop();
                }
            }
            if (animAudioSource != null)
            {
                if (animAudioSource.isPlaying)
                {
                    animAudioSource.Stop();
                }
            }
            // The prefab stays hidden until the next Play activates it.
            prefab.SetActive(false);
        }
    }
}
