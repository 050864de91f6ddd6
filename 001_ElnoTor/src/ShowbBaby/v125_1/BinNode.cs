/*
 * Packs scene or prefab settings plus one asset bundle file into a single binary stream, and
 * unpacks it again on a pool thread. Write lays out 64 random ints, then the id, version, a short
 * type tag, that type's config and the compressed bundle. It then rewinds to overwrite the first
 * four ints with the flag, total length, raw bundle length and compressed length. Read starts
 * readFileToThread through readFileGuarded and polls RunState from a coroutine until the worker
 * leaves CompressIng. The nested config classes must read fields in exactly the order they write
 * them, since the format carries no field tags.
 */
using Assets.CybeVan.BinManager;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using UnityEngine;

namespace ShowbBaby.v125_1
{
    /// <summary>
    /// Holds one bin's id, version, type and config; only the config matching binType is set,
    /// either by a Create overload or by a read.
    /// </summary>
    public class BinNode
    {
        public enum NodeState
        {
            Success,
            /// <summary>
            /// 压缩失败
            /// </summary>
            CompressFail,

            /// <summary>
            /// 正在压缩文件中
            /// </summary>
            CompressIng,

            /// <summary>
            /// 等待被读取并且加载到内存中
            /// </summary>
            LoadAssetBundle,

