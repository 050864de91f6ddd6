/*
 * Plays one clip on a caller-supplied AudioSource through a coroutine, with an optional delay,
 * fixed play length, looping and volume. Play always takes clips from zhCnClips, choosing the
 * first, a random one or the next in sequence. Instances coordinate through GlobalSubject: Play
 * subscribes onChangePlayState, and a control with isStopOtherMusic broadcasts NotifyFlagMusicStop
 * just before its clip starts. Receivers other than the sender that have isAllowCloseMusic set
 * then stop at once, or wait or fade over stopDeplay first.
 */
using CybeVan.Core.Tool;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace CybeVan.Control
{
    [System.Serializable]
    public class MusicControl
    {
        /// <summary>
        /// 音效配置
        /// </summary>
        public enum MusicSelectMode
        {
            /// <summary>
            /// 普通播放指定音效
            /// </summary>
            Normal = 0,

            /// <summary>
            /// 在音效配置中随机播放音效
            /// </summary>
            Random,

            /// <summary>
            /// 在音效配置中依次播放音效
            /// </summary>
            Sequence,
        }

        /// <summary>
        ///  中文音效配置
        /// </summary>
        [SerializeField]
        private List<AudioClip> zhCnClips = new List<AudioClip>();

        /// <summary>
        /// 英文音效配置
        /// </summary>
        [SerializeField]
        private List<AudioClip> enClips = new List<AudioClip>();

        /// <summary>
        /// 选择模式
        /// </summary>
        [SerializeField]
        private MusicSelectMode mode = new MusicSelectMode();

        /// <summary>
        /// 是否循环
        /// </summary>
        [SerializeField]
        private bool isLoop = false;

        /// <summary>
        /// 音量
        /// </summary>
        [SerializeField]
        [Range(0f, 1f)]
        private float volume = 1f;

        /// <summary>
        /// 停止的延时时间
        /// </summary>
        [SerializeField]
        private float stopDeplay = -1f;

        /// <summary>
        /// 是否在停止时 进行音量控制
        /// </summary>
        [SerializeField]
        private bool isStopLerpVolume = false;

        /// <summary>
        /// 是否停止其他音乐
        /// </summary>
        [SerializeField]
        private bool isStopOtherMusic = false;

        /// <summary>
        /// 是否允许被其他音乐停止
        /// </summary>
        [SerializeField]
        private bool isAllowCloseMusic = false;

        /// <summary>
        /// 延时时间
        /// </summary>
        [SerializeField]
        private float deplayTime = -1;

        /// <summary>
        /// 播放时长
        /// </summary>
        [SerializeField]
        private float playTime = -1;

        /// <summary>
        /// 播放次数
        /// </summary>
        private int useCount = 0;

        /// <summary>
        /// 播放的协程
        /// </summary>
        private Coroutine playCoroutine = null;

        private Coroutine stopDeplayCoroutine = null;

        #region 音乐隔离管理

        /// <summary>
        /// Takes the next value of the shared GlobalSubject counter once, when the class is first
        /// initialized.
        /// </summary>
        public static readonly int NotifyFlagMusicStop = ++GlobalSubject.MaxMessageFlagId;

        #endregion 音乐隔离管理

        private MonoBehaviour mono = null;
        private AudioSource musicSource = null;

        private List<AudioClip> defaultAudioClips = null;

        public void Play(MonoBehaviour mono, AudioSource musicAudioSource, bool isForce = true)
        {
            defaultAudioClips = zhCnClips;//默认中文
            this.mono = mono;
            this.musicSource = musicAudioSource;

            // Without isForce, the call is ignored while the source is playing, after mono and
            // musicSource have already been replaced.
            if (isForce == false && musicAudioSource.isPlaying) return;

            stop();
            // Subscribes this instance to stop broadcasts; only the public Stop unsubscribes it.
            GlobalSubject.AddRev<MusicControl>(this, onChangePlayState);
            playCoroutine = mono.StartCoroutine(playAnsyc());
        }

        private void onChangePlayState(object o, int i, object[] arg3)
        {
            //自己触发的不进行管理
            if (this == o) return;

            // A positive stopDeplay routes the stop through stopAnsyc. A control stopped this way
            // stays subscribed, because private stop() does not remove the handler.
            if (i == NotifyFlagMusicStop && isAllowCloseMusic)
            {
                if (stopDeplay > 0)
                    stopDeplayCoroutine = mono.StartCoroutine(stopAnsyc());
                else
                    stop();
            }
        }

        public void Stop()
        {
            stop();
            GlobalSubject.Remove<MusicControl>(onChangePlayState);
        }

        public void ReSet()
        {
            // Restarts the Sequence order; see the increment in playAnsyc.
            useCount = 0;
        }

        private IEnumerator<object> stopAnsyc()
        {
            if (isStopLerpVolume)
            {
                float time = 0;
                while (time < stopDeplay)
                {
                    time += Time.deltaTime;
                    // Fades from the configured volume to 0, once per frame; with volume 1 and
                    // stopDeplay 2, the volume is 0.5 after 1 second. The next playAnsyc sets the
                    // volume again, which undoes the fade.
                    musicSource.volume = Mathf.Lerp(volume, 0, time / stopDeplay);
                    yield return 1;
                }
            }
            else
            {
                yield return new WaitForSeconds(stopDeplay);
            }

            // Cleared first so the stop() below does not call StopCoroutine on the coroutine
            // running this line.
            stopDeplayCoroutine = null;
            stop();
        }

        private IEnumerator<object> playAnsyc()
        {
            // The count is incremented before selecting, so Sequence starts at index 1: with three
            // clips, the first plays pick 1, 2, 0, 1.
            useCount++;
            AudioClip audioClip = selectAudioClip();
            if (audioClip == null)
            {
                // With no clip, the coroutine ends without touching the source, and stop() then
                // has nothing to cancel.
                playCoroutine = null;
                yield break;
            }
            if (deplayTime > 0)
            {
                yield return new WaitForSeconds(deplayTime);
            }
            if (isStopOtherMusic)
            {
                // Sent with this instance as sender, so its own handler ignores the message.
                GlobalSubject.Notify(this, NotifyFlagMusicStop);
            }
            musicSource.clip = audioClip;
            musicSource.loop = isLoop;
            musicSource.volume = volume;
            musicSource.Play();
            // A positive playTime cuts the clip after that many seconds, even when isLoop is set.
            if (playTime > 0)
            {
                yield return new WaitForSeconds(playTime);
                musicSource.Stop();
            }

            playCoroutine = null;
        }

        /// <summary>
        /// 按选择模式得到要播放的audioClip
        /// </summary>
        private AudioClip selectAudioClip()
        {
            // A null or empty list yields null, which ends playAnsyc without playing anything.
            if (defaultAudioClips == null || defaultAudioClips.Count == 0) return null;
            switch (mode)
            {
                case MusicSelectMode.Normal:
                    return defaultAudioClips[0];

                case MusicSelectMode.Random:
                    return defaultAudioClips[UnityEngine.Random.Range(0, defaultAudioClips.Count)];

                case MusicSelectMode.Sequence:
                    return defaultAudioClips[(useCount % defaultAudioClips.Count)];
            }
            return null;
        }

        private void stop()
        {
            if (playCoroutine != null)
            {
                mono.StopCoroutine(playCoroutine);
                playCoroutine = null;
            }
            if (stopDeplayCoroutine != null) mono.StopCoroutine(stopDeplayCoroutine);
            if (musicSource != null && musicSource.isPlaying)
            {
                musicSource.Stop();
            }
        }
    }
}
