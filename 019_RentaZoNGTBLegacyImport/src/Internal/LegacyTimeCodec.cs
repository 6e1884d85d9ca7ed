using System;
using System.IO;

namespace RentaZo.NGTB.LegacyImport.Internal
{
    /// <summary>
    /// Decodes timestamps stored as two 32-bit halves (high word first) of a tick count.
    /// Out-of-range values yield DateTime.MinValue; valid ones are returned as Utc.
    /// </summary>
    internal static class LegacyTimeCodec
    {
        public static DateTime ReadTime(BinaryReader reader)
        {
            uint high = reader.ReadUInt32();
            // The high word comes first on disk; the second read supplies the low 32 bits.
            long raw = (long)reader.ReadUInt32() | ((long)high << 32);
            // Zero, negative and over-range tick counts all map to MinValue, so MinValue also
            // means "no time".
            if (raw <= 0 || raw > DateTime.MaxValue.Ticks)
                return DateTime.MinValue;
            return new DateTime(raw, DateTimeKind.Utc);
        }

        public static void SkipTime(BinaryReader reader)
        {
            reader.ReadUInt32();
            reader.ReadUInt32();
        }
    }
}
