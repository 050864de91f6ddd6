/*
 * Captures the camera frame that shows a tracked image target and hands it to that target's scene.
 * When openScene picks a scene, the tuseLoad coroutine shows a guide plane and waits until all
 * four corners of the handle's footprint project on screen. StartAutoFocus then triggers one
 * focus, grabs an RGB888 frame and passes it to SetMaterialRender before opening the scene. All
 * handles share the camera texture, the registered-format flag and a live-instance count through
 * static fields. The last handle destroyed releases the texture and the format, and the Vuforia
 * pause callback also unregisters the format.
 */
using UnityEngine;
using System.Collections;
using System;
using CybeVan.Scene;
using CybeVan.Core.Tool;
using Vuforia;
using System.Collections.Generic;
using System.Linq;
using Object = UnityEngine.Object;

namespace CybeVan.Track
{
	[AddComponentMenu("CybeVan/Track/涂色识别卡")]
	public class ARHandleTuSe : ARHandle

	{
		/// <summary>
		/// Guide plane that is parented under this handle only while a capture runs, turned green
		/// or red by the on-screen test, and hidden and detached otherwise. SetMaterialRender also
		/// uses its renderer's matrix as the model matrix.
		/// </summary>
		public GameObject mPlaneTest;

		/// <summary>
		/// The same format is registered, read by GetCameraImage and unregistered, so all three
		/// calls stay in step through this one field.
		/// </summary>
		private Image.PIXEL_FORMAT m_PixelFormat = Image.PIXEL_FORMAT.RGB888;

		private uint steadycount = 0;
		private uint moduleStat = 0;
		/// <summary>
		/// Shared by all handles; while false, the next loop pass re-registers the frame format.
		/// Pause, a camera switch and the last OnDestroy clear it.
		/// </summary>
		private static bool m_RegisteredFormat = false;
		private static uint steadycountRef = 30;

		/// <summary>
		/// Filled from the first TuRender child once the corners are on screen; SetMaterialRender
		/// iterates it, so it must be set before that call.
		/// </summary>
		GameObject[] mRenders = null;

		/// <summary>
		/// Camera direction read when the field is initialized; tuseLoad compares against it to
		/// notice a camera switch.
		/// </summary>
		CameraDevice.CameraDirection fx = CameraDevice.Instance.GetCameraDirection();
		/// <summary>
		/// Fraction of each screen side allowed off screen; on a 1080x1920 screen it gives 108 px
		/// horizontally and 192 px vertically.
		/// </summary>
		static float ftorlance = 0.1f;

		/// <summary>
		/// Static, so every handle shares one 1024x1024 texture; it is created once and destroyed
		/// by the OnDestroy of the last handle.
		/// </summary>
		static Texture2D mCameraTexture;
		/// <summary>
		/// Incremented in Awake and decremented in OnDestroy; reaching zero releases the shared
		/// texture.
		/// </summary>
		static int handleCount = 0;
		/// <summary>
		/// Non-null while tuseLoad runs; openScene and closeScene stop it and hide the plane.
		/// </summary>
		Coroutine runCoroutine;
		static bool hasRegistered = false;
		protected override void Awake()
		{
			base.Awake();
			handleCount++;
		}

		protected override void Start()
		{
			base.Start();

			// Only the first Start creates the texture; later handles reuse it.
			if (mCameraTexture == null)
				mCameraTexture = new Texture2D(1024, 1024, TextureFormat.RGB24, false);

			VuforiaAbstractBehaviour vab = (VuforiaAbstractBehaviour)FindObjectOfType(typeof(VuforiaAbstractBehaviour));

			if (vab)
			{
				vab.RegisterOnPauseCallback(OnQCARPause);
				hasRegistered = true;
			}

		}

		/// <summary>
		/// Pausing unregisters the format and clears the flag, so the capture loop registers it
		/// again after resume.
		/// </summary>
		void OnQCARPause(bool bPause)
		{
			if (bPause)
			{
				CybeVanLogger.Log("``````````AR paused.`````````");

				m_RegisteredFormat = false;
				CameraDevice.Instance.SetFrameFormat(m_PixelFormat, false);
			}
			else // unpause
			{
				CybeVanLogger.Log("``````````AR restart``````````");

				EnableContinuousAutoFocus();
			}
		}

		/// <summary>
		/// Falls back to normal focus when the device refuses continuous autofocus.
		/// </summary>
		void EnableContinuousAutoFocus()
		{
			if (CameraDevice.Instance.SetFocusMode(CameraDevice.FocusMode.FOCUS_MODE_CONTINUOUSAUTO))
				CybeVanLogger.Log("Set camera continuous successfully.");
			else
				CameraDevice.Instance.SetFocusMode(CameraDevice.FocusMode.FOCUS_MODE_NORMAL);


		}

