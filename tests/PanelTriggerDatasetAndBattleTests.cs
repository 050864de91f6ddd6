/*
 * Builds scenes as JSON with backticks for quotes, opens them in the player and drives them with
 * command lines such as tap, wait, found, lost and dump, then checks the log, the dumps and live
 * objects. Small builders (Action, Event, Trigger, Panel, Animal, Battle) put the object trees
 * together, and Battle adds the clips, voices and materials that the arena and its two animal
 * templates name. Run.Do returns all output so far, so the tests cut the text at the last "dump>"
 * to check only the newest dump. Each test ends by checking that no exception was logged.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>The on-screen test panel, UiTrigger, the packed dataset of an app start, and the animal battle, run from the player.</summary>
    public class PanelTriggerDatasetAndBattleTests
    {
        /// <summary>
        /// An object carrying one SArActionComplex whose actionName is the given text and whose
        /// complex handles are empty; the tests look for that text in the log line "actionName is
        /// ..." when the action runs.
        /// </summary>
        static string Action(string name, string actionName)
        {
            return "{`name`:`" + name + "`,`components`:[{`type`:`ElnoTor.Action.General.SArActionComplex`,`fields`:{`actionName`:`" + actionName + "`,`complexHandles`:[]}}]}";
        }

        /// <summary>
        /// An event whose one handle points at an action object by its object name, e.g.
        /// Event("Show") refers to the object built by Action("Show", ...).
        /// </summary>
        static string Event(string action) { return "{`handles`:[{`action`:`" + action + "`}]}"; }

        [Fact]
        public void TheTestPanelFiresTheShowThenTheHideEventsAndTapsTheAnimatedModels()
        {
            // A camera at z -10 faces the Lion at (1,0,0); the controller's one show/hide node
            // lion01 fires Show and Hide, the TestController on Panel is wired to that controller,
            // and the input component on Models fires Tap, with the children Lion, holding the
            // one-second Take 001 clip, and a bare Stone.
            string objects = "{`name`:`Main Camera`,`tag`:`MainCamera`,`position`:[0,0,-10],`components`:[{`type`:`UnityEngine.Camera`}]},"
                + Action("Show", "show lion") + "," + Action("Hide", "hide lion") + "," + Action("Tap", "tap model") + ","
                + "{`name`:`Controller`,`components`:[{`type`:`ElnoTor.Controller.ControllerUseState.SArControllerSimpleWithState`,`fields`:{`showHideNodes`:["
                + "{`id`:`lion01`,`showEvent`:" + Event("Show") + ",`hideEvent`:" + Event("Hide") + "}]}}]},"
                + "{`name`:`Panel`,`components`:[{`type`:`Assets.Script.ElnoTor.Controller.TestController`,`fields`:{`controllerSimpleWithState`:`Controller`}}],`children`:["
                + "{`name`:`Models`,`components`:[{`type`:`ElnoTor.ComponentController.SArComponentControllerInput`,`fields`:{`onClickEvent`:" + Event("Tap") + "}}],`children`:["
                + "{`name`:`Lion`,`position`:[1,0,0],`components`:[{`type`:`UnityEngine.Animation`,`fields`:{`clip`:`Take 001`}}]},{`name`:`Stone`}]}]}";
            // The one asset is the clip that Lion's Animation names, and no prefabs are given.
            using (Run r = RestTests.Open("{`type`:`AnimationClip`,`name`:`Take 001`,`length`:1}", "", objects))
            {
                // The panel's first button stands 4 px from the top, 100 px high; the second under it.
                string o = r.Do("tap 640 666");
                // The show comes at once, and the hide must not be in the output yet.
                Assert.Contains("actionName is show lion", o);
                Assert.DoesNotContain("hide lion", o);
                o = r.Do("wait 1.8");
                Assert.DoesNotContain("hide lion", o);
                // Together with the check just before, this puts the hide between 1.8 s and 2.1 s
                // after the show.
                o = r.Do("wait 0.3");
                Assert.Contains("actionName is hide lion", o);
                // The first button never fires the models' click event.
                Assert.DoesNotContain("tap model", o);

                // The tap's own point is on the second button; the click the models receive is at
                // the Lion's screen point, as the checks below show.
                o = r.Do("tap 640 562");
                // The input component logs the transform that owns it, Models, and the hit child,
                // Lion; Stone is never reported.
                Assert.Contains("log> transform:Models", o);
                Assert.Contains("log> gameName:Lion", o);
                Assert.DoesNotContain("gameName:Stone", o);
                // Regex.Matches counts every occurrence in the whole output, so this button tap
                // gives exactly one tap action and one touch click event.
                Assert.Single(Regex.Matches(o, "actionName is tap model"));
                Assert.Single(Regex.Matches(o, "click event touch"));
                // The expected point is Lion's world position run through the main camera, in
                // Vector3's default ToString form, which is how the log line must write it.
                Vector3 at = Camera.main.WorldToScreenPoint(new Vector3(1, 0, 0));
                Assert.Contains("log> clickpos:" + at, o);
                Assert.DoesNotContain("Exception", r.Output);
            }
        }
            /// <summary>
            /// A UiTrigger component whose fields text is spliced in as given, e.g.
            /// "`isLoadTrigger`:true,`triggerUi`:`Intro`".
            /// </summary>
            static string Trigger(string fields) { return "{`type`:`UiTrigger`,`fields`:{" + fields + "}}"; }

        /// <summary>
        /// A named UI panel with RectTransform, Image and UiControl; the test reads its open or
        /// closed state through activeSelf.
        /// </summary>
        static string Panel(string name) { return "{`name`:`" + name + "`,`components`:[{`type`:`UnityEngine.RectTransform`},{`type`:`UnityEngine.UI.Image`},{`type`:`Vuforia.Ui.UiControl`}]}"; }

        [Fact]
        public void UiTriggersOpenTheirPanelsOnStartAndOnTheSecondTapAndCloseAllWhenTheirModelGoes()
        {
            // Both panels sit under one UiGroup; on the card, Lion opens Intro through its load
            // trigger, and Lion's child Box, with a 2x2x2 collider for taps to hit, opens Help on
            // the second click.
            string objects = "{`name`:`Ui`,`components`:[{`type`:`Vuforia.Ui.UiGroup`}],`children`:[" + Panel("Intro") + "," + Panel("Help") + "]},"
                + ColouringVoiceAndGameCardsTests.Target("Card", "ARTEHandler", "`needGesture`:false", "{`name`:`Lion`,`components`:[" + Trigger("`isLoadTrigger`:true,`triggerUi`:`Intro`") + "],`children`:["
                + "{`name`:`Box`,`components`:[{`type`:`UnityEngine.BoxCollider`,`fields`:{`size`:[2,2,2]}}," + Trigger("`isClickTrigger`:true,`clickNumberTrigger`:2,`triggerUi`:`Help`") + "]}]}");
            using (Run r = ColouringVoiceAndGameCardsTests.Open("", objects))
            {
                // Looks the panel up under Ui on each call, so it reads the state at that moment;
                // transform.Find also finds inactive children.
                Func<string, string> state = n => GameObject.Find("Ui").transform.Find(n).gameObject.activeSelf ? "on" : "off";
                // Both panels start closed before any card is seen.
                Assert.Equal("off", state("Intro"));
                r.Do("found Card", "wait 0.1");
                Assert.Equal("on", state("Intro"));   // the model's trigger starts
                Assert.Equal("off", state("Help"));
                // Every tap on the Box uses this same point; the first leaves Help closed because
                // the trigger counts to two.
                r.Do("tap 640 360");
                Assert.Equal("off", state("Help"));
                r.Do("tap 640 360");
                Assert.Equal("on", state("Help"));
                // Losing the card closes both panels, including the one the load trigger opened.
                r.Do("lost Card", "wait 0.1");
                Assert.Equal("off", state("Intro"));
                Assert.Equal("off", state("Help"));
                // On this second finding the first tap counts as one of two again.
                r.Do("found Card", "wait 0.1", "tap 640 360");
                Assert.Equal("off", state("Help"));   // the count of two again after the close
                Assert.Equal("off", state("Intro"));
                r.Do("tap 640 360");
                Assert.Equal("on", state("Help"));
                r.Do("tap 100 100");                  // a tap on nothing closes every panel
                Assert.Equal("off", state("Help"));
                Assert.DoesNotContain("Exception", r.Output);
            }
        }

        [Fact]
        public void AnAppStartUnpacksItsPackedDatasetToTheSameBytes()
        {
            // The files are read only after the start command and 4.5 s of player time.
            using (Run r = ElnoTorTests.AppFolder())
            {
                r.Do(ElnoTorTests.Start, "wait 4.5");
                // For each of Cards.xml and Cards.dat, the bytes under the run's root folder must
                // equal, byte for byte, those unpacked into Data/app/caches/Cards.
                foreach (string ext in new[] { ".xml", ".dat" })
                    Assert.Equal(File.ReadAllBytes(Path.Combine(r.Root, "Cards" + ext)), File.ReadAllBytes(Path.Combine(r.Data, "app/caches/Cards/Cards" + ext)));
            }
        }

        /// <summary>
        /// One clip per animal and stage, named kind_stage, e.g. Tiger_Fight_Ready; Animal and
        /// Battle both build their names from this list, so the names agree.
        /// </summary>
        static readonly string[] Stages = { "Fight_Ready", "Fighting1", "Fighting2", "ComeOut", "Fight_end" };

        /// <summary>An animal template of the given kind and team: its clips, and its body under the child names the game looks for, in the team's base skin.</summary>
        static string Animal(string kind, string team)
        {
            // The child and grandchild names joined by '/' and split again below; Mouse and Blue
            // give Mouse_Blue_Geo/Mouse_Blue_Mouse_Body, the grandchild the battle test finds by
            // name.
            string geo = kind == "Elephant" ? "Ele_" + team + "_Geo/Ele_" + team + "_Elephant_Body_Geo" : kind == "Mouse" ? "Mouse_" + team + "_Geo/Mouse_" + team + "_Mouse_Body" : "Tiger_" + team + "_Geo/Tiger_" + team + "_Body";
            // The first three letters lower-cased, with mou turned into mse, then 0 for Red or 2
            // for any other team: Tiger Red gives tig0, Mouse Blue gives mse2 and Elephant Red
            // gives ele0.
            string material = kind.Substring(0, 3).ToLower().Replace("mou", "mse") + (team == "Red" ? 0 : 2);
            // Templates start inactive, and the tests look only at their (Clone) copies in the
            // dumps.
            return "{`name`:`" + kind + team + "`,`active`:false,`components`:[{`type`:`UnityEngine.Animation`,`fields`:{`m_Animations`:["
                + string.Join(",", Stages.Select(s => "`" + kind + "_" + s + "`")) + "]}}],`children`:[{`name`:`" + geo.Split('/')[0] + "`,`children`:["
                + "{`name`:`" + geo.Split('/')[1] + "`,`components`:[{`type`:`UnityEngine.SkinnedMeshRenderer`,`fields`:{`material`:`" + material + "`}}]}]}]}";
        }

        /// <summary>The arena (TargetManage with its positions, fight particles, victory effect, skins), the voices on the board, and a red and a blue animal card.</summary>
        static Run Battle(string red, string blue)
        {
            // Fifteen one-second clips (three animals times five stages), thirteen half-second
            // voices from voice0 to voice12, and twelve materials, four for each of ele, tig and
            // mse.
            string assets = string.Join(",", new[] { "Tiger", "Mouse", "Elephant" }.SelectMany(a => Stages.Select(s => "{`type`:`AnimationClip`,`name`:`" + a + "_" + s + "`,`length`:1}"))
                .Concat(Enumerable.Range(0, 13).Select(i => "{`type`:`AudioClip`,`name`:`voice" + i + "`,`length`:0.5}"))
                .Concat(new[] { "ele", "tig", "mse" }.SelectMany(m => Enumerable.Range(0, 4).Select(i => "{`type`:`Material`,`name`:`" + m + i + "`}"))));
            // One field per animal, e.g. EleMaterial listing ele0 to ele3, which gives
            // TargetManage the skins it swaps between.
            string materials = string.Join(",", new[] { "Ele", "Tig", "Mse" }.Select(m => "`" + m + "Material`:[" + string.Join(",", Enumerable.Range(0, 4).Select(i => "`" + m.ToLower() + i + "`")) + "]"));
            // RedPosition at x -1 and BluePosition at x 1 are where the fighters are expected to
            // stand; Victory starts at the top level, and Board's AudioSource i plays voicei, so a
            // voice's number is also its source's index.
            string objects = "{`name`:`Arena`,`components`:[{`type`:`UnityEngine.MeshRenderer`},{`type`:`TargetManage`,`fields`:{`VictoryEffect`:`Victory`," + materials + "}}],"
                + "`children`:[{`name`:`RedPosition`,`position`:[-1,0,0]},{`name`:`BluePosition`,`position`:[1,0,0]},{`name`:`Fighting`,`components`:[{`type`:`UnityEngine.ParticleSystem`}]}]},"
                + "{`name`:`Victory`,`components`:[{`type`:`UnityEngine.ParticleSystem`}]}," + Animal(red, "Red") + "," + Animal(blue, "Blue") + ","
                + "{`name`:`Board`,`components`:[" + string.Join(",", Enumerable.Range(0, 13).Select(i => "{`type`:`UnityEngine.AudioSource`,`fields`:{`clip`:`voice" + i + "`}}")) + "],`children`:["
                + ColouringVoiceAndGameCardsTests.Target(red + "Card", "ShiTouTEHandler", "`Animial`:`" + red + "Red`,`type`:`" + red + "_Red`") + ","
                + ColouringVoiceAndGameCardsTests.Target(blue + "Card", "ShiTouTEHandler", "`Animial`:`" + blue + "Blue`,`type`:`" + blue + "_Blue`") + "]}";
            return ColouringVoiceAndGameCardsTests.Open(assets, objects);
        }

        [Fact]
        public void TwoAnimalCardsMeetInTheArenaFightAndTheRedTigerBeatsTheBlueMouse()
        {
            // The red tiger's card is found first and alone, so its animal comes out on the card.
            using (Run r = Battle("Tiger", "Mouse"))
            {
                string o = r.Do("found TigerCard", "wait 0.7", "dump");
                // Do returns all output so far, and cutting at the last dump> keeps only the
                // newest dump.
                o = o.Substring(o.LastIndexOf("dump>"));
                // Alone on its card, the tiger stands at the origin at scale 1.2, plays ComeOut
                // and carries a FingerEvent.
                Assert.Contains("TigerRed(Clone) [on] pos=(0.00, 0.00, 0.00) scale=(1.20, 1.20, 1.20) {Animation(plays Tiger_ComeOut), FingerEvent, AnimationAndAudio}", o);
                Assert.Contains("AudioSource(plays voice2)", o);   // the tiger's come-out voice
                o = r.Do("found MouseCard", "wait 0.1", "dump");
                o = o.Substring(o.LastIndexOf("dump>"));
                // Once both cards are found, the arena shows at scale 500.
                Assert.Contains("Arena [on] pos=(0.00, 0.00, 0.00) scale=(500.00, 500.00, 500.00) {MeshRenderer, TargetManage, FingerEvent}", o);
                // The tiger moves to RedPosition at scale 0.8 and loses its FingerEvent, while the
                // mouse stands at BluePosition at scale 2.33, and both play Fight_Ready.
                Assert.Contains("TigerRed(Clone) [on] pos=(-1.00, 0.00, 0.00) scale=(0.80, 0.80, 0.80) {Animation(plays Tiger_Fight_Ready), AnimationAndAudio}", o);
                Assert.Contains("MouseBlue(Clone) [on] pos=(1.00, 0.00, 0.00) scale=(2.33, 2.33, 2.33) {Animation(plays Mouse_Fight_Ready), AnimationAndAudio}", o);
                // isCanDistinguish is off during the fight; the next test sees it on again once a
                // card is lost.
                Assert.False(TargetManage.Instance.isCanDistinguish);
                o = r.Do("wait 1", "dump");
                // One second later the tiger plays Fighting1 and the Fighting particles run.
                Assert.Contains("{Animation(plays Tiger_Fighting1), AnimationAndAudio}", o.Substring(o.LastIndexOf("dump>")));
                Assert.True(GameObject.Find("Fighting").GetComponent<ParticleSystem>().isPlaying);
                o = r.Do("wait 2", "dump");
                // Three seconds after both cards were found, the host is asked to vibrate, and
                // voice index 9 is both logged and playing.
                Assert.Contains("host> vibrate", o);
                Assert.Contains("log> talkIndex : 9", o);
                o = o.Substring(o.LastIndexOf("dump>"));
                Assert.Contains("{Animation(plays Tiger_Fight_end), AnimationAndAudio}", o);
                Assert.Contains("{Animation(plays Mouse_Fight_end), AnimationAndAudio}", o);
                Assert.Contains("AudioSource(plays voice9)", o);
                // The loser's body takes the material one past its team's base: the blue mouse's
                // mse2 becomes mse3, as the red elephant's ele0 becomes ele1 in the next test.
                Assert.Equal("mse3", GameObject.Find("Mouse_Blue_Mouse_Body").GetComponent<Renderer>().material.name);
                ParticleSystem victory = GameObject.Find("Victory").GetComponent<ParticleSystem>();
                // The victory effect is still off 3.1 s after the second card was found and is
                // playing by 4.1 s.
                Assert.False(victory.isPlaying);
                r.Do("wait 1");
                Assert.True(victory.isPlaying);
                // The effect is moved under Arena and placed at the winner's position.
                Assert.Equal("Arena", victory.transform.parent.name);
                Assert.Equal(new Vector3(-1, 0, 0), victory.transform.localPosition);   // at the red winner
                Assert.DoesNotContain("Exception", r.Output);
            }
        }
            [Fact]
        public void TheBlueMouseBeatsTheRedElephantAndALostCardSendsTheOtherAnimalBackToItsCard()
        {
            using (Run r = Battle("Elephant", "Mouse"))
            {
                // 4.2 s after the mouse card is found the fight is over and voice index 6 is
                // logged.
                string o = r.Do("found ElephantCard", "wait 0.7", "found MouseCard", "wait 4.2", "dump");
                Assert.Contains("log> talkIndex : 6", o);
                // The red elephant lost, so its skin moved from the base ele0 to ele1.
                Assert.Equal("ele1", GameObject.Find("Ele_Red_Elephant_Body_Geo").GetComponent<Renderer>().material.name);
                ParticleSystem victory = GameObject.Find("Victory").GetComponent<ParticleSystem>();
                Assert.True(victory.isPlaying);
                Assert.Equal(new Vector3(1, 0, 0), victory.transform.localPosition);   // at the blue winner

                // Losing the mouse card takes the battle apart.
                o = r.Do("lost MouseCard", "wait 0.1", "dump");
                o = o.Substring(o.LastIndexOf("dump>"));
                Assert.Contains("Arena [on] pos=", o);
                // The arena object stays active, but its MeshRenderer is disabled.
                Assert.Contains("{MeshRenderer(disabled), TargetManage, FingerEvent}", o);
                // The regex needs the ElephantRed(Clone) line right after the ElephantCard line,
                // with only whitespace before it, back at the origin, playing ComeOut and carrying
                // a FingerEvent again; its scale is not checked.
                Assert.Matches(@"ElephantCard \[on\][^\n]*\n\s+ElephantRed\(Clone\) \[on\] pos=\(0.00, 0.00, 0.00\) scale=\([^)]*\) \{Animation\(plays Elephant_ComeOut\), AnimationAndAudio, FingerEvent\}", o);
                // The skin goes back to the red base, ele0.
                Assert.Equal("ele0", GameObject.Find("Ele_Red_Elephant_Body_Geo").GetComponent<Renderer>().material.name);
                // The mouse clone stays in the scene, switched off, and the Fighting particles'
                // object is inactive.
                Assert.Contains("MouseBlue(Clone) [off]", o);
                Assert.False(TargetManage.Instance.transform.Find("Fighting").gameObject.activeSelf);
                // With isCanDistinguish on again, finding the mouse card once more starts a new
                // face-off.
                Assert.True(TargetManage.Instance.isCanDistinguish);

                o = r.Do("found MouseCard", "wait 0.1", "dump");
                o = o.Substring(o.LastIndexOf("dump>"));
                Assert.Single(Regex.Matches(o, @"MouseBlue\(Clone\)"));   // the pooled one comes back
                // Both animals are back at Fight_Ready.
                Assert.Contains("{Animation(plays Elephant_Fight_Ready), AnimationAndAudio}", o);
                Assert.Contains("MouseBlue(Clone) [on] pos=(1.00, 0.00, 0.00) scale=(2.33, 2.33, 2.33) {Animation(plays Mouse_Fight_Ready), AnimationAndAudio}", o);
                Assert.DoesNotContain("Exception", r.Output);
            }
        }
    }
}
