/*
 * Tests for image-card handlers that write a package folder with configs.xml and the scene bundle
 * Main, open it through the player with an ARStart GoToScene message, and drive it with found,
 * lost, tap and wait commands. Each scene is assembled as text by the small builders below: Scene
 * holds the camera and one card, Card holds the image target, its handler and its children, and
 * Model or Bundle supply the content. Assertions read the text returned by Dump and the host>
 * lines gathered in Run.Output. Open resets the static lock flag first, because it is static and a
 * test that sets it would otherwise leave it set for the next one.
 */
using System.Linq;
using Xunit;

namespace Tests
{
    /// <summary>Image cards: a package's scene holds image targets with their handlers; the player's found/lost/tap drive them.</summary>
    public class CardsTests
    {
        /// <summary>
        /// Assets shared by every bundle: audio clips roar (2 s) and purr (1 s), animation clips
        /// Take 001 (1.5 s) and Take 002 (1 s), and the material mat. The dump reports these clip
        /// names when they play.
        /// </summary>
        const string Assets = "`assets`:[{`type`:`AudioClip`,`name`:`roar`,`length`:2.0},{`type`:`AudioClip`,`name`:`purr`,`length`:1.0},"
            + "{`type`:`AnimationClip`,`name`:`Take 001`,`length`:1.5},{`type`:`AnimationClip`,`name`:`Take 002`,`length`:1.0},{`type`:`Material`,`name`:`mat`}]";
        /// <summary>
        /// Components for every card model: an Animation whose default clip is Take 001 and which
        /// also holds Take 002, two AudioSources (roar and purr) with playOnAwake off, a renderer
        /// and a collider. Because playOnAwake is off, any "(plays" in a dump comes from a handler.
        /// </summary>
        const string ModelComponents = "[{`type`:`UnityEngine.Animation`,`fields`:{`clip`:`Take 001`,`clips`:[`Take 001`,`Take 002`]}},"
            + "{`type`:`UnityEngine.AudioSource`,`fields`:{`clip`:`roar`,`playOnAwake`:false}},{`type`:`UnityEngine.AudioSource`,`fields`:{`clip`:`purr`,`playOnAwake`:false}},"
            + "{`type`:`UnityEngine.MeshRenderer`},{`type`:`UnityEngine.BoxCollider`}]";
        /// <summary>
        /// A model object at the origin with the shared components, named so the assertions can
        /// find it as "name [on]" or "name [off]".
        /// </summary>
        static string Model(string name) { return "{`name`:`" + name + "`,`position`:[0,0,0],`components`:" + ModelComponents + "}"; }

        /// <summary>A scene bundle with one image target of that name, carrying the handler type, and children.</summary>
        static string Scene(string target, string handler, string handlerFields = "{}", string children = "", string prefabs = "", string more = "")
        {
            // Order in the objects list is camera, then the card, then `more`. Because `more` is
            // appended as it is, it must start with a comma when it is not empty, as the callers
            // do with "," + Card(...).
            return "{`name`:`main`," + Assets + ",`prefabs`:[" + prefabs + "],`scenes`:[{`name`:`Main`,`objects`:[" + Camera + "," + Card(target, handler, handlerFields, children) + more + "]}]}";
        }
        static string Card(string target, string handler, string handlerFields = "{}", string children = "")
        {
            // The image target's trackable name is the object name, so "found Lion" and "lost
            // Lion" reach the card object named Lion. Handler fields are inserted as they are and
            // must be an object literal, "{}" by default.
            return "{`name`:`" + target + "`,`components`:[{`type`:`Vuforia.ImageTargetBehaviour`,`fields`:{`mTrackableName`:`" + target + "`}},"
                + "{`type`:`" + handler + "`,`fields`:" + handlerFields + "}],`children`:[" + children + "]}";
        }
        /// <summary>The AR camera 10 units before the cards, looking at them; its child Overlay is where auto-lock models float.</summary>
        const string Camera = "{`name`:`ARCamera`,`tag`:`MainCamera`,`position`:[0,0,-10],`components`:[{`type`:`UnityEngine.Camera`}],`children`:[{`name`:`Overlay`}]}";
        /// <summary>
        /// Builds the package config. It names the scene bundle Main, which Open writes as
        /// pkg/Main, and the targets text is inserted as it is: empty for cards whose content is
        /// already in the scene, target entries for handlers that load a bundle.
        /// </summary>
        static string Config(string targets = "") { return "<package><sceneName>Main</sceneName><targets>" + targets + "</targets></package>"; }

