/*
 * Lets a joystick drive an AR model while this control is active. Play can lock image tracking,
 * save the main camera's local pose and add a GyroController to the camera. It then switches the
 * shared ARStandInput singleton from touch to joystick and subscribes JoyMove and OnJoyBtnClick.
 * JoyMove turns each stick vector into a small step of the target inside its scene handle's local
 * frame, re-mapped by the camera's heading so the stick follows the view. Button names are matched
 * against the BtnClickTrigger list, and the first match wins. Quit undoes the input switch and the
 * handlers, and restores the saved camera pose.
 */
using CybeVan;
using CybeVan.Attribute;
using CybeVan.Core.Input;
using CybeVan.Core.Tool;
using CybeVan.GeneralControl;
using CybeVan.Model;
using CybeVan.Track;
using UnityEngine;
using UnityEngine.UI;
using Vuforia;

namespace Assets.CybeVan.GeneralControl
{
    [System.Serializable]
    public class JoyMoveControl : BaseControl
    {
        /// <summary>
        /// Main camera local pose, saved in Play before the GyroController is added and written
        /// back in Quit once that component is removed.
        /// </summary>
        private Vector3 position;
        private Vector3 scale;
        private Quaternion rotation;

        /// <summary>
        /// When true, Play sets TrackResultCache.ImageLock; a trigger with isUnLock can clear it
        /// again.
        /// </summary>
        [SerializeField]
        [Label("是否自动锁定")]
        private bool isLock = true;


        /// <summary>
        /// Gates both adding the GyroController in Play and restoring the saved camera pose in
        /// Quit.
        /// </summary>
        [Label("启动陀螺仪控制摄像头")]
        [SerializeField]
        private bool isEnableCameraMove = true;

        /// <summary>
        /// Multiplier on the joystick step in JoyMove; the step is also scaled by Time.deltaTime
        /// and divided by 40.
        /// </summary>
        [SerializeField]
        private float moveSpeed = 1;

        [Label("摇杆控制摄像头移动")]
        [SerializeField]
        private bool joyUseCameraMove = false;

        [SerializeField]
        [Label("控制摄像头移动时，摄像头对准目标")]
        private GameObject cameraLookTarget = null;

        /// <summary>
        /// Cached on the first JoyMove from the object carrying VuforiaAbstractBehaviour; its right
        /// vector is compared with the scene handle's to re-map the stick.
        /// </summary>
        private GameObject arcamera;

        [Collection("按钮控制", typeof(BtnClickTrigger),true,true,true)]
        [SerializeField]
        [ObjectDefineDraw()]
        private BtnClickTriggerCollection triggerCollection;

        /// <summary>
        /// One configured reaction to a named joystick button: an animation jump, releasing the
        /// image lock, or growing or shrinking the target.
        /// </summary>
        [System.Serializable]
        public class BtnClickTrigger 
        {
            [SerializeField]
            private string btnName;

            [SerializeField]
            private AnimationClip playAnim;

            // 放大动作
            [SerializeField]
            private bool isScaleMaxTarget;
            [SerializeField]
            private float scaleMaxNumber = 30;

            // 缩小动作
            [SerializeField]
            private bool isScaleMinTarget;
            /// <summary>
            /// Lower per-axis limit when shrinking, applied the same way as scaleMaxNumber.
            /// </summary>
            private float scaleMinNumber = 0.3f;

            /// <summary>
            /// Scale change per second; multiplied by Time.deltaTime, so each click adds or removes
            /// only a fraction of it.
            /// </summary>
            [SerializeField]
            private float scaleNumber;

            [SerializeField]
            private bool isUnLock;

            public override string ToString()
            {
                return btnName == null ? "未命名" : btnName;
            }

