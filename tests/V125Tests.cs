using System.IO;
using Xunit;
using V = ShowbBaby.v125_1.BinNode;

namespace Tests
{
    /// <summary>ShowbBaby v125_1's package format (nothing in the app calls it yet): what Write stores, Read takes back.</summary>
    public class V125Tests
    {
        [Fact]
        public void AScenePackageReadsBackAndExtractsItsDatasets()
        {
            using (Run r = new Run())
            {
                r.File("src/Cards.xml", "<QCARConfig/>").File("src/Cards.dat", "DAT").File("src/bundle", "{`name`:`b`}");
                r.Player.ToString();
                StaticValue.packagePath = "pkg";
                Directory.CreateDirectory(Path.Combine(r.Data, "pkg"));
                using (MemoryStream ms = new MemoryStream())
                {
                    V.Create(7, 1.5f, "Main", "Cards").Write(ms, Path.Combine(r.Data, "src/bundle"), Path.Combine(r.Data, "src"));
                    V node = new V();
                    var it = node.Read(new MemoryStream(ms.ToArray()));
                    while (it.MoveNext()) System.Threading.Thread.Sleep(5);
                    Assert.Equal(V.NodeState.Success, node.RunState);
                }
                Assert.Equal("<QCARConfig/>", File.ReadAllText(Path.Combine(r.Data, "pkg/Cards.xml")));
                Assert.Equal("DAT", File.ReadAllText(Path.Combine(r.Data, "pkg/Cards.dat")));
            }
        }
    }
}
