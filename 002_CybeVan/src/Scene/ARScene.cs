/*
 * A scene root that owns a list of ARModel objects and lets touch gestures from the ARStandInput
 * singleton rotate, drag and pinch-scale it, with Update carrying a decaying follow-through after
 * each swipe or pinch. Awake records the starting local transform, adds two AudioSources and
 * initialises the music, effect and click-space controls plus the models. Init stores the handle
 * and hides the scene; Open and Close restore the saved transform, reset, play or quit the
 * controls and models, and fire the configured events. Input handlers are subscribed in OnEnable
 * and removed in OnDisable. IsCanActive decides activation from optional state values and required
 * image targets, and subclasses extend behaviour through openScene, closeScene, reSet and
 * isCanActiveScene.
 */
using CybeVan.Attribute;
using CybeVan.Core;
using CybeVan.Core.Input;
using CybeVan.Core.Tool;
using CybeVan.GeneralControl;
using CybeVan.Model;
using CybeVan.Track;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace CybeVan.Scene
{
    [AddComponentMenu("CybeVan/场景/默认场景")]
    public class ARScene : ARMonoBehaviour
    {

        [Label("是否需要旋转")]
        [SerializeField]
        private bool isNeedRotation = true;//是否需要旋转
        [Label("是否需要上下旋转")]
        [SerializeField]
        private bool isNeedUpDownRotation = false;//是否需要上下旋转
        [Label("是否需要拖拽")]
        [SerializeField]
        private bool isNeedDrag = true;//是否需要拖拽
        [Label("是否需要缩放")]
        [SerializeField]
        private bool isNeedScale = true;//是否需要缩放
        /// <summary>
        /// scaleMax and scaleMin bound transform.localScale.x during a pinch and during Update's
        /// scale follow-through; on reaching either bound all three axes are set to it and the
        /// follow-through stops.
        /// </summary>
        [SerializeField]
        [Label("最大缩放数值")]
        private float scaleMax = 5;//最大缩放
        [SerializeField]
        [Label("最小缩放数值")]
        private float scaleMin = 0.3f;//最小缩放
        /// <summary>
        /// Seconds after a gesture during which Update keeps applying the decaying follow-through;
        /// smoothRatio multiplies the starting amount that the gesture handlers compute.
        /// </summary>
        [SerializeField]
        [Label("阻尼时间")]
        private float smoothTime = 3;//阻尼时间
        [Label("阻尼系数")]
        [SerializeField]
        private float smoothRatio = 1;//阻尼系数
        /// <summary>
        /// onSwipe compares the running tilt total updownSave against these: upward tilt stops at
        /// upRotateMax and downward tilt at downRotateMax.
        /// </summary>
        [Label("向上最大值")]
        [SerializeField]
        private float upRotateMax = 45;//向上最大值
        [SerializeField]
        [Label("向下最大值")]
        private float downRotateMax = -25;//向下最大值

        [SerializeField]
        private UnityEvent openSceneEvent;//打开场景事件
        [SerializeField]
        private UnityEvent closeSceneEvent;//关闭场景事件
        [SerializeField]
        [ObjectDefineDraw("背景音乐")]
        private BackMusicGroundControl globalMusicControl;
        [Collection("全局特效", typeof(EffectGeneralControl))]
        [SerializeField]
        [ObjectDefineDraw]
        private EffectCollectoin globalEffectControl;
        [SerializeField]
        [ObjectDefineDraw]
        [Collection("点击空白触发模型", typeof(ModelGeneralControl))]
        private ModelGeneralControl.ModelGeneralCollection clickSpaceControlModel;//点击空白事件
        /// <summary>
        /// Decides only whether onClick is subscribed in OnEnable; the lock, swap and click-model
        /// options below act through onClick alone.
        /// </summary>
        [Label("是否触发点击空白事件")]
        [SerializeField]
        private bool isHaveClickEvent = false;//是否触发点击空白事件
        [Label("点击空白处锁定场景")]
        [SerializeField]
        private bool isClickLockScene = false;//点击空白锁定场景
        [Label("点击空白处切换场景")]
        [SerializeField]
        private ARScene clickSpaceSwapScene;
        [Label("场景激活时锁定场景")]
        [SerializeField]
        private bool isEnableLockScene = false;//激活锁定场景
        [SerializeField]
        private UnityEvent onClickEvent;//点击事件

        /// <summary>
        /// Image target names that must all be present in TrackResultCache for isCanActiveScene to
        /// pass; null means no image requirement.
        /// </summary>
        [SerializeField]
        private List<string> needTrackImages = null;//需要的Image
        [SerializeField]
        [Label("是否从热更脚本中读取激活条件")]
        private bool isNeedUseScEngineGetCondition = false;
        [Label("是否需要状态机条件")]
        [SerializeField]
        private bool isNeedState = false;//需要状态条件
        /// <summary>
        /// The four need* state values are read only when isNeedState is set and are compared with
        /// GlobalState, GlobalStrState, StateValue and StateStrValue in isCanActiveScene.
        /// </summary>
        [SerializeField]
        [Label("全局状态机整形值")]
        private int needGlobalStateNumber = -1;//全局状态条件整形判断
        [Label("全局状态机字符值")]
        [SerializeField]
        private string needGlobalStateString = null;//全局状态字符判断
        [SerializeField]
        [Label("自身状态机值整形值")]
        private int needStateNumber = -1;//是否需要整形状态机判断
        [SerializeField]
        [Label("自身状态机字符串值")]
        private string needStateString = null;//是否需要字符串状态机判断

        /// <summary>
        /// Local transform captured in Awake and written back by every Open, so drags, swipes and
        /// pinches from an earlier opening are undone.
        /// </summary>
        private Vector3 position;//原初始位置
        private Vector3 scale;//原初始缩放
        private Quaternion rotation;//原初始旋转

        private ARHandle handle;
        public ARHandle Handle
        {
            get
            {
                return handle;
            }
        }

        /// <summary>
        /// Follow-through amount applied each frame by Update: degrees about world Y when
        /// smoothType is Rotation, scale added to each axis when it is Scale.
        /// </summary>
        private float smoothValue;
        private AudioSource backAudioSource;
        private AudioSource effectAudioSource;

        /// <summary>
        /// Net tilt in degrees applied by onSwipe, kept between downRotateMax and upRotateMax.
        /// </summary>
        private float updownSave = 0;//向上记录
        private float distance = 0;
        /// <summary>
        /// Seconds since a gesture last restarted the follow-through; the handlers set it to 0 and
        /// Update adds Time.deltaTime every frame.
        /// </summary>
        private float useTime = 0;
        private SmoothType smoothType = SmoothType.None;
        /// <summary>
        /// Controlled models, filled once in Awake; the indexer, Open and Close all work over this
        /// list.
        /// </summary>
        private List<ARModel> models = new List<ARModel>();

        /// <summary>
        /// 关闭点击事件,使用该方法后该类无法受外部影响事件
        /// </summary>
        public void DisableClick()
        {
            // Only the subscription is removed; the next OnEnable subscribes onClick again when
            // isHaveClickEvent is set.
            Singletion<ARStandInput>.Instance.OnClick -= onClick;
            CybeVanLogger.LogFormat("Disable Click.. in {0}", name);
        }

        /// <summary>
        /// 关闭拖动事件,使用该方法后该类无法受外部影响事件
        /// </summary>
        public void DisableDrag()
        {
            // As with DisableClick, a later OnEnable adds onDrag back when isNeedDrag is set.
            Singletion<ARStandInput>.Instance.OnDragObject -= onDrag;
            CybeVanLogger.LogFormat("Disable Drag.. in {0}", name);
        }

        /// <summary>
        /// 获取在场景中的可控模型
        /// </summary>
        /// <param name="index">0开始的索引,如果超过数量返回null,如果为-1则返回场景种自身所挂载的ARModel</param>
        public ARModel this[int index]
        {
            get
            {
                if (index >= 0 && index < models.Count)
                    return models[index];
                if (index == -1)
                    return gameObject.GetComponent<ARModel>();
                return null;
            }
        }


        /// <summary>
        /// 初始化场景
        /// </summary>
        /// <param name="handle"></param>
        public void Init(ARHandle handle)
        {
            // The handle is used by Open's image lock and by onClick's scene swap; after the
            // subclass reset hook the scene is hidden, which fires OnDisable, so the input
            // handlers stay off until Open.
            this.handle = handle;
            ReSet();
            this.gameObject.SetActive(false);
        }

        public GameObject GameObject
        {
            get
            {
                return gameObject;
            }
        }

        /// <summary>
        /// 获取该场景是否已经激活
        /// </summary>
        public bool IsActive
        {
            get
            {
                return gameObject.activeSelf;
            }
        }

        /// <summary>
        /// 激活场景
        /// </summary>
        public void Open()
        {
            // Activating first lets Unity run OnEnable, which subscribes the input handlers,
            // before the transform saved in Awake is restored.
            gameObject.SetActive(true);
            transform.localPosition = position;
            transform.localScale = scale;
            transform.localRotation = rotation;

            //重置所有控制
            if (globalMusicControl != null) globalMusicControl.ReSet();
            if (globalEffectControl != null) globalEffectControl.WhileRun(o => o.ReSet());

            //资源归位
            foreach (ARModel ar in models)
            {
                ar.Open();
            }

            if (globalMusicControl != null) globalMusicControl.Play(false);
            if (globalEffectControl != null) globalEffectControl.WhileRun(o => o.Play(false));

            openScene();

            // The lock is set only when Init has supplied a handle.
            if (isEnableLockScene && handle != null)
            {
                TrackResultCache.ImageLock = true;
            }
            if (openSceneEvent != null) openSceneEvent.Invoke();
        }

        /// <summary>
        /// 关闭场景
        /// </summary>
        public void Close()
        {
            // Only models whose GameObject is active are closed; the others are skipped.
            foreach (ARModel ar in models)
            {
                if (ar.gameObject.activeSelf) ar.Close();
            }

            if (globalMusicControl != null) globalMusicControl.Quit();
            if (globalEffectControl != null) globalEffectControl.WhileRun(o => o.Quit());
           
            closeScene();

            // Deactivating fires OnDisable, which removes the input handlers; closeSceneEvent is
            // invoked after the scene is already hidden.
            this.gameObject.SetActive(false);

            if ((closeSceneEvent != null)) closeSceneEvent.Invoke();
        }

        /// <summary>
        /// 是否可以激活 默认检测可自定义
        /// </summary>
        /// <returns></returns>
        public bool IsCanActive()
        {
            return isCanActiveScene();
        }

        /// <summary>
        /// 重设场景资源
        /// </summary>
        public void ReSet()
        {
            reSet();
        }

        /// <summary>
        /// 获取需求的CanvasImage数量
        /// </summary>
        public int NeedTrackImageNumber
        {
            get
            {
                // Counts the listed image names plus one: a null list gives 1 and a list of two
                // names gives 3.
                return needTrackImages == null ? 1 : needTrackImages.Count + 1;
            }
        }

        protected override void Awake()
        {
            base.Awake();

            CybeVanLogger.LogFormat("local position is {0},scale is {1},rotation is {2}", transform.localPosition, transform.localScale, transform.localRotation);
            // Captured before any input can move the scene; Open restores these values.
            position = transform.localPosition;//保存坐标
            scale = transform.localScale;
            rotation = transform.localRotation;

            CybeVanLogger.LogFormat("position is {0},scale is {1},rotation is {2}", position, scale, rotation);
            // Two AudioSources on the scene object: backAudioSource goes only to the music
            // control, while the non-looping effectAudioSource is shared by the global effects and
            // the click-space models.
            backAudioSource = gameObject.AddComponent<AudioSource>();
            backAudioSource.playOnAwake = false;
            effectAudioSource = gameObject.AddComponent<AudioSource>();
            effectAudioSource.playOnAwake = false;
            effectAudioSource.loop = false;

            if (globalMusicControl != null) globalMusicControl.Init(this, null, null, null, backAudioSource, null, null);
            if (globalEffectControl != null) globalEffectControl.WhileRun(o => o.Init(this, null, null, null, null, null, effectAudioSource));
            if (clickSpaceControlModel != null) clickSpaceControlModel.WhileRun(o => o.Init(this, null, null, null, null, null, effectAudioSource));

            //查找拥有ARModel的子物体
            for (int i = 0; i < transform.childCount; i++)
            {
                // Only direct children are scanned, so an ARModel on a deeper descendant is not
                // added.
                Transform ts = transform.GetChild(i);//拿到子物体

                //以模型为子物体
                ARModel am = ts.GetComponent<ARModel>();
                if (am != null)
                    models.Add(am);
            }
            //没有模型子物体则自身为模型
            if (models.Count == 0)
            {
                //以自身本体为主
                ARModel md = GetComponent<ARModel>();
                // With no ARModel child the scene's own ARModel is used, and added if missing, so
                // models always holds at least one entry after Awake.
                md = md == null ? gameObject.AddComponent<ARModel>() : md;
                models.Add(md);
            }
            foreach (ARModel ar in models)
            {
                // Each model is initialised with this scene only after the list is complete.
                ar.Init(this);
            }
        }


        protected override void OnEnable()
        {
            base.OnEnable();
            // Each handler is subscribed only when its flag is set; OnDisable removes the same
            // set, so the scene reacts to input only while active.
            if (isHaveClickEvent)
            {
                Singletion<ARStandInput>.Instance.OnClick += onClick;
            }
            if (isNeedRotation)
            {
                Singletion<ARStandInput>.Instance.OnSwipe += onSwipe;
            }

            if (isNeedDrag)
            {
                Singletion<ARStandInput>.Instance.OnDragObject += onDrag;
            }
            if (isNeedScale)
            {
                Singletion<ARStandInput>.Instance.OnPinch += onPinCh;
            }
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            if (isHaveClickEvent)
            {
                Singletion<ARStandInput>.Instance.OnClick -= onClick;
            }
            if (isNeedRotation)
            {
                Singletion<ARStandInput>.Instance.OnSwipe -= onSwipe;
            }
            if (isNeedDrag)
            {
                Singletion<ARStandInput>.Instance.OnDragObject -= onDrag;
            }
            if (isNeedScale)
            {
                Singletion<ARStandInput>.Instance.OnPinch -= onPinCh;
            }
        }

        /// <summary>
        /// 关闭该场景
        /// </summary>
        protected virtual void closeScene()
        {

        }

        /// <summary>
        /// 打开该场景
        /// </summary>
        protected virtual void openScene()
        {

        }

        /// <summary>
        /// Returns false at the first failed state check; otherwise every name in needTrackImages
        /// must be found by TrackResultCache.IsContainImageTarget, and a null or empty list passes.
        /// </summary>
        protected virtual bool isCanActiveScene()
        {
            bool isRight = true;
            if (isNeedState)
            {
                // Each state check is skipped when the needed value is negative or empty, so an
                // unset requirement never blocks activation; the current state only matters once
                // a needed value is set.
                isRight = needGlobalStateNumber >= 0 ? GlobalState == needGlobalStateNumber : true;
                if (!isRight) return false;

                isRight = !string.IsNullOrEmpty(needGlobalStateString) ? GlobalStrState == needGlobalStateString : true;
                if (!isRight) return false;

                isRight = needStateNumber >= 0 ? needStateNumber == StateValue : true;
                if (!isRight) return false;

                isRight = !string.IsNullOrEmpty(needStateString) ? needStateString == StateStrValue : true;
                if (!isRight) return false;
            }


            if (needTrackImages == null) return true;
            for (int i = 0; i < needTrackImages.Count; i++)
            {
                if (!SingletionUnity3d<TrackResultCache>.Instance.IsContainImageTarget(needTrackImages[i]))
                    return false;

            }
            return true;
        }

        /// <summary>
        /// 重设场景
        /// </summary>
        protected virtual void reSet()
        {

        }

        private void onPinCh(float distance)
        {
            CybeVanLogger.Log("OnPinch binding");
            if (isNeedScale)
            {
                // value is the pinch distance as a fraction of screen height plus one: a distance
                // of 108 on a 1080-pixel-high screen gives 1.1, so a scale of 1 becomes 1.1; a
                // distance of -108 gives 0.9.
                float value = distance / Screen.height + 1;

                float save;
                // Growing branch: only x is checked against scaleMax, and inside the bound the
                // growth in x seeds the follow-through; in the 1.1 example save is 0.1, so
                // smoothValue is 0.1 times smoothRatio.
                if (value >= 1)
                {
                    save = transform.localScale.x;
                    transform.localScale = new Vector3(value * transform.localScale.x, value * transform.localScale.y, value * transform.localScale.z);
                    if (transform.localScale.x > scaleMax)
                    {
                        transform.localScale = new Vector3(scaleMax, scaleMax, scaleMax);
                        smoothType = SmoothType.None;
                    }
                    else
                    {
                        smoothType = SmoothType.Scale;
                        save = transform.localScale.x - save;
                        // Growth below 0.025 is raised to 0.025, so even a small pinch leaves some
                        // follow-through.
                        smoothValue = (save > 0.025f ? save : 0.025f) * smoothRatio;
                        useTime = 0;
                    }

                }
                // Shrinking branch, mirroring the growing one against scaleMin.
                if (value < 1)
                {
                    save = transform.localScale.x;
                    transform.localScale = new Vector3(value * transform.localScale.x, value * transform.localScale.y, value * transform.localScale.z);
                    if (transform.localScale.x < scaleMin)
                    {
                        transform.localScale = new Vector3(scaleMin, scaleMin, scaleMin);
                        smoothType = SmoothType.None;
                    useTime = 0;
                    }
                    else
                    {
                        save = transform.localScale.x - save;
                        smoothType = SmoothType.Scale;
                        // The shrink keeps a size of at least 0.002: a change of -0.001 becomes
                        // -0.002, while -0.1 stays -0.1.
                        smoothValue = (save < -0.002f ? save : -0.002f) * smoothRatio;
                        useTime = 0;
                    }
                }
            }
        }

        private void onDrag(GameObject gameObject, Vector2 srcPosition, Vector2 dstPosition)
        {
            CybeVanLogger.Log("OnDrag binding");
            if (isNeedDrag)
            {
                //获取父对象挂载的该类
                ARScene md = CybeVanTool.FindToParentComponent<ARScene>(gameObject);
                //过滤掉与检测到对象不匹配的
                if (md != this) return;

                // The drag event reaches every subscribed scene, and only the scene that owns the
                // dragged object gets past the check above. Both screen points go through
                // GetWorldPos with this transform and only their difference is added, so the scene
                // moves by the drag delta instead of jumping to the finger.
                Vector3 modelPos = md.transform.position;
                Vector3 dstWorld = CybeVanTool.GetWorldPos(dstPosition, md.transform);
                Vector3 srcWorld = CybeVanTool.GetWorldPos(srcPosition, md.transform);
                Vector3 move = dstWorld - srcWorld;

                modelPos += move;
                md.transform.position = modelPos;
            }
        }

        private void onSwipe(Vector3 start, Vector3 end)
        {
            CybeVanLogger.Log("OnSwipe binding");
            if (isNeedRotation)
            {

                float x = 0;
                float y = 0;
                // x and y are swipe lengths as fractions of the screen, and a full-width swipe
                // maps to 240 degrees: 540 pixels to the right on a 1080-wide screen gives x = 0.5
                // and a yaw of -120 degrees.
                x = (end.x - start.x) / Screen.width;
                y = (end.y - start.y) / Screen.height;
                if (isNeedUpDownRotation)
                {
                    float rotateUp = y * 240;
                    if (rotateUp > 0)//向上
                    {
                        // Clamp example: with updownSave 40, upRotateMax 45 and rotateUp 10, the
                        // sum of 50 passes the limit, so only 5 degrees are applied and updownSave
                        // becomes 45.
                        if (updownSave + rotateUp >= upRotateMax)//如果大于最大值则计算出实际能转动的最大值
                        {
                            rotateUp = upRotateMax - updownSave;
                            updownSave = upRotateMax;
                        }
                        else
                            updownSave += rotateUp;//如果大于0则向上加

                    }
                    else//向下
                    {
                        // Downward case: the applied tilt is cut so that updownSave lands exactly
                        // on downRotateMax.
                        if (updownSave + rotateUp <= downRotateMax)
                        {
                            rotateUp = downRotateMax - updownSave;
                            updownSave = downRotateMax;
                        }
                        else
                            updownSave += rotateUp;
                    }

                    // Tilt turns about the scene's own X axis and yaw about world Y, so yaw stays
                    // around the vertical however far the scene is tilted.
                    transform.Rotate(new Vector3(rotateUp, 0, 0));
                    transform.Rotate(new Vector3(0, -x * 240, 0), Space.World);

                    // Only the yaw gets a follow-through; the tilt stops with the finger.
                    smoothType = SmoothType.Rotation;
                    smoothValue = (-x * 240) * smoothRatio;
                    useTime = 0;
                }
                else
                {
                    transform.Rotate(new Vector3(0, -x * 240, 0), Space.World);
                    smoothType = SmoothType.Rotation;
                    smoothValue = (-x * 240) * smoothRatio;
                    useTime = 0;
                }
            }
        }

        private void onClick(Vector2 position)
        {
            // In order: the optional image lock, onClickEvent, Play(true) on each enabled
            // click-space model, then, if a swap target is set, Close on this scene followed by
            // handle.SwapScene.
            if (isClickLockScene)
            {
                TrackResultCache.ImageLock = true;
            }
            if (onClickEvent != null) onClickEvent.Invoke();
            if (clickSpaceControlModel != null) clickSpaceControlModel.WhileRun(o =>
            {
                if (o.IsEnable)
                    o.Play(true);
            });
            if (clickSpaceSwapScene != null)
            {
                Close();
                handle.SwapScene(clickSpaceSwapScene);
            }
        }

        public void Update()
        {
            switch (smoothType)
            {
                case SmoothType.Rotation:
                    // Lerp toward 0 with t = useTime / smoothTime shrinks smoothValue by a factor
                    // of 1 - t each frame: with smoothTime 3, a frame at useTime 1.5 halves it,
                    // and from useTime 3 on it is 0.
                    smoothValue = Mathf.Lerp(smoothValue, 0, useTime / smoothTime);
                    // The rotation is still applied on the frame the follow-through ends, whereas
                    // the scale branch skips its last addition.
                    if (useTime > smoothTime)
                        smoothType = SmoothType.None;

                    transform.Rotate(new Vector3(0, smoothValue, 0), Space.World);
                    break;
                case SmoothType.Scale:
                    smoothValue = Mathf.Lerp(smoothValue, 0, useTime / smoothTime);
                    if (useTime > smoothTime)
                        smoothType = SmoothType.None;
                    else
                    {
                        transform.localScale += new Vector3(smoothValue, smoothValue, smoothValue);
                        // The follow-through can push the scale past either bound, so both bounds
                        // are checked again here and end the follow-through when hit.
                        if (transform.localScale.x < scaleMin)
                        {
                            transform.localScale = new Vector3(scaleMin, scaleMin, scaleMin);
                            smoothType = SmoothType.None;
                        }
                        if (transform.localScale.x > scaleMax)
                        {
                            transform.localScale = new Vector3(scaleMax, scaleMax, scaleMax);
                            smoothType = SmoothType.None;
                        }
                    }
                    break;
            }
            // useTime keeps counting while smoothType is None; the gesture handlers reset it to 0.
            useTime += Time.deltaTime;
        }

        /// <summary>
        /// Selects which follow-through Update applies; None applies nothing.
        /// </summary>
        enum SmoothType
        {
            None,
            Rotation,
            Scale,
        }
    }
}
