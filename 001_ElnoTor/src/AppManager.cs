using UnityEngine;

public class AppManager : MonoBehaviour {
  public ISampleAppUIEventHandler m_UIEventHandler;

  // The scene starts and ends the manager itself (nothing else calls InitManager/DeInitManager).
  void Start() { InitManager(); }
  void OnDestroy() { DeInitManager(); }

  /// <summary>
  /// m_UIEventHandler must be assigned. Each InitManager call should be matched by one
  /// DeInitManager call.
  /// </summary>
  public virtual void InitManager() {
    InputController.SingleTapped += OnSingleTapped;
    m_UIEventHandler.Bind();
  }

  public virtual void DeInitManager() {
    // SingleTapped is static, so without this removal the handler outlives this object.
    InputController.SingleTapped -= OnSingleTapped;
    m_UIEventHandler.UnBind();
  }

  private void OnSingleTapped() {
    //点击屏幕实现聚焦
    m_UIEventHandler.TriggerAutoFocus();
  }
}
