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
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

namespace VideoServer
{
    public sealed class Server : Loopback.LoopbackServer
    {
        /// <summary>The base address to give the app as its video server setting (VIDEO_SERVER).</summary>
        public override string Address { get { return Root + "app"; } }

        /// <summary>Starts serving the folder; port 0 takes a free one.</summary>
        public Server(string folder, int port = 0) : base(folder, port) { }

        protected override void Answer(HttpListenerContext c)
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
    }

    public static class Program
    {
        public static int Main(string[] args)
        {
            return Loopback.LoopbackServer.Run(args, "VideoServer [--port N] VIDEO_FOLDER", "VIDEO_SERVER", (f, p) => new Server(f, p));
        }
    }
}
