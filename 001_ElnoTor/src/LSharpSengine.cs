/*
 * Scripted controller for an AR scene that asks a server about an intro video, downloads it when
 * its id changes, and plays it on an image target through Vuforia's video playback. The host must
 * set ScEngine before Awake, because Awake and init read named objects through the engine indexer
 * and every coroutine runs on that engine. init wires the UI buttons and calls startDownVideo,
 * which runs downVideo and then reads the DownState it leaves. On success, or on a server or parse
 * problem with a video already on disk, the target is shown and runTrack starts; otherwise an
 * error panel appears. runTrack and the three button handlers share videoPlayback, videoOpenState
 * and the button icons.
 */
using Assets.script.ScEngine;
using Assets.script.ScEngine.lshaprp;
using LitJson;
using CybeVan.Core.Tool;
using System;
using System.Collections;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using Vuforia;
using Image = UnityEngine.UI.Image;

public class LSharpSengine : ILSharpScriptInterface
{
	public enum DownState
	{
		None,
		DownSuccess,
		DownFail,
		DownOver,
		DownIng,
		ParseFail,
		ServerError

	}
	private DownState state;
	/// <summary>
	/// Query address; the base comes from the VIDEO_SERVER environment variable when it is set, and
	/// from the fixed fallback otherwise.
	/// </summary>
	private string downUrl = (Environment.GetEnvironmentVariable("VIDEO_SERVER") ?? "http://videos.example/app") + "/findVideo.do";
	private GameObject go;
	private ScEngine engine;
	private GameObject loadUi;
	private Text textBar;
	private VideoPlaybackBehaviour videoPlayback;
	private GameObject imageTarget;
	private Action<bool> action;
	
	/// <summary>
	/// Holds the videoID of the last stored video as the four bytes written by BitConverter; a
	/// matching server id skips the download.
	/// </summary>
	private string downLogFile;

	private	string  fileAddr;
	private GameObject startBtn;
	private GameObject playStopBtn;
	private GameObject resetBtn;
	private Sprite playIcon;
	private Sprite panuseIcon;
	private Sprite startIcon;
	private Sprite stopIcon;
	private Sprite resetIcon;
	private GameObject errorMsg;
	private GameObject errorBtn;

	private GameObject UiGroup;
	/// <summary>
	/// True while a video instance exists under bind; the start button creates or destroys that
	/// instance, and the play and reset buttons act only while this is true.
	/// </summary>
	private bool videoOpenState=false;
	private  float videoPosition = 0f;
	private GameObject videoPrefab;
	private GameObject bind;
	private ImageTargetAbstractBehaviour target;
	private string errorMessage;
	public void Awake()
	{
		downLogFile =Application.persistentDataPath + "/" + StaticValue.packagePath + "/result.bytes";
		Debug.Log(Application.persistentDataPath);
		videoPrefab = engine["videoPrefab"] as GameObject;
		bind = engine["bind"] as GameObject;
		engine.StartCoroutine(init());
		
	}
	IEnumerator  init()
	{
		yield return 1;
		imageTarget = engine["image"] as GameObject;
		target = imageTarget.GetComponent<ImageTargetAbstractBehaviour>();
		Debug.LogFormat("image == null {0}",imageTarget==null);
		loadUi = (GameObject)engine["load"];
		textBar = loadUi.transform.Find("Progress").GetComponent<Text>();
		//初始化Ui
		fileAddr = Application.persistentDataPath + "/" + StaticValue.packagePath + "/intro.mp4";
		UiGroup = engine["btnGroup"] as GameObject;
		playIcon = engine["playIcon"] as Sprite;
		panuseIcon = engine["panuseIcon"] as Sprite;
		startIcon = engine["startIcon"] as Sprite;
		stopIcon = engine["stopIcon"] as Sprite;
		resetIcon = engine["resetIcon"] as Sprite;
		errorMsg= engine["error"] as GameObject;
		errorBtn = errorMsg.transform.Find("ok").gameObject;
		UiEventTrigger.Bind(errorBtn).OnClickEvent += onReDown;
		playStopBtn = UiGroup.transform.Find("play").gameObject;
		startBtn = UiGroup.transform.Find("start").gameObject; 
		resetBtn = UiGroup.transform.Find("reset").gameObject;
		UiEventTrigger.Bind(playStopBtn).OnClickEvent += onPlayStopBtn;
		UiEventTrigger.Bind(startBtn).OnClickEvent += onStartStopBtnClick;
		UiEventTrigger.Bind(resetBtn).OnClickEvent += onResetBtnClick;
		Debug.LogFormat("zzzzzzzzzzzzzz image == null {0}", imageTarget == null);
		UiGroup.gameObject.SetActive(false);
		loadUi.gameObject.SetActive(true);
		// The image target stays inactive until a usable video is known, so nothing is tracked
		// while the download check runs.
		imageTarget.gameObject.SetActive(false);
		errorMsg.SetActive(false);

		//下载网站视频
		yield return engine.StartCoroutine(startDownVideo());
	}

