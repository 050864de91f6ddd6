/*
 * Controls an image target that captures a still of the camera frame before showing its model
 * nodes. Vuforia status changes set isTracking, and OnTrackablesUpdated projects the target's four
 * corners to the screen. The guide plane turns green when all corners are within tolerance and red
 * otherwise. In the green case a single StartAutoFocus coroutine triggers a focus and waits 1.5
 * seconds. It then grabs a camera image, gives it and the target's projection matrix to every
 * render plane, and calls OnTrackingFound, which picks nodes by ModelSelectMode and plays them.
 * Loss cancels a pending capture, hides models and UI and re-arms isCanCapture, and observer
 * notifications reset the frame format or stop model audio.
 */
using System;
using System.Linq;
using UnityEngine;
using Assets.PriveDorLib.Tool;
using static Assets.PriveDorLib.Tool.SubjectNotify;
using Assets.ZalroVanLib.Interface;
using Assets.ZalroVanLib.Controler;
using ControlerData = Assets.ZalroVanLib.Controler.ControlerData;
using System.Collections.Generic;
using System.Collections;
using Vuforia;
namespace Vuforia
{
    public class TuSeTEHandlerAddNodeControl : MonoBehaviour, ITrackableEventHandler, SubjectNotify.IObserver<MessageHandler>, SubjectNotify.IObserver<ChEnUi>, ISelectNodes
    {
        private bool startAutoFocus = true;//开启连续对焦
        /// <summary>
        /// 特征图上要显示的模型
        /// </summary>
        public GameObject mPlaneTest;
        /// <summary>
        /// 渲染平面
        /// </summary>
        public GameObject[] mRenders;
        /// <summary>
        /// Found on this GameObject in Start; status changes reach OnTrackableStateChanged only
        /// once this handler is registered on it.
        /// </summary>
        private TrackableBehaviour mTrackableBehaviour;
        private ImageTargetBehaviour mImageTargetBehaviour;
        /// <summary>
        /// 识别成功
        /// </summary>
        private bool isTracking = false;
        /// <summary>
        /// 再次识别成功时
        /// </summary>
        private bool isCanCapture = true;

        /// <summary>
        /// Set by the corner check in OnTrackablesUpdated and read by StartAutoFocus after its
        /// wait, so a target that drifts off screen is not captured.
        /// </summary>
        private bool isInScreen = false;//特征图是否在屏幕内
        private bool successed = false;//识别成功
        Texture2D mCameraTexture;//摄像图纹理
        /// <summary>
        /// While false, the next OnTrackablesUpdated registers m_PixelFormat again; pause and the
        /// color notification clear it.
        /// </summary>
        bool m_RegisteredFormat = false;//是否注册摄像格式
        uint steadycount = 0;
        uint moduleStat = 0;
        /// <summary>
        /// The same format is registered in SetFrameFormat and requested in GetCameraImage; a frame
        /// format that is not registered can yield a null image.
        /// </summary>
        Image.PIXEL_FORMAT m_PixelFormat = Image.PIXEL_FORMAT.RGB888;// or RGB565
        static uint steadycountRef = 30;
        /// <summary>
        /// Fraction of screen size a corner may lie outside the screen and still count as inside;
        /// see IsInScreen.
        /// </summary>
        static float ftorlance = 0.1f;
        /// <summary>
        /// 对焦显示提示文本
        /// </summary>
        Image TopText = null;
        /// <summary>
        /// 准备抓图提示文本
        /// </summary>
        [SerializeField]
        private string readyText;
        /// <summary>
        /// 对焦提示文本
        /// </summary>
        [SerializeField]
        private string facousText;
        /// <summary>
        /// Counts shows and drives Sequence mode.
        /// </summary>
        int showCount = 0;
        /// <summary>
        /// 模型呈现模式
        /// </summary>
        [SerializeField]
        private ModelSelectMode mode = ModelSelectMode.Normal;
        /// <summary>
        /// 触发显示的对象
        /// </summary>
        [SerializeField]
        List<ControlerData.ModelNode> models = new List<ControlerData.ModelNode>();
        /// <summary>
        /// Refilled by each GetNodes call and exposed through SelectNodes; it holds the nodes of
        /// the most recent show.
        /// </summary>
        List<ControlerData.ModelNode> cacheNodes = new List<ControlerData.ModelNode>();
        /// <summary>
        /// Holds every IFoundLost component on this GameObject; the component array is read once in
        /// Start and filtered each time it is enumerated.
        /// </summary>
        IEnumerable<IFoundLost> foundLost = null;
        /// <summary>
        /// Non-null while StartAutoFocus runs, so OnTrackablesUpdated never starts a second
        /// capture; cleared at the coroutine's end or on loss.
        /// </summary>
        Coroutine renderCoroutine = null;
        public IEnumerable<ControlerData.ModelNode> SelectNodes { get { return cacheNodes; } }