        /// <summary>
        /// Writes the config, the scene and any extra files, then opens the package. Each Open
        /// builds a new Run.
        /// </summary>
        static Run Open(string scene, string targets = "", params string[] files)
        {
            StaticValue.isLock = false;
            Run r = new Run();
            r.File("pkg/configs.xml", Config(targets)).File("pkg/Main", scene);
            // files holds name and content pairs, each written under pkg/. With an odd count the
            // last name has no content and is skipped, because the loop stops when i + 1 reaches
            // the length.
            for (int i = 0; i + 1 < files.Length; i += 2) r.File("pkg/" + files[i], files[i + 1]);
            // The 0.2 s wait lets the scene load and start before the first found or lost command.
            r.Do("send ARStart GoToScene {'packagePath':'pkg/'}", "wait 0.2");
            return r;
        }
        /// <summary>
        /// Returns only what the dump command adds. The output length is taken before the dump, so
        /// earlier output is cut off and stale lines cannot satisfy an assertion.
        /// </summary>
        static string Dump(Run r) { int n = r.Output.Length; r.Do("dump"); return r.Output.Substring(n); }

        [Fact]
        public void ARTEHandlerShowsItsFirstChildOnFoundAndHidesItOnLost()
        {
            using (Run r = Open(Scene("Lion", "Vuforia.ARTEHandler", children: Model("Model"))))
            {
                // Before any find, the child model is already hidden.
                Assert.Contains("Model [off]", Dump(r));
                r.Do("found Lion");
                string d = Dump(r);
                Assert.Contains("Model [on]", d);
                Assert.Contains("Animation(plays Take 001)", d);
                Assert.Contains("AudioSource(plays roar)", d);
                r.Do("lost Lion");
                d = Dump(r);
                Assert.Contains("Model [off]", d);
                // After lost, no line anywhere in the dump reports a playing clip or sound, so
                // both the Animation and the AudioSources were stopped.
                Assert.DoesNotContain("(plays", d);
            }
        }
    
        /// <summary>
        /// A model bundle named b with the shared assets and the given prefabs but no scenes. It is
        /// written under the augmentation path ("lion") and loaded by the downloading handlers.
        /// </summary>
        static string Bundle(params string[] prefabs) { return "{`name`:`b`," + Assets + ",`prefabs`:[" + string.Join(",", prefabs) + "]}"; }
        /// <summary>
        /// Config entry that maps target Lion to the bundle file lion under the package.
        /// </summary>
        const string LionTarget = "<target><targetName>Lion</targetName><augmentationPath>lion</augmentationPath></target>";

