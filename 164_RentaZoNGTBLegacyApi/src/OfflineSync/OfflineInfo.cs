using System;
using System.IO;
using RentaZo.Termbase.Common;

namespace RentaZo.NGTB.LegacyApi.OfflineSync
{
    /// <summary>
    /// Copy information companion object. Holds metadata about a checkout action.
    /// Format: master(NarrowString) + firstNewEntry(UInt32) + time(8 bytes) + username(WideString) + privileges(UInt32)
    /// </summary>
    internal sealed class OfflineInfo
    {
        /// <summary>Master TBW file GUID.</summary>
        public string MasterGuid { get; set; } = string.Empty;

        /// <summary>The first new entry ID at checkout time.</summary>
        public uint FirstNewEntryId { get; set; }

        /// <summary>Server time of the checkout.</summary>
        public DateTime CheckoutServerTime { get; set; } = DateTime.UtcNow;

        /// <summary>Username who performed the checkout.</summary>
        public string Username { get; set; } = string.Empty;

        /// <summary>Offline privilege flag.</summary>
        public uint Privileges { get; set; }

        /// <summary>
        /// Writes this companion object to the given stream using the layout:
        /// [NarrowString:MasterGuid] [UInt32:FirstNewEntryId] [time:bytes] [WideString:username] [UInt32:privileges]
        /// </summary>
        public void Write(BinaryWriter writer)
        {
            // Field order must match Read exactly; the format has no field markers or lengths
            // other than those inside the strings.
            XorStringCodec.WriteNarrowString(writer, this.MasterGuid);
            writer.Write(this.FirstNewEntryId);
            WriteFileTime(writer, this.CheckoutServerTime);
            XorStringCodec.WriteWideString(writer, this.Username);
            writer.Write(this.Privileges);
        }

        /// <summary>
        /// Reads an OfflineInfo companion object.
        /// </summary>
        public static OfflineInfo Read(BinaryReader reader)
        {
            OfflineInfo info = new OfflineInfo();
            info.MasterGuid = XorStringCodec.ReadNarrowString(reader);
            info.FirstNewEntryId = reader.ReadUInt32();
            info.CheckoutServerTime = ReadFileTime(reader);
            info.Username = XorStringCodec.ReadWideString(reader);
            info.Privileges = reader.ReadUInt32();
            return info;
        }

        /// <summary>
        /// Writes the UTC ticks as two DWORDs: bits 32-63 (high DWORD) first, then bits 0-31 (low DWORD).
        /// DateTime.MinValue is written as zero.
        /// </summary>
        internal static void WriteFileTime(BinaryWriter writer, DateTime dt)
        {
            // DateTime.MinValue is written as all zeros; ReadFileTime maps zero ticks back to
            // MinValue, so the value round-trips.
            if (dt == DateTime.MinValue)
            {
                writer.Write(0u);
                writer.Write(0u);
                return;
            }
            // Local and Unspecified values are converted with ToUniversalTime, which treats
            // Unspecified as local time.
            DateTime utc = dt.Kind == DateTimeKind.Utc ? dt : dt.ToUniversalTime();
            long ticks = utc.Ticks;
            // These are DateTime ticks, not FILETIME units. For example, ticks 0x100000002 are
            // written as high 1, then low 2.
            uint low = (uint)(ticks & 0xFFFFFFFFL);
            uint high = (uint)((ticks >> 32) & 0xFFFFFFFFL);
            writer.Write(high);
            writer.Write(low);
        }

        internal static DateTime ReadFileTime(BinaryReader reader)
        {
            uint high = reader.ReadUInt32();
            uint low = reader.ReadUInt32();
            long ticks = ((long)high << 32) | low;
            // Zero, negative or out-of-range ticks read as DateTime.MinValue instead of throwing.
            if (ticks <= 0 || ticks > DateTime.MaxValue.Ticks)
            {
                return DateTime.MinValue;
            }
            // The result is always marked UTC, matching the conversion done on write.
            return new DateTime(ticks, DateTimeKind.Utc);
        }
    }
}
