using System;
using System.Collections;
using ElnoTor;
using ElnoTor.Core;
using ElnoTor.Sensor;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Loading-screen progress bar. BindSyroRen subscribes to the sensors' load progress and maps it to
/// 70 percent of the bar. OnChangeState sets a target and message and starts the fill coroutine
/// through SArTaskManager if none is running. The coroutine raises the fill toward the target at
/// moveSpeed per second. When the bar is full, it raises OnLoadOver, unsubscribes and destroys its
/// own GameObject.
/// </summary>
public class SyroRenLoadUi : MonoBehaviour {
    [SerializeField]
    private Image backgroundImage;
    [SerializeField]
    private Text backUiText;

    [SerializeField]
    private Image progressBar;

    private float setProgress = 0f;
    Coroutine moveBarCoroutine;
    [SerializeField]
    bool isUseProgress = true;
    [SerializeField]
    float moveSpeed = 0.5f;

    private SyroRen app;
    public event Action OnLoadOver;
    void Awake() {
        setProgress = 0f;
        progressBar.fillAmount = 0f;
    }

    public Image BackGround {
        get {
            return backgroundImage;
        }
    }

    public void BindSyroRen(SyroRen applictaion) {
        app = applictaion;
        backUiText.text = "正在初始化";
        applictaion.Sensors.OnLoadProgressChange += SensorsOnOnLoadProgressChange;
    }

    void SensorsOnOnLoadProgressChange(ISArSensor sArSensor, float f, string arg3) {
        // A sensor progress of 1 fills the bar only to 0.7. Finishing the load needs an
        // OnChangeState call with a bar of 1 or more.
        OnChangeState(f*0.7f, arg3);
    }


    public void OnChangeState(float bar, string message) {
        setProgress = bar;
        backUiText.text = message;
        // A running coroutine simply picks up the new target, so only one runs at a time.
        if (moveBarCoroutine == null) {
            moveBarCoroutine = SArTaskManager.Run(changeProgressBar());
        }
    }

    public void ReSet() {
        setProgress = 0f;
        if (moveBarCoroutine != null) {
            SArTaskManager.Stop(moveBarCoroutine);
        }
        moveBarCoroutine = null;
        // The fill amount is kept, so a reset bar does not visibly empty.
        backUiText.text = null;
    }

    IEnumerator changeProgressBar() {
        // The fill only ever grows, so a lower target leaves it where it is. With moveSpeed 0.5,
        // going from 0 to 0.7 takes about 1.4 seconds, and the last step may overshoot the target.
        while (progressBar.fillAmount < setProgress) {
            progressBar.fillAmount += moveSpeed * Time.deltaTime;
            yield return 1;
        }

        // Cleared before the completion check so a later OnChangeState can start a new run.
        moveBarCoroutine = null;

        if (progressBar.fillAmount >= 1f) {
            if (OnLoadOver != null)
            {
                OnLoadOver();
            }
            // The subscription is removed before the object is destroyed, so later progress
            // reports don't reach a destroyed UI.
            app.Sensors.OnLoadProgressChange -= SensorsOnOnLoadProgressChange;
            Destroy(gameObject);
        }
    }
}
