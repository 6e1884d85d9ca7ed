/*
 * Holds a segment's id, status and index and stores them in a ByteBuffer in compact binary form;
 * it sets no flags, so all three values are written and read in the same fixed order.
 */
using System;
using Bridarix.Utils.Serialization;

namespace RentaZo.TranslationEnvironment.MT.Common
{
    public class MTRequestSegmentMetadata : ICompactSerializable
    {
        public MTRequestSegmentMetadata()
        {

        }

        public Guid SegmentID { get; set; }
        public ushort SegmentStatus { get; set; }
        public int SegmentIndex { get; set; }

        #region ICompactSerializable Members

        public void CompactSave(ByteBuffer buf)
        {
            CompactSerializationHelper serializationHelper = new CompactSerializationHelper(buf, false, false);
            serializationHelper.SaveFlags();
            buf.WriteGUID(SegmentID);
            // The ushort status is widened to int on write; the reader narrows it back with
            // Convert.ToUInt16, which throws OverflowException for values outside 0 to 65535.
            buf.WriteInt(Convert.ToInt32(SegmentStatus));
            buf.WriteInt(SegmentIndex);
        }

        public MTRequestSegmentMetadata(ByteBuffer buf)
        {
            CompactSerializationHelper serializationHelper = new CompactSerializationHelper(buf);
            SegmentID = buf.ReadGUID();
            SegmentStatus = Convert.ToUInt16(buf.ReadInt());
            SegmentIndex = buf.ReadInt();

            if (serializationHelper.GetSkipBytes())
            {
                serializationHelper.SkipToEndOfSkipRegion();
            }
        }

        #endregion
    }
}