	IEnumerator startDownVideo()
	{
		// Reset so the branches below see only a state written by this run of downVideo; an sts
		// other than 0, 1 or 500 leaves it None, which lands in the final else with no message set
		// and the retry button shown.
		state = DownState.None;
		yield return engine.StartCoroutine(downVideo(downUrl));
		if (state != DownState.DownSuccess)
		{
			//下载请求失败
			Debug.Log("down fail... state is" + state.ToString());
			// A server or parse problem falls back to a video already on disk; a failed or
			// mismatched download goes to the else branch, which always offers a retry.
			if (state == DownState.ServerError || state == DownState.ParseFail)
			{
				//无法连接服务器 判断本地是否有视频
				if (File.Exists(fileAddr))
				{
					loadUi.gameObject.SetActive(false);
					errorMsg.SetActive(false);
					imageTarget.gameObject.SetActive(true);
					CybeVanLogger.Log("start runtrack");
					engine.StartCoroutine(runTrack());
					Debug.Log("down fail... state the video is exist" + state.ToString());
				}
				else
				{
					
					Text txt = errorMsg.transform.Find("Text").GetComponent<Text>();
					txt.text = errorMessage;
					errorMsg.gameObject.SetActive(true);
					// The retry button is shown when the request failed or timed out, so with no
					// local video the user can still try again; a server with no data shows none.
					errorBtn.gameObject.SetActive(state == DownState.ParseFail);
					Debug.Log("down fail... state the video is not exist" + state.ToString());
				}
			}
			else
			{
				Text txt = errorMsg.transform.Find("Text").GetComponent<Text>();
				txt.text = errorMessage;
				errorMsg.gameObject.SetActive(true);
				errorBtn.gameObject.SetActive(true);
			}
				
		}
		else
		{
			loadUi.gameObject.SetActive(false);
			errorMsg.SetActive(false);
			imageTarget.gameObject.SetActive(true);
			CybeVanLogger.Log("start runtrack");
			engine.StartCoroutine(runTrack());
		}
	
	}
		
	/// <summary>
	/// Retry from the error panel reruns the whole query and download sequence from the start.
	/// </summary>
	void onReDown(GameObject go)
	{
		errorMsg.SetActive(false);
		engine.StartCoroutine(startDownVideo());
	}

