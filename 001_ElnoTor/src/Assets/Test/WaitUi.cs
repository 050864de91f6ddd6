/*
 * Loads and shows a shared wait overlay held in static fields. The overlay is first looked up by
 * name in BinNodeManager's cache. If it is missing, the package for UiId is fetched on the Task
 * singleton and the cache is searched again. loadUiCoroutine is non-null only while a load is
 * running, which stops Init and OpenUi from starting a second load.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using CybeVan.BinNew;
using CybeVan.Core.Tool;

namespace Assets.Test
{
    public class WaitUi
    {
        public static ulong UiId = 2306404035021766702ul;
        static GameObject waitUi;
        static Coroutine loadUiCoroutine;

        public static void ClearUi()
        {
            waitUi = null;
        }
        public static void Init()
        {
            if (loadUiCoroutine == null && waitUi == null)
            {
                loadUiCoroutine = SingletionUnity3d<Task>.Instance.StartCoroutine(loadLoadUi());
                // If the object was already cached, the coroutine finishes inside StartCoroutine
                // and clears the field first; the assignment above would then leave a finished
                // coroutine stored, so the field is reset here.
                if (waitUi != null)
                {
                    loadUiCoroutine = null;
                }
            }
        }
        static IEnumerator loadLoadUi()
        {
            if (waitUi == null)
            {
                waitUi = Singletion<BinNodeManager>.Instance.FindFromCaches(UiId, "WaitUi");
                if (waitUi == null)
                {
                    yield return SingletionUnity3d<Task>.Instance.StartCoroutine(Singletion<BinNodeManager>.Instance.GetBinPackageNormal(UiId, null, null));
                }
                waitUi = Singletion<BinNodeManager>.Instance.FindFromCaches(UiId, "WaitUi");
            }
            loadUiCoroutine = null;
        }
        public static void OpenUi()
        {
            if(waitUi != null)
            {
                waitUi.gameObject.SetActive(true);
            }
            else
            {
                // When the overlay is not loaded yet, this call only starts loading; the overlay
                // is shown by a later OpenUi.
                if(loadUiCoroutine == null)
                {
                    loadUiCoroutine = SingletionUnity3d<Task>.Instance.StartCoroutine(loadLoadUi());
                    if (waitUi != null)
                    {
                        loadUiCoroutine = null;
                    }
                }
            }
        }

        public static void CloseUi()
        {
            if(waitUi != null)
            {
                waitUi.gameObject.SetActive(false);
            }
        }
    }
}
