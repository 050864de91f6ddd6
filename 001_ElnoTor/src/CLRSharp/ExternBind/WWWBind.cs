/*
 * Wraps a UnityEngine.WWW request so its results, progress and disposal can be reached through a
 * wrapper, forwarding each member to the request in _this with no checks or state of its own. A
 * caller polls isDone or progress until the request finishes. It then checks error before reading
 * text, bytes, texture, audio or assetBundle, and disposes the request at the end. Because the
 * wrapper implements IDisposable, a using block releases the underlying request.
 */
namespace CLRSharp.ExternBind
{
    using global::System;
    using global::System.Collections;
    using global::System.Collections.Generic;
    using global::UnityEngine;

    #region BindClass

    public class WWWBind:BindClass<global::UnityEngine.WWW>, global::System.IDisposable
    {
	
	    public  WWWBind()
	    {
        }


        /// <summary>
        /// Frees the underlying request. Its result properties should not be read afterwards.
        /// </summary>
        public void Dispose ( )
        {
            _this.Dispose ( );
            return;
        }

        public  void InitWWW ( string url , byte[] postData , string[] iHeaders )
        {
            _this.InitWWW ( url , postData , iHeaders );
            return;
        }

        /// <summary>
        /// threeD asks for a 3D clip, and stream lets playback begin before the download has
        /// finished.
        /// </summary>
        public global::UnityEngine.AudioClip GetAudioClip ( bool threeD )
        {
            var ____result = _this.GetAudioClip ( threeD );
            return ____result;
        }

        public global::UnityEngine.AudioClip GetAudioClip ( bool threeD , bool stream )
        {
            var ____result = _this.GetAudioClip ( threeD , stream );
            return ____result;
        }

        public global::UnityEngine.AudioClip GetAudioClip ( bool threeD , bool stream , global::UnityEngine.AudioType audioType )
        {
            var ____result = _this.GetAudioClip ( threeD , stream , audioType );
            return ____result;
        }

        /// <summary>
        /// Keeps the audio compressed in memory instead of decoding it when the clip is created.
        /// </summary>
        public global::UnityEngine.AudioClip GetAudioClipCompressed ( )
        {
            var ____result = _this.GetAudioClipCompressed ( );
            return ____result;
        }

        public global::UnityEngine.AudioClip GetAudioClipCompressed ( bool threeD )
        {
            var ____result = _this.GetAudioClipCompressed ( threeD );
            return ____result;
        }

        public global::UnityEngine.AudioClip GetAudioClipCompressed ( bool threeD , global::UnityEngine.AudioType audioType )
        {
            var ____result = _this.GetAudioClipCompressed ( threeD , audioType );
            return ____result;
        }

        /// <summary>
        /// Overwrites the given texture with the downloaded image, resizing it to fit.
        /// </summary>
        public void LoadImageIntoTexture ( global::UnityEngine.Texture2D tex )
        {
            _this.LoadImageIntoTexture ( tex );
            return;
        }

        /// <summary>
        /// These four are declared without override, so they hide the object members rather than
        /// replacing them, and run only through a WWWBind-typed reference. They report on the
        /// wrapped WWW, so GetType returns UnityEngine.WWW rather than WWWBind.
        /// </summary>
        public   bool Equals ( object obj )
        {
            var ____result = ( _this as object ).Equals ( obj );
            return ____result;
        }

        public   int GetHashCode ( )
        {
            var ____result = ( _this as object ).GetHashCode ( );
            return ____result;
        }

        public   global::System.Type GetType ( )
        {
            var ____result = ( _this as object ).GetType ( );
            return ____result;
        }

        public   string ToString ( )
        {
            var ____result = ( _this as object ).ToString ( );
            return ____result;
        }

        public string text
        {
            get {
                return _this.text;
            }
        }

        public byte[] bytes
        {
            get {
                return _this.bytes;
            }
        }

        public int size
        {
            get {
                return _this.size;
            }
        }

        /// <summary>
        /// Null or empty when the request succeeded. Check it before reading any of the data
        /// properties.
        /// </summary>
        public string error
        {
            get {
                return _this.error;
            }
        }

        /// <summary>
        /// Each read of texture creates a new Texture2D, so read it once and keep the reference.
        /// </summary>
        public global::UnityEngine.Texture2D texture
        {
            get {
                return _this.texture;
            }
        }

        public global::UnityEngine.Texture2D textureNonReadable
        {
            get {
                return _this.textureNonReadable;
            }
        }

        public global::UnityEngine.AudioClip audioClip
        {
            get {
                return _this.audioClip;
            }
        }

        /// <summary>
        /// isDone turns true when the request ends, whether it succeeded or failed. progress runs
        /// from 0 to 1 on the way there.
        /// </summary>
        public bool isDone
        {
            get {
                return _this.isDone;
            }
        }

        public float progress
        {
            get {
                return _this.progress;
            }
        }

        public float uploadProgress
        {
            get {
                return _this.uploadProgress;
            }
        }

        public int bytesDownloaded
        {
            get {
                return _this.bytesDownloaded;
            }
        }

        public string url
        {
            get {
                return _this.url;
            }
        }

        public global::UnityEngine.AssetBundle assetBundle
        {
            get {
                return _this.assetBundle;
            }
        }

        public global::UnityEngine.ThreadPriority threadPriority
        {
            get {
                return _this.threadPriority;
            }

            set { 
                _this.threadPriority = value;
            }
        }

    }
    #endregion
}
