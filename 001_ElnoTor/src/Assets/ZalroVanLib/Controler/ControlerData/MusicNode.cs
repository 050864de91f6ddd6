/*
 * Chooses a background clip by mode and starts it through DraleLin.PlayMusic with this node's
 * loop, delay, length and volume settings. ModelNode calls GetClip with its show counter and
 * passes the result to Play.
 */
using Assets.PriveDorLib.Tool;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.ZalroVanLib.Controler.ControlerData
{
    /// <summary>
    /// Background music settings; picks one clip from the list and hands playback to
    /// DraleLin.PlayMusic.
    /// </summary>
    [Serializable]
    public class MusicNode
    {
        [SerializeField]
        private bool soundIsLoop;

        [SerializeField]
        private SoundSelectMode souncSelectMode;

        [SerializeField]
        private List<AudioClip> musicClips = new List<AudioClip>();

        [SerializeField]
        private float soundDeplayTime = -1;

        [SerializeField]
        private float soundPlayTime = -1;

        [SerializeField]
        private float musicVolume = 1;

        public enum SoundSelectMode :int
        {
            Normal,Random,Sequence
        }

        /// <summary>
        /// Normal returns the first clip, Random returns any clip, and Sequence wraps the index, so
        /// index 7 with 3 clips gives clip 1. An empty list returns null.
        /// </summary>
        public AudioClip GetClip(int index)
        {
            if(musicClips.Count == 0)
            {
                return null;
            }
            switch (souncSelectMode)
            {
                case SoundSelectMode.Normal:
                    return musicClips[0];
                case SoundSelectMode.Random:
                    return musicClips[UnityEngine.Random.Range(0,musicClips.Count)];
                case SoundSelectMode.Sequence:
                    return musicClips[index % musicClips.Count];
                default:
                    return null;
            }
        }

        public AudioClip this[int index]
        {
            get { return musicClips[index]; }
        }

        public int Count { get { return musicClips.Count; } }

        /// <summary>
        /// A null clip, such as one from an empty list, starts nothing. Otherwise the volume is
        /// applied to the source before the coroutine starts on mono.
        /// </summary>
        public void Play(MonoBehaviour mono, AudioSource audioSource, AudioClip clip,bool isForce = true)
        {
            if(clip == null)
            {
                return;
            }
            if(audioSource != null)
            {
                audioSource.volume = musicVolume;
            }
            mono.StartCoroutine(DraleLin.PlayMusic(audioSource, clip, soundIsLoop, soundDeplayTime, soundPlayTime,isForce));
        }
    }
}