            /// <summary>
            /// 按钮点击触发
            /// </summary>
            /// <param name="name"></param>
            /// <returns></returns>
            public bool CanAndPlay(ARModel target, string animName, string name) 
            {
                // Returns true whenever the button name matches, whether or not anything changed,
                // so OnJoyBtnClick stops at the first matching trigger; a non-match returns false
                // and the next trigger is tried.
                if (this.btnName == name) 
                {
                    // The animation branch needs both a clip and a current animation name; if
                    // either is missing, the call falls through to unlock or scale instead.
                    if (playAnim != null && !string.IsNullOrEmpty(animName))
                    {
                        // Looks up the target's control by the clip's name; the current animation
                        // name becomes its jump target.
                        AnimPlayControl animPlayControl = target[playAnim.name];
                        if(animPlayControl != null) 
                        {
                             animPlayControl.IsDeplayJump = true;
                             animPlayControl.JumpAnimation = animName;
                             animPlayControl.Play(true);
                        }
                    }
                    else 
                    {
                        // Only one of unlock, grow or shrink runs per click, in that priority.
                        if (isUnLock) 
                        {
                            TrackResultCache.ImageLock = false;
                        } 
                        else  if (isScaleMaxTarget)
                        {
                            Vector3 scale = target.transform.localScale;
                            // Example: scaleNumber 10 and deltaTime 0.02 add 0.2 to each axis;
                            // from 29.9 that gives 30.1, which exceeds the default cap of 30 and
                            // is clamped to 30 on all three axes.
                            scale += Vector3.one * (scaleNumber  *  Time.deltaTime);
                            // Only x is tested, and the clamp sets all three axes to the same
                            // value.
                            if (scale.x > scaleMaxNumber)
                            {
                                scale.z = scale.y = scale.x = scaleMaxNumber;
                            }
                            target.transform.localScale = scale;
                            return true;
                        }
                        else if (isScaleMinTarget)
                        {
                            Vector3 scale = target.transform.localScale;
                            // Mirrors the growth step; when x drops below scaleMinNumber, all axes
                            // are set to that minimum.
                            scale -= Vector3.one * (scaleNumber * Time.deltaTime);
                            if (scale.x < scaleMinNumber)
                            {
                                scale.z = scale.y = scale.x = scaleMinNumber;
                            }
                            target.transform.localScale = scale;
                        }
                    }
                    return true;
                } 
                else return false;
            } 
        }

        [System.Serializable]
        public class BtnClickTriggerCollection : ArrayTemplate<BtnClickTrigger>
        {

        }

        public override void Play(bool isForce)
        {
            base.Play(isForce);
            if (isLock)
            {
                TrackResultCache.ImageLock = true;
            }
            if(isEnableCameraMove)
            {
                Camera arCarmera = Camera.main;
                if(arCarmera != null) 
                {
                    // The pose is saved before GyroController starts changing the camera, so Quit
                    // can put it back.
                    position = arCarmera.transform.localPosition;
                    scale = arCarmera.transform.localScale;
                    rotation = arCarmera.transform.localRotation;
                    arCarmera.gameObject.AddComponent<GyroController>();
                }
            }
            // Touch input is off while the joystick is on, and Quit reverses both. Each Play adds
            // the two handlers again, and only Quit removes them.
            Singletion<ARStandInput>.Instance.CloseTouch();
            Singletion<ARStandInput>.Instance.OpenJoy();
            Singletion<ARStandInput>.Instance.OnJoyMove += JoyMove;
            Singletion<ARStandInput>.Instance.OnJoyButtonClick += OnJoyBtnClick;
        }

        private void OnJoyBtnClick(string btnName)
        {
            if(triggerCollection != null && triggerCollection.Count > 0 ) 
            {
                for (int i = 0; i < triggerCollection.Count; i++)
                {
                    // Passes the name of the target's upPlayControl animation, or null when there
                    // is none; with null, a trigger skips its animation branch.
                    if (triggerCollection[i].CanAndPlay(target, target.AnimCollection.upPlayControl == null ? null : target.AnimCollection.upPlayControl.AnimName, btnName))
                        return;
                }
            }
        }

