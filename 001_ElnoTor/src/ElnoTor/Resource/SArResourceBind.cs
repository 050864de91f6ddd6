/*
 * Three types work together to look up resources. SArResourceBind is a component that holds one
 * serialized asset together with its namespace, uri and type. SArResourceEntity is a serializable
 * record that points at a bind, or at a placeholder transform when it has none, and starts loads
 * through SArResourceHelper. SArResourceManager maps namespace plus uri to entities. An entity can
 * take on a bind with RepleaseNode, which places the bind at the placeholder's spot, and it loses
 * the bind again in CleanMemory.
 */
using ElnoTor.Attribute;
using ElnoTor.Core;
using ElnoTor.Resource;
using System.Collections.Generic;
using UnityEngine;
namespace ElnoTor.Resource
{
    public class SArResourceBind : SArBaseAbstract
    {
        /// <summary>
        /// Resource Namespace.indentify user namespace.
        /// this provider a limited namespace for user,the namespace is best had private key
        /// make sure it is not repeat any other user
        /// </summary>
        [SerializeField]
        string nameSpace;
        /// <summary>
        /// Resource Uri. inden resource path.resource namespace +   resource uri is  world only key
        /// it is not support repeat any other  
        /// </summary>
        [SerializeField]
        string uri;

        /// <summary>
        /// Can be any Unity object. Resource exposes it only when it is a GameObject, while
        /// NoGameObjectResource exposes it whatever its type.
        /// </summary>
        [SerializeField]
        UnityEngine.Object bindResource;

        [SerializeField]
        ResourceType type;

        public string Uri
        {
            get
            {
                return uri;
            }
        }
        public ResourceType Type
        {
            get
            {
                return type;
            }
        }
        /// <summary>
        /// Null for assets that are not GameObjects, such as clips, textures or text;
        /// NoGameObjectResource returns those.
        /// </summary>
        public GameObject Resource
        {
            get
            {
                return bindResource as GameObject;
            }
        }
        public UnityEngine.Object NoGameObjectResource
        {
            get
            {
                return bindResource;
            }
        }
        
        /// <summary>
        /// Hands the bound asset to the component that uses it: an AudioSource gets the clip, an
        /// Image the texture as its sprite.
        /// </summary>
        public void BindResource<T>(T component)where T : Component
        {
            // The AudioSource and Image checks run independently, and a component that is neither
            // is left untouched. An AudioSource gets a null clip if the bound asset is not an
            // AudioClip.
            AudioSource audio = component as AudioSource;
            if (audio != null)
            {
                audio.clip = bindResource as AudioClip;
            }
            UnityEngine.UI.Image image = component as UnityEngine.UI.Image;
            // The texture is read without a null check, so when the component is an Image the
            // bound asset must be a Texture2D.
            Texture2D texture = bindResource as Texture2D;
            if (image != null)
            {
                // The sprite covers the whole texture with a centred pivot. For example, a 256x128
                // texture gives Rect(0,0,256,128) with pivot (0.5,0.5).
                image.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
            }
        }
        public string NameSpace
        {
            get
            {
                return nameSpace;
            }
        }
        public enum ResourceType
        {
            Model,
            MusicClip,
            Effect,
            Texture,
            Prefab,
            TextAsset,
            None
        }
    }

    /// <summary>
    /// Stored by value inside the list of SArResource. Its own namespace and uri, not those of the
    /// bind, are the keys used for every lookup and registration.
    /// </summary>
    [System.Serializable]
    public class SArResourceEntity
    {
        [SerializeField]
        bool isGc = true;
        /// <summary>
        /// Local transform recorded by InitTransform and written back by ReSetTransform.
        /// </summary>
        Vector3 position;
        Vector3 scale;
        Quaternion rotation;
        [SerializeField]
        SArResourceBind resouce;

        /// <summary>
        /// Placeholder whose parent and local transform a bind takes over in RepleaseNode;
        /// RestoreReplaceNode creates one when none is set.
        /// </summary>
        [SerializeField]
        Transform replaceNode;


        /// <summary>
        /// Entities marked local survive SArResource.Clean.
        /// </summary>
        [SerializeField]
        bool isLocal;

        /// <summary>
        /// when set, this entity is skipped while restoring resources
        /// </summary>
        [SerializeField]
        bool isNoRestoreToNode;

        [SerializeField]
        SArResourceBind.ResourceType type;

        [SerializeField]
        string uri;

        [SerializeField]
        string nameSpace;


        public string Uri
        {
            get
            {
                return uri;
            }
        }
        public string NameSpace
        {
            get { return nameSpace; }
        }

        public SArResourceBind.ResourceType ResourceType
        {
            get

            {
                return type;
            }
        }

        public bool IsLocal
        {
            get { return isLocal; }
        }
        public bool IsNoRestoreToNode
        {
            get
            {
                return isNoRestoreToNode;
            }
        }
        public Transform ReplaceNode
        {
            get
            {
                return replaceNode;
            }
        }

        public SArResourceBind BindResource
        {
            get
            {
                return resouce;
            }
        }

