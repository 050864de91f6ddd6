/*
 * Serialised scene settings: a scene bin id, hidden user and password fields, product and brand
 * names, and a hidden list pairing each card's name and id with a bind id.
 */
using System.Collections.Generic;
using UnityEngine;
using CybeVan.Core.Tool;
using CybeVan.BinNew;

namespace CybeVan.BinNew
{
    public class SceneNode : MonoBehaviour
    {
        [System.Serializable]
        public class NodeMessage
        {
            public string cardName;
            public ulong cardId;
            public ulong bindId;
        }
        //------场景绑定包的id--暂时不会用到
        public string sceneBinId;
        [SerializeField, HideInInspector]
        string user;
        [SerializeField, HideInInspector]
        string password;
        //------产品包名
        public string productName;
        //------品牌包名
        public string brandName;

        [HideInInspector]
        public List<NodeMessage> imageTargetList = new List<NodeMessage>();
    }
}
