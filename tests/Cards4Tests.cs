using System.IO;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>Colouring, bilingual, voice and game cards, run from the player.</summary>
    public class Cards4Tests
    {
        const string Config = "<package><sceneName>Main</sceneName><targets>{0}</targets></package>";
        const string Camera = "{`name`:`ARCamera`,`tag`:`MainCamera`,`position`:[0,0,-10],`components`:[{`type`:`UnityEngine.Camera`},{`type`:`Vuforia.VuforiaBehaviour`}]}";

        /// <summary>Opens a package whose scene holds the AR camera and the given objects, with the given assets.</summary>
        static Run Open(string assets, string objects, string targets = "", string commands = null)
        {
            Run r = new Run();
            r.File("pkg/configs.xml", string.Format(Config, targets))
             .File("pkg/Main", "{`name`:`main`,`assets`:[" + assets + "],`scenes`:[{`name`:`Main`,`objects`:[" + Camera + "," + objects + "]}]}");
            r.Do("send ARStart GoToScene {'packagePath':'pkg/'}", "wait 0.2");
            return r;
        }

        static string Png(Run r, int w, int h)
        {
            Texture2D t = new Texture2D(w, h);
            string p = Path.Combine(r.Root, "frame.png");
            File.WriteAllBytes(p, t.EncodeToPNG());
            return p;
        }

        [Fact]
        public void ColouringPutsTheCameraFrameOnTheModelOnceThePageIsInView()
        {
            using (Run r = Open("{`type`:`AudioClip`,`name`:`roar`,`length`:2},{`type`:`AnimationClip`,`name`:`Take 001`,`length`:1},{`type`:`Material`,`name`:`skin`},{`type`:`Material`,`name`:`guide`}",
                "{`name`:`Page`,`components`:[{`type`:`Vuforia.ImageTargetBehaviour`,`fields`:{`mTrackableName`:`Page`}},"
                + "{`type`:`Vuforia.TuSeTEHandler`,`fields`:{`mPlaneTest`:`Guide`,`mRenders`:[`Skin`]}}],`children`:["
                + "{`name`:`Model`,`components`:[{`type`:`UnityEngine.Animation`,`fields`:{`clip`:`Take 001`}},{`type`:`UnityEngine.AudioSource`,`fields`:{`clip`:`roar`}}],"
                + "`children`:[{`name`:`Skin`,`components`:[{`type`:`UnityEngine.MeshRenderer`,`fields`:{`material`:`skin`}}]}]},"
                + "{`name`:`Guide`,`components`:[{`type`:`UnityEngine.MeshRenderer`,`fields`:{`material`:`guide`}}]}]}"))
            {
                string o = r.Do("camera " + Png(r, 64, 48), "found Page", "wait 0.5", "dump");
                Renderer guide = GameObject.Find("Guide").GetComponent<Renderer>();
                Assert.True(guide.enabled);
                Assert.True(guide.material.color.g > 0 && guide.material.color.r == 0);
                Assert.Contains("Model [off]", o);
                o = r.Do("wait 1.5", "dump");
                o = o.Substring(o.LastIndexOf("dump>"));
                Assert.Contains("Model [on] pos=(0.00, 0.00, 0.00) scale=(1.00, 1.00, 1.00) {Animation(plays Take 001), AudioSource(plays roar)", o);
                Assert.Contains("Skin [on] pos=(0.00, 0.00, 0.00) scale=(1.00, 1.00, 1.00) {MeshRenderer(texture 64x48)}", o);
                Assert.False(guide.enabled);
                o = r.Do("lost Page", "wait 0.1");
                Assert.Contains("host> currentActivity.unityMessageHandler {'what':100,'data':{'eventId':504,'imageTargetName':'Page'", o);
            }
        }
    }
}
