/*
 * Runs Lua card scripts on ScEngine in Ulua mode inside the player. It checks that lifecycle and
 * tracking callbacks reach the script, that scripts can use the program's static classes and
 * ARStandInput gesture events, and that script errors are logged without stopping the player. Card
 * builds an object with an image target, a StandHandle and the engine, taking its script either
 * from a same-named TextAsset or inline as scriptText. Bundle puts those objects into scene Main
 * beside one TextAsset. xUnit calls Dispose after each test, clearing the RemoteIdRequest
 * singleton and its host-message handler.
 */
using System.Text.RegularExpressions;
using System.Reflection;
using Assets.Script.CybeVan.Adapter;
using CybeVan.Core.Tool;
using CybeVan.BinNew;
using Xunit;

namespace Tests
{
    /// <summary>Card scripts in Lua: an object with ScEngine (Ulua) in a scene bundle, driven by found/lost.</summary>
    public class UluaCardTests : System.IDisposable
    {
        // Every StandHandle's waiting screen asks RemoteIdRequest for its package, and that singleton then hears
        // every later host message of this process; forget it, as a fresh start of the program does.
        public void Dispose()
        {
            // Removes from the static OnRevMessage event each delegate whose target is the current
            // singleton and writes the event back. It then clears the singleton instance; other
            // handlers on the event stay attached.
            const BindingFlags S = BindingFlags.NonPublic | BindingFlags.Static;
            FieldInfo inst = typeof(Singletion<RemoteIdRequest>).GetField("instance", S), ev = typeof(SystemMessageHandle).GetField("OnRevMessage", S);
            object req = inst.GetValue(null);
            System.Delegate all = (System.Delegate)ev.GetValue(null);
            if (all != null) foreach (System.Delegate d in all.GetInvocationList()) if (d.Target == req) all = System.Delegate.Remove(all, d);
            ev.SetValue(null, all);
            inst.SetValue(null, null);
        }

        const string Config = "<package><sceneName>Main</sceneName></package>";

        // A card of the scene: image target `target`, its StandHandle, and ScEngine running `script` (its TextAsset, or its text).
        static string Card(string name, string target, string script, bool asAsset)
        {
            // The script is JSON-encoded so its quotes and newlines survive inside the scriptText
            // field.
            string text = System.Text.Json.JsonSerializer.Serialize(script);
            return "{`name`:`" + name + "`,`components`:[{`type`:`Vuforia.ImageTargetBehaviour`,`fields`:{`mTrackableName`:`" + target + "`}},"
                + "{`type`:`CybeVan.BinNew.StandHandle`},{`type`:`Assets.script.ScEngine.ScEngine`,`fields`:{`useScEngineType`:`Ulua`,`isUseFrameCall`:true,"
                + (asAsset ? "`scriptAsset`:`" + name + "`" : "`scriptText`:" + text) + "}}]}";
        }

        static string Bundle(string assetName, string assetScript, params string[] objects)
        {
            // A null script becomes an empty TextAsset, so bundles whose cards all use inline text
            // still carry their one asset.
            return "{`name`:`main`,`assets`:[{`type`:`TextAsset`,`name`:`" + assetName + "`,`text`:" + System.Text.Json.JsonSerializer.Serialize(assetScript ?? "") + "}],"
                + "`scenes`:[{`name`:`Main`,`objects`:[" + string.Join(",", objects) + "]}]}";
        }

