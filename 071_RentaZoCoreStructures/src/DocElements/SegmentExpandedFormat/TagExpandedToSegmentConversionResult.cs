/*
 * Holds the result of converting expanded text back into a Segment, together with the
 * PositionMappings between the two. The constructor rejects null for both. Equality needs both
 * Segment.Equals and the order-sensitive mappings comparison to agree. The hash comes from the
 * segment alone, so it holds only if Segment's own Equals and GetHashCode agree.
 */
using System;

namespace RentaZo.CoreStructures.DocElements.SegmentExpandedFormat
{
	public class TagExpandedToSegmentConversionResult
	{
		private readonly Segment segment;

		private readonly PositionMappings positionMappings;

		public Segment Segment
		{
			get { return segment; }
		}

		public PositionMappings PositionMappings
		{
			get { return positionMappings; }
		}

		public TagExpandedToSegmentConversionResult(Segment segment, PositionMappings positionMappings)
		{
			if (segment == null)
			{
				throw new ArgumentNullException("segment");
			}
			if (positionMappings == null)
			{
				throw new ArgumentNullException("positionMappings");
			}
			this.segment = segment;
			this.positionMappings = positionMappings;
		}

		public bool Equals(TagExpandedToSegmentConversionResult obj)
		{
			if (obj == null)
			{
				return false;
			}
			return this.Segment.Equals(obj.Segment) && this.PositionMappings.Equals(obj.PositionMappings);
		}

		public override bool Equals(object obj)
		{
			return Equals(obj as TagExpandedToSegmentConversionResult);
		}

		public override int GetHashCode()
		{
			return this.Segment.GetHashCode();
		}
	}
}