        [Fact]
        public void CardsWhoseTargetsNameTheSameBundleEachShowTheModel()
        {
            string[] cards = { "BeeCard", "BeeCardBack", "HoneyCard" };
            string scene = Scene(cards[0], "Vuforia.ARDTEHandler", more: "," + Card(cards[1], "Vuforia.ARDTEHandler") + "," + Card(cards[2], "Vuforia.LvCardDTEHandler"));
            // The replace changes only "Lion<" in the targetName. The augmentation path is
            // lower-case "lion<" and the replace is case-sensitive, so the entry for BeeCard
            // becomes <targetName>BeeCard</targetName><augmentationPath>lion</augmentationPath>,
            // and all three cards share one bundle.
            string targets = string.Concat(cards.Select(c => LionTarget.Replace("Lion<", c + "<")));
            using (Run r = Open(scene, targets, "lion", Bundle(Model("lion"))))
            {
                foreach (string card in cards)
                {
                    r.Do("found " + card, "wait 0.2");
                    // The card's line must be on and be followed directly by an indented
                    // lion(Clone) line that is also on, so the clone is the card's first child in
                    // the dump.
                    Assert.Matches(card + @" \[on\][^\n]*\n\s+lion\(Clone\) \[on\]", Dump(r));
                    r.Do("lost " + card);
                }
            }
            // Found in consecutive frames: the second asks for the bundle while the first still loads or holds it.
            foreach (string second in new[] { cards[1], cards[2] })
                using (Run r = Open(scene, targets, "lion", Bundle(Model("lion"))))
                {
                    // The two found commands run with no wait between them, so the second card
                    // asks for the same bundle before the first load has finished.
                    r.Do("found " + cards[0], "found " + second, "wait 0.3");
                    Assert.Matches(cards[0] + @" \[on\][^\n]*\n\s+lion\(Clone\) \[on\]", Dump(r));
                    Assert.Matches(second + @" \[on\][^\n]*\n\s+lion\(Clone\) \[on\]", Dump(r));
                    // Checks the whole output, not only a dump, so an exception logged during
                    // either load fails the test.
                    Assert.DoesNotContain("Exception", r.Output);
                }
        }

        [Fact]
        public void ARDTEHandlerLoadsTheModelFromTheTargetsBundleAndShowsIt()
        {
            using (Run r = Open(Scene("Lion", "Vuforia.ARDTEHandler"), LionTarget, "lion", Bundle(Model("lion"))))
            {
                // The 0.2 s wait gives the bundle time to load and the clone time to be created
                // before the dump.
                r.Do("found Lion", "wait 0.2");
                string d = Dump(r);
                Assert.Contains("lion(Clone) [on]", d);
                Assert.Contains("AudioSource(plays roar)", d);
                r.Do("lost Lion");
                // On lost the clone stays in the scene but is hidden, unlike the handlers that
                // drop their model on lost.
                Assert.Contains("lion(Clone) [off]", Dump(r));
            }
        }

        [Fact]
        public void WhileLockedALostCardKeepsItsContentUntilUnlocked()
        {
            using (Run r = Open(Scene("Lion", "Vuforia.ARTEHandler", children: Model("Model"))))
            {
                try
                {
                    r.Do("found Lion");
                    // Set after the first found, so the lock applies only to the later lost. The
                    // finally below clears it even if an assertion fails.
                    StaticValue.isLock = true;
                    r.Do("wait 0.1", "lost Lion", "wait 0.1");
                    // The lost arrived while locked, so the model is still shown.
                    Assert.Contains("Model [on]", Dump(r));
                    StaticValue.isLock = false;
                    r.Do("wait 0.1");
                    // Unlocking with no new event hides the model within 0.1 s, so the lost that
                    // was held back is applied once the flag clears.
                    Assert.Contains("Model [off]", Dump(r));
                }
                finally { StaticValue.isLock = false; }
            }
        }
    
