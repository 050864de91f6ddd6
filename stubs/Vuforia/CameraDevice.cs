// Stand-in for Vuforia's camera device and its camera image: the frame is the image file the player's `camera <file>` command sets.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using UnityEngine;

namespace Vuforia
{
    public class CameraDevice
    {
        public enum CameraDirection { CAMERA_DEFAULT, CAMERA_BACK, CAMERA_FRONT }
        public enum FocusMode { FOCUS_MODE_NORMAL, FOCUS_MODE_TRIGGERAUTO, FOCUS_MODE_CONTINUOUSAUTO }

        static readonly CameraDevice instance = new CameraDevice();
        public static CameraDevice Instance { get { return instance; } }

        // The device camera runs from the start, as the ARCamera has it running by the time scripts ask.
        bool inited = true, running = true;
        CameraDirection direction = CameraDirection.CAMERA_BACK;
        readonly HashSet<Image.PIXEL_FORMAT> formats = new HashSet<Image.PIXEL_FORMAT>();
        static string frameFile;
        static Image.Frame frame;

        /// <summary>The player's `camera &lt;file&gt;`: the camera frame from now on (null or "" for none).</summary>
        public static void SetFrame(string imageFile)
        {
            frameFile = string.IsNullOrEmpty(imageFile) ? null : imageFile;
            frame = frameFile == null ? null : Image.Frame.Read(File.ReadAllBytes(frameFile));
        }
        internal static Image.Frame CurrentFrame { get { return frame; } }

        /// <summary>The focus mode last set (what a tap-to-focus asked for).</summary>
        public FocusMode CurrentFocusMode { get; private set; } = FocusMode.FOCUS_MODE_NORMAL;
        public bool IsStarted { get { return running; } }

        public bool Init(CameraDirection d)
        {
            if (inited) return false;
            inited = true; direction = d == CameraDirection.CAMERA_DEFAULT ? CameraDirection.CAMERA_BACK : d; return true;
        }
        public bool Deinit() { if (running || !inited) return false; inited = false; return true; }
        public bool Start() { if (!inited || running) return false; running = true; return true; }
        public bool Stop() { if (!running) return false; running = false; return true; }
        public CameraDirection GetCameraDirection() { return direction; }
        /// <summary>
        /// Every focus mode is accepted once the camera is inited, unlike a real device, which
        /// gives false for a mode it does not support; a script's fallback after a failed
        /// continuous-autofocus request therefore never runs here.
        /// </summary>
        public bool SetFocusMode(FocusMode mode)
        {
            if (!inited) return false;
            CurrentFocusMode = mode; return true;
        }
        public bool SetFrameFormat(Image.PIXEL_FORMAT format, bool enabled)
        {
            if (format == Image.PIXEL_FORMAT.UNKNOWN_FORMAT) return false;
            if (enabled) formats.Add(format); else formats.Remove(format);
            return true;
        }
        /// <summary>The current frame in a format registered with SetFrameFormat; null when the camera is off,
        /// the format is not registered, or there is no frame.</summary>
        public Image GetCameraImage(Image.PIXEL_FORMAT format)
        {
            if (!running || !formats.Contains(format) || frame == null) return null;
            return new Image(frame, format);
        }
    }

    public class Image
    {
        public enum PIXEL_FORMAT { UNKNOWN_FORMAT = 0, RGB565 = 1, RGB888 = 2, RGBA8888 = 16 }

        public int Width { get; private set; }
        public int Height { get; private set; }
        public int Stride { get; private set; }
        public PIXEL_FORMAT PixelFormat { get; private set; }
        /// <summary>The pixels row after row from the top of the frame, in PixelFormat.</summary>
        public byte[] Pixels { get; private set; }

        internal Image(Frame f, PIXEL_FORMAT format)
        {
            Width = f.Width; Height = f.Height; PixelFormat = format;
            int bpp = BytesPerPixel(format);
            Stride = Width * bpp;
            Pixels = new byte[Stride * Height];
            for (int i = 0; i < Width * Height; i++)
            {
                byte r = f.Rgba[i * 4], g = f.Rgba[i * 4 + 1], b = f.Rgba[i * 4 + 2], a = f.Rgba[i * 4 + 3];
                switch (format)
                {
                    case PIXEL_FORMAT.RGB888: Pixels[i * 3] = r; Pixels[i * 3 + 1] = g; Pixels[i * 3 + 2] = b; break;
                    case PIXEL_FORMAT.RGBA8888: Pixels[i * 4] = r; Pixels[i * 4 + 1] = g; Pixels[i * 4 + 2] = b; Pixels[i * 4 + 3] = a; break;
                    case PIXEL_FORMAT.RGB565: int v = ((r >> 3) << 11) | ((g >> 2) << 5) | (b >> 3); Pixels[i * 2] = (byte)v; Pixels[i * 2 + 1] = (byte)(v >> 8); break;
                    default: Pixels[i * bpp] = (byte)((r * 299 + g * 587 + b * 114) / 1000); break; // grey (the luma plane of YUV/NV)
                }
            }
        }
        static int BytesPerPixel(PIXEL_FORMAT f)
        {
            return f == PIXEL_FORMAT.RGB888 ? 3 : f == PIXEL_FORMAT.RGBA8888 ? 4 : f == PIXEL_FORMAT.RGB565 ? 2 : 1;
        }

