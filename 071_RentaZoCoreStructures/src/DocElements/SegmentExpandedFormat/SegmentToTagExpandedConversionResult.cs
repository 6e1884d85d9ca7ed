/*
 * Holds the result of converting a segment into expanded text: the text together with the
 * PositionMappings that relate its positions back to normal ones. The constructor rejects null for
 * both, so Equals and GetHashCode can dereference them freely. Equality compares text and
 * mappings, while the hash uses only the text, so equal results always share a hash.
 */
using System;

namespace RentaZo.CoreStructures.DocElements.SegmentExpandedFormat
{
	public class SegmentToTagExpandedConversionResult
	{
		private readonly string expandedText;

		private readonly PositionMappings positionMappings;

		public string ExpandedText
		{
			get { return expandedText; }
		}

		public PositionMappings PositionMappings
		{
			get { return positionMappings; }
		}

		public SegmentToTagExpandedConversionResult(string expandedText, PositionMappings positionMappings)
		{
			if (expandedText == null)
			{
				throw new ArgumentNullException("expandedText");
			}
			if (positionMappings == null)
			{
				throw new ArgumentNullException("positionMappings");
			}
			this.expandedText = expandedText;
			this.positionMappings = positionMappings;
		}

		public bool Equals(SegmentToTagExpandedConversionResult obj)
		{
			if (obj == null)
			{
				return false;
			}
			return this.ExpandedText.Equals(obj.ExpandedText) && this.PositionMappings.Equals(obj.PositionMappings);
		}

		public override bool Equals(object obj)
		{
			return Equals(obj as SegmentToTagExpandedConversionResult);
		}

		public override int GetHashCode()
		{
			return this.ExpandedText.GetHashCode();
		}
	}
}
