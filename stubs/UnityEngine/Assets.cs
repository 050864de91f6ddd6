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
        public TextAsset() { data = new byte[0]; }
        public TextAsset(string text) { data = Encoding.UTF8.GetBytes(text); }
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
        public int channels { get; internal set; } = 1;
        public int samples { get { return (int)(length * frequency); } }
        public bool LoadAudioData() { return true; }
        float[] data;
        public bool GetData(float[] d, int offset) { if (data != null) Array.Copy(data, offset, d, 0, Math.Min(d.Length, data.Length - offset)); return true; }
        public bool SetData(float[] d, int offset) { if (data == null) data = new float[samples * channels]; Array.Copy(d, 0, data, offset, Math.Min(d.Length, data.Length - offset)); return true; }
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, channels = channels, frequency = frequency, length = (float)lengthSamples / frequency };
        }
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream, PCMReaderCallback r) { return Create(name, lengthSamples, channels, frequency, stream); }
        internal static AudioClip FromFile(string f) { return FromBytes(File.ReadAllBytes(f), Path.GetFileNameWithoutExtension(f)); }
        internal static AudioClip FromBytes(byte[] b, string name)
        {
            // A WAV's length comes from its header; other formats are taken as 1 s.
            float len = 1;
            if (b.Length > 44 && Encoding.ASCII.GetString(b, 0, 4) == "RIFF")
            {
                int rate = BitConverter.ToInt32(b, 28); int byteRate = BitConverter.ToInt32(b, 28); len = byteRate > 0 ? (b.Length - 44) / (float)byteRate : 1;
            }
            return new AudioClip { name = name, length = len };
        }
    }

    public partial class AnimationClip : Object
    {
        public float length { get; set; } = 1;
        public float frameRate { get; set; } = 30;
        public WrapMode wrapMode { get; set; }
        public bool legacy { get; set; } = true;
        public bool isLooping { get { return wrapMode == WrapMode.Loop; } }
    }

    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, BGRA32 = 14, ETC_RGB4 = 34 }
    public enum FilterMode { Point, Bilinear, Trilinear }
    public enum TextureWrapMode { Repeat, Clamp }

    public partial class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
        public FilterMode filterMode { get; set; }
        public TextureWrapMode wrapMode { get; set; }
        public int anisoLevel { get; set; }
        public IntPtr GetNativeTexturePtr() { return IntPtr.Zero; }
    }

    public sealed partial class Texture2D : Texture
    {
        Color32[] pixels;
        public TextureFormat format { get; private set; }
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, false) { }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap) { Resize(width, height); this.format = format; }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap, bool linear) : this(width, height, format, mipmap) { }
        public bool Resize(int w, int h) { base.width = w; base.height = h; pixels = new Color32[Math.Max(0, w * h)]; return true; }
        public bool Resize(int w, int h, TextureFormat f, bool mip) { format = f; return Resize(w, h); }
        public override int width { get { return base.width; } set { } }
        public override int height { get { return base.height; } set { } }
        public static Texture2D whiteTexture { get { Texture2D t = new Texture2D(4, 4); t.SetPixels(Enumerable.Repeat(Color.white, 16).ToArray()); return t; } }
        public static Texture2D blackTexture { get { return new Texture2D(4, 4); } }
        public Color GetPixel(int x, int y) { x = Mathf.Clamp(x, 0, width - 1); y = Mathf.Clamp(y, 0, height - 1); return pixels.Length == 0 ? Color.clear : (Color)pixels[y * width + x]; }
        public Color GetPixelBilinear(float u, float v) { return GetPixel((int)(u * width), (int)(v * height)); }
        public void SetPixel(int x, int y, Color c) { if (x >= 0 && y >= 0 && x < width && y < height) pixels[y * width + x] = c; }
        public Color[] GetPixels() { return pixels.Select(p => (Color)p).ToArray(); }
        public Color[] GetPixels(int x, int y, int w, int h) { Color[] r = new Color[w * h]; for (int j = 0; j < h; j++) for (int i = 0; i < w; i++) r[j * w + i] = GetPixel(x + i, y + j); return r; }
        public void SetPixels(Color[] c) { for (int i = 0; i < Math.Min(c.Length, pixels.Length); i++) pixels[i] = c[i]; }
        public void SetPixels(int x, int y, int w, int h, Color[] c) { for (int j = 0; j < h; j++) for (int i = 0; i < w; i++) SetPixel(x + i, y + j, c[j * w + i]); }
        public Color32[] GetPixels32() { return (Color32[])pixels.Clone(); }
        public void SetPixels32(Color32[] c) { Array.Copy(c, pixels, Math.Min(c.Length, pixels.Length)); }
        public void Apply() { }
        public void Apply(bool updateMipmaps) { }
        public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { }
        /// <summary>RGB24: 3 bytes a pixel; other formats as RGBA.</summary>
        public byte[] GetRawTextureData() { int n = format == TextureFormat.RGB24 ? 3 : 4; byte[] b = new byte[pixels.Length * n]; for (int i = 0; i < pixels.Length; i++) { b[i * n] = pixels[i].r; b[i * n + 1] = pixels[i].g; b[i * n + 2] = pixels[i].b; if (n == 4) b[i * 4 + 3] = pixels[i].a; } return b; }
        public void LoadRawTextureData(byte[] b)
        {
            int bpp = format == TextureFormat.RGB24 ? 3 : format == TextureFormat.Alpha8 ? 1 : format == TextureFormat.RGB565 ? 2 : 4;
            for (int i = 0; i < pixels.Length && (i + 1) * bpp <= b.Length; i++)
                pixels[i] = bpp >= 3 ? new Color32(b[i * bpp], b[i * bpp + 1], b[i * bpp + 2], bpp == 4 ? b[i * bpp + 3] : (byte)255) : new Color32(b[i * bpp], b[i * bpp], b[i * bpp], 255);
        }
        /// <summary>Reads the image size from a PNG or JPEG header; the pixels stay blank (no decoder here).</summary>
        public bool LoadImage(byte[] data)
        {
            int w, h; if (!ImageSize(data, out w, out h)) return false;
            Resize(w, h); return true;
        }
        public bool LoadImage(byte[] data, bool markNonReadable) { return LoadImage(data); }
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
        /// <summary>A real PNG of the pixels (RGBA, no filter), compressed with zlib.</summary>
        public byte[] EncodeToPNG()
        {
            MemoryStream raw = new MemoryStream();
            for (int y = height - 1; y >= 0; y--) { raw.WriteByte(0); for (int x = 0; x < width; x++) { Color32 c = pixels[y * width + x]; raw.WriteByte(c.r); raw.WriteByte(c.g); raw.WriteByte(c.b); raw.WriteByte(c.a); } }
            MemoryStream z = new MemoryStream();
            using (var zs = new System.IO.Compression.ZLibStream(z, System.IO.Compression.CompressionLevel.Fastest, true)) raw.WriteTo(zs);
            MemoryStream png = new MemoryStream(); png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);
            byte[] ihdr = new byte[13]; PutBE(ihdr, 0, width); PutBE(ihdr, 4, height); ihdr[8] = 8; ihdr[9] = 6;
            Chunk(png, "IHDR", ihdr); Chunk(png, "IDAT", z.ToArray()); Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }
        public byte[] EncodeToJPG() { return EncodeToPNG(); }
        public byte[] EncodeToJPG(int q) { return EncodeToPNG(); }
        static void PutBE(byte[] b, int o, int v) { b[o] = (byte)(v >> 24); b[o + 1] = (byte)(v >> 16); b[o + 2] = (byte)(v >> 8); b[o + 3] = (byte)v; }
        static void Chunk(Stream s, string type, byte[] data)
        {
            byte[] len = new byte[4]; PutBE(len, 0, data.Length); s.Write(len, 0, 4);
            byte[] td = Encoding.ASCII.GetBytes(type).Concat(data).ToArray(); s.Write(td, 0, td.Length);
            uint crc = 0xFFFFFFFF; foreach (byte b in td) { crc ^= b; for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1; }
            byte[] c = new byte[4]; PutBE(c, 0, (int)~crc); s.Write(c, 0, 4);
        }
        internal override Object CloneAsset() { Texture2D t = (Texture2D)base.CloneAsset(); t.pixels = (Color32[])pixels.Clone(); return t; }
    }

    public sealed partial class RenderTexture : Texture
    {
        public RenderTexture(int w, int h, int depth) { width = w; height = h; }
        public static RenderTexture active { get; set; }
        public bool Create() { return true; }
        public void Release() { }
    }

    public sealed partial class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Rect textureRect { get { return rect; } }
        public Vector2 pivot { get; private set; }
        public Bounds bounds { get { return new Bounds(Vector3.zero, new Vector3(rect.width / 100f, rect.height / 100f, 0)); } }
        public static Sprite Create(Texture2D t, Rect r, Vector2 pivot) { return new Sprite { texture = t, rect = r, pivot = pivot, name = t == null ? "" : t.name }; }
        public static Sprite Create(Texture2D t, Rect r, Vector2 pivot, float pixelsPerUnit) { return Create(t, r, pivot); }
    }

    public partial class Shader : Object
    {
        public static Shader Find(string name) { return new Shader { name = name }; }
        public static int PropertyToID(string name) { return name.GetHashCode(); }
        public bool isSupported { get { return true; } }
    }

    public partial class Material : Object
    {
        readonly Dictionary<string, object> props = new Dictionary<string, object>();
        public Material(Shader s) { shader = s; }
        public Material(Material m) { shader = m.shader; foreach (var kv in m.props) props[kv.Key] = kv.Value; renderQueue = m.renderQueue; name = m.name; }
        public Material(string contents) { }
        public Shader shader { get; set; }
        public int renderQueue { get; set; } = 2000;
        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
        public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }
        public Vector2 mainTextureScale { get { return GetTextureScale("_MainTex"); } set { SetTextureScale("_MainTex", value); } }
        T Get<T>(string k, T d) { object v; return props.TryGetValue(k, out v) && v is T ? (T)v : d; }
        public bool HasProperty(string n) { return props.ContainsKey(n) || n == "_Color" || n == "_MainTex"; }
        public Color GetColor(string n) { return Get(n, Color.white); }
        public void SetColor(string n, Color c) { props[n] = c; }
        public Texture GetTexture(string n) { return Get<Texture>(n, null); }
        public void SetTexture(string n, Texture t) { props[n] = t; }
        public float GetFloat(string n) { return Get(n, 0f); }
        public void SetFloat(string n, float v) { props[n] = v; }
        public int GetInt(string n) { return (int)Get(n, 0f); }
        public void SetInt(string n, int v) { props[n] = (float)v; }
        public Vector4 GetVector(string n) { return Get(n, Vector4.zero); }
        public void SetVector(string n, Vector4 v) { props[n] = v; }
        public Vector2 GetTextureOffset(string n) { return Get(n + "_ST_offset", Vector2.zero); }
        public void SetTextureOffset(string n, Vector2 v) { props[n + "_ST_offset"] = v; }
        public Vector2 GetTextureScale(string n) { return Get(n + "_ST_scale", Vector2.one); }
        public void SetTextureScale(string n, Vector2 v) { props[n + "_ST_scale"] = v; }
        public void EnableKeyword(string k) { } public void DisableKeyword(string k) { }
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
        public static AssetBundleCreateRequest LoadFromFileAsync(string path) { AssetBundleCreateRequest r = new AssetBundleCreateRequest(); r.work = () => r.assetBundle = LoadFromFile(path); r.Begin(); return r; }
        public static AssetBundleCreateRequest CreateFromMemory(byte[] binary) { return LoadFromMemoryAsync(binary); }
        public static AssetBundleCreateRequest LoadFromMemoryAsync(byte[] binary) { AssetBundleCreateRequest r = new AssetBundleCreateRequest(); r.work = () => r.assetBundle = LoadFromMemory(binary); r.Begin(); return r; }
        public static AssetBundle CreateFromMemoryImmediate(byte[] binary) { return LoadFromMemory(binary); }
        public static AssetBundle LoadFromMemory(byte[] binary) { return Open(binary, "memory"); }
        internal static AssetBundle FromBytes(byte[] b, string label) { return Open(b, label); }

        public Object mainAsset { get { return prefabs.Values.Cast<Object>().Concat(assets).FirstOrDefault(); } }
        public bool isStreamedSceneAssetBundle { get { return root.TryGetProperty("scenes", out JsonElement s) && s.GetArrayLength() > 0; } }
        public bool Contains(string n) { return FindAsset(n, typeof(Object)) != null; }
        public string[] GetAllAssetNames() { return prefabs.Keys.Concat(assets.Select(a => a.name)).Select(s => s.ToLowerInvariant()).ToArray(); }
        public string[] GetAllScenePaths() { return root.TryGetProperty("scenes", out JsonElement ss) ? ss.EnumerateArray().Select(s => s.GetProperty("name").GetString()).ToArray() : new string[0]; }
        [Obsolete] public Object Load(string n) { return LoadAsset(n); }
        [Obsolete] public Object Load(string n, Type t) { return LoadAsset(n, t); }
        [Obsolete] public T Load<T>(string n) where T : Object { return LoadAsset<T>(n); }
        [Obsolete] public Object[] LoadAll() { return LoadAllAssets(); }
        [Obsolete] public Object[] LoadAll(Type t) { return LoadAllAssets(t); }
        [Obsolete] public AssetBundleRequest LoadAsync(string n, Type t) { return LoadAssetAsync(n, t); }
        public Object LoadAsset(string n) { return LoadAsset(n, typeof(Object)); }
        public T LoadAsset<T>(string n) where T : Object { return (T)LoadAsset(n, typeof(T)); }
        public Object LoadAsset(string n, Type t) { return destroyed ? null : FindAsset(n, t); }
        public AssetBundleRequest LoadAssetAsync(string n) { return LoadAssetAsync(n, typeof(Object)); }
        public AssetBundleRequest LoadAssetAsync<T>(string n) { return LoadAssetAsync(n, typeof(T)); }
        public AssetBundleRequest LoadAssetAsync(string n, Type t) { AssetBundleRequest r = new AssetBundleRequest(); r.work = () => { Object o = LoadAsset(n, t); r.allAssets = o == null ? new Object[0] : new[] { o }; }; r.Begin(); return r; }
        public Object[] LoadAllAssets() { return LoadAllAssets(typeof(Object)); }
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
        public static void UnloadAllAssetBundles(bool all) { foreach (AssetBundle b in loaded.ToArray()) b.Unload(all); }
    }

    public partial class AssetBundleCreateRequest : AsyncOperation { public AssetBundle assetBundle { get; internal set; } }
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
        public WWW(string url, WWWForm form) : this(url, form == null ? null : form.data) { }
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
        public float progress { get { return isDone ? 1 : 0; } }
        public float uploadProgress { get { return isDone ? 1 : 0; } }
        public int bytesDownloaded { get { return isDone && task.Result != null ? task.Result.Length : 0; } }
        public string error { get { task.Wait(); return err; } }
        public byte[] bytes { get { task.Wait(); return task.Result ?? new byte[0]; } }
        public int size { get { return bytes.Length; } }
        public string text { get { byte[] b = bytes; return Encoding.UTF8.GetString(b); } }
        AssetBundle bundle;
        public AssetBundle assetBundle { get { if (bundle == null && err == null && bytes.Length > 0) bundle = AssetBundle.FromBytes(bytes, url); return bundle; } }
        public Texture2D texture { get { Texture2D t = new Texture2D(2, 2); t.LoadImage(bytes); return t; } }
        public Texture2D textureNonReadable { get { return texture; } }
        public AudioClip audioClip { get { return AudioClip.FromBytes(bytes, Path.GetFileNameWithoutExtension(url)); } }
        public AudioClip GetAudioClip(bool threeD) { return audioClip; }
        public AudioClip GetAudioClip(bool threeD, bool stream) { return audioClip; }
        public void LoadImageIntoTexture(Texture2D t) { t.LoadImage(bytes); }
        public Dictionary<string, string> responseHeaders { get { return new Dictionary<string, string>(); } }
        public ThreadPriority threadPriority { get; set; }
        public void Dispose() { }
        public static string EscapeURL(string s) { return Uri.EscapeDataString(s); }
        public static string UnEscapeURL(string s) { return Uri.UnescapeDataString(s); }
        public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url); }
    }

    public sealed partial class WWWForm
    {
        readonly List<string> fields = new List<string>();
        public void AddField(string n, string v) { fields.Add(Uri.EscapeDataString(n) + "=" + Uri.EscapeDataString(v ?? "")); }
        public void AddField(string n, int v) { AddField(n, v.ToString()); }
        public void AddBinaryData(string n, byte[] d) { AddField(n, Convert.ToBase64String(d)); }
        public void AddBinaryData(string n, byte[] d, string file, string mime) { AddBinaryData(n, d); }
        public Dictionary<string, string> headers { get { return new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } }; } }
        public byte[] data { get { return Encoding.UTF8.GetBytes(string.Join("&", fields)); } }
    }
}
