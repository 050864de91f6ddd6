using UnityEngine;
using System.Collections;
using CybeVan;

public class TargetManage : MonoBehaviour
{
    public static TargetManage Instance;

    public ParticleSystem VictoryEffect;//胜利特效
    public Material[] EleMaterial;
    public Material[] TigMaterial;
    public Material[] MseMaterial;

    /// <summary>
    /// 红色大小
    /// </summary>
    float RedScale;
    /// <summary>
    /// 蓝色大小
    /// </summary>
    float BlueScale;
    private AnimationAndAudio RedAnimAndAudio;
    private AnimationAndAudio BlueAnimAndAudio;
    private MeshRenderer renderer;
    /// <summary>
    /// 红色素材
    /// </summary>
    private GameObject redModel;
    /// <summary>
    /// 红色素材
    /// </summary>
    public GameObject RedModel
    {
        get
        {
            return redModel;
        }
        set
        {
            redModel = value;
            SetTarget();//播放动画
        }
    }

    /// <summary>
    /// 蓝色素材
    /// </summary>
    private GameObject blueModel;
    /// <summary>
    /// 蓝色素材
    /// </summary>
    public GameObject BlueModel
    {
        get
        {
            return blueModel;
        }
        set
        {
            blueModel = value;
            SetTarget();//播放动画
        }
    }

    private SkinnedMeshRenderer redRender;
    private SkinnedMeshRenderer blueRender;

    private FingerEvent fingerEvent;

    private Vector3 RedPosition;
    private Vector3 BluePosition;

    private bool isFirstPlay;

    private ParticleSystem particle;

    private bool lastTwoAnimal;

    /// <summary>
    /// 是否是同队识别
    /// </summary>
    public bool isCanDistinguish;

    /// <summary>
    /// 第三方动物模型
    /// </summary>
    private GameObject sameTeamAnimial;
    /// <summary>
    /// 第三方动物模型
    /// </summary>
    public GameObject SameTeamAnimial
    {
        get
        {
            return sameTeamAnimial;
        }
        set
        {
            sameTeamAnimial = value;                      
            if (sameTeamAnimial != null)//判断是同队识别可识别
            {
                sameTeamAnimial.SetActive(true);
                isCanDistinguish = false;

                SameTeamPlay();
            }
            else                           
            {
                Debug.Log("***&&&****1");
                isCanDistinguish = true;
                thirdAnimial = null;

                if (redModel != null && blueModel == null)
                {
                    Debug.Log("redModel : " + redModel.name);
                    redModel.GetComponent<AnimationAndAudio>().isSameAnimial = false;
                    SetTarget();
                }

                if (blueModel != null && redModel == null)
                {
                    Debug.Log("blueModel : " + blueModel.name);
                    blueModel.GetComponent<AnimationAndAudio>().isSameAnimial = false;
                    SetTarget();
                }
                Debug.Log("***&&&****2");
            }
        }
    }  

    //单动物动画
    private AnimationAndAudio thirdAnimial;
    private AnimationAndAudio singleAnimial;
    public AnimationAndAudio SingleAnimial
    {
        get { return singleAnimial; }
        set
        {
            if (singleAnimial)
            {
                singleAnimial.StopMusic();
            }
            singleAnimial = value;
        }
    }

    void Awake()
    {
        Instance = this;
        renderer = GetComponent<MeshRenderer>();
        renderer.enabled = false;
        RedPosition = transform.FindChild("RedPosition").localPosition;
        BluePosition = transform.FindChild("BluePosition").localPosition;
        isCanDistinguish = true;
        particle = transform.FindChild("Fighting").GetComponent<ParticleSystem>();
    }

    void Update()
    {

#if UNITY_EDITOR 
#elif UNITY_ANDROID
        if (Application.platform == RuntimePlatform.Android
            && (Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.Home)))
            Application.Quit();
#elif UNITY_IOS
            if (Application.platform == RuntimePlatform.IPhonePlayer)
               if (Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.Home))
            Application.Quit();
