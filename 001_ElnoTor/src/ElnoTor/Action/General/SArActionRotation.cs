/*
 * Turns rotationResource by a screen drag carried in an SArInputEventArg; any other argument type
 * is ignored.
 */
using ElnoTor.ComponentController;
using System;
using UnityEngine;
using ElnoTor.Event;
using ElnoTor.Resource;

namespace ElnoTor.Action.General
{
    [AddComponentMenu("行为/位置/默认旋转")]
    public class SArActionRotation : SArActionAbstract
    {
        SArEvent rotationOver;
        [SerializeField]
        SArResource rotationResource;
        protected override void onInvoke(ISArEventArg arg, SArActionPamram[] pamrams)
        {
            SArInputEventArg ary = arg as SArInputEventArg;
            
            if (ary != null)
            {
                Quaternion rotationTmp = this.transform.localRotation;
                
                float x = 0;
                float y = 0;
                // Drag deltas are divided by the screen size, so a full-screen drag maps to 240
                // degrees. For example, a vertical drag of half the height pitches 120 degrees
                // about world X, and a rightward drag of a quarter of the width yaws -60 degrees
                // about local Y.
                x = (ary.EndPosition.x - ary.StartPosition.x) / Screen.width;
                y = (ary.EndPosition.y - ary.StartPosition.y) / Screen.height;
                float ymove = y * 240;
                
                // 根据屏幕移动计算旋转角度
                rotationResource.transform.Rotate(new Vector3(ymove, 0, 0), Space.World);
                rotationResource.transform.Rotate(new Vector3(0, -x * 240, 0), Space.Self);
            }
        }
    }
}
