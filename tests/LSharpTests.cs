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
    string name; bool updated;
    public static ILSharpScriptInterface Create() { return new LSharpSengine(); }
    void Log(string s) { Debug.Log(""script "" + name + "" "" + s); }
    public GameObject GameObject { set { name = value.name; Log(""GameObject""); } }
    public GameObject ScEngine { set { Log(""ScEngine "" + (value.GetComponent<Assets.script.ScEngine.ScEngine>() != null)); } }
    public void Awake() { Log(""Awake""); }
    public void Start() { Log(""Start""); }
    public void Update() { if (!updated) Log(""Update""); updated = true; }
    public void OnEnable() { Log(""OnEnable""); }
    public void OnDisable() { }
    public void OnDestroy() { }
    public void OnRenderObject() { }
    public void OnCollisionEnter(Collision c) { Log(""hit "" + c.gameObject.name); }
    public void OnCollisionExit(Collision c) { }
    public void OnCollisionStay(Collision c) { }
    public void OnTriggerEnter(Collider c) { }
    public void OnTriggerExit(Collider c) { }
    public void OnTriggerStay(Collider c) { }
    public void OnTrackFound(TrackableBehaviour t) { Log(""found "" + t.TrackableName); }
    public void OnTrackLost(TrackableBehaviour t) { Log(""lost "" + t.TrackableName); }
}";

        static string Dll(string source)
        {
            var refs = ((string)AppContext.GetData("TRUSTED_PLATFORM_ASSEMBLIES")).Split(Path.PathSeparator).Select(p => MetadataReference.CreateFromFile(p));
            var c = CSharpCompilation.Create("CardScript", new[] { CSharpSyntaxTree.ParseText(source) }, refs, new CSharpCompilationOptions(OutputKind.DynamicallyLinkedLibrary));
            using (var ms = new MemoryStream())
            {
                var r = c.Emit(ms);
                Assert.True(r.Success, string.Join("\n", r.Diagnostics.Where(d => d.Severity == DiagnosticSeverity.Error)));
                return Convert.ToBase64String(ms.ToArray());
            }
        }

        static string Engine(string fields) { return "{`type`:`Assets.script.ScEngine.ScEngine`,`fields`:{`useScEngineType`:`LSharp`," + fields + "}}"; }

        [Fact]
        public void ACardScriptDllRunsOnTheEngineAndHearsItsCard()
        {
            using (Run r = new Run())
            {
                string bundle = "{`name`:`main`,`assets`:[{`type`:`TextAsset`,`name`:`script`,`base64`:`" + Dll(Script) + "`}],`scenes`:[{`name`:`Main`,`objects`:["
                    + "{`name`:`Card`,`components`:[{`type`:`Vuforia.ImageTargetBehaviour`,`fields`:{`mTrackableName`:`Lion`}},{`type`:`CybeVan.BinNew.StandHandle`}," + Engine("`scriptAsset`:`script`,`isUseFrameCall`:true") + "]},"
                    + "{`name`:`Quiet`,`components`:[" + Engine("`scriptAsset`:`script`") + "]}]}]}";
                r.File("pkg/configs.xml", Config).File("pkg/Main", bundle);
                string o = r.Do("send ARStart GoToScene {'packagePath':'pkg/'}", "wait 0.2", "found Lion", "lost Lion");
                string[] card = o.Split('\n').Where(l => l.StartsWith("log> script Card")).Select(l => l.Substring(17).Trim()).ToArray();
                Assert.Equal(new[] { "GameObject", "ScEngine True", "Awake", "OnEnable", "Start", "Update", "found Lion", "lost Lion" }, card);
                Assert.Contains("log> script Quiet Start", o);
                Assert.DoesNotContain("log> script Quiet Update", o);
            }
        }
    }
}
