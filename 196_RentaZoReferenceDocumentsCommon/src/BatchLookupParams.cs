/*
 * Carries a batch of segments to look up, with their neighbouring segments and context IDs,
 * through the compact byte format and back. CompactSave writes one flag, set when Segments is
 * non-empty, and then the four arrays in a fixed order. The ByteBuffer constructor reads the flag
 * and then the arrays in that same order.
 */
using RentaZo.CoreStructures;
using Bridarix.Utils.Serialization;

namespace RentaZo.ReferenceDocuments.Common
{
	public class BatchLookupParams :ICompactSerializable
	{
		public Segment[] Segments;
		public Segment[] PrecedingSegments;
		public Segment[] FollowingSegments;
		public string[] ContextIDs;


		#region ICompactSerializable Members

		public BatchLookupParams()
		{
		}

		public void CompactSave(ByteBuffer buf)
		{
			CompactSerializationHelper h = new CompactSerializationHelper(buf, false, false);
			// Segments is read for its Length, so it must be set before saving. With an empty
			// Segments no array is written at all, not even the neighbours or context IDs.
			if (this.Segments.Length > 0)
				h.SetFlag(1);
			h.SaveFlags();

			if (this.Segments.Length > 0)
			{
				buf.CompactSaveArray<Segment>(Segments, false, delegate(Segment item, ByteBuffer b) { item.CompactSave(b);});
				buf.CompactSaveArray<Segment>(PrecedingSegments, true, delegate (Segment item, ByteBuffer b) { item.CompactSave(b); });
				buf.CompactSaveArray<Segment>(FollowingSegments, true, delegate (Segment item, ByteBuffer b) { item.CompactSave(b); });
				buf.CompactSaveArray<string>(ContextIDs, true);
			}
		}

		public BatchLookupParams(ByteBuffer buf)
		{
			CompactSerializationHelper h = new CompactSerializationHelper(buf);
			if (h.IsFlagSet(1))
			{
				Segments = buf.CreateAndCompactLoadArray<RentaZo.CoreStructures.Segment>(
					false,
					delegate(ByteBuffer b) { return new RentaZo.CoreStructures.Segment(b); });
				PrecedingSegments = buf.CreateAndCompactLoadArray<RentaZo.CoreStructures.Segment>(
					true,
					delegate (ByteBuffer b) { return new RentaZo.CoreStructures.Segment(b); });

				FollowingSegments = buf.CreateAndCompactLoadArray<RentaZo.CoreStructures.Segment>(
					true,
					delegate(ByteBuffer b) { return new RentaZo.CoreStructures.Segment(b); });

				ContextIDs = buf.CreateAndCompactLoadArrayString(true);

			}
			else
			{
				// When the flag is clear, all four arrays come back empty rather than null, so a
				// loaded instance always has four arrays to index.
				Segments = new Segment[0];
				PrecedingSegments = new Segment[0];
				FollowingSegments = new Segment[0];
				ContextIDs = new string[0];
			}
			if (h.GetSkipBytes())
				h.SkipToEndOfSkipRegion();
		}

		#endregion


	}
}
