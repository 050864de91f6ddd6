/*
 * Moves the object with iTween and, once it arrives, turns it toward its starting local rotation,
 * optionally offset by moveOverRotationAngle around up. Start can launch MoveAnsyc, which calls
 * moveObject and then waits frame by frame until the iTween completion callback AnimationEnd sets
 * isMoveOver. With a single node the object moves straight to it; with more, it follows random
 * points in front of the camera, generated again on every run. In Loop mode, AnimationEnd starts
 * the coroutine again.
 */
using Assets.PriveDorLib.Tool;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Vuforia.GeneralTool {
	public class ObjectMove : MonoBehaviour {
		private int currectIndex;

		[SerializeField]
		private bool autoStart = true;

		[SerializeField]
		private WrapMode loopMode;

		[SerializeField]
		private List<Vector3> paths;

		[SerializeField]
		private float moveSpeed;

		/// <summary>
		/// 移动过程中播放的动画
		/// </summary>
		[SerializeField]
		private string moveAnimation;

		[SerializeField]
		private float moveOverRotationAngle;

		[SerializeField]
		private iTween.EaseType moveType;

		private Quaternion localRotation;
		private GameObject plane;

		//移动动画
		private Animation anim;

		/// <summary>
		/// 移动结束
		/// </summary>
		private bool isMoveOver;
		/// <summary>
		/// Replaces all nodes with one converted to the current local space, so moveObject maps it
		/// back to the same world point if the transform has not changed.
		/// </summary>
		public void SetNode(Vector3 node) {
			paths.Clear ();
			paths.Add (transform.worldToLocalMatrix.MultiplyPoint3x4 (node));
		}

		public void Start () {			
			anim = GetComponent<Animation> ();
			localRotation = transform.localRotation;
			// The end-of-move rotation is the starting rotation turned about local up by the
			// angle, so 90 gives a quarter turn; zero or less keeps the start rotation.
			if (moveOverRotationAngle > 0) {
				localRotation = localRotation * Quaternion.AngleAxis (moveOverRotationAngle, Vector3.up);
			}
			if(autoStart)
				StartCoroutine (MoveAnsyc ());
		}

		public IEnumerator MoveAnsyc() {
			isMoveOver = false;
			moveObject ();
			while (!isMoveOver) {
				yield return 1;
			}
			Quaternion current = transform.localRotation;
			float now = 0;
			// Each frame blends toward the target by the growing factor now, which reaches 1 after
			// about one second of frame time, roughly 60 steps at 60 fps.
			while (now < 1) {
				transform.localRotation = Quaternion.Lerp (transform.localRotation, localRotation, now);
				now += Time.deltaTime;
				yield return 1;
			}

		}

		public void moveObject() {
			Hashtable hashtable = new Hashtable();

			if (null != anim && (!string.IsNullOrEmpty(moveAnimation))) {
				// Layer 2 and looping keep the move clip playing over other clips until
				// AnimationEnd stops it.
				anim [moveAnimation].layer = 2;
				anim [moveAnimation].wrapMode = WrapMode.Loop;
				anim.Play (moveAnimation);
			}

			hashtable.Add("id",Time.time.ToString());
			hashtable.Add("easeType",moveType);
			hashtable.Add("speed",moveSpeed);
			hashtable.Add("movetopath",true);
			hashtable.Add("orienttopath",true);
			hashtable.Add("loopType","none");

			// iTween calls these methods by name on this object: AnimationStart with 5 and
			// AnimationEnd with a string parameter that is only logged.
			hashtable.Add ("onstart", "AnimationStart");
			hashtable.Add ("onstartparams", 5f);
			hashtable.Add ("onstarttarget", this.gameObject);

			hashtable.Add ("oncomplete", "AnimationEnd");
			hashtable.Add ("oncompletetarget", this.gameObject);
			hashtable.Add ("oncompleteparams", "fds");


			Matrix4x4 lw = transform.localToWorldMatrix;

			// One node means a straight move to its world position; otherwise the path uses as
			// many random points as there are nodes.
			if (paths.Count == 1) {
				Vector3 v = lw.MultiplyPoint3x4 (paths [0]);
				hashtable.Add ("x", v.x);
				hashtable.Add ("y", v.y);
				hashtable.Add ("z", v.z);
			} else {
				hashtable.Add ("path", GetRandomPosition (paths.Count));
			}

			iTween.MoveTo (this.gameObject, hashtable);
		}

		void AnimationUpdate(bool f) {
			Debug.Log ("update :" + f);
		}

		void AnimationStart(float f) {
			Debug.Log ("start :" + f);
		}

		/// <summary>
		/// Releases the wait in MoveAnsyc, stops the move clip, plays the default clip and, in Loop
		/// mode, starts a new move with fresh random points.
		/// </summary>
		void AnimationEnd(string f) {			
			isMoveOver = true;
			if (null != anim && (!string.IsNullOrEmpty(moveAnimation))) {
				anim.Stop (moveAnimation);
				anim.Play ();
			}


			if (loopMode == WrapMode.Loop) {
				StartCoroutine (MoveAnsyc ());
			}
			Debug.Log ("end : " + f);
		}

		/// <summary>
		/// Picks random points at the top of the bounds between max and end on x and z, and retries
		/// while a ray from max hits something nearer than the point.
		/// </summary>
		private Vector3 getRandomVector3(Vector3 end) {
			Vector3 min,max;
			DraleLin.GetObjectSize (gameObject, out min, out max);

			Vector3 v = end;


			while(true){
				v = new Vector3 (UnityEngine.Random.Range (Mathf.Min (max.x, end.x), Mathf.Max (max.x, end.x)),
					max.y,
					UnityEngine.Random.Range (Mathf.Min (max.z, end.z), Mathf.Max (max.z, end.z)));

				RaycastHit hit;
				if (Physics.Raycast (new Ray (max, v - max), out hit)
				    && Vector3.SqrMagnitude (hit.point - max) < Vector3.SqrMagnitude (v - max)) {

					continue;
				} else {
					break;
				}
			}
			return v;
		}

		/// <summary>
		/// In the editor, draws the nodes converted to world space as a green path.
		/// </summary>
		public void OnDrawGizmosSelected() {
			Matrix4x4 lw = transform.localToWorldMatrix;
			if (paths.Count > 0) {
				iTween.DrawPath ( paths.Select (o => lw.MultiplyPoint3x4 (o)).ToArray (),Color.green);
			}
		}

		/// <summary>
		/// Each point is a random screen position in the central half, so a width of 800 gives x in
		/// 200..599 because the int Range excludes its maximum. It is projected 1000 units ahead of
		/// the main camera, with y set to the negated distance from the world origin to
		/// RifleController.instance.dp.
		/// </summary>
		private Vector3[] GetRandomPosition(int count) {
			Vector3[] v = new Vector3[count];

			Plane plane = RifleController.instance.dp;

			// Fills the array from the last index down to 0.
			while (count-- > 0) {
				float x = UnityEngine.Random.Range (Screen.width / 4, Screen.width * 3 / 4);
				float y = UnityEngine.Random.Range (Screen.height / 4, Screen.height * 3 /4);

				Vector3 testWorld = Camera.main.ScreenToWorldPoint(new Vector3(x,y,1000));
				testWorld.y = -plane.GetDistanceToPoint(Vector3.zero);

				v [count] = testWorld;
			}

			return v;

		}
	}
}