        /// <summary>Resizes the texture to the image and copies the pixels into it, as Vuforia does (buffer row 0 goes to texture row 0).</summary>
        public void CopyToTexture(Texture2D texture)
        {
            TextureFormat tf = PixelFormat == PIXEL_FORMAT.RGB888 ? TextureFormat.RGB24 : PixelFormat == PIXEL_FORMAT.RGBA8888 ? TextureFormat.RGBA32
                : PixelFormat == PIXEL_FORMAT.RGB565 ? TextureFormat.RGB565 : TextureFormat.Alpha8;
            if (texture.width != Width || texture.height != Height || texture.format != tf) texture.Resize(Width, Height, tf, false);
            if (PixelFormat == PIXEL_FORMAT.RGB565)
            {
                Color32[] c = new Color32[Width * Height];
                for (int i = 0; i < c.Length; i++) { int v = Pixels[i * 2] | (Pixels[i * 2 + 1] << 8); c[i] = new Color32((byte)((v >> 11) << 3), (byte)(((v >> 5) & 63) << 2), (byte)((v & 31) << 3), 255); }
                texture.SetPixels32(c);
            }
            else texture.LoadRawTextureData(Pixels);
        }

        /// <summary>A decoded camera frame: RGBA pixels row after row from the top.</summary>
        internal sealed class Frame
        {
            public int Width, Height; public byte[] Rgba;
            /// <summary>PNG frames are decoded; for other images (JPEG) only the size is read, and the pixels are mid grey.</summary>
            public static Frame Read(byte[] data)
            {
                Frame png = DecodePng(data);
                if (png != null) return png;
                Texture2D t = new Texture2D(1, 1);
                if (!t.LoadImage(data)) throw new InvalidDataException("camera frame: not a PNG or JPEG image");
                Frame f = new Frame { Width = t.width, Height = t.height, Rgba = new byte[t.width * t.height * 4] };
                for (int i = 0; i < f.Rgba.Length; i++) f.Rgba[i] = (byte)((i & 3) == 3 ? 255 : 128);
                Debug.LogWarning("camera frame: only PNG pixels are decoded here; " + t.width + "x" + t.height + " frame is grey");
                return f;
            }
            static int BE(byte[] d, int o) { return (d[o] << 24) | (d[o + 1] << 16) | (d[o + 2] << 8) | d[o + 3]; }
            /// <summary>8-bit, non-interlaced PNG (grey, grey+alpha, RGB, RGBA, palette); null for anything else.</summary>
            static Frame DecodePng(byte[] d)
            {
                if (d.Length < 33 || d[0] != 0x89 || d[1] != 'P' || d[2] != 'N' || d[3] != 'G') return null;
                int w = 0, h = 0, depth = 0, type = 0, interlace = 0; byte[] palette = null, trns = null;
                MemoryStream idat = new MemoryStream();
                for (int o = 8; o + 8 <= d.Length;)
                {
                    int len = BE(d, o); string kind = System.Text.Encoding.ASCII.GetString(d, o + 4, 4); int p = o + 8;
                    if (kind == "IHDR") { w = BE(d, p); h = BE(d, p + 4); depth = d[p + 8]; type = d[p + 9]; interlace = d[p + 12]; }
                    else if (kind == "PLTE") { palette = new byte[len]; Array.Copy(d, p, palette, 0, len); }
                    else if (kind == "tRNS") { trns = new byte[len]; Array.Copy(d, p, trns, 0, len); }
                    else if (kind == "IDAT") idat.Write(d, p, len);
                    else if (kind == "IEND") break;
                    o = p + len + 4;
                }
                if (depth != 8 || interlace != 0) return null;
                int ch = type == 0 ? 1 : type == 2 ? 3 : type == 3 ? 1 : type == 4 ? 2 : type == 6 ? 4 : 0;
                if (ch == 0) return null;
                idat.Position = 0;
                byte[] raw;
                using (ZLibStream z = new ZLibStream(idat, CompressionMode.Decompress)) { MemoryStream m = new MemoryStream(); z.CopyTo(m); raw = m.ToArray(); }
                int stride = w * ch; byte[] prev = new byte[stride], cur = new byte[stride];
                Frame f = new Frame { Width = w, Height = h, Rgba = new byte[w * h * 4] };
                for (int y = 0; y < h; y++)
                {
                    int rp = y * (stride + 1); byte filter = raw[rp];
                    for (int x = 0; x < stride; x++)
                    {
                        int a = x >= ch ? cur[x - ch] : 0, b = prev[x], c = x >= ch ? prev[x - ch] : 0, v = raw[rp + 1 + x];
                        switch (filter)
                        {
                            case 1: v += a; break;
                            case 2: v += b; break;
                            case 3: v += (a + b) / 2; break;
                            case 4: int pa = Math.Abs(b - c), pb = Math.Abs(a - c), pc = Math.Abs(a + b - 2 * c); v += pa <= pb && pa <= pc ? a : pb <= pc ? b : c; break;
                        }
                        cur[x] = (byte)v;
                    }
                    for (int x = 0; x < w; x++)
                    {
                        int q = (y * w + x) * 4, s = x * ch;
                        if (type == 3)
                        {
                            int idx = cur[s];
                            f.Rgba[q] = palette[idx * 3]; f.Rgba[q + 1] = palette[idx * 3 + 1]; f.Rgba[q + 2] = palette[idx * 3 + 2];
                            f.Rgba[q + 3] = trns != null && idx < trns.Length ? trns[idx] : (byte)255;
                        }
                        else if (ch <= 2) { f.Rgba[q] = f.Rgba[q + 1] = f.Rgba[q + 2] = cur[s]; f.Rgba[q + 3] = ch == 2 ? cur[s + 1] : (byte)255; }
                        else { f.Rgba[q] = cur[s]; f.Rgba[q + 1] = cur[s + 1]; f.Rgba[q + 2] = cur[s + 2]; f.Rgba[q + 3] = ch == 4 ? cur[s + 3] : (byte)255; }
                    }
                    byte[] t = prev; prev = cur; cur = t;
                }
                return f;
            }
        }
    }
}
