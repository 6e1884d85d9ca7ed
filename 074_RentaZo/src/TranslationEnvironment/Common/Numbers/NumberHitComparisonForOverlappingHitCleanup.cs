namespace RentaZo.TranslationEnvironment.Common.Numbers
{
	internal class NumberHitComparisonForOverlappingHitCleanup
	{
		/// <summary>
		/// Sorts the best hit first within each position, and positions from last to first: later
		/// start, then non-VeryLowPriorityMixed, then XNumber over MixedAnything, then longer
		/// length, then higher type value. Null hits sort last.
		/// </summary>
		public static int CompareHitsDescending(NumberHit left, NumberHit right)
		{
			if (left == null)
			{
				if (right == null)
				{
					return 0;
				}
				else
				{
					return 1;
				}
			}

			if (right == null)
			{
				return -1;
			}

			if (left.StartPosInSegment < right.StartPosInSegment)
			{
				return 1;
			}

			if (left.StartPosInSegment > right.StartPosInSegment)
			{
				return -1;
			}

			// Deprioritize very-low-priority mixed matches (e.g. "1A", "2024-09-10-v1")
			// so that any other hit at the same position wins
			if (left.NumberStructure.OriginalGroupType == NumberHit.NumberType.VeryLowPriorityMixed &&
				right.NumberStructure.OriginalGroupType != NumberHit.NumberType.VeryLowPriorityMixed)
			{
				return 1; // left (very-low-priority mixed) comes after right
			}

			if (left.NumberStructure.OriginalGroupType != NumberHit.NumberType.VeryLowPriorityMixed &&
				right.NumberStructure.OriginalGroupType == NumberHit.NumberType.VeryLowPriorityMixed)
			{
				return -1; // right (very-low-priority mixed) comes after left
			}

			// MixedAnything and PlainX can overlap at the same position.
			if (left.NumberStructure.OriginalGroupType == NumberHit.NumberType.MixedAnything &&
				right.NumberStructure.OriginalGroupType == NumberHit.NumberType.XNumber)
			{
				return 1; // left (MixedAnything) comes after right (PlainX)
			}

			if (left.NumberStructure.OriginalGroupType == NumberHit.NumberType.XNumber &&
				right.NumberStructure.OriginalGroupType == NumberHit.NumberType.MixedAnything)
			{
				return -1; // right (MixedAnything) comes after left (PlainX)
			}

			if (left.LengthInSegment < right.LengthInSegment)
			{
				return 1;
			}

			if (left.LengthInSegment > right.LengthInSegment)
			{
				return -1;
			}

			// Per examples:
			// 4 numbers grouped - 1 number ungrouped
			// 3 numbers grouped - 1 number grouped
			// 2 numbers grouped - 1 date
			// 6 digits in total - 4 digits in total

			if (left.NumberStructure.OriginalGroupType > right.NumberStructure.OriginalGroupType)
			{
				return -1;
			}

			if (left.NumberStructure.OriginalGroupType < right.NumberStructure.OriginalGroupType)
			{
				return 1;
			}

			return 0;
		}

		/// <summary>
		/// Uses the same ranking as CompareHitsDescending but ignores start position. A null first
		/// hit always loses, and a null second hit loses to any non-null first hit.
		/// </summary>
		public static bool IsFirstHitBetter(NumberHit first, NumberHit second)
		{
			if (first == null)
			{
				return false;
			}

			if (second == null)
			{
				return true;
			}

			// VeryLowPriorityMixed always loses to any other type
			if (first.NumberStructure.OriginalGroupType == NumberHit.NumberType.VeryLowPriorityMixed &&
				second.NumberStructure.OriginalGroupType != NumberHit.NumberType.VeryLowPriorityMixed)
			{
				return false; // first (very-low-priority mixed) is worse
			}

			if (first.NumberStructure.OriginalGroupType != NumberHit.NumberType.VeryLowPriorityMixed &&
				second.NumberStructure.OriginalGroupType == NumberHit.NumberType.VeryLowPriorityMixed)
			{
				return true; // first is better
			}

			if (first.NumberStructure.OriginalGroupType == NumberHit.NumberType.MixedAnything &&
				second.NumberStructure.OriginalGroupType == NumberHit.NumberType.XNumber)
			{
				return false;
			}

			if (first.NumberStructure.OriginalGroupType == NumberHit.NumberType.XNumber &&
				second.NumberStructure.OriginalGroupType == NumberHit.NumberType.MixedAnything)
			{
				return true;
			}

			if (first.LengthInSegment < second.LengthInSegment)
			{
				return false;
			}

			if (first.LengthInSegment > second.LengthInSegment)
			{
				return true;
			}

			// When both hits are the same length and neither is VeryLowPriorityMixed, the lower
			// type value wins, unlike CompareHitsDescending, which puts the higher value first.
			return first.NumberStructure.OriginalGroupType < second.NumberStructure.OriginalGroupType;
		}
	}
}
