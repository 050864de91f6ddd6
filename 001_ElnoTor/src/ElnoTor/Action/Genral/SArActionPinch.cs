/*
 * Scales a model by a pinch gesture, one step per invoke, with pinchCoroutine keeping one step
 * running at a time. pinchModel waits for the resource helper and turns the gesture's Distance
 * into a factor of Distance divided by the screen height, plus 1. It multiplies the model's local
 * scale by that factor on each axis. The result is clamped to scaleMax when growing or to scaleMin
 * when shrinking.
 */
using ElnoTor.Action;
using ElnoTor.ComponentController;
using ElnoTor.Core;
using ElnoTor.Event;
using ElnoTor.Resource;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ElnoTor.Attribute;

namespace ElnoTor.Action.Genral
{
    public class SArActionPinch : SArActionAbstract, IDisposable, IDisposableEx, ISArEventArg
    {
        [SerializeField]
        float smoothTime = 3f;
        [SerializeField]
        float smoothRatio = 1f;
        void IDisposableEx.ReSetDisposable() { }
        float distance;
        [SerializeField]
        float scaleMax;
        [SerializeField]
        float scaleMin;
        float scale;
        protected GameObject model;
        [SArResourePamramDraw(true, true, true)]
        [SerializeField]
        SArResourcePamram pamram;
        Coroutine pinchCoroutine;

        protected override void onInvoke(ISArEventArg arg, SArActionPamram[] pamrams)
        {
            if(pinchCoroutine == null)
            {
                pinchCoroutine = SArTaskManager.Run(pinchModel(arg));
            }
            
        }

        IEnumerator  pinchModel(ISArEventArg pamarg)
        {
            using (SArResourceHelper h = pamram.Resouce.GetByName(pamram.NameSpace,pamram.Uri))
            {
                yield return h.Coroutine;
                SArInputEventArg pam = pamarg as SArInputEventArg;
                if (pam != null)
                {
                    // For example, Distance 540 on a 1080-pixel-tall screen gives 1.5, and
                    // Distance -270 gives 0.75. When the argument is not an SArInputEventArg,
                    // scale keeps its value from the previous invoke, which is 0 before any.
                    scale = (pam.Distance / Screen.height) + 1;
                }
                model = h.Data.gameObject;
                float originScaleX = model.gameObject.transform.localScale.x;
                float scaleX = scale * model.gameObject.transform.localScale.x;
                float scaleY = scale * model.gameObject.transform.localScale.y;
                float scaleZ = scale * model.gameObject.transform.localScale.z;

                // A factor of exactly 1 matches neither branch, so the scale is left unchanged.
                if (scale > 1)
                {
                    model.gameObject.transform.localScale = new Vector3(scaleX, scaleY, scaleZ);
                    SArLog.Log("new localscale");
                    // Only the X axis is compared, and a clamp sets all three axes to the limit.
                    // For example, scale (2,1,1) times 1.5 with scaleMax 2.5 gives X = 3, which
                    // becomes (2.5,2.5,2.5).
                    if (model.gameObject.transform.localScale.x > scaleMax)
                    {
                        model.gameObject.transform.localScale = new Vector3(scaleMax, scaleMax, scaleMax);
                        SArLog.Log("scale max");
                    }


                }
                if (scale < 1)
                {
                    model.gameObject.transform.localScale = new Vector3(scaleX, scaleY, scaleZ);
                    if (model.gameObject.transform.localScale.x < scaleMin)
                    {
                        model.gameObject.transform.localScale = new Vector3(scaleMin, scaleMin, scaleMin);
                        SArLog.Log("scale min");
                    }

                }
            }
            pinchCoroutine = null;
        }
        

        public void Dispose()
        {
            
        }

        public GameObject Sender
        {
            get;
            private set;
        }
    }
}