        [Fact]
        public void LvCardDTEHandlerTapPlaysTheNextClipScrollsThePlaneAndReportsTheViewingTime()
        {
            // Like Model, but with a child Plane whose renderer uses mat. The movePlanePath field
            // names this child for the handler to scroll.
            string model = "{`name`:`lion`,`components`:" + ModelComponents + ",`children`:[{`name`:`Plane`,`components`:[{`type`:`UnityEngine.MeshRenderer`,`fields`:{`material`:`mat`}}]}]}";
            using (Run r = Open(Scene("Lion", "Vuforia.LvCardDTEHandler", "{`movePlanePath`:`Plane`,`scrollSpeedX`:0.5}"), LionTarget, "lion", Bundle(model)))
            {
                // The tap at 640 360 lands on the model, which a tap reaches through its collider.
                r.Do("found Lion", "wait 0.2", "tap 640 360");
                string d = Dump(r);
                Assert.Contains("Animation(plays Take 002)", d);
                Assert.Contains("AudioSource(plays purr)", d);
                // TextureOffset shows up in the Plane's component list only while its texture is
                // scrolled. The plane's own transform stays at the origin with unit scale.
                Assert.Contains("Plane [on] pos=(0.00, 0.00, 0.00) scale=(1.00, 1.00, 1.00) {MeshRenderer, TextureOffset}", d);
                r.Do("wait 1", "lost Lion");
                // The viewing time is taken from found to lost: 0.2 s wait plus 1 s wait gives
                // about 1.2 s. The pattern accepts 1.2… and 1.3… to leave room for frame timing.
                // eventId 501 is the value this handler sends.
                Assert.Matches(@"host> currentActivity.unityMessageHandler \{'what':100,'data':\{'eventId':501,'imageTargetName':'Lion','playTime':'1\.[23]\d*'\}\}", r.Output);
                // After lost no plane in the dump still shows TextureOffset, so scrolling stops
                // with the card.
                Assert.DoesNotContain("TextureOffset", Dump(r));
            }
        }

        [Fact]
        public void LvCardTEHandlerReportsWithItsOwnEventId()
        {
            using (Run r = Open(Scene("Lion", "Vuforia.LvCardTEHandler", children: Model("Model"))))
            {
                r.Do("found Lion", "lost Lion");
                // With found and lost in a row, this handler's message carries eventId 502 in
                // place of the 501 seen from the downloading handler above.
                Assert.Contains("'eventId':502,'imageTargetName':'Lion'", r.Output);
            }
        }

        [Fact]
        public void CybevanCardTapPlaysTheSecondClipOnceWithASound()
        {
            using (Run r = Open(Scene("Lion", "Vuforia.CybevanCardTEHandler", children: Model("Model"))))
            {
                r.Do("found Lion");
                string d = Dump(r);
                Assert.Contains("Animation(plays Take 001)", d);
                // On found this handler starts the default clip but no sound.
                Assert.DoesNotContain("AudioSource(plays", d);
                r.Do("tap 640 360");
                d = Dump(r);
                Assert.Contains("Animation(plays Take 002)", d);
                // A tap plays Take 002 and starts a sound; only the presence of a playing
                // AudioSource is checked.
                Assert.Contains("AudioSource(plays", d);
            }
        }

        [Fact]
        public void RandTEHandlerShowsOneOfItsModelsPerFind()
        {
            using (Run r = Open(Scene("Lion", "Vuforia.RandTEHandler", children: Model("A") + "," + Model("B"))))
            {
                r.Do("found Lion");
                string d = Dump(r);
                // Exactly one of the two models is on; which one varies from run to run, so the
                // test counts matches and does not name one.
                Assert.Equal(1, new[] { "A [on]", "B [on]" }.Count(d.Contains));
                r.Do("lost Lion");
                d = Dump(r);
                Assert.Contains("A [off]", d);
                Assert.Contains("B [off]", d);
            }
        }

        [Fact]
        public void ZallariaDTEHandlerLoadsOneModelOfTheListedBundles()
        {
            // The augmentation path lists two bundles separated by a semicolon; each is written as
            // its own file below.
            string targets = "<target><targetName>Lion</targetName><augmentationPath>a;b</augmentationPath></target>";
            using (Run r = Open(Scene("Lion", "Vuforia.ZallariaDTEHandler"), targets, "a", Bundle(Model("a")), "b", Bundle(Model("b"))))
            {
                r.Do("found Lion", "wait 0.2");
                string d = Dump(r);
                // Exactly one of the two clones is shown, and it plays its default clip.
                Assert.Equal(1, new[] { "a(Clone) [on]", "b(Clone) [on]" }.Count(d.Contains));
                Assert.Contains("Animation(plays Take 001)", d);
                r.Do("lost Lion");
                Assert.DoesNotContain("(Clone) [on]", Dump(r));
            }
        }

