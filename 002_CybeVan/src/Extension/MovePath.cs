/*
 * Moves an ARModel through a serialized list of waypoints. Move starts a coroutine on the given
 * MonoBehaviour. Each leg then runs through MoveToPosition as a nested coroutine started on this
 * component. Where a waypoint has a wait time, the model plays its wait animation and pauses.
 * onMoveOverAction is called once the last leg ends. MoveToPosition moves the model linearly
 * toward the leg's end while turning it to face that way, works in the scene handle's local space
 * when one exists, and stops early on a collider notification. GetBsrPoint is a separate cubic
 * Bézier evaluator.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CybeVan.Model;
using CybeVan.Core.Tool;
using UnityEngine;
using CybeVan.Track;

namespace CybeVan.Extension
{
    [AddComponentMenu("CybeVan/Extension/路径节点")]
    public class MovePaths : MonoBehaviour
    {
        /// <summary>
        /// One waypoint. Its MoveUseTime and ignore-Y flag are read for the leg that leaves it, not
        /// the leg that arrives at it.
        /// </summary>
        [Serializable]
        public class MovePath
        {
            [SerializeField]
            private Vector3 position;

            [SerializeField]
            private float waitTime;

            [SerializeField]
            private bool isMovePath = false;

            [SerializeField]
            private bool isLevelPath = false;

            /// <summary>
            /// 该段路径移动的花费时间
            /// </summary>
            [SerializeField]
            private float moveUseTime = 0f;

            /// <summary>
            /// 是否忽略Y轴移动
            /// </summary>
            [SerializeField]
            private bool isIngoreYPosition = false;

            public float MoveUseTime
            {
                get
                {
                    return moveUseTime;
                }

                set
                {
                    moveUseTime = value;
                }
            }

            public Vector3 Position
            {
                get
                {
                    return position;
                }

                set
                {
                    position = value;
                }
            }

            public float WaitTime
            {
                get
                {
                    return waitTime;
                }

                set
                {
                    waitTime = value;
                }
            }

            public bool IsIngoreYPosition
            {
                get
                {
                    return isIngoreYPosition;
                }
            }
        }


        [SerializeField]
        private List<MovePath> path = new List<MovePath>();


        /// <summary>
        /// 当物体移动完毕后触发
        /// </summary>
        public Action<ARModel> onMoveOverAction;

        private Coroutine moveCoroutine;

        /// <summary>
        /// The outer coroutine runs on mono, but the legs are started on this component, so both
        /// must stay active for the walk to finish.
        /// </summary>
        public Coroutine Move(MonoBehaviour mono,ARModel target)
        {
         return  mono.StartCoroutine(move(target));
        }

        private IEnumerator move(ARModel target)
        {
            // path must hold at least one waypoint, since path[0] is read unconditionally. The
            // first leg always uses a 2 s cap and the first waypoint's own ignore-Y flag.
            yield return StartCoroutine(MovePaths.MoveToPosition(target, path[0].Position,path[0].IsIngoreYPosition,useTime:2));

            if (path[0].WaitTime > 0)
            {
                if (target.AnimCollection.WaitAnim!=null) target.AnimCollection.WaitAnim.Play(false);
                yield return new WaitForSeconds(path[0].WaitTime);
            }

            for (int i = 1; i < path.Count; i++)
            {
                // The leg to waypoint i uses the settings stored on waypoint i-1, so the last
                // waypoint's MoveUseTime is not read here. A MoveUseTime of 0 leaves the duration
                // uncapped.
                yield return StartCoroutine(MovePaths.MoveToPosition(target, path[i].Position,path[i - 1].IsIngoreYPosition,useTime:path[i - 1].MoveUseTime));

                if (path[i].WaitTime > 0)
                {
                    if (target.AnimCollection.WaitAnim!=null) target.AnimCollection.WaitAnim.Play(false);
                    yield return new WaitForSeconds(path[i].WaitTime);
                }
                
            }

            // Runs only after every leg and wait has finished, not if the coroutine is stopped
            // first.
            if (onMoveOverAction!=null) onMoveOverAction(target);
        }   

        public static IEnumerator MoveToPosition(ARModel target, Vector3 position,bool isIngoreY=true,float speed=-1,float useTime=-1,bool isLookPath=true)
        {
            //播放动画
            bool isOverMove = false;
            // A NotifyModelCollider notice for the target sets isOverMove. This ends the loop and
            // skips the final snap to end.
            GlobalSubject.AddRev<ARModel>(target, (s, f, a) => {
                if (f== ARModel.NotifyModelCollider) isOverMove = true;
            });

            if (target.AnimCollection.MoveAnim!=null) target.AnimCollection.MoveAnim.Play(false);

            // start and end are converted into the handle's local space once. Each frame converts
            // back with the handle's current matrix, so the model follows the handle if it moves
            // during the leg.
            Transform parent = target.Scene != null && target.Scene.Handle != null ? target.Scene.Handle.transform : null;
            Vector3 start = parent == null ? target.transform.position : parent.worldToLocalMatrix.MultiplyPoint(target.transform.position);
            Vector3 end = parent == null ? position : parent.worldToLocalMatrix.MultiplyPoint(position);

            if (isIngoreY) end.y = start.y;
            // Duration at 0.3 units per second, capped at useTime when that is above 0: 1.5 units
            // gives 5 s, which useTime 2 cuts to 2 s.
            float useTimeVlue = Vector3.Distance(start, end) / 0.3f;
            useTimeVlue = useTime > 0 && useTimeVlue > useTime ? useTime : useTimeVlue;
            CybeVanLogger.Log(useTimeVlue);
            float time = 0;

            Quaternion toRotation = Quaternion.LookRotation(end-start);
            // The turn takes at most 3 s, or the whole leg if that is shorter. Each frame lerps
            // from the current rotation with a growing t, so the turn settles before that window
            // ends.
            float upRotationTimeVlue = 3 > useTimeVlue ? useTimeVlue : 3;

            while (time<useTimeVlue&&!isOverMove)
            {
                Vector3 value = Vector3.zero;

                if (time<upRotationTimeVlue)  target.transform.localRotation = Quaternion.Lerp(target.transform.localRotation, toRotation, time / upRotationTimeVlue);

                // t is taken before time grows, so it stays below 1, and the snap after the loop
                // places the model exactly on end.
                value = Vector3.Lerp(start, end, time / useTimeVlue);
                
                time += Time.deltaTime;

                target.transform.position = parent == null ? value : parent.localToWorldMatrix.MultiplyPoint(value);

                // Yielding any non-null value here waits one frame.
                yield return 1;
            }
            if (!isOverMove) target.transform.position = parent == null ? end : parent.localToWorldMatrix.MultiplyPoint(end);

            if(target.AnimCollection.MoveAnim != null)  target.StopAnim(target.AnimCollection.MoveAnim.AnimName);
        }



        /// <summary>
        /// Cubic Bézier weights are (1-t)^3, 3t(1-t)^2, 3t^2(1-t) and t^3. At t = 0.5 they are
        /// 0.125, 0.375, 0.375 and 0.125.
        /// </summary>
        public static Vector3 GetBsrPoint(Vector3 start, Vector3 end, Vector3 b0, Vector3 b1, float t)
        {
            float dx = 1 - t;
            float dz = (1 - t) * (1 - t);
            float ddx = dz * dx;
            float ddz = t * t;
            float dddz = ddz * t;

            Vector3 result = ddx * start + 3 * t * dz * b0 + 3 * ddz * dx * b1 + dddz * end;
            return result;
        }

        public void OnDisable()
        {
     
        }
    }
}
