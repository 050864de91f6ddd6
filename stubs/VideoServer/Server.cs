// Stand-in for the intro-video server that the L# script LSharpSengine asks: on 127.0.0.1 only, it answers
// findVideo.do with the video of a folder (the newest .mp4 there) and serves that file.
//   findVideo.do -> {"sts":0,"biz":[{"size":N,"url":"<this server>/files/<name>","uptime":"yyyy-MM-dd HH:mm:ss","videoID":ID}]}
//                   {"sts":1,"biz":[]} when the folder has no video, {"sts":500} when it cannot be read.
//   files/<name> -> the file's bytes (404 when there is no such file).
// The videoID is taken from the file's content, so it changes when the video does.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading;

namespace VideoServer
{
    public sealed class Server : IDisposable
    {
        readonly HttpListener listener = new HttpListener();
        readonly string folder;

        /// <summary>The base address to give the app as its video server setting (VIDEO_SERVER).</summary>
        public string Address { get; private set; }

        /// <summary>Starts serving the folder; port 0 takes a free one.</summary>
        public Server(string folder, int port = 0)
        {
            this.folder = Path.GetFullPath(folder);
            if (port == 0)
            {
                TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start(); port = ((IPEndPoint)probe.LocalEndpoint).Port; probe.Stop();
            }
            Address = "http://127.0.0.1:" + port + "/app";
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            new Thread(Loop) { IsBackground = true, Name = "VideoServer" }.Start();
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

        void Answer(HttpListenerContext c)
        {
            string path = c.Request.Url.AbsolutePath;
            byte[] body;
            if (path.EndsWith("/findVideo.do")) { body = Encoding.UTF8.GetBytes(FindVideo()); c.Response.ContentType = "application/json"; }
            else if (path.StartsWith("/app/files/"))
            {
                string name = Uri.UnescapeDataString(path.Substring("/app/files/".Length));
                string file = Path.Combine(folder, name);
                if (name != Path.GetFileName(name) || !File.Exists(file)) { c.Response.StatusCode = 404; return; }
                body = File.ReadAllBytes(file); c.Response.ContentType = "video/mp4";
            }
            else { c.Response.StatusCode = 404; return; }
            c.Response.ContentLength64 = body.Length;
            c.Response.OutputStream.Write(body, 0, body.Length);
        }

        string FindVideo()
        {
            FileInfo video;
            byte[] data;
            try
            {
                video = new DirectoryInfo(folder).GetFiles("*.mp4").OrderByDescending(f => f.LastWriteTimeUtc).FirstOrDefault();
                if (video == null) return "{\"sts\":1,\"biz\":[]}";
                data = File.ReadAllBytes(video.FullName);
            }
            catch (IOException) { return "{\"sts\":500}"; }
            catch (UnauthorizedAccessException) { return "{\"sts\":500}"; }
            int id = BitConverter.ToInt32(SHA256.HashData(data), 0) & int.MaxValue;
            var item = new
            {
                size = data.Length,
                url = Address + "/files/" + Uri.EscapeDataString(video.Name),
                uptime = video.LastWriteTime.ToString("yyyy-MM-dd HH:mm:ss"),
                videoID = id
            };
            return JsonSerializer.Serialize(new { sts = 0, biz = new[] { item } });
        }

        public void Dispose()
        {
            try { listener.Stop(); listener.Close(); } catch (ObjectDisposedException) { }
        }
    }

    public static class Program
    {
        public static int Main(string[] args)
        {
            string folder = null; int port = 0;
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--port" && i + 1 < args.Length) port = int.Parse(args[++i]);
                else if (!args[i].StartsWith("-")) folder = args[i];
                else folder = null;
            }
            if (folder == null || !Directory.Exists(folder)) { Console.Error.WriteLine("usage: VideoServer [--port N] VIDEO_FOLDER"); return 2; }
            using (Server s = new Server(folder, port))
            {
                Console.WriteLine("VIDEO_SERVER=" + s.Address);
                Console.WriteLine("serving " + Path.GetFullPath(folder) + "; stop with Ctrl+C");
                Thread.Sleep(Timeout.Infinite);
            }
            return 0;
        }
    }
}
