using System.Collections;

namespace CybeVan.BinNew
{
    /// <summary>
    /// Where BinNodeManager gets a package it does not have (RequestId) or a newer version (RequestUpdate).
    /// </summary>
    public interface IRemoteIdGet
    {
        IEnumerator RequestId(ulong id, BinNode node);
        IEnumerator RequestUpdate(ulong id, BinNode node);
    }
}
