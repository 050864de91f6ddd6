/*
 * Drives the player through the Run harness to check the card handlers. Open loads a one-scene
 * package holding an AR camera and image targets built by Target. The tests then issue found,
 * lost, tap, drag, pinch and camera commands and read the scene dump or component state. Dump
 * returns only the text of its own dump, so an assertion never matches an earlier one. Open clears
 * the static lock flag, and the one test that sets a camera frame clears it at its end.
 */
using System.IO;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>The plain show/hide handlers, gestures on a shown model, tap-to-focus and user-defined targets.</summary>
    public class CardsHandlersTests
    {
        const string Camera = "{`name`:`ARCamera`,`tag`:`MainCamera`,`position`:[0,0,-10],`components`:[{`type`:`UnityEngine.Camera`}]}";
        const string Child = "{`name`:`Model`,`components`:[{`type`:`UnityEngine.MeshRenderer`},{`type`:`UnityEngine.BoxCollider`}]}";

        static Run Open(params string[] objects) { return Open(null, objects); }
        static Run Open(System.Action<Run> files, params string[] objects)
        {
            // isLock is static, so a value left by an earlier test in the same process would carry
            // over; each Open starts from false.
            StaticValue.isLock = false;
            Run r = new Run();
            // The files callback runs before the scene is loaded, so files it writes, such as the
            // video test's movie, exist when GoToScene runs.
            if (files != null) files(r);
            // The camera always comes first in the scene, followed by the caller's objects.
            string scene = "{`name`:`main`,`scenes`:[{`name`:`Main`,`objects`:[" + Camera + "," + string.Join(",", objects) + "]}]}";
            r.File("pkg/configs.xml", "<package><sceneName>Main</sceneName></package>").File("pkg/Main", scene);
            r.Do("send ARStart GoToScene {'packagePath':'pkg/'}", "wait 0.2");
            return r;
        }
        /// <summary>
        /// The trackable name equals the object name, which is the name the found and lost commands
        /// use; by default the child is one Model with a renderer and a collider, both disabled
        /// until the handler shows it.
        /// </summary>
        static string Target(string name, string handler, string fields = "{}", string children = Child)
        {
            return "{`name`:`" + name + "`,`components`:[{`type`:`Vuforia.ImageTargetBehaviour`,`fields`:{`mTrackableName`:`" + name + "`}},"
                + "{`type`:`" + handler + "`,`fields`:" + fields + "}],`children`:[" + children + "]}";
        }
        /// <summary>
        /// Output keeps growing across commands, so only the text after the length taken before the
        /// dump is returned.
        /// </summary>
        static string Dump(Run r) { int n = r.Output.Length; r.Do("dump"); return r.Output.Substring(n); }

        [Fact]
        public void TrackableEventHandlerSwitchesItsChildrensRenderersAndColliders()
        {
            using (Run r = Open(Target("Card", "TrackableEventHandler")))
            {
                Assert.Contains("{MeshRenderer(disabled), BoxCollider(disabled)}", Dump(r));
                r.Do("found Card");
                Assert.Contains("{MeshRenderer, BoxCollider}", Dump(r));
                r.Do("lost Card");
                Assert.Contains("{MeshRenderer(disabled), BoxCollider(disabled)}", Dump(r));
            }
        }

        [Fact]
        public void AFoundCardPlaysItsVideoAndPausesTheOthersAndALossPausesItsOwn()
        {
            const string video = "{`name`:`Video`,`components`:[{`type`:`VideoPlaybackBehaviour`,`fields`:{`m_path`:`v.mp4`,`m_autoPlay`:true}}]}";
            using (Run r = Open(x => File.WriteAllBytes(Path.Combine(x.Streaming, "v.mp4"), LSharpTests.Movie(1)),
                Target("A", "TrackableEventHandler", children: video), Target("B", "TrackableEventHandler", children: video)))
            {
                // Both targets hold a child named Video, so each player is reached through its
                // parent instead of by name.
                VideoPlaybackBehaviour a = GameObject.Find("A").GetComponentInChildren<VideoPlaybackBehaviour>(), b = GameObject.Find("B").GetComponentInChildren<VideoPlaybackBehaviour>();
                r.Do("found A", "wait 0.1");
                Assert.Equal(VideoPlayerHelper.MediaState.PLAYING, a.CurrentState);
                r.Do("found B", "wait 0.1");
                Assert.Equal(VideoPlayerHelper.MediaState.PAUSED, a.CurrentState);
                Assert.Equal(VideoPlayerHelper.MediaState.PLAYING, b.CurrentState);
                // A loss does not pause at once: B still plays 0.2 s after it and is paused by 0.4
                // s.
                r.Do("lost B", "wait 0.2");
                Assert.Equal(VideoPlayerHelper.MediaState.PLAYING, b.CurrentState);
                r.Do("wait 0.2");
                Assert.Equal(VideoPlayerHelper.MediaState.PAUSED, b.CurrentState);
            }
        }

        [Fact]
        public void DefaultHandleShowsItsChildrenAtTheirStartPose()
        {
            using (Run r = Open(Target("Card", "CybeVan.BinNew.DefaultHandle")))
            {
                Assert.Contains("Model [off]", Dump(r));
                r.Do("found Card");
                // Moving the shown model lets the next find prove that the handler puts it back at
                // its start pose of (0, 0, 0).
                GameObject.Find("Model").transform.localPosition = new Vector3(5, 0, 0);
                r.Do("lost Card");
                Assert.Contains("Model [off]", Dump(r));
                r.Do("found Card");
                Assert.Contains("Model [on] pos=(0.00, 0.00, 0.00)", Dump(r));
            }
        }

        [Fact]
        public void DragRotatesAndPinchScalesTheShownModel()
        {
            using (Run r = Open(Target("Lion", "Vuforia.ARTEHandler")))
            {
                r.Do("found Lion");
                Transform m = GameObject.Find("Model").transform;
                // A horizontal drag from x 640 to 900 must turn the model about y, and the pinch
                // must then scale it past 1.1.
                r.Do("drag 640 360 900 360");
                Assert.NotEqual(0f, m.localRotation.eulerAngles.y);
                r.Do("pinch 640 360 200");
                Assert.True(m.localScale.x > 1.1f);
            }
        }

        /// <summary>
        /// The app manager points at UDT's own UI event handler, and the target event handler is
        /// given Template as its image target template.
        /// </summary>
        const string UdtObject = "{`name`:`UDT`,`components`:[{`type`:`UnityEngine.UI.Text`},"
            + "{`type`:`UDTUIEventHandler`},{`type`:`UDTAppManager`,`fields`:{`m_UIEventHandler`:`UDT`}},"
            + "{`type`:`Vuforia.UserDefinedTargetBuildingBehaviour`},{`type`:`UserDefinedTargetEventHandler`,`fields`:{`ImageTargetTemplate`:`Template`}}]}";

        [Fact]
        public void ATapAsksTheCameraToFocusThenBackToContinuous()
        {
            using (Run r = Open(UdtObject, Target("Template", "CybeVan.BinNew.DefaultHandle")))
            {
                r.Do("tap 100 100");
                Assert.Equal(Vuforia.CameraDevice.FocusMode.FOCUS_MODE_TRIGGERAUTO, Vuforia.CameraDevice.Instance.CurrentFocusMode);
                // The triggered focus must return to continuous auto within 1.1 s of the tap.
                r.Do("wait 1.1");
                Assert.Equal(Vuforia.CameraDevice.FocusMode.FOCUS_MODE_CONTINUOUSAUTO, Vuforia.CameraDevice.Instance.CurrentFocusMode);
            }
        }

        [Fact]
        public void BuildNewTargetMakesATargetFromTheCameraFrameThatFoundAddresses()
        {
            using (Run r = Open(UdtObject, Target("Template", "CybeVan.BinNew.DefaultHandle")))
            {
                Color32[] px = new Color32[64];
                // i is 8·row + col, so i/8 + i = 9·row + col has the parity of row + col: i = 0 is
                // white, 1 black, and 8 (row 1) black, which gives a checkerboard.
                for (int i = 0; i < 64; i++) px[i] = (i / 8 + i) % 2 == 0 ? new Color32(255, 255, 255, 255) : new Color32(0, 0, 0, 255);
                string png = Path.Combine(r.Root, "frame.png");
                File.WriteAllBytes(png, CameraFrame.Png(8, 8, px));
                // BuildNewTarget builds from the camera frame set just before it.
                r.Do("camera " + png, "wait 0.1", "send UDT BuildNewTarget", "wait 0.1");
                Assert.Contains("UserDefinedTarget-1 [on]", Dump(r));
                // The new target is found under the trackable name Template-0 but appears in the
                // dump as UserDefinedTarget-1; the pattern requires Model on the following line,
                // indented under it.
                r.Do("found Template-0");
                Assert.Matches(@"UserDefinedTarget-1 \[on\][^\n]*\n\s+Model \[on\]", Dump(r));
                // The camera frame is set through a static call, so it is cleared to keep it out
                // of later tests.
                Vuforia.CameraDevice.SetFrame(null);
            }
        }
    }
}