            /// <summary>
            /// 加载bundle 失败
            /// </summary>
            LoadAsstBundleFail,
        }
        /// <summary>
        /// Set from the worker thread during a read; CompressIng means the read is still running,
        /// and Success or CompressFail ends it.
        /// </summary>
        public NodeState RunState { get; private set; }
        /// <summary>
        /// Null after a successful read; otherwise holds the message of the check or exception that
        /// set CompressFail.
        /// </summary>
        public string ErrorMessage { get; private set; }
        public enum NodeConfigType
        {
            /// <summary>
            /// Stored as a short after id and version and cast back on read, so the member order
            /// fixes the stored values (PrefabBin 0, SceneBin 1, OtherDataBin 2).
            /// </summary>
            PrefabBin, SceneBin, OtherDataBin
        }
        /// <summary>
        /// 文件的标志位
        /// </summary>
        public const int fileFlag = 0XFBCE;
        /// <summary>
        /// Eight bytes stored at offset 256, right after the 64-int header block.
        /// </summary>
        ulong id;
        float version;
        int fileLength;
        int configLength;
        int dataLength;
        NodeConfigType binType;
        /// <summary>
        /// 一个node文件可以存放多个prefab data
        /// </summary>
        List<PrefabNodeConfig> prefabNode;
        SceneNodeConfig sceneNode;
        OtherNodeConfig otherNode;
        /// <summary>
        /// 引用计数
        /// </summary>
        int refNumber;
        AssetBundle bundle;
        Coroutine readCoroutine;
        /// <summary>
        /// One prefab's local transform and active flag; Read and Write share the order name,
        /// position xyz, scale xyz, rotation xyzw, active.
        /// </summary>
        public class PrefabNodeConfig
        {
            string prefabName;
            Vector3 position;
            Vector3 scale;
            Quaternion rotation;
            bool isActive;
            public PrefabNodeConfig()
            {

            }
            public void Read(BinaryReader br)
            {
                prefabName = br.ReadString();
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
                bw.Write(prefabName);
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
            /// <summary>
            /// Does nothing unless the object's name equals the stored name exactly, so an object
            /// with another name keeps its current state.
            /// </summary>
            public void ResetState(GameObject prefab)
            {
                if (prefab.name == prefabName)
                {
                    prefab.transform.localPosition = position;
                    prefab.transform.localScale = scale;
                    prefab.transform.localRotation = rotation;
                    prefab.SetActive(isActive);
                }
            }
            /// <summary>
            /// Captures local values, so they are relative to the object's parent.
            /// </summary>
            public static PrefabNodeConfig Create(GameObject prefab)
            {
                PrefabNodeConfig _p = new PrefabNodeConfig();
                _p.prefabName = prefab.name;
                _p.isActive = prefab.activeSelf;
                _p.position = prefab.transform.localPosition;
                _p.scale = prefab.transform.localScale;
                _p.rotation = prefab.transform.localRotation;
                return _p;
            }
        }
        /// <summary>
        /// Scene name and, when isHaveImageDataset is true, the base names of image dataset files
        /// whose xml and dat contents are stored inline after each name.
        /// </summary>
        public class SceneNodeConfig
        {
            string sceneName;
            bool isHaveImageDataset;
            List<string> dataSetNames;
            public SceneNodeConfig()
            {

            }
            /// <summary>
            /// Reads each dataset entry as name, xml length, dat length, xml bytes, dat bytes,
            /// matching Write. The contents go to disk under the persistent package folder,
            /// replacing any existing files of the same name.
            /// </summary>
            public void Read(BinaryReader br)
            {
                sceneName = br.ReadString();
                isHaveImageDataset = br.ReadBoolean();

                if (isHaveImageDataset)
                {
                    dataSetNames = new List<string>();
                    int dataFileCount = br.ReadInt32();
                    for (int num = 0; num < dataFileCount; num++)
                    {
                        string fileName = br.ReadString();

                        string packageFolder = Application.persistentDataPath + "/" + StaticValue.packagePath;
                        string xmlTargetFilePath = packageFolder + "/" + fileName + ".xml";
                        string dataTargetFilePath = packageFolder + "/" + fileName + ".dat";
                        // Rejects names that resolve outside the package folder: "../x" with
                        // folder /p/pkg gives /p/x.xml, which lacks the /p/pkg/ prefix. The
                        // exception ends the read through readFileGuarded.
                        if (!IsInsideFolder(packageFolder, xmlTargetFilePath) || !IsInsideFolder(packageFolder, dataTargetFilePath))
                        {
                            throw new Exception("image dataset name is not a valid file name");
                        }
                        // These lengths tell WriteToFile how many stream bytes belong to each
                        // file, which leaves the stream at the next entry.
                        int xmlFileLength = br.ReadInt32();
                        int dataFileLength = br.ReadInt32();
                        if (File.Exists(xmlTargetFilePath))
                        {
                            File.Delete(xmlTargetFilePath);
                        }
                        ZipInterface.WriteToFile(br.BaseStream, xmlTargetFilePath, xmlFileLength);
                        if (File.Exists(dataTargetFilePath))
                        {
                            File.Delete(dataTargetFilePath);
                        }
                        ZipInterface.WriteToFile(br.BaseStream, dataTargetFilePath, dataFileLength);
                        dataSetNames.Add(fileName);
                    }
                }
            }
            /// <summary>
            /// Appending a separator to the root keeps a sibling such as /p/pkg2/a.xml from
            /// matching folder /p/pkg; the comparison is ordinal, so letter case must match.
            /// </summary>
            private static bool IsInsideFolder(string folder, string filePath)
            {
                string root = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
                return Path.GetFullPath(filePath).StartsWith(root, StringComparison.Ordinal);
            }
            /// <summary>
            /// dataSetPath is the folder holding each name's .xml and .dat; a missing file throws
            /// after the name and placeholder lengths are already in the stream.
            /// </summary>
            public void Write(BinaryWriter bw, string dataSetPath)
            {
                bw.Write(sceneName);
                bw.Write(isHaveImageDataset);
                if (isHaveImageDataset)
                {
                    bw.Write(dataSetNames.Count);
                    for (int num = 0; num < dataSetNames.Count; num++)
                    {
                        bw.Write(dataSetNames[num]);
                        string xmlFilePath = dataSetPath + "/" + dataSetNames[num] + ".xml";
                        string dataFilePath = dataSetPath + "/" + dataSetNames[num] + ".dat";
                        //xml 长度信息
                        long oldPosition = bw.BaseStream.Position;
                        // Two zero ints reserve the length slots; once both copies finish, the
                        // lengths returned by CopyToFile are patched in here and the stream
                        // returns to its end.
                        bw.Write(0);
                        //dat 长度信息
                        bw.Write(0);
                        int xmlFileLength = 0;
                        int dataFileLength = 0;
                        if (File.Exists(xmlFilePath))
                        {
                            xmlFileLength = ZipInterface.CopyToFile(bw.BaseStream, xmlFilePath);
                        }
                        else
                        {
                            throw new Exception("没有xml文件存在");
                        }
                        if (File.Exists(dataFilePath))
                        {
                            dataFileLength = ZipInterface.CopyToFile(bw.BaseStream, dataFilePath);
                        }
                        else
                        {
                            throw new Exception("没有识别卡数据库文件存在");
                        }
                        long newPosition = bw.BaseStream.Position;
                        bw.BaseStream.Seek(oldPosition, SeekOrigin.Begin);
                        bw.Write(xmlFileLength);
                        bw.Write(dataFileLength);
                        bw.BaseStream.Seek(newPosition, SeekOrigin.Begin);
                    }
                }
            }
            /// <summary>
            /// Keeps only the file name without directory or extension, e.g.
            /// "Assets/Data/cards.xml" becomes "cards"; with the flag false the list stays null and
            /// dataFile is ignored.
            /// </summary>
            public static SceneNodeConfig Create(string sceneName, bool isHaveImageDataSet, params string[] dataFile)
            {
                SceneNodeConfig _s = new SceneNodeConfig();
                _s.sceneName = sceneName;
                _s.isHaveImageDataset = isHaveImageDataSet;
                if (_s.isHaveImageDataset)
                {
                    _s.dataSetNames = new List<string>();
                    foreach (var v in dataFile)
                    {
                        _s.dataSetNames.Add(Path.GetFileNameWithoutExtension(v));
                    }
                }
                return _s;
            }
        }
        public class OtherNodeConfig
        {
            public OtherNodeConfig()
            {

            }
        }
        /// <summary>
        /// The stream must be seekable and hold one bin starting at offset 0; the coroutine yields
        /// each frame while the pool thread works and ends once RunState is Success or
        /// CompressFail.
        /// </summary>
        public IEnumerator Read(Stream stream)
        {
            RunState = NodeState.CompressIng;
            ThreadPool.QueueUserWorkItem(readFileGuarded, stream);
            while (RunState == NodeState.CompressIng)
            {
                yield return 1;
            }
        }
        /// <summary>
        /// Turns any exception from the worker, including a bad dataset name or OtherDataBin, into
        /// CompressFail so the polling coroutine can stop.
        /// </summary>
        private void readFileGuarded(object state)
        {
            try
            {
                readFileToThread(state);
            }
            catch (Exception e)
            {
                ErrorMessage = e.Message;
                RunState = NodeState.CompressFail;
            }
        }
        /// <summary>
        /// Decompressed asset bundle bytes, assigned only when a read succeeds.
        /// </summary>
        private byte[] asssetBundleData;
        /// <summary>
        /// 写入文件
        /// </summary>
        /// <param name="outPutStream">输出流</param>
        /// <param name="assetBundlePath">assetbundle路径</param>
        public void Write(Stream outPutStream, string assetBundlePath, string dataSetPath)
        {
            // Offsets come from outPutStream.Position, so the stream must start empty at 0; all
            // lengths are stored as 32-bit ints.
            int assetBundleLength, dataLength;
            int fileLength = 0;
            int configLength = 0;
            BinaryWriter bw = new BinaryWriter(outPutStream);
            //这里写入随机数，未来可以做兼容,为主文件添加标志
            for (int num = 0; num < 64; num++)
            {
                // The first four of these 64 ints (16 bytes) are overwritten with the header at
                // the end; the other 60 stay random, and the reader seeks straight to byte 256.
                bw.Write(UnityEngine.Random.Range(0, int.MaxValue));
            }
            //写入id,版本信息
            bw.Write(id);
            bw.Write(version);

            bw.Write((short)binType);
            switch (binType)
            {
                case NodeConfigType.SceneBin:
                    if (sceneNode == null)
                    {
                        throw new Exception("the sceneNode is null ... can't write to message");
                    }
                    sceneNode.Write(bw, dataSetPath);
                    break;
                case NodeConfigType.PrefabBin:
                    if (prefabNode == null)
                    {
                        throw new Exception("the prefab list is null,can't write to message");
                    }
                    else
                    {
                        bw.Write(prefabNode.Count);
                        for (int num = 0; num < prefabNode.Count; num++)
                        {
                            prefabNode[num].Write(bw);
                        }
                    }
                    break;
                case NodeConfigType.OtherDataBin:
                    // OtherDataBin throws here because no config format exists for it; a value
                    // outside the enum writes no config.
                    throw new Exception("can't support this type,wait last time is supportint");
                default:
                    break;
            }
            //写入prefab xml 信息完成
            configLength = (int)outPutStream.Position;
            // The config is already in the stream when this throws, so the caller must discard the
            // output on failure.
            if (string.IsNullOrEmpty(assetBundlePath))
            {
                throw new Exception("can't have assetbundle data,not continue...");
            }
            using (FileStream abFs = File.OpenRead(assetBundlePath))
            {
                //获取assetbundle文件的长度
                abFs.Seek(0, SeekOrigin.End);
                // Raw bundle size, compared with the decompressed size on read.
                assetBundleLength = (int)abFs.Position;
                abFs.Seek(0, SeekOrigin.Begin);
                ZipInterface.CompressStream(abFs, outPutStream);
            }
            // Compressed byte count: a config ending at 400 and an output ending at 10400 give
            // dataLength 10000 and fileLength 10400.
            dataLength = (int)outPutStream.Position - configLength;
            fileLength = (int)outPutStream.Position;
            //重新设置文件Length
            outPutStream.Seek(0, SeekOrigin.Begin);
            // Overwrites bytes 0-15 in reader order: flag, total length, raw bundle length,
            // compressed length; the stream is left at offset 16, not at its end.
            bw.Write(fileFlag);
            bw.Write(fileLength);
            bw.Write(assetBundleLength);
            bw.Write(dataLength);
        }

