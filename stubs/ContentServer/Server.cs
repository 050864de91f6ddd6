// Stand-in for the content server that the ElnoTor framework asks (SArUpgrade, Package.SArCache, SArAnalysis):
// on 127.0.0.1 only, it answers from a folder. Requests are the framework's form posts "pdata={...,"biz":[{...}]}".
//   resourceUnity_findConfigInfo.do  biz {spaceName, developer}  -> the app's config: FOLDER/<spaceName>/config.xml
//   resourceUnity_findModelInfo.do   biz {spaceName, developer, platform, uri} -> the package FOLDER/<spaceName>/<uri>
//       both answer {"sts":0,"biz":[{"etag":"<MD5, upper hex>","path":"<this server>/files/<spaceName>/<name>",
//                    "pragma":"cache","time":"-1","expires":"-1"}]}, or {"sts":2,"biz":[]} when there is no such file.
//   footprint_add.do                 biz {content, deviceInfo}   -> content appended as one line to FOLDER/footprints.txt; {"sts":0}
//   files/<spaceName>/<name>         -> the file's bytes (404 when there is none).
// Bounded: bodies above 1 MiB are refused, names may not leave the folder. Requests holds the paths answered.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

namespace ContentServer
{
    public sealed class Server : Loopback.LoopbackServer
    {
        const int MaxBody = 1 << 20;
        readonly List<string> requests = new List<string>();

        /// <summary>The base address to give the app as its server setting (SArFramework serverAddr, fileServerAddr).</summary>
        public override string Address { get { return Root; } }

        /// <summary>The paths answered so far, in order (e.g. "resourceUnity_findModelInfo.do", "files/demo/demo_lion").</summary>
        public string[] Requests { get { lock (requests) return requests.ToArray(); } }

        /// <summary>Starts serving the folder; port 0 takes a free one.</summary>
        public Server(string folder, int port = 0) : base(folder, port) { }

        protected override void Answer(HttpListenerContext c)
        {
            string path = c.Request.Url.AbsolutePath.TrimStart('/');
            lock (requests) requests.Add(path);
            byte[] body;
            if (path.StartsWith("files/"))
            {
                string file = Local(Uri.UnescapeDataString(path.Substring("files/".Length)));
                if (file == null || !File.Exists(file)) { c.Response.StatusCode = 404; return; }
                body = File.ReadAllBytes(file); c.Response.ContentType = "application/octet-stream";
            }
            else if (path.EndsWith(".do"))
            {
                if (c.Request.ContentLength64 > MaxBody) { c.Response.StatusCode = 413; return; }
                string form;
                using (StreamReader r = new StreamReader(c.Request.InputStream, Encoding.UTF8)) form = r.ReadToEnd();
                JsonElement biz = Biz(form);
                string reply;
                if (path.EndsWith("resourceUnity_findConfigInfo.do")) reply = Info(Str(biz, "spaceName"), "config.xml");
                else if (path.EndsWith("resourceUnity_findModelInfo.do")) reply = Info(Str(biz, "spaceName"), Str(biz, "uri"));
                else if (path.EndsWith("footprint_add.do"))
                {
                    File.AppendAllText(Path.Combine(folder, "footprints.txt"), Str(biz, "content") + "\n");
                    reply = "{\"sts\":0}";
                }
                else { c.Response.StatusCode = 404; return; }
                body = Encoding.UTF8.GetBytes(reply); c.Response.ContentType = "application/json";
            }
            else { c.Response.StatusCode = 404; return; }
            c.Response.ContentLength64 = body.Length;
            c.Response.OutputStream.Write(body, 0, body.Length);
        }

        /// <summary>The first biz item of the form's pdata (the framework sends it unencoded).</summary>
        static JsonElement Biz(string form)
        {
            string json = form.StartsWith("pdata=") ? form.Substring(6) : form;
            try
            {
                JsonElement root = JsonDocument.Parse(json).RootElement, biz;
                if (root.TryGetProperty("biz", out biz) && biz.ValueKind == JsonValueKind.Array && biz.GetArrayLength() > 0) return biz[0];
            }
            catch (JsonException) { }
            return default(JsonElement);
        }

        static string Str(JsonElement o, string name)
        {
            JsonElement v;
            return o.ValueKind == JsonValueKind.Object && o.TryGetProperty(name, out v) && v.ValueKind == JsonValueKind.String ? v.GetString() : "";
        }

        /// <summary>The file of a relative name "space/name", or null when the name would leave the folder.</summary>
        string Local(string relative)
        {
            string[] parts = relative.Split('/');
            if (parts.Length != 2) return null;
            foreach (string p in parts) if (p.Length == 0 || p != Path.GetFileName(p) || p == "..") return null;
            return Path.Combine(folder, parts[0], parts[1]);
        }

        string Info(string space, string name)
        {
            string file = Local(space + "/" + name);
            if (file == null || !File.Exists(file)) return "{\"sts\":2,\"biz\":[]}";
            string etag = Convert.ToHexString(MD5.HashData(File.ReadAllBytes(file)));
            var item = new { etag = etag, path = Address + "files/" + Uri.EscapeDataString(space) + "/" + Uri.EscapeDataString(name), pragma = "cache", time = "-1", expires = "-1" };
            return JsonSerializer.Serialize(new { sts = 0, biz = new[] { item } });
        }
    }

    public static class Program
    {
        public static int Main(string[] args)
        {
            return Loopback.LoopbackServer.Run(args, "ContentServer [--port N] CONTENT_FOLDER", "CONTENT_SERVER", (f, p) => new Server(f, p));
        }
    }
}
