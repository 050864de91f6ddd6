using System.Linq;
using Xunit;

namespace Tests
{
    /// <summary>Image cards: a package's scene holds image targets with their handlers; the player's found/lost/tap drive them.</summary>
    public class CardsTests
    {
        const string Assets = "`assets`:[{`type`:`AudioClip`,`name`:`roar`,`length`:2.0},{`type`:`AudioClip`,`name`:`purr`,`length`:1.0},"
            + "{`type`:`AnimationClip`,`name`:`Take 001`,`length`:1.5},{`type`:`AnimationClip`,`name`:`Take 002`,`length`:1.0}]";
        const string ModelComponents = "[{`type`:`UnityEngine.Animation`,`fields`:{`clip`:`Take 001`,`clips`:[`Take 001`,`Take 002`]}},"
            + "{`type`:`UnityEngine.AudioSource`,`fields`:{`clip`:`roar`}},{`type`:`UnityEngine.AudioSource`,`fields`:{`clip`:`purr`}},"
            + "{`type`:`UnityEngine.MeshRenderer`},{`type`:`UnityEngine.BoxCollider`}]";
        static string Model(string name) { return "{`name`:`" + name + "`,`position`:[0,1,0],`components`:" + ModelComponents + "}"; }

        /// <summary>A scene bundle with one image target of that name, carrying the handler type, and children.</summary>
        static string Scene(string target, string handler, string handlerFields = "{}", string children = "", string prefabs = "")
        {
            return "{`name`:`main`," + Assets + ",`prefabs`:[" + prefabs + "],`scenes`:[{`name`:`Main`,`objects`:[{`name`:`" + target + "`,`components`:["
                + "{`type`:`Vuforia.ImageTargetBehaviour`,`fields`:{`mTrackableName`:`" + target + "`}},{`type`:`" + handler + "`,`fields`:" + handlerFields + "}],"
                + "`children`:[" + children + "]}]}]}";
        }
        static string Config(string targets = "") { return "<package><sceneName>Main</sceneName><targets>" + targets + "</targets></package>"; }

        static Run Open(string scene, string targets = "", params string[] files)
        {
            StaticValue.isLock = false;
            Run r = new Run();
            r.File("pkg/configs.xml", Config(targets)).File("pkg/Main", scene);
            for (int i = 0; i + 1 < files.Length; i += 2) r.File("pkg/" + files[i], files[i + 1]);
            r.Do("send ARStart GoToScene {'packagePath':'pkg/'}", "wait 0.2");
            return r;
        }
        static string Dump(Run r) { int n = r.Output.Length; r.Do("dump"); return r.Output.Substring(n); }

        [Fact]
        public void ARTEHandlerShowsItsFirstChildOnFoundAndHidesItOnLost()
        {
            using (Run r = Open(Scene("Lion", "Vuforia.ARTEHandler", children: Model("Model"))))
            {
                Assert.Contains("Model [off]", Dump(r));
                r.Do("found Lion");
                string d = Dump(r);
                Assert.Contains("Model [on]", d);
                Assert.Contains("Animation(plays Take 001)", d);
                Assert.Contains("AudioSource(plays roar)", d);
                r.Do("lost Lion");
                d = Dump(r);
                Assert.Contains("Model [off]", d);
                Assert.DoesNotContain("(plays", d);
            }
        }
    
        static string Bundle(params string[] prefabs) { return "{`name`:`b`," + Assets + ",`prefabs`:[" + string.Join(",", prefabs) + "]}"; }
        const string LionTarget = "<target><targetName>Lion</targetName><augmentationPath>lion</augmentationPath></target>";

        [Fact]
        public void ARDTEHandlerLoadsTheModelFromTheTargetsBundleAndShowsIt()
        {
            using (Run r = Open(Scene("Lion", "Vuforia.ARDTEHandler"), LionTarget, "lion", Bundle(Model("lion"))))
            {
                r.Do("found Lion", "wait 0.2");
                string d = Dump(r);
                Assert.Contains("lion(Clone) [on]", d);
                Assert.Contains("AudioSource(plays roar)", d);
                r.Do("lost Lion");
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
                    StaticValue.isLock = true;
                    r.Do("wait 0.1", "lost Lion", "wait 0.1");
                    Assert.Contains("Model [on]", Dump(r));
                    StaticValue.isLock = false;
                    r.Do("wait 0.1");
                    Assert.Contains("Model [off]", Dump(r));
                }
                finally { StaticValue.isLock = false; }
            }
        }
    }
}
