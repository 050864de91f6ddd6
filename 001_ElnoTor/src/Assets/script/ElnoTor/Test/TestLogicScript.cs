using UnityEngine;

namespace Assets.Script.ElnoTor.Test
{
    /// <summary>
    /// The test host script: the component a test logic (ITestLogicScript) is handed, with the
    /// application, when it runs.
    /// </summary>
    public class TestLogicScript : MonoBehaviour
    {
    }
}
