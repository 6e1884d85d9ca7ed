using System.IO;
using System.Text;

namespace RentaZo.NGTB.LegacyImport.Internal
{
    /// <summary>
    /// Decodes the strings used throughout rentaZo Terms .mtx/.mtb files.
    /// Each string has a 16-bit length prefix and is XOR-obfuscated
    /// with 0x1B on a per-byte basis.
    /// </summary>
    internal static class XorStringCodec
    {
        private const byte XorKey = 27; // 0x1B

        public static string ReadNarrowString(BinaryReader reader)
        {
            // Length counts bytes for narrow strings; empty strings carry no body.
            ushort length = reader.ReadUInt16();
            if (length == 0)
                return string.Empty;

            // A truncated stream yields fewer bytes without throwing, so the string is silently
            // shortened.
            var bytes = reader.ReadBytes(length);
            for (int i = 0; i < bytes.Length; i++)
                bytes[i] ^= XorKey;

            return Encoding.UTF8.GetString(bytes);
        }

        public static string ReadWideString(BinaryReader reader)
        {
            ushort length = reader.ReadUInt16();
            if (length == 0)
                return string.Empty;

            // Length counts UTF-16 code units, so the body is twice the prefix in bytes; a length
            // of 3 reads 6 bytes.
            int byteCount = length * 2;
            var bytes = reader.ReadBytes(byteCount);
            for (int i = 0; i < bytes.Length; i++)
                bytes[i] ^= XorKey;

            return Encoding.Unicode.GetString(bytes);
        }
    }
}
