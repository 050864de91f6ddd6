/*
 * Opens a named UI panel through the shared UiGroup, either once when the object starts or when
 * the object is clicked a configured number of times. Update counts left-button presses that
 * DraleLin resolves to this object and ignores presses it reports as over UI. When the count
 * reaches clickNumberTrigger, or that value is negative, it asks UiGroup.Group to activate
 * triggerUi and passes itself so the panel can read this object's data. OnDisable closes the
 * group's panels and restores the threshold saved in Start.
 */
using Assets.PriveDorLib.Tool;
using Vuforia.Ui;
using UnityEngine;
public class UiTrigger : MonoBehaviour
{
    /// <summary>
    /// 是否为加载触发
    /// </summary>
    [SerializeField]
    private bool isLoadTrigger;

    /// <summary>
    /// Clicks needed before the panel opens; a negative value opens it on every click. With 3, the
    /// third click opens it and the count restarts at zero.
    /// </summary>
    [SerializeField]
    private int clickNumberTrigger = -1;

    /// <summary>
    /// 是否为点击触发
    /// </summary>
    [SerializeField]
    private bool isClickTrigger;

    /// <summary>
    /// 触发要弹出的Ui
    /// </summary>
    [SerializeField]
    private string triggerUi;

    [SerializeField]
    private bool disableCloseTriggerUi = true;

    /// <summary>
    /// When true, the threshold becomes -1 after the first successful trigger, so every later click
    /// opens the panel until OnDisable restores it.
    /// </summary>
    [SerializeField]
    private bool isTriggerContinueTrigger = true;

    private int clickCount;

    /// <summary>
    /// Copy of clickNumberTrigger taken in Start so OnDisable can undo the change to -1 made in
    /// Update.
    /// </summary>
    private int oldTriggerCount;

    void Start()
    {
        if (isLoadTrigger)
        {
            // UiGroup.Group is set in UiGroup.Awake; if no group exists yet, the load trigger is
            // skipped without retrying.
            if (UiGroup.Group != null)
            {
                UiGroup.Group.ActiveUi(triggerUi, this);
            }
        }
        oldTriggerCount = clickNumberTrigger;
    }

    void Update()
    {
        if (isClickTrigger)
        {
            if (Input.GetMouseButtonDown(0))
            {
                if (DraleLin.IsClickUi())
                    return;

                GameObject click = DraleLin.GetGameObject(Input.mousePosition);

                if (click != null)
                {
                    UiTrigger trigger = click.GetComponent<UiTrigger>();
                    // Only a hit on this exact component counts, so clicks on other triggers leave
                    // this count unchanged.
                    if (trigger == this)
                    {
                        clickCount++;

                        if (clickCount == clickNumberTrigger || clickNumberTrigger < 0)
                        {
                            //开启响应的uiGroup
                            if (UiGroup.Group != null)
                            {
                                UiGroup.Group.ActiveUi(triggerUi, this);

                                if (isTriggerContinueTrigger)
                                {
                                    clickNumberTrigger = -1;
                                }
                                // The count resets only when a group exists; without one, clicks
                                // keep adding up and the equality check cannot match again unless
                                // the threshold is negative.
                                clickCount = 0;
                            }
                        }

                    }
                }
            }
        }
    }

    /// <summary>
    /// Disabling any trigger closes every panel in the group, not only the one this trigger opens.
    /// </summary>
    public void OnDisable()
    {
        if (UiGroup.Group != null)
        {
            UiGroup.Group.CloseAllUi();
        }
        clickCount = 0;

        // A saved threshold of zero is not restored, so in that case a value changed to -1 stays
        // -1.
        if (oldTriggerCount != 0)
        {
            clickNumberTrigger = oldTriggerCount;
        }
    }
}