        [Fact]
        public void AutoLockTEHandlerFloatsTheModelBeforeTheCameraWhenLostAndBringsItBack()
        {
            using (Run r = Open(Scene("Lion", "Vuforia.AutoLockTEHandler", "{`OverlayPosition`:`Overlay`,`init2DPosition`:[0,0,20]}", Model("Model"))))
            {
                r.Do("found Lion", "lost Lion", "wait 3");
                UnityEngine.GameObject m = UnityEngine.GameObject.Find("Model");
                Assert.True(m.activeSelf);
                Assert.True(UnityEngine.Vector3.Distance(m.transform.position, new UnityEngine.Vector3(0, 0, 10)) < 1);
                r.Do("found Lion", "wait 3");
                Assert.True(m.transform.localPosition.magnitude < 0.05f);
            }
        }

        [Fact]
        public void ARSDTEHandlerAddsItsEffectOnFoundAndDropsTheModelOnLost()
        {
            // The handler's TeXiao field names the Spark prefab, which is put in the scene
            // bundle's prefabs so it can be copied on found.
            string scene = Scene("Lion", "Vuforia.ARSDTEHandler", "{`TeXiao`:`Spark`}", prefabs: "{`name`:`Spark`}");
            using (Run r = Open(scene, LionTarget, "lion", Bundle(Model("lion"))))
            {
                r.Do("found Lion", "wait 0.2");
                string d = Dump(r);
                Assert.Contains("lion(Clone) [on]", d);
                Assert.Contains("Spark(Clone) [on]", d);
                r.Do("lost Lion", "wait 0.1");
                d = Dump(r);
                Assert.DoesNotContain("lion(Clone)", d);
                // Both the model clone and the effect copy are destroyed on lost, not only hidden.
                Assert.DoesNotContain("Spark(Clone)", d);
                r.Do("found Lion", "wait 0.2");
                // Found again, the model is loaded afresh and shown.
                Assert.Contains("lion(Clone) [on]", Dump(r));
            }
        }
    
        [Fact]
        public void ADownloadedModelShowsAgainAfterThePackageIsOpenedAgain()
        {
            using (Run r = Open(Scene("Lion", "Vuforia.ARDTEHandler"), LionTarget, "lion", Bundle(Model("lion"))))
            {
                // Between the two finds the package is opened again with the same GoToScene
                // message, which reloads the scene. The bundle already fetched for the first find
                // must then still yield a shown clone.
                r.Do("found Lion", "wait 0.2", "lost Lion", "send ARStart GoToScene {'packagePath':'pkg/'}", "wait 0.2", "found Lion", "wait 0.2");
                Assert.Contains("lion(Clone) [on]", Dump(r));
            }
        }
    
        [Fact]
        public void ARSQDTapPlaysTheNextClipAndScrollsThePlaneTheModelCarries()
        {
            // The model carries its own Plane child, which the handler finds through
            // movePlanePath.
            string model = "{`name`:`lion`,`components`:" + ModelComponents + ",`children`:[{`name`:`Plane`,`components`:[{`type`:`UnityEngine.MeshRenderer`,`fields`:{`material`:`mat`}}]}]}";
            using (Run r = Open(Scene("Lion", "Vuforia.ARSQD", "{`movePlanePath`:`Plane`}"), LionTarget, "lion", Bundle(model)))
            {
                // 0.5 s after the tap, the plane's texture has had time to move.
                r.Do("found Lion", "wait 0.2", "tap 640 360", "wait 0.5");
                string d = Dump(r);
                Assert.Contains("Animation(plays Take 002)", d);
                Assert.Contains("{MeshRenderer, TextureOffset}", d);
                // Reads the renderer's material directly, so the scroll has really changed the
                // offset and not only added a component.
                Assert.NotEqual(0f, UnityEngine.GameObject.Find("Plane").GetComponent<UnityEngine.Renderer>().material.mainTextureOffset.x);
            }
        }

