/*
 * Sorts hit arrays in place for display: by start position ascending, then at the same start
 * very-low-priority mixed hits last, longer hits first, and lower type values first.
 */
using System;
using RentaZo.TranslationEnvironment.Common.Numbers;

namespace RentaZo.TranslationEnvironment.Common.Numbers;

/// <summary>
/// Ordering for <see cref="NumberHit"/> list rendering.
/// </summary>
public static class NumberHitSorter
{
	public static void SortHitsByStartPosAsc(NumberHit[] hits)
	{
		Array.Sort(hits, CompareHitsAsTheyShouldAppear);
	}

	/// <summary>
	/// Null hits sort before any hit. Hits equal in start, priority, length and type return 0, and
	/// since Array.Sort is not stable their relative order is not fixed.
	/// </summary>
	public static int CompareHitsAsTheyShouldAppear(NumberHit leftHit, NumberHit rightHit)
	{
		if (leftHit == null && rightHit == null)
		{
			return 0;
		}

		if (leftHit == null && rightHit != null)
		{
			return -1;
		}

		if (leftHit != null && rightHit == null)
		{
			return 1;
		}

		if (leftHit.StartPosInSegment > rightHit.StartPosInSegment)
		{
			return 1;
		}

		if (leftHit.StartPosInSegment < rightHit.StartPosInSegment)
		{
			return -1;
		}

		// VeryLowPriorityMixed must lose to other types
		if (leftHit.NumberStructure.OriginalGroupType == NumberHit.NumberType.VeryLowPriorityMixed &&
			rightHit.NumberStructure.OriginalGroupType != NumberHit.NumberType.VeryLowPriorityMixed)
		{
			return 1;
		}

		if (leftHit.NumberStructure.OriginalGroupType != NumberHit.NumberType.VeryLowPriorityMixed &&
			rightHit.NumberStructure.OriginalGroupType == NumberHit.NumberType.VeryLowPriorityMixed)
		{
			return -1;
		}

		if (leftHit.LengthInSegment < rightHit.LengthInSegment)
		{
			return 1;
		}

		if (leftHit.LengthInSegment > rightHit.LengthInSegment)
		{
			return -1;
		}

		if (leftHit.NumberStructure.OriginalGroupType < rightHit.NumberStructure.OriginalGroupType)
		{
			return -1;
		}

		if (leftHit.NumberStructure.OriginalGroupType > rightHit.NumberStructure.OriginalGroupType)
		{
			return 1;
		}

		return 0;
	}
}
