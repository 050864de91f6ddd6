/*
 * Runs the colouring, downloaded, bilingual, voice-change, voice-call, pause, cooking and wedding
 * cards end to end through the Run harness. Open writes a configs.xml whose targets list maps
 * cards to bundles, and a scene of the AR camera with VuforiaBehaviour plus the caller's objects
 * and assets. It then loads that scene, and the tests script found, lost, tap, camera and send
 * commands. Do returns the output of all its commands, so most checks cut it at the last "dump>"
 * to read only the final dump. host> lines show what the player asked of the native host. Card
 * state kept in SCf and PanDuan is read directly.
 */
using System.IO;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>Colouring, bilingual, voice and game cards, run from the player.</summary>
    public class ColouringVoiceAndGameCardsTests
    {
        const string Config = "<package><sceneName>Main</sceneName><targets>{0}</targets></package>";
        const string Camera = "{`name`:`ARCamera`,`tag`:`MainCamera`,`position`:[0,0,-10],`components`:[{`type`:`UnityEngine.Camera`},{`type`:`Vuforia.VuforiaBehaviour`}]}";

        /// <summary>Opens a package whose scene holds the AR camera and the given objects, with the given assets.</summary>
        internal static Run Open(string assets, string objects, string targets = "", string commands = null)
        {
            Run r = new Run();
            // targets is formatted into the targets element; string.Format works here because the
            // template holds no other braces.
            r.File("pkg/configs.xml", string.Format(Config, targets))
             .File("pkg/Main", "{`name`:`main`,`assets`:[" + assets + "],`scenes`:[{`name`:`Main`,`objects`:[" + Camera + "," + objects + "]}]}");
            r.Do("send ARStart GoToScene {'packagePath':'pkg/'}", "wait 0.2");
            return r;
        }

        static string Png(Run r, int w, int h)
        {
            // Every call writes the same frame.png, so a later call replaces the earlier frame; no
            // pixels are passed, so each pixel is the default Color32.
            string p = Path.Combine(r.Root, "frame.png");
            File.WriteAllBytes(p, CameraFrame.Png(w, h));
            return p;
        }

        /// <summary>A colouring page whose model's renderer Skin&lt;n&gt; has the material asset skin; the guide plane is Guide.</summary>
        static string ColouringPage(string page, string n)
        {
            // n suffixes the model and skin names, so page "" gives Model and Skin and page "2"
            // gives Model2 and Skin2; both pages share the material asset skin and the single
            // Guide plane.
            return "{`name`:`" + page + "`,`components`:[{`type`:`Vuforia.ImageTargetBehaviour`,`fields`:{`mTrackableName`:`" + page + "`}},"
                + "{`type`:`Vuforia.TuSeTEHandler`,`fields`:{`mPlaneTest`:`Guide`,`mRenders`:[`Skin" + n + "`]}}],`children`:["
                + "{`name`:`Model" + n + "`,`components`:[{`type`:`UnityEngine.Animation`,`fields`:{`clip`:`Take 001`}},{`type`:`UnityEngine.AudioSource`,`fields`:{`clip`:`roar`}}],"
                + "`children`:[{`name`:`Skin" + n + "`,`components`:[{`type`:`UnityEngine.MeshRenderer`,`fields`:{`material`:`skin`}}]}]}]}";
        }

        [Fact]
        public void ColouringPutsTheCameraFrameOnTheModelOnceThePageIsInView()
        {
            using (Run r = Open("{`type`:`AudioClip`,`name`:`roar`,`length`:2},{`type`:`AnimationClip`,`name`:`Take 001`,`length`:1},{`type`:`Material`,`name`:`skin`},{`type`:`Material`,`name`:`guide`}",
                ColouringPage("Page", "") + "," + ColouringPage("Page2", "2") + ",{`name`:`Guide`,`components`:[{`type`:`UnityEngine.MeshRenderer`,`fields`:{`material`:`guide`}}]}"))
            {
                // After 0.5 s the guide plane is shown and tinted green (g above 0, r zero) while
                // the model is still hidden.
                string o = r.Do("camera " + Png(r, 64, 48), "found Page", "wait 0.5", "dump");
                Renderer guide = GameObject.Find("Guide").GetComponent<Renderer>();
                Assert.True(guide.enabled);
                Assert.True(guide.material.color.g > 0 && guide.material.color.r == 0);
                Assert.Contains("Model [off]", o);
                // By 2 s after the find the capture is done: the model plays its clip and sound,
                // Skin carries a 64×48 texture matching the frame size, and the guide is hidden
                // again.
                o = r.Do("wait 1.5", "dump");
                o = o.Substring(o.LastIndexOf("dump>"));
                Assert.Contains("Model [on] pos=(0.00, 0.00, 0.00) scale=(1.00, 1.00, 1.00) {Animation(plays Take 001), AudioSource(plays roar)", o);
                Assert.Contains("Skin [on] pos=(0.00, 0.00, 0.00) scale=(1.00, 1.00, 1.00) {MeshRenderer(texture 64x48)}", o);
                Assert.False(guide.enabled);
                o = r.Do("lost Page", "wait 0.1");
                // Losing a colouring page reports event 504 to the host with the page's name.
                Assert.Contains("host> currentActivity.unityMessageHandler {'what':100,'data':{'eventId':504,'imageTargetName':'Page'", o);
                string gone = Path.Combine(r.Root, "gone.png");
                // A camera command naming a missing file ends its output with "no file" and the
                // path; line endings are normalised before the comparison.
                Assert.EndsWith("player> no file " + gone + "\n", r.Do("camera " + gone).ReplaceLineEndings("\n"));
                // The second page's model has the same material asset; its capture stays on its own model.
                o = r.Do("camera " + Png(r, 32, 16), "found Page2", "wait 2", "dump");
                o = o.Substring(o.LastIndexOf("dump>"));
                // Skin2 takes the 32×16 frame while the first page's disabled Skin keeps its 64×48
                // texture.
                Assert.Contains("Skin2 [on] pos=(0.00, 0.00, 0.00) scale=(1.00, 1.00, 1.00) {MeshRenderer(texture 32x16)}", o);
                Assert.Contains("{MeshRenderer(disabled)(texture 64x48)}", o);
            }
        }

        [Fact]
        public void ADownloadedColouringPageStopsItsMusicAndDropsItsEffectWhenLost()
        {
            using (Run r = Open("{`type`:`AudioClip`,`name`:`music`,`length`:9},{`type`:`Material`,`name`:`guide`}",
                Target("Page", "TuSeDTHandler", "`mPlaneTest`:`Guide`,`backGroundAudio`:`music`,`TeXiao`:`Spark`")
                + ",{`name`:`Guide`,`components`:[{`type`:`UnityEngine.MeshRenderer`,`fields`:{`material`:`guide`}}]},{`name`:`Spark`,`active`:false}",
                "<target><targetName>Page</targetName><augmentationPath>page.bundle</augmentationPath><prefab>Model</prefab></target>"))
            {
                // The bundle is written after Open and before the find, and the test relies on it
                // being read only once the card is found; it supplies the prefab Model named in
                // the target entry.
                r.File("pkg/page.bundle", "{`name`:`page`,`assets`:[{`type`:`Material`,`name`:`skin`}],`prefabs`:[{`name`:`Model`,`components`:[{`type`:`Assets.scripts.TuSeSetting`,`fields`:{`mRenders`:[`Skin`]}}],"
                    + "`children`:[{`name`:`Skin`,`components`:[{`type`:`UnityEngine.MeshRenderer`,`fields`:{`material`:`skin`}}]}]}]}");
                string o = r.Do("camera " + Png(r, 64, 48), "found Page", "wait 2", "dump");
                o = o.Substring(o.LastIndexOf("dump>"));
                // The prefab Model and the effect Spark appear as clones, and the background music
                // plays.
                Assert.Contains("Model(Clone) [on]", o);
                Assert.Contains("Spark(Clone) [on]", o);
                Assert.Contains("AudioSource(plays music)", o);
                o = r.Do("lost Page", "wait 0.1", "dump");
                o = o.Substring(o.LastIndexOf("dump>"));
                // After the loss the Spark clone is gone and the music no longer plays.
                Assert.DoesNotContain("Spark(Clone)", o);
                Assert.DoesNotContain("(plays music)", o);
            }
        }

        /// <summary>
        /// Ch sits at (100, 100) and En at (300, 100); ChEnUi plays its name clips through the
        /// Panel's own AudioSource.
        /// </summary>
        const string Panel = "{`name`:`Canvas`,`components`:[{`type`:`UnityEngine.RectTransform`},{`type`:`UnityEngine.Canvas`}],`children`:[{`name`:`Panel`,"
            + "`components`:[{`type`:`UnityEngine.RectTransform`},{`type`:`UnityEngine.AudioSource`},{`type`:`Assets.ZalroVanLib.Controler.ChEnUi`,`fields`:{`chBtn`:`Ch`,`enBtn`:`En`,`chText`:`ChName`,`enText`:`EnName`,`pyText`:`Py`,`sound`:`Panel`}}],`children`:["
            + "{`name`:`Ch`,`position`:[100,100,0],`components`:[{`type`:`UnityEngine.RectTransform`},{`type`:`UnityEngine.UI.Image`},{`type`:`UnityEngine.UI.Button`}]},"
            + "{`name`:`En`,`position`:[300,100,0],`components`:[{`type`:`UnityEngine.RectTransform`},{`type`:`UnityEngine.UI.Image`},{`type`:`UnityEngine.UI.Button`}]},"
            + "{`name`:`ChName`,`components`:[{`type`:`UnityEngine.RectTransform`},{`type`:`UnityEngine.UI.Text`}]},{`name`:`Py`,`components`:[{`type`:`UnityEngine.RectTransform`},{`type`:`UnityEngine.UI.Text`}]},"
            + "{`name`:`EnName`,`components`:[{`type`:`UnityEngine.RectTransform`},{`type`:`UnityEngine.UI.Text`}]}]}]}";

        [Fact]
        public void ABilingualCardShowsItsModelsWithTheChineseEnglishPanel()
        {
            // The bundle's Set prefab holds Lion, whose Take 002 carries the music talk, and Cub;
            // Lion's BoxCollider is what a tap can hit.
            const string set = "{`name`:`set`,`assets`:[{`type`:`AnimationClip`,`name`:`Take 001`,`length`:1},{`type`:`AnimationClip`,`name`:`Take 002`,`length`:1},{`type`:`AudioClip`,`name`:`talk`,`length`:3}],"
                + "`prefabs`:[{`name`:`Set`,`components`:[{`type`:`Assets.ZalroVanLib.Controler.InputControl`},{`type`:`Assets.ZalroVanLib.Controler.ModelCollectionControl`,`fields`:{`models`:[{`prefab`:`Lion`,`scale`:[1,1,1],`rotation`:[0,0,0,1],"
                + "`animations`:[{`animName`:`Take 001`},{`animName`:`Take 002`,`animMusic`:{`musicClips`:[`talk`]}}]},{`prefab`:`Cub`,`scale`:[1,1,1],`rotation`:[0,0,0,1]}]}}],"
                + "`children`:[{`name`:`Lion`,`components`:[{`type`:`UnityEngine.Animation`,`fields`:{`clip`:`Take 001`,`m_Animations`:[`Take 002`]}},{`type`:`UnityEngine.BoxCollider`}]},"
                + "{`name`:`Cub`,`components`:[{`type`:`UnityEngine.Animation`}]}]}]}";
            using (Run r = Open("{`type`:`AudioClip`,`name`:`lionCh`,`length`:2},{`type`:`AudioClip`,`name`:`lionEn`,`length`:2}",
                Panel + ",{`name`:`Card`,`components`:[{`type`:`Vuforia.ImageTargetBehaviour`,`fields`:{`mTrackableName`:`Card`}},{`type`:`Vuforia.ARTDLVZHandler`},"
                + "{`type`:`Assets.ZalroVanLib.Controler.UiDataControl`,`fields`:{`chName`:`Shizi`,`cnPyName`:`shi zi`,`enName`:`Lion`,`chClip`:`lionCh`,`enClip`:`lionEn`}}]}",
                "<target><targetName>Card</targetName><augmentationPath>Set.bundle</augmentationPath><prefab>Set</prefab></target>"))
            {
                r.File("pkg/set.bundle", set);
                // The find shows Lion with its default clip and the panel with its buttons, while
                // the name texts stay hidden.
                string o = r.Do("found Card", "wait 0.3", "dump");
                Assert.Contains("Lion [on] pos=(0.00, 0.00, 0.00) scale=(1.00, 1.00, 1.00) {Animation(plays Take 001)", o);
                Assert.Contains("Panel [on]", o);
                Assert.Contains("Ch [on]", o);
                Assert.Contains("ChName [off]", o);
                // The tap at 640, 360 reaches Lion and switches it to Take 002, which starts its
                // music talk.
                o = r.Do("tap 640 360", "wait 0.1", "dump");
                Assert.Contains("Lion [on] pos=(0.00, 0.00, 0.00) scale=(1.00, 1.00, 1.00) {Animation(plays Take 002), BoxCollider, AudioSource(plays talk)}", o.Substring(o.LastIndexOf("dump>")));
                // 740, 460 and 940, 460 are the Ch and En positions offset by (640, 360), so these
                // taps press Ch and then En.
                o = r.Do("tap 740 460", "wait 0.1", "dump");
                o = o.Substring(o.LastIndexOf("dump>"));
                Assert.Contains("Panel [on] pos=(0.00, 0.00, 0.00) scale=(1.00, 1.00, 1.00) {AudioSource(plays lionCh), ChEnUi}", o);
                Assert.Contains("ChName [on] pos=(0.00, 0.00, 0.00) scale=(1.00, 1.00, 1.00) {Text(\"Shizi\")}", o);
                Assert.Contains("Py [on] pos=(0.00, 0.00, 0.00) scale=(1.00, 1.00, 1.00) {Text(\"shi zi\")}", o);
                // Pressing Ch leaves Lion on Take 002 but its AudioSource no longer plays talk.
                Assert.Contains("{Animation(plays Take 002), BoxCollider, AudioSource}", o);
                o = r.Do("tap 940 460", "wait 0.1", "dump");
                o = o.Substring(o.LastIndexOf("dump>"));
                Assert.Contains("AudioSource(plays lionEn)", o);
                // En swaps the name shown: ChName hides and EnName shows Lion.
                Assert.Contains("ChName [off]", o);
                Assert.Contains("EnName [on] pos=(0.00, 0.00, 0.00) scale=(1.00, 1.00, 1.00) {Text(\"Lion\")}", o);
                o = r.Do("lost Card", "wait 0.1", "dump");
                // Losing this card reports event 503.
                Assert.Contains("'eventId':503,'imageTargetName':'Card'", o);
                Assert.Contains("Lion [off]", o.Substring(o.LastIndexOf("dump>")));
                // Repeated finds and losses must show and hide Lion each time, not only the first
                // time.
                for (int i = 0; i < 2; i++)
                {
                    o = r.Do("found Card", "wait 0.1", "dump");
                    Assert.Contains("Lion [on]", o.Substring(o.LastIndexOf("dump>")));
                    o = r.Do("lost Card", "wait 0.1", "dump");
                    Assert.Contains("Lion [off]", o.Substring(o.LastIndexOf("dump>")));
                }
            }
        }

        [Fact]
        public void ABilingualCardWithItsModelsInTheScenePlaysItsVoiceWhileAModelIsNotYetShown()
        {
            // Replace is used rather than string.Format because the literal braces in these
            // templates would make Format throw.
            const string node = "{`prefab`:`{0}`,`scale`:[1,1,1],`rotation`:[0,0,0,1],`animations`:[{`animName`:`Take 001`}]}";
            const string model = "{`name`:`{0}`,`components`:[{`type`:`UnityEngine.Animation`,`fields`:{`clip`:`Take 001`}}]}";
            using (Run r = Open("{`type`:`AudioClip`,`name`:`lionCh`,`length`:2},{`type`:`AnimationClip`,`name`:`Take 001`,`length`:1}",
                Panel + ",{`name`:`Card`,`components`:[{`type`:`Vuforia.ImageTargetBehaviour`,`fields`:{`mTrackableName`:`Card`}},"
                + "{`type`:`Vuforia.ARTELVZHandler`,`fields`:{`models`:[" + node.Replace("{0}", "Lion") + "," + node.Replace("{0}", "Cub") + "]}},"
                + "{`type`:`Assets.ZalroVanLib.Controler.UiDataControl`,`fields`:{`chName`:`Shizi`,`chClip`:`lionCh`}}],`children`:[" + model.Replace("{0}", "Lion") + "," + model.Replace("{0}", "Cub") + "]}"))
            {
                // The models are scene children here; pressing Ch plays lionCh while Cub is still
                // hidden.
                string o = r.Do("found Card", "wait 0.1", "tap 740 460", "wait 0.1", "dump");
                o = o.Substring(o.LastIndexOf("dump>"));
                Assert.Contains("Lion [on]", o);
                Assert.Contains("Cub [off]", o);
                Assert.Contains("AudioSource(plays lionCh)", o);
            }
            // In Sequence mode each show takes the next model.
            using (Run r = Open("{`type`:`AnimationClip`,`name`:`Take 001`,`length`:1}",
                Panel + ",{`name`:`Card`,`components`:[{`type`:`Vuforia.ImageTargetBehaviour`,`fields`:{`mTrackableName`:`Card`}},"
                + "{`type`:`Vuforia.ARTELVZHandler`,`fields`:{`mode`:`Sequence`,`models`:[" + node.Replace("{0}", "Lion") + "," + node.Replace("{0}", "Cub") + "]}}],`children`:[" + model.Replace("{0}", "Lion") + "," + model.Replace("{0}", "Cub") + "]}"))
            {
                // After a find, a loss and a second find in Sequence mode, the second model is the
                // one shown.
                string o = r.Do("found Card", "wait 0.1", "lost Card", "wait 0.1", "found Card", "wait 0.1", "dump");
                o = o.Substring(o.LastIndexOf("dump>"));
                Assert.Contains("Cub [on]", o);
                Assert.Contains("Lion [off]", o);
            }
        }

        [Fact]
        public void VoiceChangeAsksTheHostToRecordAndPlaysTheRecordedVoice()
        {
            using (Run r = Open("", "{`name`:`Duck`,`components`:[{`type`:`Vuforia.ImageTargetBehaviour`,`fields`:{`mTrackableName`:`Duck`}},{`type`:`Vuforia.VoiceChangeTDHandler`}]}",
                "<target><targetName>Duck</targetName><augmentationPath>duck.bundle</augmentationPath></target>"))
            {
                r.File("pkg/duck.bundle", "{`name`:`duck`,`assets`:[{`type`:`AudioClip`,`name`:`quack`,`length`:0.2}],`prefabs`:[{`name`:`Model`,`components`:[{`type`:`UnityEngine.AudioSource`,`fields`:{`clip`:`quack`}}]}]}");
                string o = r.Do("found Duck", "wait 0.2", "dump");
                // The find asks the host to record (what 1010) and names the object Duck, the
                // folder pkg and the audio name Duck.
                Assert.Contains("host> currentActivity.unityMessageHandler {'what':1010,'data':{'gameObjectName':'Duck','path':'pkg','audioName':'Duck'}}", o);
                Assert.Contains("Model [on]", o);
                // The recording is 44 + 24000 bytes, and 24000 / 8000 gives the 3 s.
                byte[] wav = new byte[44 + 3 * 8000];   // a 3 s recording: the WAV header's byte rate (offset 28) is 8000
                System.Text.Encoding.ASCII.GetBytes("RIFF").CopyTo(wav, 0);
                System.BitConverter.GetBytes(8000).CopyTo(wav, 28);
                // The recording is placed under Data in pkg/Duck.wav, the folder and name the
                // request gave.
                File.WriteAllBytes(Path.Combine(r.Data, "pkg", "Duck.wav"), wav);
                o = r.Do("wait 0.3", "send Duck doneChangeAudio", "wait 2", "dump");
                // After doneChangeAudio the model's AudioSource plays the clip Duck, and
                // ModelSingleTap and FingerEvent have been added.
                Assert.Contains("{AudioSource(plays Duck), ModelSingleTap, FingerEvent}", o.Substring(o.LastIndexOf("dump>")));
                o = r.Do("lost Duck", "wait 0.1", "dump");
                // A loss tells the host to stop with what 1011 and empty data.
                Assert.Contains("host> currentActivity.unityMessageHandler {'what':1011,'data':''}", o);
                Assert.Contains("Model [off]", o.Substring(o.LastIndexOf("dump>")));
                // Two more finds around a loss check that the card shows its model again.
                o = r.Do("found Duck", "wait 0.1", "lost Duck", "wait 0.1", "found Duck", "wait 0.1", "dump");
                Assert.Contains("Model [on]", o.Substring(o.LastIndexOf("dump>")));
            }
        }

        [Fact]
        public void PausingTheAppHidesATrackedVoiceCardAndReachesVuforiasPauseCallbacks()
        {
            // A colouring page is in the scene as well, though only the duck is found.
            using (Run r = Open("{`type`:`Material`,`name`:`skin`}", "{`name`:`Duck`,`components`:[{`type`:`Vuforia.ImageTargetBehaviour`,`fields`:{`mTrackableName`:`Duck`}},{`type`:`Vuforia.VoiceChangeTDHandler`}]}," + ColouringPage("Page", "2"),
                "<target><targetName>Duck</targetName><augmentationPath>duck.bundle</augmentationPath></target>"))
            {
                r.File("pkg/duck.bundle", "{`name`:`duck`,`prefabs`:[{`name`:`Model`}]}");
                r.Do("found Duck", "wait 0.2");
                // Pausing while the duck is tracked sends the same stop message as a loss, logs
                // the pause and hides the model; unpausing logs the restart.
                string o = r.Do("pause true", "dump");
                Assert.Contains("host> currentActivity.unityMessageHandler {'what':1011,'data':''}", o);
                Assert.Contains("log> ``````````AR paused.`````````", o);
                Assert.Contains("Model [off]", o.Substring(o.LastIndexOf("dump>")));
                Assert.Contains("log> ``````````AR restart``````````", r.Do("pause false"));
            }
        }

        [Fact]
        public void VoiceCallShowsTheModelWhoseNameWasSpoken()
        {
            using (Run r = Open("", "{`name`:`Zoo`,`components`:[{`type`:`Vuforia.ImageTargetBehaviour`,`fields`:{`mTrackableName`:`Zoo`}},{`type`:`Vuforia.VoiceCallTEHandler`,`fields`:{`callNames`:[`cat`,`dog`]}}],"
                + "`children`:[{`name`:`Cat`},{`name`:`Dog`}]}"))
            {
                string o = r.Do("found Zoo", "wait 0.1");
                // The find starts speech listening with what 1020, passing the object name and the
                // user words.
                Assert.Contains("host> currentActivity.unityMessageHandler {'what':1020,'data':{'gameObjectName':'Zoo','userwords':{\"userword\"", o);
                o = r.Do("send Zoo onSpeechResults a big dog", "wait 0.1", "dump");
                o = o.Substring(o.LastIndexOf("dump>"));
                Assert.Contains("Cat [off]", o);
                Assert.Contains("Dog [on]", o);
                // A loss stops listening with what 1021 and hides the model that was shown.
                o = r.Do("lost Zoo", "wait 0.1", "dump");
                Assert.Contains("host> currentActivity.unityMessageHandler {'what':1021,'data':''}", o);
                Assert.Contains("Dog [off]", o.Substring(o.LastIndexOf("dump>")));
            }
        }

        internal static string Target(string name, string handler, string fields, string children = "")
        {
            // fields is wrapped in braces here, so callers pass bare key/value pairs, and handler
            // gets the Vuforia. prefix.
            return "{`name`:`" + name + "`,`components`:[{`type`:`Vuforia.ImageTargetBehaviour`,`fields`:{`mTrackableName`:`" + name + "`}},{`type`:`Vuforia." + handler + "`,`fields`:{" + fields + "}}],`children`:[" + children + "]}";
        }

        [Fact]
        public void CookingStepsPlayOnlyInTheirOrderWhileThePanIsSeen()
        {
            // Every step card shares these fields and ends with i:, to which the step number is
            // appended.
            const string step = "`CaiPu`:`Recipe`,`CaiPuAll`:[`Recipe`],`Pan`:`Pan`,`fire`:`Fire`,`ChaocaiYan`:`Smoke`,`i`:";
            using (Run r = Open("{`type`:`AudioClip`,`name`:`sizzle`,`length`:5},{`type`:`AudioClip`,`name`:`chop`,`length`:5},{`type`:`AudioClip`,`name`:`s2`,`length`:5},{`type`:`AudioClip`,`name`:`s3`,`length`:5},"
                + "{`type`:`AnimationClip`,`name`:`Take 002`,`length`:5},{`type`:`AnimationClip`,`name`:`Take 003`,`length`:5},{`type`:`AnimationClip`,`name`:`Take 004`,`length`:5}",
                Target("PanCard", "CFTEHandler", "`Pan`:`Pan`,`fire`:`Fire`,`ChaocaiYan`:`Smoke`,`CaiPu`:[`Recipe`]", "{`name`:`Pan`,`components`:[{`type`:`UnityEngine.AudioSource`,`fields`:{`clip`:`sizzle`}}]}")
                + "," + Target("Step2", "CFchufa", step + "2") + "," + Target("Step3", "CFchufa", step + "3") + "," + Target("Step4", "CFchufa", step + "4")
                + ",{`name`:`Recipe`,`active`:false,`components`:[{`type`:`UnityEngine.Animation`,`fields`:{`m_Animations`:[`Take 002`,`Take 003`,`Take 004`]}},"
                + "{`type`:`UnityEngine.AudioSource`,`fields`:{`clip`:`s2`}},{`type`:`UnityEngine.AudioSource`,`fields`:{`clip`:`s3`}}]},{`name`:`Fire`,`active`:false},{`name`:`Smoke`,`active`:false}"))
            {
                // Finding the pan shows it with its sizzle and sets the expected step to 2.
                string o = r.Do("found PanCard", "wait 0.1", "dump");
                Assert.Contains("Pan [on] pos=(0.00, 0.00, 0.00) scale=(1.00, 1.00, 1.00) {AudioSource(plays sizzle)", o);
                Assert.Equal(2, SCf.Step);
                // Step 3 out of order leaves the recipe hidden.
                o = r.Do("found Step3", "wait 0.1", "dump");
                Assert.Contains("Recipe [off]", o.Substring(o.LastIndexOf("dump>")));
                // Step 2 is the expected one, so the recipe plays Take 002 with s2, fire and smoke
                // appear and the pan hides.
                o = r.Do("found Step2", "wait 0.1", "dump");
                o = o.Substring(o.LastIndexOf("dump>"));
                Assert.Contains("Recipe [on] pos=(0.00, 0.00, 0.00) scale=(1.00, 1.00, 1.00) {Animation(plays Take 002), AudioSource(plays s2), AudioSource}", o);
                Assert.Contains("Fire [on]", o);
                Assert.Contains("Smoke [on]", o);
                Assert.Contains("Pan [off]", o);
                // Step 4 is out of order: the recipe keeps Take 002 while the expected step is now
                // 3.
                o = r.Do("found Step4", "wait 0.1", "dump");
                Assert.Contains("{Animation(plays Take 002), AudioSource(plays s2), AudioSource}", o.Substring(o.LastIndexOf("dump>")));
                Assert.Equal(3, SCf.Step);
                // Step3 has stayed tracked since its early find, so it is lost first for the new
                // find to count; it then plays Take 003 with s3 and the expected step becomes 4.
                o = r.Do("lost Step3", "found Step3", "wait 0.1", "dump");
                Assert.Contains("Recipe [on] pos=(0.00, 0.00, 0.00) scale=(1.00, 1.00, 1.00) {Animation(plays Take 003), AudioSource, AudioSource(plays s3)}", o.Substring(o.LastIndexOf("dump>")));
                Assert.Equal(4, SCf.Step);
                // Losing the pan clears SCf.Guo and hides the recipe.
                o = r.Do("lost PanCard", "wait 0.1", "dump");
                Assert.False(SCf.Guo);
                Assert.Contains("Recipe [off]", o.Substring(o.LastIndexOf("dump>")));
            }
        }

        [Fact]
        public void TheWeddingCardsShowTheGroomTheBrideAndThenThePair()
        {
            const string figures = "`nan`:`Nan`,`nv`:`Nv`,`he`:`He`";
            const string assets = "{`type`:`AnimationClip`,`name`:`Take 001`,`length`:5},{`type`:`AudioClip`,`name`:`song`,`length`:5}";
            const string figure = "`components`:[{`type`:`UnityEngine.Animation`,`fields`:{`clip`:`Take 001`}},{`type`:`UnityEngine.AudioSource`,`fields`:{`clip`:`song`}}]}";
            // These flags are static and set by the handlers, so they are cleared before the scene
            // opens.
            PanDuan.hunqinga = PanDuan.hunqingb = PanDuan.hunqingc = false;
            using (Run r = Open(assets, Target("Groom", "NanTHEHandler", figures, "{`name`:`Nan`,`position`:[1,0,0],`rotation`:[0,90,0]," + figure)
                + "," + Target("Bride", "NvTHEHandler", figures, "{`name`:`Nv`,`position`:[-1,0,0]," + figure)
                + "," + Target("Pair", "HeTHEHandler", figures, "{`name`:`He`,`position`:[0,0,1]," + figure)))
            {
                string o = r.Do("found Groom", "wait 0.1", "dump");
                Assert.Contains("Nan [on] pos=(1.00, 0.00, 0.00) scale=(1.00, 1.00, 1.00) {Animation(plays Take 001), AudioSource(plays song)", o);
                // The groom keeps its scene rotation of 90° about y, compared to two decimal
                // places.
                Assert.Equal(90f, GameObject.Find("Nan").transform.localEulerAngles.y, 2);
                o = r.Do("found Bride", "wait 0.1", "dump");
                Assert.Contains("Nv [on] pos=(-1.00, 0.00, 0.00) scale=(1.00, 1.00, 1.00) {Animation(plays Take 001), AudioSource(plays song)", o.Substring(o.LastIndexOf("dump>")));
                Assert.True(PanDuan.hunqinga && PanDuan.hunqingb);
                // Once groom and bride have been seen, the pair card shows He and hides both
                // single figures.
                o = r.Do("found Pair", "wait 0.1", "dump");
                o = o.Substring(o.LastIndexOf("dump>"));
                Assert.Contains("He [on] pos=(0.00, 0.00, 1.00) scale=(1.00, 1.00, 1.00) {Animation(plays Take 001), AudioSource(plays song)", o);
                Assert.Contains("Nan [off]", o);
                Assert.Contains("Nv [off]", o);
                Assert.True(PanDuan.hunqingc);
            }
        }
    }
}
