/*
 * Fades a panel's graphics by driving their alpha from animation curves. Awake collects the child
 * Graphics that are not fully transparent. LoadEffect and ExitEffect run a coroutine over the in
 * or out curve and call the completion callback at the end, or use the immediate base behaviour
 * when disabled. RunEffectStart and RunEffectStop switch an alpha animation from runCurve that
 * Update applies each frame.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Vuforia.Ui
{
    public class UiFade : UiEffect
    {
        [SerializeField]
        private AnimationCurve inCurve;

        [SerializeField]
        private AnimationCurve outCurve;

        [SerializeField]
        private bool isEnableIn;

        [SerializeField]
        private bool isEnableOut;

        [SerializeField]
        private AnimationCurve runCurve;

        private bool runRuntimeEffect = false;

        private float runStart = 0;

        private Graphic[] uiComponents;

        private void Awake()
        {
            // Graphics with zero alpha at Awake are left out so fades do not make hidden elements
            // visible; the set is fixed here, so graphics added later are not faded.
            uiComponents = GetComponentsInChildren<Graphic>().Where(o => !Mathf.Approximately(o.color.a, 0)).ToArray();
        }

        #region overring

        public override void LoadEffect()
        {
            if (isEnableIn)
                StartCoroutine(startFade(inCurve, OnLoadEffectOverAction));
            else
                base.LoadEffect();
        }

        public override void ExitEffect()
        {
            if (isEnableOut)
                StartCoroutine(startFade(outCurve, OnExitOverAction));
            else
                base.ExitEffect();
        }

        public override void RunEffectStart()
        {
            runStart = 0;
            runRuntimeEffect = true;
        }

        public override void RunEffectStop()
        {
            runStart = 0;
            runRuntimeEffect = false;
        }

        #endregion

        private IEnumerator startFade(AnimationCurve curve, Action action)
        {
            // The fade lasts until the last key's time: a curve ending at 0.5 s runs about 0.5 s
            // of frames. Because now grows before sampling, the first sample is one frame in and
            // the last may lie past the end.
            float end = curve[curve.length - 1].time;
            float now = 0;

            while (now < end)
            {
                now += Time.deltaTime;

                for (int i = 0; i < uiComponents.Length; i++)
                {
                    var color = uiComponents[i].color;
                    color.a = curve.Evaluate(now);
                    uiComponents[i].color = color;
                }

                // Waits one frame per step; the callback runs only after the loop, so Close's
                // deactivation waits for the whole fade.
                yield return 1;
            }

            if (action != null)
                action();
        }

        public void Update()
        {
            if (runRuntimeEffect)
            {
                for (int i = 0; i < uiComponents.Length; i++)
                {
                    var color = uiComponents[i].color;
                    color.a = runCurve.Evaluate(runStart);
                    uiComponents[i].color = color;
                }

                runStart += Time.deltaTime;

                // A positive runEffectRunTime caps the run; with 2, it stops after 2 seconds even
                // if the curve loops. The alpha stays at the last sampled value.
                if (runEffectRunTime > 0)
                {
                    if (runStart > runEffectRunTime)
                    {
                        runStart = 0;
                        runRuntimeEffect = false;
                    }
                }
                // For curves that neither loop nor ping-pong, the run also ends after the last
                // key's time, whichever limit comes first.
                if (runCurve.postWrapMode != WrapMode.Loop && runCurve.postWrapMode != WrapMode.PingPong)
                {
                    float time = runCurve[runCurve.length - 1].time;
                    if (runStart > time)
                    {
                        runStart = 0;
                        runRuntimeEffect = false;
                    }
                }
            }
        }
    }
}
