/*
 * Plays one clip from a chosen list on an audio source that each subclass supplies, with an
 * optional delay, a fixed duration, looping and a volume. Play picks a clip with getClip and runs
 * playAnsyc as a coroutine. That coroutine can ask other controls to stop through a GlobalSubject
 * message and can register to receive that message itself. The coroutine handle is shared by Play,
 * the stop handler and Quit, so any of them can cut a pending or timed play short. Init must run
 * before Play, since it selects the Chinese list as the source of clips.
 */
using CybeVan.Attribute;
using CybeVan.Attribute.General;
using CybeVan.Core.Tool;
using CybeVan.Model;
using System;
using System.Collections;
using UnityEngine;
using Random = UnityEngine.Random;

namespace CybeVan.GeneralControl
{
    [Serializable]
    public class MusicGeneralControl : BaseControl
    {
        [Label("音乐选择模式")]
        [SerializeField]
        protected ClipSelectMode mode;
        [SerializeField]
        [Label("音乐循环模式")]
        protected bool isLoop;
        [FloatSlider("音量", 0, 1)] [SerializeField]
        protected float volume = 1f;

        [Label("是否关闭其他音乐")]
        [SerializeField]
        protected bool isCloseOtherMusic = false;

        [Label("是否允许被其他音乐关闭")]
        [SerializeField]
        protected bool isAllowCloseMusic = false;

        /// <summary>
        /// A value of zero or below plays at once. Likewise, a playTime of zero or below leaves the
        /// clip playing until it ends or, with loop set, until it is stopped.
        /// </summary>
        [SerializeField]
        [Label("播放延迟")]
        protected float playDeplay = -1;

        [SerializeField]
        [Label("播放时间")]
        protected float playTime = -1;

        [Collection("中文音频", typeof(AudioClip), true, true, true, true)]
        [SerializeField]
        protected ClipCollection zhClips = new ClipCollection();

        [SerializeField]
        [Collection("英文音频", typeof(AudioClip), true, true, true, true)]
        protected ClipCollection enClips = new ClipCollection();

        [Serializable]
        public class ClipCollection : ArrayTemplate<AudioClip>
        {
            public void AddClip(AudioClip clip)
            {
                collection.Add(clip);
            }

            public void SetClip(AudioClip clip)
            {
                collection.Clear();
                collection.Add(clip);
            }
        }

        public enum ClipSelectMode
        {
            Normal,
            Random,
            Sequence
        }

        /// <summary>
        /// Takes the next value of the shared counter MaxMessageFlagId when the class is first
        /// used, giving a flag id distinct from ids taken from that counter the same way.
        /// </summary>
        public static readonly int NotifyStopMusic = GlobalSubject.MaxMessageFlagId += 1;
        private ClipCollection defaultClips;
        private Coroutine playCoroutine = null;

        protected virtual AudioSource getDefautAudio()
        {
            return null;
        }


        /// <summary>
        /// Returns null when Init has not run or the list is empty. Random uses the integer Range
        /// with an exclusive upper bound, so it can return any index from 0 to Count-1. Sequence
        /// wraps playCount, so with 3 clips and a playCount of 4 it returns index 1.
        /// </summary>
        protected virtual AudioClip getClip()
        {
            if (defaultClips == null || defaultClips.Count == 0)
                return null;
            switch (mode)
            {
                case ClipSelectMode.Normal:
                    return defaultClips[0];
                case ClipSelectMode.Random:
                        return defaultClips[Random.Range(0, defaultClips.Count)];
                case ClipSelectMode.Sequence:
                    return defaultClips[playCount % defaultClips.Count];
            }
            return null;
        }

