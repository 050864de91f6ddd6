/*
 * Runs card scripts on the ScEngine component in L# mode inside the player. It checks which
 * lifecycle, tracking and UI calls reach a script, and how an intro-video script fed by a
 * VideoServer behaves. Test scripts are compiled in-process with Roslyn into a DLL whose bytes go
 * into a scene bundle as a base64 TextAsset, and Engine builds the ScEngine component each scene
 * uses. IntroScene lays out the video UI, the image target and the named arguments the debug
 * script looks up. Video and Icon read player state back after taps.
 */
using System;
using System.IO;
using System.Linq;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>Card scripts under the L# engine: a script DLL on a ScEngine, and the intro-video script (debug mode) with its server.</summary>
    public class LSharpTests
    {
        const string Config = "<package><sceneName>Main</sceneName></package>";

        /// <summary>A script module as the L# engine loads it: a class LSharpSengine made by its static Create.</summary>
        const string Script = @"
using Assets.script.ScEngine.lshaprp;
using UnityEngine;
using Vuforia;
public class LSharpSengine : ILSharpScriptInterface
{
    string name; bool updated, rendered;
    public static ILSharpScriptInterface Create() { return new LSharpSengine(); }
    void Log(string s) { Debug.Log(""script "" + name + "" "" + s); }
    public GameObject GameObject { set { name = value.name; Log(""GameObject""); } }
    public GameObject ScEngine { set { Log(""ScEngine "" + (value.GetComponent<Assets.script.ScEngine.ScEngine>() != null)); } }
    public void Awake() { Log(""Awake""); }
    public void Start()
    {
        Log(""Start"");
        var ui = Assets.script.ScEngine.UiEventTrigger.Bind(GameObject.Find(""Button""));
        ui.OnEnterEvent += g => Log(""enter "" + g.name);
        ui.OnExitEvent += g => Log(""exit "" + g.name);
    }
    public void Update() { if (!updated) Log(""Update""); updated = true; }
    public void OnEnable() { Log(""OnEnable""); }
    public void OnDisable() { }
    public void OnDestroy() { }
    public void OnRenderObject() { if (!rendered) Log(""OnRenderObject""); rendered = true; }
    public void OnCollisionEnter(Collision c) { Log(""hit "" + c.gameObject.name); }
    public void OnCollisionExit(Collision c) { }
    public void OnCollisionStay(Collision c) { }
    public void OnTriggerEnter(Collider c) { }
    public void OnTriggerExit(Collider c) { }
    public void OnTriggerStay(Collider c) { }
    public void OnTrackFound(TrackableBehaviour t) { Log(""found "" + t.TrackableName); }
    public void OnTrackLost(TrackableBehaviour t) { Log(""lost "" + t.TrackableName); }
}";

        /// <summary>
        /// Compiles source into a DLL in memory and returns its bytes as base64 text for a bundle
        /// asset. References come from the running host's TRUSTED_PLATFORM_ASSEMBLIES list, split
        /// on the path separator, so the script sees every assembly the tests load, including
        /// UnityEngine, Vuforia and the ScEngine types.
        /// </summary>
        static string Dll(string source)
        {
            var refs = ((string)AppContext.GetData("TRUSTED_PLATFORM_ASSEMBLIES")).Split(Path.PathSeparator).Select(p => MetadataReference.CreateFromFile(p));
            var c = CSharpCompilation.Create("CardScript", new[] { CSharpSyntaxTree.ParseText(source) }, refs, new CSharpCompilationOptions(OutputKind.DynamicallyLinkedLibrary));
            using (var ms = new MemoryStream())
            {
                var r = c.Emit(ms);
                // A failed compile fails the test and reports only the error diagnostics, one per
                // line.
                Assert.True(r.Success, string.Join("\n", r.Diagnostics.Where(d => d.Severity == DiagnosticSeverity.Error)));
                return Convert.ToBase64String(ms.ToArray());
            }
        }

        /// <summary>
        /// Wraps extra fields in a ScEngine component set to LSharp. For example,
        /// Engine("`scriptAsset`:`script`") yields fields useScEngineType and scriptAsset only.
        /// </summary>
        static string Engine(string fields) { return "{`type`:`Assets.script.ScEngine.ScEngine`,`fields`:{`useScEngineType`:`LSharp`," + fields + "}}"; }

        [Fact]
        public void ACardScriptDllRunsOnTheEngineAndHearsItsCard()
        {
            using (Run r = new Run())
            {
                // Card has the image target Lion, a StandHandle and an engine with frame calls on.
                // Quiet runs the same script without isUseFrameCall. Button sits at its default
                // position, where the tap at 640 360 lands.
                string bundle = "{`name`:`main`,`assets`:[{`type`:`TextAsset`,`name`:`script`,`base64`:`" + Dll(Script) + "`}],`scenes`:[{`name`:`Main`,`objects`:["
                    + "{`name`:`Card`,`components`:[{`type`:`Vuforia.ImageTargetBehaviour`,`fields`:{`mTrackableName`:`Lion`}},{`type`:`CybeVan.BinNew.StandHandle`}," + Engine("`scriptAsset`:`script`,`isUseFrameCall`:true") + "]},"
                    + "{`name`:`Quiet`,`components`:[" + Engine("`scriptAsset`:`script`") + "]},"
                    + "{`name`:`Canvas`,`components`:[{`type`:`UnityEngine.RectTransform`},{`type`:`UnityEngine.Canvas`}],`children`:[{`name`:`Button`,`components`:[{`type`:`UnityEngine.RectTransform`},{`type`:`UnityEngine.UI.Image`}]}]}]}]}";
                r.File("pkg/configs.xml", Config).File("pkg/Main", bundle);
                string o = r.Do("send ARStart GoToScene {'packagePath':'pkg/'}", "wait 0.2", "found Lion", "tap 640 360", "lost Lion");
                // Substring(17) drops the prefix "log> script Card " (5 + 7 + 5 characters),
                // leaving only the event name.
                string[] card = o.Split('\n').Where(l => l.StartsWith("log> script Card")).Select(l => l.Substring(17).Trim()).ToArray();
                // Update and OnRenderObject appear once each because the script logs only their
                // first call. The order shows both setters running before Awake, and OnEnable
                // before Start.
                Assert.Equal(new[] { "GameObject", "ScEngine True", "Awake", "OnEnable", "Start", "Update", "OnRenderObject", "found Lion", "enter Button", "exit Button", "lost Lion" }, card);
                // Quiet still gets Start but no per-frame calls, which ties Update and
                // OnRenderObject to isUseFrameCall.
                Assert.Contains("log> script Quiet Start", o);
                Assert.DoesNotContain("log> script Quiet Update", o);
                Assert.DoesNotContain("log> script Quiet OnRenderObject", o);
            }
        }

        /// <summary>A movie file the video stand-in reads the length of: an mvhd box of 5 s (timescale 1000).</summary>
        internal static byte[] Movie(byte tag)
        {
            // In the version 0 mvhd layout, the box type follows the four size bytes at offset 4,
            // the 32-bit timescale sits at offsets 20 to 23 and the duration at 24 to 27, so only
            // their low bytes are set: 5000 units at 1000 per second is 5 s.
            byte[] b = new byte[64];
            System.Text.Encoding.ASCII.GetBytes("mvhd").CopyTo(b, 4);
            b[22] = 0x03; b[23] = 0xE8;  // timescale 1000
            b[26] = 0x13; b[27] = 0x88;  // duration 5000
            // The last byte tags the file, so Movie(1), Movie(2) and Movie(9) can be told apart by
            // content.
            b[63] = tag;
            return b;
        }

        /// <summary>The intro-video scene: LSharpSengine in debug mode on "Intro", with the objects it reads by name.</summary>
        static string IntroScene(string data)
        {
            string ui = "{`name`:`Canvas`,`components`:[{`type`:`UnityEngine.RectTransform`},{`type`:`UnityEngine.Canvas`}],`children`:["
                + "{`name`:`Load`,`components`:[{`type`:`UnityEngine.RectTransform`}],`children`:[{`name`:`Progress`,`components`:[{`type`:`UnityEngine.RectTransform`},{`type`:`UnityEngine.UI.Text`}]}]},"
                + "{`name`:`Error`,`components`:[{`type`:`UnityEngine.RectTransform`}],`children`:[{`name`:`ok`,`components`:[{`type`:`UnityEngine.RectTransform`},{`type`:`UnityEngine.UI.Image`}]},{`name`:`Text`,`components`:[{`type`:`UnityEngine.RectTransform`},{`type`:`UnityEngine.UI.Text`}]}]},"
                + "{`name`:`Buttons`,`components`:[{`type`:`UnityEngine.RectTransform`}],`children`:["
                + string.Join(",", new[] { "play", "start", "reset" }.Select((n, i) => "{`name`:`" + n + "`,`position`:[" + (100 + 200 * i) + ",100,0],`components`:[{`type`:`UnityEngine.RectTransform`},{`type`:`UnityEngine.UI.Image`}]}")) + "]}]}";
            // Each entry is field:object, split on the colon; for example, btnGroup:Buttons gives
            // Name btnGroup and Object Buttons.
            string[] names = { "videoPrefab:Video", "bind:Bind", "image:Lion", "load:Load", "btnGroup:Buttons", "playIcon:playIcon", "panuseIcon:panuseIcon", "startIcon:startIcon", "stopIcon:stopIcon", "resetIcon:resetIcon", "error:Error" };
            string args = string.Join(",", names.Select(n => "{`Name`:`" + n.Split(':')[0] + "`,`Object`:`" + n.Split(':')[1] + "`}"));
            // One sprite per icon name, sized 10 to 14, so Icon reads back these asset names.
            string icons = string.Join(",", new[] { "playIcon", "panuseIcon", "startIcon", "stopIcon", "resetIcon" }.Select((n, i) => "{`type`:`Sprite`,`name`:`" + n + "`,`width`:" + (10 + i) + ",`height`:" + (10 + i) + "}"));
            // The Video prefab's m_path is pkg/intro.mp4 in the run's data folder, where the
            // downloaded video is expected.
            return "{`name`:`main`,`assets`:[" + icons + "],"
                + "`prefabs`:[{`name`:`Video`,`components`:[{`type`:`VideoPlaybackBehaviour`,`fields`:{`m_path`:`" + Path.Combine(data, "pkg", "intro.mp4") + "`}}]}],"
                + "`scenes`:[{`name`:`Main`,`objects`:[" + ui + ","
                + "{`name`:`Lion`,`components`:[{`type`:`Vuforia.ImageTargetBehaviour`,`fields`:{`mTrackableName`:`Lion`}}]},"
                + "{`name`:`Bind`,`children`:[{`name`:`position`,`position`:[0,0,1],`scale`:[2,2,2]}]},"
                + "{`name`:`Intro`,`components`:[" + Engine("`isDebug`:true,`args`:[" + args + "]") + "]}]}]}";
        }

        static VideoPlayerHelper.MediaState Video()
        {
            // Returns the state of the first VideoPlaybackBehaviour found; with none in the scene
            // the member access throws.
            return UnityEngine.Object.FindObjectOfType<VideoPlaybackBehaviour>().CurrentState;
        }

        static string Icon(string button)
        {
            return GameObject.Find(button).GetComponent<UnityEngine.UI.Image>().sprite.name;
        }

        [Fact]
        public void TheIntroScriptDownloadsTheVideoAndItsButtonsDriveIt()
        {
            string videos = Path.Combine(Path.GetTempPath(), "videos-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(videos);
            File.WriteAllBytes(Path.Combine(videos, "intro.mp4"), Movie(1));
            using (var server = new VideoServer.Server(videos))
            using (Run r = new Run())
            {
                Environment.SetEnvironmentVariable("VIDEO_SERVER", server.Address);
                r.File("pkg/configs.xml", Config).File("pkg/Main", IntroScene(r.Data));
                string o = r.Do("send ARStart GoToScene {'packagePath':'pkg/'}", "wait 0.5", "found Lion", "wait 0.3", "dump");
                // Once Lion is found, the local video matches the served one byte for byte, and
                // result.bytes holds four bytes.
                Assert.Equal(Movie(1), File.ReadAllBytes(Path.Combine(r.Data, "pkg", "intro.mp4")));
                Assert.Equal(4, File.ReadAllBytes(Path.Combine(r.Data, "pkg", "result.bytes")).Length);
                Assert.Contains("Lion [on]", o);
                Assert.Contains("Buttons [on]", o);
                Assert.Contains("Load [off]", o);

                // Taps land at each button's position plus 640, 360: 940 460 hits start, then 740
                // 460 hits play. Playback starts and the play button switches to the panuseIcon
                // sprite.
                r.Do("tap 940 460", "tap 740 460");
                // Child 0 of Bind is its position object, so the spawned video clone is child 1.
                Assert.Equal("Video(Clone)", GameObject.Find("Bind").transform.GetChild(1).name);
                Assert.Equal(VideoPlayerHelper.MediaState.PLAYING, Video());
                Assert.Equal("panuseIcon", Icon("play"));
                Assert.Equal("startIcon", Icon("start"));
                // After one second, a tap on play pauses the video at a position of at least 1.
                r.Do("wait 1", "tap 740 460");
                Assert.Equal(VideoPlayerHelper.MediaState.PAUSED, Video());
                Assert.True(UnityEngine.Object.FindObjectOfType<VideoPlaybackBehaviour>().VideoPlayer.GetCurrentPosition() >= 1);
                // 1140 460 hits reset, which plays again from under 0.5 s.
                r.Do("tap 1140 460");
                Assert.Equal(VideoPlayerHelper.MediaState.PLAYING, Video());
                Assert.True(UnityEngine.Object.FindObjectOfType<VideoPlaybackBehaviour>().VideoPlayer.GetCurrentPosition() < 0.5f);

                // Losing Lion removes the video object. Only the last dump is checked, so earlier
                // dumps with Buttons on do not count.
                o = r.Do("lost Lion", "wait 0.3", "dump");
                Assert.Null(UnityEngine.Object.FindObjectOfType<VideoPlaybackBehaviour>());
                Assert.Contains("Buttons [off]", o.Substring(o.LastIndexOf("dump>")));
            }
        }

        [Fact]
        public void TheVideoIsKeptByItsIdAndNoVideoAnywhereShowsTheServersMessage()
        {
            string videos = Path.Combine(Path.GetTempPath(), "videos-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(videos);
            using (var server = new VideoServer.Server(videos))
            using (Run r = new Run())
            {
                Environment.SetEnvironmentVariable("VIDEO_SERVER", server.Address);
                string local = Path.Combine(r.Data, "pkg", "intro.mp4"), open = "send ARStart GoToScene {'packagePath':'pkg/'}";
                r.File("pkg/configs.xml", Config).File("pkg/Main", IntroScene(r.Data));
                // With no video on the server and none on disk, the Error panel shows the server's
                // message, its ok button stays hidden and the card stays off.
                string o = r.Do(open, "wait 0.5", "dump");
                o = o.Substring(o.LastIndexOf("dump>"));
                Assert.Contains("Error [on]", o);
                Assert.Contains("ok [off]", o);
                Assert.Contains("Text(\"服务器上没有数据内，敬请期待\")", o);
                Assert.Contains("Lion [off]", o);

                File.WriteAllBytes(Path.Combine(videos, "intro.mp4"), Movie(1));
                r.Do(open, "wait 0.5");
                Assert.Equal(Movie(1), File.ReadAllBytes(local));
                // While the server still holds the same video, a changed local file is kept: the
                // next open leaves Movie(9) in place.
                File.WriteAllBytes(local, Movie(9));
                r.Do(open, "wait 0.5");
                Assert.Equal(Movie(9), File.ReadAllBytes(local));
                // A different video on the server replaces the local copy on the next open.
                File.WriteAllBytes(Path.Combine(videos, "intro.mp4"), Movie(2));
                r.Do(open, "wait 0.5");
                Assert.Equal(Movie(2), File.ReadAllBytes(local));

                // A reply that is no JSON, with no local video, shows its error and the retry button.
                File.WriteAllText(Path.Combine(videos, "page.html"), "<html>login</html>");
                File.Delete(local);
                // The trailing question mark turns whatever the script appends into a query, so
                // the reply is the HTML page instead of JSON.
                Environment.SetEnvironmentVariable("VIDEO_SERVER", server.Address + "/files/page.html?");
                o = r.Do(open, "wait 0.5", "dump");
                o = o.Substring(o.LastIndexOf("dump>"));
                Assert.Contains("Text(\"无法解析服务器数据，请稍后重试\")", o);
                Assert.Contains("ok [on]", o);
            }
        }
    }
}
