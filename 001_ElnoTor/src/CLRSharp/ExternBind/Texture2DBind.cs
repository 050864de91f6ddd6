namespace CLRSharp.ExternBind
{
    /// <summary>
    /// Script-facing wrapper around a Texture2D, as SArScalableFramework.regDefineType registers it.
    /// </summary>
    public class Texture2DBind: BindClass<UnityEngine.Texture2D> {
}
}
