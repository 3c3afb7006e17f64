// Stand-in for Unity's UnityEngine.Texture and Texture2D (no GPU): RGBA8 pixels in memory; LoadImage/EncodeToPNG are real PNG.
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
    public class Texture : Object
    {
        public int width;
        public int height;
    }

    public class Texture2D : Texture
    {
        /// <summary>
        /// Unity keeps texture rows bottom to top, so a row index here names the mirrored row of
        /// Unity's layout.
        /// </summary>
        byte[] m_Rgba; // rows top to bottom, as in the PNG

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            m_Rgba = new byte[width * height * 4];
        }

        internal static Texture2D White(int width, int height)
        {
            var t = new Texture2D(width, height);
            Array.Fill(t.m_Rgba, (byte)255);
            return t;
        }

        // Replaces size and pixels with the PNG's (8-bit RGB or RGBA, not interlaced); false if it cannot be read.
        public bool LoadImage(byte[] data)
        {
            try
            {
                byte[] rgba = Decode(data, out int w, out int h);
                if (rgba == null) return false;
                width = w;
                height = h;
                m_Rgba = rgba;
                return true;
            }
            catch (Exception e) when (e is InvalidDataException || e is IndexOutOfRangeException || e is ArgumentException || e is OverflowException)
            {
                return false;
            }
        }

        public byte[] EncodeToPNG()
        {
            var png = new MemoryStream();
            png.Write(Signature);
            var ihdr = new byte[13];
            Be(ihdr, 0, width);
            Be(ihdr, 4, height);
            ihdr[8] = 8;
            ihdr[9] = 6;
            Chunk(png, "IHDR", ihdr);
            var z = new MemoryStream();
            using (var zs = new ZLibStream(z, CompressionLevel.Fastest, true))
                for (int y = 0; y < height; y++)
                {
                    zs.WriteByte(0);
                    zs.Write(m_Rgba, y * width * 4, width * 4);
                }
            Chunk(png, "IDAT", z.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static readonly byte[] Signature = { 137, 80, 78, 71, 13, 10, 26, 10 };
        static uint[] s_Crc;

        static byte[] Decode(byte[] png, out int w, out int h)
        {
            w = h = 0;
            if (png == null || png.Length < 8 || !png.AsSpan(0, 8).SequenceEqual(Signature)) return null;
            int depth = 0, type = 0, interlace = 0;
            var idat = new MemoryStream();
            for (int p = 8; p + 8 <= png.Length;)
            {
                int len = (png[p] << 24) | (png[p + 1] << 16) | (png[p + 2] << 8) | png[p + 3];
                string t = Encoding.ASCII.GetString(png, p + 4, 4);
                int d = p + 8;
                if (t == "IHDR")
                {
                    w = (png[d] << 24) | (png[d + 1] << 16) | (png[d + 2] << 8) | png[d + 3];
                    h = (png[d + 4] << 24) | (png[d + 5] << 16) | (png[d + 6] << 8) | png[d + 7];
                    depth = png[d + 8];
                    type = png[d + 9];
                    interlace = png[d + 12];
                }
                else if (t == "IDAT") idat.Write(png, d, len);
                else if (t == "IEND") break;
                p = d + len + 4;
            }
            int ch = type == 6 ? 4 : type == 2 ? 3 : 0;
            if (ch == 0 || depth != 8 || interlace != 0 || w <= 0 || h <= 0) return null;
            idat.Position = 0;
            var raw = new MemoryStream();
            using (var zs = new ZLibStream(idat, CompressionMode.Decompress)) zs.CopyTo(raw);
            byte[] r = raw.GetBuffer();
            int stride = w * ch;
            if (raw.Length < (long)h * (stride + 1)) return null;
            var rgba = new byte[w * h * 4];
            byte[] prev = new byte[stride], cur = new byte[stride];
            for (int y = 0; y < h; y++)
            {
                int o = y * (stride + 1), f = r[o++];
                if (f > 4) return null;
                for (int i = 0; i < stride; i++)
                {
                    int a = i >= ch ? cur[i - ch] : 0, b = prev[i], c = i >= ch ? prev[i - ch] : 0;
                    int pred = f == 1 ? a : f == 2 ? b : f == 3 ? (a + b) / 2 : f == 4 ? Paeth(a, b, c) : 0;
                    cur[i] = (byte)(r[o + i] + pred);
                }
                for (int x = 0; x < w; x++)
                {
                    int q = (y * w + x) * 4;
                    rgba[q] = cur[x * ch];
                    rgba[q + 1] = cur[x * ch + 1];
                    rgba[q + 2] = cur[x * ch + 2];
                    rgba[q + 3] = ch == 4 ? cur[x * ch + 3] : (byte)255;
                }
                (prev, cur) = (cur, prev);
            }
            return rgba;
        }

        static int Paeth(int a, int b, int c)
        {
            int p = a + b - c, pa = Math.Abs(p - a), pb = Math.Abs(p - b), pc = Math.Abs(p - c);
            return pa <= pb && pa <= pc ? a : pb <= pc ? b : c;
        }

        static void Be(byte[] b, int at, int v)
        {
            b[at] = (byte)(v >> 24);
            b[at + 1] = (byte)(v >> 16);
            b[at + 2] = (byte)(v >> 8);
            b[at + 3] = (byte)v;
        }

        static void Chunk(Stream s, string type, byte[] data)
        {
            var head = new byte[8];
            Be(head, 0, data.Length);
            Encoding.ASCII.GetBytes(type, 0, 4, head, 4);
            s.Write(head);
            s.Write(data);
            uint crc = Crc(Crc(0xFFFFFFFF, head, 4, 4), data, 0, data.Length) ^ 0xFFFFFFFF;
            var tail = new byte[4];
            Be(tail, 0, (int)crc);
            s.Write(tail);
        }

        static uint Crc(uint crc, byte[] b, int from, int count)
        {
            if (s_Crc == null)
            {
                var t = new uint[256];
                for (uint n = 0; n < 256; n++)
                {
                    uint c = n;
                    for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
                    t[n] = c;
                }
                s_Crc = t;
            }
            for (int i = from; i < from + count; i++) crc = s_Crc[(crc ^ b[i]) & 0xFF] ^ (crc >> 8);
            return crc;
        }
    }
}
