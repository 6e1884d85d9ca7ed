/*
 * Pairs a source segment with its target and serializes them back to back, source first. The
 * reading constructor must read them in that same order.
 */
using Bridarix.Utils.Serialization;
using RentaZo.CoreStructures;

namespace RentaZo.Muse
{
	// Holds a source and a target segment.
	public class SegmentPair : ICompactSerializable
	{
		public Segment Source { get; private set; }
		public Segment Target { get; private set; }

		public SegmentPair(Segment source, Segment target)
		{
			Source = source;
			Target = target;
		}

		public void CompactSave(ByteBuffer buf)
		{
			Source.CompactSave(buf);
			Target.CompactSave(buf);
		}

		public SegmentPair(ByteBuffer buf)
		{
			Source = new Segment(buf);
			Target = new Segment(buf);
		}
	}
}
