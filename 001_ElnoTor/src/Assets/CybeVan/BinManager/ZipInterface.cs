/*
 * Wraps a native compressor and decompressor from CybeVanLib so callers can work with streams and
 * byte arrays. Every compressing or decompressing method pushes data through the same pair of
 * static 16 KB buffers. A chunk is read into inbuf, the native call writes outlength bytes into
 * outbuf, and those bytes are copied to the output. Each loop reads a new chunk only when the
 * native call leaves swap true, stops once it returns true, and calls FreeMemory once afterwards.
 * WriteToFile and CopyToFile move raw bytes between a stream and a file without any compression.
 */
using System;
using System.Runtime.InteropServices;
using System.IO;
using UnityEngine;
using CybeVan.Core.Tool;
namespace Assets.CybeVan.BinManager
{
    //C++接口调用使用该类,参考
    public static class ZipInterface
    {
        /// <summary>
        /// Shared by every method in this class, WriteToFile included, so each call overwrites
        /// whatever the previous call left here; 16384 bytes is the largest chunk handed to one
        /// native call.
        /// </summary>
        private static byte[] inbuf = new byte[16384];
        private static byte[] outbuf = new byte[16384];
        [DllImport("CybeVanLib")]
        public static extern void FreeMemory();
        /// <summary>
        /// The loops below treat the return value as "finished", read swap to decide whether to
        /// supply a fresh chunk, and copy exactly outlength bytes from outbuf.
        /// </summary>
        [DllImport("CybeVanLib")]
        public static extern bool Compress(byte[] inbuf, uint inbufLength, byte[] outbuf, uint outbufLength, ref bool swap, ref uint outlength);
        [DllImport("CybeVanLib")]
        public static extern bool DeCompress(byte[] inbuf, uint inbufLength, byte[] outbuf, uint outbufLength, ref bool swap, ref uint outlength);

        public static void CompressStream(Stream inStream, Stream outStream)
        {
            // Starts true so the first pass reads a chunk before the first native call.
            bool swap = true;
            bool IsNext = false;
            uint inlength = 0;
            uint outlength = 0;
            while (!IsNext)
            {
                if (swap)
                {
                    // At end of stream Read returns 0, so later passes hand the native side an
                    // empty chunk until it reports completion.
                    inlength = (uint)inStream.Read(inbuf, 0, inbuf.Length); //把数据存储在inbuf当中
                }
                IsNext = Compress(inbuf, inlength, outbuf, (uint)outbuf.Length, ref swap, ref outlength);
                // Runs on every pass, even when outlength is 0, so output is emitted in step with
                // each native call.
                outStream.Write(outbuf, 0, (int)outlength);
            }
            FreeMemory();
        }

        public static void DecompressStream(Stream inStream, Stream outStream)
        {
            bool swap = true;
            bool IsNext = false;
            uint inlength = 0;
            uint outlength = 0;
            while (!IsNext)
            {
                if (swap)
                {
                    inlength = (uint)inStream.Read(inbuf, 0, inbuf.Length);
                }
                IsNext = DeCompress(inbuf, inlength, outbuf, (uint)outbuf.Length, ref swap, ref outlength);
                outStream.Write(outbuf, 0, (int)outlength);
            }
            FreeMemory();
        }

        /// <summary>
        /// Unlike the two-argument overload, this reads at most uselength bytes from inStream, so
        /// the stream is left positioned just after this compressed block and the next block can be
        /// read from the same stream.
        /// </summary>
        public static void DecompressStream(Stream inStream, int uselength, Stream outStream)
        {
            bool swap = true;
            bool IsNext = false;
            uint inlength = 0;
            int needread = 0;
            uint outlength = 0;
            while (!IsNext)
            {
                if (swap)
                {
                    // Takes the smaller of the buffer size and what is left; e.g. uselength 40000
                    // gives reads of 16384, 16384 and 7232, then 0 on any later refill.
                    needread = ((uselength - inbuf.Length >= 0) ? inbuf.Length : uselength);
                    uselength -= needread;
                    inlength = (uint)inStream.Read(inbuf, 0, needread); //把数据存储在inbuf当中
                    // A short read is only logged; decompression continues with the bytes actually
                    // read.
                    if (inlength != needread)
                        Debug.Log("error read from inbuf");
                }
                IsNext = DeCompress(inbuf, inlength, outbuf, (uint)outbuf.Length, ref swap, ref outlength);
                Debug.Log("ZZZZZZZZZZZZZ" + swap);
                Debug.Log("ZZZZZZZZZZZZZ" + outlength);
                outStream.Write(outbuf, 0, (int)outlength);
                // After a chunk shorter than the buffer, any pass that reuses it without a refill
                // hands the native side a length of 0.
                if (inlength < inbuf.Length)
                {
                    inlength = 0;
                }
            }
            FreeMemory();
        }

