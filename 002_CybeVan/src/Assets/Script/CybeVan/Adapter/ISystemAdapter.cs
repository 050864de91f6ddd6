using System;

namespace Assets.Script.CybeVan.Adapter
{
    /// <summary>
    /// The bridge to the native app that SystemMessageHandle talks through.
    /// </summary>
    public interface ISystemAdapter
    {
        Action<int, string, object, string> RevSystemMessage { get; set; }
        void SendSystemMessage(string message);
        string PackagePath { get; }
        void ResetAssetBundlerDown();
    }
}
