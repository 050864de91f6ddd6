/*
 * Runs the ElnoTor framework end to end inside an app started by ElnoTorTests.AppFolder and checks
 * what the app logs, dumps and does. Each test builds a scene description as a backtick-quoted
 * JSON-like string from the helpers Handles, Obj, Ui, Script and Sound. It packs resource packages
 * into app/caches, starts the app, and drives it through Run.Do with text commands such as found,
 * lost, tap, drag, pinch, turn, send and wait. Checks read log lines from the script classes in
 * Tests.ElnoScript, the tree printed by dump, or live Unity objects. Packages a scene needs at
 * start must be packed before ElnoTorTests.Start runs, and waits give the framework frames to
 * react.
 */
using System;
using System.Linq;
using ElnoTor;
using ElnoTor.Event;
using ElnoTor.LSharp;
using ElnoTor.Action;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The ElnoTor framework at work in a started app (ElnoTorTests.AppFolder): controllers turn found/lost,
    /// touches and messages into SArEvents, whose actions show, move and play the model of the package lion.
    /// </summary>
    public class ElnoTorFrameworkTests
    {
        /// <summary>The model package: the bind with the lion (animation, sound, collider), loaded into the node Model.</summary>
        const string Lion = "{`name`:`lion`,`prefabs`:[{`name`:`LionModel`,`components`:[{`type`:`ElnoTor.Resource.SArResourceBind`,`fields`:{`nameSpace`:`demo`,`uri`:`lion`,`bindResource`:`LionModel`,`type`:`Prefab`}},"
            + "{`type`:`UnityEngine.Animation`,`fields`:{`m_Animations`:[`roar`]}},{`type`:`UnityEngine.BoxCollider`}]}],"
            + "`assets`:[{`type`:`AnimationClip`,`name`:`roar`,`length`:1.0}]}";

        /// <summary>A sound package: the bind of the clip.</summary>
        static string Sound(string uri, float length)
        {
            // The prefab is named uri + "Bind", so its name never clashes with the clip asset,
            // which carries the bare uri. The namespace is always demo, matching the demo_<uri>
            // cache paths that App uses. Example: Sound("voice", 2) gives package voice, prefab
            // voiceBind binding MusicClip voice, and an AudioClip voice of length 2.
            return "{`name`:`" + uri + "`,`prefabs`:[{`name`:`" + uri + "Bind`,`components`:[{`type`:`ElnoTor.Resource.SArResourceBind`,`fields`:{`nameSpace`:`demo`,`uri`:`" + uri + "`,`bindResource`:`" + uri + "`,`type`:`MusicClip`}}]}],"
                + "`assets`:[{`type`:`AudioClip`,`name`:`" + uri + "`,`length`:" + length + "}]}";
        }

        static string Handles(params string[] actions)
        {
            // An entry that starts with "{" is taken as a complete handle object, so it can carry
            // pamrams; any other entry is wrapped as a bare action name. Example: Handles("Show",
            // "Complex") gives {`handles`:[{`action`:`Show`},{`action`:`Complex`}]}. Calling it
            // with no arguments gives an empty handles list.
            return "{`handles`:[" + string.Join(",", actions.Select(a => a.StartsWith("{") ? a : "{`action`:`" + a + "`}")) + "]}";
        }

        static string Obj(string name, string type, string fields, string more = "")
        {
            // The result starts with a comma, so calls can be chained straight after an earlier
            // element of a children list. `more` must start with a comma too, because it is
            // appended after the first component. Empty fields give `fields`:{}. Example:
            // Obj("Hide", "ElnoTor.Action.SArLogicActionHide", "`res`:`Model`") gives
            // ,{`name`:`Hide`,`components`:[{`type`:`ElnoTor.Action.SArLogicActionHide`,`fields`:{`res`:`Model`}}]}.
            return ",{`name`:`" + name + "`,`components`:[{`type`:`" + type + "`,`fields`:{" + fields + "}}" + more + "]}";
        }

        /// <summary>The app's objects for the jobs: the model node with its input controller, the one-to-one state
        /// controller of the target lion01, and one object per action.</summary>
        static readonly string Children =
            ",{`name`:`Model`,`position`:[0,0,5],`components`:[{`type`:`ElnoTor.Resource.SArResource`,`fields`:{`resources`:[{`nameSpace`:`demo`,`uri`:`lion`,`type`:`Prefab`,`replaceNode`:`LionNode`},"
            + "{`nameSpace`:`demo`,`uri`:`voice`,`type`:`MusicClip`,`replaceNode`:`VoiceNode`}]}},{`type`:`UnityEngine.AudioSource`},"
            + "{`type`:`ElnoTor.ComponentController.SArComponentControllerInput`,`fields`:{`onClickEvent`:" + Handles("Anim", "Audio") + ",`onRotationEvent`:" + Handles("Rotate") + ",`onScaleEvent`:" + Handles("Pinch") + "}}],"
            + "`children`:[{`name`:`LionNode`},{`name`:`VoiceNode`}]}"
            + Obj("Ctl", "ElnoTor.Controller.ControllerUseState.SArControllerSimpleWithState",
                "`showHideNodes`:[{`id`:`lion01`,`showEvent`:" + Handles("Show", "Complex") + ",`hideEvent`:" + Handles("Hide") + "}],"
                + "`stateChangeEvent`:[{`needState`:2,`onStateChangeEvent`:" + Handles("{`action`:`SendStr`,`pamrams`:[{`type`:`String`,`vArg`:`two`}]}") + "}]")
            + Obj("Show", "ElnoTor.Action.SArLogicActionShow", "`actionName`:`show`,`res`:`Model`")
            + Obj("Hide", "ElnoTor.Action.SArLogicActionHide", "`actionName`:`hide`,`res`:`Model`")
            + Obj("Complex", "ElnoTor.Action.General.SArActionComplex", "`complexHandles`:[{`action`:`SendInt`,`pamrams`:[{`type`:`Int`,`vArg`:`5`}]},"
                + "{`action`:`SetState`,`pamrams`:[{`type`:`Int`,`vArg`:`2`}]},{`action`:`Script`}]")
            + Obj("SetState", "ElnoTor.Controller.ControllerUseState.Action.SArActionStateSet", "`stateController`:`Ctl`")
            + Obj("SendInt", "ElnoTor.Controller.ScriptAction.SArActionSendMessageInt", "", ",{`type`:`ElnoTor.Controller.SArControllerScript`,`fields`:{`controllerClassName`:`Tests.ElnoScript.Controller`}}")
            + Obj("SendStr", "ElnoTor.Controller.ScriptAction.SArActionSendMessageStr", "", ",{`type`:`ElnoTor.ComponentController.SArComponentControllerScript`,`fields`:{`controllerClassName`:`Tests.ElnoScript.Component`}}")
            + Obj("Script", "ElnoTor.Action.General.SArActionScript", "`actionName`:`script`,`className`:`Tests.ElnoScript.Action`,`args`:[{`type`:`String`,`vArg`:`hello`}]")
            + Obj("Empty", "ElnoTor.Controller.SArControllerTest", "")
            + Obj("Rotate", "ElnoTor.Action.General.SArActionRotation", "`rotationResource`:`Model`")
            + Obj("Pinch", "ElnoTor.Action.Genral.SArActionPinch", "`scaleMax`:3,`scaleMin`:0.5,`pamram`:{`resource`:`Model`,`nameSpace`:`demo`,`uri`:`lion`}")
            + Obj("Anim", "DraraRaDK.Action.General.privifen.SArActionAnimPlay", "`onAnimStart`:" + Handles("AnimStart") + ",`onAnimOver`:" + Handles("AnimOver") + ",`pamram`:{`resource`:`Model`,`nameSpace`:`demo`,`uri`:`lion`,`animClipName`:`roar`}")
            + Script("AnimStart", "start") + Script("AnimOver", "over")
            + Obj("Audio", "DraraRaDK.Action.General.privifen.SArActionAudioPlay", "`pamram`:{`resource`:`Model`,`nameSpace`:`demo`,`uri`:`voice`}");

        static Run App(string children = null)
        {
            // A null argument falls back to the shared Children scene. Tests that pass their own
            // string replace it entirely rather than adding to it.
            Run r = ElnoTorTests.AppFolder(children ?? Children);
            // Cache paths follow namespace_uri, so demo_lion holds the package that the resources
            // with nameSpace demo and uri lion ask for. All four packages are packed before Start
            // runs.
            ElnoTorTests.Pack(r, "app/caches/demo_lion", Lion);
            ElnoTorTests.Pack(r, "app/caches/demo_voice", Sound("voice", 2));
            ElnoTorTests.Pack(r, "app/caches/demo_ch", Sound("ch", 1));
            ElnoTorTests.Pack(r, "app/caches/demo_en", Sound("en", 1.5f));
            // The five seconds let the app finish starting before a test sends its first command.
            // The caller owns the returned Run and disposes it through using.
            r.Do(ElnoTorTests.Start, "wait 5");
            return r;
        }

        static string Ui(string name, float x, string more = "")
        {
            // Elements sit at height 100 and at the given x. The dump checks rely on this, for
            // example chBtn reported at pos=(100.00, 100.00, 0.00). `more` must begin with a comma
            // to add components after the RectTransform.
            return "{`name`:`" + name + "`,`position`:[" + x + ",100,0],`components`:[{`type`:`UnityEngine.RectTransform`}" + more + "]}";
        }

        /// <summary>The card's Chinese/English panel (a canvas centred on the screen): the found lion01 fills it (names, voices of the packages ch, en) and shows its buttons.</summary>
        static readonly string CardUi =
            Obj("Ctl", "ElnoTor.Controller.ControllerUseState.SArControllerSimpleWithState", "`showHideNodes`:[{`id`:`lion01`,`showEvent`:" + Handles("UiData", "Canvas") + "}]")
            + ",{`name`:`Voices`,`components`:[{`type`:`ElnoTor.Resource.SArResource`,`fields`:{`resources`:[{`nameSpace`:`demo`,`uri`:`ch`,`type`:`MusicClip`,`replaceNode`:`ChNode`},{`nameSpace`:`demo`,`uri`:`en`,`type`:`MusicClip`,`replaceNode`:`EnNode`}]}}],`children`:[{`name`:`ChNode`},{`name`:`EnNode`}]}"
            + Obj("UiData", "DraraRaDK.Action.General.privifen.SArActionUiDataControl", "`chName`:`狮子`,`cnPyName`:`shi zi`,`enName`:`lion`,`canvas`:`Canvas`,"
                + "`chpamram`:{`resource`:`Voices`,`nameSpace`:`demo`,`uri`:`ch`},`enpamram`:{`resource`:`Voices`,`nameSpace`:`demo`,`uri`:`en`}")
            + ",{`name`:`Canvas`,`components`:[{`type`:`UnityEngine.RectTransform`},{`type`:`UnityEngine.Canvas`},{`type`:`DraraRaDK.Action.General.privifen.SArActionChEnUi`,"
            + "`fields`:{`chBtn`:`chBtn`,`enBtn`:`enBtn`,`chText`:`chName`,`enText`:`enName`,`pyText`:`pyName`,`chSound`:`chBtn`,`enSound`:`enBtn`}}],`children`:["
            + Ui("chBtn", 100, ",{`type`:`UnityEngine.UI.Image`},{`type`:`UnityEngine.UI.Button`},{`type`:`UnityEngine.AudioSource`}") + ","
            + Ui("enBtn", 300, ",{`type`:`UnityEngine.UI.Image`},{`type`:`UnityEngine.UI.Button`},{`type`:`UnityEngine.AudioSource`}") + ","
            + Ui("chName", 600, ",{`type`:`UnityEngine.UI.Text`}") + "," + Ui("pyName", 800, ",{`type`:`UnityEngine.UI.Text`}") + "," + Ui("enName", 1000, ",{`type`:`UnityEngine.UI.Text`}") + "]}";

        /// <summary>
        /// The text Do returns can hold earlier output; the tests that need only new lines cut it
        /// at the old Output length. Cutting at the last "dump&gt;" marker keeps only the newest
        /// tree. If no marker is found, LastIndexOf returns -1 and Substring throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        static string Last(Run r) { string o = r.Do("dump"); return o.Substring(o.LastIndexOf("dump>")); }

        /// <summary>
        /// The indentation in the expected strings encodes depth in the dump: Model at four spaces
        /// and the bound LionModel at six, one level under Model. After a lost, the model stays in
        /// the tree switched off. It leaves the tree only some time within the following nine
        /// seconds, and a later found loads it again.
        /// </summary>
        [Fact]
        public void FoundShowsTheTargetsModelLostHidesItAndItsResourcesAreFreedLater()
        {
            using (Run r = App())
            {
                // Half a second gives the show action and the resource load time to finish before
                // the dump.
                r.Do("found Lion", "wait 0.5");
                string d = Last(r);
                Assert.Contains("    Model [on]", d);
                Assert.Contains("      LionModel [on]", d);
                r.Do("lost Lion", "wait 0.1");
                d = Last(r);
                Assert.Contains("    Model [off]", d);
                Assert.Contains("      LionModel [off]", d);
                // The nine-second wait is long enough for the hidden model's resources to be
                // released, so the name LionModel must disappear from the dump.
                r.Do("wait 9");
                Assert.DoesNotContain("LionModel", Last(r));
                r.Do("found Lion", "wait 0.5");
                Assert.Contains("      LionModel [on]", Last(r));
            }
        }

        /// <summary>
        /// The koala card's show runs both KoalaShow and Complex. Complex calls the load-over
        /// action with a Resource parameter naming the same koala resource that KoalaNode loads.
        /// The test expects the resource to arrive, the script to run and no exception to appear.
        /// </summary>
        [Fact]
        public void ACardThatShowsAResourceNodeAndLoadsTheSameResourceAtOnceGetsItTwice()
        {
            // The lion card has an empty hideEvent, so losing it runs no action. Both cards are
            // driven by the single controller Ctl.
            string children = ",{`name`:`Model`,`components`:[{`type`:`ElnoTor.Resource.SArResource`,`fields`:{`resources`:[{`nameSpace`:`demo`,`uri`:`lion`,`type`:`Prefab`,`replaceNode`:`LionNode`}]}}],`children`:[{`name`:`LionNode`}]}"
                + ",{`name`:`KoalaNode`,`components`:[{`type`:`ElnoTor.Resource.SArResource`,`fields`:{`resources`:[{`nameSpace`:`zoo`,`uri`:`koala`,`type`:`Prefab`,`replaceNode`:`KoalaPlace`}]}}],`children`:[{`name`:`KoalaPlace`}]}"
                + Obj("Ctl", "ElnoTor.Controller.ControllerUseState.SArControllerSimpleWithState", "`showHideNodes`:[{`id`:`lion01`,`showEvent`:" + Handles("Show") + ",`hideEvent`:{}},"
                    + "{`id`:`koala01`,`showEvent`:" + Handles("KoalaShow", "Complex") + ",`hideEvent`:{}}]")
                + Obj("Show", "ElnoTor.Action.SArLogicActionShow", "`res`:`Model`") + Obj("KoalaShow", "ElnoTor.Action.SArLogicActionShow", "`res`:`KoalaNode`")
                + Obj("Complex", "ElnoTor.Action.General.SArActionComplex", "`complexHandles`:[{`action`:`Load`,`pamrams`:[{`type`:`Resource`,`resourceArg`:{`resource`:`KoalaNode`,`nameSpace`:`zoo`,`uri`:`koala`}}]}]")
                + Obj("Load", "ElnoTor.Action.General.SArActionScriptLoadOver", "`className`:`Tests.ElnoScript.Action`,`args`:[{`type`:`String`,`vArg`:`koala`}]");
            using (Run r = App(children))
            {
                // This package is packed after App has already started the app, so the koala
                // resource is only looked up when the koala card is shown.
                ElnoTorTests.Pack(r, "app/caches/zoo_koala", "{`name`:`koala`,`prefabs`:[{`name`:`KoalaModel`,`components`:[{`type`:`ElnoTor.Resource.SArResourceBind`,`fields`:{`nameSpace`:`zoo`,`uri`:`koala`,`bindResource`:`KoalaModel`,`type`:`Prefab`}}]}]}");
                r.Do("found Lion", "wait 0.5", "found Koala", "wait 1");
                Assert.Contains("    KoalaNode [on]", Last(r));
                Assert.Contains("      KoalaModel [on]", Last(r));
                // The sender the script action logs is Ctl, the controller that raised the show
                // event, not the Load object that holds the action.
                Assert.Contains("log> script action Ctl koala", r.Output);
                Assert.DoesNotContain("Exception", r.Output);
                // The load-over action runs on each later show too, its resource already loaded.
                r.Do("lost Koala", "wait 0.2", "found Koala", "wait 0.5", "lost Koala", "wait 0.2", "found Koala", "wait 0.5");
                // Split returns one more piece than there are matches. Three matches mean one call
                // for the first found plus one for each of the two later founds.
                Assert.Equal(3, r.Output.Split("script action Ctl koala").Length - 1);
            }
        }

        /// <summary>
        /// The Panel object adds a test controller that drives the state controller Ctl from an
        /// on-screen panel. Tapping the panel runs the same show and hide events that the card
        /// would, and the card still works after the panel has hidden the model.
        /// </summary>
        [Fact]
        public void TheTestPanelShowsAndHidesTheModelAndTheCardShowsItAfterwards()
        {
            using (Run r = App(Children + Obj("Panel", "Assets.Script.ElnoTor.Controller.TestController", "`controllerSimpleWithState`:`Ctl`")))
            {
                // The panel's first button: the show events, the hide events 2 s later.
                r.Do("tap 640 666", "wait 1");
                // One second after the tap, the model is shown by the panel's show events.
                Assert.Contains("      LionModel [on]", Last(r));
                // Adding 1.5 s brings the total to 2.5 s after the tap, past the 2 s at which the
                // hide events run, so Model is off.
                r.Do("wait 1.5");
                Assert.Contains("    Model [off]", Last(r));
                r.Do("found Lion", "wait 0.5");
                Assert.Contains("      LionModel [on]", Last(r));
                Assert.DoesNotContain("Exception", r.Output);
            }
        }

        /// <summary>
        /// On found, Complex runs three steps in order. SendInt sends 5 to the script controller on
        /// its own object. SetState sets Ctl's state to 2, which matches needState 2, so SendStr
        /// sends "two" to the script component. Script then logs hello with Ctl as sender.
        /// </summary>
        [Fact]
        public void ComplexActionsSendToTheControllersAndTheStateControllerFiresTheMatchingState()
        {
            using (Run r = App())
            {
                string o = r.Do("found Lion", "wait 0.5");
                Assert.Contains("log> script int 5", o);
                // This line comes from Tests.ElnoScript.Component.SendMessageStr, reached only
                // through the state change to 2.
                Assert.Contains("log> script component str two", o);
                Assert.Contains("log> script action Ctl hello", o);
                // The returned output covers both founds, since Do's text can hold earlier output.
                o = r.Do("lost Lion", "found Lion", "wait 0.5");
                // The int message is sent on every show, so it appears twice. The state event is
                // expected only once because the state is already 2 on the second show.
                Assert.Equal(2, o.Split("script int 5").Length - 1);
                Assert.Equal(1, o.Split("script component str two").Length - 1);
            }
        }

        /// <summary>
        /// The effect waits its delay of 0.5 s, appears at its bindPath Mouth, and lives 1 s. At
        /// 0.3 s it is absent, at 0.9 s it is present, and at 2.1 s (past 0.5 + 1 = 1.5 s) it is
        /// gone.
        /// </summary>
        [Fact]
        public void TheEffectActionShowsTheEffectAtItsBindPathAfterTheDelayForItsLifeTime()
        {
            // Mouth sits at (0, 1, 0) under Model, so the bound effect is checked as a child of
            // Mouth with a zero local position.
            string children = ",{`name`:`Model`,`components`:[{`type`:`ElnoTor.Resource.SArResource`,`fields`:{`resources`:[{`nameSpace`:`demo`,`uri`:`lion`,`type`:`Prefab`,`replaceNode`:`LionNode`},"
                    + "{`nameSpace`:`demo`,`uri`:`fire`,`type`:`Effect`,`replaceNode`:`FireNode`,`isNoRestoreToNode`:true}]}}],`children`:[{`name`:`LionNode`},{`name`:`FireNode`},{`name`:`Mouth`,`position`:[0,1,0]}]}"
                + Obj("Ctl", "ElnoTor.Controller.ControllerUseState.SArControllerSimpleWithState", "`showHideNodes`:[{`id`:`lion01`,`showEvent`:" + Handles("Show", "Fire") + ",`hideEvent`:{}}]")
                + Obj("Show", "ElnoTor.Action.SArLogicActionShow", "`res`:`Model`")
                + Obj("Fire", "ElnoTor.Action.General.SArActionEffect", "`delayed`:0.5,`liveTime`:1,`pamram`:{`resource`:`Model`,`nameSpace`:`demo`,`uri`:`fire`,`bindPath`:`Mouth`}");
            using (Run r = App(children))
            {
                ElnoTorTests.Pack(r, "app/caches/demo_fire", "{`name`:`fire`,`prefabs`:[{`name`:`Flames`,`components`:[{`type`:`ElnoTor.Resource.SArResourceBind`,`fields`:{`nameSpace`:`demo`,`uri`:`fire`,`bindResource`:`Flames`,`type`:`Effect`}},{`type`:`UnityEngine.ParticleSystem`}]}]}");
                // At 0.3 s the 0.5 s delay has not passed, so the effect is not yet in the tree.
                r.Do("found Lion", "wait 0.3");
                Assert.DoesNotContain("Flames(Clone)", Last(r));
                r.Do("wait 0.6");
                // The expected text spans two dump lines, so Flames(Clone) must be the first child
                // printed right under Mouth.
                Assert.Contains("      Mouth [on] pos=(0.00, 1.00, 0.00) scale=(1.00, 1.00, 1.00) {}\n        Flames(Clone) [on] pos=(0.00, 0.00, 0.00)", Last(r));
                // The total is now 0.3 + 0.6 + 1.2 = 2.1 s, more than the 1.5 s at which the
                // effect ends.
                r.Do("wait 1.2");
                Assert.DoesNotContain("Flames(Clone)", Last(r));
            }
        }

        /// <summary>
        /// A tap at the centre of the screen hits the model's BoxCollider and fires the input
        /// controller's click handles Anim and Audio. A drag fires the rotation handle, and a pinch
        /// fires the scale handle. The swipe and click counters are attached only after the first
        /// tap, so that tap is not counted.
        /// </summary>
        [Fact]
        public void TouchesOnTheModelPlayItsAnimationAndSoundSwipesTurnItAndPinchesScaleIt()
        {
            using (Run r = App())
            {
                // The one-second wait gives the lion time to load before the tap at 640 360
                // reaches it.
                string o = r.Do("found Lion", "wait 1", "tap 640 360", "wait 0.2");
                Assert.Contains("log> script action Anim start", o);
                // Only 0.2 s have passed of the one-second roar clip, so the over event must not
                // have fired yet.
                Assert.DoesNotContain("script action Anim over", o);
                string d = Last(r);
                // The dump lists each object's components, and a playing source or animation shows
                // the clip it plays.
                Assert.Contains("Model [on] pos=(0.00, 0.00, 5.00) scale=(1.00, 1.00, 1.00) {SArResource, AudioSource(plays voice), SArComponentControllerInput}", d);
                Assert.Contains("LionModel [on] pos=(0.00, 0.00, 0.00) scale=(1.00, 1.00, 1.00) {SArResourceBind, Animation(plays roar), BoxCollider}", d);
                Transform model = GameObject.Find("Model").transform;
                var swipes = new System.Collections.Generic.List<ElnoTor.SArInput.SArStandInput.SwipeDriection>();
                int clicks = 0;
                // The lambdas stay subscribed to the shared Instance until the app is disposed.
                ElnoTor.SArInput.SArStandInput.Instance.OnSwipe += (s, a, b) => swipes.Add(s);
                ElnoTor.SArInput.SArStandInput.Instance.OnClick += (g, p) => clicks++;
                // The drag runs 640 pixels to the right at a constant height.
                r.Do("drag 400 360 1040 360");
                // Any rotation about y leaves the angle between 1 and 359 degrees, which rules out
                // an unchanged angle of 0 or 360.
                Assert.InRange(model.localEulerAngles.y, 1f, 359f);
                // A straight slide is a move to the right, not a click.
                Assert.NotEmpty(swipes);
                Assert.All(swipes, s => Assert.Equal(ElnoTor.SArInput.SArStandInput.SwipeDriection.Right, s));
                // The horizontal drag must not also count as a click.
                Assert.Equal(0, clicks);
                // The pinch scales the prefab named in pamram, LionModel, rather than the Model
                // node. The allowed range is 0.5 to 3.
                r.Do("pinch 640 360 400", "wait 0.3");
                Assert.True(GameObject.Find("LionModel").transform.localScale.x > 1.2f);
                // By now the roar clip has run its full second, so the over handle logs.
                Assert.Contains("log> script action Anim over", r.Do("wait 1"));
                // A tap whose finger shakes a little is a click, with no swipe.
                swipes.Clear();
                // A ten-pixel move with four pixels of drift is small enough to count as a click.
                r.Do("drag 100 100 110 104");
                Assert.Empty(swipes);
                // The one click is this shaky tap; the earlier drags added none.
                Assert.Equal(1, clicks);
            }
        }

        /// <summary>
        /// Found lion01 runs UiData, which fills the canvas from the ch and en voice packages, and
        /// Canvas. The canvas is centred on a 1280 by 720 screen, so a button at (100, 100) is
        /// tapped at 640 + 100, 360 + 100 = (740, 460), and enBtn at 300 is tapped at x 940. Each
        /// button shows its own texts, plays its voice and turns the other language off.
        /// </summary>
        [Fact]
        public void TheCardsChineseAndEnglishUiShowsItsTextsAndPlaysTheirVoices()
        {
            using (Run r = App(CardUi))
            {
                // After found, the buttons are shown but the name texts are not until a button is
                // pressed.
                r.Do("found Lion", "wait 0.5");
                string d = Last(r);
                Assert.Contains("chBtn [on]", d);
                Assert.Contains("chName [off]", d);
                // Pressing the Chinese button shows the Chinese name with its pinyin and plays ch
                // from the Chinese button's AudioSource.
                r.Do("tap 740 460", "wait 0.1");
                d = Last(r);
                Assert.Contains("chBtn [on] pos=(100.00, 100.00, 0.00) scale=(1.00, 1.00, 1.00) {Image, Button, AudioSource(plays ch)}", d);
                Assert.Contains("chName [on] pos=(600.00, 100.00, 0.00) scale=(1.00, 1.00, 1.00) {Text(\"狮子\")}", d);
                Assert.Contains("pyName [on] pos=(800.00, 100.00, 0.00) scale=(1.00, 1.00, 1.00) {Text(\"shi zi\")}", d);
                Assert.Contains("enName [off]", d);
                // Pressing the English button swaps the texts and sounds over.
                r.Do("tap 940 460", "wait 0.1");
                d = Last(r);
                Assert.Contains("enBtn [on] pos=(300.00, 100.00, 0.00) scale=(1.00, 1.00, 1.00) {Image, Button, AudioSource(plays en)}", d);
                Assert.Contains("enName [on] pos=(1000.00, 100.00, 0.00) scale=(1.00, 1.00, 1.00) {Text(\"lion\")}", d);
                Assert.Contains("chName [off]", d);
                // The Chinese button's sound has stopped, so no AudioSource in the dump still
                // plays ch.
                Assert.DoesNotContain("plays ch", d);
                // The first tap on the world after the UI ones is heard.
                var clicks = new System.Collections.Generic.List<Vector2>();
                ElnoTor.SArInput.SArStandInput.Instance.OnClick += (o, at) => clicks.Add(at);
                // (100, 600) lies outside every button, so the tap reaches the world input.
                r.Do("tap 100 600");
                // Exactly one click at exactly that point shows that the UI taps left no click
                // behind and that this tap was not swallowed.
                Assert.Equal(new[] { new Vector2(100, 600) }, clicks);
                // The card found again: its English button shows the English text again.
                r.Do("lost Lion", "found Lion", "wait 0.5", "tap 940 460", "wait 0.1");
                // The English text must come back after the card is found again, not stay in its
                // earlier state.
                Assert.Contains("enName [on]", Last(r));
            }
        }

        /// <summary>
        /// The voice sensor asks the host for voice recognition with its keywords at start. A
        /// result sent to VoiceComponent reaches its OnGetResult subscribers and is stored on the
        /// sensor's text.
        /// </summary>
        [Fact]
        public void TheVoiceSensorListensForItsKeywordsThroughTheNativeAppAndHearsItsResult()
        {
            // This test builds its own main package rather than calling App, so it packs before
            // starting the app itself.
            Run r = ElnoTorTests.AppFolder();
            // The assembly that holds ElnoScript.Main is read and Base64-encoded, and
            // ElnoTorTests.App takes it as the app's script.
            string script = Convert.ToBase64String(System.IO.File.ReadAllBytes(typeof(ElnoScript.Main).Assembly.Location));
            // The Replace points the app's sensor setting at the Voice object instead of the
            // default Sensor.
            ElnoTorTests.Pack(r, "app/caches/demo_main", ElnoTorTests.App("main", script, ",{`name`:`Voice`,`components`:[{`type`:`General.Sensor.VoiceSensor`,`fields`:{`mkeyWord`:[`lion`,`tiger`]}}]}").Replace("\"sensor\":\"Sensor\"", "\"sensor\":\"Voice\""));
            using (r)
            {
                string o = r.Do(ElnoTorTests.Start, "wait 5");
                // Lines prefixed host> record calls the app makes to the native side, with their
                // arguments.
                Assert.Contains("host> com.cymerio.voice.SARVoice.InitVoice currentActivity", o);
                // The keywords reach the host comma-joined in the order given in mkeyWord.
                Assert.Contains("host> com.cymerio.voice.SARVoice.OpenVoice currentActivity lion,tiger", o);
                var heard = new System.Collections.Generic.List<string>();
                ElnoTor.Voice.VoiceComponent.Instance.OnGetResult += heard.Add;
                // This delivers tiger to VoiceComponent's OnVoiceResult, as the native side would.
                r.Do("send VoiceComponent OnVoiceResult tiger");
                Assert.Equal(new[] { "tiger" }, heard);
                // The sensor keeps the last result in its text field.
                Assert.Equal("tiger", GameObject.Find("Voice").GetComponent<General.Sensor.VoiceSensor>().text);
            }
        }

        static string Script(string name, string arg)
        {
            // The action is named after its object, and it logs "script action <sender> <arg>",
            // where the sender is the object that raised the event. Example: Script("Over", "load
            // over") logs "script action main load over" when the app object main raises it.
            return Obj(name, "ElnoTor.Action.General.SArActionScript", "`actionName`:`" + name + "`,`className`:`Tests.ElnoScript.Action`,`args`:[{`type`:`String`,`vArg`:`" + arg + "`}]");
        }

        /// <summary>
        /// Without a loading screen the app itself raises OnSyroRenLoadOver once loading is done.
        /// Found and lost still reach the script controller of the default scene.
        /// </summary>
        [Fact]
        public void AnAppWithoutALoadingScreenStartsItsSensorAndControllersAndRaisesLoadOver()
        {
            Run r = ElnoTorTests.AppFolder();
            string script = Convert.ToBase64String(System.IO.File.ReadAllBytes(typeof(ElnoScript.Main).Assembly.Location));
            // The Replace removes the uiManager setting and puts a load-over handle list in its
            // place, which runs the Over action.
            ElnoTorTests.Pack(r, "app/caches/demo_main", ElnoTorTests.App("main", script, Script("Over", "load over"))
                .Replace("\"uiManager\":\"loadui\",", "\"OnSyroRenLoadOver\":{\"handles\":[{\"action\":\"Over\"}]},"));
            using (r)
            {
                string o = r.Do(ElnoTorTests.Start, "wait 5", "found Lion", "lost Lion");
                // The sender is main, the app object that raised the load-over event.
                Assert.Contains("log> script action main load over", o);
                // The found line carries the target id, the image name and True; the lost line
                // carries the id and image name.
                Assert.Contains("log> script found lion01 Lion True", o);
                Assert.Contains("log> script lost lion01 Lion", o);
            }
        }

        /// <summary>
        /// Both coordinate controllers track lion01. Coords raises show and hide at once and its
        /// Upevent on found. CoordsW raises its Upevent a little later. SArCamera makes SceneCam
        /// follow the tracking camera, scaled by the ratio of their heights. The user frame
        /// Coordinate is placed at the main image lion01 as seen from the scene camera.
        /// </summary>
        [Fact]
        public void CoordinateControllersKeepTheTrackedPoseAndRaiseTheirEventsAndTheCamerasFollowTheTracking()
        {
            // SceneCam carries a Camera and an SArCamera that names itself. Its position of height
            // 10 is added by rewriting its opening text.
            string children = Obj("Coords", "ElnoTor.Controller.ControllerUseState.SArCoordinatesController",
                    "`showHideNodes`:[{`id`:`lion01`,`showEvent`:" + Handles("OnShow") + ",`hideEvent`:" + Handles("OnHide") + "}],`Upevent`:[" + Handles("OnUp") + "]")
                + Obj("CoordsW", "ElnoTor.Controller.ControllerUseState.SArCoordinatesWController", "`showHideNodes`:[{`id`:`lion01`,`showEvent`:{},`hideEvent`:{}}],`Upevent`:[" + Handles("OnUpLater") + "]")
                + Script("OnShow", "show") + Script("OnHide", "hide") + Script("OnUp", "up") + Script("OnUpLater", "up later")
                + Obj("SceneCam", "UnityEngine.Camera", "", ",{`type`:`ElnoTor.CameraComponent.SArCamera`,`fields`:{`useCamera`:`SceneCam`}}").Replace("{`name`:`SceneCam`,", "{`name`:`SceneCam`,`position`:[0,10,0],")
                + Obj("Coordinate", "ElnoTor.Coordinate.SArCoordinateMainTracks", "`MainImageId`:`lion01`,`useCamera`:`SceneCam`");
            // The same script and children strings are reused by the second app below.
            Run r = ElnoTorTests.AppFolder();
            string script = Convert.ToBase64String(System.IO.File.ReadAllBytes(typeof(ElnoScript.Main).Assembly.Location));
            // The SyroRen fields name the scene camera and the coordinate frame, and the tracking
            // camera is raised to height 2. With the scene camera at 10 this gives a scale of 10 /
            // 2 = 5.
            ElnoTorTests.Pack(r, "app/caches/demo_main", ElnoTorTests.App("main", script, children)
                .Replace("\"backGround\":\"bg\"", "\"backGround\":\"bg\",\"useCamera\":\"SceneCam\",\"coordintate\":\"Coordinate\"")
                .Replace("{\"name\":\"Camera\",", "{\"name\":\"Camera\",\"position\":[0,2,0],"));
            using (r)
            {
                // The default scene has a Lion image object and an ARCamera(Clone) whose child
                // Camera is the tracking camera.
                r.Do(ElnoTorTests.Start, "wait 5");
                Transform lion = GameObject.Find("Lion").transform, tracking = GameObject.Find("ARCamera(Clone)").transform.Find("Camera");
                // The image is placed before found so that the tracked pose is known when the
                // controllers first read it.
                lion.position = new Vector3(0, 0, 4);
                string o = r.Do("found Lion", "wait 0.1");
                Assert.Contains("log> script action Coords up", o);
                Assert.Contains("log> script action Coords show", o);
                // CoordsW raises its up event later, so it is absent in the first 0.1 s and
                // present after 0.3 s more.
                Assert.DoesNotContain("up later", o);
                Assert.Contains("log> script action CoordsW up later", r.Do("wait 0.3"));
                var coords = GameObject.Find("Coords").GetComponent<ElnoTor.Controller.ControllerUseState.SArCoordinatesController>();
                // The controller keeps the tracked Lion transform itself, keyed by the image id.
                Assert.Same(lion, coords.TrackImageDIS["lion01"].TrackImageTra);

                // The scene camera stands 5 times as high as the tracking camera and follows it at that scale;
                // the user coordinate frame sits where the main image lies seen from it: 5 * (lion - tracking) + scene camera.
                tracking.position = new Vector3(1, 2, 3);
                // A short wait lets the follow and frame placement run at least once.
                r.Do("wait 0.1");
                // With scale 5, the tracking camera at (1, 2, 3) puts the scene camera at (5, 10,
                // 15).
                Assert.Equal(new Vector3(5, 10, 15), GameObject.Find("SceneCam").transform.position);
                // The frame is 5 * ((0, 0, 4) - (1, 2, 3)) + (5, 10, 15) = (-5, -10, 5) + (5, 10,
                // 15) = (0, 0, 20).
                Assert.Equal(new Vector3(0, 0, 20), GameObject.Find("Coordinate").transform.position);

                o = r.Do("lost Lion", "wait 0.1");
                Assert.Contains("log> script action Coords hide", o);
                // Losing the card removes its entry from TrackImageDIS instead of keeping a stale
                // pose.
                Assert.False(coords.TrackImageDIS.ContainsKey("lion01"));
            }
            // A tracking camera that starts at height 0 keeps the scale at 1.
            r = ElnoTorTests.AppFolder();
            // Here the tracking camera keeps its default height of 0, because its position Replace
            // is left out.
            ElnoTorTests.Pack(r, "app/caches/demo_main", ElnoTorTests.App("main", script, children)
                .Replace("\"backGround\":\"bg\"", "\"backGround\":\"bg\",\"useCamera\":\"SceneCam\",\"coordintate\":\"Coordinate\""));
            using (r)
            {
                r.Do(ElnoTorTests.Start, "wait 5");
                GameObject.Find("Lion").transform.position = new Vector3(0, 0, 4);
                r.Do("found Lion", "wait 0.1");
                GameObject.Find("ARCamera(Clone)").transform.Find("Camera").position = new Vector3(1, 2, 3);
                r.Do("wait 0.1");
                // At scale 1 the scene camera takes the tracking position unchanged.
                Assert.Equal(new Vector3(1, 2, 3), GameObject.Find("SceneCam").transform.position);
                // The frame is (0, 0, 4) - (1, 2, 3) + (1, 2, 3) = (0, 0, 4), the image's own
                // position.
                Assert.Equal(new Vector3(0, 0, 4), GameObject.Find("Coordinate").transform.position);
            }
        }

        /// <summary>
        /// Life sits under Model, so the show and hide actions enable and disable it and fire its
        /// start, enable and disable handles. Device reacts to device turns sent by the turn
        /// command. Screen reacts when Screen.orientation changes. Each log names the object that
        /// holds the controller.
        /// </summary>
        [Fact]
        public void ComponentControllersRaiseTheirEventsOnEnableDisableAndTurns()
        {
            string children = ",{`name`:`Model`,`components`:[{`type`:`ElnoTor.Resource.SArResource`}],`children`:[{`name`:`Life`,`components`:[{`type`:`ElnoTor.ComponentController.SArComponentControllerEnableOrDisableEvent`,"
                    + "`fields`:{`onStartEvent`:" + Handles("OnStart") + ",`onEnableEvent`:" + Handles("OnEnable") + ",`onDisableEvent`:" + Handles("OnDisable") + "}}]}]}"
                + Obj("Ctl", "ElnoTor.Controller.ControllerUseState.SArControllerSimpleWithState", "`showHideNodes`:[{`id`:`lion01`,`showEvent`:" + Handles("Show") + ",`hideEvent`:" + Handles("Hide") + "}]")
                + Obj("Show", "ElnoTor.Action.SArLogicActionShow", "`res`:`Model`") + Obj("Hide", "ElnoTor.Action.SArLogicActionHide", "`res`:`Model`")
                + Obj("Screen", "ElnoTor.ComponentController.SArComponentControlRotation", "`OnDirectionChange`:" + Handles("OnScreen"))
                + Obj("Device", "ElnoTor.Extern.SArOrientationControl", "`OnOrientationChangeLandscapeRight`:" + Handles("OnRight") + ",`OnOrientationChangePortrait`:" + Handles("OnPortrait"))
                + Script("OnStart", "start") + Script("OnEnable", "enable") + Script("OnDisable", "disable") + Script("OnScreen", "screen") + Script("OnRight", "right") + Script("OnPortrait", "portrait");
            using (Run r = App(children))
            {
                // The first show both enables Life and runs its start, so both lines appear in the
                // same output.
                string o = r.Do("found Lion", "wait 0.5");
                Assert.Contains("log> script action Life enable", o);
                Assert.Contains("log> script action Life start", o);
                Assert.Contains("log> script action Life disable", r.Do("lost Lion"));
                // FaceUp is sent between the two turns but has no handle here; only the right and
                // portrait handles are checked.
                o = r.Do("turn LandscapeRight", "turn FaceUp", "turn Portrait");
                Assert.Contains("log> script action Device right", o);
                Assert.Contains("log> script action Device portrait", o);
                // The system turns the screen.
                UnityEngine.Screen.orientation = ScreenOrientation.Portrait;
                // The screen controller notices the orientation change on a later frame, so a wait
                // follows the assignment.
                Assert.Contains("log> script action Screen screen", r.Do("wait 0.1"));
            }
        }

        /// <summary>
        /// Application.platform is switched to a desktop player so that the tap is read as a mouse
        /// click. The finally block sets it back to Android so the following tests are not
        /// affected.
        /// </summary>
        [Fact]
        public void OnADesktopTheMouseClicksTheModel()
        {
            Application.platform = RuntimePlatform.WindowsPlayer;
            try
            {
                using (Run r = App())
                {
                    // The same tap that a touch device uses must play the roar animation on
                    // desktop too.
                    r.Do("found Lion", "wait 1", "tap 640 360", "wait 0.2");
                    Assert.Contains("LionModel [on] pos=(0.00, 0.00, 0.00) scale=(1.00, 1.00, 1.00) {SArResourceBind, Animation(plays roar), BoxCollider}", Last(r));
                }
            }
            finally { Application.platform = RuntimePlatform.Android; }
        }

        /// <summary>
        /// Stick carries an InputComponent that drives Hero through the knob Knob and raises start,
        /// move and end handles. Pad carries a JoyComponent. Both are centred on the screen, so
        /// Stick at x -300 is reached at 640 - 300 = 340 and Pad at x 300 at 940. Moves reach
        /// SArStandInput.OnJoyMove subscribers.
        /// </summary>
        [Fact]
        public void TheUiSticksSendJoyMovesAndTheirEventsAndTurnThePlayer()
        {
            // Hero is an empty object; only its position and rotation are checked.
            string children = ",{`name`:`Hero`}"
                + ",{`name`:`Canvas`,`components`:[{`type`:`UnityEngine.RectTransform`},{`type`:`UnityEngine.Canvas`}],`children`:["
                + "{`name`:`Stick`,`position`:[-300,-200,0],`components`:[{`type`:`UnityEngine.RectTransform`},{`type`:`UnityEngine.UI.Image`},{`type`:`ElnoTor.SArInput.InputComponent`,"
                + "`fields`:{`player`:`Hero`,`joyStick`:`Knob`,`onJoyStart`:" + Handles("OnJoyStart") + ",`onJoyMove`:" + Handles("OnJoyMove") + ",`onJoyEnd`:" + Handles("OnJoyEnd") + "}}],"
                + "`children`:[{`name`:`Knob`,`position`:[50,0,0],`components`:[{`type`:`UnityEngine.RectTransform`},{`type`:`UnityEngine.UI.Image`,`fields`:{`raycastTarget`:false}}]}]},"
                + "{`name`:`Pad`,`position`:[300,-200,0],`components`:[{`type`:`UnityEngine.RectTransform`},{`type`:`UnityEngine.UI.Image`},{`type`:`ElnoTor.SArInput.JoyComponent`}]}]}"
                + Script("OnJoyStart", "start") + Script("OnJoyMove", "move") + Script("OnJoyEnd", "end");
            using (Run r = App(children))
            {
                var moves = new System.Collections.Generic.List<Vector2>();
                // Moves are collected as the pixel step of each drag event.
                ElnoTor.SArInput.SArStandInput.Instance.OnJoyMove += moves.Add;
                // A 40-pixel drag to the right on the stick.
                string o = r.Do("drag 340 160 380 160");
                Assert.Contains("log> script action Hero start", o);
                Assert.Contains("log> script action Hero move", o);
                Assert.Contains("log> script action Hero end", o);
                // Ten steps of 4 pixels; the first is under the UI's drag threshold.
                Assert.Equal(36f, moves.Sum(m => m.x), 3);
                // Clearing isolates the pad's moves from the stick's.
                moves.Clear();
                // A 40-pixel drag on the pad, this time along y, which again sums to 36.
                r.Do("drag 940 160 940 200");
                Assert.Equal(36f, moves.Sum(m => m.y), 3);
                // The stick's knob lies to the right: the player turns that way and walks on.
                Transform hero = GameObject.Find("Hero").transform;
                // The failure message prints the hero's position and angles.
                Assert.True(hero.position.x > 0 && hero.rotation.eulerAngles.y > 1, hero.position + " " + hero.rotation.eulerAngles);
            }
        }

        /// <summary>The app main with the children, more SyroRen fields, the tracking camera 2 high, and the targets of the names (Lion: lion01).</summary>
        static Run Targets(string children, string syroRenFields, params string[] names)
        {
            // Builds the main package with the given children and adds syroRenFields after the
            // backGround field. It places the tracking camera at height 2 and replaces the single
            // lion target with one target per name. Each id is the lower-cased name plus 01, so
            // "Tiger" gives tiger01 with image name Tiger.
            Run r = ElnoTorTests.AppFolder();
            string script = Convert.ToBase64String(System.IO.File.ReadAllBytes(typeof(ElnoScript.Main).Assembly.Location));
            ElnoTorTests.Pack(r, "app/caches/demo_main", ElnoTorTests.App("main", script, children)
                .Replace("\"backGround\":\"bg\"", "\"backGround\":\"bg\"" + syroRenFields)
                .Replace("{\"name\":\"Camera\",", "{\"name\":\"Camera\",\"position\":[0,2,0],")
                .Replace("{\"id\":\"lion01\",\"imageName\":\"Lion\"}", string.Join(",", names.Select(n => "{\"id\":\"" + n.ToLower() + "01\",\"imageName\":\"" + n + "\"}"))));
            // The target list is written as an XML file at the run's root, with every image of
            // size 1 by 1.
            string xml = System.IO.Path.Combine(r.Root, "Cards.xml");
            System.IO.File.WriteAllText(xml, "<QCARConfig><Tracking>" + string.Concat(names.Select(n => "<ImageTarget name=\"" + n + "\" size=\"1 1\"/>")) + "</Tracking></QCARConfig>");
            // ZipDataSet writes the dataset built from that XML into
            // app/caches/Cards.unitypackage, so the app finds all the named targets.
            using (var f = System.IO.File.Create(System.IO.Path.Combine(r.Data, "app/caches/Cards.unitypackage"))) General.Sensor.VuforiaDatasetTool.ZipDataSet(f, xml);
            return r;
        }

        /// <summary>
        /// The frame is centred between the tracked images, using the same scale of 10 / 2 = 5 and
        /// scene camera at (0, 10, 0) as above. Lion alone at (-1, 0, 4) gives 5 * ((-1, 0, 4) -
        /// (0, 2, 0)) + (0, 10, 0) = (-5, 0, 20).
        /// </summary>
        [Fact]
        public void TheFarDistanceCoordinateSystemCentresOnTheTrackedImages()
        {
            // The scene camera stands at height 10 while Targets puts the tracking camera at
            // height 2.
            string children = Obj("SceneCam", "UnityEngine.Camera", "", ",{`type`:`ElnoTor.CameraComponent.SArCamera`,`fields`:{`useCamera`:`SceneCam`}}").Replace("{`name`:`SceneCam`,", "{`name`:`SceneCam`,`position`:[0,10,0],")
                + Obj("Coordinate", "ElnoTor.Coordinate.SArCoordinateFarDisCenterTracks", "`useCamera`:`SceneCam`");
            // Tiger, Bear and Wolf are extra targets, so the scene holds four image objects to
            // move.
            Run r = Targets(children, ",\"useCamera\":\"SceneCam\",\"coordintate\":\"Coordinate\"", "Lion", "Tiger", "Bear", "Wolf");
            using (r)
            {
                r.Do(ElnoTorTests.Start, "wait 5");
                GameObject.Find("Lion").transform.position = new Vector3(-1, 0, 4);
                GameObject.Find("Tiger").transform.position = new Vector3(3, 0, 4);
                r.Do("found Lion", "wait 0.1");
                Assert.Equal(new Vector3(-5, 0, 20), GameObject.Find("Coordinate").transform.position);
                // Two images: the frame lies between them, (1, 0, 4) seen from the scene camera.
                r.Do("found Tiger", "wait 0.1");
                // The centre (1, 0, 4) gives 5 * (1, -2, 4) + (0, 10, 0) = (5, 0, 20).
                Assert.Equal(new Vector3(5, 0, 20), GameObject.Find("Coordinate").transform.position);
                // Four images at the corners of a square: the frame lies at its centre, between the farthest pair (1, 0, 6).
                GameObject.Find("Bear").transform.position = new Vector3(3, 0, 8);
                // The four images now sit at the corners (-1, 4), (3, 4), (3, 8) and (-1, 8) in x
                // and z.
                GameObject.Find("Wolf").transform.position = new Vector3(-1, 0, 8);
                r.Do("found Bear", "found Wolf", "wait 0.1");
                // The centre (1, 0, 6) gives 5 * (1, -2, 6) + (0, 10, 0) = (5, 0, 30).
                Assert.Equal(new Vector3(5, 0, 30), GameObject.Find("Coordinate").transform.position);
            }
        }

        /// <summary>
        /// The grouped controller raises each shown card's per-frame event while that card is
        /// alone, and a card's once event a single time. When every id of a group is shown, it
        /// raises the group event per frame instead of the single-card ones. The 5 to 12 range over
        /// 0.3 s allows for frame timing.
        /// </summary>
        [Fact]
        public void TheGroupedCoordinateControllerRaisesPerFrameOnceAndGroupEvents()
        {
            // ResNode ties each card id to its resource object, ResL or ResT. The tiger's once
            // node has empty events.
            string children = Obj("Coords", "ElnoTor.Controller.ControllerUseState.SArCoordinatesComponentController",
                    "`ResNode`:[{`Resource`:[{`id`:`lion01`,`res`:`ResL`},{`id`:`tiger01`,`res`:`ResT`}]}],"
                    + "`showHideNodes`:[{`id`:`lion01`,`showEvent`:" + Handles("EachLion") + ",`hideEvent`:" + Handles("LionGone") + "},{`id`:`tiger01`,`showEvent`:" + Handles("EachTiger") + ",`hideEvent`:{}}],"
                    + "`PerformOnceNodes`:[{`id`:`lion01`,`showEvent`:" + Handles("OnceLion") + ",`hideEvent`:{}},{`id`:`tiger01`,`showEvent`:{},`hideEvent`:{}}],"
                    + "`ComponentshowNodes`:[{`Ids`:[`lion01`,`tiger01`],`Componentshowevent`:" + Handles("Both") + "}]")
                + Obj("ResL", "ElnoTor.Resource.SArResource", "") + Obj("ResT", "ElnoTor.Resource.SArResource", "")
                + Script("EachLion", "lion") + Script("LionGone", "lion gone") + Script("EachTiger", "tiger") + Script("OnceLion", "lion once") + Script("Both", "both");
            // Only Lion and Tiger are targets here, so the group lion01 and tiger01 can be
            // completed.
            using (Run r = Targets(children, "", "Lion", "Tiger"))
            {
                // The token ends with a newline, so "lion" counts only the exact line. Lines
                // ending "lion once" or "lion gone" are not counted as "lion".
                Func<string, string, int> count = (o, what) => o.Split("script action Coords " + what + "\n").Length - 1;
                // Only the output the given commands add is returned, by cutting at the Output
                // length taken before them.
                Func<string[], string> next = commands => { int from = r.Output.Length; return r.Do(commands).Substring(from); };
                r.Do(ElnoTorTests.Start, "wait 5");
                // The first found starts the lion's per-frame event and raises its once event a
                // single time.
                string o = next(new[] { "found Lion", "wait 0.3" });
                Assert.Equal(1, count(o, "lion once"));
                Assert.InRange(count(o, "lion"), 5, 12);
                o = next(new[] { "found Tiger", "wait 0.3" });
                Assert.InRange(count(o, "both"), 5, 12);
                // From the first group event on, neither card's own per-frame event fires, and the
                // tiger's never did. IndexOf relies on the range check above having found at least
                // one "both".
                Assert.Equal(0, count(o.Substring(o.IndexOf("both")), "lion") + count(o, "tiger"));
                o = next(new[] { "lost Tiger", "wait 0.3" });
                // With the group broken, the group and tiger events stop and the lion's per-frame
                // event resumes.
                Assert.Equal(0, count(o, "both") + count(o, "tiger"));
                Assert.InRange(count(o, "lion"), 5, 12);
                o = next(new[] { "lost Lion", "wait 0.3" });
                Assert.Equal(1, count(o, "lion gone"));
                // After the lion's hide event nothing more is raised for it.
                Assert.Equal(0, count(o.Substring(o.IndexOf("lion gone")), "lion"));
            }
        }

        /// <summary>
        /// bear01 belongs to the group but has no Bear target, so the group is never complete. The
        /// lost card tiger01 is in no node of the grouped controller. The controller must not stop
        /// the loss from reaching the script controller placed after it, and the lion's per-frame
        /// event must keep running.
        /// </summary>
        [Fact]
        public void TheGroupedCoordinateControllerGoesOnWhenACardWithoutANodeIsLost()
        {
            // After holds a second script controller of the same class as the app's, placed after
            // Coords.
            string children = Obj("Coords", "ElnoTor.Controller.ControllerUseState.SArCoordinatesComponentController",
                    "`ResNode`:[{`Resource`:[{`id`:`lion01`,`res`:`ResL`},{`id`:`bear01`,`res`:`ResB`}]}],`showHideNodes`:[{`id`:`lion01`,`showEvent`:" + Handles("EachLion") + ",`hideEvent`:{}}],"
                    + "`ComponentshowNodes`:[{`Ids`:[`lion01`,`bear01`],`Componentshowevent`:{}}]")
                + Obj("ResL", "ElnoTor.Resource.SArResource", "") + Obj("ResB", "ElnoTor.Resource.SArResource", "") + Script("EachLion", "lion")
                + Obj("After", "ElnoTor.Controller.SArControllerScript", "`controllerClassName`:`Tests.ElnoScript.Controller`");
            using (Run r = Targets(children, "", "Lion", "Tiger"))
            {
                // The tiger is found only so that the following lost has something to remove.
                r.Do(ElnoTorTests.Start, "wait 5", "found Lion", "found Tiger");
                // Only the output added by the lost and the wait is checked.
                int from = r.Output.Length;
                string o = r.Do("lost Tiger", "wait 0.3").Substring(from);
                // Both script controllers, the app's and the one after the grouped controller, hear the loss; the lion's per-frame event goes on.
                Assert.Equal(2, o.Split("log> script lost tiger01 Tiger").Length - 1);
                // Between 5 and 12 lion per-frame lines over 0.3 s show that the lion's events
                // were not stopped.
                Assert.InRange(o.Split("script action Coords lion\n").Length - 1, 5, 12);
            }
        }
    }
}

