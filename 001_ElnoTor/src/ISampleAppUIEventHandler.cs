using UnityEngine;


/// <summary>
/// An abstract class that encapsulates all of the
/// SampleApp's UI event-handling methods. These methods will be
/// subscribed to the UI objects during the SampleApp
/// initialization phase. Subclasses will implement the event trigger that will call the corresponding method
/// depending on the SampleApp that is implementing this behaviour.
/// </summary>
public abstract class ISampleAppUIEventHandler : MonoBehaviour {
  #region ABSTRACT_METHODS

  /// <summary>
  /// InitManager calls Bind, DeInitManager calls UnBind, and every single tap calls
  /// TriggerAutoFocus.
  /// </summary>
  public abstract void Bind();

  public abstract void UnBind();

  public abstract void TriggerAutoFocus();

  #endregion // ABSTRACT_METHODS
}
