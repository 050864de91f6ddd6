/*
 * Builds a real PNG byte stream from a pixel array so tests can give the player a camera frame
 * file. Png puts the rows into PNG's top-down order and starts each row with filter byte 0. It
 * then zlib-compresses them and writes the IHDR, IDAT and IEND chunks through Chunk, which frames
 * each chunk with its length and CRC-32.
 */
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using UnityEngine;

namespace Tests
{
    /// <summary>Camera frames for the tests: a real PNG (RGBA, no filter, zlib) of the pixels, rows bottom-up as in a texture.</summary>
    static class CameraFrame
    {
        public static byte[] Png(int width, int height, Color32[] pixels = null)
        {
            pixels = pixels ?? new Color32[width * height];
            MemoryStream raw = new MemoryStream();
            // PNG stores the top row first while the pixels run bottom-up, so y counts down; an
            // 8×8 frame gives 8 rows of 1 + 32 bytes, 264 in all.
            for (int y = height - 1; y >= 0; y--) { raw.WriteByte(0); for (int x = 0; x < width; x++) { Color32 c = pixels[y * width + x]; raw.WriteByte(c.r); raw.WriteByte(c.g); raw.WriteByte(c.b); raw.WriteByte(c.a); } }
            MemoryStream z = new MemoryStream();
            // leaveOpen keeps z readable after the using block, and disposing the stream flushes
            // the last compressed block before z.ToArray.
            using (var zs = new ZLibStream(z, CompressionLevel.Fastest, true)) raw.WriteTo(zs);
            MemoryStream png = new MemoryStream(); png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);
            // Byte 8 is bit depth 8 and byte 9 colour type 6 (RGBA); the zeros after them select
            // the standard compression and filter and no interlace.
            byte[] ihdr = new byte[13]; PutBE(ihdr, 0, width); PutBE(ihdr, 4, height); ihdr[8] = 8; ihdr[9] = 6;
            Chunk(png, "IHDR", ihdr); Chunk(png, "IDAT", z.ToArray()); Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }
        static void PutBE(byte[] b, int o, int v) { b[o] = (byte)(v >> 24); b[o + 1] = (byte)(v >> 16); b[o + 2] = (byte)(v >> 8); b[o + 3] = (byte)v; }
        static void Chunk(Stream s, string type, byte[] data)
        {
            byte[] len = new byte[4]; PutBE(len, 0, data.Length); s.Write(len, 0, 4);
            byte[] td = Encoding.ASCII.GetBytes(type).Concat(data).ToArray(); s.Write(td, 0, td.Length);
            // Bitwise CRC-32 with the reflected polynomial, taken over type and data only, as PNG
            // requires; the complement below is its final XOR.
            uint crc = 0xFFFFFFFF; foreach (byte b in td) { crc ^= b; for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1; }
            byte[] c = new byte[4]; PutBE(c, 0, (int)~crc); s.Write(c, 0, 4);
        }
    }
}
