// Stand-in for the Unity engine's built-in components: Animation, AudioSource, renderers, colliders, Rigidbody, Camera, ParticleSystem; and attributes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)] public sealed partial class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed partial class HideInInspector : Attribute { }
    public abstract partial class PropertyAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class RangeAttribute : PropertyAttribute { public float min, max; public RangeAttribute(float min, float max) { this.min = min; this.max = max; } }
    [AttributeUsage(AttributeTargets.Class)] public sealed partial class AddComponentMenu : Attribute { public AddComponentMenu(string m) { } }
    public sealed partial class ExecuteInEditMode : Attribute { }

    public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8, Clamp = 1 }
    public enum PlayMode { StopSameLayer = 0 }
    public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }
    public enum AnimationCullingType { AlwaysAnimate }

    public sealed partial class AnimationState
    {
        internal bool playing; internal Animation owner;
        public AnimationClip clip { get; internal set; }
        public string name { get; set; }
        public float time { get; set; }
        public float speed { get; set; } = 1;
        public int layer { get; set; }
        public WrapMode wrapMode { get; set; }
        public float length { get { return clip == null ? 0 : clip.length; } }
        public float normalizedTime { get { return length > 0 ? time / length : 0; } set { time = value * length; } }
        internal WrapMode Mode { get { return wrapMode != WrapMode.Default ? wrapMode : owner.wrapMode != WrapMode.Default ? owner.wrapMode : clip != null ? clip.wrapMode : WrapMode.Once; } }
    }

    /// <summary>The legacy Animation: a state plays for its clip's length (or loops), advanced by the frames.</summary>
    public sealed partial class Animation : Behaviour, IEnumerable
    {
        [SerializeField] AnimationClip m_Animation;
        [SerializeField] AnimationClip[] m_Animations = new AnimationClip[0];
        readonly List<AnimationState> states = new List<AnimationState>();
        public bool playAutomatically { get; set; } = true;
        public WrapMode wrapMode { get; set; }
        public bool animatePhysics { get; set; }
        public AnimationCullingType cullingType { get; set; }
        public AnimationClip clip { get { return m_Animation; } set { m_Animation = value; } }
        public AnimationClip[] clips { get { return m_Animations; } set { m_Animations = value ?? new AnimationClip[0]; } }
        List<AnimationState> States()
        {
            if (m_Animation != null && !m_Animations.Contains(m_Animation)) m_Animations = m_Animations.Concat(new[] { m_Animation }).ToArray();
            foreach (AnimationClip c in m_Animations) if (c != null && !states.Any(s => s.name == c.name)) states.Add(new AnimationState { clip = c, name = c.name, owner = this });
            return states;
        }
        public AnimationState this[string name] { get { return States().FirstOrDefault(s => s.name == name); } }
        public IEnumerator GetEnumerator() { return States().ToList().GetEnumerator(); }
        public int GetClipCount() { return States().Count; }
        public AnimationClip GetClip(string name) { AnimationState s = this[name]; return s == null ? null : s.clip; }
        public void AddClip(AnimationClip c, string name) { RemoveClip(name); States(); states.Add(new AnimationState { clip = c, name = name, owner = this }); }
        /// <summary>
        /// The first and last frame numbers are ignored, so the whole clip is added. Unity instead
        /// makes a new clip from that frame range.
        /// </summary>
        public void AddClip(AnimationClip c, string name, int first, int last) { AddClip(c, name); }
        public void AddClip(AnimationClip c, string name, int first, int last, bool addLoopFrame) { AddClip(c, name); }
        public void RemoveClip(string name) { states.RemoveAll(s => s.name == name); m_Animations = m_Animations.Where(c => c == null || c.name != name).ToArray(); }
        public void RemoveClip(AnimationClip c) { RemoveClip(c.name); }
        public bool isPlaying { get { return States().Any(s => s.playing); } }
        public bool IsPlaying(string name) { AnimationState s = this[name]; return s != null && s.playing; }
        public bool Play() { return m_Animation != null && Play(m_Animation.name); }
        public bool Play(PlayMode mode) { return Play(); }
        public bool Play(string name) { return Play(name, PlayMode.StopSameLayer); }
        public bool Play(string name, PlayMode mode)
        {
            AnimationState s = this[name];
            if (s == null) { Debug.Log("The animation state " + name + " could not be played because it couldn't be found!"); return false; }
            // Stops every other state whatever its layer, while Unity's StopSameLayer stops only
            // states on the same layer as this one.
            foreach (AnimationState o in states) if (o != s) o.playing = false;
            s.playing = true; s.time = s.speed < 0 && s.time == 0 ? s.length : s.time >= s.length && s.speed > 0 ? 0 : s.time;
            return true;
        }
        /// <summary>
        /// The fade time is ignored and the state switches at once, while Unity fades between
        /// states over the given time.
        /// </summary>
        public void CrossFade(string name) { Play(name); }
        public void CrossFade(string name, float fade) { Play(name); }
        public void CrossFade(string name, float fade, PlayMode mode) { Play(name); }
        /// <summary>
        /// Plays the state and stops all others, while Unity's Blend adds it alongside the states
        /// already playing.
        /// </summary>
        public void Blend(string name) { Play(name); }
        public void Blend(string name, float w) { Play(name); }
        public AnimationState PlayQueued(string name) { return PlayQueued(name, QueueMode.CompleteOthers); }
        public AnimationState PlayQueued(string name, QueueMode q) { if (q == QueueMode.PlayNow || !isPlaying) Play(name); else queued.Enqueue(name); return this[name]; }
        public AnimationState CrossFadeQueued(string name) { return PlayQueued(name); }
        public AnimationState CrossFadeQueued(string name, float f, QueueMode q) { return PlayQueued(name, q); }
        readonly Queue<string> queued = new Queue<string>();
        public void Stop() { foreach (AnimationState s in States()) { s.playing = false; s.time = 0; } queued.Clear(); }
        public void Stop(string name) { AnimationState s = this[name]; if (s != null) { s.playing = false; s.time = 0; } }
        public void Rewind() { foreach (AnimationState s in States()) s.time = 0; }
        public void Rewind(string name) { AnimationState s = this[name]; if (s != null) s.time = 0; }
        /// <summary>
        /// Does nothing in this stub, while Unity applies the current animation state to the object
        /// at once.
        /// </summary>
        public void Sample() { }
        /// <summary>The clip playing now, for the player's dump.</summary>
        public string PlayingClip { get { AnimationState s = States().FirstOrDefault(x => x.playing); return s == null ? null : s.name; } }
        internal override void OnEnabled() { if (playAutomatically && m_Animation != null && !isPlaying) Play(); }
        internal override void OnFrame()
        {
            foreach (AnimationState s in States())
            {
                if (!s.playing) continue;
                s.time += Time.deltaTime * s.speed;
                WrapMode m = s.Mode;
                if (m == WrapMode.Loop || m == WrapMode.PingPong || m == WrapMode.ClampForever) continue;
                if ((s.speed >= 0 && s.time >= s.length) || (s.speed < 0 && s.time <= 0)) { s.playing = false; s.time = 0; if (queued.Count > 0) Play(queued.Dequeue()); }
            }
        }
    }

    public enum AudioRolloffMode { Logarithmic }
    public enum AudioVelocityUpdateMode { Auto }
    public enum FFTWindow { Rectangular }

    /// <summary>Plays its clip for the clip's length (or loops), advanced by the frames.</summary>
    public sealed partial class AudioSource : Behaviour
    {
        bool playing, paused; float playTime;
        public AudioClip clip { get; set; }
        public bool playOnAwake { get; set; } = true;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public float volume { get; set; } = 1;
        public float pitch { get; set; } = 1;
        public float panStereo { get; set; }
        public float spatialBlend { get; set; }
        public float minDistance { get; set; } = 1;
        public float maxDistance { get; set; } = 500;
        public int priority { get; set; } = 128;
        public float dopplerLevel { get; set; } = 1;
        public AudioRolloffMode rolloffMode { get; set; }
        public AudioVelocityUpdateMode velocityUpdateMode { get; set; }
        public Audio.AudioMixerGroup outputAudioMixerGroup { get; set; }
        public bool ignoreListenerPause { get; set; }
        public bool bypassEffects { get; set; }
        public float time { get { return playTime; } set { playTime = value; } }
        public int timeSamples { get { return clip == null ? 0 : (int)(playTime * clip.frequency); } set { if (clip != null) playTime = (float)value / clip.frequency; } }
        public bool isPlaying { get { return playing && !paused; } }
        public void Play() { if (clip == null) return; playing = true; paused = false; playTime = 0; }
        /// <summary>
        /// The delay is ignored and playback starts at once, while Unity waits for the given delay
        /// first.
        /// </summary>
        public void Play(ulong delay) { Play(); }
        public void PlayDelayed(float d) { Play(); }
        public void PlayOneShot(AudioClip c) { if (!playing) { clip = clip ?? c; } oneShots.Add(new KeyValuePair<AudioClip, float>(c, 0)); }
        /// <summary>
        /// volumeScale is ignored, since no sound is made here.
        /// </summary>
        public void PlayOneShot(AudioClip c, float volumeScale) { PlayOneShot(c); }
        readonly List<KeyValuePair<AudioClip, float>> oneShots = new List<KeyValuePair<AudioClip, float>>();
        public void Stop() { playing = false; paused = false; playTime = 0; oneShots.Clear(); }
        public void Pause() { paused = true; }
        public void UnPause() { paused = false; }
        /// <summary>
        /// Always gives zeros in this stub, while Unity fills the array with the spectrum of the
        /// sound playing.
        /// </summary>
        public void GetSpectrumData(float[] samples, int channel, FFTWindow window) { Array.Clear(samples, 0, samples.Length); }
        /// <summary>
        /// Always gives zeros in this stub, while Unity fills the array with the output samples.
        /// </summary>
        public void GetOutputData(float[] samples, int channel) { Array.Clear(samples, 0, samples.Length); }
        /// <summary>The clip playing now, for the player's dump.</summary>
        public string PlayingClip { get { return isPlaying ? clip.name : oneShots.Count > 0 ? oneShots[0].Key.name : null; } }
        internal override void OnAwake() { }
        internal override void OnEnabled() { if (playOnAwake && clip != null && !playing) Play(); }
        internal override void OnDisabled() { Stop(); }
        internal override void OnFrame()
        {
            for (int i = oneShots.Count - 1; i >= 0; i--) { float t = oneShots[i].Value + Time.deltaTime; if (t >= oneShots[i].Key.length) oneShots.RemoveAt(i); else oneShots[i] = new KeyValuePair<AudioClip, float>(oneShots[i].Key, t); }
            if (!playing || paused || clip == null) return;
            playTime += Time.deltaTime * Math.Abs(pitch);
            if (playTime >= clip.length) { if (loop && clip.length > 0) playTime %= clip.length; else { playing = false; playTime = 0; } }
        }
    }

    public partial class Renderer : Component
    {
        bool en = true; Material[] mats = new Material[0];
        [NonSerialized] Material own;
        public bool enabled { get { return en; } set { en = value; } }
        /// <summary>The renderer's own instance of its material: made from the shared one at the first read, which it then replaces.</summary>
        public Material material { get { if (mats.Length > 0 && mats[0] != null && mats[0] != own) mats[0] = own = new Material(mats[0]); return sharedMaterial; } set { sharedMaterial = value; } }
        public Material sharedMaterial { get { return mats.Length > 0 ? mats[0] : null; } set { mats = value == null ? new Material[0] : new[] { value }; } }
        public Material[] materials { get { return mats; } set { mats = value ?? new Material[0]; } }
        /// <summary>
        /// The box is centred on the transform's position and sized by its absolute lossy scale.
        /// Unity uses the extents of the rendered mesh instead, so a unit-scale object always has a
        /// 1×1×1 box here.
        /// </summary>
        public Bounds bounds { get { return new Bounds(transform.position, lossyAbs()); } }
        Vector3 lossyAbs() { Vector3 s = transform.lossyScale; return new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)); }
    }
    public partial class MeshRenderer : Renderer { }
    public partial class SkinnedMeshRenderer : Renderer { }

    /// <summary>Legacy particle emitter: emits while emit is set (no particles are drawn here).</summary>
    public partial class ParticleEmitter : Component { public bool emit { get; set; } = true; }
    public sealed partial class EllipsoidParticleEmitter : ParticleEmitter { }

    /// <summary>Plays for its duration (or loops); no particles are drawn.</summary>
    public sealed partial class ParticleSystem : Component
    {
        bool playing; float t;
        public float duration { get; set; } = 5;
        public bool loop { get; set; } = true;
        public bool playOnAwake { get; set; } = true;
        public float startDelay { get; set; }
        public float startLifetime { get; set; } = 5;
        public float playbackSpeed { get; set; } = 1;
        public bool isPlaying { get { return playing; } }
        public bool isStopped { get { return !playing; } }
        public bool isPaused { get; private set; }
        IEnumerable<ParticleSystem> Tree(bool withChildren) { return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this }; }
        public void Play() { Play(true); }
        public void Play(bool withChildren) { foreach (ParticleSystem p in Tree(withChildren)) { p.playing = true; p.isPaused = false; p.t = 0; } }
        public void Stop() { Stop(true); }
        public void Stop(bool withChildren) { foreach (ParticleSystem p in Tree(withChildren)) p.playing = false; }
        internal override void OnEnabled() { if (playOnAwake) Play(false); }
        internal override void OnFrame()
        {
            if (!playing || isPaused) return;
            t += Time.deltaTime * playbackSpeed;
            // A non-looping system counts as finished once its delay, duration and the lifetime of
            // the last particle have passed. For example, defaults of 0 + 5 + 5 make it stop after
            // 10 s.
            if (!loop && t >= duration + startDelay + startLifetime) playing = false;
        }
    }
}

namespace UnityEngine.Rendering
{
    // Nothing calls it; it keeps the namespace that ARMonoBehaviour names in a using.
    public enum ShadowCastingMode { Off, On, TwoSided, ShadowsOnly }
}

namespace UnityEngine.Audio
{
    public partial class AudioMixerGroup : Object { }
}
