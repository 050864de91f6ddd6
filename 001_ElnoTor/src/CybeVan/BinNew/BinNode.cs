/*
 * Describes one packaged asset bundle, either a scene or a set of model prefabs, and converts it
 * to and from a binary file. WriteToStream lays down a 64-byte area of random ints, versions, id,
 * type, optional image-target dataset blocks, a compressed block holding the scene name or prefab
 * transforms, and then the compressed bundle. Lengths it only learns after compressing are written
 * back into placeholders. Read and ReadToStream hand the stream to readToStream on a thread-pool
 * thread and poll RunResult each frame until it leaves Runing, then build the AssetBundle on the
 * main thread from BundleData. ParseHeadMessage and ParseRefBins read only header fields, and
 * ClearRes unloads the bundle once RefId is back to zero.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using System.Threading;
using System.Linq;
using CybeVan.Core.Tool;
using Assets.CybeVan.BinManager;

namespace CybeVan.BinNew
{
    public class BinNode
    {

        /// <summary>
        /// Set by the constructors or read from the header; there is no public setter.
        /// </summary>
        private ulong id;
        private int mainversion;
        private int version;
        private BinNodeType type;

        //scene path
        private string sceneName;

        //model resource

        private List<PrefabNode> prefabs;//model记录的prefab位置信息
        /// <summary>
        /// Only meaningful for model nodes; it is stored inside the compressed info block, not the
        /// plain header.
        /// </summary>
        private bool isInImageTarget;
        /// <summary>
        /// Ids of other packages this one references; stays null when a constructor got none, and
        /// the writer then stores a count of 0.
        /// </summary>
        private List<ulong> refIds;
        /// <summary>
        /// Stored as a single byte right after the id in the header, so values must fit in a byte.
        /// </summary>
        public enum BinNodeType : byte
        {
            Scene = 0,
            Model = 1,
        }
        /// <summary>
        /// True while a read or header parse on this node is under way; each reading method sets it
        /// first and clears it on exit.
        /// </summary>
        public bool IsReading { get; set; }
        //引用计数
        public int RefId { get; set; }
        public ulong Id
        {
            get { return id; }
        }
        public int Mainversion
        {
            get
            {
                return mainversion;
            }
            set
            {
                mainversion = value;
            }
        }
        public int Version
        {
            get
            {
                return version;
            }
            set
            {
                version = value;
            }
        }
        public bool IsInImageTarget
        {
            get { return isInImageTarget; }
        }
        public BinNodeType BinType
        {
            get
            {
                return type;
            }
        }
        public string SceneName
        {
            get
            {
                return sceneName;
            }
        }
        /// <summary>
        /// Progress of the threaded read: the worker sets Fail or Proc, and the read coroutines
        /// poll while it is Runing. A new node holds Success, the enum's zero value.
        /// </summary>
        public Result RunResult { get; set; }
        /// <summary>
        /// Defaults to true in the parameterless constructor; the manager uses it to decide whether
        /// to ask the remote side for an update.
        /// </summary>
        public bool IsNeedTrackUpdate { get; set; }
        /// <summary>
        /// File used by Read and ParseRefBins; ParseHeadMessage takes its own path argument
        /// instead.
        /// </summary>
        public string Path { get; set; }


        /// <summary>
        /// When true on a scene node, the Datas blocks are written and read right after the type
        /// byte and this flag.
        /// </summary>
        public bool IsUseDataSet = false;

        public List<DataSetXmls> Datas = new List<DataSetXmls>();

        /// <summary>
        /// One image-target dataset: an xml file and its matching .dat file, each kept as name,
        /// length and raw bytes.
        /// </summary>
        public class DataSetXmls
        {
            public string xmlFileName;

            public int xmlFileLength;

            public byte[] xmlFile;

            public string dataSetName;

            public byte[] dataSetFile;

            public int dataSetFileLength;

            public DataSetXmls()
            {

            }

            /// <summary>
            /// Reads fields in the order write emits them; each length is checked against the bytes
            /// left before ReadBytes, so a corrupt length throws EndOfStreamException instead of
            /// giving a short array.
            /// </summary>
            public void load(BinaryReader br)
            {
                xmlFileName = br.ReadString();
                xmlFileLength = br.ReadInt32();
                xmlFile = br.ReadBytes(checkLength(br, xmlFileLength));
                dataSetName = br.ReadString();
                dataSetFileLength = br.ReadInt32();
                dataSetFile = br.ReadBytes(checkLength(br, dataSetFileLength));
            }

            /// <summary>
            /// Needs a seekable stream, since it uses Length and Position. Example: with 100 bytes
            /// left, a length of 120 or -1 throws, while 100 is returned.
            /// </summary>
            private static int checkLength(BinaryReader br, int length)
            {
                long remaining = br.BaseStream.Length - br.BaseStream.Position;
                if (length < 0 || length > remaining)
                {
                    throw new EndOfStreamException();
                }
                return length;
            }

            /// <summary>
            /// The stored lengths must match the arrays, because load reads exactly that many bytes
            /// back; the dataset constructor sets both from the arrays.
            /// </summary>
            public void write(BinaryWriter bw)
            {
                bw.Write(xmlFileName);
                bw.Write(xmlFileLength);
                bw.Write(xmlFile);
                bw.Write(dataSetName);
                bw.Write(dataSetFileLength);
                bw.Write(dataSetFile);
            }

            public void LoadToScenes()
            {
            }
        }

        /// <summary>
        /// Saved state of one prefab, matched back to a GameObject by name in ShowPrefabConfig.
        /// </summary>
        public class PrefabNode
        {
            string name;
            Vector3 position;//记录prefab的位置信息
            Vector3 scale;
            Quaternion rotation;
            bool isActive;

            public PrefabNode()
            {

            }
            /// <summary>
            /// Position comes from transform.position, scale and rotation from the local values,
            /// and the flag from the object's own activeSelf.
            /// </summary>
            public PrefabNode(GameObject obj)
            {
                name = obj.name;
                position = obj.transform.position;
                scale = obj.transform.localScale;
                rotation = obj.transform.localRotation;
                isActive = obj.activeSelf;
            }

            public string Name { get { return name; } }
            public Vector3 Position { get { return position; } }

            public Vector3 Scale { get { return scale; } }

            public Quaternion Rotation { get { return rotation; } }

            public bool IsActive { get { return isActive; } }

            /// <summary>
            /// Field order must match Write: name, three position floats, three scale floats,
            /// rotation as x, y, z, w, then the active flag, which is 41 bytes plus the name.
            /// </summary>
            public void Read(BinaryReader br)
            {
                name = br.ReadString();
                position.x = br.ReadSingle();
                position.y = br.ReadSingle();
                position.z = br.ReadSingle();

                scale.x = br.ReadSingle();
                scale.y = br.ReadSingle();
                scale.z = br.ReadSingle();

                rotation.x = br.ReadSingle();
                rotation.y = br.ReadSingle();
                rotation.z = br.ReadSingle();
                rotation.w = br.ReadSingle();

                isActive = br.ReadBoolean();

            }

            public void Write(BinaryWriter bw)
            {
                bw.Write(name);
                bw.Write(position.x);
                bw.Write(position.y);
                bw.Write(position.z);

                bw.Write(scale.x);
                bw.Write(scale.y);
                bw.Write(scale.z);

                bw.Write(rotation.x);
                bw.Write(rotation.y);
                bw.Write(rotation.z);
                bw.Write(rotation.w);

                bw.Write(isActive);
            }
        }

        /// <summary>
        /// Runing means the worker thread is still reading; Proc is what the worker and the read
        /// coroutines leave when done; the manager sets Success after a full load and Fail on
        /// errors.
        /// </summary>
        public enum Result
        {
            Success = 0,
            Fail = 1,
            Runing = 2,
            Proc = 3,
        }
        /// <summary>
        /// Used when a node is filled later from a file, through Path and ParseHeadMessage or Read.
        /// </summary>
        public BinNode()
        {


            IsNeedTrackUpdate = true;
        }
        //model
        public BinNode(bool isInImageTarget, ulong id, int mainv, int v, List<ulong> refId,
            params GameObject[] objs)
        {
            // Model node: each passed GameObject becomes one PrefabNode holding its current
            // transform and active state.
            this.isInImageTarget = isInImageTarget;
            this.id = id;
            this.mainversion = mainv;
            version = v;
            type = BinNodeType.Model;

            // A new list is filled, so later changes to the caller's list don't reach this node; a
            // null or empty list leaves refIds null.
            if (refId != null && refId.Count > 0)
            {
                refIds = new List<ulong>(refId.Count);
                refIds.AddRange(refId);
            }
            this.prefabs = new List<PrefabNode>();
            foreach (var item in objs)
            {
                this.prefabs.Add(new PrefabNode(item));
            }
        }
        //scene
        public BinNode(string name, ulong id, int mainv, int v, List<ulong> refId)
        {
            // Scene node: only the scene name is kept and prefabs stays null, so ShowPrefabConfig
            // must not be called on it.
            sceneName = name;
            type = BinNodeType.Scene;
            this.id = id;
            this.mainversion = mainv;
            this.version = v;
            if (refId != null && refId.Count > 0)
            {
                refIds = new List<ulong>(refId.Count);
                refIds.AddRange(refId);
            }
        }
        //scene//dataset
        public BinNode(string name, ulong id, int mainv, int v, List<ulong> refId, List<string> dataPath)
        {
            sceneName = name;
            type = BinNodeType.Scene;
            this.id = id;
            this.mainversion = mainv;
            this.version = v;

            if (refId != null && refId.Count > 0)
            {
                refIds = new List<ulong>(refId.Count);
                refIds.AddRange(refId);
            }


            // Each dataPath entry is an xml file path whose dataset is the .dat file with the same
            // base name in the same folder. Example: "data/target.xml" gives xmlFileName
            // "target.xml", dataSetName "target.dat" and reads "data/target.dat"; a missing file
            // makes ReadAllBytes throw.
            IsUseDataSet = true;

            foreach (var item in dataPath)
            {
                DataSetXmls v1 = new DataSetXmls();

                v1.xmlFileName = System.IO.Path.GetFileName(item);

                v1.dataSetName = System.IO.Path.GetFileNameWithoutExtension(item) + ".dat";

                v1.xmlFile = File.ReadAllBytes(item);

                v1.dataSetFile = File.ReadAllBytes(System.IO.Path.GetDirectoryName(item) + "/" + System.IO.Path.GetFileNameWithoutExtension(item) + ".dat");

                v1.xmlFileLength = v1.xmlFile.Length;
                v1.dataSetFileLength = v1.dataSetFile.Length;

                Datas.Add(v1);
            }
        }

        /// <summary>
        /// Applies the saved transform and active flag to each GameObject whose name matches a
        /// saved prefab; the first saved entry with that name wins, unmatched objects are left
        /// alone, and a null list does nothing.
        /// </summary>
        public void ShowPrefabConfig(List<GameObject> prefab)
        {
            if (prefab != null)
            {
                foreach (var item in prefab)
                {
                    var pb = item;
                    var config = prefabs.FirstOrDefault(o => o.Name == pb.name);
                    if (config != null)
                    {
                        pb.transform.localPosition = config.Position;
                        pb.transform.localScale = config.Scale;
                        pb.transform.localRotation = config.Rotation;
                        pb.SetActive(config.IsActive);
                    }
                }
            }
        }

        /// <summary>
        /// Frees the bundle only when no caller holds the node; Unload(false) keeps assets already
        /// loaded from it alive.
        /// </summary>
        public void ClearRes()
        {
            if (RefId == 0)
            {

                if (Bundle != null)
                {
                    CybeVanLogger.Log("the refid is 0  delete bundler");
                    Bundle.Unload(false);
                }
                Bundle = null;
            }
        }

        //read bin file from path
        public IEnumerator Read()
        {
            // The file stays open for the whole read, because the coroutine does not leave the
            // using block until the worker has moved RunResult off Runing.
            IsReading = true;

            using (var fs = File.OpenRead(Path))
            {
                RunResult = BinNode.Result.Runing;

                // readToStream runs off the main thread and signals completion only through
                // RunResult.
                ThreadPool.QueueUserWorkItem(readToStream, fs);
                while (RunResult == Result.Runing)
                {
                    yield return 1;
                }
                if (RunResult != Result.Fail)
                {
                    AssetBundleCreateRequest bundload = null;
                    // The bundle bytes go through a temporary file because
                    // AssetBundle.CreateFromFile loads from a path; the file is deleted right
                    // after loading and BundleData is dropped.
                    string tmpPath = Application.persistentDataPath + "/" + "_V__tmp.assb";
                    File.WriteAllBytes(tmpPath, BundleData);
                    this.Bundle = AssetBundle.CreateFromFile(tmpPath);
                    File.Delete(tmpPath);
                    BundleData = null;
                }
                else
                {
                    Bundle = null;
                }
                // Proc, not Success, is left here; the manager sets Success once the whole package
                // call finishes.
                RunResult = Result.Proc;
            }
            IsReading = false;
        }

        /// <summary>
        /// Same flow as Read but on a stream the caller owns and keeps open, loading the bundle
        /// from memory; BundleData is kept afterwards.
        /// </summary>
        public IEnumerator ReadToStream(Stream stream)
        {
            IsReading = true;
            RunResult = BinNode.Result.Runing;

            ThreadPool.QueueUserWorkItem(readToStream, stream);
            while (RunResult == Result.Runing)
            {
                yield return 1;
            }
            if (RunResult != Result.Fail)
            {
                Debug.Log("load bundle data");
                Bundle = AssetBundle.CreateFromMemoryImmediate(BundleData);
            }
            RunResult = Result.Proc;
            IsReading = false;
        }

        /// <summary>
        /// Returns refIds if already known; otherwise reads a 16-bit count and that many ids from
        /// fixed offset 85 of the file at Path. A count of 0 or less leaves the result null.
        /// </summary>
        public IEnumerable<ulong> ParseRefBins()
        {
            IsReading = true;
            if (refIds == null)
            {
                using (var fs = File.OpenRead(Path))
                {
                    BinaryReader br = new BinaryReader(fs);
                    fs.Seek(85, 0);
                    short count = br.ReadInt16();
                    if (count > 0)
                    {
                        refIds = new List<ulong>(count);
                        for (int i = 0; i < count; i++)
                        {
                            refIds.Add(br.ReadUInt64());
                        }
                    }
                }
            }
            IsReading = false;

            return refIds;
        }

        /// <summary>
        /// Reads only the header: the versions at offset 64, then skips 4 bytes and reads the id,
        /// the type and the dataset flag. A null or empty path leaves the node unchanged.
        /// </summary>
        public void ParseHeadMessage(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return;
            }
            IsReading = true;
            using (var fs = File.OpenRead(path))
            {
                BinaryReader br = new BinaryReader(fs);
                fs.Seek(64, 0);
                mainversion = br.ReadInt16();
                version = br.ReadInt16();

                fs.Seek(4, SeekOrigin.Current);
                id = br.ReadUInt64();
                type = (BinNodeType)br.ReadByte();
                // The dataset flag and a scene's dataset block come before the sizes, as written.
                IsUseDataSet = br.ReadBoolean();
                if (type == BinNodeType.Scene && IsUseDataSet)
                {
                    int csdt = br.ReadInt32();
                    // Dataset blocks are loaded and thrown away only to move the reader past them.
                    for (int i = 0; i < csdt; i++) new DataSetXmls().load(br);
                }

                // The info block length is read only to reach the reference count after it.
                int count = br.ReadInt32();//文件大小

                short refCount = br.ReadInt16();
                CybeVanLogger.LogFormat("id is {2} mainv is {0} version is {1}", mainversion, version, id);
                if (refCount > 0)
                {
                    refIds = new List<ulong>(refCount);
                    for (int i = 0; i < refCount; i++)
                    {
                        refIds.Add(br.ReadUInt64());
                    }
                }
            }
            IsReading = false;
        }

        /// <summary>
        /// Worker body. If any check fails it sets Fail and returns; otherwise it fills the header
        /// fields, Datas, refIds, the prefabs or scene name and BundleData, then sets Proc. The
        /// waiting coroutine reads these fields only after RunResult changes.
        /// </summary>
        void readToStream(object state)
        {
            Stream stream = (Stream)state;

            BinaryReader br = new BinaryReader(stream);

            stream.Seek(0, 0);
            // The first int must equal the marker that WriteToStream writes last at offset 0.
            int tmagic = br.ReadInt32();

            if (tmagic != 102374)
            {
                RunResult = BinNode.Result.Fail;
                return;
            }
            // The next int is the total length; the file is rejected unless it equals the stream's
            // actual end, so a truncated or extended file fails here.
            int tstreamLength = br.ReadInt32();
            //验证长度
            stream.Seek(0, SeekOrigin.End);
            if (tstreamLength != stream.Position)
            {
                RunResult = BinNode.Result.Fail;
                return;
            }

            // Offset 64 skips the 16 leading ints; from here the layout mirrors WriteToStream.
            stream.Seek(64, 0);
            mainversion = br.ReadInt16();
            version = br.ReadInt16();

            stream.Seek(4, SeekOrigin.Current);
            id = br.ReadUInt64();
            type = (BinNodeType)br.ReadByte();

            IsUseDataSet = br.ReadBoolean();

            //set datas
            if (type == BinNodeType.Scene && IsUseDataSet)
            {
                Datas.Clear();
                int csdt = br.ReadInt32();
                // A count larger than the bytes left can't be valid, since each block takes
                // several bytes, so the read fails before looping.
                if (csdt < 0 || csdt > stream.Length - stream.Position)
                {
                    RunResult = BinNode.Result.Fail;
                    return;
                }
                try
                {
                    for (int i = 0; i < csdt; i++)
                    {
                        DataSetXmls v1 = new DataSetXmls();

                        v1.load(br);

                        Datas.Add(v1);
                    }
                }
                catch (EndOfStreamException)
                {
                    RunResult = BinNode.Result.Fail;
                    return;
                }
            }

            // Length of the compressed info block, checked below against the bytes left before
            // decompressing.
            int srcLength = br.ReadInt32();//文件大小

            short refCount = br.ReadInt16();

            if (refCount > 0)
            {
                refIds = new List<ulong>(refCount);
                for (int i = 0; i < refCount; i++)
                {
                    refIds.Add(br.ReadUInt64());
                }
            }
            else
            {
                // After a full read refIds is never null, so ParseRefBins will not reopen the file
                // for this node.
                refIds = new List<ulong>();
            }

            // Compressed bundle length; it is read only to advance the reader, and the bundle
            // decompression below is not given it.
            int prefabsize = br.ReadInt32();

            if (srcLength > stream.Length - stream.Position)
            {
                RunResult = BinNode.Result.Fail;
                return;
            }

            using (MemoryStream ms = new MemoryStream())
            {
                if (srcLength > 0)
                {
                    ZipInterface.DecompressStream(stream, srcLength, ms);
                    BinaryReader br1 = new BinaryReader(ms);
                    var v = new System.Text.StringBuilder();
                    // Hex dump of the decompressed info for logging; ToString("X") has no padding,
                    // so byte 0x0A logs as A.
                    byte[] bytes = ms.GetBuffer();
                    for (int i = 0; i < bytes.Length; i++)
                    {
                        v.Append(bytes[i].ToString("X"));
                    }
                    Debug.Log(v.ToString());
                    // Rewinds so br1 reads the decompressed info from its start.
                    ms.Seek(0, 0);


                    if (type == BinNodeType.Scene)
                    {
                        sceneName = br1.ReadString();
                    }
                    else
                    {
                        // Model info: prefab count, image-target flag, then each PrefabNode in
                        // Write order.
                        var preCount = br1.ReadInt16();
                        isInImageTarget = br1.ReadBoolean();
                        prefabs = new List<PrefabNode>(preCount);
                        for (int i = 0; i < preCount; i++)
                        {
                            PrefabNode pn = new PrefabNode();
                            pn.Read(br1);
                            prefabs.Add(pn);
                        }
                    }
                }

                // The same MemoryStream is reused for the bundle, emptied first so that only the
                // bundle's own bytes are kept.
                ms.SetLength(0);
                // The bundle data follows the info block directly in the stream.
                ZipInterface.DecompressStream(stream, ms);
                this.BundleData = ms.ToArray();
            }
            RunResult = Result.Proc;
        }



        /// <summary>
        /// Raw bundle bytes handed from the worker thread to Read or ReadToStream.
        /// </summary>
        public byte[] BundleData { get; set; }
        /// <summary>
        /// Loaded bundle; cleared by ClearRes or the manager's Clearn.
        /// </summary>
        public AssetBundle Bundle { get; set; }

        //写入trunk信息
        public void WriteToStream(Stream stream, string assetBundlePath)
        {

            // Writes from offset 0; the stream must be seekable and should end where this write
            // ends, because the reader compares the stored total length with the stream's length.
            stream.Seek(0, 0);

            BinaryWriter bw = new BinaryWriter(stream);
            //write magic 
            for (int i = 0; i < 16; i++)
            {
                // Sixteen random ints fill the first 64 bytes; the first two are overwritten at
                // the end with the marker and the total length.
                bw.Write(UnityEngine.Random.Range(0, int.MaxValue - 1));
            }
            bw.Write((short)mainversion);
            bw.Write((short)version);
            // Four random bytes that both readers skip over.
            bw.Write(UnityEngine.Random.Range(0, int.MaxValue - 1));
            bw.Write(id);
            bw.Write((byte)type);
            //ios need to write bool
            bw.Write(IsUseDataSet);

            //write  imageTarget dataset
            if (type == BinNodeType.Scene && IsUseDataSet)
            {
                bw.Write(Datas.Count);

                foreach (var item in Datas)
                {
                    item.write(bw);
                }
            }

            // Position of a placeholder for the compressed info length, filled in once that length
            // is known.
            long source_pos = stream.Position;

            bw.Write(0);//源代码大小


            if (refIds != null)
            {
                bw.Write((short)refIds.Count);
            }
            else
            {
                bw.Write((short)0);
            }
            if (refIds != null && refIds.Count > 0)
            {
                for (int i = 0; i < refIds.Count; i++)
                {
                    bw.Write(refIds[i]);
                }
            }
            // Placeholder for the compressed bundle length, written back at the very end.
            long interactive_pos = stream.Position;
            bw.Write(0);//互动代码大小
            //数据整理

            using (MemoryStream ms = new MemoryStream())
            {
                BinaryWriter bw1 = new BinaryWriter(ms);
                if (type == BinNodeType.Scene)
                {
                    bw1.Write(sceneName);
                }
                else
                {
                    bw1.Write((short)prefabs.Count);
                    bw1.Write(isInImageTarget);
                    for (int i = 0; i < prefabs.Count; i++)
                    {
                        prefabs[i].Write(bw1);
                    }
                }

                // Rewinds the buffer so CompressStream reads the info from its start.
                ms.Seek(0, SeekOrigin.Begin);
                long compress_s = stream.Position;

                ZipInterface.CompressStream(ms, stream);

                long compress_e = stream.Position;


                // Writes the info length into its placeholder, then returns to the end so the
                // bundle follows. Example: compressed info spanning positions 120 to 160 stores
                // 40.
                stream.Seek(source_pos, SeekOrigin.Begin);
                int source_prefab_length = (int)(compress_e - compress_s);
                bw.Write(source_prefab_length);
                stream.Seek(compress_e, SeekOrigin.Begin);
            }

            long bundle_pos = stream.Position;

            using (var fs = File.OpenRead(assetBundlePath))
            {
                ZipInterface.CompressStream(fs, stream);
            }

            // Positions are cast to int, so the stored lengths only hold for files within int
            // range.
            int bundle_end = (int)stream.Position;
            int bundle_source_length = (int)(bundle_end - bundle_pos);
            //write total length
            stream.Seek(0, 0);
            // The marker and total length are written last, so they are only present once
            // everything else is in place.
            bw.Write(102374);
            bw.Write(bundle_end);

            stream.Seek(interactive_pos, 0);
            bw.Write(bundle_source_length);
        }
    }
}
