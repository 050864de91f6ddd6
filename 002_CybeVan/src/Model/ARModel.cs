/*
 * Sits on a model's top node and drives its lifetime. Awake saves the local transform, adds three
 * audio sources, and hands them, together with the Animation, to the animation, music and effect
 * controls. Enabling, or Open, runs the playAnsyc intro: it plays the show effect, starts the
 * joystick, music, effects and start clip, and only then subscribes the click, click-object and
 * drag handlers to ARStandInput. OnDisable reverses this: it unsubscribes, stops sounds and
 * controls, and restores the saved transform. Moves run as a single coroutine at a time, and
 * trigger contacts are published through GlobalSubject.
 */
using CybeVan.Attribute;
using CybeVan.Control;
using CybeVan.Core;
using CybeVan.Core.Input;
using CybeVan.Core.Tool;
using CybeVan.Extension;
using CybeVan.GeneralControl;
using CybeVan.Model.ShowMode;
using System.Collections;
using UnityEngine;

namespace CybeVan.Model
{
    /// <summary>
    /// 默认模型信息
    /// ===>放在模型的顶级节点
    /// 自动给出动画插件组件
    /// </summary>
    [AddComponentMenu("CybeVan/Extension/默认模型")]
    public class ARModel : ARMonoBehaviour
    {
        /// <summary>
        /// Plays the appearance effect at the start of the intro unless its Mode is Node; the intro
        /// waits for the effect to finish.
        /// </summary>
        [SerializeField]
        [ObjectDefineDraw("出现模式")]
        private ShowModelControl showModelControl;

        [SerializeField]
        [ObjectDefineDraw("背景音乐")]
        private BackMusicGroundControl backMusic;

         /// <summary>
        /// 模型的全局特效
        /// </summary> 
        [SerializeField]
        [Collection("全局特效", typeof(EffectGeneralControl))]
        [ObjectDefineDraw(null)]
        private EffectCollectoin backEffects;

        /// <summary>
        /// Duration passed to MovePaths by MoveToPosition and click-to-move. MoveToTarget without a
        /// MovePaths uses a fixed 4 instead.
        /// </summary>
        [Label("移动需要时间")]
        [SerializeField]
        private float moveUseTime = 3;

        /// <summary>
        /// Played when the intro ends, provided an Animation exists; when unset, the collection's
        /// default Play runs instead.
        /// </summary>
        [SerializeField]
        [Label("开始动画")]
        private AnimationClip startClip;


        /// <summary>
        /// When set, each click on this model plays the next usable animation, tracked through
        /// clickCount.
        /// </summary>
        [SerializeField]
        [Label("是否支持原版动画切换")]
        private bool isSupportClickSwapAnimation;

        [Label("是否支持拖拽")]
        [SerializeField]
        private bool isSupportDrag;

        [SerializeField]
        [ObjectDefineDraw("使用摇杆控制")]
        private Assets.CybeVan.GeneralControl.JoyMoveControl JoyMoveControl;

        /// <summary>
        /// When set, a click on empty space moves the model to the world point under the click,
        /// keeping its Y.
        /// </summary>
        [SerializeField]
        [Label("是否支持点击空白移动")]
        private bool isClickSpaceMove;

        public bool IsSupportClickSwapAnimation { get { return isSupportClickSwapAnimation; } }
        
