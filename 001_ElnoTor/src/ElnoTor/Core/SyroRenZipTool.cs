using System;
using System.Collections;
using System.IO;
using Assets.CybeVan.BinManager;
using UnityEngine;

namespace ElnoTor.Core
{
    /// <summary>
    /// The framework's packing tool, over the native compression of ZipInterface: streams packed
    /// with CompressStream are read back by DecompressStreamCount and SArDecompress.
    /// </summary>
    public static class SyroRenZipTool
    {
        public static void CompressStream(Stream inStream, Stream outStream)
        {
            ZipInterface.CompressStream(inStream, outStream);
        }

        /// <summary>
        /// Reads count packed bytes from inStream and writes them unpacked to outStream.
        /// </summary>
        public static void DecompressStreamCount(Stream inStream, Stream outStream, int count)
        {
            ZipInterface.DecompressStream(inStream, count, outStream);
        }

        /// <summary>
        /// Unpacks a stream in a coroutine; wait on Coroutine, then read ToBytes.
        /// </summary>
        public class SArDecompress : IDisposable, ISArCoroutineWait
        {
            Stream stream;
            int length;
            MemoryStream result;

            SArDecompress()
            {
            }

            /// <summary>
            /// length is the packed byte count to read, or -1 for the rest of the stream.
            /// </summary>
            public static SArDecompress Create(Stream stream, int length)
            {
                var zip = new SArDecompress();
                zip.stream = stream;
                zip.length = length;
                zip.result = new MemoryStream();
                zip.Coroutine = SArTaskManager.Run(zip.decompress());
                return zip;
            }

            public Coroutine Coroutine { get; private set; }

            IEnumerator decompress()
            {
                if (length < 0)
                {
                    ZipInterface.DecompressStream(stream, result);
                }
                else
                {
                    ZipInterface.DecompressStream(stream, length, result);
                }
                yield break;
            }

            public byte[] ToBytes()
            {
                return result.ToArray();
            }

            public void Dispose()
            {
                if (result != null)
                {
                    result.Dispose();
                    result = null;
                }
            }
        }
    }
}
