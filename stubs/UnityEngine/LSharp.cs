// Stand-in for the Unity engine: the members that the project's L# wrappers (CLRSharp/ExternBind: AnimationBind,
// AudioSourceBind, TransformBind, WWWBind) forward to and the rest of the stand-in lacked.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace UnityEngine
{
    public enum AudioType { UNKNOWN = 0 }

    public partial class WWW
    {
        /// <summary>
        /// These overloads ignore their arguments and all give the same audioClip; Unity builds the
        /// clip with the asked 3D, streaming and audio type settings.
        /// </summary>
        public AudioClip GetAudioClip(bool threeD, bool stream, AudioType audioType) { return audioClip; }
        public AudioClip GetAudioClipCompressed() { return audioClip; }
        public AudioClip GetAudioClipCompressed(bool threeD) { return audioClip; }
        public AudioClip GetAudioClipCompressed(bool threeD, AudioType audioType) { return audioClip; }

        /// <summary>Starts the request again, as the constructors do; the headers are name, value pairs.</summary>
        public void InitWWW(string url, byte[] postData, string[] iHeaders)
        {
            Dictionary<string, string> headers = null;
            if (iHeaders != null)
            {
                headers = new Dictionary<string, string>();
                for (int i = 0; i + 1 < iHeaders.Length; i += 2) headers[iHeaders[i]] = iHeaders[i + 1];
            }
            this.url = url;
            err = null;
            bundle = null;
            Unsafe.AsRef(in task) = Task.Run(() => Fetch(url, postData, headers));
        }
    }

    public partial class Component
    {
        public void GetComponents(Type type, List<Component> results) { results.Clear(); results.AddRange(GetComponents(type)); }
        public void GetComponentsInChildren<T>(List<T> results) { GetComponentsInChildren(false, results); }
        public Component[] GetComponentsInParent(Type type, bool includeInactive) { return go.GetComponentsInParent(type, includeInactive); }
        public void GetComponentsInParent<T>(bool includeInactive, List<T> results) { results.Clear(); results.AddRange(GetComponentsInParent<T>(includeInactive)); }
    }

    public partial class Transform
    {
        public void Translate(float x, float y, float z, Transform relativeTo) { Translate(new Vector3(x, y, z), relativeTo); }
        public Vector3 TransformDirection(float x, float y, float z) { return TransformDirection(new Vector3(x, y, z)); }
        public Vector3 InverseTransformDirection(float x, float y, float z) { return InverseTransformDirection(new Vector3(x, y, z)); }
        public Vector3 TransformVector(float x, float y, float z) { return TransformVector(new Vector3(x, y, z)); }
        public Vector3 InverseTransformVector(float x, float y, float z) { return InverseTransformVector(new Vector3(x, y, z)); }
        public Vector3 InverseTransformPoint(float x, float y, float z) { return InverseTransformPoint(new Vector3(x, y, z)); }
    }

    public sealed partial class AudioSource
    {
        public bool ignoreListenerVolume { get; set; }
        public float reverbZoneMix { get; set; } = 1;
        public bool bypassListenerEffects { get; set; }
        public bool bypassReverbZones { get; set; }
        public float spread { get; set; }
        /// <summary>No audio clock here: a scheduled start plays now.</summary>
        public void PlayScheduled(double time) { Play(); }
        /// <summary>
        /// Ignored here; Unity moves the scheduled start or end on the audio clock.
        /// </summary>
        public void SetScheduledStartTime(double time) { }
        public void SetScheduledEndTime(double time) { }
    }

    public sealed partial class Animation
    {
        public Bounds localBounds { get; set; }
        /// <summary>
        /// fadeLength is dropped here, as is the PlayMode in the overloads below; Unity blends over
        /// fadeLength seconds and stops other animations by that mode.
        /// </summary>
        public void Blend(string name, float targetWeight, float fadeLength) { Blend(name, targetWeight); }
        public AnimationState CrossFadeQueued(string name, float fadeLength) { return CrossFadeQueued(name, fadeLength, QueueMode.CompleteOthers); }
        public AnimationState CrossFadeQueued(string name, float fadeLength, QueueMode queue, PlayMode mode) { return CrossFadeQueued(name, fadeLength, queue); }
        public AnimationState PlayQueued(string name, QueueMode queue, PlayMode mode) { return PlayQueued(name, queue); }
        /// <summary>Layers are not weighted here: nothing to sync.</summary>
        public void SyncLayer(int layer) { }
    }
}