        /// <summary>
        /// Normal takes the first model, Random one at random, Sequence cycles by showCount, All
        /// takes every model, and the last two select nothing in GetNodes.
        /// </summary>
        public enum ModelSelectMode
        {
            /// <summary>
            /// 串行
            /// </summary>
            Normal = 0,
            /// <summary>
            /// 随机
            /// </summary>
            Random = 1,
            /// <summary>
            /// 隔行
            /// </summary>
            Sequence = 2,
            /// <summary>
            /// 全部
            /// </summary>
            All = 3,
            /// <summary>
            /// 自定义数据
            /// </summary>
            BaseUpTrackTarget = 4,
            /// <summary>
            /// 点击模型
            /// </summary>
            BaseUpViewModel = 5,
        }

        public void UpdateObserver(MessageHandler sender, INotifyArg arg)
        {
            // Forces the frame format to be registered again on the next trackables update.
            if (arg.IsNotify<MessageHandler.NotifyColorTHHanlder>())
            {
                m_RegisteredFormat = false;
            }
        }

        void Awake()
        {
            //注册生命周期
            Singletion<SubjectNotify>.Instance.AddObserver<MessageHandler>(this);
            // Runs in Awake, so both notifications can arrive before Start.
            Singletion<SubjectNotify>.Instance.AddObserver<ChEnUi>(this);
        }

        // Use this for initialization
        void Start()
        {
            foundLost = GetComponents<MonoBehaviour>().OfType<IFoundLost>();
            foreach (var item in this.models)
            {
                item.Init();
            }
            mImageTargetBehaviour = GetComponent<ImageTargetBehaviour>();
            mTrackableBehaviour = GetComponent<TrackableBehaviour>();

            if (mTrackableBehaviour)
            {
                mTrackableBehaviour.RegisterTrackableEventHandler(this);
            }
            // Every model starts lost with its prefab inactive, so nothing shows before the first
            // capture.
            foreach (var item in models)
            {
                item.Lost();
                item.Prefab.SetActive(false);
            }
            // Without a VuforiaBehaviour in the scene, OnTrackablesUpdated and OnQCARPause are
            // never called, so no capture ever happens.
            VuforiaBehaviour behaviour = (VuforiaBehaviour)FindObjectOfType(typeof(VuforiaBehaviour));
            if (behaviour)
            {
                behaviour.RegisterTrackablesUpdatedCallback(this.OnTrackablesUpdated);
                behaviour.RegisterOnPauseCallback(this.OnQCARPause);
            }
            // Receives the captured camera frame in SetMaterialRender.
            mCameraTexture = new Texture2D(1024, 1024, TextureFormat.RGB24, false);
        }

        // Update is called once per frame
        void Update()
        {
            if (StaticValue.isLock)
            {
                if (this.mImageTargetBehaviour && this.mImageTargetBehaviour.enabled)
                {
                    this.mImageTargetBehaviour.enabled = false;
                }
            }
            else if (this.mImageTargetBehaviour && !this.mImageTargetBehaviour.enabled)
            {
                // When the lock clears, shown models and UI are removed before tracking resumes.
                StopAugmentation();
                this.mImageTargetBehaviour.enabled = true;
            }
        }

