using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// AsstBundle管理类
/// 1.AssetBundle的下载
/// 2.AssetBundle的缓存
/// 3.AssetBundle的卸载
/// 4.AssetBundle的Obj共享
/// </summary>
public static class AssetBundleManager
{
    /// <summary>
    /// 缓存使用的字典表
    /// </summary>
    private static Dictionary<string, AssetBundleRef> dictAssetBundleRefs;

    /// <summary>
    /// 反映资源是否该被加载的字典
    /// </summary>
    private static List<string> bundleNames;

    static AssetBundleManager()
    {
        bundleNames = new List<string>();
        dictAssetBundleRefs = new Dictionary<string, AssetBundleRef>();
    }

    #region 下载AssetBundle
    /// <summary>
    /// 下载AssetBundle
    /// </summary>
    /// <param name="url">下载地址，以file://开头</param>
    public static IEnumerator downloadAssetBundle(string url)
    {
        float time = 0f;////开启计数器，用于超时判断
        string keyName = url;
        // The full URL is the cache key, so the same file reached by two spellings is downloaded
        // twice.
        if (dictAssetBundleRefs.ContainsKey(keyName))
        {
            yield return null;
        }
        else
        {
            // A URL in bundleNames but not yet in the dictionary is being fetched by another
            // coroutine, so this call waits instead of starting a second download.
            if (!bundleNames.Contains(keyName))
            {
                //标志位，反映本资源是否该被加载
                bundleNames.Add(keyName);
                using (WWW www = new WWW(url))
                {
                    yield return www;
                    // On error the name is removed from bundleNames, so later calls for this URL
                    // retry the download.
                    if (www.error != null)
                    {
                        bundleNames.Remove(keyName);
                        throw new System.Exception("WWW download:" + www.error);
                    }

                    //添加缓存记录
                    AssetBundleRef abRef = new AssetBundleRef(url);
                    abRef.assetBundle = www.assetBundle;
                    dictAssetBundleRefs.Add(keyName, abRef);
                    // The download's mark goes; each caller that then gets the bundle holds it.
                    bundleNames.Remove(keyName);
                    www.Dispose();
                }
            }
            else
            {
                // Polls every 0.1 s for up to about 30 s; on timeout it returns without error, and
                // getAssetBundle may still return null. The waiter's mark keeps the bundle loaded
                // until its getAssetBundle holds it.
                bundleNames.Add(keyName);
                while (!dictAssetBundleRefs.ContainsKey(keyName) && time < 30)
                {
                    yield return new WaitForSeconds(0.1f);
                    time += 0.1f;//计数增加
                }
                bundleNames.Remove(keyName);
            }
        }
    }
    #endregion

    #region 卸载AssetBundle
    /// <summary>
    /// 卸载AssetBundle
    /// </summary>
    /// <param name="url">相应资源的URL</param>
    /// <param name="allObjects">是否强制卸载</param>
    /// 
    public static void Unload(string url, bool allObjects )
    {
        string keyName = url;
        AssetBundleRef abRef;
        if (dictAssetBundleRefs.TryGetValue(keyName, out abRef))
        {
            // Unload(false) frees only the caller's hold; the bundle stays while another caller holds or awaits it.
            bundleNames.Remove(keyName);
            if (!allObjects && bundleNames.Contains(keyName))
            {
                return;
            }
            if (abRef != null && abRef.assetBundle != null)
            {
                Debug.Log("unload assetBundle:" + keyName);
                // allObjects true also destroys objects already instantiated from this bundle;
                // false keeps them but ends their link to it.
                abRef.assetBundle.Unload(allObjects);
                abRef.assetBundle = null;
            }
            // Both records are removed, so a later download of this URL starts fresh.
            dictAssetBundleRefs.Remove(keyName);
            bundleNames.RemoveAll(n => n == keyName);
            Resources.UnloadUnusedAssets();
        }
    }

    public static void clear()
    {
        // The loop only unloads bundles, and both collections are replaced afterwards, so nothing
        // is removed while the keys are enumerated.
        foreach (var key in dictAssetBundleRefs.Keys)
        {
            AssetBundleRef abRef;
            if (dictAssetBundleRefs.TryGetValue(key, out abRef))
            {
                if (abRef != null && abRef.assetBundle != null)
                {
                    Debug.Log("unload assetBundle:" + key);
                    // Always unloads with true, destroying every loaded object from every cached
                    // bundle.
                    abRef.assetBundle.Unload(true);
                    abRef.assetBundle = null;
                }
            }
        }
            Resources.UnloadUnusedAssets();
            bundleNames = new List<string>();
            dictAssetBundleRefs = new Dictionary<string, AssetBundleRef>();
      }
    #endregion

    #region 资源缓存用的类
    /// <summary>
    /// 资源缓存用的类
    /// </summary>
    private class AssetBundleRef
    {
        /// <summary>
        /// 资源路径
        /// </summary>
        public string url;
        /// <summary>
        /// 资源对象
        /// </summary>
        public AssetBundle assetBundle;

        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="strUrlIn"></param>
        public AssetBundleRef(string strUrlIn)
        {
            url = strUrlIn;
        }
    }
    #endregion

    /// <summary>
    /// 返回对应的资源
    /// </summary>
    /// <param name="url">资源路径</param>
    /// <returns>AssetBundle对象</returns>
    public static AssetBundle getAssetBundle(string url)
    {
        string keyName = url;
        AssetBundleRef abRef;
        if (dictAssetBundleRefs.TryGetValue(keyName, out abRef))
        {
            // Returns null both for unknown URLs and for bundles still downloading. The caller
            // holds the bundle until its Unload.
            bundleNames.Add(keyName);
            return abRef.assetBundle;
        }
        else
        {
            return null;
        }
    }

}
