// Stand-in for the Unity engine's built-in components: Animation, AudioSource, renderers, colliders, Rigidbody, Camera, ParticleSystem, Light; and attributes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)] public sealed partial class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed partial class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)] public sealed partial class FormerlySerializedAsAttribute : Attribute { public FormerlySerializedAsAttribute(string n) { } }
    public abstract partial class PropertyAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class RangeAttribute : PropertyAttribute { public float min, max; public RangeAttribute(float min, float max) { this.min = min; this.max = max; } }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class HeaderAttribute : PropertyAttribute { public HeaderAttribute(string h) { } }
    [AttributeUsage(AttributeTargets.Field)] public class TooltipAttribute : PropertyAttribute { public TooltipAttribute(string t) { } }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class SpaceAttribute : PropertyAttribute { public SpaceAttribute() { } public SpaceAttribute(float h) { } }
    [AttributeUsage(AttributeTargets.Field)] public class MultilineAttribute : PropertyAttribute { public MultilineAttribute() { } public MultilineAttribute(int l) { } }
    [AttributeUsage(AttributeTargets.Field)] public class TextAreaAttribute : PropertyAttribute { public TextAreaAttribute() { } public TextAreaAttribute(int a, int b) { } }
    [AttributeUsage(AttributeTargets.Class)] public sealed partial class AddComponentMenu : Attribute { public AddComponentMenu(string m) { } public AddComponentMenu(string m, int order) { } }
    public sealed partial class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed partial class DisallowMultipleComponentAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Method)] public sealed partial class ContextMenu : Attribute { public ContextMenu(string n) { } }
    [AttributeUsage(AttributeTargets.Method)] public sealed partial class RuntimeInitializeOnLoadMethodAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed partial class CreateAssetMenuAttribute : Attribute { public string fileName, menuName; public int order; }

    public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8, Clamp = 1 }
    public enum PlayMode { StopSameLayer = 0, StopAll = 4 }
    public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }
    public enum AnimationBlendMode { Blend, Additive }
    public enum AnimationCullingType { AlwaysAnimate, BasedOnRenderers, BasedOnClipBounds, BasedOnUserBounds }

    public sealed partial class AnimationState
    {
        internal bool playing; internal Animation owner;
        public AnimationClip clip { get; internal set; }
        public string name { get; set; }
        public float time { get; set; }
        public float speed { get; set; } = 1;
        public float weight { get; set; } = 1;
        public bool enabled { get { return playing; } set { playing = value; } }
        public int layer { get; set; }
        public WrapMode wrapMode { get; set; }
        public AnimationBlendMode blendMode { get; set; }
        public float length { get { return clip == null ? 0 : clip.length; } }
        public float normalizedTime { get { return length > 0 ? time / length : 0; } set { time = value * length; } }
        public float normalizedSpeed { get { return length > 0 ? speed / length : 0; } set { speed = value * length; } }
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
            foreach (AnimationState o in states) if (o != s) o.playing = false;
            s.playing = true; s.time = s.speed < 0 && s.time == 0 ? s.length : s.time >= s.length && s.speed > 0 ? 0 : s.time;
            return true;
        }
        public void CrossFade(string name) { Play(name); }
        public void CrossFade(string name, float fade) { Play(name); }
        public void CrossFade(string name, float fade, PlayMode mode) { Play(name); }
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

    public partial class Animator : Behaviour
    {
        public float speed { get; set; } = 1;
        readonly Dictionary<string, object> p = new Dictionary<string, object>();
        public void SetTrigger(string n) { p[n] = true; }
        public void ResetTrigger(string n) { p.Remove(n); }
        public void SetBool(string n, bool v) { p[n] = v; }
        public bool GetBool(string n) { object v; return p.TryGetValue(n, out v) && (bool)v; }
        public void SetFloat(string n, float v) { p[n] = v; }
        public float GetFloat(string n) { object v; return p.TryGetValue(n, out v) ? (float)v : 0; }
        public void SetInteger(string n, int v) { p[n] = v; }
        public int GetInteger(string n) { object v; return p.TryGetValue(n, out v) ? (int)v : 0; }
        public void Play(string state) { p["__state"] = state; }
        public void Play(string state, int layer) { Play(state); }
        public void Play(string state, int layer, float t) { Play(state); }
    }

    public enum AudioRolloffMode { Logarithmic, Linear, Custom }
    public enum AudioVelocityUpdateMode { Auto, Fixed, Dynamic }
    public enum FFTWindow { Rectangular, Triangle, Hamming, Hanning, Blackman, BlackmanHarris }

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
        public void Play(ulong delay) { Play(); }
        public void PlayDelayed(float d) { Play(); }
        public void PlayOneShot(AudioClip c) { if (!playing) { clip = clip ?? c; } oneShots.Add(new KeyValuePair<AudioClip, float>(c, 0)); }
        public void PlayOneShot(AudioClip c, float volumeScale) { PlayOneShot(c); }
        readonly List<KeyValuePair<AudioClip, float>> oneShots = new List<KeyValuePair<AudioClip, float>>();
        public void Stop() { playing = false; paused = false; playTime = 0; oneShots.Clear(); }
        public void Pause() { paused = true; }
        public void UnPause() { paused = false; }
        public void GetSpectrumData(float[] samples, int channel, FFTWindow window) { Array.Clear(samples, 0, samples.Length); }
        public void GetOutputData(float[] samples, int channel) { Array.Clear(samples, 0, samples.Length); }
        public static void PlayClipAtPoint(AudioClip c, Vector3 p) { }
        public static void PlayClipAtPoint(AudioClip c, Vector3 p, float v) { }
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
    public sealed partial class AudioListener : Behaviour { public static float volume { get; set; } = 1; public static bool pause { get; set; } }

    public partial class Mesh : Object
    {
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public int[] triangles { get; set; } = new int[0];
        public Vector2[] uv { get; set; } = new Vector2[0];
        public Vector3[] normals { get; set; } = new Vector3[0];
        public Color[] colors { get; set; } = new Color[0];
        public Bounds bounds { get { if (vertices.Length == 0) return new Bounds(Vector3.zero, Vector3.one); Bounds b = new Bounds(vertices[0], Vector3.zero); foreach (Vector3 v in vertices) b.Encapsulate(v); return b; } set { } }
        public int vertexCount { get { return vertices.Length; } }
        public void Clear() { vertices = new Vector3[0]; triangles = new int[0]; uv = new Vector2[0]; }
        public void RecalculateNormals() { } public void RecalculateBounds() { }
    }
    public sealed partial class MeshFilter : Component { public Mesh mesh { get; set; } public Mesh sharedMesh { get { return mesh; } set { mesh = value; } } }

    public partial class Renderer : Component
    {
        bool en = true; Material[] mats = new Material[0];
        [NonSerialized] Material own;
        public bool enabled { get { return en; } set { en = value; } }
        public bool isVisible { get { return en && gameObject.activeInHierarchy; } }
        /// <summary>The renderer's own instance of its material: made from the shared one at the first read, which it then replaces.</summary>
        public Material material { get { if (mats.Length > 0 && mats[0] != null && mats[0] != own) mats[0] = own = new Material(mats[0]); return sharedMaterial; } set { sharedMaterial = value; } }
        public Material sharedMaterial { get { return mats.Length > 0 ? mats[0] : null; } set { mats = value == null ? new Material[0] : new[] { value }; } }
        public Material[] materials { get { return mats; } set { mats = value ?? new Material[0]; } }
        public Material[] sharedMaterials { get { return mats; } set { materials = value; } }
        public Bounds bounds { get { return new Bounds(transform.position, lossyAbs()); } }
        Vector3 lossyAbs() { Vector3 s = transform.lossyScale; return new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)); }
        public int sortingOrder { get; set; }
        public int sortingLayerID { get; set; }
        public string sortingLayerName { get; set; }
        public bool receiveShadows { get; set; }
        public Rendering.ShadowCastingMode shadowCastingMode { get; set; }
        public bool castShadows { get; set; }
    }
    public partial class MeshRenderer : Renderer { }
    public partial class SkinnedMeshRenderer : Renderer { public Mesh sharedMesh { get; set; } public Transform rootBone { get; set; } public Transform[] bones { get; set; } }
    public sealed partial class SpriteRenderer : Renderer { public Sprite sprite { get; set; } public Color color { get; set; } = Color.white; public bool flipX { get; set; } public bool flipY { get; set; } }
    public sealed partial class LineRenderer : Renderer
    {
        Vector3[] pts = new Vector3[0];
        public int positionCount { get { return pts.Length; } set { Array.Resize(ref pts, value); } }
        public void SetVertexCount(int c) { positionCount = c; }
        public void SetPosition(int i, Vector3 p) { pts[i] = p; }
        public Vector3 GetPosition(int i) { return pts[i]; }
        public void SetPositions(Vector3[] p) { pts = (Vector3[])p.Clone(); }
        public void SetWidth(float a, float b) { } public void SetColors(Color a, Color b) { }
        public float startWidth { get; set; } public float endWidth { get; set; }
        public bool useWorldSpace { get; set; }
    }
    public sealed partial class TrailRenderer : Renderer { public float time { get; set; } public void Clear() { } }
    public sealed partial class ParticleRenderer : Renderer { }

    /// <summary>Legacy particle emitter: emits while emit is set (no particles are drawn here).</summary>
    public partial class ParticleEmitter : Component { public bool emit { get; set; } = true; public float minSize, maxSize, minEnergy, maxEnergy; public void ClearParticles() { } public void Emit() { } public void Emit(int c) { } }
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
        public float startSpeed { get; set; } = 5;
        public float startSize { get; set; } = 1;
        public Color startColor { get; set; } = Color.white;
        public float playbackSpeed { get; set; } = 1;
        public float simulationSpeed { get { return playbackSpeed; } set { playbackSpeed = value; } }
        public bool enableEmission { get; set; } = true;
        public float emissionRate { get; set; } = 10;
        public int maxParticles { get; set; } = 1000;
        public int particleCount { get { return playing ? 1 : 0; } }
        public float time { get { return t; } set { t = value; } }
        public bool isPlaying { get { return playing; } }
        public bool isStopped { get { return !playing; } }
        public bool isPaused { get; private set; }
        public bool isEmitting { get { return playing; } }
        public MainModule main { get { return new MainModule(this); } }
        public EmissionModule emission { get { return new EmissionModule(this); } }
        public partial struct MainModule
        {
            readonly ParticleSystem ps; internal MainModule(ParticleSystem p) { ps = p; }
            public bool loop { get { return ps.loop; } set { ps.loop = value; } }
            public float duration { get { return ps.duration; } set { ps.duration = value; } }
            public float simulationSpeed { get { return ps.playbackSpeed; } set { ps.playbackSpeed = value; } }
            public bool playOnAwake { get { return ps.playOnAwake; } set { ps.playOnAwake = value; } }
        }
        public partial struct EmissionModule
        {
            readonly ParticleSystem ps; internal EmissionModule(ParticleSystem p) { ps = p; }
            public bool enabled { get { return ps.enableEmission; } set { ps.enableEmission = value; } }
        }
        IEnumerable<ParticleSystem> Tree(bool withChildren) { return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this }; }
        public void Play() { Play(true); }
        public void Play(bool withChildren) { foreach (ParticleSystem p in Tree(withChildren)) { p.playing = true; p.isPaused = false; p.t = 0; } }
        public void Stop() { Stop(true); }
        public void Stop(bool withChildren) { foreach (ParticleSystem p in Tree(withChildren)) p.playing = false; }
        public void Pause() { Pause(true); }
        public void Pause(bool withChildren) { foreach (ParticleSystem p in Tree(withChildren)) { p.isPaused = true; } }
        public void Clear() { } public void Clear(bool withChildren) { }
        public void Emit(int count) { }
        public void Simulate(float t) { this.t = t; }
        public bool IsAlive() { return playing; }
        public bool IsAlive(bool withChildren) { return Tree(withChildren).Any(p => p.playing); }
        internal override void OnEnabled() { if (playOnAwake) Play(false); }
        internal override void OnFrame()
        {
            if (!playing || isPaused) return;
            t += Time.deltaTime * playbackSpeed;
            if (!loop && t >= duration + startDelay + startLifetime) playing = false;
        }
    }

    public enum LightType { Spot, Directional, Point, Area }
    public sealed partial class Light : Behaviour { public LightType type { get; set; } public Color color { get; set; } = Color.white; public float intensity { get; set; } = 1; public float range { get; set; } = 10; }
    public sealed partial class GUILayer : Behaviour { }
    public sealed partial class FlareLayer : Behaviour { }
    public sealed partial class Projector : Behaviour { public Material material { get; set; } }
}

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off, On, TwoSided, ShadowsOnly }
    public enum BlendMode { Zero, One, DstColor, SrcColor, OneMinusDstColor, SrcAlpha, OneMinusSrcColor, DstAlpha, OneMinusDstAlpha, SrcAlphaSaturate, OneMinusSrcAlpha }
}

namespace UnityEngine.Audio
{
    public partial class AudioMixerGroup : Object { }
    public partial class AudioMixer : Object { public bool SetFloat(string n, float v) { return true; } }
}
