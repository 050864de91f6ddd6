/*
 * Unpacks Lua files bundled in the Resources TextAsset "lua.bin" into a Lua folder under the given
 * path. It returns at once if a Lua folder already exists under persistentDataPath. The blob
 * starts with an Int32 entry count, then each entry's name, relative path and compressed length.
 * The compressed blocks follow back to back in the same order. Every entry is decompressed into
 * memory before any file is written.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using CybeVan.Core.Tool;
using CybeVan.BinNew;
using CybeVan.Core;

namespace CybeVan.BinNew
{
    public class LuaBaseLoad
    {
        private class NodeMessage
        {
            public string name;
            public string path;
            public int length;
            public byte[] data;
        }
        public static void DecompressBase(string path)
        {
            if (Directory.Exists(Application.persistentDataPath + "/Lua"))
                return;

            TextAsset text = Resources.Load<TextAsset>("lua.bin");
            byte[] bufs = text.bytes;
            using (MemoryStream ms = new MemoryStream(bufs))
            {
                ms.Seek(0, SeekOrigin.Begin);
                BinaryReader br = new BinaryReader(ms);
                // BinaryReader reads the count and lengths as Int32 and the names as
                // length-prefixed strings.
                int nodeNumer = br.ReadInt32();
                List<NodeMessage> nodeList = new List<NodeMessage>();
                for (int i = 0; i < nodeNumer; i++)
                {
                    NodeMessage node = new NodeMessage();
                    node.name = br.ReadString();
                    node.path = br.ReadString();
                    // "<>" marks a file that sits directly in the Lua root.
                    if (node.path == "<>")
                        node.path = null;
                    node.length = br.ReadInt32();
                    nodeList.Add(node);
                }
                foreach(NodeMessage node in nodeList)
                {
                    using (MemoryStream outms = new MemoryStream())
                    {
                        // The length-bounded overload consumes exactly node.length bytes, so the
                        // next block starts where this one ended; the table order must match the
                        // block order.
                        Assets.CybeVan.BinManager.ZipInterface.DecompressStream(ms, node.length, outms);
                        // ToArray copies only the written bytes, so each written file matches
                        // its data.
                        node.data = outms.ToArray();
                    }
                }

                string filepath = path + "/Lua";
                if (!Directory.Exists(filepath))
                    Directory.CreateDirectory(filepath);
                foreach (var item in nodeList)
                {
                    // Example: path "a/b" and name "x.lua" give path/Lua/a/b/x.lua; a null path
                    // gives path/Lua/x.lua.
                    string newpath = filepath + (item.path == null ? string.Empty : ("/" + item.path));
                    if (!Directory.Exists(newpath))
                        Directory.CreateDirectory(newpath);
                    File.WriteAllBytes(newpath + "/" + item.name, item.data);
                }
            }
            Resources.UnloadAsset(text);
        }
    }
}
