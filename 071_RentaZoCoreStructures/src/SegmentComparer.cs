using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Bridarix.Utils;
using Bridarix.Utils.Serialization;

namespace RentaZo.CoreStructures
{
	public class SegmentComparer
	{
		public const string DummyModifierUser = "__rentaZo__";
		
		ISegmentComparisonStrategy strategy;

		private SegmentComparer(ISegmentComparisonStrategy strategy)
		{
			this.strategy = strategy;
		}

		/// <summary>
		/// Generates a Segment with change track data that shows the differences between segment1 and segment2.
		/// Equal characters will show up as unchanged, characters deleted from segment2 will show up as deletions, 
		/// characters that are different in segment1 and segment2 will show up as deletions and insertions at the same
		/// place in the final segment.
		/// 
		/// Insertions and deletions with the same author will not be grouped together in the final segment, for example
		/// pre-existing ITags are kept unchanged - note that this means equal texts but differently located ITags will be shown
		/// as deletions + insertions in the resulting segment as well, on the position of the deleted ITag.
		/// </summary>
		public static Segment GenerateDiff(SegmentFinalView segment1, SegmentFinalView segment2, ISegmentComparisonStrategy segmentComparerStrategy = null)
		{
			// When no strategy is given, word-based comparison is the default.
			SegmentComparer sc = new SegmentComparer(segmentComparerStrategy ?? new WordBasedSegmentComparisonStrategy());

			return sc.generateDiff(segment1, segment2);
		}

		Segment generateDiff(SegmentFinalView segment1, SegmentFinalView segment2)
		{
			// Any author set earlier on the strategy is overwritten with this fixed marker user
			// before each comparison.
			strategy.DummyModifierUser = DummyModifierUser;
			
			return strategy.Compare(segment1, segment2);
		}
	}
}
