/*
 * These tests build a temporary app folder for a fresh Run player and drive the player with text
 * commands such as send, wait, dump, found and lost. They then check the accumulated output text.
 * The folder holds a plain config.xml, bundle descriptions written as JSON and compressed under
 * app/caches by Pack, and a zipped image-target dataset. The script DLL inside each app bundle is
 * this test assembly, encoded in base64, so the engine loads the Tests.ElnoScript classes from it,
 * and their Debug.Log lines appear in the output as "log>" lines. Each test disposes its Run,
 * which sends quit.
 */
using System;
using System.IO;
using System.Text;
using Assets.CybeVan.BinManager;
using ElnoTor;
using ElnoTor.Event;
using ElnoTor.LSharp;
using ElnoTor.Sensor;
using General.Sensor;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The ElnoTor framework started by the native app's messages to SArFramework: an app folder
    /// with config.xml and its packages (bundles packed by the project's own packer) in caches/.
    /// </summary>
    public class ElnoTorTests
    {
        /// <summary>
        /// Both applications share the namespace demo and differ only by URI; LoadPrefab("demo",
        /// "second") relies on the second entry.
        /// </summary>
        internal const string Config = "<Root><Application><AppNameSpace>demo</AppNameSpace><AppUri>main</AppUri></Application>"
            + "<Application><AppNameSpace>demo</AppNameSpace><AppUri>second</AppUri></Application></Root>";

        /// <summary>
        /// The SyroRen_logo package: LogoBind binds namespace SyroRen, uri logo to the LogoUi
        /// prefab, whose clone the dumps report as "LogoUi(Clone)".
        /// </summary>
        const string Logo = "{`name`:`logo`,`prefabs`:["
            + "{`name`:`LogoBind`,`components`:[{`type`:`ElnoTor.Resource.SArResourceBind`,`fields`:{`nameSpace`:`SyroRen`,`uri`:`logo`,`bindResource`:`LogoUi`,`type`:`Prefab`}}]},"
            + "{`name`:`LogoUi`,`components`:[{`type`:`UnityEngine.UI.Text`,`fields`:{`text`:`logo`}}]}]}";

        /// <summary>The app: resources (loading screen, background, script DLL), script engine, Vuforia sensor, a script controller.</summary>
        /// <summary>children and assets: more objects under the app and more assets of its bundle (JSON, ` for ").</summary>
        internal static string App(string name, string script, string children = "", string assets = "")
        {
            // The name is used as the prefab name, appUri and resourceManager, so App("main", s)
            // yields a prefab main whose SyroRen points at uri main. children is inserted after
            // Controller inside the prefab's children array, and assets after the script asset, so
            // each must start with a comma. All backticks become double quotes only at the end.
            return ("{`name`:`" + name + "`,`prefabs`:[{`name`:`" + name + "`,`components`:["
            + "{`type`:`ElnoTor.SyroRen`,`fields`:{`screenDirection`:`LandscapeLeft`,`sensor`:`Sensor`,`appNamespace`:`demo`,`appUri`:`" + name + "`,`resourceManager`:`" + name + "`,`uiManager`:`loadui`,`backGround`:`bg`}},"
            + "{`type`:`ElnoTor.Resource.SArResourceManager`}],"
            + "`children`:["
            + "{`name`:`Res`,`components`:[{`type`:`ElnoTor.Resource.SArResource`,`fields`:{`resources`:["
            + "{`nameSpace`:`demo`,`uri`:`loadui`,`type`:`Prefab`,`isLocal`:true,`resouce`:`LoadUiBind`},"
            + "{`nameSpace`:`demo`,`uri`:`bg`,`type`:`Texture`,`isLocal`:true,`resouce`:`BgBind`},"
            + "{`nameSpace`:`demo`,`uri`:`script`,`type`:`TextAsset`,`isLocal`:true,`resouce`:`ScriptBind`}]}}],"
            + "`children`:[{`name`:`LoadUiBind`,`components`:[{`type`:`ElnoTor.Resource.SArResourceBind`,`fields`:{`nameSpace`:`demo`,`uri`:`loadui`,`bindResource`:`LoadUi`,`type`:`Prefab`}}]},"
            + "{`name`:`BgBind`,`components`:[{`type`:`ElnoTor.Resource.SArResourceBind`,`fields`:{`nameSpace`:`demo`,`uri`:`bg`,`bindResource`:`bg`,`type`:`Texture`}}]},"
            + "{`name`:`ScriptBind`,`components`:[{`type`:`ElnoTor.Resource.SArResourceBind`,`fields`:{`nameSpace`:`demo`,`uri`:`script`,`bindResource`:`script`,`type`:`TextAsset`}}]}]},"
            + "{`name`:`Engine`,`components`:[{`type`:`ElnoTor.LSharp.SArScalableFramework`,`fields`:{`script`:{`nameSpace`:`demo`,`uri`:`script`},`mainClassName`:`Tests.ElnoScript.Main`}}]},"
            + "{`name`:`Sensor`,`components`:[{`type`:`General.Sensor.VuforiaSensor`,`fields`:{`vuforiaPrefab`:`ARCamera`,`node`:[{`dataSetUri`:`Cards.unitypackage`,`images`:[{`id`:`lion01`,`imageName`:`Lion`},{`id`:`koala01`,`imageName`:`Koala`}]}]}}]},"
            + "{`name`:`Controller`,`components`:[{`type`:`ElnoTor.Controller.SArControllerScript`,`fields`:{`controllerClassName`:`Tests.ElnoScript.Controller`}}]}" + children + "]},"
            + "{`name`:`LoadUi`,`components`:[{`type`:`SyroRenLoadUi`,`fields`:{`backgroundImage`:`Bg`,`backUiText`:`Msg`,`progressBar`:`Bar`}}],"
            + "`children`:[{`name`:`Bg`,`components`:[{`type`:`UnityEngine.UI.Image`}]},{`name`:`Msg`,`components`:[{`type`:`UnityEngine.UI.Text`}]},{`name`:`Bar`,`components`:[{`type`:`UnityEngine.UI.Image`}]}]},"
            + "{`name`:`ARCamera`,`components`:[{`type`:`Vuforia.VuforiaBehaviour`}],`children`:[{`name`:`Camera`,`components`:[{`type`:`UnityEngine.Camera`}]}]}],"
            + "`assets`:[{`type`:`Texture2D`,`name`:`bg`,`width`:64,`height`:32},{`type`:`TextAsset`,`name`:`script`,`base64`:`" + script + "`}" + assets + "]}").Replace('`', '"');
        }

        /// <summary>
        /// File.Create overwrites, so tests call this after AppFolder to replace a package before
        /// Start.
        /// </summary>
        internal static void Pack(Run r, string relativeToData, string text)
        {
            // Paths are relative to the player's Data folder, like Run.File.
            string p = Path.Combine(r.Data, relativeToData);
            // File.Create does not create missing folders such as app/caches.
            Directory.CreateDirectory(Path.GetDirectoryName(p));
            // Backticks are turned into quotes before UTF-8 encoding, so callers write JSON with `
            // as in App.
            using (var input = new MemoryStream(Encoding.UTF8.GetBytes(text.Replace('`', '"'))))
            using (var output = File.Create(p))
                ZipInterface.CompressStream(input, output);
        }

        /// <summary>An app folder: config.xml, the logo, the apps main and second, the packed dataset Cards with the targets Lion and Koala.</summary>
        /// <summary>children and assets: more of the app main (see App).</summary>
        internal static Run AppFolder(string children = "", string assets = "")
        {
            // A new Run gives fresh temp folders and clears the package loaders' static sets.
            Run r = new Run();
            // The script asset is this very assembly, base64-encoded so it fits in a JSON string.
            string script = Convert.ToBase64String(File.ReadAllBytes(typeof(ElnoScript.Main).Assembly.Location));
            r.File("app/config.xml", Config);
            // Package files are named namespace_uri, matching the SyroRen/logo and demo/main pairs
            // the bundles and config name.
            Pack(r, "app/caches/SyroRen_logo", Logo);
            // Only main receives the extra children and assets; second is the plain app.
            Pack(r, "app/caches/demo_main", App("main", script, children, assets));
            Pack(r, "app/caches/demo_second", App("second", script));
            // The dataset XML is written in Root, outside Data, so the player sees only the zipped
            // package; its targets Lion and Koala match the imageName values in App's sensor node.
            string xml = Path.Combine(r.Root, "Cards.xml");
            File.WriteAllText(xml, "<QCARConfig><Tracking><ImageTarget name=\"Lion\" size=\"1 1\"/><ImageTarget name=\"Koala\" size=\"1 1\"/></Tracking></QCARConfig>");
            // ChangeExtension keeps the folder and base name, giving Cards.dat beside Cards.xml.
            File.WriteAllText(Path.ChangeExtension(xml, ".dat"), "dat");
            // The file name matches the sensor's dataSetUri, Cards.unitypackage.
            using (var s = File.Create(Path.Combine(r.Data, "app/caches/Cards.unitypackage"))) s.ZipDataSet(xml);
            return r;
        }

        /// <summary>
        /// packagePath "app" is the folder AppFolder writes under Data.
        /// </summary>
        internal const string Start = "send SArFramework AppStart {\"packagePath\":\"app\"}";

        [Fact]
        public void AppStartShowsTheLogoThenStartsTheAppAndTellsTheHost()
        {
            using (Run r = AppFolder())
            {
                // The loading screen shows its first text for a few frames, after the config upgrade.
                string o = r.Do(Start, "wait 0.5", "dump");
                // Polls for at most 20 × 0.05 s = 1 s more, stopping once the text is in; Output
                // accumulates, so o always holds everything so far.
                for (int i = 0; i < 20 && !o.Contains("正在初始化"); i++) o = r.Do("wait 0.05", "dump");
                // By the time the first loading text is shown, 102001 has reached the host, but
                // 101002 has not yet been sent.
                Assert.Contains("host> currentActivity.unityMessageHandler {\"SessionId\":\"-1\",\"Type\":\"102001\",\"pamram\":\"\"}", o);
                Assert.Contains("LogoUi(Clone) [on]", o);
                Assert.Contains("main [off]", o);
                Assert.Contains("Msg [on] pos=(0.00, 0.00, 0.00) scale=(1.00, 1.00, 1.00) {Text(\"正在初始化\")}", o);
                Assert.DoesNotContain("101002", o);
                // The loading screen shows the app's background, then its bar fills from empty to the last step; CommonUI comes back after it.
                Assert.Contains("Bg [on] pos=(0.00, 0.00, 0.00) scale=(1.00, 1.00, 1.00) {Image(texture 64x32)}", o);
                // Up to 40 more polls, or 2 s, until the last loading text shows.
                for (int i = 0; i < 40 && !o.Contains("正在进入"); i++) o = r.Do("wait 0.05", "dump");
                Assert.Contains("{Text(\"正在进入\")}", o);
                // Output holds every dump, so the search starts at the last "dump>" to test only
                // the current state.
                Assert.Contains("CommonUI [off]", o.Substring(o.LastIndexOf("dump>")));
                // Four more seconds let the load finish and the app start.
                o = r.Do("wait 4", "dump");
                Assert.Contains("CommonUI [on]", o.Substring(o.LastIndexOf("dump>")));
                Assert.Contains("host> currentActivity.unityMessageHandler {\"SessionId\":\"-1\",\"Type\":\"101002\",\"pamram\":\"\"}", o);
                Assert.Contains("LogoUi(Clone) [off]", o);
                // Both lines come from Main in the script DLL: its factory, then the Applictaion
                // setter naming the app.
                Assert.Contains("log> script main created", o);
                Assert.Contains("log> script main application main", o);
                Assert.Contains("main [on]", o);
                // Lion is the target named in Cards.xml and the sensor's images.
                Assert.Contains("Lion [on]", o);
                // Follows from screenDirection LandscapeLeft in App.
                Assert.Equal(ScreenOrientation.LandscapeLeft, Screen.orientation);
                Assert.DoesNotContain("Exception", o);
            }
            using (Run r = AppFolder())
            {
                // Overwrites the logo package after AppFolder and before Start.
                Pack(r, "app/caches/SyroRen_logo", "{`name`:`logo`,`prefabs`:[]}");   // a logo package with no assets
                // Even with an empty logo package, the app still starts and 101002 is sent within
                // 5 s.
                string o = r.Do(Start, "wait 5", "dump");
                Assert.Contains("\"Type\":\"101002\"", o);
                Assert.Contains("  main [on]", o.Substring(o.LastIndexOf("dump>")));
            }
        }

        [Fact]
        public void FoundAndLostOfATargetReachTheScriptControllerWithItsMeta()
        {
            using (Run r = AppFolder())
            {
                // The controller is active after 4.5 s; the sensor maps id lion01 to image Lion.
                string o = r.Do(Start, "wait 4.5", "found Lion", "lost Lion");
                // The output shows the meta's Id, its ImageName, then meta.Image.IsFound, which is
                // True during a found.
                Assert.Contains("log> script found lion01 Lion True", o);
                Assert.Contains("log> script lost lion01 Lion", o);
            }
            // Under a framework of version 1.0 a class of the local factory is a local controller: it hears each found once.
            const string local = ",{`name`:`Local`,`components`:[{`type`:`ElnoTor.Controller.SArControllerScript`,`fields`:{`controllerClassName`:`ElnoTor.Controller.ControllerUseState.SArControllerSimpleWithState`}}]}";
            using (Run r = AppFolder())
            {
                string script = Convert.ToBase64String(File.ReadAllBytes(typeof(ElnoScript.Main).Assembly.Location));
                // Replace hits only mainClassName, since the controller class ends in .Controller;
                // FirstMain reports version 1.0.
                Pack(r, "app/caches/demo_main", App("main", script, local).Replace("Tests.ElnoScript.Main", "Tests.ElnoScript.FirstMain"));
                r.Do(Start, "wait 4.5");
                // Logging is switched on right before the events, so the count covers the
                // framework's "Found event action run" lines.
                ElnoTor.Core.SArLog.Enable = true;
                string o = r.Do("found Lion", "lost Lion", "found Lion");
                // Two founds and one lost give exactly two matches, one for each found; the lost
                // adds none.
                Assert.Equal(2, System.Text.RegularExpressions.Regex.Matches(o, "Found event action run").Count);
            }
        }

        [Fact]
        public void RevAppMessageReachesEverySubscriberAndTheUserProfileIsKept()
        {
            using (Run r = AppFolder())
            {
                var heard = new System.Collections.Generic.List<string>();
                // Records each message as session|type|platform|pamram.
                SArFramework.OnRevMessageDelegate listen = (session, type, platform, pamram) => heard.Add(session + "|" + type + "|" + platform + "|" + pamram);
                // OnRevMessage is static, so the handler is removed in finally to keep it out of
                // later tests in this process.
                SArFramework.OnRevMessage += listen;
                try
                {
                    // The second message has no SessionId or platform and a non-numeric Type.
                    r.Do(Start, "wait 0.2",
                        "send SArFramework RevAppMessage {\"Type\":\"202001\",\"SessionId\":\"7\",\"platform\":\"android\",\"pamram\":{\"UserId\":\"u1\",\"UserName\":\"Ann\",\"integral\":\"42\"}}",
                        "send SArFramework RevAppMessage {\"Type\":\"x\",\"pamram\":{\"UserId\":\"u2\"}}");
                }
                finally { SArFramework.OnRevMessage -= listen; }
                // The profile stays that of the first message even though the second carries
                // UserId u2.
                Assert.Equal("u1", SArFramework.UserId);
                Assert.Equal("Ann", SArFramework.UserName);
                // integral arrives as the string "42" and is read as the int 42.
                Assert.Equal(42, SArFramework.UserIntegral);
                // The second message reaches the handler with an empty session, Type -1 instead of
                // "x", and an empty platform. pamram arrives as its JSON text.
                Assert.Equal(new[] { "7|202001|android|{\"UserId\":\"u1\",\"UserName\":\"Ann\",\"integral\":\"42\"}", "|-1||{\"UserId\":\"u2\"}" }, heard);
            }
        }

        [Fact]
        public void LoadPrefabSwitchesToAnotherAppOfTheConfig()
        {
            using (Run r = AppFolder())
            {
                // Five seconds let main start fully before the switch.
                r.Do(Start, "wait 5");
                SArFramework.Instance.LoadPrefab("demo", "second");
                string o = r.Do("wait 0.5", "dump");
                // The logo screen shows again while second loads.
                Assert.Contains("LogoUi(Clone) [on]", o);
                // main is missing from the latest dump altogether, not just hidden.
                Assert.DoesNotContain("  main [", o.Substring(o.LastIndexOf("dump>")));
                o = r.Do("wait 4", "dump");
                Assert.Contains("  second [on]", o.Substring(o.LastIndexOf("dump>")));
            }
        }

        [Fact]
        public void AResourceLoadsItsEntityFromItsPackageAndFreesItOnClean()
        {
            using (Run r = AppFolder())
            {
                // At 0.8 s the logo resource has loaded.
                r.Do(Start, "wait 0.8");
                // Passing true includes inactive objects; the first SArResource found is the one
                // holding logo.
                var res = SArFramework.Instance.gameObject.GetComponentsInChildren<ElnoTor.Resource.SArResource>(true)[0];
                Assert.True(res.IsLoad("logo"));
                res.Clean();
                Assert.False(res.IsLoad("logo"));
                // The returned string equals r.Output, so the index taken from r.Output applies to
                // it.
                Assert.DoesNotContain("LogoBind", r.Do("wait 0.1", "dump").Substring(r.Output.LastIndexOf("dump>")));
                // Resotre is a coroutine; it only advances while frames run, hence the wait after
                // it.
                SArTaskManagerRun(res.Resotre());
                r.Do("wait 0.5");
                // The entity of logo is the object named by bindResource, LogoUi.
                Assert.Equal("LogoUi", res.GetGameObject("logo").name);
            }
        }

        /// <summary>
        /// Hands a coroutine to SArTaskManager so it runs with the player's frames.
        /// </summary>
        static void SArTaskManagerRun(System.Collections.IEnumerator e) { ElnoTor.Core.SArTaskManager.Run(e); }
    }
}