namespace Tests.ElnoScript
{
    /// <summary>A script action: tells who invoked it with its first argument.</summary>
    public class Action : ISArScriptAction
    {
        /// <summary>
        /// A static factory for the class named by className in the scene strings.
        /// </summary>
        public static ISArScriptAction CreateInstance() { return new Action(); }
        /// <summary>
        /// The framework's setters are accepted and ignored; this action keeps no state.
        /// </summary>
        public SyroRen Applictaon { set { } }
        public GameObject ActionComponent { set { } }
        public SArEvent[] Events { set { } }
        /// <summary>
        /// It declares no argument or event descriptions.
        /// </summary>
        public string[] ArgInfo { get { return new string[0]; } }
        public string[] EventInfo { get { return new string[0]; } }
        /// <summary>
        /// Logs the name of the sender object and the first parameter's value. Every scene here
        /// that uses this class passes at least one arg; with none, pamrams[0] throws. Example: the
        /// Script action with arg hello raised by Ctl logs "script action Ctl hello".
        /// </summary>
        public void Invoke(ISArEventArg arg, SArActionPamram[] pamrams) { Debug.Log("script action " + arg.Sender.name + " " + pamrams[0].GetPamram()); }
        /// <summary>
        /// Enable and disable have no effect.
        /// </summary>
        public void OnEnable() { }
        public void OnDisable() { }
    }

    /// <summary>A script component controller: tells the messages it gets.</summary>
    public class Component : ISArComponentController
    {
        /// <summary>
        /// A static factory for the class named by controllerClassName.
        /// </summary>
        public static ISArComponentController CreateInstance() { return new Component(); }
        /// <summary>
        /// The setters ignore what they are given, so the component keeps no state.
        /// </summary>
        public SyroRen Applictaon { set { } }
        public GameObject ComponentControllerGameObject { set { } }
        /// <summary>
        /// It describes no events.
        /// </summary>
        public string[] EventInfo { get { return new string[0]; } }
        public ISArEventArg EventArg { set { } }
        public SArEvent[] Events { set { } }
        /// <summary>
        /// Writes the line the state-change test looks for, "script component str two".
        /// </summary>
        public void SendMessageStr(string message) { Debug.Log("script component str " + message); }
        /// <summary>
        /// The int message is logged with its own prefix, separate from the string one.
        /// </summary>
        public void SendMessageInt(int value) { Debug.Log("script component int " + value); }
    }
}
