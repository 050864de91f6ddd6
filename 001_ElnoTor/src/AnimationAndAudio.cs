/*
 * Drives one animal model's animation clips and voice clips through a fixed fight sequence.
 * Assigning Type fills a five-slot clip set (ready, fighting 1, fighting 2, come out, end) from
 * AnimationName and sets isRed. Start collects the AudioSources on the root of parent, so parent
 * must be assigned before Start runs. Play turns an AudioState into a slot and an audio index, and
 * AnimationMusicPlay plays them. For slots 0, 1, 2 and 4 it also starts DelayPlay, which waits for
 * the clip to end and then moves on: ready to fighting 1, fighting 1 to fighting 2, fighting 2 to
 * end, and end to a victory effect. StopPlay cancels that chain.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public class AnimationAndAudio : MonoBehaviour
{
    /// <summary>
    /// 文字播放完成都有的数量
    /// </summary>
    int fightTimes;
    /// <summary>
    /// 攻击目标的结果
    /// </summary>
    int talkIndex;
    /// <summary>
    /// 音频播放
    /// </summary>
    AudioSource[] musics;
    /// <summary>
    /// 动画播放
    /// </summary>
    Animation animation;
    /// <summary>
    /// 动画集合
    /// </summary>
    string[] currectAnimationName = new string[5];
    /// <summary>
    /// 和当前对象匹配的语音信息
    /// </summary>
    int[] currectMusic;
    /// <summary>
    /// 当前播放的音频
    /// </summary>
    int currectMusicPlay;
    /// <summary>
    /// 重设锚点
    /// </summary>
    public Transform parent;
    /// <summary>
    /// 动画的种类
    /// </summary>
    string[] AnimationName = new string[]{
        "Tiger_Fight_Ready",//0
        "Tiger_Fighting1",//1
        "Tiger_Fighting2",//2
        "Tiger_ComeOut",//3
        "Tiger_Fight_end",//4

        "Elephant_Fight_Ready",//5
        "Elephant_Fighting1",//6
        "Elephant_Fighting2",//7
        "Elephant_ComeOut",//8
        "Elephant_Fight_end",//9

        "Mouse_Fight_Ready",//10
        "Mouse_Fighting1",//11
        "Mouse_Fighting2",//12
        "Mouse_ComeOut",//13
        "Mouse_Fight_end",//14
        
    };
    /// <summary>
    /// 判断是否是红队
    /// </summary>
    public bool isRed;
    /// <summary>
    /// Only ShiTouTEHandler.StopAugmentation reads this; while it stays false, that handler passes
    /// TargetManage's same-team animal to SetRedAnimal or SetBlueAnimal.
    /// </summary>
    public bool isSameAnimial = false;
    TargetManage manage;
    /// <summary>
    /// Backing field for Type; assign through the property, because a direct write skips
    /// ChangeState and leaves currectAnimationName stale or null.
    /// </summary>
    private TargetType type;

    public bool IsSameAnimial
    {
        get
        {
            return isSameAnimial;
        }
        set
        {
            isSameAnimial = value;
        }
    }

    public TargetType Type
    {
        get { return type; }
        // Recomputing here keeps isRed and the five clip names in step with every type change.
        set { type = value; ChangeState(); }
    }

    void Start()
    {
        animation = this.gameObject.GetComponent<Animation>();
        // Audio comes from the root of parent's hierarchy, not from this object; a null parent at
        // Start throws here.
        musics = this.parent.root.GetComponents<AudioSource>();
        // Identity map from audio index to source index (i to i); AnimationMusicPlay, StopPlay and
        // StopMusic all index musics through it.
        currectMusic = new int[musics.Length];
        for (int i = 0; i < musics.Length; i++)
        {
            currectMusic[i] = i;
        }
        // Cached for DelayPlay; AnimationMusicPlay uses TargetManage.Instance directly.
        manage = TargetManage.Instance;
    }
    /// <summary>
    /// 更改当前播放的类型
    /// </summary>
    void ChangeState()
    {
        // Only the three Red types count as red; every other value, including unmatched ones, is
        // treated as blue.
        if (type == TargetType.Elephant_Red || type == TargetType.Mouse_Red || type == TargetType.Tiger_Red)
        {
            isRed = true;
        }
        else
        {
            isRed = false;
        }

        // A type outside these six cases leaves currectAnimationName unchanged, which is all nulls
        // on a fresh component.
        switch (type)
        {
            case TargetType.Elephant_Red:
            case TargetType.Elephant_Blue:
                ElephantState();
                break;
            case TargetType.Mouse_Red:
            case TargetType.Mouse_Blue:
                MouseState();
                break;
            case TargetType.Tiger_Red:
            case TargetType.Tiger_Blue:
                TigerState();
                break;
        }
    }
    /// <summary>
    /// Slot i takes AnimationName[5 + i], so slot 3 becomes "Elephant_ComeOut"; Tiger and Mouse use
    /// offsets 0 and 10 the same way.
    /// </summary>
    void ElephantState()
    {
        for (int i = 0; i < 5; i++)
        {
            currectAnimationName[i] = AnimationName[5 + i];
        }
    }
    void TigerState()
    {
        for (int i = 0; i < 5; i++)
        {
            currectAnimationName[i] = AnimationName[0 + i];
        }
    }
    void MouseState()
    {
        for (int i = 0; i < 5; i++)
        {
            currectAnimationName[i] = AnimationName[10 + i];
        }
    }
    /// <summary>
    /// 播放动画和音乐
    /// </summary>
    public void Play(AudioState state, bool SameAnimal = false)
    {
        // Slots are 0 ready, 1 fighting 1, 2 fighting 2, 3 come out and 4 end; the second number
        // passed on is the audio index.
        switch (state)
        {
            case AudioState.ComeOut:
                // Come-out audio index is 1 for elephant, 2 for tiger and 3 for anything else;
                // with SameAnimal true only the animation plays.
                if (type == TargetType.Elephant_Red || type == TargetType.Elephant_Blue)
                {
                    if (!SameAnimal)
                    {
                        AnimationMusicPlay(3, 1);
                    }
                    else
                        AnimationMusicPlay(3, 1, false);
                }
                else if (type == TargetType.Tiger_Red || type == TargetType.Tiger_Blue)
                {
                    if (!SameAnimal)
                    {//老虎
                        AnimationMusicPlay(3, 2);
                    }
                    else
                        AnimationMusicPlay(3, 2, false);
                }
                else
                {
                    if (!SameAnimal)
                    {//老鼠
                        AnimationMusicPlay(3, 3);
                    }
                    else
                        AnimationMusicPlay(3, 3, false);
                }
                break;
            // Red plays the ready animation silently; blue picks a voice at random, and
            // Random.Range with ints excludes the upper bound, giving 4 to 8.
            case AudioState.Fight_Ready:
                if (isRed)
                {
                    AnimationMusicPlay(0, 1, false);
                }
                else
                {
                    int index = Random.Range(4, 9);
                    AnimationMusicPlay(0, index);
                }
                break;
            // Both fighting slots play no audio; they only drive the animation and the DelayPlay
            // chain.
            case AudioState.Fighting1:
                AnimationMusicPlay(1, 1, false);
                break;
            case AudioState.Fighting2:
                AnimationMusicPlay(2, 1, false);
                break;
            // talkIndex was set by DelayPlay(2) just before this call, and it doubles as the audio
            // index; only red plays the sound.
            case AudioState.Fight_end:
                if (isRed)
                {
                    AnimationMusicPlay(4, talkIndex);
                }
                else
                {
                    AnimationMusicPlay(4, talkIndex, false);
                }
                break;
            case AudioState.Same_Team:
                // Animation is off, so slot 6 is never read from the five-slot array, and 6
                // matches no DelayPlay branch, so nothing chains after the audio at index 0.
                AnimationMusicPlay(6, 0, true, false);
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// Music and animation are each optional, but scheduling DelayPlay depends only on
    /// animationIndex, so a silent or animation-less call still advances the sequence.
    /// </summary>
    void AnimationMusicPlay(int animationIndex, int musicIndex, bool isPlayMusic = true, bool isPlayAnimation = true)
    {
        if (isPlayMusic)
        {
            // Audio plays only when sources were found and musicIndex is below 19; the source is
            // picked through currectMusic.
            if (musics != null && musics.Length > 0 && musicIndex < 19)
            {
                // A source that is already playing is not restarted, and SingleAnimial and
                // currectMusicPlay keep their previous values.
                if (!musics[currectMusic[musicIndex]].isPlaying)
                {
                    // Registers this model with TargetManage before its audio starts.
                    TargetManage.Instance.SingleAnimial = this;
                    musics[currectMusic[musicIndex]].Play();
                    // Remembered so that StopPlay and StopMusic stop this same source later.
                    currectMusicPlay = musicIndex;
                }

            }
        }
        if (animation != null && isPlayAnimation)
        {
            // The cross-fade is skipped while the clip is already playing, so repeated calls don't
            // restart it.
            if (!animation.IsPlaying(currectAnimationName[animationIndex]))
                animation.CrossFade(currectAnimationName[animationIndex]);
        }
        // Slot 3 (come out) schedules nothing, so the fight chain begins only with a Fight_Ready
        // request.
        if (animationIndex == 0)
            StartCoroutine(DelayPlay(0));
        if (animationIndex == 1)
            StartCoroutine(DelayPlay(1));
        if (animationIndex == 2)
            StartCoroutine(DelayPlay(2));
        if (animationIndex == 4)
            StartCoroutine(DelayPlay(4));
    }

    /// <summary>
    /// Stops all clips, stops the last started audio source, and cancels every pending DelayPlay so
    /// the sequence halts mid-fight.
    /// </summary>
    public void StopPlay()
    {
        if (animation != null)
        {
            animation.Stop();
        }
        if (musics != null && musics.Length > 0)
        {
            // Only the source at currectMusicPlay (0 until something plays) is checked; other
            // sources that are still playing keep running.
            if (musics[currectMusic[currectMusicPlay]].isPlaying)
            {
                musics[currectMusic[currectMusicPlay]].Stop();
            }
        }
        StopAllCoroutines();
    }
    /// <summary>
    /// Same audio stop as StopPlay, but the animation and any pending DelayPlay continue.
    /// </summary>
    public void StopMusic()
    {
        if (musics != null && musics.Length > 0)
        {
            if (musics[currectMusic[currectMusicPlay]].isPlaying)
            {
                musics[currectMusic[currectMusicPlay]].Stop();
            }
        }
    }
    IEnumerator DelayPlay(int i)//讲动画播放结束后的延迟时间播出来
    {
        // The wait equals the length of the clip now assigned to slot i, so the next step starts
        // as that clip ends.
        yield return new WaitForSeconds(animation[currectAnimationName[i]].clip.length);
        if (i == 0)
        {
            // Ready finished: fighting 1 begins and TargetManage starts its particles.
            Play(AudioState.Fighting1, false);
            manage.ParticlePlay();
        }
        if (i == 1)
        {
            Play(AudioState.Fighting2, false);
            // Fighting 1 finished: fighting 2 begins and the device vibrates.
            Handheld.Vibrate();
        }
        if (i == 2)
        {
            // ChangeSkin's return value becomes talkIndex; it is both the end voice index and the
            // outcome code checked when slot 4 ends.
            talkIndex = TargetManage.Instance.ChangeSkin();
            Debug.Log("talkIndex : " + talkIndex);
            Play(AudioState.Fight_end, false);
        }
        if (i == 4)
        {
            // Codes 5, 9 and 10 play the winning effect, and 6, 7 and 11 the losing one; any other
            // value only logs.
            if (talkIndex == 5 || talkIndex == 9 || talkIndex == 10)//获胜了
            {
                manage.PlayVictoryEffect(true);
            }
            else if (talkIndex == 6 || talkIndex == 7 || talkIndex == 11)//输了
            {
                manage.PlayVictoryEffect(false);
            }
            else
            {
                Debug.Log("平手");
            }
        }
    }
}
