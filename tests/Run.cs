using System;
using System.IO;
using UnityPlayer;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>A player on fresh folders: files are written under Data/Streaming, commands run as the player runs them.</summary>
    /// <summary>The folders stay: worker threads of the code (configs.xml parsing, .bin reading) may still read them.</summary>
    public sealed class Run : IDisposable
    {
        public readonly string Root = Path.Combine(Path.GetTempPath(), "upt-" + Guid.NewGuid().ToString("N"));
        public string Data { get { return Path.Combine(Root, "data"); } }
        public string Streaming { get { return Path.Combine(Root, "streaming"); } }
        readonly StringWriter output = new StringWriter();
        /// <summary>What the player writes to: the code's worker threads log while the frames run, so writes and reads
        /// of the output go one at a time, as with the player's Console.Out.</summary>
        readonly TextWriter log;
        Player player;

        public Run() { log = TextWriter.Synchronized(output); Directory.CreateDirectory(Data); Directory.CreateDirectory(Streaming); FreshProcess(); }

        /// <summary>A new app process starts with these statics empty; here one test process runs many players, and a
        /// player cut off mid-load would leave them held (the next package load then waits on them for ever).</summary>
        static void FreshProcess()
        {
            ElnoTor.Core.SArLog.Enable = true;
            foreach (var (type, field) in new[] { (typeof(ElnoTor.Package.SArPackageBinary), "workCoroutine"), (typeof(ElnoTor.Package.SArPackageObject), "workCoroutine"), (typeof(ElnoTor.Package.SArPackageObject), "loadBundles") })
            {
                object set = type.GetField(field, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null);
                set.GetType().GetMethod("Clear").Invoke(set, null);
            }
        }

        public Run File(string relativeToData, string text)
        {
            string p = Path.Combine(Data, relativeToData);
            Directory.CreateDirectory(Path.GetDirectoryName(p));
            System.IO.File.WriteAllText(p, text.Replace('`', '"'));
            return this;
        }

        public Player Player { get { return player ?? (player = new Player(Data, Streaming, log)); } }

        /// <summary>Runs the command lines and returns all the output so far.</summary>
        public string Do(params string[] lines)
        {
            foreach (string l in lines) Player.Execute(l);
            return Output;
        }

        public string Output { get { lock (log) return output.ToString(); } }

        public void Dispose() { Player.Execute("quit"); }
    }
}