        [Fact]
        public void AutoLockDTEHandlerFloatsTheDownloadedModelWhenLost()
        {
            using (Run r = Open(Scene("Lion", "Vuforia.AutoLockDTEHandler", "{`OverlayPosition`:`Overlay`,`init2DPosition`:[0,0,20]}"), LionTarget, "lion", Bundle(Model("lion"))))
            {
                r.Do("found Lion", "wait 0.2", "lost Lion", "wait 3");
                // The clone is found by name at root level or anywhere in the active scene, since
                // GameObject.Find searches all active objects.
                UnityEngine.GameObject m = UnityEngine.GameObject.Find("lion(Clone)");
                Assert.True(m.activeSelf);
                // Camera at z = -10 plus init2DPosition z = 20 gives about (0, 0, 10). The model
                // floats 20 units before the camera, as in the scene-model test above.
                Assert.True(UnityEngine.Vector3.Distance(m.transform.position, new UnityEngine.Vector3(0, 0, 10)) < 1);
            }
        }
    
        [Fact]
        public void ADownloadedModelIsNotShownWhenTheCardIsGoneOrTheBundleMissing()
        {
            using (Run r = Open(Scene("Lion", "Vuforia.ARDTEHandler"), LionTarget, "lion", Bundle(Model("lion"))))
            {
                // Lost in the same step as found, before the bundle could load, so once loading
                // ends the clone must not be shown for a card that is gone.
                r.Do("found Lion", "lost Lion", "wait 0.3");
                Assert.DoesNotContain("lion(Clone) [on]", Dump(r));
                r.Do("found Lion", "wait 0.2");
                Assert.Contains("lion(Clone) [on]", Dump(r));
            }
            // No bundle file is written this time, so the download fails.
            using (Run r = Open(Scene("Lion", "Vuforia.ARDTEHandler"), LionTarget))
            {
                r.Do("found Lion", "wait 0.3");
                Assert.DoesNotContain("lion(Clone)", Dump(r));
                // The failed fetch is reported with a "WWW download:" line.
                Assert.Contains("WWW download:", r.Output);
                r.Do("lost Lion");
                r.File("pkg/lion", Bundle(Model("lion")));   // a failed download is tried again
                // After the file exists, a new find loads and shows the model, so the failure did
                // not leave the target marked as loaded or failed for good.
                r.Do("found Lion", "wait 0.3");
                Assert.Contains("lion(Clone) [on]", Dump(r));
            }
        }
    
        [Fact]
        public void AnAutoLockCardLostDuringItsFirstLoadShowsItsModelWhenFoundAgain()
        {
            using (Run r = Open(Scene("Lion", "Vuforia.AutoLockDTEHandler", "{`OverlayPosition`:`Overlay`,`init2DPosition`:[0,0,20]}"), LionTarget, "lion", Bundle(Model("lion"))))
            {
                // The card is lost before the first load ends and found again after 0.3 s. The 3 s
                // wait covers the float-back movement, and the model must be shown.
                r.Do("found Lion", "lost Lion", "wait 0.3", "found Lion", "wait 3");
                Assert.Contains("lion(Clone) [on]", Dump(r));
            }
        }
    
        [Fact]
        public void LQDTEHandlerDropsItsModelOnLostAndLoadsItAgainOnFound()
        {
            using (Run r = Open(Scene("Lion", "Vuforia.LQDTEHandler"), LionTarget, "lion", Bundle(Model("lion"))))
            {
                r.Do("found Lion", "wait 0.2");
                // The clone is shown after loading.
                Assert.Contains("lion(Clone) [on]", Dump(r));
                r.Do("lost Lion", "wait 0.1");
                // Lost removes the clone from the scene entirely.
                Assert.DoesNotContain("lion(Clone)", Dump(r));
                // On lost the handler also reports the viewing time with eventId 501.
                Assert.Contains("'eventId':501,'imageTargetName':'Lion'", r.Output);
                r.Do("found Lion", "wait 0.2");
                Assert.Contains("lion(Clone) [on]", Dump(r));
            }
        }
    
