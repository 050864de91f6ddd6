/*
 * Packs a dataset's .xml file and its sibling .dat file into one stream, and unpacks them again.
 * The layout is two Int32 compressed lengths, then the BinaryWriter length-prefixed name, then the
 * compressed xml, then the compressed dat. ZipDataSet writes zero placeholders, compresses both
 * files, then seeks back to fill in the real lengths. UnZipDataSet reads those lengths to split
 * the stream back into two files under outPath.
 */
using UnityEngine;
using ElnoTor.Core;
namespace General.Sensor
{
    public static  class VuforiaDatasetTool {

        public static void ZipDataSet(this System.IO.Stream outStream, string xmlPath)
        {
            long position = outStream.Position;
            // For "a/b/set.xml" this gives "a/b/set.dat".
            string path = System.IO.Path.GetDirectoryName(xmlPath) + "/" + System.IO.Path.GetFileNameWithoutExtension(xmlPath) + ".dat";
            System.IO.BinaryWriter binaryWriter = new System.IO.BinaryWriter(outStream);
            // Placeholders for the two lengths, overwritten once both sections are written.
            binaryWriter.Write(0);
            binaryWriter.Write(0);
            int value = 0;
            int value2 = 0;
            binaryWriter.Write(System.IO.Path.GetFileNameWithoutExtension(xmlPath));
            using (System.IO.FileStream fileStream = System.IO.File.OpenRead(xmlPath))
            {
                // A section's length is the stream position after compression minus the position
                // before it, so outStream must support Position and Seek.
                value = (int)outStream.Position;
                SyroRenZipTool.CompressStream(fileStream,  outStream);
                value = (int)outStream.Position - value;
            }
            using (System.IO.FileStream fileStream2 = System.IO.File.OpenRead(path))
            {
                value2 = (int)outStream.Position;
                SyroRenZipTool.CompressStream(fileStream2,  outStream);
                value2 = (int)outStream.Position - value2;
            }
            // Afterwards the stream sits just past the two lengths, not at its end.
            outStream.Seek(position, System.IO.SeekOrigin.Begin);
            binaryWriter.Write(value);
            binaryWriter.Write(value2);
            
        }

        public static string UnZipDataSet(this System.IO.Stream stream, string outPath)
        {
            System.IO.BinaryReader binaryReader = new System.IO.BinaryReader(stream);
            int num = binaryReader.ReadInt32();
            int num2 = binaryReader.ReadInt32();
            string text = binaryReader.ReadString();
            // Rejects names with invalid file name characters or path separators, so both outputs
            // land directly in outPath.
            if (!IsPlainFileName(text))
            {
                throw new System.IO.IOException("Invalid dataset name: " + text);
            }
            string path = outPath + "/" + text + ".xml";
            string path2 = outPath + "/" + text + ".dat";
            
            using (System.IO.FileStream fileStream = System.IO.File.Create(path))
            {
                // Consumes exactly num compressed bytes, which leaves the stream at the start of
                // the dat section.
                SyroRenZipTool.DecompressStreamCount(stream, fileStream, num);
            }
            using (System.IO.FileStream fileStream2 = System.IO.File.Create(path2))
            {
                SyroRenZipTool.DecompressStreamCount(stream, fileStream2, num2);
            }
            return text;
        }

        private static bool IsPlainFileName(string name)
        {
            // "set" passes; "../set" fails on '/'.
            return name.IndexOfAny(System.IO.Path.GetInvalidFileNameChars()) < 0
                && name.IndexOf('/') < 0
                && name.IndexOf('\\') < 0;
        }
    }
}