        public void OnTrackableStateChanged(
                TrackableBehaviour.Status previousStatus,
                TrackableBehaviour.Status newStatus)
        {
            if (newStatus == TrackableBehaviour.Status.DETECTED ||
                 newStatus == TrackableBehaviour.Status.TRACKED ||
                 newStatus == TrackableBehaviour.Status.EXTENDED_TRACKED)
            {
                // A find only arms the capture; models appear after StartAutoFocus grabs a frame.
                isTracking = true;
            }
            else
            {
                if (this.renderCoroutine != null)
                {
                    this.StopCoroutine(this.renderCoroutine);
                    this.renderCoroutine = null;
                    // The cancelled coroutine won't reach its own restore, so continuous focus is
                    // set here.
                    CameraDevice.Instance.SetFocusMode(CameraDevice.FocusMode.FOCUS_MODE_CONTINUOUSAUTO);
                }
                mPlaneTest.gameObject.SetActive(false);
                isTracking = false;
                // Re-arms capture so the next time tracking begins, a new frame is taken.
                isCanCapture = true;
                OnTrackingLost();
            }
        }

        /// <summary>
        /// Waits waitTime seconds, then shows the nodes; StopAugmentation's StopAllCoroutines
        /// cancels it.
        /// </summary>
        private IEnumerator showPrefab(float waitTime)
        {
            yield return new WaitForSeconds(waitTime);
            StartAugmentation();
        }



        private void OnTrackingFound()
        {
            // IFoundLost components are told before the nodes are played.
            foreach (var item in foundLost)
            {
                item.Found();
            }
            StartAugmentation();
            Debug.Log("Trackable " + mTrackableBehaviour.TrackableName + " found  trakingNumber:" + StaticValue.trakingNumber);
        }

        private void OnTrackingLost()
        {
            // While locked, models and UI stay up; only the log runs.
            if (!StaticValue.isLock)
            {
                foreach (var item in foundLost)
                {
                    item.Lost();
                }
                StopAugmentation();

            }
            Debug.Log("Trackable " + mTrackableBehaviour.TrackableName + " lost");
        }

        private void StartAugmentation()
        {
            // Refills cacheNodes before they are played.
            GetNodes();
            // Incremented after GetNodes, so in Sequence mode with three models the shows pick
            // indices 0, 1, 2, 0 and so on.
            showCount++;
            foreach (var item in cacheNodes)
            {
                item.Play(this, null, null, false);
            }

            var ui = gameObject.GetComponent<UiDataControl>();
            if (ui != null && ChEnUi.Ui != null)
                ChEnUi.Ui.ShowUi(ui);
        }

        private void StopAugmentation()
        {
            // Stops every coroutine on this behaviour, including a pending StartAutoFocus or
            // showPrefab.
            base.StopAllCoroutines();
            // Calls Lost on all models, not just the ones last selected.
            foreach (var item in models)
            {
                item.Lost();
            }
            if (ChEnUi.Ui != null)
                ChEnUi.Ui.CloseUi();

            if (ColorTh_Ui.Ui != null)
            {
                ColorTh_Ui.Ui.Close();
            }
        }

        void EnableContinuousAutoFocus()
        {
            // SetFocusMode returns false when continuous focus is unavailable, and NORMAL is used
            // then.
            if (CameraDevice.Instance.SetFocusMode(
            CameraDevice.FocusMode.FOCUS_MODE_CONTINUOUSAUTO))
            {
                Debug.Log("Set camera continuous successfully.");
            }
            else
            {
                CameraDevice.Instance.SetFocusMode(
              CameraDevice.FocusMode.FOCUS_MODE_NORMAL);
            }
        }

