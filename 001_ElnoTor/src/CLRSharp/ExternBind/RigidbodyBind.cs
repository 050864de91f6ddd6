namespace CLRSharp.ExternBind
{
    /// <summary>
    /// Script-facing wrapper around a Rigidbody, as SArScalableFramework.regDefineType registers it.
    /// </summary>
    public class RigidbodyBind: BindClass<UnityEngine.Rigidbody> {
}
}