#endif

        
        //最后一只动物，把动画场景放到屏幕最前方
        if (lastTwoAnimal)
        {
            float Distance = (Camera.main.transform.position - transform.position).magnitude;
            Vector3 _rightPos = new Vector3(Screen.width / 2, Screen.height / 2, Distance);
            transform.position = Camera.main.ScreenToWorldPoint(_rightPos);
        }
    }

    /// <summary>
    /// 设置场景中的目标
    /// </summary>
    void SetTarget()
    {
        if (redModel != null && blueModel != null && sameTeamAnimial == null)
        {
            StopAllCoroutines();
            isCanDistinguish = false;

            lastTwoAnimal = true;
            RedAnimAndAudio = redModel.GetComponent<AnimationAndAudio>();
            BlueAnimAndAudio = blueModel.GetComponent<AnimationAndAudio>();

            RedAnimAndAudio.StopPlay();
            BlueAnimAndAudio.StopPlay();

            if (redModel != null && blueModel != null)
            {
                Debug.Log("^^^^^^^^^^");
                Destroy(redModel.GetComponent<FingerEvent>());
                Destroy(blueModel.GetComponent<FingerEvent>());
            }
            SetFightingLeiTai();

            fingerEvent = gameObject.AddComponent<FingerEvent>();
            fingerEvent.needRotate = false;
            fingerEvent.allRotate = false;
            fingerEvent.needScale = false;

            //显示,设置目标
            renderer.enabled = true;
            GetSkinBody();
            StartCoroutine(Play(AudioState.Fight_Ready));
        }
        else if (redModel != null && blueModel == null && sameTeamAnimial == null)
        {
            StopAllCoroutines();
            isCanDistinguish = true;
            lastTwoAnimal = false;
            if (renderer)
            {
                renderer.enabled = false;
                particle.Stop();
            }
            redModel.transform.localPosition = Vector3.zero;
            redModel.transform.localRotation = Quaternion.Euler(Vector3.zero);
            RedAnimAndAudio = redModel.GetComponent<AnimationAndAudio>();
            RedAnimAndAudio.StopPlay();
            BlueAnimAndAudio = null;
            if (Instance)
            {
                transform.localScale = Vector3.one * 1000;
            }
            //播放动物出场音
            if (redModel.GetComponent<FingerEvent>() == null)
            {
                Debug.Log("AddRed");
                FingerEvent fe = redModel.gameObject.AddComponent<FingerEvent>();
                fe.allRotate = false;
            }
            StartCoroutine(Play(AudioState.ComeOut));
        }
        else if (redModel == null && blueModel != null && sameTeamAnimial == null)
        {
            StopAllCoroutines();
            isCanDistinguish = true;
            lastTwoAnimal = false;
            if (renderer)
            {
                renderer.enabled = false;
                particle.Stop();
            }
            blueModel.transform.localPosition = Vector3.zero;
            blueModel.transform.localRotation = Quaternion.Euler(Vector3.zero);
            RedAnimAndAudio = null;
            BlueAnimAndAudio = blueModel.GetComponent<AnimationAndAudio>();
            BlueAnimAndAudio.StopPlay();
            if (Instance)
            {
                transform.localScale = Vector3.one * 1000;
            }
            //播放动物出场音
            if (blueModel.GetComponent<FingerEvent>() == null)
            {
                Debug.Log("AddBlue");
                FingerEvent fe = blueModel.gameObject.AddComponent<FingerEvent>();
                fe.allRotate = false;
            }
            StartCoroutine(Play(AudioState.ComeOut));
        }
        else
        {
            // 清空场景
            StopAllCoroutines();
            InitManage();
        }
    }
    /// <summary>
    /// 同队识别的第三方动物播放设置
    /// </summary>
    void SameTeamPlay()
    {
        if (sameTeamAnimial != null)
        {
            //现销毁第三方动物上的旋转播放动物声音
            thirdAnimial = sameTeamAnimial.GetComponent<AnimationAndAudio>();
            thirdAnimial.IsSameAnimial = true;
            Destroy(thirdAnimial.GetComponent<FingerEvent>());
            thirdAnimial.StopPlay();

            if (thirdAnimial.Type == TargetType.Elephant_Blue ||
                thirdAnimial.Type == TargetType.Mouse_Blue ||
                thirdAnimial.Type == TargetType.Tiger_Blue)
            { 
               Destroy(blueModel.GetComponent<FingerEvent>());

                blueModel.transform.LookAt(sameTeamAnimial.transform.position);
                sameTeamAnimial.transform.LookAt(blueModel.transform.position);

                BlueAnimAndAudio = blueModel.GetComponent<AnimationAndAudio>();
                BlueAnimAndAudio.StopMusic();
            }
            else
            {
                Destroy(redModel.GetComponent<FingerEvent>());

                redModel.transform.LookAt(sameTeamAnimial.transform.position);
                sameTeamAnimial.transform.LookAt(redModel.transform.position);

                RedAnimAndAudio = redModel.GetComponent<AnimationAndAudio>();
                RedAnimAndAudio.StopMusic();
            }

            //播放同队识别音效
            StartCoroutine(Play(AudioState.Same_Team));
        }
    }


    IEnumerator Play(AudioState state)
    {
        //延迟播放
        if (!isFirstPlay)
        {
            yield return new WaitForSeconds(0.5f);
            isFirstPlay = true;
        }
        else
        {
            yield return null;
        }

        if (RedAnimAndAudio != null && BlueAnimAndAudio == null)
        {
            RedAnimAndAudio.Play(state, false);
        }

        if (BlueAnimAndAudio != null && RedAnimAndAudio == null)
        {
            BlueAnimAndAudio.Play(state, false);
        }

        if (BlueAnimAndAudio != null && RedAnimAndAudio != null)
        {
            RedAnimAndAudio.Play(state, false);
            BlueAnimAndAudio.Play(state, false);
        }
        //第三方动物播放说明
        if (sameTeamAnimial != null && thirdAnimial != null && isCanDistinguish == false)
        {
            thirdAnimial.Play(AudioState.ComeOut,true);
        }
    }

    /// <summary>
    /// 延迟扫描
    /// </summary>
    /// <param name="flag"></param>
    private void DelayScan(bool flag)
    {
        if (flag)
        {
            if (redModel != null)
            {
                redModel.GetComponent<AnimationAndAudio>().StopMusic();
            }
        }
        else
        {
            if (blueModel != null)
            {
                blueModel.GetComponent<AnimationAndAudio>().StopMusic();
            }
        }
    }

    public void GetSkinBody()
    {
        if (blueModel != null && redModel != null)
        {
            SkinnedMeshRenderer[] rend1 = blueModel.transform.GetChild(0).GetComponentsInChildren<SkinnedMeshRenderer>();
            for (int i = 0; i < rend1.Length; i++)
            {
                if (rend1[i].name.Contains("_Body"))
                {
                    blueRender = rend1[i];
                    break;
                }
            }

            SkinnedMeshRenderer[] rend2 = redModel.transform.GetChild(0).GetComponentsInChildren<SkinnedMeshRenderer>();
            for (int i = 0; i < rend2.Length; i++)
            {
                if (rend2[i].name.Contains("_Body"))
                {
                    redRender = rend2[i];
                    break;
                }
            }
        }
    }

    /// <summary>
    /// 根据红蓝组合 更换皮肤并返回编号
    /// </summary>
    public int ChangeSkin()
    {
        GetSkinBody();
        int skin = 20;
        if (redModel != null && blueModel != null && redRender != null && blueRender != null)
        {
            if (RedAnimAndAudio.Type == TargetType.Elephant_Red)
            {
                if (BlueAnimAndAudio.Type == TargetType.Tiger_Blue)
                {
                    blueRender.material = TigMaterial[3];
                    skin = 5;
                }
                else if (BlueAnimAndAudio.Type == TargetType.Mouse_Blue)
                {
                    //红象+蓝鼠
                    redRender.material = EleMaterial[1];
                    skin = 6;
                }
                else if (BlueAnimAndAudio.Type == TargetType.Elephant_Blue)
                {
                    skin = 4;
                }
            }
            else if (RedAnimAndAudio.Type == TargetType.Tiger_Red)
            {
                if (BlueAnimAndAudio.Type == TargetType.Elephant_Blue)
                {
                    redRender.material = TigMaterial[1];
                    skin = 7;
                }
                else if (BlueAnimAndAudio.Type == TargetType.Mouse_Blue)
                {
                    blueRender.material = MseMaterial[3];
                    skin = 9;
                }
                else
                {
                    skin = 8;
                }
            }
            else if (RedAnimAndAudio.Type == TargetType.Mouse_Red)
            {
                if (BlueAnimAndAudio.Type == TargetType.Elephant_Blue)
                {
                    blueRender.material = EleMaterial[3];
                    skin = 10;
                }
                else if (BlueAnimAndAudio.Type == TargetType.Tiger_Blue)
                {
                    redRender.material = MseMaterial[1];
                    skin = 11;
                }
                else
                {
                    skin = 12;
                }
            }
        }
        return skin;
    }

    //设置雷台上模型的位置和大小
    void SetFightingLeiTai()
    {
        transform.rotation = Quaternion.Euler(Vector3.zero);

        redModel.transform.forward = transform.FindChild("RedPosition").forward;
        blueModel.transform.forward = transform.FindChild("BluePosition").forward;

        redModel.transform.SetParent(transform);
        blueModel.transform.SetParent(transform);

        redModel.transform.localPosition = RedPosition;
        blueModel.transform.localPosition = BluePosition;

        //动物大小
        if (RedAnimAndAudio.Type == TargetType.Elephant_Red)
        {
            RedScale = 0.66f;
        }
        else if (RedAnimAndAudio.Type == TargetType.Mouse_Red)
        {
            RedScale = 2.33f;
        }
        else
        {
            RedScale = 0.8f;
        }

        if (BlueAnimAndAudio.Type == TargetType.Elephant_Blue)
        {
            BlueScale = 0.66f;
        }
        else if (BlueAnimAndAudio.Type == TargetType.Mouse_Blue)
        {
            BlueScale = 2.33f;
        }
        else
        { 
            BlueScale = 0.8f;
        }

        redModel.transform.localScale = RedScale * Vector3.one;
        blueModel.transform.localScale = BlueScale * Vector3.one;

        if (redModel.GetComponent<AnimationAndAudio>().Type == TargetType.Mouse_Red)
        {
            redModel.transform.Rotate(0, 90, 0);
        }
        if (blueModel.GetComponent<AnimationAndAudio>().Type == TargetType.Mouse_Blue)
        {
            blueModel.transform.Rotate(0, 90, 0);
        }
        transform.localScale /= 2.0f;
    }

    /// <summary>
    /// 清空场景
    /// </summary>
    public void InitManage()
    {
        redModel = null;
        blueModel = null;
        sameTeamAnimial = null;

        RedAnimAndAudio = null;
        BlueAnimAndAudio = null;
        thirdAnimial = null;
        isCanDistinguish = true;
        if (renderer)
        {
            renderer.enabled = false;
            particle.Stop();
        }
    }

    public void ResetRender()
    {
         if (renderer)
        {
            renderer.enabled = false;
        }       
    }

    public void ParticlePlay()
    {
        particle.gameObject.SetActive(true);
        if (!particle.isPlaying)
        {
            particle.Play();
        }     
     }

    public void ParticleStop()
    {
        if (particle != null)
        {
            if (particle.isPlaying)
            {
                particle.Stop();
            }
            particle.gameObject.SetActive(false);
        }
        
    }

    //播放胜利效果
    public void PlayVictoryEffect(bool redWin)
    {
        if (VictoryEffect != null&&VictoryEffect.isStopped)
        {
            VictoryEffect.gameObject.transform.SetParent(transform);
            if (redWin)
            {
                VictoryEffect.gameObject.transform.localPosition = RedPosition;
            }
            else
            {
                VictoryEffect.gameObject.transform.localPosition = BluePosition;
            }
            VictoryEffect.Play();
        }
    }


    public void SetRedAnimal(GameObject go = null)
    {
        redModel = go;
    }
    public void SetBlueAnimal(GameObject go = null)
    {
        blueModel = go;
    }

}