	/// <summary>
	/// Polls the target status every fifth frame. While the target is tracked the buttons show.
	/// Once it is lost and not locked, any video is stopped, released and destroyed, and both icons
	/// return to their closed state, so a later find starts with no video.
	/// </summary>
	IEnumerator runTrack()
	{

		while (true)
		{
			yield return 1;
			yield return 1;
			yield return 1;
			yield return 1;
			yield return 1;
			var newStatus = target.CurrentStatus;
			if (newStatus == TrackableBehaviour.Status.DETECTED ||
				newStatus == TrackableBehaviour.Status.TRACKED ||
				newStatus == TrackableBehaviour.Status.EXTENDED_TRACKED)
			{

				UiGroup.SetActive(true);
			}
			else if (!StaticValue.isLock)
			{
					UiGroup.gameObject.SetActive(false);
					videoOpenState = false;
					videoPosition = 0f;
					if (videoPlayback != null)
					{
						if (videoPlayback.VideoPlayer != null)
						{
							videoPlayback.VideoPlayer.Stop();
							videoPlayback.VideoPlayer.Deinit();
						}
						UnityEngine.Object.Destroy(videoPlayback.gameObject);
						videoPlayback = null;

					}
				playStopBtn.GetComponent<Image>().sprite = playIcon;
				startBtn.GetComponent<Image>().sprite = stopIcon;
				}
		}
	}
	void onResetBtnClick(GameObject go)
	{
		// Restarts from position 0; on iPhone the player is paused before Play is called.
		if (videoOpenState)
		{
			if (Application.platform == RuntimePlatform.IPhonePlayer)
			{
				videoPlayback.VideoPlayer.Pause();
				videoPlayback.VideoPlayer.Play(false, 0);
			}
			else
			{
				videoPosition = 0f;
				videoPlayback.VideoPlayer.Play(false, 0);
			}
		}

	}
	void onStartStopBtnClick(GameObject go)
	{
		// Closing stops and releases the player, then destroys the instance; opening instantiates
		// the prefab from scratch, so playback never resumes across a close.
		if (videoOpenState)
		{
			if (videoPlayback != null)
			{
				if (videoPlayback.VideoPlayer != null)
				{
					videoPlayback.VideoPlayer.Stop();
					videoPlayback.VideoPlayer.Deinit();
				}
				UnityEngine.Object.Destroy(videoPlayback.gameObject);
				videoPlayback = null;

			}
			playStopBtn.GetComponent<Image>().sprite = playIcon;
			videoOpenState = !videoOpenState;
		}
		else
		{
			GameObject video=GameObject.Instantiate(videoPrefab) as GameObject;
			videoPlayback = video.GetComponent<VideoPlaybackBehaviour>();
			// The marker child is detached so its local pose equals its world pose, and that pose
			// is copied onto the unparented video before the marker is put back. SetParent keeps
			// the world pose by default, so the video lands on the marker under bind.
			Transform tsf = bind.transform.Find("position");
			tsf.SetParent(null);
			video.transform.localPosition = tsf.localPosition;
			video.transform.localScale = tsf.localScale;
			video.transform.localRotation = tsf.localRotation;
			tsf.SetParent(bind.transform);
			video.transform.SetParent(bind.transform);
			videoOpenState = !videoOpenState;
		}
	
		// The clicked button shows startIcon while a video is open and stopIcon while none is.
		go.GetComponent<Image>().sprite = videoOpenState ? startIcon : stopIcon;
	}
	void onPlayStopBtn(GameObject go)
	{
		if (videoOpenState)
		{
			// CurrentState decides between pause and play. When playing starts, a paused video
			// resumes from the player's own position, and any other state plays from 0.
			if (videoPlayback.CurrentState == VideoPlayerHelper.MediaState.PLAYING)
			{
					CybeVanLogger.Log("panuse this video....");
					videoPlayback.VideoPlayer.Pause();
					go.GetComponent<Image>().sprite = playIcon;
			}
			else
			{
				CybeVanLogger.Log("play this video....");
				Renderer[] components = videoPlayback.GetComponentsInChildren<Renderer>();
				foreach (Renderer component in components)
				{
					component.enabled = true;
				}

				VideoPlayerHelper.MediaState videoPlaybackState = videoPlayback.VideoPlayer.GetStatus();

				if (videoPlaybackState == VideoPlayerHelper.MediaState.PAUSED)
				{
					// If the video is paused , we just resume playack
					videoPlayback.VideoPlayer.Play(false, videoPlayback.VideoPlayer.GetCurrentPosition());
					videoPosition = 0.0f;

				}
				else if (videoPlaybackState == VideoPlayerHelper.MediaState.REACHED_END)
				{
					// If the video reached its end , we just play at 0
					videoPlayback.VideoPlayer.Play(false, 0);

				}
				else
				{
					// Otherwise we play from start position
					videoPlayback.VideoPlayer.Play(false, 0);
				}
				go.GetComponent<Image>().sprite = panuseIcon;
			}
		}
	}
	//down the video  from the url
	IEnumerator downVideo(string urll)
	{
		// Seconds spent waiting on the query, summed from frame times; past 15 the request is
		// treated as timed out.
		var usetTime = 0f;	
		errorMessage = null;
		using (var www = new WWW(urll))
		{
			// During the query the error panel serves as a waiting notice, with its retry button
			// hidden.
			Text txt = errorMsg.transform.Find("Text").GetComponent<Text>();
			txt.text = "请稍后，与服务器连接查询中";
			errorMsg.gameObject.SetActive(true);
			errorBtn.gameObject.SetActive(false);
			while (!www.isDone)
			{
				if (www.error != null)
				{
					break;
				}
				if (usetTime < 15f)
				{
					usetTime += Time.deltaTime;
					yield return 1;
				}
				else
				{
					break;
				}

			}
			errorMsg.gameObject.SetActive(false);
			//比较设置的time出
			if (usetTime > 15f)
			{
				errorMessage = "与服务器连接超时,请稍后重试";
				state = DownState.ParseFail;
				Debug.Log("down message fail " + state.ToString());
				yield break;
			}
			if (www.error != null)
			{
				errorMessage = "数据下载异常,请稍后重试";
				state = DownState.ParseFail;
				Debug.Log("down message success " + state.ToString());
				yield break;
			}
			Debug.Log("down message success " + state.ToString());
			string str = Encoding.UTF8.GetString(www.bytes);
			Debug.Log(str);
			JsonData map = null;
			int result = 0;
			bool parsed = false;
			try
			{
				map = JsonMapper.ToObject(str);

				Debug.Log(map.ToJson());
				//判断服务器数据是否有效
				parsed = int.TryParse(map["sts"].ToString(), out result);
			}
			catch (Exception)
			{
				parsed = false;
			}
			if (!parsed)
			{
				  errorMessage = "无法解析服务器数据，请稍后重试";
				state = DownState.ParseFail;
				yield break;
			}
			//请求异常
			if (result == 500)
			{
				errorMessage = "服务器连接异常，请稍后重试";
				state = DownState.ServerError;
				yield break;
			}
			//暂无数据
			if (result == 1)
			{
				errorMessage = "服务器上没有数据内，敬请期待";
				state = DownState.ServerError;
				yield break;
			}
			//请求成功
			if (result == 0)
			{
				// Only the first biz entry is used. It gives the expected byte size, the download
				// url, an upload time that is only logged, and the videoID that decides whether to
				// download.
				var rdata = map["biz"][0];
				int size = int.Parse(rdata["size"].ToString());
				string url = rdata["url"].ToString();

				DateTime date = DateTime.Parse(rdata["uptime"].ToString());
				int videoId = 0;
				if (!int.TryParse(rdata["videoID"].ToString(), out videoId))
				{
					errorMessage = "无法解析服务器数据，请稍后重试";
					state = DownState.ParseFail;
					yield break;
				}
				Debug.LogFormat("size is {0} \nurl is {1} \n,date is {2}\n", size, url, date);
				//判断是否下载地视频是否更新
				var isDownNew = false;
				// A log file that cannot be read as an int, for example one shorter than four
				// bytes, is deleted and forces a fresh download.
				if (File.Exists(downLogFile))
				{
					try
					{
						var buf = File.ReadAllBytes(downLogFile);
						var upId = BitConverter.ToInt32(buf, 0);
						if (upId != videoId)
						{
							isDownNew = true;
						}
						else
							isDownNew = false;
					}
					catch
					{
						File.Delete(downLogFile);
						isDownNew = true;
					}
				}
				else
				{
					isDownNew = true;
				}

				//查两判断本地是否有数据
				if (isDownNew)
				{
					using (var videowww = new WWW(url))
					{
						while (!videowww.isDone)
						{
							if (videowww.error != null)
							{
								break;
							}
							textBar.gameObject.SetActive(true);
							textBar.text = string.Format("正在下载中 {0} / 100 %", (int)(videowww.progress * 100));
							yield return 1;
						}
						//数据请求异常
						if (videowww.error != null)
						{
							state = DownState.DownFail;
							errorMessage = "视屏下载失败，请稍后重试";
							yield break;
						}

						//成功下载视频文件
						//  将 视频对应的Id写入文件下载-》检查服务器是否有有最新数据-》有则下载，无则直接播放
						//比较字符大小         检查
						if (videowww.bytes.Length == size)
						{
							if (File.Exists(fileAddr))
							{
								File.Delete(fileAddr);
							}
							File.WriteAllBytes(fileAddr, videowww.bytes);
							//添加ID到文件方便下一次检查
							if (File.Exists(downLogFile))
							{
								File.Delete(downLogFile);
							}
							File.WriteAllBytes(downLogFile, BitConverter.GetBytes(videoId));
							errorMessage = null;
							state = DownState.DownSuccess;
							yield break;
						}
						else
						{
							//数据校验不通过
							state = DownState.DownFail;
							errorMessage = "视屏下载失败,数据校验不符合,请稍后重试";
							yield break;
						}
					}

				}
				else
				{
					state = DownState.DownSuccess;
					errorMessage = null;
					yield break;
				}
			}


		}
	}