        #region
        void OnQCARPause(bool bPause)
        {
            if (bPause)
            {
                Debug.Log("``````````AR paused.`````````");
                // Clearing the flag makes OnTrackablesUpdated register the format again after the
                // pause ends.
                m_RegisteredFormat = false;//强制设置摄像格式  
                startAutoFocus = true;
                CameraDevice.Instance.SetFrameFormat(m_PixelFormat, false);
            }
            else
            {
                Debug.Log("``````````AR restart``````````");
                EnableContinuousAutoFocus();
                CameraDevice.Instance.SetFrameFormat(m_PixelFormat, true);
                if (null != mCameraTexture)
                {
                    mCameraTexture = null;//清除  
                }
                // A fresh 1024x1024 RGB24 texture receives frames after resume.
                mCameraTexture = new Texture2D(1024, 1024, TextureFormat.RGB24, false);
            }

        }


        /// <summary>
        /// 更新数据
        /// </summary>
        public void OnTrackablesUpdated()
        {
            if (!m_RegisteredFormat)
            {
                // The format is unregistered and then registered again, so a stale registration is
                // replaced.
                CameraDevice.Instance.SetFrameFormat(m_PixelFormat, false);
                var isSuccress = CameraDevice.Instance.SetFrameFormat(m_PixelFormat, true);
                m_RegisteredFormat = true;
            }

            // The corners are built from position and localScale in world X/Z at the picture's
            // height, so they match the picture while it lies flat in its x-z plane with no
            // rotation.
            Vector3 position = transform.position;
            Vector3 scale = transform.localScale;
            //计算obj界面4个定点在屏幕坐标
            Vector3 LeftUpPos, RightUpPos, LeftDownPos, RightDownPos;
            //图片宽的一半
            float xOffset = scale.x / 2.0f;
            //图片高的一半
            float zOffset = scale.z / 2.0f;

            // With position (0,0,0) and localScale (2,1,1), xOffset is 1 and zOffset 0.5, giving
            // corners (-1,0,0.5), (1,0,0.5), (-1,0,-0.5) and (1,0,-0.5).
            LeftUpPos.x = position.x - xOffset;//左上点
            LeftUpPos.y = position.y;
            LeftUpPos.z = position.z + zOffset;

            RightUpPos.x = position.x + xOffset;//右上点
            RightUpPos.y = position.y;
            RightUpPos.z = position.z + zOffset;

            LeftDownPos.x = position.x - xOffset;//左下点
            LeftDownPos.y = position.y;
            LeftDownPos.z = position.z - zOffset;

            RightDownPos.x = position.x + xOffset;//右下点
            RightDownPos.y = position.y;
            RightDownPos.z = position.z - zOffset;

            //将世界坐标转化为屏幕坐标
            Vector2 LeftUpPot = Camera.main.WorldToScreenPoint(LeftUpPos);
            Vector2 RightUpPot = Camera.main.WorldToScreenPoint(RightUpPos);
            Vector2 LeftDownPot = Camera.main.WorldToScreenPoint(LeftDownPos);
            Vector2 RightDownPot = Camera.main.WorldToScreenPoint(RightDownPos);

            // Once a frame is captured, isCanCapture is false and this block is skipped until
            // tracking is lost.
            if (isTracking && isCanCapture)
            {
                // All four corners must pass; one corner outside the tolerance gives the red plane
                // instead.
                if (IsInScreen(LeftUpPot) && IsInScreen(RightUpPot) && IsInScreen(LeftDownPot) && IsInScreen(RightDownPot))
                {
                    Debug.Log("开始对焦识别。。。");
                    isInScreen = true;
                    mPlaneTest.gameObject.SetActive(true);
                    mPlaneTest.GetComponent<Renderer>().enabled = true;
                    mPlaneTest.GetComponent<Renderer>().material.color = new Color(0, 220, 0, 0.3f);
                    if (!string.IsNullOrEmpty(this.readyText) && ColorTh_Ui.Ui != null)
                    {
                        ColorTh_Ui.Ui.ShowUi(readyText);
                    }
                    // Only one capture attempt runs at a time; later updates while it waits just
                    // refresh the plane and text.
                    if(this.renderCoroutine == null)
                    {
                        this.renderCoroutine = StartCoroutine(StartAutoFocus());
                    }
                }
                else
                {
                    // isInScreen is cleared here, so a coroutine that is already waiting will not
                    // capture when its wait ends.
                    mPlaneTest.gameObject.SetActive(true);
                    mPlaneTest.GetComponent<Renderer>().material.color = new Color(220, 0, 0, 0.3f);
                    mPlaneTest.GetComponent<Renderer>().enabled = true;
                    if (!string.IsNullOrEmpty(this.facousText) && ColorTh_Ui.Ui != null)
                    {
                        ColorTh_Ui.Ui.ShowUi(facousText);
                    }
                    isInScreen = false;
                }
            }
        }
        /// <summary>
        /// 开启自动对焦检测
        /// </summary>
        /// <returns></returns>
        IEnumerator StartAutoFocus()
        {
            Debug.Log("StartAutoFocus()");
            // A single triggered focus runs first; the 1.5 second wait gives it time before the
            // frame is read.
            CameraDevice.Instance.SetFocusMode(CameraDevice.FocusMode.FOCUS_MODE_TRIGGERAUTO);

            yield return new WaitForSeconds(1.5f);

            // All three flags are checked again, because loss or the target moving off screen may
            // have changed them during the wait.
            if (isCanCapture && isTracking && isInScreen)
            {
                var cam = CameraDevice.Instance;
                Image image = cam.GetCameraImage(m_PixelFormat);
                // With no image, isCanCapture stays true, so a later update starts another
                // attempt.
                if (image == null)
                {
                    Debug.Log(m_PixelFormat + " image is not available yet");
                }
                else
                {
                    //获取摄像图
                    SetMaterialRender(image);
                    isCanCapture = false;
                    steadycount = 0;//稳定计数 
                    mPlaneTest.gameObject.SetActive(false);
                    if (ColorTh_Ui.Ui != null)
                    {
                        ColorTh_Ui.Ui.Close();
                    }
                    // Shows the nodes only after the captured frame is on the render planes.
                    OnTrackingFound();
                }
            }
            // Runs whether or not a frame was captured; clearing renderCoroutine lets a new
            // attempt start.
            CameraDevice.Instance.SetFocusMode(CameraDevice.FocusMode.FOCUS_MODE_CONTINUOUSAUTO);
            this.renderCoroutine = null;
        }

