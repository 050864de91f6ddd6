// Stand-in for the Unity engine's assets and their loading: AssetBundle (a JSON text, see README), WWW, TextAsset, AudioClip, Texture2D, Sprite, Material, AnimationClip.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

namespace UnityEngine
{
    public partial class TextAsset : Object
    {
        byte[] data;
        internal TextAsset(byte[] b) { data = b; }
        public string text { get { return Encoding.UTF8.GetString(data); } }
        public byte[] bytes { get { return data; } }
        public override string ToString() { return text; }
    }

    public sealed partial class AudioClip : Object
    {
        public delegate void PCMReaderCallback(float[] data);
        public delegate void PCMSetPositionCallback(int position);
        public float length { get; internal set; }
        public int frequency { get; internal set; } = 44100;
        float[] data;
        internal static AudioClip FromFile(string f) { return FromBytes(File.ReadAllBytes(f), Path.GetFileNameWithoutExtension(f)); }
        internal static AudioClip FromBytes(byte[] b, string name)
        {
            // A WAV's length comes from its header; other formats are taken as 1 s.
            float len = 1;
            if (b.Length > 44 && Encoding.ASCII.GetString(b, 0, 4) == "RIFF")
            {
                // The length is the bytes after a 44-byte header divided by the byte-rate field.
                // For example, 88,244 bytes at a byte rate of 88,200 give 1 s. Unity decodes the
                // clip instead.
                int rate = BitConverter.ToInt32(b, 28); int byteRate = BitConverter.ToInt32(b, 28); len = byteRate > 0 ? (b.Length - 44) / (float)byteRate : 1;
            }
            // frequency keeps its default of 44100 whatever the file says, while Unity reports the
            // clip's own sample rate.
            return new AudioClip { name = name, length = len };
        }
    }

