/*
 * Drives one animation clip of an ARModel together with what is attached to it: background music,
 * effects, voices, sibling models, a self-action and UI triggers, plus an optional timed jump to
 * another animation. Init hands the shared context (MonoBehaviour, model, Animation, clip state
 * and three audio sources) to each attached control and must run before Play, which starts the
 * playAnsyc coroutine on that MonoBehaviour. Play quits the control recorded as current in the
 * owning AnimPlayControlCollection, and playAnsyc records itself there, so all controls of one
 * collection share one "current" slot. While active a control listens to ARStandInput clicks; Stop
 * and Quit unsubscribe it, silence its attachments and cancel its coroutine, Quit only when it is
 * the current one.
 */
using Assets.Script.CybeVan.GeneralControl;
using Assets.CybeVan.GeneralControl;
using CybeVan.Attribute;
using CybeVan.Core.Input;
using CybeVan.Core.Tool;
using CybeVan.GeneralControl;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace CybeVan.Model
{
    /// <summary>
    /// 动画控制器
    /// </summary>
    [System.Serializable]
    public class AnimPlayControl : BaseControl
    {
        /// <summary>
        /// 动画播放控制器集合
        /// </summary>
        [System.NonSerialized]
        public AnimPlayControlCollection Collection = null;
        /// <summary>
        /// clip 名字
        /// </summary>
        [SerializeField, HideInInspector]
        string clip;
        /// <summary>
        /// 动画名
        /// </summary>
        public string AnimName
        {
            get
            {
                return clip;
            }
        }
        /// <summary>
        /// 是否是可以切换的动画
        /// </summary>
        [Label("是否是可以切换的动画"), SerializeField]
        bool isSwapAnimation = false;
        /// <summary>
        /// 是否是默认动画
        /// </summary>
        [Label("是否是默认动画"), SerializeField]
        bool isDefaultAnimation = false;
        /// <summary>
        /// 点击时重置动画
        /// </summary>
        [Label("点击时重置动画"), SerializeField]
        bool isClickRestAnim = false;
        /// <summary>
        /// 是否延迟跳转
        /// </summary>
        private bool isDeplayJump = false;
        /// <summary>
        /// The running playAnsyc coroutine of this control, or null.
        /// </summary>
        private Coroutine playCo = null;
        /// <summary>
        /// 是否是循环播放
        /// </summary>
        [Label("动画播放模式"), SerializeField]
        WrapMode loopMode;
        /// <summary>
        /// 是否是移动时动画
        /// </summary>
        [Label("是否是移动时动画"), SerializeField]
        bool isMoveAnimation = false;
        /// <summary>
        /// 是否是等待时动画
        /// </summary>
        [SerializeField, Label("是否是等待时动画")]
        bool isWatiAnimation = false;
        /// <summary>
        /// 延迟跳转时动画
        /// </summary>
        [Label("延迟跳转的动画")]
        [SerializeField]
        AnimationClip deplayJumAnimation = null;



        /// <summary>
        /// Background music bound to this clip; playAnsyc first quits it and then plays it again
        /// only if IsEnable, so each play restarts it from the beginning, and Stop and Quit always
        /// quit it.
        /// </summary>
        [ObjectDefineDraw("动画背景音乐"), SerializeField]
        GeneralControl.ModelMusicGroundControl animMusic = null;
        /// <summary>
        /// 动画特效
        /// </summary>
        [ObjectDefineDraw("特效"), Collection("动画特效", typeof(EffectGeneralControl), true, true, true, true, false, null, null), SerializeField]
        EffectCollectoin animEffect;
        /// <summary>
        /// 关键帧的特效 例如在 60 帧的时候播放特效
        /// </summary>
        [ObjectDefineDraw("特效"), Collection("关键帧特效", typeof(EffectGeneralControl), true, true, true, true, false, null, null), SerializeField]
        EffectCollectoin keyEffect;
        /// <summary>
        /// 动画播放时激活的语音文件
        /// </summary>
        [ObjectDefineDraw("动画播放时激活语音"), SerializeField]
        GeneralControl.VoiceGeneralControl playEnableVoice = null;
        /// <summary>
        /// 动画被点击时激活的声音
        /// </summary>
        [ObjectDefineDraw("动画被点击时触发的语音"), SerializeField]
        GeneralControl.VoiceGeneralControl clickEnableVoice = null;

        /// <summary>
        /// 动画被触发时会随机触发一个兄弟模型
        /// </summary>
        [Label("动画点击时随机触发一个兄弟模型"), SerializeField]
        bool isClickRandomTirrgerOneModel = false;

        /// <summary>
        /// 动画被点击时触发兄弟模型
        /// </summary>
        [Collection("点击时触发兄弟模型", typeof(GeneralControl.ModelGeneralControl), true, true, true, true, false, null, null), ObjectDefineDraw(null), SerializeField]
        GeneralControl.ModelGeneralControl.ModelGeneralCollection clickControlModel = null;


        /// <summary>
        /// 点击时触发模型自己需要做的事情
        /// </summary>
        [ObjectDefineDraw("点击时触发自己行为"), SerializeField]
        SelfModelControl clickSelfModel = null;


        /// <summary>
        /// 动画播放时会随机触发一个兄弟模型
        /// </summary>
        [Label("动画播放时随机触发一个兄弟模型"), SerializeField]
        bool isPlayRandomTirrgerOneModel = false;

        /// <summary>
        /// 动画播放时触发兄弟模型的添加
        /// </summary>
        [Collection("动画播放时触发兄弟模型", typeof(GeneralControl.ModelGeneralControl), true, true, true, true, false, null, null), SerializeField, ObjectDefineDraw("动画播放时触发兄弟模型")]
        GeneralControl.ModelGeneralControl.ModelGeneralCollection enableControlModel = null;


        /// <summary>
        /// 动画播放时触发ui事件
        /// </summary>
        [ObjectDefineDraw("动画播放时触发Ui"), SerializeField]
        private UiTriggerControl playEnableUi = null;

        /// <summary>
        /// 动画被点击之后弹出ui
        /// </summary>
        [ObjectDefineDraw("动画点击时触发Ui"), SerializeField]
        private UiTriggerControl clickEnableUi = null;


        /// <summary>
        /// 延迟跳转的时间
        /// </summary>
        [Label("延迟跳转事件(如果需要跳转时)"), SerializeField]
        float deplayJumpTime = 15;


        /// <summary>
        /// Binds the control to a clip by the AnimationState name; every name lookup in the
        /// collection (indexer, Stop, Play by name) compares against this value.
        /// </summary>
        public AnimPlayControl(AnimationState state)
        {
            this.clip = state.name;
        }

        /// <summary>
        /// Leaves clip null, so ToString falls back to the base text, Init resolves no state and
        /// name lookups only match a null name.
        /// </summary>
        public AnimPlayControl() { }

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="mono"></param>
        /// <param name="target"></param>
        /// <param name="animation"></param>
        /// <param name="state"></param>
        /// <param name="backAudioSource"></param>
        /// <param name="modelAudioSource"></param>
        /// <param name="effectAudioSource"></param>
        public override void Init(MonoBehaviour mono, ARModel target, Animation animation, AnimationState state, AudioSource backAudioSource, AudioSource modelAudioSource, AudioSource effectAudioSource)
        {
            // The base receives the state that was passed in; the reassignment below only affects
            // what the attached controls get.
            base.Init(mono, target, animation, state, backAudioSource, modelAudioSource, effectAudioSource);
            // The attached controls get this clip's own state from the Animation rather than the
            // caller's state, or null when there is no Animation.
            state = animation != null ? animation[clip] : null;

            if (animMusic != null)
                animMusic.Init(mono, target, animation, state, backAudioSource, modelAudioSource, effectAudioSource);

            if (animEffect != null)
                animEffect.WhileRun(o => o.Init(mono, target, animation, state, backAudioSource, modelAudioSource, effectAudioSource));

            if (keyEffect != null)
                keyEffect.WhileRun(o => o.Init(mono, target, animation, state, backAudioSource, modelAudioSource, effectAudioSource));

            if (playEnableVoice != null)
                playEnableVoice.Init(mono, target, animation, state, backAudioSource, modelAudioSource, effectAudioSource);

            if (clickEnableVoice != null)
                clickEnableVoice.Init(mono, target, animation, state, backAudioSource, modelAudioSource, effectAudioSource);

            if (clickControlModel != null)
                clickControlModel.WhileRun(o => o.Init(mono, target, animation, state, backAudioSource, modelAudioSource, effectAudioSource));

            if (clickSelfModel != null)
                clickSelfModel.Init(mono, target, animation, state, backAudioSource, modelAudioSource, effectAudioSource);

            if (enableControlModel != null)
                enableControlModel.WhileRun(o => o.Init(mono, target, animation, state, backAudioSource, modelAudioSource, effectAudioSource));

            // UI triggers get only the MonoBehaviour (used to run their work); they take no model,
            // animation or audio context.
            if (playEnableUi != null)
                playEnableUi.Init(mono, null, null, null, null, null, null);

            if (clickEnableUi != null)
                clickEnableUi.Init(mono, null, null, null, null, null, null);
        }
        /// <summary>
        /// 是否是默认动画
        /// </summary>
        public bool IsDefaultAnimation
        {
            get
            {
                return isDefaultAnimation;
            }
        }
        /// <summary>
        /// 是否是可以替换的动画
        /// </summary>
        public bool IsSwapAnimation
        {
            get
            {
                return isSwapAnimation;
            }
        }
        /// <summary>
        /// 是否延迟跳转
        /// </summary>
        public bool IsDeplayJump
        {
            get { return isDeplayJump; }
            set { isDeplayJump = value; }
        }
        /// <summary>
        /// 延迟跳转时间
        /// </summary>
        public float DeplayJumpTime
        {
            get { return deplayJumpTime; }
            set { deplayJumpTime = value; }
        }
        /// <summary>
        /// 跳转的动画
        /// </summary>
        string jumpAnimation;

        /// <summary>
        /// Clip name that playAnsyc asks the target to play after DeplayJumpTime when IsDeplayJump
        /// is set; the backing field has no SerializeField, so Unity does not save it and it has to
        /// be assigned at run time.
        /// </summary>
        public string JumpAnimation { get => jumpAnimation; set => jumpAnimation = value; }

        /// <summary>
        /// 立即播放动画
        /// </summary>
        public override void Play(bool isForce)
        {

            // Unforced play of a clip that is already running does nothing, which also leaves the
            // previous control, the click subscription and the coroutine untouched.
            if (!isForce)
            {//非强制模式
                if (animation != null && animation.IsPlaying(AnimName))
                    return;
            }
            // Collection must be assigned before Play, as it is read without a check. The previous
            // current control is quit unless it is a default animation, so a default idle clip
            // keeps running underneath. If the current control is this same one, Quit passes its
            // own check and tears this clip down before it is started again.
            if (Collection.upPlayControl != null && !Collection.upPlayControl.IsDefaultAnimation)
            {
                CybeVanLogger.LogFormat("Anim Quit {0}", Collection.upPlayControl.AnimName);
                Collection.upPlayControl.Quit();
            }
            //这里会检测到重复的回调
            Singletion<ARStandInput>.Instance.OnClickObject -= onClickGameObject;
            Singletion<ARStandInput>.Instance.OnClickObject += onClickGameObject;

            if (animation != null)
            {
                //但是如果已经在播放该动画但是却是默认动画
                //那么这个动画将不再执行
                if (animation.IsPlaying(clip) && isDefaultAnimation)
                    return;

                // An earlier playAnsyc may still be waiting on its delayed jump; it is stopped so
                // only one pending jump exists per control.
                if (playCo != null)
                {
                    mono.StopCoroutine(playCo);
                    playCo = null;
                }
                // Unity runs the coroutine at once up to its first yield, so the clip is already
                // started and Collection.upPlayControl already points here when StartCoroutine
                // returns; base.Play runs after that.
                playCo = mono.StartCoroutine(playAnsyc());
                base.Play(isForce);
            }
            CybeVanLogger.LogFormat("play anim is {0}", AnimName);
        }
        /// <summary>
        /// 异步播放动画
        /// </summary>
        /// <returns></returns>
        IEnumerator playAnsyc()
        {
            if (animation != null)
            {
                // The play-time UI is triggered first, before the clip's sounds and effects are
                // reset.
                if (playEnableUi != null && playEnableUi.IsEnable)
                    playEnableUi.Play(true);

                // Both shared audio sources are silenced so sounds from the previous clip do not
                // overlap this one.
                if (modelAudioSource != null)
                    modelAudioSource.Stop();

                if (effectAudioSource != null)
                    effectAudioSource.Stop();

                // Music and all effects are quit before the enabled ones are played below, so
                // replaying the same clip restarts them rather than stacking them.
                if (animMusic != null)
                    animMusic.Quit();

                if (animEffect != null)
                {
                    foreach (var effect in animEffect)
                    {
                        effect.Quit();
                    }
                }
                if (keyEffect != null)
                {
                    foreach (var effect in keyEffect)
                    {
                        effect.Quit();
                    }
                }

                if (animMusic != null)
                {
                    if (animMusic.IsEnable)
                        animMusic.Play(true);
                }

                if (animEffect != null)
                    animEffect.WhileRun(o => { if (o.IsEnable) o.Play(true); });

                if (keyEffect != null)
                    keyEffect.WhileRun(o => { if (o.IsEnable) o.Play(true); });

                if (enableControlModel != null)
                {
                    // In random mode exactly one enabled sibling model is played (none when
                    // GetRandom returns null); otherwise every enabled one is played.
                    if (isPlayRandomTirrgerOneModel)
                    {
                        var controlModel = enableControlModel.GetRandom(o => o.IsEnable);
                        if (controlModel != null)
                            controlModel.Play(true);
                    }
                    else
                        enableControlModel.WhileRun(o => { if (o.IsEnable) o.Play(true); });
                }

                // The play voice is quit here and played again after the clip starts, so it
                // restarts on every play.
                if (playEnableVoice != null && playEnableVoice.IsEnable)
                    playEnableVoice.Quit();

                // The state's wrap mode is overwritten on every play with the configured loopMode.
                AnimationState state = animation[clip];
                state.wrapMode = loopMode;

                //播放默认动画
                if (isDefaultAnimation)
                {
                    animation.Play(clip);
                }
                else
                {
                    // Non-default clips move to layer 1 and cross-fade in, so they blend over the
                    // default clip that keeps playing on the lower layer; the default clip is
                    // simply played.
                    state.layer = 1;
                    animation.CrossFade(clip);
                }
                // This control becomes the collection's current one only here, inside the
                // coroutine, and that is what Quit checks against.
                Collection.upPlayControl = this;

                if (playEnableVoice != null && playEnableVoice.IsEnable)
                    playEnableVoice.Play(true);

                CybeVanLogger.LogFormat("Animation is {1} Jump is enable is {0}", IsDeplayJump, AnimName);

                // The delayed jump only happens when IsDeplayJump was set from outside and the
                // delay is positive; after the wait the target plays the animation named by
                // JumpAnimation.
                if (IsDeplayJump && DeplayJumpTime > 0)
                {
                    CybeVanLogger.LogFormat("Jump Animation is {0}", JumpAnimation);
                    yield return new WaitForSeconds(DeplayJumpTime);
                    target.PlayAnim(JumpAnimation);
                }


                // This wait starts after the named jump above, so with both set and DeplayJumpTime
                // 15 the named jump fires at 15 s and deplayJumAnimation plays at 30 s. This
                // branch does not depend on IsDeplayJump.
                if (deplayJumAnimation != null)
                {
                    yield return new WaitForSeconds(DeplayJumpTime);
                    target.PlayAnim(deplayJumAnimation);
                }

            }
            // The handle is cleared only when the coroutine finishes by itself; when it is stopped
            // from outside, Stop and Quit clear it instead.
            playCo = null;
        }

        /// <summary>
        /// 当点击在对象上面的时候那么触法对应的动画
        /// </summary>
        /// <param name="gameObject"></param>
        private void onClickGameObject(GameObject gameObject, Vector2 position)
        {
            // Click actions run only when the target does not support click swapping, and only for
            // clicks whose ARModel found by CybeVanTool.FindToParentComponent is this control's
            // own target.
            if (!target.IsSupportClickSwapAnimation)
                if (CybeVanTool.FindToParentComponent<ARModel>(gameObject) == target)
                {
                    // With isClickRestAnim the click only asks the target to play this clip again;
                    // voice, sibling models, self-action and UI are skipped.
                    if (isClickRestAnim)
                    {
                        target.PlayAnim(this.clip);
                    }
                    else
                    {
                        //播放语音
                        if (clickEnableVoice != null && clickEnableVoice.IsEnable)
                            clickEnableVoice.Play(true);

                        //播放动画
                        if (clickControlModel != null)
                            if (isClickRandomTirrgerOneModel)
                            {
                                // Picks one sibling model among the enabled ones; when none is
                                // enabled nothing is played.
                                ModelGeneralControl controlModel = clickControlModel.GetRandom(o => o.IsEnable);
                                if (controlModel != null)
                                    controlModel.Play(true);
                            }
                            else
                                clickControlModel.WhileRun(o => { if (o.IsEnable) o.Play(true); });

                        //强制触发自己
                        if (clickSelfModel != null && clickSelfModel.IsEnable)
                            clickSelfModel.Play(true);

                        // The click UI is triggered last, after voice, sibling models and
                        // self-action.
                        if (clickEnableUi != null && clickEnableUi.IsEnable)
                            clickEnableUi.Play(true);
                    }
                }
        }


        /// <summary>
        /// 停止动画播放
        /// </summary>
        public void Stop()
        {
            // Unlike Quit, this teardown runs even when the control is not the collection's
            // current one; Collection.Stop(string) uses it to stop a clip by name.
            CybeVanLogger.LogFormat("force quit is {0}", AnimName);

            // The click handler is removed so a stopped control no longer reacts to clicks on the
            // model.
            base.Quit();
            Singletion<ARStandInput>.Instance.OnClickObject -= onClickGameObject;


            // The play and click UIs are quit only when enabled, while voices, music and effects
            // are quit regardless of their IsEnable state.
            if (playEnableUi != null && playEnableUi.IsEnable)
                playEnableUi.Quit();

            if (clickEnableUi != null && clickEnableUi.IsEnable)
                clickEnableUi.Quit();

            // Stopping the shared audio sources also silences whatever another control was playing
            // through them.
            if (modelAudioSource != null)
                modelAudioSource.Stop();

            if (effectAudioSource != null)
                effectAudioSource.Stop();

            if (animMusic != null)
                animMusic.Quit();

            if (animEffect != null)
            {
                foreach (var effect in animEffect)
                {
                    effect.Quit();
                }
            }
            if (keyEffect != null)
            {
                foreach (var effect in keyEffect)
                {
                    effect.Quit();
                }
            }

            // Click-triggered sibling models are all quit, but play-triggered ones only when
            // enabled.
            if (clickControlModel != null)
                clickControlModel.WhileRun(o => o.Quit());

            if (clickEnableVoice != null)
                clickEnableVoice.Quit();

            if (clickSelfModel != null)
                clickSelfModel.Quit();

            if (enableControlModel != null)
                enableControlModel.WhileRun(o => { if (o.IsEnable) o.Quit(); });

            if (playEnableVoice != null)
            {
                playEnableVoice.Quit();
            }

            // Only this clip is stopped on the Animation; other clips, such as a default one on
            // another layer, keep running.
            if (animation != null)
                animation.Stop(clip);

            // The play coroutine is stopped here, as in Quit.
            IsDeplayJump = false;
            // Stopping the coroutine cancels any pending delayed jump, and IsDeplayJump is reset
            // so a later play does not jump unless it is set again.
            if (playCo != null)
            {
                mono.StopCoroutine(playCo);
                playCo = null;
            }
        }
        /// <summary>
        /// 取消自己播放的动画
        /// </summary>
        public override void Quit()
        {
            // A control that is not the current one leaves everything untouched, so quitting a
            // stale control cannot silence the one that replaced it. The current slot itself is
            // not cleared here.
            if (this != Collection.upPlayControl)
                return;
            CybeVanLogger.LogFormat("quit is {0}", AnimName);
            base.Quit();
            Singletion<ARStandInput>.Instance.OnClickObject -= onClickGameObject;


            if (playEnableUi != null && playEnableUi.IsEnable)
                playEnableUi.Quit();

            if (clickEnableUi != null && clickEnableUi.IsEnable)
                clickEnableUi.Quit();

            if (modelAudioSource != null)
                modelAudioSource.Stop();

            if (effectAudioSource != null)
                effectAudioSource.Stop();

            if (animMusic != null)
                animMusic.Quit();

            if (animEffect != null)
            {
                foreach (var effect in animEffect)
                {
                    effect.Quit();
                }
            }
            if (keyEffect != null)
            {
                foreach (var effect in keyEffect)
                {
                    effect.Quit();
                }
            }

            if (clickControlModel != null)
                clickControlModel.WhileRun(o => o.Quit());

            if (clickEnableVoice != null)
                clickEnableVoice.Quit();

            if (clickSelfModel != null)
                clickSelfModel.Quit();

            if (enableControlModel != null)
                enableControlModel.WhileRun(o => { if (o.IsEnable) o.Quit(); });

            if (playEnableVoice != null)
            {
                playEnableVoice.Quit();
            }

            if (animation != null)
                animation.Stop(clip);

            // Reset so the next play runs without a jump unless a caller sets IsDeplayJump again.
            IsDeplayJump = false;
            // The play coroutine is stopped before its handle is dropped.
            if (playCo != null)
                mono.StopCoroutine(playCo);
            playCo = null;
        }

        public override string ToString()
        {
            // Shows the clip name (for example in lists), falling back to the base text when no
            // clip is bound.
            return clip == null ? base.ToString() : clip;
        }

        /// <summary>
        /// Holds one AnimPlayControl per clip of an Animation and the shared "current control" slot
        /// that Play, playAnsyc and Quit of its members read and write.
        /// </summary>
        [System.Serializable]
        public class AnimPlayControlCollection : ArrayTemplate<AnimPlayControl>
        {
            /// <summary>
            /// 当前正在播放的动画
            /// </summary>
            AnimPlayControl currentPlayControl = null;
            /// <summary>
            /// Written by each member's playAnsyc and read by Play and Quit; in this code Stop and
            /// Quit leave it pointing at the last control that played.
            /// </summary>
            public AnimPlayControl upPlayControl { get => currentPlayControl; set => currentPlayControl = value; }

            /// <summary>
            /// Builds or refreshes the collection for the Animation on dirtyObject. It returns a
            /// collection only when the stored one is null or its count differs from the clip count
            /// (3 clips and 2 controls gives a rebuilt collection), and null when the counts match
            /// or no Animation is found.
            /// </summary>
            public static object CreateNewCollection(object obj, UnityEngine.Object dirtyObject)
            {
                MonoBehaviour mono = (MonoBehaviour)dirtyObject;
                if (mono != null)
                {
                    AnimPlayControl.AnimPlayControlCollection animPlays = (AnimPlayControlCollection)obj;
                    Animation animation = mono.GetComponent<Animation>();
                    if (animation != null)
                    {
                        if (animPlays == null || animPlays.Count != animation.GetClipCount())
                        {
                            if (animPlays == null)
                                animPlays = new AnimPlayControlCollection();
                            // CreateAnim clears the list first, so a rebuild replaces every
                            // existing control and its configured settings with fresh ones.
                            animPlays.CreateAnim(animation);
                            return animPlays;
                        }
                    }
                }
                return null;
            }

            /// <summary>
            /// Non-default swappable controls, filtered on the first GetNextCanUseControl call and
            /// then kept for later calls.
            /// </summary>
            List<AnimPlayControl> canUseControls = null;

            /// <summary>
            /// 等待的动画
            /// </summary>
            AnimPlayControl waitAnim = null;
            /// <summary>
            /// 移动时的动画
            /// </summary>
            AnimPlayControl moveAnim = null;

            /// <summary>
            /// Creates one control per AnimationState found by enumerating the Animation, in that
            /// order.
            /// </summary>
            public AnimPlayControlCollection(Animation anim) : base()
            {
                foreach (AnimationState state in anim)
                {
                    collection.Add(new AnimPlayControl(state));
                }
            }

            public AnimPlayControlCollection() : base()
            {

            }

            /// <summary>
            /// 创建动画
            /// </summary>
            /// <param name="anim"></param>
            public void CreateAnim(Animation anim)
            {
                // Clearing first keeps the list at one control per clip after repeated calls.
                collection.Clear();
                foreach (AnimationState state in anim)
                {
                    collection.Add(new AnimPlayControl(state));
                }
            }

            public AnimPlayControl MoveAnim
            {
                get
                {
                    // The first control marked as the move animation is cached; when none is
                    // marked the result stays null and the list is searched again on the next
                    // read.
                    if (moveAnim == null)
                        moveAnim = collection.FirstOrDefault(o => o.isMoveAnimation);
                    return moveAnim;
                }
            }

            public AnimPlayControl WaitAnim
            {
                get
                {
                    // Same lookup-and-cache rule as MoveAnim, using the wait-animation flag.
                    if (waitAnim == null)
                        waitAnim = collection.FirstOrDefault(o => o.isWatiAnimation);
                    return waitAnim;
                }
            }


            /// <summary>
            /// 强制停止动画
            /// </summary>
            public void Stop(string name)
            {
                // Only the first control with that clip name is stopped, through the unconditional
                // Stop rather than Quit.
                AnimPlayControl anim = collection.FirstOrDefault(o => o.clip == name);
                if (anim != null)
                    anim.Stop();
            }

            /// <summary>
            /// 获取该实体的动画
            /// </summary>
            /// <param name="name"></param>
            /// <returns></returns>
            public AnimPlayControl this[string name]
            {
                get
                {
                    // Returns the first control whose clip matches the name, or null when none
                    // does.
                    return collection.FirstOrDefault(o => o.clip == name);
                }
            }

            /// <summary>
            /// 获取下一个可以用的动画
            /// </summary>
            /// <returns></returns>
            public AnimPlayControl GetNextCanUseControl(ref int click)
            {
                // Returns the swappable control at click and advances click in a cycle. With 3
                // such controls and click 2, it returns the third and sets click to 0. When there
                // are no such controls, or click is at or beyond their count, it returns null and
                // leaves click unchanged.
                if (canUseControls == null)
                    canUseControls = collection.Where(o => !o.IsDefaultAnimation && o.IsSwapAnimation).ToList();
                if (canUseControls.Count > click)
                {
                    var control = canUseControls[click];
                    click++;
                    click = click >= canUseControls.Count ? 0 : click;
                    return control;
                }
                return null;
            }

            /// <summary>
            /// 播放动画通过索引
            /// </summary>
            /// <param name="index"></param>
            public void Play(int index)
            {
                // Indices outside the list are ignored; default clips are played forced and others
                // unforced.
                if (index >= 0 && index < collection.Count)
                {
                    collection[index].Play(collection[index].IsDefaultAnimation);

                }
            }

            /// <summary>
            /// 播放动画通过名字
            /// </summary>
            /// <param name="name"></param>
            public void Play(string name)
            {
                // Only the first control with a matching clip name is played; an unknown name does
                // nothing.
                for (int index = 0; index < collection.Count; index++)
                {
                    if (collection[index].clip == name)
                    {
                        collection[index].Play(collection[index].IsDefaultAnimation);
                        return;
                    }
                }

            }

            /// <summary>
            /// 播放某个动画
            /// </summary>
            public void Play()
            {
                // Plays the first default control without forcing it, so it does nothing when that
                // clip is already running; with no default control nothing happens.
                for (int i = 0; i < collection.Count; i++)
                {
                    if (collection[i].IsDefaultAnimation)
                    {
                        collection[i].Play(false);
                        return;
                    }
                }
            }
        }
    }
}
