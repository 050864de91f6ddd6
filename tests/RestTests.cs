/*
 * Each test builds a package with Open, or nothing for the SoundTouch test, drives the player with
 * wait, tap, key, send and dump commands, and checks log lines, dumps and live objects. Open
 * writes a configs.xml naming the scene Main and a bundle file Main holding the given assets,
 * prefabs and objects, then sends GoToScene to ARStart with that folder. PositionIn reads a
 * position back out of a dump, and the rifle test compares it with values worked out from the
 * camera geometry. The SoundTouch test calls the binding directly and checks the length and pitch
 * of its output.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using ElnoTor.Voice;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>The smaller scene components (rifle game, sprite-sheet players, rocket, render queue), the
    /// binding-list tool test2, and the SoundTouch plug-in.</summary>
    public class RestTests
    {
        /// <summary>A package whose scene bundle holds the given assets, prefabs and scene objects, opened as the native app opens it.</summary>
        internal static Run Open(string assets, string prefabs, string objects)
        {
            Run r = new Run();
            // Run.File turns each backtick into a double quote and writes under Data, so pkg/ here
            // is the same folder as the packagePath sent below.
            r.File("pkg/configs.xml", "<package><sceneName>Main</sceneName></package>")
             .File("pkg/Main", "{`name`:`main`,`assets`:[" + assets + "],`prefabs`:[" + prefabs + "],`scenes`:[{`name`:`Main`,`objects`:[" + objects + "]}]}");
            // The 0.1 s wait runs frames after the send, before the Run goes back to the caller.
            r.Do("send ARStart GoToScene {'packagePath':'pkg/'}", "wait 0.1");
            return r;
        }

        static Vector3 PositionIn(string dump, string name)
        {
            // The name is regex-escaped, so (Clone) matches literally; Last picks the line from
            // the newest dump and throws if the name never appears as [on].
            Match m = Regex.Matches(dump, Regex.Escape(name) + @" \[on\] pos=\(([-\d.]+), ([-\d.]+), ([-\d.]+)\)").Cast<Match>().Last();
            // Parsed with the invariant culture, matching the digits, dots and minus signs the
            // regex accepts.
            Func<int, float> f = i => float.Parse(m.Groups[i].Value, CultureInfo.InvariantCulture);
            return new Vector3(f(1), f(2), f(3));
        }

        /// <summary>
        /// NAME and TYPE are replaced for each obstacle; Bumd names the Boom prefab, and the
        /// trigger box is 40 on each side.
        /// </summary>
        const string Obstacle = "{`name`:`NAME`,`components`:[{`type`:`Obstacle`,`fields`:{`type`:`TYPE`,`Bumd`:`Boom`}},{`type`:`UnityEngine.BoxCollider`,`fields`:{`isTrigger`:true,`size`:[40,40,40]}}]}";

        [Fact]
        public void RifleTapFiresAtTheObstacleTheCodePlacedAndTheHitRaisesTheScore()
        {
            // A fixed seed, so the obstacles are placed the same way on every run.
            UnityEngine.Random.InitState(7);
            // The bullet is kinematic, tagged Bullet, with a 2x2x2 collider; Rock is a Static
            // obstacle and Bird a Move one.
            string prefabs = "{`name`:`Bullet`,`tag`:`Bullet`,`components`:[{`type`:`UnityEngine.BoxCollider`,`fields`:{`size`:[2,2,2]}},{`type`:`UnityEngine.Rigidbody`,`fields`:{`isKinematic`:true}}]},"
                + "{`name`:`Boom`}," + Obstacle.Replace("NAME", "Rock").Replace("TYPE", "Static") + "," + Obstacle.Replace("NAME", "Bird").Replace("TYPE", "Move");
            // Rifle stands at (0,-5,20) with its Fire point one unit up, Gun starts off, and the
            // game lists the two as weapons 0 and 1.
            string objects = "{`name`:`Main Camera`,`tag`:`MainCamera`,`components`:[{`type`:`UnityEngine.Camera`}]},"
                + "{`name`:`Rifle`,`position`:[0,-5,20],`children`:[{`name`:`Fire`,`position`:[0,1,0]}]},{`name`:`Gun`,`active`:false,`children`:[{`name`:`Fire`,`position`:[0,1,0]}]},{`name`:`Plane`},"
                + "{`name`:`Score`,`components`:[{`type`:`UnityEngine.UI.Text`}]},"
                // A UI button at the bottom middle of the screen, wired in the scene to the game's ChangeWeapon(1).
                + "{`name`:`Canvas`,`components`:[{`type`:`UnityEngine.RectTransform`},{`type`:`UnityEngine.Canvas`}],`children`:[{`name`:`Next`,`position`:[0,-350,0],`components`:[{`type`:`UnityEngine.RectTransform`},"
                + "{`type`:`UnityEngine.UI.Image`},{`type`:`UnityEngine.UI.Button`,`fields`:{`onClick`:{`m_PersistentCalls`:{`m_Calls`:[{`m_Target`:`Game`,`m_MethodName`:`ChangeWeapon`,`m_Mode`:`Int`,`m_Arguments`:{`m_IntArgument`:1}}]}}}}]}]},"
                + "{`name`:`Game`,`components`:[{`type`:`RifleController`,`fields`:{`WeaponPres`:[`Rifle`,`Gun`],`BulletPres`:[`Bullet`],`BomdPres`:[`Boom`],"
                + "`ObstacleStaticPres`:[`Rock`],`ObstaclesMovePres`:[`Bird`],`ScoreText`:`Score`}}]}";
            using (Run r = Open("", prefabs, objects))
            {
                // The weapon goes to the bottom middle of the screen at its distance (|(0,-5,20)|), the floor 30 below it.
                float floor = -(float)Math.Tan(Math.PI / 6) * new Vector3(0, -5, 20).magnitude - 30;
                // A tap at y 10 lands on the Next button at the bottom: the game logs it as an
                // invalid click and no bullet appears, while the button's ChangeWeapon(1) turns on
                // the Gun.
                string o = r.Do("wait 2.1", "tap 640 10", "dump");
                Assert.Contains("log> Invalid click", o);
                Assert.Contains("Gun [on] " + Regex.Match(o, @"Rifle \[off\] (pos=\S+ \S+ \S+)").Groups[1].Value, o);   // the button's tap changed the weapon
                Assert.DoesNotContain("Bullet(Clone)", o);
                // The floor works out to about -41.90: tan 30° ≈ 0.5774 times |(0,-5,20)| ≈ 20.62
                // gives 11.90, and 30 less than -11.90 is -41.90.
                Assert.Equal(floor, PositionIn(o, "Plane").y, 1);
                Vector3 bird = PositionIn(o, "Bird(Clone)"), rock = PositionIn(o, "Rock(Clone)");
                foreach (Vector3 p in new[] { bird, rock })
                {
                    // Both obstacles stand on the floor at z 1000, with x inside about ±513.2,
                    // that is 1000 · tan 30° · 16/9 / 2.
                    Assert.Equal(floor, p.y, 1);
                    Assert.Equal(1000, p.z, 1);
                    Assert.InRange(p.x, -1000 * Math.Tan(Math.PI / 6) * 16 / 9 / 2, 1000 * Math.Tan(Math.PI / 6) * 16 / 9 / 2);
                }
                // The tap goes to the bird's screen point, so the shot aims at the bird.
                Vector3 s = Camera.main.WorldToScreenPoint(bird);
                // FormattableString.Invariant writes the floats with a dot whatever the current
                // culture.
                o = r.Do(FormattableString.Invariant($"tap {s.x} {s.y}"), "dump");
                Assert.Contains("Bullet(Clone)", o.Substring(o.LastIndexOf("dump>")));
                o = r.Do("wait 4", "dump");
                string last = o.Substring(o.LastIndexOf("dump>"));
                // The hit raises the score text to 2.
                Assert.Contains("Score [on] pos=(0.00, 0.00, 0.00) scale=(1.00, 1.00, 1.00) {Text(\"2\")}", last);
                // Regex.Match takes the first Bird(Clone) in the whole output, the one in the dump
                // taken after 2.1 s, and the explosion must stand at that same position.
                Assert.Contains("Boom(Clone) [on] " + Regex.Match(o, @"Bird\(Clone\) \[on\] (pos=\S+ \S+ \S+)").Groups[1].Value, last);   // where the bird was hit
                // By then the bullet is gone, and the Bird(Clone) in the last dump stands
                // somewhere else.
                Assert.DoesNotContain("Bullet(Clone)", last);
                Assert.NotEqual(bird, PositionIn(last, "Bird(Clone)"));
                r.Do("key Escape");   // Android's back key ends the game
                Assert.True(r.Player.Quit);
            }
        }

        [Fact]
        public void SpriteSheetPlayersStepThroughTheirFramesRowByRow()
        {
            // A 400x200 sheet, which the 100-pixel cells below divide into four across and two
            // down.
            string assets = "{`type`:`Texture2D`,`name`:`sheet`,`width`:400,`height`:200},{`type`:`Sprite`,`name`:`sheetSprite`,`width`:400,`height`:200}";
            // Two players on the same sheet: SpriteAnimation takes the Texture2D, while LoadUi's
            // image already holds a sprite of it.
            string objects = "{`name`:`Anim`,`components`:[{`type`:`UnityEngine.UI.Image`},{`type`:`SpriteAnimation`,`fields`:{`image`:`Anim`,`texture`:`sheet`,`speed`:0.1}}]},"
                + "{`name`:`Load`,`components`:[{`type`:`UnityEngine.UI.Image`,`fields`:{`sprite`:`sheetSprite`}},{`type`:`LoadUi`,`fields`:{`image`:`Load`,`sprite`:`sheet`,`speed`:0.1}}]}";
            using (Run r = Open(assets, "", objects))
            {
                // For each image, the distinct sprite rects in the order they appeared.
                var seen = new Dictionary<string, List<Rect>> { { "Anim", new List<Rect>() }, { "Load", new List<Rect>() } };
                for (int i = 0; i < 40; i++)
                {
                    foreach (var kv in seen)
                    {
                        Sprite sp = GameObject.Find(kv.Key).GetComponent<UnityEngine.UI.Image>().sprite;
                        // A rect is added only when it differs from the last one kept, so each
                        // showing of a cell counts once however many frames it lasts.
                        if (kv.Value.Count == 0 || !kv.Value.Last().Equals(sp.rect)) kv.Value.Add(sp.rect);
                        // Every sprite shown must still be cut from the sheet texture.
                        Assert.Equal("sheet", sp.texture.name);
                    }
                    r.Do("wait 0.03");
                }
                // Column k % 4 and row k / 4 % 2: k from 0 to 3 gives x 0, 100, 200 and 300 at y
                // 0, k from 4 to 7 the same at y 100, and k 8 wraps back to (0, 0).
                Rect[] frames = Enumerable.Range(0, 9).Select(k => new Rect(100 * (k % 4), 100 * (k / 4 % 2), 100, 100)).ToArray();
                // Both players show the eight cells in that order and then start over.
                Assert.Equal(frames, seen["Anim"].Take(9));
                Assert.Equal(frames, seen["Load"].Take(9));
                Assert.InRange(seen["Anim"].Count, 10, 15);   // 40 frames of 1/30 s, a step every 0.1 s (or a frame later)
            }
        }

        [Fact]
        public void RocketEmittersStartAndStopAtTheirFramesOfTheLoop()
        {
            // N is replaced by each emitter's name.
            string emitter = "{`name`:`N`,`components`:[{`type`:`UnityEngine.EllipsoidParticleEmitter`}]}";
            // The three emitters are children of the rocket, named in the controller's fields.
            string objects = "{`name`:`Rocket`,`components`:[{`type`:`UnityEngine.Animation`,`fields`:{`clip`:`Take 001`}},"
                + "{`type`:`RocketAnimationController`,`fields`:{`emitter_fire`:`Fire`,`emitter_smoke1`:`Smoke1`,`emitter_smoke2`:`Smoke2`}}],"
                + "`children`:[" + emitter.Replace("N", "Fire") + "," + emitter.Replace("N", "Smoke1") + "," + emitter.Replace("N", "Smoke2") + "]}";
            // A 2 s clip at half speed: a loop of 4 s, frame 25 at 1 s, 50 at 2 s, 98 at 3.92 s.
            using (Run r = Open("{`type`:`AnimationClip`,`name`:`Take 001`,`length`:2}", "", objects))
            {
                // Reads the emit flag at the moment of the call.
                Func<string, bool> emits = n => GameObject.Find(n).GetComponent<EllipsoidParticleEmitter>().emit;
                // 1.5 s in, only Smoke2 has been stopped and logged.
                string o = r.Do("wait 1.5");
                Assert.Contains("log> stopSmoke2", o);
                Assert.DoesNotContain("stopSmoke1", o);
                Assert.True(emits("Fire") && emits("Smoke1") && !emits("Smoke2"));
                // By 4 s, Smoke1 and Fire have been stopped as well, and all three are off.
                o = r.Do("wait 2.5");
                Assert.Contains("log> stopSmoke1", o);
                Assert.Contains("log> stopFire", o);
                Assert.True(!emits("Fire") && !emits("Smoke1") && !emits("Smoke2"));
                // 0.2 s into the next loop, all three emit again.
                r.Do("wait 0.2");
                Assert.True(emits("Fire") && emits("Smoke1") && emits("Smoke2"));
            }
        }

        [Fact]
        public void SetRenderQueueSetsTheQueuesItHasOnTheFirstMaterials()
        {
            // Two materials but only one queue value.
            string objects = "{`name`:`Glass`,`components`:[{`type`:`UnityEngine.MeshRenderer`,`fields`:{`materials`:[`a`,`b`]}},{`type`:`SetRenderQueue`,`fields`:{`m_queues`:[3100]}}]}";
            // The first material takes 3100, and the second keeps 2000, the queue it has when
            // nothing sets it.
            using (Run r = Open("{`type`:`Material`,`name`:`a`},{`type`:`Material`,`name`:`b`}", "", objects))
                Assert.Equal(new[] { 3100, 2000 }, GameObject.Find("Glass").GetComponent<Renderer>().materials.Select(m => m.renderQueue));
        }

        [Fact]
        public void TestScriptWritesTheBindClassAndItsRegistrationForWWW()
        {
            // Deleted first, so the text read below can only come from this run.
            string file = Path.GetFullPath("D:\\debug.txt");
            File.Delete(file);
            // No command follows Open, so the tool must have written the file by the time the
            // scene has loaded and run 0.1 s.
            using (Run r = Open("", "", "{`name`:`Tool`,`components`:[{`type`:`ElnoTor.zpTest.TestScript`}]}"))
            {
                string text = File.ReadAllText(file);
                // The file holds a bind class for UnityEngine.WWW and the line that registers it.
                Assert.Contains("public class WWWBind: BindClass<UnityEngine.WWW> {", text);
                Assert.Contains("RegUseSelfDefineFunc.RegFunc(typeof(UnityEngine.WWW), new WWWBind());", text);
            }
        }

        [Fact]
        public void Test2WritesABindingLineForEachExportedTypeOfItsAssemblies()
        {
            // Removed before and after the test, so the checks read only what Create writes.
            string file = Path.GetFullPath("f:\\lua.txt");
            File.Delete(file);
            try
            {
                using (Run r = Open("", "", "{`name`:`Tool`,`components`:[{`type`:`test2`}]}"))
                {
                    // Create is sent to the Tool object, and each line it writes has the form
                    // _GT(typeof(FullName)),.
                    string o = r.Do("send Tool Create", "dump");
                    string[] lines = File.ReadAllLines(file);
                    Assert.Contains("_GT(typeof(RifleController)),", lines);
                    Assert.Contains("_GT(typeof(UnityEngine.GameObject)),", lines);
                    Assert.Contains("_GT(typeof(Vuforia.TrackableBehaviour.Status)),", lines);
                    Assert.Contains("_GT(typeof(UnityEngine.UI.Image)),", lines);
                    Assert.Contains("_GT(typeof(System.String)),", lines);          // a parameter or return type
                    Assert.DoesNotContain("_GT(typeof(test2.testsss)),", lines);   // delegates are left out
                    // Reflection names mark generics with a backtick and brackets and nested types
                    // with +, so none of these may reach the file;
                    // Vuforia.TrackableBehaviour.Status above is a nested type written with a dot.
                    Assert.DoesNotContain(lines, l => l.Contains("`") || l.Contains("[") || l.Contains("+"));
                    // The tool's object is still active after Create.
                    Assert.Contains("\n  Tool [on]", o);
                }
            }
            finally { File.Delete(file); }
        }

        [Fact]
        public void SoundTouchRaisesASineAnOctaveAndKeepsItsLength()
        {
            const int rate = 44100;
            // One second of a 440 Hz sine at amplitude 0.5, mono, at 44100 samples per second.
            float[] sine = Enumerable.Range(0, rate).Select(i => (float)(0.5 * Math.Sin(2 * Math.PI * 440 * i / rate))).ToArray();
            // BeginSound returns the id that every later call takes.
            int id = SoundTouchBind.BeginSound();
            SoundTouchBind.SetChannels(id, 1);
            SoundTouchBind.SetSampleRate(id, rate);
            // Setting quick seek returns 1.
            Assert.Equal(1, SoundTouchBind.SetSoundCovArg(id, SoundTouchBind.SettingKey.SETTING_USE_QUICKSEEK, 1));
            // Twelve semitones is one octave, a pitch factor of 2, so 440 Hz should come out as
            // 880 Hz.
            SoundTouchBind.SetPitchSemiTonesInt(id, 12);
            List<float> output = new List<float>();
            float[] buf = new float[2048];
            bool over;
            int at = 0;
            do
            {
                // Input goes in blocks of up to 4096 samples, ten full ones and a last one of
                // 3140; after that, Skip gives empty blocks.
                float[] block = sine.Skip(at).Take(4096).ToArray();
                at += block.Length;
                // over is true from the last block on; it is passed by ref and the loop reads it
                // after the call, so the call can keep the loop going while it still has output.
                over = at >= sine.Length;
                // n goes in as the buffer's room, 2048, and comes back as the count written, which
                // is all that is kept.
                int n = buf.Length;
                // CovSoundData must return 0 on every pass.
                Assert.Equal(0, SoundTouchBind.CovSoundData(id, block, block.Length, buf, ref n, ref over));
                output.AddRange(buf.Take(n));
            } while (!over);
            // The first EndSound on the id returns 0, and a second one on the same id returns -1.
            Assert.Equal(0, SoundTouchBind.EndSound(id));
            Assert.Equal(-1, SoundTouchBind.EndSound(id));

            // The pitch change must keep the length near one second, between 41895 and 48510
            // samples.
            Assert.InRange(output.Count, rate * 0.95, rate * 1.1);
            // The count uses samples 11025 to 33075, a quarter second away from the start.
            float[] mid = output.Skip(rate / 4).Take(rate / 2).ToArray();
            // A rising crossing, a step from below zero to zero or above, comes once per cycle.
            int rising = Enumerable.Range(1, mid.Length - 1).Count(i => mid[i - 1] < 0 && mid[i] >= 0);
            Assert.InRange(rising, 435, 445);   // 880 Hz over half a second
        }
    }
}