        /// <summary>
        /// A language of true writes the Chinese list and false writes the English one. An index
        /// outside the list, including the default -1, replaces the whole list with this one clip;
        /// with three clips and index 5, the list becomes just this clip.
        /// </summary>
        public void SetMusicClip(AudioClip clip, int index = -1, bool language = true)
        {
            var clips = language ? zhClips : enClips;
            if (index >= 0 && index < clips.Count)
                clips[index] = clip;
            else
            {
                clips.SetClip(clip);
            }
        }
        public override void Init(MonoBehaviour mono, ARModel target, Animation animation, AnimationState state,
            AudioSource backAudioSource, AudioSource modelAudioSource, AudioSource effectAudioSource)
        {
            base.Init(mono, target,animation,state,backAudioSource,modelAudioSource,effectAudioSource);
            defaultClips = zhClips;
        }

        public override void Play(bool isForce)
        {
            var audio = getDefautAudio();

            // An unforced Play leaves a source that is already playing alone and skips base.Play
            // as well.
            if (audio != null && audio.isPlaying && !isForce)
                return;
            
            var clip = getClip();
            if (clip != null)
                playCoroutine = mono.StartCoroutine(playAnsyc(clip));

            base.Play(isForce);
        }

        

        private IEnumerator playAnsyc(AudioClip clip)
        {


            // StartCoroutine runs this body up to the first yield before Play stores the new
            // handle. So playCoroutine here still holds the previous play, which is stopped so
            // that two plays do not drive the source at once.
            if (playCoroutine!=null)
            {
                mono.StopCoroutine(playCoroutine);
            }
            if (isAllowCloseMusic)
            {
                GlobalSubject.AddRev<MusicGeneralControl>(null,onGetStopMusic);
            }

            if (isCloseOtherMusic)
            {
                GlobalSubject.Notify<MusicGeneralControl>(this,NotifyStopMusic);
            }

            //播放延迟
            if (playDeplay > 0) yield return new WaitForSeconds(playDeplay);

            var audio = getDefautAudio();
            if (audio != null)
            {
                audio.loop = isLoop;
                audio.volume = volume;
                audio.clip = clip;

                audio.Play();
            }

            //播放时间
            if (playTime > 0)
            {
                yield return new WaitForSeconds(playTime);
                if (audio != null)
                    audio.Stop();
            }

            playCoroutine = null;
            

        }

        /// <summary>
        /// Ignores a message this control sent itself, then stops the source and any pending play.
        /// </summary>
        private void onGetStopMusic(object o, int i, object[] arg3)
        {
            if (o == this)
                return;

            var audio = getDefautAudio();

            if (audio != null && audio.clip!=null && audio.isPlaying)
                audio.Stop();

            if (playCoroutine!=null)
            {
                mono.StopCoroutine(playCoroutine);
            }
        }

        public override void ReSet()
        {
            base.ReSet();
        }
        /// <summary>
        /// Removes the stop-request handler and stops the source if it is playing. A coroutine that
        /// is still waiting is stopped as well.
        /// </summary>
        public override void Quit()
        {
            base.Quit();
            GlobalSubject.Remove<MusicGeneralControl>(onGetStopMusic);
            if (playCoroutine != null)
            {
                mono.StopCoroutine(playCoroutine);
                playCoroutine = null;
            }
            var audio = getDefautAudio();

            if (audio != null && audio.isPlaying)
                audio.Stop();
        }
    }


    [Serializable]
    public class BackMusicGroundControl : MusicGeneralControl
    {

        protected override AudioSource getDefautAudio()
        {
            return backAudioSource;
        }

        public override void Play(bool isForce)
        {

            // Always unforced, so the background source is not restarted while it is playing.
            base.Play(false);

            
        }
    }
    [Serializable]
    public class ModelMusicGroundControl : MusicGeneralControl
    {


        protected override AudioSource getDefautAudio()
        {
            return modelAudioSource;
        }

        public override void Play(bool isForce)
        {
            // Always forced, so a new play replaces whatever the model source is playing.
            base.Play(true);

        }
    }
    [Serializable]
    public class EffectMusicGroundControl : MusicGeneralControl
    {


        protected override AudioSource getDefautAudio()
        {
            return effectAudioSource;
        }

        public override void Play(bool isForce)
        {
            base.Play(true);
        }
    }
    
}
