/*
 * Runs the player against packages written by the project's packer, and checks the messages it
 * sends the host and the scene it dumps. Each test packs .bin files into r.Data, writes a
 * configs.xml naming a binId, sends GoToScene, plays the host's replies with Reply, and reads the
 * log that r.Do returns. In these tests the player reports a local id with 1010013 or asks for it
 * with 1010010. The host answers with a version (1010014), a download state (1010012) or a file
 * path (1010011), and a failure reaches the host as what -1. The card tests add an image target
 * whose found and lost commands show, hide and reuse a downloaded model.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using CybeVan.BinNew;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>Content packages by id: configs.xml's binId, .bin files made by the project's own packer (BinNode).</summary>
    public class BinNewTests
    {

        /// <summary>A fresh app start: no waiting screen from an earlier test's player (its load may have been cut off with it).</summary>
        public BinNewTests()
        {
            // These static fields persist across tests run in one process, so they are cleared
            // through reflection before each test.
            foreach (string f in new[] { "waitUi", "loadUiCoroutine" })
                typeof(Assets.Test.WaitUi).GetField(f, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
        }

        /// <summary>
        /// Lets JSON here be written with backticks for double quotes, e.g. {`a`:1} becomes
        /// {"a":1}; single-quoted text such as Start is left alone.
        /// </summary>
        static string Json(string s) { return s.Replace('`', '"'); }

        /// <summary>A model package: prefab poses taken from objects made here; the bundle is a JSON bundle text.</summary>
        internal static void PackModel(Run r, string file, ulong id, int mainv, int v, string bundle, bool inTarget, params (string name, Vector3 pos, bool on)[] poses)
        {
            PackModel(r, file, id, mainv, v, bundle, inTarget, null, poses);
        }

        /// <summary>The same, for a package that references the packages refs.</summary>
        internal static void PackModel(Run r, string file, ulong id, int mainv, int v, string bundle, bool inTarget, List<ulong> refs, params (string name, Vector3 pos, bool on)[] poses)
        {
            // Reads r.Player and discards it, so that getter runs before the pose objects below
            // are created.
            r.Player.ToString();
            List<GameObject> objs = new List<GameObject>();
            // Each pose's active flag is what later dumps show as [on] or [off], e.g. LionPoses
            // gives Cub [off] at (0, 0, 5).
            foreach (var p in poses) { GameObject g = new GameObject(p.name); g.transform.position = p.pos; g.SetActive(p.on); objs.Add(g); }
            Pack(r, file, new BinNode(inTarget, id, mainv, v, refs, objs.ToArray()), bundle);
            // Removing the temporary objects at once leaves only the player's loaded copies in
            // later dumps, as the single Lion counted in the card test needs.
            foreach (GameObject g in objs) Object.DestroyImmediate(g);
        }

        internal static void Pack(Run r, string file, BinNode node, string bundle)
        {
            string path = Path.Combine(r.Data, file);
            // File.Create does not make missing folders, so the package's folder under r.Data is
            // created first.
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            // WriteToStream takes the bundle as a file path, so the text goes through one file
            // under r.Root that each Pack overwrites.
            string tmp = Path.Combine(r.Root, "bundle.json");
            File.WriteAllText(tmp, Json(bundle));
            using (FileStream fs = File.Create(path)) node.WriteToStream(fs, tmp);
        }

        /// <summary>The native app's answer about a package id.</summary>
        internal static string Reply(int type, ulong id, string data)
        {
            // Example: Reply(1010012, 502, "`state`:1") gives send ImportMessage recvMsg
            // {"type":1010012,"platform":"android","data":{"sessionId":"502","state":1}}; data is
            // spliced in as raw members, so it uses backticks too.
            return Json("send ImportMessage recvMsg {`type`:" + type + ",`platform`:`android`,`data`:{`sessionId`:`" + id + "`," + data + "}}");
        }

        /// <summary>
        /// Example: Go(612, "&lt;uiId&gt;610&lt;/uiId&gt;") gives
        /// &lt;package&gt;&lt;binId&gt;612&lt;/binId&gt;&lt;uiId&gt;610&lt;/uiId&gt;&lt;/package&gt;.
        /// </summary>
        static string Go(ulong binId, string more = "") { return "<package><binId>" + binId + "</binId>" + more + "</package>"; }
        const string Start = "send ARStart GoToScene {'packagePath':'pkg/'}";
        /// <summary>
        /// Lion has a child Mane that comes from the bundle alone, while the packed poses place
        /// Lion and Cub.
        /// </summary>
        const string Lion = "{`name`:`lionb`,`prefabs`:[{`name`:`Lion`,`children`:[{`name`:`Mane`}]},{`name`:`Cub`}]}";
        static readonly (string, Vector3, bool)[] LionPoses = { ("Lion", new Vector3(1, 2, 3), true), ("Cub", new Vector3(0, 0, 5), false) };
        /// <summary>
        /// Regex.Escape makes characters such as [ in "Lion [" count literally; matches do not
        /// overlap.
        /// </summary>
        static int Count(string s, string part) { return Regex.Matches(s, Regex.Escape(part)).Count; }

        [Fact]
        public void ALocalModelPackageIsShownWithItsStoredPoses()
        {
            using (Run r = new Run())
            {
                PackModel(r, "pkg/lion.bin", 501, 1, 0, Lion, false, LionPoses);
                r.File("pkg/configs.xml", Go(501));
                string o = r.Do(Start, "wait 0.2");
                // A local file for the id is reported to the host instead of being downloaded.
                Assert.Contains("host> currentActivity.unityMessageHandler {'what':1010013,'data':{'sessionId':'501','Id':'501'}}", o);
                // The host's version equals the packed one (main 1, version 0), so the local copy
                // is shown and no 1010010 request appears.
                o = r.Do(Reply(1010014, 501, "`mainVersion`:`1`,`version`:`0`"), "wait 0.3", "dump");
                Assert.Contains("Lion [on] pos=(1.00, 2.00, 3.00)", o);
                Assert.Contains("Mane [on]", o);
                Assert.Contains("Cub [off] pos=(0.00, 0.00, 5.00)", o);
                Assert.DoesNotContain("1010010", o);
            }
        }

        [Fact]
        public void APackageWithoutABinIdAfterOneWithItLoadsItsScene()
        {
            using (Run r = new Run())
            {
                // Id 507 has no file anywhere, while next/ names only the scene Main, read from
                // the next/Main bundle.
                r.File("pkg/configs.xml", Go(507)).File("next/configs.xml", "<package><sceneName>Main</sceneName></package>")
                    .File("next/Main", "{`name`:`next`,`scenes`:[{`name`:`Main`,`objects`:[{`name`:`Cube`}]}]}");
                r.Do(Start, "wait 0.2");
                string o = r.Do("send ARStart GoToScene {'packagePath':'next/'}", "wait 0.3", "dump");
                Assert.Contains("Cube [on]", o);
                // One download request at most: the package without a binId adds none of its own.
                Assert.Single(Regex.Matches(o, "host> .*1010010"));
            }
        }

        [Fact]
        public void AnIdNotPresentIsAskedOfTheHostAndItsFileLoaded()
        {
            using (Run r = new Run())
            {
                // The file sits under down/, not pkg/, so the player has no local copy of 502.
                PackModel(r, "down/x.bin", 502, 1, 0, Lion, false, LionPoses);
                r.File("pkg/configs.xml", Go(502));
                string o = r.Do(Start, "wait 0.2");
                Assert.Contains("{'what':1010010,'data':{'sessionId':'502','Id':'502','mainVesion':'0','version':'0'}}", o);
                Assert.DoesNotContain("1010013", o);
                // The host reports the download state, then the finished file's path, from which
                // the package is loaded.
                o = r.Do(Reply(1010012, 502, "`state`:1"), Reply(1010011, 502, "`path`:`" + Path.Combine(r.Data, "down/x.bin") + "`"), "wait 0.3", "dump");
                Assert.Contains("Lion [on] pos=(1.00, 2.00, 3.00)", o);
                Assert.DoesNotContain("'what':-1", o);
            }
        }

        [Theory]
        [InlineData("state", "`state`:-1")]
        [InlineData("path", "`path`:``")]
        [InlineData("damaged", "`path`:`DAMAGED`")]
        public void AFailedDownloadTellsTheHost(string how, string data)
        {
            using (Run r = new Run())
            {
                PackModel(r, "down/x.bin", 504, 1, 0, Lion, false, LionPoses);
                string damaged = Path.Combine(r.Data, "down/x.bin");
                // Flips one byte near the end and one at offset 100, then drops the last byte;
                // only the damaged case hands this file to the player.
                byte[] b = File.ReadAllBytes(damaged); b[b.Length - 3] ^= 0x5a; b[100] ^= 0x11; File.WriteAllBytes(damaged, b.Take(b.Length - 1).ToArray());
                r.File("pkg/configs.xml", Go(504));
                // state sends a download state of -1, path an empty path and damaged the spoiled
                // file's path; each must tell the host -1 and show no Lion.
                string o = r.Do(Start, "wait 0.2", Reply(how == "state" ? 1010012 : 1010011, 504, data.Replace("DAMAGED", damaged)), "wait 0.3", "dump");
                Assert.Contains("host> currentActivity.unityMessageHandler {'what':-1,'data':''}", o);
                Assert.DoesNotContain("Lion [", o);
                if (how == "damaged") Assert.False(File.Exists(damaged));
            }
        }

        [Fact]
        public void ANewerVersionIsDownloadedAndReplacesTheLocalFile()
        {
            using (Run r = new Run())
            {
                // The local copy is version 2 and the host reports 3, so the newer one is asked
                // for despite the local file.
                PackModel(r, "pkg/lion.bin", 505, 1, 2, Lion, false, LionPoses);
                // Lion at (7, 7, 7) shows which copy was loaded.
                PackModel(r, "down/new.bin", 505, 1, 3, Lion, false, ("Lion", new Vector3(7, 7, 7), true));
                byte[] fresh = File.ReadAllBytes(Path.Combine(r.Data, "down/new.bin"));
                r.File("pkg/configs.xml", Go(505));
                string o = r.Do(Start, "wait 0.2", Reply(1010014, 505, "`mainVersion`:`1`,`version`:`3`"), "wait 0.2");
                Assert.Contains("{'what':1010010,'data':{'sessionId':'505'", o);
                o = r.Do(Reply(1010011, 505, "`path`:`" + Path.Combine(r.Data, "down/new.bin") + "`"), "wait 0.3", "dump");
                Assert.Contains("Lion [on] pos=(7.00, 7.00, 7.00)", o);
                // The download replaces the local file byte for byte and is removed from down/.
                Assert.Equal(fresh, File.ReadAllBytes(Path.Combine(r.Data, "pkg/lion.bin")));
                Assert.False(File.Exists(Path.Combine(r.Data, "down/new.bin")));
            }
            using (Run r = new Run())
            {
                PackModel(r, "pkg/lion.bin", 505, 1, 2, Lion, false, LionPoses);
                r.File("pkg/configs.xml", Go(505));
                // A failed update keeps the local file.
                string o = r.Do(Start, "wait 0.2", Reply(1010014, 505, "`mainVersion`:`1`,`version`:`3`"), "wait 0.2", Reply(1010012, 505, "`state`:-1"), "wait 0.3", "dump");
                Assert.Contains("Lion [on] pos=(1.00, 2.00, 3.00)", o);
                // With a local copy still shown, the failed update sends no -1, unlike a first
                // download in AFailedDownloadTellsTheHost.
                Assert.DoesNotContain("'what':-1", o);
            }
        }

        [Fact]
        public void ASceneWithDatasetsLoadsItsSceneAndWritesTheDatasets()
        {
            using (Run r = new Run())
            {
                r.File("src/Cards.xml", "<QCARConfig/>").File("src/Cards.dat", "DAT");
                r.Player.ToString();
                // Only Cards.xml is named as a dataset, yet Cards.dat is written with it below.
                Pack(r, "pkg/scene.bin", new BinNode("Main", 506, 1, 0, null, new List<string> { Path.Combine(r.Data, "src/Cards.xml") }),
                    "{`name`:`sceneb`,`scenes`:[{`name`:`Main`,`objects`:[{`name`:`Stage`,`position`:[0,1,0]}]}]}");
                r.File("pkg/configs.xml", Go(506));
                string o = r.Do(Start, "wait 0.2", Reply(1010014, 506, "`mainVersion`:`1`,`version`:`0`"), "wait 0.3", "dump");
                Assert.Contains("Stage [on] pos=(0.00, 1.00, 0.00)", o);
                Assert.DoesNotContain("1010010", o);
                Assert.Equal("DAT", File.ReadAllText(Path.Combine(r.Data, "pkg/Cards.dat")));
                Assert.Equal("<QCARConfig/>", File.ReadAllText(Path.Combine(r.Data, "pkg/Cards.xml")));
                // The dataset path is kept relative to the data folder, as pkg/Cards.xml.
                Assert.Equal(new[] { "pkg/Cards.xml" }, StaticValue.dataSetPath);
            }
        }

        /// <summary>Starts package 612, a scene whose card LionT asks for the package requestId, with the WaitUi of package 610.</summary>
        static void Cards(Run r, ulong requestId)
        {
            PackModel(r, "pkg/ui.bin", 610, 1, 0, "{`name`:`uib`,`prefabs`:[{`name`:`WaitUi`}]}", false, ("WaitUi", new Vector3(0, 0, 9), true));
            // LionCard's ImageTargetBehaviour has trackable name LionT, so found and lost LionT
            // reach it; StandHandle's requestId names the package the card asks for.
            Pack(r, "pkg/scene.bin", new BinNode("Cards", 612, 1, 0, null), "{`name`:`cardsb`,`scenes`:[{`name`:`Cards`,`objects`:[{`name`:`LionCard`,`components`:["
                + "{`type`:`Vuforia.ImageTargetBehaviour`,`fields`:{`mTrackableName`:`LionT`}},{`type`:`CybeVan.BinNew.StandHandle`,`fields`:{`requestId`:`" + requestId + "`}}]}]}]}");
            r.File("pkg/configs.xml", Go(612, "<uiId>610</uiId>"));
            r.Do(CardsStart);
        }
        /// <summary>
        /// Both versions match their packed ones, so nothing is downloaded before the card is
        /// found.
        /// </summary>
        static readonly string[] CardsStart = { Start, "wait 0.2", Reply(1010014, 612, "`mainVersion`:`1`,`version`:`0`"), "wait 1", Reply(1010014, 610, "`mainVersion`:`1`,`version`:`0`") };

        [Fact]
        public void ACardWhosePackageIsASceneWithDatasetsLoadsItAndHasNoReferencesToFetch()
        {
            using (Run r = new Run())
            {
                r.File("src/Cards.xml", "<QCARConfig/>").File("src/Cards.dat", "DAT");
                Cards(r, 613);
                // Packed only after the start and under down/, so 613 exists only as a download.
                Pack(r, "down/scene.bin", new BinNode("Main", 613, 1, 0, null, new List<string> { Path.Combine(r.Data, "src/Cards.xml") }), "{`name`:`sceneb`,`scenes`:[{`name`:`Main`,`objects`:[{`name`:`Stage`}]}]}");
                string o = r.Do("found LionT", "wait 0.2", Reply(1010011, 613, "`path`:`" + Path.Combine(r.Data, "down/scene.bin") + "`"), "wait 0.5", "dump");
                Assert.Contains("Stage [on]", o);
                Assert.Equal("DAT", File.ReadAllText(Path.Combine(r.Data, "pkg/Cards.dat")));
                Assert.DoesNotContain("Exception", o);
            }
        }

        [Fact]
        public void ACardLoadsItsPackageUnderTheCardWithTheWaitUiAndCachesItWhenLost()
        {
            using (Run r = new Run())
            {
                // Packed with inTarget true and references 620 and 621; both poses are active,
                // unlike LionPoses.
                PackModel(r, "down/lion.bin", 611, 1, 0, Lion, true, new List<ulong> { 620, 621 }, ("Lion", new Vector3(1, 2, 3), true), ("Cub", new Vector3(0, 0, 5), true));
                // Path replies for the referenced packages, prepared before their files are packed
                // and replayed after each load.
                string[] refs = { Reply(1010011, 620, "`path`:`" + Path.Combine(r.Data, "down/fur.bin") + "`"), Reply(1010011, 621, "`path`:`" + Path.Combine(r.Data, "down/paw.bin") + "`"), "wait 0.3" };
                PackModel(r, "down/fur.bin", 620, 1, 0, "{`name`:`furb`,`prefabs`:[{`name`:`Fur`}]}", false, ("Fur", Vector3.zero, true));
                PackModel(r, "down/paw.bin", 621, 1, 0, "{`name`:`pawb`,`prefabs`:[{`name`:`Paw`}]}", false, ("Paw", Vector3.zero, true));
                Cards(r, 611);
                string o = r.Do("found LionT", "wait 0.2", "dump");
                Assert.Contains("{'what':1010010,'data':{'sessionId':'611'", o);
                // While the download is pending, the WaitUi shows at its packed pose.
                Assert.Contains("WaitUi [on] pos=(0.00, 0.00, 9.00)", o);
                o = r.Do(Reply(1010011, 611, "`path`:`" + Path.Combine(r.Data, "down/lion.bin") + "`"), "wait 0.3", "dump");
                string shown = o.Substring(o.LastIndexOf("dump>"));
                // The inTarget model is a child of the card, indented one level below LionCard.
                Assert.Contains("  LionCard [on] pos=(0.00, 0.00, 0.00) scale=(1.00, 1.00, 1.00) {ImageTargetBehaviour, StandHandle}\n    Lion [on] pos=(1.00, 2.00, 3.00)", shown.Replace("\r", ""));
                Assert.Contains("WaitUi [off]", shown);
                // Loading 611 then asks the host for each referenced package.
                Assert.Contains("{'what':1010010,'data':{'sessionId':'620'", o);
                Assert.Contains("{'what':1010010,'data':{'sessionId':'621'", o);
                Assert.DoesNotContain("Exception", r.Do(refs));

                o = r.Do("lost LionT", "wait 0.1", "dump");
                string lost = o.Substring(o.LastIndexOf("dump>")).Replace("\r", "");
                // Losing the card deactivates the model and moves it to the top level, leaving the
                // card without children.
                Assert.Contains("\n  Lion [off]", lost);
                Assert.Contains("\n  Cub [off]", lost);
                Assert.DoesNotContain("{ImageTargetBehaviour, StandHandle}\n    ", lost);

                o = r.Do("found LionT", "wait 0.2", "dump");
                string again = o.Substring(o.LastIndexOf("dump>")).Replace("\r", "");
                // Finding the card again returns the same copy under the card, active with its
                // poses and not duplicated.
                Assert.Contains("    Lion [on] pos=(1.00, 2.00, 3.00)", again);
                Assert.Equal(1, Count(again, "Lion ["));
                Assert.Contains("    Cub [on] pos=(0.00, 0.00, 5.00)", again);
                // The cached copy means the host was asked for 611 only once.
                Assert.Equal(1, Count(o, "host> currentActivity.unityMessageHandler {'what':1010010,'data':{'sessionId':'611'"));

                r.Do("lost LionT");
                // After a fresh start, the card again shows the WaitUi and needs another path
                // reply before Lion appears.
                r.Do(CardsStart);
                o = r.Do("found LionT", "wait 0.2", "dump");
                Assert.Contains("WaitUi [on] pos=(0.00, 0.00, 9.00)", o.Substring(o.LastIndexOf("dump>")));
                o = r.Do(Reply(1010011, 611, "`path`:`" + Path.Combine(r.Data, "down/lion.bin") + "`"), "wait 0.3", "dump");
                Assert.Contains("    Lion [on] pos=(1.00, 2.00, 3.00)", o.Substring(o.LastIndexOf("dump>")));
                r.Do(refs);
            }
        }
    }
}
