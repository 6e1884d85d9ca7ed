/*
 * Holds the outcome of splitting a segment in two: both resulting segments, a tag count, a flag
 * and two formatted whitespace strings. Values are set only by the internal constructor and stay
 * read-only.
 */
namespace RentaZo.CoreStructures
{
	public class SegmentSplitResult
	{
		internal SegmentSplitResult(int numOfStructuralTags1, bool lastCharIsStructTag, FormattedString endingWS1, FormattedString startingWS2, Segment part1, Segment part2)
		{
			NumOfStructuralTags1 = numOfStructuralTags1;
			LastCharIsStructTag = lastCharIsStructTag;

			EndingWS1 = endingWS1;
			StartingWS2 = startingWS2;

			Part1 = part1;
			Part2 = part2;
		}

		public readonly int NumOfStructuralTags1;
		public readonly bool LastCharIsStructTag;
		public readonly FormattedString EndingWS1;
		public readonly FormattedString StartingWS2; 
		public readonly Segment Part1;
		public readonly Segment Part2;
	}
}