		/// <summary>
		/// A null selection closes the scene. A different selection first stops a running capture
		/// and closes the active scene. A new capture starts only when the chosen scene is not
		/// already open.
		/// </summary>
		protected override void openScene()
		{
			ARScene scene = (ARScene)sceneSelect.GetScene(scenes, mode, showCount);

			if (scene == null)
			{
				closeScene();
				return;
			}
			else
			{
				if (activeScenes != null && activeScenes != scene)
				{


					if (activeScenes.IsActive)
					{
						if (runCoroutine != null)
						{
							StopCoroutine(runCoroutine);
							mPlaneTest.gameObject.SetActive(false);
							mPlaneTest.transform.SetParent(null);
							runCoroutine = null;
						}
						activeScenes.Close();
					}
				}
				activeScenes = scene;
			}
			if (activeScenes != null && !activeScenes.IsActive)
			{
				// Stops an earlier run so only one loop moves the plane.
				if (runCoroutine != null)
				{
					StopCoroutine(runCoroutine);
					mPlaneTest.gameObject.SetActive(false);
					mPlaneTest.transform.SetParent(null);
				}
				runCoroutine = StartCoroutine(tuseLoad());
			}
		}

		/// <summary>
		/// Any status other than these three ends the capture loop.
		/// </summary>
		public bool IsTracking
		{
			get
			{
				return imageTarget.CurrentStatus == TrackableBehaviour.Status.DETECTED ||
					   imageTarget.CurrentStatus == TrackableBehaviour.Status.TRACKED ||
					   imageTarget.CurrentStatus == TrackableBehaviour.Status.EXTENDED_TRACKED;
			}
		}

		IEnumerator tuseLoad()
		{
			if (activeScenes != null)
			{
				mPlaneTest.gameObject.SetActive(true);
				mPlaneTest.transform.SetParent(this.transform);

				//图像尺寸
				ImageTargetAbstractBehaviour sizeBehaviour = imageTarget as ImageTargetAbstractBehaviour;
				if (sizeBehaviour == null)
				{
					CybeVanLogger.LogFormat("this not set tuse imagetarget type,can't use");
					yield break;
				}
				Vector2 sizecache = sizeBehaviour.GetSize();
				// Y scale is the target's height over its width; a 0.2 by 0.1 target gives 0.5.
				mPlaneTest.transform.localScale = new Vector3(1, sizecache.y / sizecache.x, 1);
				mPlaneTest.transform.localPosition = Vector3.zero;
				while (IsTracking)
				{
					if (CameraDevice.Instance.GetCameraDirection() != fx)
						m_RegisteredFormat = false;

					// The format is disabled, then enabled. A half-second wait lets frames arrive
					// in the new format. The flag is set whatever the result.
					if (!m_RegisteredFormat)
					{
						CameraDevice.Instance.SetFrameFormat(m_PixelFormat, false);
						bool res;
						res = CameraDevice.Instance.SetFrameFormat(m_PixelFormat, true);
						m_RegisteredFormat = true;
						yield return new WaitForSeconds(0.5f);
					}

					// Corners of a rectangle centred on the handle in the XZ plane, with half
					// extents from localScale. Position (0,0,0) with scale (2,1,4) puts the
					// corners at x ±1, z ±2.
					Vector3 position = transform.position;
					Vector3 scale = transform.localScale;
					float width = scale.x / 2, height = scale.z / 2;
					Vector3 pleft = new Vector3() { x = position.x - width, y = position.y, z = position.z + height },
							pright = new Vector3() { x = position.x + width, y = position.y, z = position.z + height },
							sup = new Vector3() { x = position.x - width, y = position.y, z = position.z - height },
							sdw = new Vector3() { x = position.x + width, y = position.y, z = position.z - height };

					// Screen pixels; the assignment to Vector2 drops depth.
					Vector2 uleft = Camera.main.WorldToScreenPoint(pleft),
							uright = Camera.main.WorldToScreenPoint(pright),
							dleft = Camera.main.WorldToScreenPoint(sup),
							dright = Camera.main.WorldToScreenPoint(sdw);

					// Once all four corners are in range, the focus and capture run once and the
					// loop ends. Otherwise the loop waits one frame and tests again.
					if (IsInScreen(uleft) && IsInScreen(uright) && IsInScreen(dleft) && IsInScreen(dright))
					{

						mPlaneTest.GetComponent<Renderer>().enabled = true;
						mPlaneTest.GetComponent<Renderer>().material.color = new Color(0, 220, 0, 0.3f);
						// Needs at least one TuRender among the children, inactive ones included;
						// First throws when there is none.
						mRenders = GetComponentsInChildren<TuRender>(true).First().mRenders;
						yield return StartAutoFocus();
						break;
					}
					else
					{
						mPlaneTest.GetComponent<Renderer>().material.color = new Color(220, 0, 0, 0.3f);
						mPlaneTest.GetComponent<Renderer>().enabled = true;
						yield return 1;
					}
				}
				// Runs after a capture attempt or when tracking is lost.
				runCoroutine = null;
				mPlaneTest.transform.SetParent(null);
				mPlaneTest.gameObject.SetActive(false);
			}
		}