        [Fact]
        public void CardScriptRunsOnStartFrameFoundAndLostAndUsesTheLibs()
        {
            const string script = @"
local frames = 0
function Awake() StaticValue.sendMsg('awake ' .. gameObject.name .. ' ' .. ScEngine.name) end
function Start() StaticValue.sendMsg('start lock=' .. tostring(StaticValue.isLock)); ModelShow.loadSceneId = 7 end
function Update() frames = frames + 1 end
function OnTrackFound(t) StaticValue.sendMsg('found ' .. t.TrackableName .. ' scene ' .. ModelShow.loadSceneId .. ' frames>0 ' .. tostring(frames > 0)) end
function OnTrackLost(t) StaticValue.isLock = true; StaticValue.sendMsg('lost ' .. t.TrackableName) end
";
            using (Run r = new Run())
            {
                // isLock and loadSceneId are static and outlive the run, so isLock is set before
                // the run and reset after it.
                StaticValue.isLock = false;
                r.File("pkg/configs.xml", Config).File("pkg/Main", Bundle("Card", script, Card("Card", "Lion", script, true)));
                string o = r.Do("send ARStart GoToScene {'packagePath':'pkg/'}", "wait 0.2", "found Lion", "lost Lion");
                Assert.Contains("host> currentActivity.unityMessageHandler awake Card Card", o);
                // The Replace call lets the boolean match in either case.
                Assert.Contains("host> currentActivity.unityMessageHandler start lock=False", o.Replace("false", "False"));
                // "scene 7" shows that OnTrackFound reads the value Start wrote, and "frames>0
                // true" shows that Update ran before the card was found.
                Assert.Contains("host> currentActivity.unityMessageHandler found Lion scene 7 frames>0 true", o);
                Assert.Contains("host> currentActivity.unityMessageHandler lost Lion", o);
                Assert.True(StaticValue.isLock);
                Assert.Equal(7UL, ModelShow.loadSceneId);
                StaticValue.isLock = false;
            }
        }

        [Fact]
        public void ALuaFunctionAddedToAnARStandInputEventIsCalledOnThatGestureUntilRemoved()
        {
            const string script = @"
local input
local function onClick(p) StaticValue.sendMsg('click ' .. p.x .. ' stop=' .. tostring(input.Stop)) end
function Start() input = ARStandInput.Instance; input.OnClick = input.OnClick + onClick end
function OnTrackLost(t) input.OnClick = input.OnClick - onClick end
";
            using (Run r = CybeVanCardsTests.Fresh())
            {
                r.File("pkg/configs.xml", Config).File("pkg/Main", Bundle("x", null, CybeVanCardsTests.Camera, CybeVanCardsTests.Touch, Card("Card", "Lion", script, false)));
                string o = r.Do("send ARStart GoToScene {'packagePath':'pkg/'}", "wait 0.2", "found Lion", "tap 100 600", "wait 0.1");
                // The tap at x 100 reaches onClick with its position, and input.Stop reads false
                // at that moment.
                Assert.Contains("host> currentActivity.unityMessageHandler click 100 stop=false", o);
                o = r.Do("lost Lion", "tap 100 600", "wait 0.1");
                // Because onClick is removed on lost, the later tap adds no click line; the count
                // expects only the one from the first tap.
                Assert.Single(Regex.Matches(o, "unityMessageHandler click"));
            }
        }

        [Fact]
        public void LuaErrorsAreLoggedAndThePlayerGoesOn()
        {
            // The missing closing parenthesis makes this chunk fail to load, so its Start never
            // runs.
            const string broken = "function Start( StaticValue.sendMsg('never') end";
            const string script = "function OnTrackFound(t) StaticValue.isLock = 'yes' end\nfunction OnTrackLost(t) StaticValue.sendMsg('still here') end";
            using (Run r = new Run())
            {
                r.File("pkg/configs.xml", Config).File("pkg/Main", Bundle("x", null, Card("Broken", "Tiger", broken, false), Card("Card", "Lion", script, false)));
                string o = r.Do("send ARStart GoToScene {'packagePath':'pkg/'}", "wait 0.2", "found Lion", "lost Lion", "found Tiger", "dump");
                Assert.Contains("Broken:1:", o);
                // Assigning a string to the boolean isLock raises a Lua error on found, yet
                // OnTrackLost still runs and sends its message.
                Assert.Contains("Card:1: bad argument #2 (boolean expected, got string)", o);
                Assert.Contains("host> currentActivity.unityMessageHandler still here", o);
                Assert.DoesNotContain("never", o);
                // The broken card's object is still shown as on after found Tiger.
                Assert.Contains("Broken [on]", o);
            }
        }
    }
}