        /// <summary>
        /// Validates the header, reads id, version and config, then decompresses the bundle into
        /// memory; each failed check sets CompressFail and an ErrorMessage and returns early.
        /// </summary>
        void readFileToThread(object state)
        {
            //首先读取文件长度信息，根据文件长度开始，开始解析数据
            Stream stream = (Stream)state;
            //重置到0
            stream.Seek(0, SeekOrigin.Begin);

            int assetBundleLength = 0, dataLength = 0;
            BinaryReader br = new BinaryReader(stream);
            if (br.ReadInt32() != fileFlag)
            {
                RunState = NodeState.CompressFail;
                ErrorMessage = "file flag is not is bin file...";
                return;
            }
            int fileLength = br.ReadInt32();

            long fileContentPosition = stream.Position;
            stream.Seek(0, SeekOrigin.End);
            // Rejects a stream whose real length differs from the recorded length, such as a
            // truncated copy, before any parsing.
            if (stream.Position != fileLength)
            {
                RunState = NodeState.CompressFail;
                ErrorMessage = "file length is svae data not same,compress fail";
                return;
            }
            //回到文件原始状态
            stream.Seek(fileContentPosition, SeekOrigin.Begin);

            assetBundleLength = br.ReadInt32();
            dataLength = br.ReadInt32();
            //跳过64个int的头文件
            stream.Seek(4 * 64, SeekOrigin.Begin);
            id = br.ReadUInt64();
            version = br.ReadSingle();
            binType = (NodeConfigType)br.ReadInt16();
            switch (binType)
            {
                case NodeConfigType.PrefabBin:
                    prefabNode = new List<PrefabNodeConfig>();
                    int prefabCount = br.ReadInt32();
                    for (int num = 0; num < prefabCount; num++)
                    {
                        PrefabNodeConfig _node = new PrefabNodeConfig();
                        _node.Read(br);
                        prefabNode.Add(_node);
                    }
                    break;
                case NodeConfigType.SceneBin:
                    sceneNode = new SceneNodeConfig();
                    sceneNode.Read(br);
                    break;
                case NodeConfigType.OtherDataBin:
                    throw new Exception("not support this bin type");
                // An unknown type tag reads no config and goes straight to the bundle data.
                default:
                    break;
            }
            //解压assetbundle数据,这里的assetbundle数据实际上可以用ab k v去包装，现在先进行整体处理
            using (MemoryStream assetBundleMs = new MemoryStream())
            {
                // Reads exactly dataLength compressed bytes from the current position, which is
                // the end of the config.
                ZipInterface.DecompressStreamCount(stream, assetBundleMs, dataLength);
                // A decompressed size unequal to the raw bundle length stored by Write marks the
                // data as corrupt.
                if (assetBundleMs.Position != assetBundleLength)
                {
                    RunState = NodeState.CompressFail;
                    ErrorMessage = "file decompress length is not save file,decompress fail";
                    return;
                }
                asssetBundleData = assetBundleMs.ToArray();
            }            
            // Set last, so the coroutine stops only after asssetBundleData is assigned.
            RunState = NodeState.Success;
            ErrorMessage = null;
        }

        /// <summary>
        /// Builds a PrefabBin node from each object's current local state; no objects gives an
        /// empty list, which still writes a count of 0.
        /// </summary>
        public static BinNode Create(ulong id, float version, params GameObject[] prefabs)
        {
            BinNode _node = new BinNode();
            _node.id = id;
            _node.version = version;
            _node.prefabNode = new List<PrefabNodeConfig>();
            _node.binType = NodeConfigType.PrefabBin;
            for (int num = 0; num < prefabs.Length; num++)
            {
                _node.prefabNode.Add(PrefabNodeConfig.Create(prefabs[num]));
            }
            return _node;
        }
        /// <summary>
        /// Builds a SceneBin node; a null or empty imagetargets marks the scene as having no image
        /// dataset.
        /// </summary>
        public static BinNode Create(ulong id, float version, string sceneName, params string[] imagetargets)
        {
            BinNode _node = new BinNode();
            _node.id = id;
            _node.version = version;
            _node.binType = NodeConfigType.SceneBin;
            bool hasImageTarget = imagetargets != null && imagetargets.Length > 0;
            _node.sceneNode = SceneNodeConfig.Create(sceneName, hasImageTarget, imagetargets);
            return _node;
        }
    }

}
