// The start: stands in for the native Android/iOS app that hosts the Unity player. It makes the first scene's
// objects, then reads commands one a line and runs frames between them (see README.md).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

namespace UnityPlayer
{
    public class Player
    {
        /// <summary>The classes that the native app calls by name: one GameObject each in the first scene.</summary>
        static readonly string[] HostObjects = { "ARStart", "ImportMessage", "ElnoTor.SArFramework" };
        /// <summary>Host objects that have children and settings in the first scene, stated as a bundle's prefab
        /// (README, Asset bundles). SArFramework: the common UI it hides while an app loads, and the resource
        /// node with the logo (namespace SyroRen, uri logo: the package caches/SyroRen_logo of the app folder);
        /// its api and file server settings are the environment's CONTENT_SERVER when that is set.</summary>
        static readonly Dictionary<string, string> HostPrefabs = new Dictionary<string, string>
        {
            { "ElnoTor.SArFramework", @"{""name"":""first scene SArFramework"",""prefabs"":[{""name"":""SArFramework"",
                ""components"":[{""type"":""ElnoTor.SArFramework"",""fields"":{""logoUi"":""logo""}}],
                ""children"":[{""name"":""CommonUI"",""components"":[{""type"":""ElnoTor.UI.CommonUI.CommonUI""}]},
                  {""name"":""Resource"",""components"":[{""type"":""ElnoTor.Resource.SArResource"",""fields"":{""resources"":[
                    {""nameSpace"":""SyroRen"",""uri"":""logo"",""type"":""Prefab"",""replaceNode"":""Logo""}]}}],
                   ""children"":[{""name"":""Logo""}]}]}]}" },
        };
        readonly TextWriter output;

        public Player(string persistentDataPath, string streamingAssetsPath, TextWriter output, string resourcesPath = null)
        {
            this.output = output;
            // The game's script assembly and the stand-ins it uses, where the first scene's classes and the bundles' components are found by name.
            foreach (System.Reflection.AssemblyName n in AppDomain.CurrentDomain.Load("Assembly-CSharp").GetReferencedAssemblies()) AppDomain.CurrentDomain.Load(n);
            Engine.ResourcesPath = resourcesPath;
            Engine.Reset(persistentDataPath, streamingAssetsPath);
            Vuforia.TrackableBehaviour.ResetTracker();
            Engine.Output = output;
            foreach (string name in HostObjects)
            {
                Type t = Engine.FindType(name);
                if (t == null) continue;
                GameObject go;
                string prefab;
                if (HostPrefabs.TryGetValue(name, out prefab))
                {
                    string server = Environment.GetEnvironmentVariable("CONTENT_SERVER");
                    if (!string.IsNullOrEmpty(server)) prefab = prefab.Replace(@"""logoUi"":""logo""", @"""logoUi"":""logo"",""serverAddr"":" + System.Text.Json.JsonSerializer.Serialize(server) + @",""fileServerAddr"":" + System.Text.Json.JsonSerializer.Serialize(server));
                    AssetBundle b = AssetBundle.LoadFromMemory(System.Text.Encoding.UTF8.GetBytes(prefab));
                    go = UnityEngine.Object.Instantiate(b.LoadAsset<GameObject>(t.Name));
                    go.name = t.Name;
                    b.Unload(false);
                }
                else
                {
                    go = new GameObject(t.Name);
                    go.AddComponent(t);
                }
                UnityEngine.Object.DontDestroyOnLoad(go);
            }
            Engine.Frame();
        }

        public bool Quit { get { return Engine.QuitRequested; } }

        /// <summary>Runs every command of the reader, then quits.</summary>
        public void Run(TextReader commands)
        {
            string line;
            while (!Quit && (line = commands.ReadLine()) != null) Execute(line);
            if (!Quit) Engine.Quit();
        }

        static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

        public void Execute(string line)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#")) return;
            string[] w = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            try
            {
                switch (w[0])
                {
                    case "send":
                        {
                            string[] p = line.Split(new[] { ' ' }, 4, StringSplitOptions.RemoveEmptyEntries);
                            GameObject go = GameObject.Find(p[1]);
                            if (go == null) { output.WriteLine("player> no GameObject " + p[1]); break; }
                            // A send command with only an object and a method passes null as the
                            // message here, whereas the native UnitySendMessage call takes a
                            // message string as its third argument on every call.
                            go.SendMessage(p[2], p.Length > 3 ? p[3] : null, SendMessageOptions.DontRequireReceiver);
                            Engine.Frame();
                            break;
                        }
                    case "found":
                    case "lost":
                        {
                            string name = line.Substring(w[0].Length).Trim();
                            int n = Vuforia.TrackableBehaviour.SetStatus(name, w[0] == "found" ? Vuforia.TrackableBehaviour.Status.TRACKED : Vuforia.TrackableBehaviour.Status.NOT_FOUND);
                            if (n == 0) output.WriteLine("player> no image target " + name);
                            Engine.Frame();
                            break;
                        }
                    case "camera":
                        {
                            var set = Engine.FindType("Vuforia.CameraDevice")?.GetMethod("SetFrame", new[] { typeof(string) });
                            string file = line.Substring(6).Trim();
                            if (set == null) output.WriteLine("player> no camera device");
                            else if (file.Length > 0 && !File.Exists(file)) output.WriteLine("player> no file " + file);
                            else set.Invoke(null, new object[] { file });
                            Engine.Frame();
                            break;
                        }
                    case "tap":
                        Touches(new[] { new[] { T(0, F(w[1]), F(w[2]), TouchPhase.Began) }, new[] { T(0, F(w[1]), F(w[2]), TouchPhase.Ended) } });
                        break;
                    case "drag":
                        {
                            Vector2 a = new Vector2(F(w[1]), F(w[2])), b = new Vector2(F(w[3]), F(w[4]));
                            List<Touch[]> frames = new List<Touch[]> { new[] { T(0, a.x, a.y, TouchPhase.Began) } };
                            for (int i = 1; i <= 10; i++) { Vector2 p = Vector2.Lerp(a, b, i / 10f), q = Vector2.Lerp(a, b, (i - 1) / 10f); frames.Add(new[] { T(0, p.x, p.y, TouchPhase.Moved, p - q) }); }
                            frames.Add(new[] { T(0, b.x, b.y, TouchPhase.Ended) });
                            Touches(frames);
                            break;
                        }
                    case "pinch":
                        {
                            float x = F(w[1]), y = F(w[2]), d = F(w[3]), r0 = 100;
                            List<Touch[]> frames = new List<Touch[]> { new[] { T(0, x - r0, y, TouchPhase.Began), T(1, x + r0, y, TouchPhase.Began) } };
                            for (int i = 1; i <= 10; i++)
                            {
                                float r = r0 + d / 2 * i / 10f, step = d / 2 / 10f;
                                frames.Add(new[] { T(0, x - r, y, TouchPhase.Moved, new Vector2(-step, 0)), T(1, x + r, y, TouchPhase.Moved, new Vector2(step, 0)) });
                            }
                            float rf = r0 + d / 2;
                            frames.Add(new[] { T(0, x - rf, y, TouchPhase.Ended), T(1, x + rf, y, TouchPhase.Ended) });
                            Touches(frames);
                            break;
                        }
                    case "turn":
                        Input.Turn((DeviceOrientation)Enum.Parse(typeof(DeviceOrientation), w[1], true));
                        Engine.Frame();
                        break;
                    case "key":
                        Input.QueueKey((KeyCode)Enum.Parse(typeof(KeyCode), w[1], true));
                        Engine.Frame(); Engine.Frame();
                        break;
                    case "wait":
                        {
                            int frames = Math.Max(1, (int)Math.Ceiling(F(w[1]) / Engine.FrameTime - 1e-3));
                            for (int i = 0; i < frames && !Quit; i++) Engine.Frame();
                            break;
                        }
                    case "dump":
                        Dump();
                        break;
                    case "pause":
                        Engine.Pause(bool.Parse(w[1]));
                        Engine.Frame();
                        break;
                    case "quit":
                        Engine.Quit();
                        break;
                    default:
                        output.WriteLine("player> unknown command " + w[0]);
                        break;
                }
            }
            catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException || e is ArgumentException)
            {
                output.WriteLine("player> bad command: " + line);
            }
        }

        static Touch T(int id, float x, float y, TouchPhase ph, Vector2 delta = default(Vector2))
        {
            return new Touch { fingerId = id, position = new Vector2(x, y), phase = ph, deltaPosition = delta, tapCount = 1, deltaTime = Engine.FrameTime };
        }

        void Touches(IEnumerable<Touch[]> frames)
        {
            Input.QueueTouches(frames);
            while (Input.Busy && !Quit) Engine.Frame();
            Engine.Frame();
        }

        /// <summary>Prints the scene tree: active state, position, scale, components, clips playing, texture sizes, texts.</summary>
        public void Dump()
        {
            output.WriteLine("dump>");
            foreach (GameObject g in UnityEngine.SceneManagement.SceneManager.GetActiveScene().GetRootGameObjects()) Dump(g, 1);
        }

        void Dump(GameObject g, int depth)
        {
            Transform t = g.transform;
            List<string> parts = new List<string>();
            foreach (Component c in g.GetComponents<Component>())
            {
                if (c is Transform) continue;
                string s = c.GetType().Name;
                if ((c is Behaviour && !((Behaviour)c).enabled) || (c is Renderer && !((Renderer)c).enabled) || (c is Collider && !((Collider)c).enabled)) s += "(disabled)";
                if (c is Animation && ((Animation)c).PlayingClip != null) s += "(plays " + ((Animation)c).PlayingClip + ")";
                if (c is AudioSource && ((AudioSource)c).PlayingClip != null) s += "(plays " + ((AudioSource)c).PlayingClip + ")";
                Texture tex = c is Renderer && ((Renderer)c).sharedMaterial != null ? ((Renderer)c).sharedMaterial.mainTexture : c is UnityEngine.UI.Graphic ? ((UnityEngine.UI.Graphic)c).mainTexture : null;
                if (tex != null) s += "(texture " + tex.width + "x" + tex.height + ")";
                if (c is UnityEngine.UI.Text) s += "(\"" + ((UnityEngine.UI.Text)c).text + "\")";
                parts.Add(s);
            }
            output.WriteLine(new string(' ', depth * 2) + g.name + " [" + (g.activeSelf ? "on" : "off") + "] pos=" + t.localPosition.ToString("F2") + " scale=" + t.localScale.ToString("F2") + " {" + string.Join(", ", parts) + "}");
            foreach (Transform c in t) Dump(c.gameObject, depth + 1);
        }
    }

    public static class Program
    {
        const string Usage = "usage: UnityPlayer [--data DIR] [--streaming DIR] [--resources DIR] [--content-server URL] [COMMAND_FILE]";

        public static int Main(string[] args)
        {
            string data = "data", streaming = "StreamingAssets", resources = null, file = null;
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--data" && i + 1 < args.Length) data = args[++i];
                else if (args[i] == "--streaming" && i + 1 < args.Length) streaming = args[++i];
                else if (args[i] == "--resources" && i + 1 < args.Length) resources = args[++i];
                else if (args[i] == "--content-server" && i + 1 < args.Length) Environment.SetEnvironmentVariable("CONTENT_SERVER", args[++i]);
                else if (args[i].StartsWith("-")) { Console.Error.WriteLine(Usage); return 2; }
                else file = args[i];
            }
            Directory.CreateDirectory(data);
            Player p = new Player(Path.GetFullPath(data), Path.GetFullPath(streaming), Console.Out, resources);
            using (TextReader r = file == null ? Console.In : new StreamReader(file)) p.Run(r);
            return 0;
        }
    }
}