        /// <summary>
        /// 检测是否在屏幕内
        /// </summary>
        /// <param name="pos"></param>
        /// <returns></returns>
        private bool IsInScreen(Vector2 pos)
        {
            // For a 1920x1080 screen and a tolerance of 0.1, x must lie strictly between -192 and
            // 2112 and y between -108 and 1188.
            float Xtorlance = Screen.width * ftorlance;
            float Ytorlance = Screen.height * ftorlance;
            bool pass = pos.x > (0 - Xtorlance) && pos.x < Screen.width + Xtorlance && pos.y > (0 - Ytorlance) && pos.y < Screen.height + Ytorlance;
            if (pass)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        #endregion
        /// <summary>
        /// 设置截取图画到识别平面
        /// </summary>
        /// <param name="image"></param>
        private void SetMaterialRender(Image image)
        {
            Debug.Log("SetMaterialRender()");
            // Passing true also includes renderers on inactive children.
            Renderer[] rendererComponents = GetComponentsInChildren<Renderer>(true);

            foreach (Renderer component in rendererComponents)
            {
                component.enabled = true;
            }

            Matrix4x4 projectionMatrix = GL.GetGPUProjectionMatrix(Camera.main.projectionMatrix, false);
            Matrix4x4 worldToCameraMatrix = Camera.main.worldToCameraMatrix;

            mPlaneTest.gameObject.SetActive(true);
            // mPlaneTest is active only while its renderer's matrix is read, then hidden again.
            Matrix4x4 worldToLocalMatrix = mPlaneTest.GetComponent<Renderer>().localToWorldMatrix;
            // Projection times view times the plane's local-to-world matrix maps plane points to
            // clip space for the render planes' shader.
            Matrix4x4 localToScreenMatrix = projectionMatrix * worldToCameraMatrix * worldToLocalMatrix;
            mPlaneTest.gameObject.SetActive(false);

            //摄像画面显示部分占摄像图的比例
            float widthRatio = ((float)image.Height * 1.0f) / (float)image.Width;
            float heightRatio = ((float)Screen.width * 1.0f) / (float)Screen.height;
            float widthScale = 0;
            float heightScale = 0;

            // Continuing that example, 0.5625 is not above 1.778, so widthScale is about 0.316 and
            // heightScale is 1.
            if (widthRatio > heightRatio)
            {
                widthScale = 1.0f;
                heightScale = heightRatio / widthRatio;
            }
            else
            {
                widthScale = widthRatio / heightRatio;
                heightScale = 1.0f;
            }

            //将摄像图放入摄像矩阵中
            image.CopyToTexture(mCameraTexture);
            // Apply uploads the copied pixels so the materials see the new frame.
            mCameraTexture.Apply();
            // Every render plane gets the same scales, matrix and texture.
            foreach (var item in mRenders)
            {
                item.GetComponent<Renderer>().material.SetFloat("_xScale", widthScale);
                item.GetComponent<Renderer>().material.SetFloat("_yScale", heightScale);
                item.GetComponent<Renderer>().material.SetMatrix("_MATRIX_MVP", localToScreenMatrix);
                item.GetComponent<Renderer>().material.mainTexture = mCameraTexture;
            }

            Debug.Log(" image not null and copy texture.");
        }



        public IEnumerable<ControlerData.ModelNode> GetNodes()
        {
            // Clearing first means each call holds only this show's selection.
            cacheNodes.Clear();
            switch (mode)
            {
                case ModelSelectMode.Normal:
                    // Normal, Random and Sequence need at least one model; with an empty list the
                    // index or the modulo throws.
                    cacheNodes.Add(models[0]);
                    break;
                case ModelSelectMode.Random:
                    // The integer Range excludes its upper bound, so any index from 0 to Count-1
                    // can be chosen.
                    cacheNodes.Add(models[UnityEngine.Random.Range(0, models.Count)]);
                    break;
                case ModelSelectMode.Sequence:
                    // showCount goes up with each show, so the shows step through the nodes.
                    cacheNodes.Add(models[showCount % models.Count]);
                    break;
                case ModelSelectMode.All:
                    // All plays every model on each show.
                    cacheNodes.AddRange(models);
                    break;
                // These modes leave cacheNodes empty, so StartAugmentation plays nothing.
                case ModelSelectMode.BaseUpTrackTarget:
                    break;
                case ModelSelectMode.BaseUpViewModel:

                    break;
                default:
                    break;
            }
            return cacheNodes;
        }

        public IEnumerable<ControlerData.ModelNode> Models
        {
            get
            {
                return models;
            }
        }

        /// <summary>
        /// Read-only access by position; an index outside the list throws.
        /// </summary>
        public ControlerData.ModelNode this[int index]
        {
            get
            {
                return models[index];
            }
        }


        /// <summary>
        /// 查找目标物体下被点击的模型
        /// </summary>
        /// <param name="obj">目标物体下</param>
        /// <returns></returns>
        public ControlerData.ModelNode FindModelNode(GameObject obj)
        {
            // Returns the first model whose Prefab is the object found by
            // DraleLin.FindHaveComponentGameobject, or the default value when none matches.
            var target = DraleLin.FindHaveComponentGameobject<Animation>(obj);
            return models.FirstOrDefault(o => o.Prefab == target);
        }

        public void UpdateObserver(ChEnUi sender, INotifyArg arg)
        {
            // Any ChEnUi notification stops the audio of every model that has an AnimAudioSource,
            // whatever the argument.
            foreach (var item in this.models)
            {
                if (item.AnimAudioSource != null) item.AnimAudioSource.Stop();
            }
        }
    }
}
