/*
 * Serializable reference to a named entry in an SArResource, given by namespace and uri, plus
 * animation, audio and bind-path settings exposed read-only. GetObject hands the uri to the
 * resource and needs resource set. BindPath searches the resource's own children for bindPath and
 * yields null when either the resource or that child is missing. IsVaild logs, then accepts any
 * non-empty namespace and uri without checking resource.
 */
using System;
using UnityEngine;

using ElnoTor.Resource;
using ElnoTor.Action;
using ElnoTor.Core;
using ElnoTor.Attribute;

namespace ElnoTor.Action
{
    [Serializable]
    public class SArResourcePamram
    {
        [SerializeField]
        private SArResource resource;

        [SerializeField]
        private string nameSpace;

        [SerializeField]
        private string uri;

        [SerializeField]
        private string animClipName;

        [SerializeField]
        private WrapMode animPlayMode;

        [SerializeField]
        private int playLayer;

        [SerializeField]
        private bool musicPlayMode;

        [SerializeField]
        private AudioSource audio;

        [SerializeField]
        private string bindPath;

        public UnityEngine.Object GetObject()
        {
            return resource.GetObject(uri);
        }

        public SArResource Resouce => resource;

        public string Uri => uri;

        public string NameSpace => nameSpace;

        public string AnimClipName => animClipName;

        public WrapMode AnimPlayMode => animPlayMode;

        public int PlayLayer => playLayer;

        public bool MusicPlayMode => musicPlayMode;

        public GameObject BindPath
        {
            get
            {
                Transform bingTransform = resource==null?null: resource.transform.Find(bindPath);
                return bingTransform == null ? null : bingTransform.gameObject;
            }
        }

        public bool IsVaild()
        {
            SArLog.Log?.Invoke("Pamram args is " + nameSpace+uri);
            return !string.IsNullOrEmpty(nameSpace) && !string.IsNullOrEmpty(uri);
        }

    }

}