	/// <summary>
	/// Returns a new instance typed as the script interface.
	/// </summary>
	public static ILSharpScriptInterface Create()
	{
		return new LSharpSengine();
	}
	public GameObject GameObject
	{
		set
		{
			go = value;
		}
			
	}

	/// <summary>
	/// The collision, trigger, lifecycle and tracking callbacks below have empty bodies; the work
	/// happens in the coroutines and button handlers.
	/// </summary>
	public void OnCollisionEnter(Collision collision)
	{
		
	}

	public void OnCollisionExit(Collision collision)
	{
		
	}

	public void OnCollisionStay(Collision collision)
	{
		
	}

	public void OnDestroy()
	{
		
	}

	public void OnDisable()
	{
		
	}

	public void OnEnable()
	{
		
	}
					
	public void OnRenderObject()
	{
		
	}

	public void OnTriggerEnter(Collider other)
	{
		
	}

	public void OnTriggerExit(Collider other)
	{
		
	}

	public void OnTriggerStay(Collider other)
	{
		
	}

	public void Start()
	{
		ColiderTriger.OnCollisionEnterEvent += fsdfsa;
	}

	void fsdfsa(GameObject gameObject, GameObject o)
	{
	}
	
	public void Update()
	{
		
	}
	#region TRACKLIST
	public void OnTrackFound(TrackableBehaviour imageTarget)
	{
		
	}
	public void OnTrackLost(TrackableBehaviour obj)
	{

	}

	#endregion

	/// <summary>
	/// Must be assigned before Awake, which reads objects through this engine and starts coroutines
	/// on it.
	/// </summary>
	public GameObject ScEngine
	{
		set
		{
			engine = value.GetComponent<ScEngine>();
		}
	}
}
