/*
 * Holds one segment context item and converts it to and from SegmentContextItem and a compact
 * binary form: a kind, a number and optional source and target segments. Segments pass through
 * SegmentConverter in both directions. CompactSave and the buffer constructor must keep the same
 * field order.
 */
using Bridarix.Utils.Serialization;
using RentaZo.CoreStructures;
using RentaZo.MTInterfaces;
using RentaZo.TranslationEnvironment.Common.AddinAdapters;

namespace RentaZo.TranslationEnvironment.MT.DTO
{
    public class ServerMTRichLookupTranslationBundleSegmentContextItem : ICompactSerializable
    {
        public string Kind { get; set; }
        public Segment SourceSegment { get; set; }
        public Segment TargetSegment { get; set; }
        public float NumericValue { get; set; }

        public ServerMTRichLookupTranslationBundleSegmentContextItem(SegmentContextItem segmentContextItem)
        {
            this.Kind = segmentContextItem.Kind;
            this.NumericValue = segmentContextItem.NumericValue;
            // CompactSave writes a segment only when it is non-null and flags it, so either
            // segment may be missing in the binary form.
            this.SourceSegment = SegmentConverter.Convert(segmentContextItem.SourceSegment);
            this.TargetSegment = SegmentConverter.Convert(segmentContextItem.TargetSegment);
        }

        public SegmentContextItem Convert()
        {
            var segmentContextItem = new SegmentContextItem();

            segmentContextItem.Kind = this.Kind;
            segmentContextItem.NumericValue = this.NumericValue;
            segmentContextItem.SourceSegment = SegmentConverter.Convert(this.SourceSegment);  
            segmentContextItem.TargetSegment = SegmentConverter.Convert(this.TargetSegment);

            return segmentContextItem;
        }

        public void CompactSave(ByteBuffer buf)
        {
            CompactSerializationHelper helper = new CompactSerializationHelper(buf, false, false);
            if (this.SourceSegment != null) helper.SetFlag((int) Flags.SourceSegment);
            if (this.TargetSegment != null) helper.SetFlag((int) Flags.TargetSegment);
            helper.SaveFlags();

            // Kind and NumericValue are always written before the segments; their order is fixed
            // because the reader takes them by position.
            buf.WriteString(this.Kind);
            buf.WriteFloat(this.NumericValue);

            if (this.SourceSegment != null)
            {
                SourceSegment.CompactSave(buf);
            }

            if (this.TargetSegment != null)
            {
                TargetSegment.CompactSave(buf);
            }
        }

        private enum Flags
        {
            SourceSegment = 1,
            TargetSegment = 2
        }

        public ServerMTRichLookupTranslationBundleSegmentContextItem(ByteBuffer buf)
        {
            CompactSerializationHelper helper = new CompactSerializationHelper(buf);

            this.Kind = buf.ReadString();
            this.NumericValue = buf.ReadFloat();

            // A segment is built from the buffer only when its flag was set, and SourceSegment is
            // read before TargetSegment just as it was written; a missing one stays null.
            if (helper.IsFlagSet((int)Flags.SourceSegment))
                this.SourceSegment = new Segment(buf);
            if (helper.IsFlagSet((int)Flags.TargetSegment))
                this.TargetSegment = new Segment(buf);

            if (helper.GetSkipBytes()) helper.SkipToEndOfSkipRegion();
        }
    }
}