        /// <summary>A card lost within the show delay keeps its model hidden and silent (no effect copy, no 1010); found again, the burst starts and the model appears after it.</summary>
        [Theory]
        [InlineData("ARTEHandler")]
        [InlineData("LvCardTEHandler", ",`TeXiao`:`Spark`")]
        [InlineData("RandTEHandler")]
        [InlineData("VoiceChangeTEHandler")]
        [InlineData("ZallariaTEHandler")]
        [InlineData("CybevanCardTEHandler")]
        [InlineData("AutoLockTEHandler", ",`OverlayPosition`:`Overlay`")]
        [InlineData("ARDTEHandler", "", true)]
        [InlineData("ARSQD", ",`TeXiao`:`Spark`", true)]
        [InlineData("ARSDTEHandler", ",`TeXiao`:`Spark`", true)]
        [InlineData("CybevanCardDTEHandler", "", true)]
        [InlineData("ZallariaDTEHandler", "", true)]
        [InlineData("RandDTEHandler", "", true)]
        [InlineData("AutoLockDTEHandler", ",`OverlayPosition`:`Overlay`", true)]
        [InlineData("LvCardDTEHandler", ",`TeXiao`:`Spark`", true)]
        [InlineData("LQDTEHandler", ",`TeXiao`:`Spark`", true)]
        public void WithAnEffectTheModelAppearsAfterTheBurstUnlessTheCardIsLostFirst(string handler, string fields = "", bool downloaded = false)
        {
            // The effect object carries an EllipsoidParticleEmitter, whose emit flag tells whether
            // the burst is running.
            string fx = "{`name`:`Fx`,`components`:[{`type`:`UnityEngine.EllipsoidParticleEmitter`}]}";
            // For downloaded handlers the card's children are only the effect, since the model
            // comes from the bundle. For the others the Model child comes first, then the effect.
            // Spark is passed as a prefab for the handlers whose fields name it in TeXiao.
            string scene = Scene("Lion", "Vuforia." + handler, "{`effect`:`Fx`" + fields + "}", downloaded ? fx : Model("Model") + "," + fx, "{`name`:`Spark`}");
            string model = downloaded ? "lion(Clone)" : "Model";
            // Downloading handlers also need the target entry and the lion bundle file.
            using (Run r = downloaded ? Open(scene, LionTarget, "lion", Bundle(Model("lion"))) : Open(scene))
            {
                // The emitter is taken before any event, while the effect object is still found by
                // name.
                UnityEngine.ParticleEmitter e = UnityEngine.GameObject.Find("Fx").GetComponent<UnityEngine.ParticleEmitter>();
                // Lost 0.1 s after found, which is inside the show delay. The 0.8 s wait gives any
                // late show time to happen.
                r.Do("found Lion", "wait 0.1", "lost Lion", "wait 0.8");
                string d = Dump(r);
                Assert.DoesNotContain(model + " [on]", d);
                Assert.DoesNotContain("AudioSource(plays", d);
                Assert.DoesNotContain("Spark(Clone)", d);
                // The host message with what 1010 is not sent for a find that was cut short.
                Assert.DoesNotContain("'what':1010", r.Output);
                Assert.False(e.emit);
                r.Do("found Lion", "wait 0.1");
                Assert.True(e.emit);
                // 0.1 s after found the burst has started but the model is still hidden.
                Assert.DoesNotContain(model + " [on]", Dump(r));
                r.Do("wait 0.4");
                // By 0.5 s after found the model is on, so the show delay lies between 0.1 and 0.5
                // s.
                Assert.Contains(model + " [on]", Dump(r));
                r.Do("wait 0.5");
                // By 1.0 s after found the burst has ended.
                Assert.False(e.emit);
                // Lost and found again within the delay: both shows run, and one effect copy stays.
                r.Do("lost Lion", "found Lion", "wait 0.1", "lost Lion", "found Lion", "wait 1");
                d = Dump(r);
                // Splitting on the name gives one piece more than its count, so a length of at
                // most 2 allows zero or one Spark(Clone) in the dump.
                Assert.True(d.Split("Spark(Clone)").Length <= 2, d);
            }
        }
    }
}
