/*
 * Runs the ElnoTor player against a local content server to check two things: that a start fetches
 * the config and any missing package and writes a cache record beside the package, and that a
 * saved action trace gets uploaded. Each test fills a temporary content folder and starts a
 * ContentServer.Server on it. It then runs the player inside WithServer, so the CONTENT_SERVER
 * variable points at that server only while the body runs. Afterwards the server's Requests list
 * is compared in order, so the sequence of calls a start makes is part of what is checked.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The ElnoTor framework and its content server (stubs/ContentServer) set as the first scene's
    /// SArFramework server (CONTENT_SERVER): the config upgrade, the package cache and the analytics upload.
    /// </summary>
    public class ElnoTorServerTests
    {
        /// <summary>
        /// The config the server hands out has one resource, Uri lion in namespace demo. The start
        /// stores it as caches/demo_lion, the same name as the package file placed in the server's
        /// demo folder.
        /// </summary>
        const string NewConfig = "<Root><Application><AppNameSpace>demo</AppNameSpace><AppUri>main</AppUri>"
            + "<Resources><Resource Priority=\"1\" Update=\"false\"><Uri>lion</Uri><NameSpace>demo</NameSpace></Resource></Resources></Application></Root>";

        /// <summary>
        /// Makes a fresh, uniquely named folder under the temp path with a demo subfolder, where
        /// the server's files/demo paths are served from.
        /// </summary>
        static string Folder()
        {
            string f = Path.Combine(Path.GetTempPath(), "content-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(f, "demo"));
            return f;
        }

        static bool WaitFor(Func<bool> done)
        {
            // Polls up to 100 times with 50 ms pauses, about 5 s, then returns one last check, so
            // a condition that turns true at the very end still passes.
            for (int i = 0; i < 100 && !done(); i++) Thread.Sleep(50);
            return done();
        }

        static T WithServer<T>(ContentServer.Server server, Func<T> body)
        {
            // The variable is cleared in finally so that a failing body does not leave later tests
            // pointed at this server.
            Environment.SetEnvironmentVariable("CONTENT_SERVER", server.Address);
            try { return body(); }
            finally { Environment.SetEnvironmentVariable("CONTENT_SERVER", null); }
        }

        [Fact]
        public void TheStartUpgradesTheConfigAndFetchesMissingPackagesOnceWithTheirCacheRecord()
        {
            string content = Folder();
            File.WriteAllText(Path.Combine(content, "demo", "config.xml"), NewConfig);
            File.WriteAllBytes(Path.Combine(content, "demo", "demo_lion"), new byte[] { 1, 2, 3 });
            using (var server = new ContentServer.Server(content))
            {
                string data = WithServer(server, () =>
                {
                    using (Run r = ElnoTorTests.AppFolder())
                    {
                        r.Do(ElnoTorTests.Start, "wait 0.5");
                        // Waits until app/mark.txt holds -1, rereading the file on each poll,
                        // before giving the player more time.
                        Assert.True(WaitFor(() => File.Exists(Path.Combine(r.Data, "app/mark.txt")) && File.ReadAllText(Path.Combine(r.Data, "app/mark.txt")) == "-1"));
                        r.Do("wait 5");
                        // The data folder is read after the Run is disposed, so the assertions
                        // below rely on its files outliving the Run.
                        return r.Data;
                    }
                });
                Assert.Equal(NewConfig, File.ReadAllText(Path.Combine(data, "app/config.xml")));
                Assert.Equal(new byte[] { 1, 2, 3 }, File.ReadAllBytes(Path.Combine(data, "app/caches/demo_lion")));
                string record = File.ReadAllText(Path.Combine(data, "app/caches/demo_lion.cache"));
                Assert.Contains("\"etag\":\"5289DF737DF57326FCDD22597AFB1FAC\",\"pragma\":\"cache\"", record);
                // Four requests in this order: the config info, the config file, the model info,
                // then the single package.
                Assert.Equal(new[] { "resourceUnity_findConfigInfo.do", "files/demo/config.xml", "resourceUnity_findModelInfo.do", "files/demo/demo_lion" }, server.Requests);

                // The next start: config and package are up to date, nothing is fetched.
                WithServer(server, () =>
                {
                    // The new Run gets a copy of the first run's app folder with relative paths
                    // kept, so it starts with the upgraded config, the cached package and its
                    // record.
                    using (Run again = new Run())
                    {
                        foreach (string f in Directory.GetFiles(Path.Combine(data, "app"), "*", SearchOption.AllDirectories))
                        {
                            string to = Path.Combine(again.Data, Path.GetRelativePath(data, f));
                            Directory.CreateDirectory(Path.GetDirectoryName(to));
                            File.Copy(f, to);
                        }
                        again.Do(ElnoTorTests.Start, "wait 5");
                        Thread.Sleep(300);
                        Assert.Contains("main [on]", again.Do("dump"));
                    }
                    return 0;
                });
                // Only one more config-info request is made: with the config and package already
                // current, the second start fetches neither file.
                Assert.Equal(new[] { "resourceUnity_findConfigInfo.do", "files/demo/config.xml", "resourceUnity_findModelInfo.do", "files/demo/demo_lion", "resourceUnity_findConfigInfo.do" }, server.Requests);
            }
        }

        [Fact]
        public void TheSavedActionTraceIsPostedAndDroppedWhenTheServerTakesIt()
        {
            string content = Folder();
            // The server holds the app's config as it is, without <Resources>: the start goes on with it.
            File.WriteAllText(Path.Combine(content, "demo", "config.xml"), ElnoTorTests.Config);
            using (var server = new ContentServer.Server(content))
            {
                // One analytics worker per app process; each player run here is a new app.
                typeof(ElnoTor.Action.SArAnalysis).GetField("isRun", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, false);
                WithServer(server, () =>
                {
                    using (Run r = ElnoTorTests.AppFolder())
                    {
                        // The trace is written with its separators as escaped text, while the
                        // check on footprints.txt expects real U+0001 separators and an extra
                        // blank line at the end.
                        r.File("app/analysis.txt", "2026-01-01 10:00:00\\u0001Lion\\u0001show\\u0001ElnoTor.Action.SArLogicActionShow\\n");
                        r.Do(ElnoTorTests.Start, "wait 5");
                        string saved = Path.Combine(r.Data, "app/analysis.txt");
                        // The trace counts as taken once the file is gone or no longer mentions
                        // Lion.
                        Assert.True(WaitFor(() => !File.Exists(saved) || !File.ReadAllText(saved).Contains("Lion")));
                        Assert.Contains("main [on]", r.Do("dump"));
                    }
                    return 0;
                });
                Assert.Equal("2026-01-01 10:00:00\u0001Lion\u0001show\u0001ElnoTor.Action.SArLogicActionShow\n\n", File.ReadAllText(Path.Combine(content, "footprints.txt")));
                Assert.Contains("footprint_add.do", server.Requests);
            }
        }
    }
}