        /// <summary>
        /// get a resource ,we detake is commend method  read less 
        /// </summary>
        /// <returns></returns>
        public SArResourceHelper Get()
        {
            // Every call creates a new helper and starts loading this entity's namespace and uri
            // with its current bind, which may be null; the caller owns the helper.
            SArResourceHelper helper = SArResourceHelper.Create(this);
            helper.StartLoad(nameSpace, uri, resouce);
            return helper;
        }

        /// <summary>
        /// clean current resource ,this method will use memeory clean
        /// </summary>
        public void CleanMemory()
        {
            // Does nothing when there is no bind. Otherwise a GameObject asset is destroyed
            // immediately with asset destruction allowed, then the bind's own object is destroyed.
            // Other asset types are not destroyed directly and are left to the unload call.
            if (resouce != null)
            {
                if (resouce.Resource != null)
                {
                    UnityEngine.Object.DestroyImmediate(BindResource.Resource, true);
                }
                if (resouce != null)
                {
                    GameObject.Destroy(resouce.gameObject);
                }
                // Clearing the reference makes BindResource null, so SArResource getters, IsLoad
                // and CanClean stop counting this entity.
                resouce = null;
                // The asset unload is only started here and is not waited on.
                Resources.UnloadUnusedAssets();
            }
        }

        internal void RestoreReplaceNode(SArResourceBind bind)
        {
            // Acts only when no placeholder exists. It creates an empty object named after the
            // bind under the same parent with the same local transform, so a later RepleaseNode
            // has a slot to fill. The bind passed in must not be null.
            if (replaceNode == null)
            {
                var tmpP = bind.transform.localPosition;
                var tmpS = bind.transform.localScale;
                var tmpR = bind.transform.localRotation;

                GameObject tmpNode = new GameObject(bind.name);
                tmpNode.transform.SetParent(bind.transform.parent);
                tmpNode.transform.localPosition = tmpP;
                tmpNode.transform.localRotation = tmpR;
                tmpNode.transform.localScale = tmpS;

                replaceNode = tmpNode.transform;
            }
        }

        internal void RepleaseNode(SArResourceBind bind)
        {
            // A replace node must already be set. Its local values are read before re-parenting
            // because SetParent keeps the world position and so changes the bind's local values;
            // the copied values are applied afterwards.
            var tmpP = replaceNode.localPosition;
            var tmpS = replaceNode.localScale;
            var tmpR = replaceNode.localRotation;
            
            bind.transform.SetParent(replaceNode.parent);
            bind.transform.localPosition = tmpP;
            bind.transform.localRotation = tmpR;
            bind.transform.localScale = tmpS;
            // The bind now belongs to the entity; the placeholder itself stays in the scene.
            resouce = bind;
        }

        internal void InitTransform()
        {
            // A bind takes precedence over the replace node. When neither exists, the transform
            // fields keep their default values.
            if (resouce != null)
            {
                position = resouce.transform.localPosition;
                scale = resouce.transform.localScale;
                rotation = resouce.transform.localRotation;
            }
            else if (replaceNode != null)
            {
                position = replaceNode.localPosition;
                scale = replaceNode.localScale;
                rotation = replaceNode.localRotation;
            }
            else
            {
                SArLog.LogError("there are not have init position scale and rotation message...");
            }
        }
        public void ReSetTransform()
        {
            // Only a bind is moved back; an entity that has only a replace node is not changed.
            if (resouce != null)
            {
                resouce.transform.localPosition = position;
                resouce.transform.localScale = scale;
                resouce.transform.localRotation = rotation;
            }
        }

        public bool IsGc
        {
            get
            {
                return isGc;
            }
        }
    }

    public class SArResourceManager : SArBaseAbstract
    {
        /// <summary>
        /// Keyed by the int sum of the namespace and uri hash codes, not by the strings themselves.
        /// The addition wraps on overflow in the default unchecked context.
        /// </summary>
        Dictionary<int, SArResourceEntity> resourceDict = new Dictionary<int, SArResourceEntity>();

        internal void SetResource(string nameSpace, string uri,SArResourceEntity sArResource)
        {
            // Indexer assignment replaces an existing entry with the same key instead of throwing.
            // Both strings must be non-null for GetHashCode.
            resourceDict[nameSpace.GetHashCode()+ uri.GetHashCode()] = sArResource;
        }

        /// <summary>
        ///  find a resource from manager ,like a map
        /// </summary>
        /// <param name="nameSpace">resource namespace</param>
        /// <param name="uri">resurce uri</param>
        /// <returns></returns>
        public SArResourceHelper FindResource(string nameSpace, string uri)
        {
            SArResourceEntity bind = null;
            // A hit starts a new load through the entity's Get, and the caller owns the returned
            // helper; a miss logs and returns null.
            if (resourceDict.TryGetValue(nameSpace.GetHashCode() + uri.GetHashCode(), out bind))
            {
                return bind.Get();
            }
            SArLog.LogFormat("can't find resource in resourceManager [{0}]{1} ",nameSpace,uri);
            return null;
        }

        public void CleanResource(string nameSpace, string uri)
        {
            SArResourceEntity bind = null;
            // An unknown key is ignored without logging. A cleaned entry stays in the dictionary,
            // so a later FindResource still finds the entity, but it no longer has a bind.
            if (resourceDict.TryGetValue(nameSpace.GetHashCode() + uri.GetHashCode(), out bind))
            {
                bind.CleanMemory();
            }
        }
    }
}
