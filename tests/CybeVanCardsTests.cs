/*
 * Tests for the card scene system, driven through the player like the image-card tests. Each test
 * writes a package whose Main bundle holds the camera (10 units up, looking down on the card at
 * the origin), the touch input object with a joystick and three buttons, and the cards built by
 * Card, Scene and Model. Fresh clears two singletons, the image lock and the tracker before each
 * Run, so state left by an earlier test in the same process cannot reach the next. Commands such
 * as found, lost, tap, drag, pinch, camera and send return their output. Line, Count and Find then
 * read the last dump, count host messages, or look up live transforms, including inactive ones.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>Card scenes of the 002 part (ARHandle, ARScene, ARModel and their controls) driven through the
    /// player: a scene bundle holds the camera (looking down on the card), the touch input (EasyTouch, its
    /// joystick and buttons, and the adapter that feeds ARStandInput) and the cards.</summary>
    public class CybeVanCardsTests
    {
        /// <summary>
        /// Clip lengths matter to the timing below: idle lasts 1 s, jump and wave 0.5 s each, and
        /// the two music clips 10 s each, so the music is still playing at every dump.
        /// </summary>
        const string Clips = "{`type`:`AnimationClip`,`name`:`idle`,`length`:1},{`type`:`AnimationClip`,`name`:`jump`,`length`:0.5},"
            + "{`type`:`AnimationClip`,`name`:`wave`,`length`:0.5},{`type`:`AudioClip`,`name`:`bgm`,`length`:10},{`type`:`AudioClip`,`name`:`night`,`length`:10}";
        /// <summary>
        /// Position (0, 10, 0) with a 90° turn about x gives a camera looking straight down at the
        /// card from 10 units. The same object carries the behaviour that starts the camera and
        /// tracker.
        /// </summary>
        internal const string Camera = "{`name`:`ARCamera`,`tag`:`MainCamera`,`position`:[0,10,0],`rotation`:[90,0,0],"
            + "`components`:[{`type`:`UnityEngine.Camera`},{`type`:`Vuforia.VuforiaBehaviour`}]}";
        /// <summary>
        /// BtnA has no Offset field; BtnB sits at (1120, 400) and BtnC at (960, 160). The joystick
        /// test taps these points, and taps 1120 160 for BtnA. The adapter is given the joystick
        /// and the three buttons by name.
        /// </summary>
        internal const string Touch = "{`name`:`Input`,`components`:[{`type`:`EasyTouch`},{`type`:`Assets.CybeVan.EasyTouchEventAdapter`,`fields`:{`joy`:`Joy`,`btns`:[`BtnA`,`BtnB`,`BtnC`]}}],"
            + "`children`:[{`name`:`Joy`,`components`:[{`type`:`EasyJoystick`}]},{`name`:`BtnA`,`components`:[{`type`:`EasyButton`}]},"
            + "{`name`:`BtnB`,`components`:[{`type`:`EasyButton`,`fields`:{`Offset`:[1120,400]}}]},{`name`:`BtnC`,`components`:[{`type`:`EasyButton`,`fields`:{`Offset`:[960,160]}}]}]}";

        /// <summary>A model with a collider and the clips idle (default, looping), jump and wave; clip fields go into the clip's control, more components after ARModel.</summary>
        static string Model(string name, string fields = "", string position = "[0,0,0]", string idle = "", string jump = "", string wave = "", string more = "")
        {
            // idle, jump and wave text is appended inside that clip's own entry, and fields after
            // the animations inside ARModel's fields, so both must start with a comma. more goes
            // after the ARModel component in the components array. idle is the looping default;
            // jump and wave are the clips a tap can swap to.
            return "{`name`:`" + name + "`,`position`:" + position + ",`components`:[{`type`:`UnityEngine.Animation`,`fields`:{`m_Animations`:[`idle`,`jump`,`wave`]}},{`type`:`UnityEngine.BoxCollider`},"
                + "{`type`:`CybeVan.Model.ARModel`,`fields`:{`animations`:{`collection`:["
                + "{`clip`:`idle`,`isDefaultAnimation`:true,`loopMode`:`Loop`" + idle + "},{`clip`:`jump`,`isSwapAnimation`:true" + jump + "},{`clip`:`wave`,`isSwapAnimation`:true" + wave + "}]}" + fields + "}}" + more + "]}";
        }
        /// <summary>
        /// ARModel field that lets a tap on the model move to its next swap clip: jump, then wave.
        /// </summary>
        const string Swap = ",`isSupportClickSwapAnimation`:true";

        static string Scene(string name, string fields, params string[] children)
        {
            // fields is inserted inside the braces of ARScene's fields, so it is a bare list of
            // properties without the enclosing braces. Children are joined with commas.
            return "{`name`:`" + name + "`,`components`:[{`type`:`CybeVan.Scene.ARScene`,`fields`:{" + fields + "}}],`children`:[" + string.Join(",", children) + "]}";
        }
        /// <summary>
        /// Scene music with a single clip. more is appended inside globalMusicControl and must
        /// start with a comma, as with the playDeplay example.
        /// </summary>
        static string Music(string clip, string more = "") { return "`globalMusicControl`:{`zhClips`:{`collection`:[`" + clip + "`]}" + more + "}"; }

        static string Card(string target, string handleFields, params string[] scenes)
        {
            // As in the other card tests, the object's name is the trackable name. handleFields go
            // inside ARHandle's fields without braces, and the scenes become the card's children.
            return "{`name`:`" + target + "`,`components`:[{`type`:`Vuforia.ImageTargetBehaviour`,`fields`:{`mTrackableName`:`" + target + "`}},"
                + "{`type`:`CybeVan.Track.ARHandle`,`fields`:{" + handleFields + "}}],`children`:[" + string.Join(",", scenes) + "]}";
        }

        /// <summary>
        /// A bundle named main with the shared clips, the given prefabs, and one scene Main holding
        /// the objects.
        /// </summary>
        static string Bundle(string content, string prefabs = "") { return "{`name`:`main`,`assets`:[" + Clips + "],`prefabs`:[" + prefabs + "],`scenes`:[{`name`:`Main`,`objects`:[" + content + "]}]}"; }

        /// <summary>Writes the package (configs.xml and the scene bundle Main) and opens it as the native app does.</summary>
        static Run Open(string objects, string targets = "", string prefabs = "", System.Action<Run> files = null)
        {
            // Fresh comes before the files callback, so extra bundle files are written into the
            // new Run before the package is opened.
            Run r = Fresh();
            // Extra files, such as the asset bundles, are written before configs.xml and Main, so
            // they exist by the time GoToScene runs.
            if (files != null) files(r);
            r.File("pkg/configs.xml", "<package><sceneName>Main</sceneName><targets>" + targets + "</targets></package>");
            r.File("pkg/Main", Bundle(Camera + "," + Touch + "," + objects, prefabs));
            r.Do("send ARStart GoToScene {'packagePath':'pkg/'}", "wait 0.2");
            return r;
        }

        /// <summary>A player with the part's statics as a new start of the app has them (the tests share one process).</summary>
        internal static Run Fresh()
        {
            // Sets the private static field instance of two singleton types to null through
            // reflection. The next access to either type then sees no instance left from an
            // earlier test.
            foreach (System.Type t in new[] { typeof(CybeVan.Core.Tool.Singletion<CybeVan.Core.Input.ARStandInput>), typeof(CybeVan.Core.Tool.Singletion<CybeVan.Core.Tool.GlobalSubject>) })
                t.GetField("instance", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
            // Clears the static image lock that the locking tests set.
            CybeVan.Track.TrackResultCache.ImageLock = false;
            Vuforia.TrackableBehaviour.ResetTracker();
            return new Run();
        }

        /// <summary>The dump line of one object, from the last dump.</summary>
        static string Line(string output, string name)
        {
            // Searches only from the last "dump>" onward, so a line from an earlier dump cannot
            // match. The output must contain a dump and list the object, or Substring or First
            // throws.
            string last = output.Substring(output.LastIndexOf("dump>"));
            // A line matches by its trimmed start "name [", so "Day" does not match a line for
            // "Day2 [" or "FarPaint [". The names must still be distinct enough that no other
            // object starts with name followed by " [".
            return last.Split('\n').First(l => l.TrimStart().StartsWith(name + " ["));
        }
        /// <summary>
        /// Escapes the text so the braces and quotes in host messages are matched literally and not
        /// read as regex syntax.
        /// </summary>
        static int Count(string output, string text) { return Regex.Matches(output, Regex.Escape(text)).Count; }
        static Transform Find(string name)
        {
            // Passes true to GetComponentsInChildren so inactive objects are searched too; pooled
            // scenes and hidden guides are found this way. Returns the first match in root order
            // and throws if none exists.
            return UnityEngine.SceneManagement.SceneManager.GetActiveScene().GetRootGameObjects().SelectMany(g => g.GetComponentsInChildren<Transform>(true)).First(t => t.name == name);
        }

        [Fact]
        public void FoundOpensTheCardsChosenSceneWithItsIntroAndLostClosesIt()
        {
            // A plain prefab that the Owl's back effect copies into the scene when it opens.
            const string sparkle = "{`name`:`Sparkle`}";
            string owl = Model("Owl", ",`startClip`:`wave`,`backEffects`:{`collection`:[{`enable`:true,`effect`:`Sparkle`,`bindTransform`:`Owl`}]}");
            // The Night scene's music is night with a 0.2 s delay; its global effect, bound to
            // Owl, adds bgm as its own music.
            string night = Music("night", ",`playDeplay`:0.2") + ",`globalEffectControl`:{`collection`:[{`enable`:true,`bindTransform`:`Owl`,`effectMusic`:{`zhClips`:{`collection`:[`bgm`]}}}]}";
            using (Run r = Open(Card("Lion", "`mode`:`Sequence`", Scene("Day", Music("bgm"), Model("Cat")), Scene("Night", night, owl)), prefabs: sparkle))
            {
                // In Sequence mode the first find opens Night, the second of the card's two
                // scenes, not Day.
                string o = r.Do("found Lion", "wait 0.3", "dump");
                Assert.Contains("Night [on]", Line(o, "Night"));
                Assert.Contains("AudioSource(plays night)", Line(o, "Night"));
                Assert.Contains("Animation(plays wave)", Line(o, "Owl"));
                Assert.Contains("Sparkle(Clone) [on]", Line(o, "Sparkle(Clone)"));
                // bgm from the global effect plays on the Night line next to the scene music
                // night.
                Assert.Contains("AudioSource(plays bgm)", Line(o, "Night"));
                Assert.DoesNotContain("Exception", o);
                Assert.Contains("Day [off]", Line(o, "Day"));

                // Lost closes the scene and removes the effect copy, checked only in the last
                // dump.
                o = r.Do("lost Lion", "wait 0.1", "dump");
                Assert.Contains("Night [off]", Line(o, "Night"));
                Assert.DoesNotContain("Sparkle(Clone)", o.Substring(o.LastIndexOf("dump>")));

                // Sequence mode: the next detection shows the other scene.
                o = r.Do("found Lion", "wait 0.3", "dump");
                Assert.Contains("Day [on]", Line(o, "Day"));
                Assert.Contains("AudioSource(plays bgm)", Line(o, "Day"));
                Assert.Contains("Animation(plays idle)", Line(o, "Cat"));
                Assert.Contains("Night [off]", Line(o, "Night"));

                // Opened again, the scene's music waits for its delay once more.
                o = r.Do("lost Lion", "found Lion", "dump");
                Assert.DoesNotContain("(plays night)", Line(o, "Night"));
                o = r.Do("wait 0.3", "dump");
                // After 0.3 s, past the 0.2 s delay, night plays.
                Assert.Contains("AudioSource(plays night)", Line(o, "Night"));
            }
        }

        [Fact]
        public void ATapOnEmptySpaceSwapsToTheScenesNextScene()
        {
            using (Run r = Open(Card("Lion", "", Scene("Day", Music("bgm") + ",`isHaveClickEvent`:true,`clickSpaceSwapScene`:`Night`", Model("Cat")), Scene("Night", Music("night"), Model("Owl")))))
            {
                // The tap at the screen centre hits Cat's collider, not empty space, so Day stays
                // open.
                string o = r.Do("found Lion", "wait 0.3", "tap 640 360", "wait 0.1", "dump");
                Assert.Contains("Day [on]", Line(o, "Day"));
                // A tap at 100 600 misses every model, so clickSpaceSwapScene switches to Night.
                o = r.Do("tap 100 600", "wait 0.2", "dump");
                Assert.Contains("Day [off]", Line(o, "Day"));
                Assert.Contains("Night [on]", Line(o, "Night"));
                Assert.Contains("AudioSource(plays night)", Line(o, "Night"));
                Assert.Contains("Animation(plays idle)", Line(o, "Owl"));
            }
        }

        [Fact]
        public void AssetBundleModeLoadsTheCardsPrefabsFromTheBundleConfigsXmlNames()
        {
            // configs.xml names cards/Lion.Bundle, but the file is written as cards/lion.bundle.
            // The test therefore relies on the path being found under its lower-cased name. The
            // depends entry adds cards/leaves.ab with its prefab Leaf.
            using (Run r = Open(Card("Lion", "`isAssetBundleMode`:true"), "<target><targetName>Lion</targetName><augmentationPath>cards/Lion.Bundle</augmentationPath><prefab>Day</prefab>"
                + "<depends><depend>cards/leaves.ab<prefab>Leaf</prefab></depend></depends></target>",
                files: f => f.File("pkg/cards/lion.bundle", "{`name`:`lion`,`assets`:[" + Clips + "],`prefabs`:[" + Scene("Day", Music("bgm"), Model("Cat")) + "]}")
                    .File("pkg/cards/leaves.ab", "{`name`:`leaves`,`prefabs`:[{`name`:`Leaf`}]}")))
            {
                string o = r.Do("found Lion", "wait 0.5", "dump");
                // The pattern requires a Day line indented four spaces in the last dump that is on
                // and shows bgm playing, so the loaded prefab is placed under the card.
                Assert.Matches(@"\n    Day \[on\].*AudioSource\(plays bgm\)", o.Substring(o.LastIndexOf("dump>")));
                Assert.Contains("Animation(plays idle)", Line(o, "Cat"));
                Assert.DoesNotContain("Exception", o);

                o = r.Do("lost Lion", "wait 0.1", "dump");
                // On lost the scene goes back to the GameObjectPool object, still present but off.
                Assert.Equal("GameObjectPool", Find("Day").parent.name);
                Assert.Contains("Day [off]", Line(o, "Day"));

                o = r.Do("found Lion", "wait 0.3", "dump");
                // Found again, the pooled Day is moved back under Lion.
                Assert.Equal("Lion", Find("Day").parent.name);
                Assert.Contains("Day [on]", Line(o, "Day"));
                // "load bundle is Lion" appears once in the output of this step, so the second
                // find reuses the loaded scene instead of loading the bundle again.
                Assert.Equal(1, Count(o, "load bundle is Lion"));
            }
            // A missing bundle file shows nothing, and the card is found again without an exception.
            using (Run r = Open(Card("Lion", "`isAssetBundleMode`:true"), "<target><targetName>Lion</targetName><augmentationPath>cards/Lion.Bundle</augmentationPath><prefab>Day</prefab></target>"))
            {
                // No cards/lion.bundle file exists for this run.
                string o = r.Do("found Lion", "wait 0.5", "lost Lion", "wait 0.1", "found Lion", "wait 0.5");
                Assert.DoesNotContain("Exception", o);
            }
        }

        [Fact]
        public void ATapPlaysTheModelsNextClipADragTurnsOrMovesTheSceneAPinchScalesItWithinItsLimits()
        {
            // scaleMax 2 caps the pinch below; Swap lets a tap on Cat step through its clips.
            using (Run r = Open(Card("Lion", "", Scene("Day", "`scaleMax`:2", Model("Cat", Swap)))))
            {
                // The first tap on Cat plays jump.
                string o = r.Do("found Lion", "wait 0.3", "tap 640 360", "wait 0.1", "dump");
                Assert.Contains("Animation(plays jump)", Line(o, "Cat"));
                // The 0.6 s wait covers jump's 0.5 s length before the second tap, which plays
                // wave.
                o = r.Do("wait 0.6", "tap 640 360", "wait 0.1", "dump");
                Assert.Contains("Animation(plays wave)", Line(o, "Cat"));

                // A swipe on empty space turns the scene round the vertical axis (a quarter width: 60 degrees, and on as it eases).
                r.Do("drag 300 600 620 600");
                // The drag covers 620 − 300 = 320 px, a quarter of the 1280 px width, so the turn
                // is 60°, and the easing carries it further. Only the range is checked because the
                // exact angle depends on the frame timing of the ease.
                Assert.InRange(Find("Day").localEulerAngles.y, 180, 300);
                // A drag on the model moves the scene with the finger.
                r.Do("wait 4", "drag 640 360 740 360");
                Assert.True(Find("Day").position.x > 0.5f);

                o = r.Do("pinch 640 360 1000", "wait 1", "dump");
                // A large pinch outward stops at scaleMax 2.
                Assert.Contains("scale=(2.00, 2.00, 2.00)", Line(o, "Day"));
                o = r.Do("pinch 640 360 -190", "pinch 640 360 -190", "pinch 640 360 -190", "pinch 640 360 -190", "wait 1", "dump");
                // Four pinches of -190 shrink the scene until it stops at 0.30, the lowest scale
                // the scene allows.
                Assert.Contains("scale=(0.30, 0.30, 0.30)", Line(o, "Day"));
            }
            // A clip that jumps to another after a delay does not jump once the next clip plays.
            using (Run r = Open(Card("Lion", "", Scene("Day", "", Model("Cat", Swap, jump: ",`loopMode`:`Loop`", wave: ",`deplayJumAnimation`:`wave`,`deplayJumpTime`:1")))))
            {
                // Taps play jump, then wave, then jump again 0.3 s later. The 1.3 s wait passes
                // wave's 1 s delay, so a leftover timer would switch to wave; jump still playing
                // shows it was cancelled.
                string o = r.Do("found Lion", "wait 0.3", "tap 640 360", "wait 0.1", "tap 640 360", "wait 0.3", "tap 640 360", "wait 1.3", "dump");
                Assert.Contains("Animation(plays jump)", Line(o, "Cat"));
            }
        }

        [Fact]
        public void LockingTellsTheHostAndTheHostsMessagesLockAndUnlock()
        {
            using (Run r = Open(Card("Lion", "`isAutoLock`:true", Scene("Day", "", Model("Cat")))))
            {
                string o = r.Do("found Lion", "wait 0.2");
                // With isAutoLock on, finding the card sends what 1036 to the host once.
                Assert.Equal(1, Count(o, "host> currentActivity.unityMessageHandler {'what':1036,'data':''}"));
                // Locked: losing the card keeps its scene.
                o = r.Do("lost Lion", "wait 0.1", "dump");
                Assert.Contains("Day [on]", Line(o, "Day"));

                // Type 1037 from the host unlocks: it is echoed to the host and the held scene
                // closes, because the card was already lost.
                o = r.Do("send ImportMessage recvMsg {\"type\":1037}", "wait 0.1", "dump");
                Assert.Equal(1, Count(o, "host> currentActivity.unityMessageHandler {'what':1037,'data':''}"));
                Assert.Contains("Day [off]", Line(o, "Day"));

                o = r.Do("send ImportMessage recvMsg {\"type\":1036}", "wait 0.1");
                // Type 1036 from the host locks again, so 1036 has now gone out twice in total.
                Assert.Equal(2, Count(o, "host> currentActivity.unityMessageHandler {'what':1036,'data':''}"));
                // The dump marks the Lion card object as disabled while it is locked after being
                // lost.
                Assert.Contains("(disabled)", Line(r.Do("dump"), "Lion"));
            }
        }

        /// <summary>The clip jump starts the voice step: keywords cat|dog, the clip wave on a match, idle on a miss.</summary>
        static string Voice = ",`playEnableVoice`:{`enable`:true,`keyword`:`cat|dog`,`deplayPlayTime`:0,`waitTimeFail`:5,`successPlayClip`:`wave`,`failPlayClip`:`idle`}";

        [Fact]
        public void TheVoiceStepSendsItsKeywordsAndAResultPlaysTheMatchOrMissClip()
        {
            // Cat starts with jump, and jump carries the voice step. Day would swap to Night on a
            // tap on empty space.
            string scenes = Scene("Day", "`isHaveClickEvent`:true,`clickSpaceSwapScene`:`Night`", Model("Cat", ",`startClip`:`jump`", jump: Voice)) + "," + Scene("Night", "", Model("Owl"));
            using (Run r = Open(Card("Lion", "", scenes)))
            {
                string o = r.Do("found Lion", "wait 0.3");
                // The keyword text cat|dog is split at the bar into the words cat and dog of the
                // 1033 message.
                Assert.Contains("host> currentActivity.unityMessageHandler {'what':1033,'data':{'userwords':{'userword':[{'name':'CybeVan','words':['cat','dog']}]}}}", o);
                // Input is held off while the step listens: a tap on empty space does not swap the scene.
                o = r.Do("tap 100 600", "wait 0.1", "dump");
                Assert.Contains("Day [on]", Line(o, "Day"));

                // The host's type 1034 result is a list of words. It contains dog, so it is a
                // match: 1035 is sent and wave, the match clip, plays.
                o = r.Do("send ImportMessage recvMsg {\"type\":1034,\"data\":[\"hello\",\"dog\"]}", "wait 0.1", "dump");
                Assert.Equal(1, Count(o, "host> currentActivity.unityMessageHandler {'what':1035,'data':''}"));
                Assert.Contains("Animation(plays wave)", Line(o, "Cat"));

                // bird matches neither keyword, so the step reports a miss and plays idle. By now
                // 1033 and 1035 have each gone out twice.
                o = r.Do("lost Lion", "found Lion", "wait 0.3", "send ImportMessage recvMsg {\"type\":1034,\"data\":[\"bird\"]}", "wait 0.1", "dump");
                Assert.Equal(2, Count(o, "host> currentActivity.unityMessageHandler {'what':1033"));
                Assert.Equal(2, Count(o, "host> currentActivity.unityMessageHandler {'what':1035,'data':''}"));
                Assert.Contains("Animation(plays idle)", Line(o, "Cat"));

                // No result within the wait counts as a miss.
                o = r.Do("lost Lion", "found Lion", "wait 1", "dump");
                Assert.DoesNotContain("(plays", Line(o, "Cat"));
                // At 5.5 s the wait has run out: a third 1035 goes out and idle plays as for a
                // miss.
                o = r.Do("wait 4.5", "dump");
                Assert.Equal(3, Count(o, "host> currentActivity.unityMessageHandler {'what':1035,'data':''}"));
                Assert.Contains("Animation(plays idle)", Line(o, "Cat"));
            }
        }

        [Fact]
        public void AVoiceMissWhoseFailSceneIsTheListeningSceneOpensThatSceneAgain()
        {
            // Miss settings with no fail clip, only failJumpScene naming Day, the scene that is
            // listening.
            const string voice = ",`playEnableVoice`:{`enable`:true,`keyword`:`cat`,`deplayPlayTime`:0,`failJumpScene`:`Day`}";
            using (Run r = Open(Card("Lion", "", Scene("Day", "", Model("Cat", ",`startClip`:`jump`", jump: voice)))))
            {
                // The miss reopens Day, which starts jump and its voice step again, so a second
                // 1033 is sent.
                string o = r.Do("found Lion", "wait 0.3", "send ImportMessage recvMsg {\"type\":1034,\"data\":[\"bird\"]}", "wait 0.3", "dump");
                Assert.Contains("Day [on]", Line(o, "Day"));
                Assert.Equal(2, Count(o, "host> currentActivity.unityMessageHandler {'what':1033"));
            }
        }

        [Fact]
        public void TheJoystickMovesAndAnimatesTheModelAndItsButtonsScaleOrUnlock()
        {
            // BtnA scales the target, BtnB unlocks and BtnC plays wave. moveSpeed sets how far the
            // joystick drag carries Cat.
            string joy = ",`JoyMoveControl`:{`enable`:true,`moveSpeed`:100,`triggerCollection`:{`collection`:["
                + "{`btnName`:`BtnA`,`isScaleMaxTarget`:true,`scaleNumber`:3},{`btnName`:`BtnB`,`isUnLock`:true},{`btnName`:`BtnC`,`playAnim`:`wave`}]}}";
            // jump is marked as the clip played while the joystick moves the model.
            using (Run r = Open(Card("Lion", "", Scene("Day", "", Model("Cat", joy, jump: ",`isMoveAnimation`:true")))))
            {
                string o = r.Do("found Lion", "wait 0.3", "dump");
                Assert.Contains("Joy [on]", Line(o, "Joy"));
                // With the joystick control enabled, the camera carries a GyroController, and the
                // card is locked (1036 sent).
                Assert.Contains("GyroController", Line(o, "ARCamera"));
                Assert.Contains("{'what':1036,'data':''}", o);

                // The drag starts at 160 160, on the joystick, and moves 100 px right. Cat plays
                // jump while moving and ends past x = 0.3.
                o = r.Do("drag 160 160 260 160", "dump");
                Assert.Contains("Animation(plays jump)", Line(o, "Cat"));
                Assert.True(Find("Cat").position.x > 0.3f);
                // 960 160 is BtnC's offset, so wave plays.
                o = r.Do("tap 960 160", "dump");
                Assert.Contains("Animation(plays wave)", Line(o, "Cat"));

                // 1120 160 hits BtnA, whose tap scales Cat up to 1.10 in this step, not at once to
                // scaleNumber 3.
                o = r.Do("tap 1120 160", "dump");
                Assert.Contains("scale=(1.10, 1.10, 1.10)", Line(o, "Cat"));
                // 1120 400 is BtnB's offset, which unlocks and sends 1037.
                o = r.Do("tap 1120 400", "wait 0.1");
                Assert.Contains("{'what':1037,'data':''}", o);
            }
        }

        [Fact]
        public void AUiTriggerOpensItsPanelWithItsDataWhileItsClipPlays()
        {
            // A UI collection with two panels. Info has a UiControl that fills its Title Text from
            // data item 0, and Help has a bare UiControl.
            const string ui = "{`name`:`Ui`,`components`:[{`type`:`CybeVan.Ui.UiCollection`}],`children`:[{`name`:`Info`,`components`:[{`type`:`CybeVan.Ui.UiControl`,"
                + "`fields`:{`revData`:{`collection`:[{`control`:`Title`,`type`:`Text`,`index`:0}]}}}],`children`:[{`name`:`Title`,`components`:[{`type`:`UnityEngine.UI.Text`}]}]},{`name`:`Help`,`components`:[{`type`:`CybeVan.Ui.UiControl`}]}]}";
            // wave opens Info and passes the value Hello as data item 0.
            string wave = ",`playEnableUi`:{`enable`:true,`uiName`:`Info`,`uiDatas`:{`collection`:[{`value`:`Hello`}]}}";
            // jump opens Help with isTrigerStack off.
            string jump = ",`playEnableUi`:{`enable`:true,`uiName`:`Help`,`isTrigerStack`:false}";
            using (Run r = Open(ui + "," + Card("Lion", "", Scene("Day", "", Model("Cat", Swap, jump: jump, wave: wave)))))
            {
                // Panels start closed.
                string o = r.Do("found Lion", "wait 0.3", "dump");
                Assert.Contains("Info [off]", Line(o, "Info"));
                o = r.Do("tap 640 360", "wait 0.1", "dump");
                // The first tap plays jump, which opens Help.
                Assert.Contains("Help [on]", Line(o, "Help"));
                o = r.Do("wait 0.5", "tap 640 360", "wait 0.1", "dump");
                Assert.Contains("Help [off]", Line(o, "Help"));
                Assert.Contains("Info [on]", Line(o, "Info"));
                // The second tap plays wave: Help closes, Info opens, and Title shows Hello.
                Assert.Contains("Text(\"Hello\")", Line(o, "Title"));
                // The next clip quits this one, and its panel closes.
                o = r.Do("wait 0.6", "tap 640 360", "wait 0.1", "dump");
                Assert.Contains("Info [off]", Line(o, "Info"));
            }
        }

        /// <summary>The tapped Cat plays wave, its audio and an effect, and sends Dog along Cat's path (its last leg of
        /// the default time) and a clip to Rock, a model without an Animation.</summary>
        [Fact]
        public void ATapOnAModelRunsItsSiblingAndSelfActions()
        {
            // idle's tap actions: Cat plays wave with bgm and a Spark effect bound to itself. Dog
            // plays jump and moves along Cat's path, and Rock is asked to play jump.
            string idle = ",`clickSelfModel`:{`enable`:true,`playClip`:`wave`,`playAudioClip`:{`zhClips`:{`collection`:[`bgm`]}},`playEffect`:{`collection`:[{`effect`:`Spark`,`bindTransform`:`Cat`}]}},"
                + "`clickControlModel`:{`collection`:[{`enable`:true,`modelObject`:`Dog`,`changeAnimationClip`:`jump`,`moveToSelf`:true},{`enable`:true,`modelObject`:`Rock`,`changeAnimationClip`:`jump`}]}";
            // A three-point path on Cat. Only the first point sets moveUseTime (1 s); the later
            // legs use the default time.
            const string path = ",{`type`:`CybeVan.Extension.MovePaths`,`fields`:{`path`:[{`position`:[0,0,0],`moveUseTime`:1},{`position`:[0,0,0.3]},{`position`:[0.3,0,0.4]}]}}";
            // Rock has an ARModel with one clip but no Animation component; the test only checks
            // that no exception results.
            const string rock = "{`name`:`Rock`,`components`:[{`type`:`CybeVan.Model.ARModel`,`fields`:{`animations`:{`collection`:[{`clip`:`jump`}]}}}]}";
            using (Run r = Open(Card("Lion", "", Scene("Day", "", Model("Cat", idle: idle, more: path), Model("Dog", position: "[1,0,0]"), rock)), prefabs: "{`name`:`Spark`}"))
            {
                string o = r.Do("found Lion", "wait 0.3", "tap 640 360", "wait 0.1", "dump");
                Assert.Contains("Animation(plays wave)", Line(o, "Cat"));
                Assert.Contains("AudioSource(plays bgm)", Line(o, "Cat"));
                Assert.Contains("Spark(Clone) [on]", Line(o, "Spark(Clone)"));
                Assert.Contains("Animation(plays jump)", Line(o, "Dog"));
                Assert.DoesNotContain("Exception", o);
                // After 3.5 s Dog is on the last leg from (0, 0, 0.3) to (0.3, 0, 0.4), so its x
                // lies partway along 0 to 0.3.
                r.Do("wait 3.5");
                Assert.InRange(Find("Dog").position.x, 0.05f, 0.25f);
                r.Do("wait 1");
                // After 4.5 s in all, Dog has reached the path's last point, (0.3, 0, 0.4), to
                // within 0.001.
                Assert.True(Vector3.Distance(new Vector3(0.3f, 0, 0.4f), Find("Dog").position) < 0.001f, Find("Dog").position.ToString());

                // Lost and found again, the self action is over: its effect does not come back.
                o = r.Do("lost Lion", "found Lion", "wait 0.3", "dump");
                // Checks only the last dump: lost and found again, the Spark copy made by the self
                // action does not come back.
                Assert.DoesNotContain("Spark(Clone)", o.Substring(o.LastIndexOf("dump>")));
            }
        }

        /// <summary>The colouring page card `target` at `position` with its guide plane and scene, their names starting with `prefix`.</summary>
        static string Page(string target, string prefix, string position)
        {
            // The guide plane starts inactive and uses guideMat. The card's ARHandleTuSe names it
            // as the plane to show, and its scene holds a Paper object whose TuRender lists its
            // own renderer to take the frame.
            return "{`name`:`" + prefix + "Guide`,`active`:false,`components`:[{`type`:`UnityEngine.MeshRenderer`,`fields`:{`material`:`guideMat`}}]},"
                + "{`name`:`" + target + "`,`position`:" + position + ",`components`:[{`type`:`Vuforia.ImageTargetBehaviour`,`fields`:{`mTrackableName`:`" + target + "`}},"
                + "{`type`:`CybeVan.Track.ARHandleTuSe`,`fields`:{`mPlaneTest`:`" + prefix + "Guide`}}],`children`:[" + Scene(prefix + "Paint", "",
                "{`name`:`" + prefix + "Paper`,`components`:[{`type`:`UnityEngine.MeshRenderer`,`fields`:{`material`:`paperMat`}},{`type`:`CybeVan.Track.TuRender`,`fields`:{`mRenders`:[`" + prefix + "Paper`]}},{`type`:`CybeVan.Model.ARModel`}]}") + "]}";
        }

        [Fact]
        public void AColouringPageTakesTheCameraFrameOntoTheModelsMaterialsOnceInView()
        {
            // Two materials added to the bundle's assets for the guide and paper renderers.
            const string assets = "{`type`:`Material`,`name`:`guideMat`},{`type`:`Material`,`name`:`paperMat`}";
            using (Run r = Fresh())
            {
                // A Fresh run without Open, since the camera frame must be set up before the
                // package is opened. This configs.xml has no targets.
                r.File("frame.png", "").File("pkg/configs.xml", "<package><sceneName>Main</sceneName></package>");
                // Writes a 64 × 48 PNG of a single colour (10, 20, 30, 255) into the run's data
                // folder, replacing the empty file made just above.
                File.WriteAllBytes(Path.Combine(r.Data, "frame.png"), CameraFrame.Png(64, 48, Enumerable.Repeat(new Color32(10, 20, 30, 255), 64 * 48).ToArray()));
                // A 48 × 128 frame, taller than the screen's aspect, for the y-scale case.
                File.WriteAllBytes(Path.Combine(r.Data, "tall.png"), CameraFrame.Png(48, 128));
                // Inserts the two materials at the end of the assets list by replacing the text
                // "],`prefabs`". Page sits at the origin and Far at z = 30.
                r.File("pkg/Main", Bundle(Camera + "," + Touch + "," + Page("Page", "", "[0,0,0]") + "," + Page("Far", "Far", "[0,0,30]")).Replace("],`prefabs`", "," + assets + "],`prefabs`"));
                // The camera command makes frame.png the camera's current image.
                r.Do("send ARStart GoToScene {'packagePath':'pkg/'}", "wait 0.2", "camera " + Path.Combine(r.Data, "frame.png"));

                // On found the guide shows and the paint scene stays off while the capture waits.
                string o = r.Do("found Page", "wait 0.3", "dump");
                Assert.Contains("Guide [on]", Line(o, "Guide"));
                Assert.Contains("Paint [off]", Line(o, "Paint"));
                o = r.Do("wait 1.5", "dump");
                Assert.Contains("Paint [on]", Line(o, "Paint"));
                // Once captured, the paper's renderer shows the frame as a 64 × 48 texture and the
                // guide is hidden.
                Assert.Contains("MeshRenderer(texture 64x48)", Line(o, "Paper"));
                // In RGB24 the byte index modulo 3 picks the channel: 100 % 3 = 1 gives green (20)
                // and 200 % 3 = 2 gives blue (30).
                Assert.Contains("tmpdata 100 is 20 200 is 30", o);   // the RGB24 texture's raw data: 3 bytes a pixel
                Assert.Contains("Guide [off]", Line(o, "Guide"));
                Material m = Find("Paper").GetComponent<Renderer>().material;
                // The frame's height/width (48/64 = 0.75) divided by the screen's (720/1280, taken
                // as 1280/720 = 1.778) gives about 0.422 for _xScale.
                Assert.Equal(48f / 64 / (1280f / 720), m.GetFloat("_xScale"), 3);

                // A page far off the screen in depth is not captured.
                o = r.Do("found Far", "wait 2", "dump");
                // Far is 30 units away along z, too far off the screen in depth, so its paint
                // scene never opens.
                Assert.Contains("FarPaint [off]", Line(o, "FarPaint"));
                // A frame taller than the screen is scaled in y.
                r.Do("lost Page", "camera " + Path.Combine(r.Data, "tall.png"), "found Page", "wait 1.5");
                // For the tall frame, _yScale is the screen ratio 1.778 over the frame's 128/48 =
                // 2.667, giving about 0.667.
                Assert.Equal((1280f / 720) / (128f / 48), m.GetFloat("_yScale"), 3);
                // Lost and found again while the camera focuses: the page is captured once.
                int from = r.Output.Length;
                r.Do("lost Page", "found Page", "wait 0.5", "lost Page", "found Page", "wait 2");
                // Counts "set render and open" only in output after from, so the repeated lost and
                // found within the focus wait leads to one capture.
                Assert.Single(Regex.Matches(r.Output.Substring(from), "set render and open"));
                // Another page destroyed: this page keeps the shared texture and is captured again.
                Object.Destroy(Find("Far").gameObject);
                from = r.Output.Length;
                o = r.Do("wait 0.1", "dump");
                // The texture kept by Paper is the last captured frame, 48 × 128.
                Assert.Contains("MeshRenderer(texture 48x128)", Line(o, "Paper"));
                o = r.Do("lost Page", "found Page", "wait 2", "dump");
                Assert.Contains("Paint [on]", Line(o, "Paint"));
                // from was set just before, so only output after the destroy is checked for
                // exceptions.
                Assert.DoesNotContain("Exception", o.Substring(from));
                // The package opened again: the first capture registers the frame format anew.
                o = r.Do("send ARStart GoToScene {'packagePath':'pkg/'}", "wait 0.2", "found Page", "wait 1.7", "dump");
                Assert.Contains("Paint [on]", Line(o, "Paint"));
                Assert.DoesNotContain("not available", o.Substring(from));
            }
        }

        [Fact]
        public void DraggingTheSunSlidersHandleTurnsTheSunAroundThePivot()
        {
            // The slider's handle area is 400 px wide at the bottom middle of the screen, its handle in the middle (value 0 of -90..90).
            const string bar = "{`name`:`Canvas`,`components`:[{`type`:`UnityEngine.RectTransform`},{`type`:`UnityEngine.Canvas`}],`children`:[{`name`:`SunBar`,`position`:[0,-300,0],"
                + "`components`:[{`type`:`UnityEngine.RectTransform`},{`type`:`UnityEngine.UI.Slider`,`fields`:{`handleRect`:`Handle`}}],`children`:[{`name`:`Area`,"
                + "`components`:[{`type`:`UnityEngine.RectTransform`,`fields`:{`sizeDelta`:[400,20]}}],`children`:[{`name`:`Handle`,"
                + "`components`:[{`type`:`UnityEngine.RectTransform`,`fields`:{`sizeDelta`:[20,20]}},{`type`:`UnityEngine.UI.Image`}]}]}]}]}";
            // Sky turns Sun around the Lion card between -90° and 90° as the slider SunBar moves.
            // The xrqs list is empty.
            const string sky = "{`name`:`Sky`,`components`:[{`type`:`CybeVan.Extension.XrKDd`,"
                + "`fields`:{`sun`:`Sun`,`sunRotation`:`Lion`,`minAngle`:-90,`maxAngle`:90,`xrqs`:[],`sibleBar`:`SunBar`}}]}";
            using (Run r = Open(bar + ",{`name`:`Sun`,`position`:[10,0,0]}," + Card("Lion", "", sky)))
            {
                // The drag runs 100 px right along the handle's row at screen y 60.
                string o = r.Do("found Lion", "wait 0.3", "drag 640 60 740 60", "dump");
                // The slider's 400 px span maps to 180°, so 100 px gives 45°. Sun at (10, 0, 0)
                // turned 45° about the card becomes (10·cos 45°, 0, −10·sin 45°) ≈ (7.07, 0,
                // −7.07).
                Assert.Contains("Sun [on] pos=(7.07, 0.00, -7.07)", Line(o, "Sun"));
                // The handle follows the finger: 100 px from the middle of its area.
                Assert.Contains("Handle [on] pos=(100.00, 0.00, 0.00)", Line(o, "Handle"));
            }
        }

        [Fact]
        public void ASceneThatNeedsAnotherCardIsChosenOnlyWhileThatCardIsSeen()
        {
            // Both needs the Tiger card to be in view as well; Alone has no need.
            string lion = Card("Lion", "", Scene("Both", "`needTrackImages`:[`Tiger`]", Model("Cat")), Scene("Alone", "", Model("Owl")));
            using (Run r = Open(lion + "," + Card("Tiger", "", Scene("Stripes", "", Model("Dog")))))
            {
                string o = r.Do("found Lion", "wait 0.3", "dump");
                // With only Lion seen, Both is not eligible, so Alone opens.
                Assert.Contains("Alone [on]", Line(o, "Alone"));
                o = r.Do("found Tiger", "wait 0.3", "dump");
                // Finding Tiger while Lion is still seen switches Lion to Both.
                Assert.Contains("Both [on]", Line(o, "Both"));
                Assert.Contains("Alone [off]", Line(o, "Alone"));
                o = r.Do("lost Tiger", "wait 0.3", "dump");
                // Losing Tiger makes Both ineligible again, and Lion goes back to Alone.
                Assert.Contains("Alone [on]", Line(o, "Alone"));
            }
            // A scene that needs the global state "night" is not chosen while no state is set.
            using (Run r = Open(Card("Lion", "", Scene("Night", "`isNeedState`:true,`needGlobalStateString`:`night`", Model("Owl")), Scene("Day", "", Model("Cat")))))
            {
                // With no global string state set, Night is skipped and Day opens.
                string o = r.Do("found Lion", "wait 0.3", "dump");
                Assert.Contains("Day [on]", Line(o, "Day"));
                Assert.Contains("Night [off]", Line(o, "Night"));
            }
        }

        /// <summary>A card script sets Cat's own int and string states and the global string, then clears that; the
        /// nodes listen as the scene's wiring of their events would.</summary>
        [Fact]
        public void ACardScriptsStateCallsFireTheModelsStateNodes()
        {
            // Lua card script with a tap counter. The first click sets Cat's int state to 2, its
            // string state to happy and the global string to day. Every later click clears the
            // global string. Start adds onClick to ARStandInput's OnClick event.
            const string script = @"
local taps = 0
local function onClick(p)
  local cat = gameObject:GetComponent('ScEngine'):GetObjectByName('cat'):GetComponent('ARModel')
  taps = taps + 1
  if taps == 1 then cat:SetState(2); cat:SetState('happy'); cat:SetGlobalState('day') else cat:ReSetGlobalStateString() end
end
function Start() local input = ARStandInput.Instance; input.OnClick = input.OnClick + onClick end";
            // The script is serialized as a JSON string so its quotes and newlines are escaped
            // inside scriptText. args binds the script name cat to the scene object Cat.
            string engine = "{`name`:`Script`,`components`:[{`type`:`Assets.script.ScEngine.ScEngine`,`fields`:{`useScEngineType`:`Ulua`,`scriptText`:"
                + System.Text.Json.JsonSerializer.Serialize(script) + ",`args`:[{`Name`:`cat`,`Object`:`Cat`}]}}]}";
            // Each node's event is wired, as a scene wires it, to show its marker.
            System.Func<string, string> show = m => "`triggerEvent`:{`m_PersistentCalls`:{`m_Calls`:[{`m_Target`:`" + m + "`,`m_MethodName`:`SetActive`,`m_Mode`:`Bool`,`m_Arguments`:{`m_BoolArgument`:true}}]}}";
            // The int node needs state 2 and the string node needs happy. The global node names no
            // needed state.
            string nodes = ",`objectEventIntNodes`:{`collection`:[{`needState`:2," + show("IntFired") + "}]},`objectEventStringNodes`:{`collection`:[{`needState`:`happy`," + show("StrFired") + "}]},"
                + "`globalEventStringNodes`:{`collection`:[{" + show("GlobalFired") + "}]}";
            // Markers start inactive, so each one turning on shows that its node fired.
            const string markers = "{`name`:`IntFired`,`active`:false},{`name`:`StrFired`,`active`:false},{`name`:`GlobalFired`,`active`:false},";
            using (Run r = Open(markers + engine + "," + Card("Lion", "", Scene("Day", "", Model("Cat", nodes)))))
            {
                // A tap at 100 600 hits no model but still reaches ARStandInput.OnClick, so the
                // script's first click runs.
                string o = r.Do("found Lion", "wait 0.3", "tap 100 600", "wait 0.1", "dump");
                Assert.Contains("IntFired [on]", Line(o, "IntFired"));
                Assert.Contains("StrFired [on]", Line(o, "StrFired"));
                // The global node does not fire while the global string is day, though the state
                // was just set.
                Assert.Contains("GlobalFired [off]", Line(o, "GlobalFired"));
                Assert.Equal("day", CybeVan.Core.ARMonoBehaviour.GlobalStrState);
                o = r.Do("tap 100 600", "wait 0.1", "dump");
                // The second click clears the global string to null, and only then does the global
                // node, which names no needed state, fire.
                Assert.Contains("GlobalFired [on]", Line(o, "GlobalFired"));
                Assert.Null(CybeVan.Core.ARMonoBehaviour.GlobalStrState);
            }
        }
    }
}
