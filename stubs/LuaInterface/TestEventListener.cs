// Stand-in for ToLua's example component TestEventListener: the delegate types that DelegateFactory binds.
using UnityEngine;

public sealed class TestEventListener : MonoBehaviour
{
    public delegate void VoidDelegate(GameObject go);
    public delegate void OnClick(GameObject go);
}
