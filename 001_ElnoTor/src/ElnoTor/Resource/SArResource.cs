/*
 * Holds a serialized list of resource entities for one node and answers lookups on them by uri.
 * Awake records the node's local transform and each entity's, then turns the node's GameObject
 * off. Callers load entities through helper coroutines with Resotre or GetByName, and read the
 * bound assets through the typed getters. UpResource registers every entity with a manager, Clean
 * frees the entities that are not local, and ResetTransform puts the recorded transforms back.
 */
using System.Collections.Generic;
using System.Linq;
using ElnoTor.SArDraw.Extend;
using System.Collections;
using ElnoTor.Core;
using UnityEngine;

using ElnoTor.Resource;
namespace ElnoTor.Resource
{
	/// <summary>
	/// resource node 
	/// </summary>
    public class SArResource : SArBaseAbstract
    {
        /// <summary>
        /// draw resource entity for <seealso cref="SArDraw.SArReourceEntityDrawer"/>
        /// </summary>
        [SerializeField, SArReourceEntityDraw(true, true)]
        List<SArResourceEntity> resources = new List<SArResourceEntity>();
        /// <summary>
        /// Local transform snapshot taken in Awake; ResetTransform writes these values back to the
        /// node.
        /// </summary>
        Vector3 position;
        Vector3 scale;
        Quaternion rotation;

        SArResourceManager manager;

        protected override void Awake()
        {
            base.Awake();
            // The snapshot is taken before the node is deactivated, so ResetTransform can return
            // the node to its starting local values.
            position = transform.localPosition;
            scale = transform.localScale;
            rotation = transform.localRotation;

            // Each entity records its own starting transform, taken from its bind or else from its
            // replace node; an entity with neither only logs an error.
            foreach (var item in Resources)
            {
                item.InitTransform();
            }

            gameObject.SetActive(false);
        }
        protected override void Start()
        {
            base.Start();
        }

        /// <summary>
        /// coroutine for resotre all resource to sarResource...
        /// </summary>
        /// <returns></returns>
        public IEnumerator Resotre()
        {
            // Entities load one at a time in list order, and each load waits for the previous
            // helper's coroutine to finish; entities flagged IsNoRestoreToNode are skipped.
            foreach (var enitiy in resources)
            {
                if (enitiy.IsNoRestoreToNode)
                {
                    continue;
                }
                // The using block disposes each helper once its coroutine has finished, so only
                // one helper is alive at a time.
                using (var get = enitiy.Get())
                {
                    yield return get.Coroutine;
                }
            }
        }

        /// <summary>
        /// get a resource status
        /// </summary>
        /// <param name="uri">resource uri path</param>
        /// <returns>is have laod resource</returns>
        public bool IsLoad(string uri)
        {
            // The first entity whose Uri matches exactly decides the answer, and later duplicates
            // are ignored. An unknown uri gives false, and so does a known entity that has no
            // bind.
            for (var i = 0; i < resources.Count; i++)
            {
                if (resources[i].Uri == uri)
                    return resources[i].BindResource != null;
            }
            return false;
        }

        /// <summary>
        /// Returns null when the uri is unknown, when the entity has no bind, or when the bound
        /// asset is not an AudioClip, because of the as cast.
        /// </summary>
        public AudioClip GetClip(string uri)
        {
            SArResourceEntity entity = findEntity(uri);
            if (entity != null && entity.BindResource != null)
            {
                return entity.BindResource.NoGameObjectResource as AudioClip;
            }
            return null;
        }

        /// <summary>
        /// The bind's Resource is null when the bound asset is not a GameObject, so clips or
        /// textures come back as null here.
        /// </summary>
        public GameObject GetGameObject(string uri)
        {
            var entity = findEntity(uri);
            if (entity != null && entity.BindResource != null)
            {
                return entity.BindResource.Resource;
            }
            return null;
        }

        public UnityEngine.Object GetObject(string uri)
        {
            var entity = findEntity(uri);
            if (entity != null && entity.BindResource != null)
            {
                return entity.BindResource.NoGameObjectResource;
            }
            return null;
        }
        public TextAsset GetTextAsset(string uri)
        {
            SArResourceEntity entity = findEntity(uri);
            if (entity != null && entity.BindResource != null)
            {
                return entity.BindResource.NoGameObjectResource as TextAsset;
            }
            return null;
        }

        /// <summary>
        /// Linear search on uri alone, ignoring namespace; the first match wins and no match gives
        /// null. All the typed getters depend on it.
        /// </summary>
        private SArResourceEntity findEntity(string uri)
        {
            for (var i = 0; i < resources.Count; i++)
            {
                if (resources[i].Uri == uri)
                    return resources[i];
            }
            return null;
        }

        /// <summary>
        /// any one resource is loaded can clean the resource in memory
        /// </summary>
        /// <returns></returns>
        public bool CanClean()
        {
            // True when at least one entity has a bind; an empty list gives false.
            return resources.Any(o => o.BindResource != null);
        }

        public void Clean()
        {
            // Local entities keep their asset. All others go through CleanMemory, which destroys
            // the bind and leaves the entity without one.
            foreach (var item in resources)
            {
                if (!item.IsLocal)
                    item.CleanMemory();
            }
        }

        /// <summary>
        /// up resource to manager then we can load resource ty manager drectly type 
        /// </summary>
        /// <param name="manager"></param>
        internal void UpResource(SArResourceManager manager)
        {
            // Each entity is stored under its own namespace and uri. An entry with the same key
            // replaces any earlier one in the manager.
            foreach (var item in resources)
            {
                manager.SetResource(item.NameSpace, item.Uri,item);
            }
        }

        /// <summary>
        /// get all resource in array
        /// </summary>
        public IEnumerable<SArResourceEntity> Resources
        {
            get
            {
                return resources;
            }
        }
        /// <summary>
        /// get a resource from resource 
        /// </summary>
        /// <param name="name">resource name</param>
        /// <returns></returns>
        public virtual SArResourceHelper GetByName(string nameSpace,string name)
        {
            // Both namespace and uri must match. Each call starts a new load helper that the
            // caller must dispose, and the method returns null when nothing matches.
            for (var i = 0; i < resources.Count; i++)
            {
                if (resources[i].NameSpace == nameSpace&&resources[i].Uri == name)
                    return resources[i].Get();
            }
            return null;
        }

        public virtual void ResetTransform()
        {
            // The node is restored first, then each entity; entities without a bind are left as
            // they are.
            transform.localPosition = position;
            transform.localScale = scale;
            transform.localRotation = rotation;

            foreach (var item in Resources)
            {
                item.ReSetTransform();
            }
        }
    }
}
