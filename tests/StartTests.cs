/*
 * Checks the package-opening path from the outside by driving a Run with text commands and
 * asserting on the output string it returns. Run also exposes Streaming and Data folders.
 * StaticValue and SystemMessageHandle hold static state that outlives each Run, so the tests reset
 * or unsubscribe it themselves. Replies to the native app appear in the output as lines starting
 * with "host>".
 */
using System.IO;
using Assets.Script.CybeVan.Adapter;
using Xunit;

namespace Tests
{
    /// <summary>Opening a package by the native app's messages (ARStart) and its replies (ImportMessage).</summary>
    public class StartTests
    {
        /// <summary>
        /// Backticks stand for double quotes, as the DebugIos test shows by swapping them before
        /// writing the bundle straight to disk.
        /// </summary>
        const string Bundle = "{`name`:`main`,`scenes`:[{`name`:`Main`,`objects`:[{`name`:`Cube`,`position`:[1,2,3],`children`:[{`name`:`Child`,`active`:false}]}]}]}";
        /// <summary>
        /// The second dataSetName holds only a space, and the first test expects it to be left out
        /// of dataSetPath.
        /// </summary>
        const string Config = "<package><sceneName>Main</sceneName><dataSetName>Cards.xml</dataSetName><dataSetName> </dataSetName>"
            + "<targets><target><targetName>Lion</targetName><augmentationPath>lion.bundle</augmentationPath></target></targets></package>";

        [Fact]
        public void GoToSceneLoadsTheScenesBundleAndSetsThePackage()
        {
            using (Run r = new Run())
            {
                // dataSetPath is static and outlives each Run, so entries from an earlier test
                // would break the exact match on the list below.
                StaticValue.dataSetPath.Clear();
                r.File("pkg/configs.xml", Config).File("pkg/Main", Bundle);
                string o = r.Do("send ARStart GoToScene {'packagePath':'pkg/'}", "wait 0.2", "dump");
                Assert.Contains("Cube [on] pos=(1.00, 2.00, 3.00)", o);
                Assert.Contains("Child [off]", o);
                // The request passed "pkg/" and the stored path is "pkg", so the trailing slash is
                // dropped.
                Assert.Equal("pkg", StaticValue.packagePath);
                Assert.Equal(new[] { "pkg/Cards.xml" }, StaticValue.dataSetPath);
                Assert.Equal("lion.bundle", StaticValue.getAugmentationPath("Lion"));
                // A target name missing from configs.xml gives null, not an empty path.
                Assert.Null(StaticValue.getAugmentationPath("Tiger"));
                // Host replies carry a "what" code, so its absence means no error was reported.
                Assert.DoesNotContain("what", o);
            }
        }

        [Fact]
        public void AMissingSceneFileTellsTheHost()
        {
            using (Run r = new Run())
            {
                r.File("pkg/configs.xml", "<package><sceneName>Gone</sceneName></package>");
                string o = r.Do("send ARStart GoToScene {'packagePath':'pkg'}", "wait 0.2");
                // A sceneName with no matching bundle file yields what -1 with empty data.
                Assert.Contains("host> currentActivity.unityMessageHandler {'what':-1,'data':''}", o);
            }
        }

        [Fact]
        public void DebugIosCopiesTheStreamingPackageAndOpensIt()
        {
            using (Run r = new Run())
            {
                // The nested sub folder checks that the copy goes below the package's top level.
                Directory.CreateDirectory(Path.Combine(r.Streaming, "pkg", "sub"));
                File.WriteAllText(Path.Combine(r.Streaming, "pkg", "configs.xml"), Config);
                File.WriteAllText(Path.Combine(r.Streaming, "pkg", "Main"), Bundle.Replace('`', '"'));
                File.WriteAllText(Path.Combine(r.Streaming, "pkg", "sub", "x.txt"), "x");
                // This file exists only in the data copy, so its removal shows the old copy is
                // replaced rather than merged.
                r.File("pkg/stale.txt", "old");
                string o = r.Do("send ARStart DebugIos pkg", "wait 0.2", "dump");
                Assert.Contains("Cube [on]", o);
                Assert.True(File.Exists(Path.Combine(r.Data, "pkg", "sub", "x.txt")));
                Assert.False(File.Exists(Path.Combine(r.Data, "pkg", "stale.txt")));
            }
        }

        [Fact]
        public void HostMessagesReachTheSubscribersAndTurnTheScreen()
        {
            using (Run r = new Run())
            {
                r.File("pkg/configs.xml", Config).File("pkg/Main", Bundle);
                r.Do("send ARStart GoToScene {'packagePath':'pkg/'}");
                // The handlers are static events, so the finally block removes them to keep them
                // out of later tests.
                int what = 0; string platform = null, text = null; object data = null;
                System.Action<int, string, object> rev = (w, p, d) => { what = w; platform = p; data = d; };
                SystemMessageHandle.RevMessageDelegate revBase = (w, s) => text = s;
                SystemMessageHandle.OnRevMessage += rev;
                SystemMessageHandle.OnRevMessageBase += revBase;
                try
                {
                    // This type is not a screen code, so it only shows the delivery: the
                    // three-argument event gets the data as JsonData, and the base event gets it
                    // as raw JSON text.
                    r.Do("send ImportMessage recvMsg {\"type\":1059999,\"platform\":\"android\",\"data\":{\"path\":\"a\"}}");
                    Assert.Equal(1059999, what);
                    Assert.Equal("android", platform);
                    Assert.Equal("a", (string)((LitJson.JsonData)data)["path"]);
                    Assert.Equal("{\"path\":\"a\"}", text);

                    r.Do("send ImportMessage recvMsg {\"type\":" + (int)BridgeCode.ScreenDirectionHL + "}");
                    Assert.Equal(DirectionManager.DirectionType.LeftHorizontal, DirectionManager.Direction);
                    // The screen message also reaches the subscriber, and platform goes back from
                    // "android" to null because this message has no platform field.
                    Assert.Null(platform);
                    r.Do("send ImportMessage recvMsg {\"type\":" + (int)BridgeCode.ScreenDirectionV + "}");
                    Assert.Equal(DirectionManager.DirectionType.Vertical, DirectionManager.Direction);
                }
                finally
                {
                    SystemMessageHandle.OnRevMessage -= rev;
                    SystemMessageHandle.OnRevMessageBase -= revBase;
                }
            }
        }
    }
}
