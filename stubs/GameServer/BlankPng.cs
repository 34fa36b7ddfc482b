// Stand-in for the studio's hosted icons and creatives: one blank 64x64 white PNG, built in code.
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace GameServer
{
    internal static class BlankPng
    {
        public static readonly byte[] Bytes = Build(64);

        private static byte[] Build(int size)
        {
            // Each row: filter byte 0, then RGB white.
            var pixels = new byte[size * (1 + size * 3)];
            for (int i = 0; i < pixels.Length; i++)
                pixels[i] = i % (1 + size * 3) == 0 ? (byte)0 : (byte)255;
            var compressed = new MemoryStream();
            using (var zlib = new ZLibStream(compressed, CompressionLevel.Optimal, true))
                zlib.Write(pixels, 0, pixels.Length);

            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            var header = new byte[13];
            WriteBigEndian(header, 0, (uint)size);
            WriteBigEndian(header, 4, (uint)size);
            header[8] = 8; // bit depth
            header[9] = 2; // colour type RGB
            WriteChunk(png, "IHDR", header);
            WriteChunk(png, "IDAT", compressed.ToArray());
            WriteChunk(png, "IEND", Array.Empty<byte>());
            return png.ToArray();
        }

        private static void WriteChunk(Stream png, string type, byte[] data)
        {
            var typed = new byte[4 + data.Length];
            Encoding.ASCII.GetBytes(type).CopyTo(typed, 0);
            data.CopyTo(typed, 4);
            var number = new byte[4];
            WriteBigEndian(number, 0, (uint)data.Length);
            png.Write(number);
            png.Write(typed);
            WriteBigEndian(number, 0, Crc32(typed));
            png.Write(number);
        }

        private static uint Crc32(byte[] bytes)
        {
            uint crc = 0xFFFFFFFF;
            foreach (byte b in bytes)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++)
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
            }
            return ~crc;
        }

        private static void WriteBigEndian(byte[] buffer, int offset, uint value)
        {
            buffer[offset] = (byte)(value >> 24);
            buffer[offset + 1] = (byte)(value >> 16);
            buffer[offset + 2] = (byte)(value >> 8);
            buffer[offset + 3] = (byte)value;
        }
    }
}
