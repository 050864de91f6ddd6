/*
 * Boots an app scene. SceneStart deactivates each child resource and registers it with the
 * resource manager, then runs initScene as a coroutine. initScene sets screen orientation, then
 * awaits in order the loading and background UI, an optional script engine, and sensor
 * initialization. It then initializes child controllers, reports loading progress, waits two
 * seconds, restores the sensor and raises OnSyroRenLoadOver. Sensors is taken from the sensor
 * GameObject by whichever of Awake, loadStartUi or initSensor first finds it.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using ElnoTor.Event;
using ElnoTor.Utils;
using ElnoTor.Core;
using ElnoTor.Resource;
using ElnoTor.Coordinate;
using ElnoTor.Action;
using ElnoTor.Controller;
using ElnoTor.Sensor;
using ElnoTor.Data;
using ElnoTor.UI.CommonUI;
using ElnoTor.LSharp;
using ElnoTor.CameraComponent;
using System;
using ElnoTor.Attribute;

namespace ElnoTor
{
	public class SyroRen : SArBaseAbstract
	{
		[SerializeField]
		ScreenOrientation screenDirection = ScreenOrientation.Portrait;
		[SerializeField]
		bool isLockScreen = true;
		[SerializeField]
		GameObject sensor;
		[SArRequestUri]
		[SerializeField]
		string appNamespace;
		[SerializeField]
		string appUri;
		[SerializeField]
		SArCamera useCamera;
		[SerializeField]
		SArResourceManager resourceManager;
		[SerializeField]
		SArCoordinateAbstract coordintate;
		[SArStrigUriSetting]
		[SerializeField]
		string uiManager;
		[SArStrigUriSetting]
		[SerializeField]
		string backGround;
		[SArStrigUriSetting]
		[SerializeField]
		string waitUiUri;
		[SerializeField]
		[SArStrigUriSetting]
		string commonUiUri;

		/// <summary>
		/// Set on the first initScene run, so a later SceneStart re-registers resources but skips
		/// all initialization.
		/// </summary>
		bool isInit;
		SyroRenLoadUi appLoadUi;

		[SerializeField]
		SArEvent OnSyroRenLoadOver;

		protected override void Awake ()
		{
			base.Awake ();
			if (Sensors == null) {
				Sensors = sensor.GetComponent<ISArSensor> ();
			}
		}

		public ISArSensor Sensors{ get; private set; }

		//load game scene
		public void SceneStart ()
		{
			var resources = GetComponentsInChildren<SArResource> (true);
			foreach (var resource in resources) {
				resource.gameObject.SetActive (false);
				resource.UpResource (resourceManager);
			}
			SArTaskManager.Run (initScene ());
		}

		protected override void Start ()
		{
			base.Start ();
		}

		IEnumerator initScene ()
		{			
			if (!isInit) {
				var act = GetComponentsInChildren<SArActionAbstract> (true);
				foreach (var item in act) {
					// Every child action, inactive ones included, gets a back-reference to this
					// app before any loading starts.
					item.Applictaion = this;
				}
				isInit = true;			
				Screen.orientation = screenDirection;
				// Disabling all four autorotation directions keeps the screen at screenDirection.
				if (isLockScreen) {
					Screen.autorotateToLandscapeLeft = false;
					Screen.autorotateToLandscapeRight = false;
					Screen.autorotateToPortrait = false;
					Screen.autorotateToPortraitUpsideDown = false;
				}

				SArLog.Log ("load syroren Ui");
				// Each stage is awaited, so the UI, the engine and the sensor are set up strictly
				// in this order.
				yield return SArTaskManager.Run (loadStartUi ());

				yield return SArTaskManager.Run (initScengine());

				yield return SArTaskManager.Run (initSensor ());

				//init controller
				var control = GetComponentsInChildren<SArControllerAbstract> (true);
				foreach (SArControllerAbstract c in control) {
					c.Init (this);
				}

				if (appLoadUi != null) {
					appLoadUi.OnChangeState (0.7f, "加载游戏组件");
				}

				if (appLoadUi != null) {
					if (CommonUi != null) {						
						// CommonUi is shown only when the loading UI reports it has finished, not
						// here.
						appLoadUi.OnLoadOver += delegate {
							CommonUi.SetActive (true);
						};
					}
					appLoadUi.OnChangeState (1, "正在进入");
				}
				// The sensor was paused in its OnInitOver handler and is resumed only after this
				// fixed delay.
				yield return new WaitForSeconds (2);
				Sensors.RestoreSensor ();

				if (OnSyroRenLoadOver != null) {
					OnSyroRenLoadOver.Invoke (DefaultEventArg.Create (this.gameObject));
				}
			}	
		}

		IEnumerator initSensor ()
		{			
			// Awake ran while the app root was inactive, and an app without a loading screen has not
			// filled it in loadStartUi either.
			if (Sensors == null) {
				Sensors = sensor.GetComponent<ISArSensor> ();
			}
			if (Sensors == null) {
				SArLog.LogError ("can't find Sensor....");
				yield break;
			}
			bool isInitOver = false;		
			// Subscribed before InitSensor so a completion raised synchronously inside InitSensor
			// is not missed; the handler pauses the sensor and sets the flag polled below.
			Sensors.OnInitOver += delegate {
				Sensors.PauseSensor ();
				isInitOver = true;
			};		
			Sensors.InitSensor ();
			if (coordintate != null) {
				coordintate.Init (this);
			}
			if (useCamera != null) {
				useCamera.Init (this);
			}
			// Polls once per frame; if the sensor never raises OnInitOver, initScene never
			// continues.
			while (!isInitOver) {
				yield return 1;
			}
		}

		IEnumerator initScengine ()
		{
			// Only the first engine among the children, inactive ones included, is used; with
			// none, this step does nothing.
			var engine = GetComponentsInChildren<SArScalableFramework> (true).FirstOrDefault ();
			if (engine != null) {			
				using (var waitGet = resourceManager.FindResource (engine.Script.NameSpace, engine.Script.Uri)) {
					// A null request leaves the script unset but still initializes the engine; a
					// load error returns before Init.
					if (waitGet != null) {
						yield return waitGet.Coroutine;
						if (waitGet.Error != null) {
							SArLog.Log ("Engine init error :" + waitGet.Error);
							yield break;
						}
						// The cast yields null when the loaded asset is not a TextAsset.
						engine.SetScript (waitGet.Data.NoGameObjectResource as TextAsset);
					}
				}
				engine.Init ();
			}
		}

		IEnumerator loadStartUi ()
		{			
			// WaitUi is static, so it is loaded once across instances; the instance starts hidden.
			if (WaitUi == null && !string.IsNullOrEmpty (waitUiUri)) {
				using (var waitGet = resourceManager.FindResource (AppNamespace, waitUiUri)) {
					yield return waitGet.Coroutine;
					if (waitGet.Error == null) {
						WaitUi = (GameObject)GameObject.Instantiate (waitGet.Data.Resource);
						WaitUi.SetActive (false);
					}
				}
			}
			// Both URIs are required; if either is empty the loading screen and its binding are
			// skipped.
			if (!string.IsNullOrEmpty (uiManager) && !string.IsNullOrEmpty (backGround)) {
				using (var uiGet = resourceManager.FindResource (AppNamespace, uiManager)) {
					yield return uiGet.Coroutine;
					if (uiGet.Error == null) {
						// Only a prefab resource is instantiated; any other type leaves appLoadUi
						// unset, which skips the background step.
						if (uiGet.Data.Type == SArResourceBind.ResourceType.Prefab) {
							GameObject go = (GameObject)GameObject.Instantiate (uiGet.Data.Resource);
							appLoadUi = go.GetComponent<SyroRenLoadUi> ();
							if (appLoadUi != null) {
								// The clone takes the prefab's name, dropping the suffix Unity
								// adds to instantiated copies.
								appLoadUi.name = uiGet.Data.Resource.name;
							}
						}
						if (appLoadUi != null) {
							appLoadUi.gameObject.SetActive (false);
						}
					}
				}
				if (appLoadUi != null) {						
					using (var bgGet = resourceManager.FindResource (AppNamespace, backGround)) {
						yield return bgGet.Coroutine;
						if (bgGet.Error == null && appLoadUi != null) {
							// The loading UI stays hidden until its background is bound, then is
							// shown.
							bgGet.Data.BindResource (appLoadUi.BackGround);
							appLoadUi.gameObject.SetActive (true);
						}
					}
				}
				// Fills Sensors here as well, because BindSyroRen below may read it.
				if (Sensors == null) {
					Sensors = sensor.GetComponent<ISArSensor> ();
				}
				yield return 1;
				if (appLoadUi != null) {
					appLoadUi.BindSyroRen (this);
				}
				yield return 1;
			}
			// Uses the first CommonUI component under the framework, inactive ones included, and
			// hides it until loading ends.
			if (CommonUi ==null) {
				CommonUi = SArFramework.Instance.GetComponentsInChildren<CommonUI> (true).FirstOrDefault().gameObject;
				CommonUi.SetActive (false);
			}
		}

		public SArCamera MainCamera {
			get {				
				return this.useCamera;
			}
		}

		public string AppNamespace {
			get {
				return this.appNamespace;
			}
		}

		public string AppUri {
			get {
				return this.appUri;
			}
		}

		public SArResourceManager ResourceManager {
			get {
				return resourceManager;
			}
		}

		public SArCoordinateAbstract UserCoordinate {
			get {
				return this.coordintate;
			}
		}

		/// <summary>
		/// Static, so this value is shared across every SyroRen instance.
		/// </summary>
		public static GameObject WaitUi{ get; set; }

		/// <summary>
		/// Static like WaitUi and shared by every instance; it is shown when the loading UI
		/// finishes.
		/// </summary>
		public static GameObject CommonUi{ get; set; }
	}
	
}