        /// <summary>
        /// The same as DecompressStream(inStream, count, outStream), with the output stream second.
        /// </summary>
        public static void DecompressStreamCount(Stream inStream, Stream outStream, int count)
        {
            DecompressStream(inStream, count, outStream);
        }

        /// <summary>
        /// Copies the next length bytes of the stream, as they are, into a new file at path.
        /// </summary>
        public static void WriteToFile(Stream inStream, string path, int length)
        {
            using (FileStream fs = File.Create(path))
            {
                while (length > 0)
                {
                    // Asks for no more than the bytes still owed, so the stream is not read past
                    // the requested length.
                    int n = inStream.Read(inbuf, 0, Math.Min(length, inbuf.Length));
                    // A read of 0 means the stream ended before length bytes arrived.
                    if (n <= 0)
                        throw new EndOfStreamException();
                    fs.Write(inbuf, 0, n);
                    length -= n;
                }
            }
        }

        /// <summary>
        /// Copies the whole file at path, as it is, onto the stream and returns its length.
        /// </summary>
        public static int CopyToFile(Stream outStream, string path)
        {
            using (FileStream fs = File.OpenRead(path))
            {
                fs.CopyTo(outStream);
                // The file length is returned after the copy; it equals the bytes written to
                // outStream.
                return (int)fs.Length;
            }
        }

        /// <summary>
        /// Compresses the whole array through the stream loop; an empty array still makes at least
        /// one native call, with length 0.
        /// </summary>
        public static byte[] CompressFromByte(byte[] inbytes)
        {
            using (MemoryStream inms = new MemoryStream(inbytes))
            {
                using (MemoryStream outms = new MemoryStream())
                {
                    CompressStream(inms, outms);
                    // ToArray returns only the bytes up to the real output length.
                    return outms.ToArray();
                }
            }
        }
        public static byte[] DeCompressFromByte(byte[] inbBytes)
        {
            using (MemoryStream inms = new MemoryStream(inbBytes))
            {
                using (MemoryStream outms = new MemoryStream())
                {
                    DecompressStream(inms, outms);
                    return outms.ToArray();
                }
            }
        }

        public static byte[] CompressFromByte(byte[] inBytes, int offest, int uselength)
        {
            bool swap = true;
            bool IsNext = false;
            uint inlength = 0;
            uint outlength = 0;
            using (MemoryStream inms = new MemoryStream(inBytes))
            {
                using (MemoryStream outms = new MemoryStream())
                {
                    // Bytes before offest are skipped; reading then starts at that index.
                    inms.Seek(offest, SeekOrigin.Begin);
                    while (!IsNext)
                    {
                        if (swap)
                        {
                            // Example: uselength 20000 reads 16384 then 3616; a later refill asks
                            // for 0, which a read of 0 satisfies.
                            int needread = (uselength - inbuf.Length > 0 ? inbuf.Length : uselength);
                            inlength = (uint)inms.Read(inbuf, 0, needread); //把数据存储在inbuf当中
                            // Throws when the array holds fewer than uselength bytes after offest;
                            // the remaining count is reduced only after this check.
                            if (inlength != needread)
                                throw new System.Exception("数据异常");
                            uselength -= needread;
                        }
                        IsNext = Compress(inbuf, inlength, outbuf, (uint)outbuf.Length, ref swap, ref outlength);
                        outms.Write(outbuf, 0, (int)outlength);
                    }
                    FreeMemory();
                    // GetBuffer hands back the MemoryStream's internal array itself rather than
                    // the copy that ToArray makes.
                    return outms.GetBuffer();
                }
            }
        }
        public static byte[] DeCompressFromByte(byte[] inBytes, int offest, int uselength)
        {
            bool swap = true;
            bool IsNext = false;
            uint inlength = 0;
            uint outlength = 0;
            using (MemoryStream inms = new MemoryStream(inBytes))
            {
                using (MemoryStream outms = new MemoryStream())
                {
                    inms.Seek(offest, SeekOrigin.Begin);
                    while (!IsNext)
                    {
                        if (swap)
                        {
                            int needread = (uselength - inbuf.Length > 0 ? inbuf.Length : uselength);
                            inlength = (uint)inms.Read(inbuf, 0, needread); //把数据存储在inbuf当中
                            if (inlength != needread)
                                throw new System.Exception("数据异常");
                            uselength -= needread;
                        }
                        // Same refill rule as the compressing overload above, with the native
                        // decompressor.
                        IsNext = DeCompress(inbuf, inlength, outbuf, (uint)outbuf.Length, ref swap, ref outlength);
                        outms.Write(outbuf, 0, (int)outlength);
                    }
                    FreeMemory();
                    return outms.GetBuffer();
                }
            }
        }
    }
}
