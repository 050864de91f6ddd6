/*
 * Static helpers for Unity scenes. They search up the transform hierarchy for a component or
 * interface, and run coroutines that play audio, animation or vibration after an optional delay
 * and stop after an optional duration. They also convert and raycast between screen and world
 * through the main camera, and merge renderer bounds into one box. The coroutines take effect only
 * when run with StartCoroutine.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;
using IEnumerator = System.Collections.IEnumerator;
namespace Assets.PriveDorLib.Tool
{
	
	public static class DraleLin
	{
		/// <summary>
		/// 取得该物件的父层是否挂载该组建
		/// </summary>
		/// <param name="obj">Object.</param>
		/// <typeparam name="T">The 1st type parameter.</typeparam>
		public static GameObject FindHaveComponentGameobject<T>(GameObject obj) where T:Component
		{
			// Checks the object itself first, then each ancestor up to the root, and returns the
			// nearest match or null.
			Transform tn = obj.transform;
			while (tn != null) {
				if (tn.GetComponent<T> () != null) {
					Debug.Log("找到物件");
					return tn.gameObject;
				}
				tn = tn.parent;
			}
			Debug.Log("没有找到。。。。");
			return null;
		}
		public static MonoBehaviour FindHaveInterfaceGameObject<T>(Transform tn) where T:class
		{
			while (tn != null) {
				// Only MonoBehaviour scripts are tested, and the first matching script on the
				// nearest transform wins.
				var result=tn.GetComponents<MonoBehaviour>().FirstOrDefault(o=>o is T);
				if (result != null) {
					return result;
				}
				tn = tn.parent;
			}
			return null;
		}
		/// <summary>
		/// 音频播放
		/// </summary>
		public static IEnumerator PlayMusic(AudioSource audioSource,AudioClip clip, bool isLoop,float deplayTime=-1,float playTime=-1,bool forcePlay=true)
		{
			// When forcePlay is false, a source that is already playing is left alone and the
			// coroutine ends at once; otherwise it is stopped before the clip is swapped.
			if (audioSource.isPlaying) {
				if (!forcePlay) {
					yield break;
				}
				audioSource.Stop();
			}
			audioSource.clip = clip;
			audioSource.loop = isLoop;
			// Non-positive delays and durations, such as the -1 defaults, skip the waits, so
			// playback starts at once and runs until stopped or, if looping, without end.
			if (deplayTime > 0) {
				yield return new WaitForSeconds(deplayTime);
			}
			audioSource.Play();
			if (playTime > 0) {
				yield return new WaitForSeconds(playTime);
				audioSource.Stop();
			}
		}
		/// <summary>
		/// 动画
		/// </summary>
		public static IEnumerator PlayAnim(Animation animation, string anName, WrapMode mode,bool isFade,float deplyTime=-1, float playTime=-1,bool forcePlay=true)
		{
			if (animation.isPlaying && animation.IsPlaying(anName)&&!forcePlay) {
				yield break;
			}
			if (deplyTime > 0) {
				yield return new WaitForSeconds(deplyTime);
			}
			// The component's default clip plays with the component's wrap mode. Any other named
			// state is put on layer 1 so it can blend over layer 0, using a cross-fade when isFade
			// is set.
			if (animation.clip.name == anName) {
				animation.wrapMode = mode;
				animation.Play();
			
			
			}
			else
			{
				animation[anName].layer=1;
				animation[anName].wrapMode=mode;
				if (isFade) {
					animation.CrossFade(anName);
				}else
				{
					animation.Play(anName);
				}	
			}
			if (playTime > 0) {
				yield return new WaitForSeconds(playTime);
				// Animation.Stop with no argument halts every animation on the component, not only
				// anName.
				animation.Stop();
			}
		}
		/// <summary>
		/// 设备震动(ios需要做特殊处理)
		/// playTime不能小于2S
		/// </summary>
		public static IEnumerator PlayVibrate(float deplayTime=-1, float playTime=-1)
		{
			if (deplayTime > 0) {
				yield return new WaitForSeconds(deplayTime);
			}
			Handheld.Vibrate();
			// Handheld.Vibrate takes no duration, so longer times repeat it every 2 seconds. For
			// example, playTime 5 pulses at 0, 2, 4 and 6 seconds, because the loop tests before
			// adding 2.
			if (playTime > 2) {
				float now=0;
				while(now<playTime)
				{
					yield return new WaitForSeconds(2);
					now+=2;
					Handheld.Vibrate();
				}
				
			}
		}
		public static bool IsClickUi()
		{
			// True only on the frame a press begins, by mouse button 0 or the first touch, and
			// only while that press is over a UI element. Touches pass their finger id because the
			// overload without an argument checks the mouse pointer.
			if (Input.GetMouseButtonDown(0)||(Input.touchCount>0&&Input.GetTouch(0).phase==TouchPhase.Began)) {
				if (EventSystem.current != null) {
					bool overUi=Input.touchCount>0?EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId):EventSystem.current.IsPointerOverGameObject();
					if (overUi) {
						Debug.Log ("click Ui.............");
						return true;
					}
				}
			}
			return false;
		}
		public static GameObject GetGameObject(Vector2 screenPosition)
		{
			Ray ray=Camera.main.ScreenPointToRay(screenPosition);
			RaycastHit hit;
			// Returns the first collider hit by a ray from the main camera through the screen
			// point, or null when nothing is hit.
			if (Physics.Raycast(ray,out hit)) {
				if (hit.collider != null) {
					return hit.collider.gameObject;
				}
			}
			return null;
		}
		public static Vector3 GetWorldPos(Vector2 screenPos,Transform transform)
		{
			Camera camera=Camera.main;
			// The depth given to ScreenToWorldPoint is the vertical gap between the transform and
			// the camera, which matches the transform's plane only when the camera's view axis is
			// vertical.
			return camera.ScreenToWorldPoint (new Vector3 (screenPos.x, screenPos.y,Mathf.Abs(transform.position.y-camera.transform.position.y)));
		}
		public static Vector3 GetScreenPos(Vector3 worldPos)
		{
			Camera camera=Camera.main;
			return camera.WorldToScreenPoint (worldPos);
		}
		public static void GetObjectSize(GameObject obj,out Vector3 size,out Vector3 center)
		{
			// Moves the object to the origin while measuring and puts it back afterwards.
			Vector3 temPosition = obj.transform.position;
			obj.transform.position = Vector3.zero;
			Renderer renderer = obj.GetComponent<Renderer> ();
			// Min and max start at the first renderer's box, so the merged box holds only the
			// renderers.
			Vector3 min = Vector3.zero;
			Vector3 max = Vector3.zero;
			if (renderer != null) {
				size=renderer.bounds.size;
				center=renderer.bounds.center;
			}else
			{
				Renderer[] renders=obj.GetComponentsInChildren<Renderer>();
				if (renders.Length > 0) {
					min = renders[0].bounds.min;
					max = renders[0].bounds.max;
				}
				// Each renderer widens the box on each axis. For example, boxes spanning x 0..1
				// and 2..3 merge to min 0 and max 3, giving size 3 and centre 1.5 plus the saved
				// position.
				foreach (var item in renders) {
					min.x=min.x>item.bounds.min.x?item.bounds.min.x:min.x;
					min.y=min.y>item.bounds.min.y?item.bounds.min.y:min.y;
					min.z=min.z>item.bounds.min.z?item.bounds.min.z:min.z;
					
					max.x=max.x>item.bounds.max.x?max.x:item.bounds.max.x;
					max.y=max.y>item.bounds.max.y?max.y:item.bounds.max.y;
					max.z=max.z>item.bounds.max.z?max.z:item.bounds.max.z;
				}
				size=max-min;
				center=min+size/2+temPosition;
			}
			obj.transform.position = temPosition;
		}
	}
}