        /// <summary>
        /// Opening a model that is already running does not start a second intro, because
        /// PlayCoroutine is still set or the intro has already finished.
        /// </summary>
        public virtual void Open()
        {
            gameObject.SetActive(true);
            // SetActive above already runs OnEnable, which may have started the intro; this check
            // stops a second one from starting.
            if (PlayCoroutine == null && !isIntroFinished)
                PlayCoroutine = StartCoroutine(playAnsyc());
        }

       
        public virtual void Close()
        {
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Setting Scene before the first enable makes that enable skip the intro; see OnEnable.
        /// </summary>
        public virtual void Init(Scene.ARScene scene)
        {
            this.Scene = scene;
        }

        /// <summary>
        /// 模型的动画
        /// </summary> 
        [ObjectDefineDraw(null)]
        [Collection("动画列表", typeof(AnimPlayControl), false, false, false, false, true, "CreateNewCollection", typeof(AnimPlayControl.AnimPlayControlCollection))]
        [SerializeField]
        private AnimPlayControl.AnimPlayControlCollection animations;
        public AnimPlayControl.AnimPlayControlCollection AnimCollection { get { return animations; } }

        public Scene.ARScene Scene { get;private set; }

        #region 音频控制

        /// <summary>
        /// Created in Awake with playOnAwake off, shared by the model's controls, and stopped on
        /// disable.
        /// </summary>
        private AudioSource modelAudioSource;
        private AudioSource modelEffectAudioSource;
        private AudioSource animAudioSource;
        #endregion
        private Animation anim;

        /// <summary>
        /// Local transform saved in Awake and written back on disable, which undoes drags, moves
        /// and the scale effect.
        /// </summary>
        private Vector3 position;
        private Vector3 scale;
        private Quaternion rotation;

        /// <summary>
        /// Only one move runs at a time: each move request stops the previous one first.
        /// </summary>
        private Coroutine moveCoroutine;

        private Coroutine startEnableCoroutine = null;
        #region 操作代理
        public AnimPlayControl this[string name]
        {
            get { return animations[name]; }
        }

        public void StopAnim(string name)
        {
            animations.Stop(name);
        }

        public void PlayAnim(AnimationClip clip)
        {
            animations.Play(clip.name);
        }

        public void PlayAnim(int index)
        {
            animations.Play(index);
        }

        public void PlayAnim(string name)
        {
            animations.Play(name);
        }

        public void PlayAnim()
        {
            animations.Play();
        }

        public void MoveToPosition(Vector3 position, bool isingoreY)
        {
            if (moveCoroutine != null)
            {
                StopCoroutine(moveCoroutine);
            }
            moveCoroutine = StartCoroutine(MovePaths.MoveToPosition(this, position, isingoreY,-1,moveUseTime));
        }

        /// <summary>
        /// 移动到另一个对象的位置
        /// </summary>
        /// <param name="target"></param>
        public void MoveToTarget(ARModel target, bool isingoreY)
        {
            // A MovePaths on the target takes over, with this model passed as both arguments.
            // Otherwise the model goes straight to the target's position over 4 seconds.
            MovePaths paths = target.GetComponent<MovePaths>();
            if (moveCoroutine != null)
            {
                StopCoroutine(moveCoroutine);
            }
            if (paths != null)
            {
                moveCoroutine = paths.Move(this, this);
            }
            else
            {
                moveCoroutine = StartCoroutine(MovePaths.MoveToPosition(this, target.transform.position, isingoreY, -1,4));
            }
        }

        public void MoveToLoop()
        { 
        
        }

        /// <summary>
        /// Reserves the next free id when the type is initialised: if
        /// GlobalSubject.MaxMessageFlagId was 10, it becomes 11 and this field holds 11.
        /// </summary>
        public static readonly int NotifyModelCollider = GlobalSubject.MaxMessageFlagId = GlobalSubject.MaxMessageFlagId + 1;

        public void OnTriggerEnter(Collider other)
        {
            // Every trigger contact is reported, whatever the other collider is.
            GlobalSubject.Notify(this, NotifyModelCollider);
        }

        #endregion

        #region Mono开发
        /// <summary>
        /// 得到控制点击空白移动摄像机
        /// </summary>
        /// <param name="position"></param>
        private void onClickSpace(Vector2 position)
        {
            if (isClickSpaceMove)
            {
                //得到一个摄像机
                Camera[] cameras = null;
                // The first child camera, inactive ones included, is used; if there is none, null
                // is passed to GetWorldPos.
                if (gameObject != null)
                    cameras = gameObject.GetComponentsInChildren<Camera>(true);

                Camera targetCamera = cameras != null && cameras.Length > 0 ? cameras[0] : null;
                MoveToPosition(CybeVanTool.GetWorldPos(targetCamera, position,transform), true);
            }
        }

        /// <summary>
        /// 按下物体后处理
        /// </summary>
        /// <param name="gameObject"></param>
        protected virtual void onDragGameObject(GameObject gameObject,Vector2 srcPosition,Vector2 dstPosition)
        {
            if (isSupportDrag)
            {
                // A drag is ignored unless the dragged object's nearest ARModel parent is this
                // model.
                ARModel arModel = CybeVanTool.FindToParentComponent<ARModel>(gameObject);
                if (arModel != this)
                    return;
                //将该物体向指定屏幕位置移动,屏幕位置需要转为世界坐标
                Vector3 tsrcPishtion =  arModel.transform.position;
                Vector3 dstPoisition = CybeVanTool.GetWorldPos(dstPosition,arModel.transform);
                Vector3 srcPoisition = CybeVanTool.GetWorldPos(srcPosition, arModel.transform);

                // The model moves by the world distance between the two screen points, not to the
                // pointer: if src maps to (0,0,1) and dst to (0.5,0,1), the model shifts 0.5 along
                // x.
                Vector3 sub = dstPoisition - srcPoisition;
                tsrcPishtion += sub;

                arModel.transform.position = tsrcPishtion;

            }
        }

        protected override void Awake()
        {
            base.Awake();
            anim = GetComponent<Animation>();
            CybeVanLogger.LogFormat("local position is {0},scale is {1},rotation is {2}", transform.localPosition, transform.localScale,
                transform.localRotation);
            // Saved before anything else can move or scale the model.
            position = transform.localPosition;
            scale = transform.localScale;
            rotation = transform.localRotation;
            CybeVanLogger.LogFormat("position is {0},scale is {1},rotation is {2}", position, scale, rotation);

            anim = GetComponent<Animation>();
            // Three sources are added on each Awake, and the same three go to the controls below.
            animAudioSource = gameObject.AddComponent<AudioSource>();
            animAudioSource.playOnAwake = false;
            modelEffectAudioSource = gameObject.AddComponent<AudioSource>();
            modelEffectAudioSource.playOnAwake = false;
            modelAudioSource = gameObject.AddComponent<AudioSource>();
            modelAudioSource.playOnAwake = false;

            if (anim != null)
            {
                // A serialized collection is kept; one is built from the Animation only when none
                // exists.
                if (animations == null)
                {
                    animations = new AnimPlayControl.AnimPlayControlCollection(anim);
                }

            }
            // Each animation control gets this model, the shared sources and a back-reference to
            // its collection.
            animations?.WhileRun((o) =>
            {
                o.Init(this, this, anim, null, modelAudioSource, animAudioSource, modelEffectAudioSource);
                o.Collection = animations;
            });

            if (backMusic != null)
                backMusic.Init(this, this, anim, null, modelAudioSource, animAudioSource, modelEffectAudioSource);

            // The joystick gets no audio sources, and the show control gets only the model and
            // effect sources.
            if(JoyMoveControl!=null)
            JoyMoveControl.Init(this, this, anim, null, null, null, null);

            if (backEffects != null)
                backEffects.WhileRun((o) => o.Init(this, this, anim, null, modelAudioSource, animAudioSource, modelEffectAudioSource));

            if (showModelControl != null)
                showModelControl.Init(this, this, modelAudioSource, modelEffectAudioSource);
        }
        /// <summary>
        /// Index passed by reference to GetNextCanUseControl for the click-to-swap cycle; reset to
        /// 0 on disable.
        /// </summary>
        int clickCount = 0;
        protected override void Start()
        {
            base.Start();
        }

        /// <summary>
        /// Lets the first enable after Init has set Scene pass without an intro. While Scene is
        /// null the flag stays true and enables run the intro.
        /// </summary>
        bool isPlayOnce = true;
        protected Coroutine PlayCoroutine = null;
        /// <summary>
        /// Set once the intro has attached the input handlers; Open checks it so an already shown
        /// model is not introduced again.
        /// </summary>
        private bool isIntroFinished = false;
        protected override void OnEnable()
        {
            base.OnEnable();

            if (isPlayOnce && Scene != null)
            /// <summary>
            /// 当第一次场景加载该节点时会提前添加event模型
            /// 导致跳过showmodel
            /// </summary>
            {
                isPlayOnce = false;
                return;
            }
            else
            {
                CybeVanLogger.LogFormat("ArModel is {0} enable....", name);
                if (PlayCoroutine == null)
                    PlayCoroutine = StartCoroutine(playAnsyc());
            }
            

        }

        protected virtual IEnumerator playAnsyc()
        {
            // Waits two frames before the intro begins.
            yield return 1;
            yield return 1;
            if (showModelControl != null && showModelControl.Mode != ShowMode.ShowFactory.ShowMode.Node)
                yield return StartCoroutine(showModelControl.Show());

            if (JoyMoveControl != null && JoyMoveControl.IsEnable)
                JoyMoveControl.Play(true);
            
            if (backMusic != null && backMusic.IsEnable)
                backMusic.Play(false);

            if (backEffects != null)
                backEffects.WhileRun((o) =>
                {
                    if (o.IsEnable)
                        o.Play(false);
                }
                );

            if (anim != null)
            {
                if (startClip != null)
                {
                    PlayAnim(startClip);
                }
                else
                {
                    //如果没有标识播放

                    PlayAnim();
                }

            }

            // Cleared before the handlers are attached, so Open and OnEnable can start a new intro
            // later.
            PlayCoroutine = null;
            // Handlers are attached only after the intro, so clicks and drags during the show
            // effect are not handled. Each intro attaches them once, and OnDisable removes them.
            Singletion<ARStandInput>.Instance.OnClick += onClickSpace;
            Singletion<ARStandInput>.Instance.OnClickObject += onClickSelf;
            Singletion<ARStandInput>.Instance.OnDragObject += onDragGameObject;
            isIntroFinished = true;
        }

        protected virtual void onClickSelf(GameObject gameObject, Vector2 position)
        {
            //如果是自己
            if (CybeVanTool.FindToParentComponent<ARModel>(gameObject) == this)
            {
                //点击时切换动画
                if (IsSupportClickSwapAnimation)
                {
                    // The collection advances clickCount, so successive clicks walk through the
                    // controls.
                    var con = animations.GetNextCanUseControl(ref clickCount);
                    if(con!=null)
                        con.Play(true);
                }
            }
        }

        protected override void OnDisable()
        {
            CybeVanLogger.LogFormat("ArModel is {0} disable....", name);
            Singletion<ARStandInput>.Instance.OnClickObject -= onClickSelf;
            Singletion<ARStandInput>.Instance.OnDragObject -= onDragGameObject;
            Singletion<ARStandInput>.Instance.OnClick -= onClickSpace;
            base.OnDisable();
            clickCount = 0;
            // Clearing these lets the next enable run a full intro.
            isIntroFinished = false;
            if (PlayCoroutine != null)
            {
                PlayCoroutine = null;
            }

            //停止所有加载

            if (showModelControl != null)
                showModelControl.Stop();

            if (animAudioSource != null)
                animAudioSource.Stop();
            if (modelAudioSource != null)
                modelAudioSource.Stop();
            if (modelEffectAudioSource != null)
                modelEffectAudioSource.Stop();

            if (backMusic != null)
                backMusic.Quit();

            if (backEffects != null)
                backEffects.WhileRun((o) => o.Quit());

            animations?.WhileRun((o) => o.Stop());

            if (JoyMoveControl != null && JoyMoveControl.IsEnable)
                JoyMoveControl.Quit();

            if(anim!=null)
                anim.Stop();

            // Writes back the transform saved in Awake.
            transform.localPosition = position;
            transform.localRotation = rotation;
            transform.localScale = scale;

            // Also turns off any GyroController on the main camera.
            if (Camera.main != null)
            {
                GyroController go = Camera.main.GetComponent<GyroController>();
                if (go != null)
                    go.enabled = false;
            }
        }
        #endregion
    }


    

}
