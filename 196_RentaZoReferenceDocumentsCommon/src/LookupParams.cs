/*
 * Carries one segment to look up, with optional preceding and following segments and a context ID,
 * through the compact byte format. The segment is always written; each optional part has its own
 * flag bit (1, 2 or 4) and is written and read only when that bit is set, in the same order on
 * both sides.
 */
using System;
using RentaZo.CoreStructures;
using Bridarix.Utils.Serialization;

namespace RentaZo.ReferenceDocuments.Common
{
	public class LookupParams:ICompactSerializable
	{
		public readonly Segment Segment;
		public readonly Segment PrecedingSegment;
		public readonly Segment FollowingSegment;
		public readonly string ContextID;

		#region ICompactSerializable Members

		public void CompactSave(ByteBuffer buf)
		{
			CompactSerializationHelper h = new CompactSerializationHelper(buf, false, false);
			if (this.PrecedingSegment != null)
				h.SetFlag(1);
			if (this.FollowingSegment != null)
				h.SetFlag(2);
			if (this.ContextID != null)
				h.SetFlag(4);

			h.SaveFlags();
			
			this.Segment.CompactSave(buf);

			if (this.PrecedingSegment != null)
				this.PrecedingSegment.CompactSave(buf);

			if (this.FollowingSegment != null)
				this.FollowingSegment.CompactSave(buf);

			if (this.ContextID != null)
				buf.WriteString(this.ContextID);

		}

		public LookupParams(ByteBuffer buf)
		{
			CompactSerializationHelper h = new CompactSerializationHelper(buf);
			this.Segment = new Segment(buf);
			if (h.IsFlagSet(1))
				this.PrecedingSegment = new Segment(buf);

			if (h.IsFlagSet(2))
				this.FollowingSegment = new Segment(buf);

			if (h.IsFlagSet(4))
				this.ContextID = buf.ReadString();

			if (h.GetSkipBytes())
				h.SkipToEndOfSkipRegion();

		}



		public LookupParams(Segment segment, Segment precedingSegment, Segment followingSegment, string contextID)
		{
			// A null segment is rejected here, because CompactSave writes Segment with no flag
			// guarding it.
			if (segment == null)
				throw new ArgumentNullException("segment");

			// Segments are stored as returned by GetFinalSegmentMarkupOrNull.
			Segment = segment.GetFinalSegmentMarkupOrNull();
			PrecedingSegment = precedingSegment.GetFinalSegmentMarkupOrNull();
			FollowingSegment = followingSegment.GetFinalSegmentMarkupOrNull();
			ContextID = contextID;
		}
		#endregion
	}
}
