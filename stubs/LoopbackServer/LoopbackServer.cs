// The shared part of the stand-in servers (stubs/VideoServer, stubs/ContentServer): an HTTP listener on 127.0.0.1
// only, answering one request at a time on a background thread, and the command line that starts one on a folder.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace Loopback
{
    public abstract class LoopbackServer : IDisposable
    {
        readonly HttpListener listener = new HttpListener();
        protected readonly string folder;

        /// <summary>http://127.0.0.1:PORT/</summary>
        protected readonly string Root;

        /// <summary>The base address to give the app as its server setting.</summary>
        public abstract string Address { get; }

        /// <summary>Starts serving the folder; port 0 takes a free one.</summary>
        protected LoopbackServer(string folder, int port)
        {
            this.folder = Path.GetFullPath(folder);
            if (port == 0)
            {
                TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start(); port = ((IPEndPoint)probe.LocalEndpoint).Port; probe.Stop();
            }
            Root = "http://127.0.0.1:" + port + "/";
            listener.Prefixes.Add(Root);
            listener.Start();
            new Thread(Loop) { IsBackground = true, Name = GetType().Namespace }.Start();
        }

        void Loop()
        {
            while (listener.IsListening)
            {
                HttpListenerContext c;
                try { c = listener.GetContext(); } catch (Exception) { return; }
                try { Answer(c); } catch (Exception) { c.Response.StatusCode = 500; }
                try { c.Response.Close(); } catch (Exception) { }
            }
        }

        protected abstract void Answer(HttpListenerContext c);

        public void Dispose()
        {
            try { listener.Stop(); listener.Close(); } catch (ObjectDisposedException) { }
        }

        /// <summary>The command line: [--port N] FOLDER; prints VARIABLE=address and serves until stopped.</summary>
        public static int Run(string[] args, string usage, string variable, Func<string, int, LoopbackServer> make)
        {
            string folder = null; int port = 0;
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--port" && i + 1 < args.Length) port = int.Parse(args[++i]);
                else if (!args[i].StartsWith("-")) folder = args[i];
                else folder = null;
            }
            if (folder == null || !Directory.Exists(folder)) { Console.Error.WriteLine("usage: " + usage); return 2; }
            using (LoopbackServer s = make(folder, port))
            {
                Console.WriteLine(variable + "=" + s.Address);
                Console.WriteLine("serving " + Path.GetFullPath(folder) + "; stop with Ctrl+C");
                Thread.Sleep(Timeout.Infinite);
            }
            return 0;
        }
    }
}