namespace Tests.ElnoScript
{
    /// <summary>The app's script DLL (this assembly, loaded again by the script engine): its main class.</summary>
    public class Main : ISArScalableFramwork
    {
        /// <summary>
        /// The engine creates the main class through this static factory, which logs "script main
        /// created".
        /// </summary>
        public static ISArScalableFramwork CreateInstance() { Debug.Log("script main created"); return new Main(); }
        /// <summary>
        /// Version 2.0; FirstMain gives 1.0 for the local-controller case.
        /// </summary>
        public float Verision { get { return 2.0f; } }
        /// <summary>
        /// Logs the app's name, giving "script main application main".
        /// </summary>
        public SyroRen Applictaion { set { Debug.Log("script main application " + (value == null ? "null" : value.name)); } }
    }

    /// <summary>A main class of framework version 1.0.</summary>
    public class FirstMain : ISArScalableFramwork
    {
        public static ISArScalableFramwork CreateInstance() { return new FirstMain(); }
        public float Verision { get { return 1.0f; } }
        public SyroRen Applictaion { set { } }
    }

    /// <summary>A script controller: tells what the sensor found and lost.</summary>
    public class Controller : ISArScriptController
    {
        /// <summary>
        /// Every setter ignores its value and EventInfo is empty; only the sensor callbacks and
        /// messages log.
        /// </summary>
        public static ISArScriptController CreateInstance() { return new Controller(); }
        public SyroRen Applictaon { set { } }
        public GameObject ControllerGameObject { set { } }
        public SArEvent[] Events { set { } }
        public string[] EventInfo { get { return new string[0]; } }
        public ISArEventArg EventArg { set { } }
        /// <summary>
        /// meta is indexed by "Id" and "ImageName", giving "lion01 Lion" for the Lion target.
        /// </summary>
        public void OnSensorLost(ISArSensor sensor, SArMetaInf meta) { Debug.Log("script lost " + meta["Id"] + " " + meta["ImageName"]); }
        public void OnSensorFound(ISArSensor sensor, SArMetaInf meta) { Debug.Log("script found " + meta["Id"] + " " + meta["ImageName"] + " " + meta.Image.IsFound); }
        public void SendMessageStr(string message) { Debug.Log("script str " + message); }
        public void SendMessageInt(int value) { Debug.Log("script int " + value); }
    }
}