		protected override void closeScene()
		{
			base.closeScene();
			if (runCoroutine != null)
			{
				StopCoroutine(runCoroutine);
				mPlaneTest.gameObject.SetActive(false);
				mPlaneTest.transform.SetParent(null);
			}
		}

		/// <summary>
		/// After the one-second focus wait, a missing frame is retried up to three times, one
		/// second apart. Success feeds the renders, resets steadycount, hides the plane and opens
		/// the scene. Every path ends back in continuous autofocus.
		/// </summary>
		IEnumerator StartAutoFocus()
		{
			CameraDevice.Instance.SetFocusMode(CameraDevice.FocusMode.FOCUS_MODE_TRIGGERAUTO);
			yield return new WaitForSeconds(1);
			if (IsTracking)
			{
				CameraDevice cam = CameraDevice.Instance;
				Image image = cam.GetCameraImage(m_PixelFormat);
				int i = 0;
				while (image == null && i < 3)
				{
					CybeVanLogger.Log(m_PixelFormat + " image is not available yet");

					CameraDevice.Instance.SetFrameFormat(m_PixelFormat, true);
					yield return new WaitForSeconds(1f);
					image = cam.GetCameraImage(m_PixelFormat);
					i++;
				}
				if (image == null)
				{
					CybeVanLogger.Log("set image is not available yet.... int reset image format");
				}
				else
				{
					CybeVanLogger.Log("set render and open...");
					SetMaterialRender(image);
					steadycount = 0;
					mPlaneTest.GetComponent<Renderer>().enabled = false;
					activeScenes.Open();
				}
			}
			else
			{
				mPlaneTest.gameObject.SetActive(false);
				mPlaneTest.transform.SetParent(null);
			}
			CameraDevice.Instance.SetFocusMode(CameraDevice.FocusMode.FOCUS_MODE_CONTINUOUSAUTO);
		}

		/// <summary>
		/// Example on a 1080x1920 screen: x must lie in (-108, 1188) and y in (-192, 2112).
		/// </summary>
		bool IsInScreen(Vector2 pos)
		{
			float x_tolr = Screen.width * ftorlance, y_tolr = Screen.height * ftorlance;
			if (pos.x > 0 - x_tolr && pos.x < Screen.width + x_tolr && pos.y > 0 - y_tolr && pos.y < Screen.height + y_tolr)
			{
				return true;
			}
			else
				return false;
		}

		/// <summary>
		/// Gives each render's shader the GPU-adjusted projection times view times plane matrix,
		/// plus two aspect scales. The shader can then map plane vertices into the camera image.
		/// </summary>
		void SetMaterialRender(Image image)
		{
			CybeVanLogger.Log("set render...");
			Matrix4x4 Projectmatrix = GL.GetGPUProjectionMatrix(Camera.main.projectionMatrix, false);
			Matrix4x4 Viewmatrix = Camera.main.worldToCameraMatrix;
			Matrix4x4 Modelmatrix = mPlaneTest.GetComponent<Renderer>().localToWorldMatrix;
			Matrix4x4 MVP = Projectmatrix * Viewmatrix * Modelmatrix;
			float imageRadio = image.Height * 1.0f / image.Width;
			float screenRadio = Screen.width * 1.0f / Screen.height;
			float xScale, yScale;

			// Portrait 1080x1920 gives screenRadio 0.5625. A 640x480 frame gives imageRadio 0.75,
			// which is larger, so xScale is 1 and yScale is 0.5625/0.75 = 0.75.
			if (imageRadio > screenRadio)
			{
				xScale = 1.0f;
				yScale = screenRadio / imageRadio;
			}
			else
			{
				xScale = imageRadio / screenRadio;
				yScale = 1.0f;
			}

			// Apply uploads the copied pixels to the GPU; the raw data is read only for the log.
			image.CopyToTexture(mCameraTexture);
			mCameraTexture.Apply();
			var tmpdata = mCameraTexture.GetRawTextureData();
			CybeVanLogger.Log(" tmpdata 100 is " + tmpdata[100] + " 200 is " + tmpdata[200]);

			// Reading material gives each renderer its own material instance, but all of them
			// sample the one shared texture.
			foreach (var x in mRenders)
			{
				x.GetComponent<Renderer>().material.SetFloat("_xScale", xScale);
				x.GetComponent<Renderer>().material.SetFloat("_yScale", yScale);
				x.GetComponent<Renderer>().material.SetMatrix("_MATRIX_MVP", MVP);
				x.GetComponent<Renderer>().material.mainTexture = mCameraTexture;
			}
			CybeVanLogger.Log(" image not null and copy texture.");
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			// The texture and the frame format are shared, so only the last handle releases them.
			if (--handleCount == 0 && mCameraTexture != null)
			{
				Debug.Log("Clear mCameraTexture");
				Texture2D tex = mCameraTexture;
				Destroy(tex);
				mCameraTexture = null;
				// Releases the frame format together with the shared texture; the next capture
				// registers it again.
				CameraDevice.Instance.SetFrameFormat(m_PixelFormat, false);
				m_RegisteredFormat = false;
			}

			hasRegistered = false;
		}
	}


}