        /// <summary>
        /// 控制目标模型运动
        /// </summary>
        /// <param name="delate"></param>
        private void JoyMove(Vector2 delate)
        {
            // Ignores stick input while the target is missing or inactive.
            if (target != null && target. gameObject.activeSelf) 
            {
                AnimPlayControl animPlayControl = target.AnimCollection.MoveAnim;
                // Starts the move animation, without forcing, on every stick event.
                if (animPlayControl != null) animPlayControl.Play(false);

                if(null == arcamera) 
                {
                    Debug.Log("frist find arcamera  ");
                    // Looked up once and cached; later calls reuse the same object.
                    arcamera = GameObject.FindObjectOfType<VuforiaAbstractBehaviour>().gameObject;
                }
                var pos = arcamera.transform.position;
                var v2 = delate ;

                var  myV2 = v2;
                Debug.Log("target pos " + target.Scene.Handle.transform.position);
                Debug.Log("target right " + target.Scene.Handle.transform.right);
                Debug.Log("arcamera pos " + arcamera.transform.position);
                Debug.Log("arcamera right " + arcamera.transform.right);
                // Angle of 0–360 degrees between the scene handle's right axis and the camera's
                // right axis, used to pick one of four stick re-mappings.
                double angle = getAngle(target.Scene.Handle.transform.right, arcamera.transform.right);
                Debug.Log("angle " + angle);

                // Between 135 and 225 the stick is negated. Between 225 and 315, and between 45
                // and 135, it is turned a quarter turn in opposite directions. Near 0/360 and at
                // exact boundaries it is used unchanged. Example: angle 270 with stick (1, 0)
                // gives (0, 1).
                if (angle > 135 && angle < 225)  //物体在镜头左侧
                {
                    Debug.Log("左");
                    myV2.x = -v2.x;
                    myV2.y = -v2.y;
                }
                if (angle > 225 && angle < 315) //物体在镜头下侧
                {
                    Debug.Log("上");
                    myV2.x = -v2.y;
                    myV2.y = v2.x;
                }
                if (angle > 45 && angle < 135)  //物体在镜头上侧
                {
                    Debug.Log("下");
                    myV2.x = v2.y;
                    myV2.y = -v2.x;
                }

                // Works in the scene handle's local space, so the step moves along its x and z
                // axes and y is kept as it is.
                Vector3 target_origin = target.Scene.Handle.transform.worldToLocalMatrix.MultiplyPoint(target.transform.position);
                // Example: stick x 1, moveSpeed 1 and deltaTime 0.02 move local x by 1*1*0.02/40 =
                // 0.0005.
                Vector3 target_targetPos = new Vector3(target_origin.x + myV2.x * moveSpeed * Time.deltaTime / 40, target_origin.y, target_origin.z + myV2.y * moveSpeed * Time.deltaTime / 40);
                Quaternion target_rotation = Quaternion.LookRotation(target_targetPos - target_origin);
                // Turns at most 15 degrees per event toward the step direction; the new local
                // point is then converted back to world space.
                target.transform.localRotation = Quaternion.RotateTowards(target.transform.localRotation, target_rotation, 15);
                target.transform.position = target.Scene.Handle.transform.localToWorldMatrix.MultiplyPoint(target_targetPos);
            }
        }

        //获取夹角
        private double getAngle(Vector3 modelVec, Vector3 cameraVec)
        {
            //向量的点乘
            double tempValue = modelVec.x * cameraVec.x + modelVec.y * cameraVec.y + modelVec.z * cameraVec.z;
            //这里是double要进行转换
            Debug.Log("product " + tempValue);
            // Acos of the dot product gives 0–180 degrees; both inputs are transform right vectors
            // of unit length, so the dot product is their cosine.
            double angle = System.Math.Acos(tempValue) * 180 / System.Math.PI;
            Debug.Log("1 angle " + angle);
            //通过两个向量的Z值大小来判断.这里通过两个向量的Z轴的值来判断出两向量时顺时针相拒还是逆时针，本质是通过叉乘的方
            //法求出来的，这里转为向量X轴的值是因为我旋转中心点是绕Y轴.0-360判断在哪个位置
            if (cameraVec.x < 0)
            {
                // A negative camera x component maps the angle into 180–360, giving a full-turn
                // value; for example, 90 becomes 270.
                angle = 360 - angle;
            }
            Debug.Log("2 angle " + angle);
            return angle;
        }


        public override void Quit()
        {
            base.Quit();
            // Handlers and input mode are reversed before the camera is restored.
            Singletion<ARStandInput>.Instance.OnJoyMove -=JoyMove;
            Singletion<ARStandInput>.Instance.OnJoyButtonClick -= OnJoyBtnClick;
            Singletion<ARStandInput>.Instance.OpenTouch();
            Singletion<ARStandInput>.Instance.CloseJoy();
            if (isEnableCameraMove && Camera.main!= null) 
            {
                Camera arCarmera = Camera.main;
                if(arCarmera != null) 
                {
                    // The saved pose is restored only when a GyroController is found, so a Quit
                    // without a matching Play leaves the camera unchanged.
                    GyroController gyroController = arCarmera.GetComponent<GyroController>();
                    if(gyroController != null) 
                    {
                        GameObject.Destroy(gyroController);
                        arCarmera.transform.localPosition = position;
                        arCarmera.transform.localScale = scale;
                        arCarmera.transform.localRotation = rotation;
                    }
                }
            }
        }
    }
}