    public partial class AnimationClip : Object
    {
        public float length { get; set; } = 1;
        public WrapMode wrapMode { get; set; }
    }

    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, RGB565 = 7 }

    public partial class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public sealed partial class Texture2D : Texture
    {
        Color32[] pixels;
        public TextureFormat format { get; private set; }
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, false) { }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap) { Resize(width, height); this.format = format; }
        public bool Resize(int w, int h) { base.width = w; base.height = h; pixels = new Color32[Math.Max(0, w * h)]; return true; }
        public bool Resize(int w, int h, TextureFormat f, bool mip) { format = f; return Resize(w, h); }
        /// <summary>
        /// Setting width or height is ignored here. The size only changes through Resize or
        /// LoadImage.
        /// </summary>
        public override int width { get { return base.width; } set { } }
        public override int height { get { return base.height; } set { } }
        public void SetPixels32(Color32[] c) { Array.Copy(c, pixels, Math.Min(c.Length, pixels.Length)); }
        /// <summary>
        /// Does nothing in this stub, while Unity uploads the changed pixels to the graphics card.
        /// </summary>
        public void Apply() { }
        /// <summary>RGB24: 3 bytes a pixel; other formats as RGBA.</summary>
        public byte[] GetRawTextureData() { int n = format == TextureFormat.RGB24 ? 3 : 4; byte[] b = new byte[pixels.Length * n]; for (int i = 0; i < pixels.Length; i++) { b[i * n] = pixels[i].r; b[i * n + 1] = pixels[i].g; b[i * n + 2] = pixels[i].b; if (n == 4) b[i * 4 + 3] = pixels[i].a; } return b; }
        public void LoadRawTextureData(byte[] b)
        {
            // Alpha8 and RGB565 give 1 and 2 bytes a pixel when read. In the loop below, their
            // first byte is copied into red, green and blue with full alpha. Unity instead decodes
            // RGB565's packed 16-bit colour and keeps Alpha8 as alpha.
            int bpp = format == TextureFormat.RGB24 ? 3 : format == TextureFormat.Alpha8 ? 1 : format == TextureFormat.RGB565 ? 2 : 4;
            // Stops at whichever runs out first, the texture's pixels or whole pixels in the data.
            // Short data leaves the remaining pixels as they were.
            for (int i = 0; i < pixels.Length && (i + 1) * bpp <= b.Length; i++)
                pixels[i] = bpp >= 3 ? new Color32(b[i * bpp], b[i * bpp + 1], b[i * bpp + 2], bpp == 4 ? b[i * bpp + 3] : (byte)255) : new Color32(b[i * bpp], b[i * bpp], b[i * bpp], 255);
        }
        /// <summary>Reads the image size from a PNG or JPEG header; the pixels stay blank (no decoder here).</summary>
        public bool LoadImage(byte[] data)
        {
            int w, h; if (!ImageSize(data, out w, out h)) return false;
            Resize(w, h); return true;
        }
        internal static bool ImageSize(byte[] d, out int w, out int h)
        {
            w = h = 0;
            if (d == null || d.Length < 24) return false;
            if (d[0] == 0x89 && d[1] == 'P' && d[2] == 'N' && d[3] == 'G') { w = BE(d, 16); h = BE(d, 20); return true; }
            if (d[0] == 0xFF && d[1] == 0xD8)
            {
                int i = 2;
                while (i + 9 < d.Length)
                {
                    if (d[i] != 0xFF) { i++; continue; }
                    byte m = d[i + 1]; int len = (d[i + 2] << 8) | d[i + 3];
                    if (m >= 0xC0 && m <= 0xCF && m != 0xC4 && m != 0xC8 && m != 0xCC) { h = (d[i + 5] << 8) | d[i + 6]; w = (d[i + 7] << 8) | d[i + 8]; return true; }
                    i += 2 + len;
                }
            }
            return false;
        }
        static int BE(byte[] d, int o) { return (d[o] << 24) | (d[o + 1] << 16) | (d[o + 2] << 8) | d[o + 3]; }
        internal override Object CloneAsset() { Texture2D t = (Texture2D)base.CloneAsset(); t.pixels = (Color32[])pixels.Clone(); return t; }
    }

    public sealed partial class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public static Sprite Create(Texture2D t, Rect r, Vector2 pivot) { return new Sprite { texture = t, rect = r, pivot = pivot, name = t == null ? "" : t.name }; }
    }

    public partial class Shader : Object
    {
    }

    public partial class Material : Object
    {
        readonly Dictionary<string, object> props = new Dictionary<string, object>();
        public Material(Shader s) { shader = s; }
        public Material(Material m) { shader = m.shader; foreach (var kv in m.props) props[kv.Key] = kv.Value; renderQueue = m.renderQueue; name = m.name; }
        public Shader shader { get; set; }
        public int renderQueue { get; set; } = 2000;
        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
        public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }
        T Get<T>(string k, T d) { object v; return props.TryGetValue(k, out v) && v is T ? (T)v : d; }
        public Color GetColor(string n) { return Get(n, Color.white); }
        public void SetColor(string n, Color c) { props[n] = c; }
        public Texture GetTexture(string n) { return Get<Texture>(n, null); }
        public void SetTexture(string n, Texture t) { props[n] = t; }
        public float GetFloat(string n) { return Get(n, 0f); }
        public void SetFloat(string n, float v) { props[n] = v; }
        public Vector2 GetTextureOffset(string n) { return Get(n + "_ST_offset", Vector2.zero); }
        public void SetTextureOffset(string n, Vector2 v) { props[n + "_ST_offset"] = v; }
        internal override Object CloneAsset() { return new Material(this) { name = name }; }
    }

    /// <summary>
    /// An AssetBundle here is a JSON text: {"name": id, "assets": [...], "prefabs": [object...], "scenes": [{"name", "objects": [object...]}]}.
    /// object: {"name", "active", "tag", "position": [x,y,z], "rotation": [x,y,z,w] or [ex,ey,ez], "scale": [x,y,z],
    /// "components": [{"type": full type name, "fields": {name: value}}], "children": [object...]}.
    /// asset: {"type": "TextAsset"|"AudioClip"|"Texture2D"|"AnimationClip"|"Material"|"Sprite", "name", "text"|"base64", "length", "width", "height"}.
    /// A field whose type is an engine object takes the name of an object of the same prefab or scene, or of an asset or prefab of the bundle.
    /// </summary>
    public sealed partial class AssetBundle : Object
    {
        internal static readonly List<AssetBundle> loaded = new List<AssetBundle>();
        JsonElement root; string bundleName;
        readonly List<Object> assets = new List<Object>();
        readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>(StringComparer.OrdinalIgnoreCase);

        static AssetBundle Open(byte[] bytes, string label)
        {
            JsonElement r;
            try { r = JsonDocument.Parse(bytes, new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip }).RootElement; }
            catch (Exception) { Debug.LogError("Failed to read data for the AssetBundle '" + label + "'."); return null; }
            string n = r.TryGetProperty("name", out JsonElement ne) ? ne.GetString() : null;
            if (n != null && loaded.Any(b => b.bundleName == n))
            {
                Debug.LogError("The AssetBundle '" + label + "' can't be loaded because another AssetBundle with the same files is already loaded."); return null;
            }
            AssetBundle ab = new AssetBundle { root = r, bundleName = n, name = n ?? label };
            if (r.TryGetProperty("assets", out JsonElement aa)) foreach (JsonElement a in aa.EnumerateArray()) ab.assets.Add(MakeAsset(a));
            loaded.Add(ab);
            // Fields are set once every prefab exists, so a prefab may refer to one stated after it.
            List<Action> fieldsLater = new List<Action>();
            // Prefabs are keyed by name without regard to case, so a later prefab with the same
            // name replaces an earlier one for lookups.
            if (r.TryGetProperty("prefabs", out JsonElement pp)) foreach (JsonElement p in pp.EnumerateArray()) { GameObject g = BuildPrefab(p, ab, fieldsLater); ab.prefabs[g.name] = g; }
            foreach (Action a in fieldsLater) a();
            return ab;
        }
        static Object MakeAsset(JsonElement a)
        {
            string type = a.GetProperty("type").GetString(); string name = a.GetProperty("name").GetString();
            Func<string, float> num = k => a.TryGetProperty(k, out JsonElement v) ? (float)v.GetDouble() : 0;
            Object o;
            switch (type.Replace("UnityEngine.", ""))
            {
                case "TextAsset":
                    o = new TextAsset(a.TryGetProperty("base64", out JsonElement b) ? Convert.FromBase64String(b.GetString()) : Encoding.UTF8.GetBytes(a.TryGetProperty("text", out JsonElement t) ? t.GetString() : "")); break;
                case "AudioClip": o = new AudioClip { length = num("length") }; break;
                case "AnimationClip": o = new AnimationClip { length = num("length") }; break;
                case "Texture2D": o = new Texture2D((int)num("width"), (int)num("height")); break;
                // The sprite gets its own blank texture of the given size, named like the sprite.
                // Its rect covers the whole texture and its pivot is the centre.
                case "Sprite": Texture2D tex = new Texture2D((int)num("width"), (int)num("height")) { name = name }; o = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f)); break;
                case "Material": o = new Material((Shader)null); break;
                default: o = (Object)Activator.CreateInstance(Engine.FindType(type)); break;
            }
            o.name = name; return o;
        }
        internal static GameObject BuildPrefab(JsonElement def, AssetBundle ab, List<Action> fieldsLater = null)
        {
            bool was = Engine.buildingAsset, sus = Engine.suspend; Engine.buildingAsset = true; Engine.suspend = true;
            try
            {
                List<KeyValuePair<Component, JsonElement>> fields = new List<KeyValuePair<Component, JsonElement>>();
                GameObject g = Serializer.BuildObject(def, fields);
                Action apply = () =>
                {
                    bool w = Engine.buildingAsset, su = Engine.suspend; Engine.buildingAsset = true; Engine.suspend = true;
                    try { Serializer.ApplyFields(fields, new[] { g }, ab); } finally { Engine.buildingAsset = w; Engine.suspend = su; }
                };
                if (fieldsLater != null) fieldsLater.Add(apply); else apply();
                return g;
            }
            finally { Engine.buildingAsset = was; Engine.suspend = sus; }
        }
        internal static Tuple<AssetBundle, JsonElement> FindScene(string name)
        {
            foreach (AssetBundle b in loaded)
                if (b.root.TryGetProperty("scenes", out JsonElement ss))
                    foreach (JsonElement s in ss.EnumerateArray())
                        if (string.Equals(s.GetProperty("name").GetString(), name, StringComparison.OrdinalIgnoreCase) || string.Equals(Path.GetFileNameWithoutExtension(s.GetProperty("name").GetString()), name, StringComparison.OrdinalIgnoreCase))
                            return Tuple.Create(b, s);
            return null;
        }
        internal static void BuildScene(AssetBundle b, JsonElement scene)
        {
            List<GameObject> made = new List<GameObject>();
            bool sus = Engine.suspend; Engine.suspend = true;
            try
            {
                List<KeyValuePair<Component, JsonElement>> fields = new List<KeyValuePair<Component, JsonElement>>();
                if (scene.TryGetProperty("objects", out JsonElement objs)) foreach (JsonElement o in objs.EnumerateArray()) made.Add(Serializer.BuildObject(o, fields));
                Serializer.ApplyFields(fields, made.ToArray(), b);
            }
            finally { Engine.suspend = sus; }
            foreach (GameObject g in made) Engine.Awaken(g);
        }
        internal Object FindAsset(string n, Type t)
        {
            if (t.IsAssignableFrom(typeof(GameObject)) || (typeof(Component).IsAssignableFrom(t)))
            {
                // A component type asked for by a prefab's name gives that component on the
                // prefab's root object, or null if the root lacks it.
                GameObject g; if (prefabs.TryGetValue(Path.GetFileNameWithoutExtension(n), out g)) return t == typeof(GameObject) || t == typeof(Object) ? g : (Object)g.GetComponent(t);
                if (t != typeof(Object)) return null;
            }
            return assets.FirstOrDefault(a => t.IsInstanceOfType(a) && (string.Equals(a.name, n, StringComparison.OrdinalIgnoreCase) || string.Equals(a.name, Path.GetFileNameWithoutExtension(n), StringComparison.OrdinalIgnoreCase)));
        }
        IEnumerable<Object> All(Type t) { return prefabs.Values.Cast<Object>().Concat(assets).Where(t.IsInstanceOfType); }

        public static AssetBundle CreateFromFile(string path) { return LoadFromFile(path); }
        public static AssetBundle LoadFromFile(string path)
        {
            if (!File.Exists(path)) { Debug.LogError("Unable to open archive file: " + path); return null; }
            return Open(File.ReadAllBytes(path), path);
        }
        public static AssetBundle CreateFromMemoryImmediate(byte[] binary) { return LoadFromMemory(binary); }
        public static AssetBundle LoadFromMemory(byte[] binary) { return Open(binary, "memory"); }
        internal static AssetBundle FromBytes(byte[] b, string label) { return Open(b, label); }
        public T LoadAsset<T>(string n) where T : Object { return (T)LoadAsset(n, typeof(T)); }
        public Object LoadAsset(string n, Type t) { return destroyed ? null : FindAsset(n, t); }
        public AssetBundleRequest LoadAssetAsync(string n, Type t) { AssetBundleRequest r = new AssetBundleRequest(); r.work = () => { Object o = LoadAsset(n, t); r.allAssets = o == null ? new Object[0] : new[] { o }; }; r.Begin(); return r; }
        public T[] LoadAllAssets<T>() where T : Object { return LoadAllAssets(typeof(T)).Cast<T>().ToArray(); }
        public Object[] LoadAllAssets(Type t) { return All(t).ToArray(); }
        public AssetBundleRequest LoadAllAssetsAsync() { return LoadAllAssetsAsync(typeof(Object)); }
        public AssetBundleRequest LoadAllAssetsAsync<T>() { return LoadAllAssetsAsync(typeof(T)); }
        public AssetBundleRequest LoadAllAssetsAsync(Type t) { AssetBundleRequest r = new AssetBundleRequest(); r.work = () => r.allAssets = LoadAllAssets(t); r.Begin(); return r; }
        public void Unload(bool unloadAllLoadedObjects)
        {
            loaded.Remove(this);
            if (unloadAllLoadedObjects) { foreach (Object a in assets) a.destroyed = true; foreach (GameObject g in prefabs.Values) Engine.DestroyNow(g); }
            destroyed = true;
        }
    }

    public partial class AssetBundleCreateRequest : AsyncOperation { }
    public partial class AssetBundleRequest : AsyncOperation
    {
        public Object[] allAssets { get; internal set; }
        public Object asset { get { return allAssets == null ? null : allAssets.FirstOrDefault(); } }
    }

    /// <summary>Downloads file:// (local files) and http(s):// on a worker thread; isDone is polled by the frames.</summary>
    public partial class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient http = new HttpClient();
        readonly Task<byte[]> task; string err;
        public string url { get; private set; }
        public WWW(string url) : this(url, (byte[])null) { }
        public WWW(string url, byte[] postData) : this(url, postData, null) { }
        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            task = Task.Run(() => Fetch(url, postData, headers));
        }
        byte[] Fetch(string u, byte[] post, Dictionary<string, string> headers)
        {
            try
            {
                if (u.StartsWith("file://", StringComparison.OrdinalIgnoreCase) || !u.Contains("://"))
                {
                    string p = u.Contains("://") ? Uri.UnescapeDataString(u.Substring(7)) : u;
                    if (!File.Exists(p)) { err = "Couldn't open file " + p; return null; }
                    return File.ReadAllBytes(p);
                }
                HttpRequestMessage m = new HttpRequestMessage(post == null ? HttpMethod.Get : HttpMethod.Post, u);
                if (post != null) { m.Content = new ByteArrayContent(post); m.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded"); }
                if (headers != null) foreach (var kv in headers) if (!m.Headers.TryAddWithoutValidation(kv.Key, kv.Value) && m.Content != null) { m.Content.Headers.Remove(kv.Key); m.Content.Headers.TryAddWithoutValidation(kv.Key, kv.Value); }
                HttpResponseMessage r = http.SendAsync(m).Result;
                byte[] b = r.Content.ReadAsByteArrayAsync().Result;
                if (!r.IsSuccessStatusCode) err = (int)r.StatusCode + " " + r.ReasonPhrase;
                return b;
            }
            catch (Exception e) { err = (e.InnerException ?? e).Message; return null; }
        }
        /// <summary>Frames take no real time here, so a frame that waits on a download lets it finish (30 s at most): it comes in the next frame.</summary>
        public override bool keepWaiting { get { task.Wait(30000); return !isDone; } }
        public bool isDone { get { return task.IsCompleted; } }
        /// <summary>
        /// Only 0 until the download ends and 1 after, while Unity reports fractional progress
        /// along the way.
        /// </summary>
        public float progress { get { return isDone ? 1 : 0; } }
        /// <summary>
        /// Likewise only 0 or 1, unlike Unity's running upload fraction.
        /// </summary>
        public float uploadProgress { get { return isDone ? 1 : 0; } }
        public int bytesDownloaded { get { return isDone && task.Result != null ? task.Result.Length : 0; } }
        /// <summary>
        /// Blocks the caller until the download ends, so err is final when read.
        /// </summary>
        public string error { get { task.Wait(); return err; } }
        public byte[] bytes { get { task.Wait(); return task.Result ?? new byte[0]; } }
        public int size { get { return bytes.Length; } }
        public string text { get { byte[] b = bytes; return Encoding.UTF8.GetString(b); } }
        AssetBundle bundle;
        public AssetBundle assetBundle { get { if (bundle == null && err == null && bytes.Length > 0) bundle = AssetBundle.FromBytes(bytes, url); return bundle; } }
        /// <summary>
        /// The texture gets the image's size but blank pixels, since LoadImage here only reads the
        /// header. Unity decodes the image into the texture.
        /// </summary>
        public Texture2D texture { get { Texture2D t = new Texture2D(2, 2); t.LoadImage(bytes); return t; } }
        public Texture2D textureNonReadable { get { return texture; } }
        public AudioClip audioClip { get { return AudioClip.FromBytes(bytes, Path.GetFileNameWithoutExtension(url)); } }
        public AudioClip GetAudioClip(bool threeD) { return audioClip; }
        public AudioClip GetAudioClip(bool threeD, bool stream) { return audioClip; }
        /// <summary>
        /// Like texture above, this only resizes t to the image's size and leaves its pixels blank.
        /// </summary>
        public void LoadImageIntoTexture(Texture2D t) { t.LoadImage(bytes); }
        public ThreadPriority threadPriority { get; set; }
        public void Dispose() { }
    }
}
