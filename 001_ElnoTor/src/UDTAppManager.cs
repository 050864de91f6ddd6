/*
 * Scene manager that, after the base setup, finds the first UserDefinedTargetEventHandler in the
 * scene and calls its Init so it registers for target-building events.
 */
using UnityEngine;


public class UDTAppManager : AppManager
{
    UserDefinedTargetEventHandler mTargetHandler;

    public UDTAppManager ()
    {

    }

    #region PUBLIC_METHODS

    /// <summary>
    /// Called when app is ready to start.
    /// </summary>
    public override void InitManager()
    {
        base.InitManager();

        mTargetHandler = FindObjectOfType(typeof(UserDefinedTargetEventHandler)) as UserDefinedTargetEventHandler;
        mTargetHandler.Init();
    }

    #endregion // PUBLIC_METHODS

}
