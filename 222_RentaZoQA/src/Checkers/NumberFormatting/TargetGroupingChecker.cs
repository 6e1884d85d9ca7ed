/*
 * Flags target numbers whose grouping breaks the target settings, and only when ForceGrouping is
 * set. The result is lazy, so nothing runs until it is enumerated, not even the ForceGrouping
 * test. The three tests exclude one another, so each hit yields at most one error.
 */
using System;
using System.Collections.Generic;
using RentaZo.QA.Checkers.NumberFormatting.Errors;
using RentaZo.TranslationEnvironment.Common;
using RentaZo.TranslationEnvironment.Common.Numbers;

namespace RentaZo.QA.Checkers.NumberFormatting;

internal class TargetGroupingChecker
{
	public IEnumerable<TargetGroupingError> Check(IReadOnlyList<NumberHit> targetHits,
		ImmersiveNumberSettings targetNumberSettings)
	{
		if (!targetNumberSettings.ForceGrouping) yield break;

		foreach (var targetHit in targetHits)
		{
			if (targetHit.NumberStructure.OriginalGroupType == NumberHit.NumberType.UnGrouped
			    && NumberTransformer.IsLargeNumber(targetHit.NumberStructure))
			{
				yield return new TargetGroupingError(TargetGroupingErrorType.NotGroupped, targetHit);
			}

			// An ungrouped number that is not large is flagged when its absolute value exceeds 999
			// and NoGrouping is off. For example, 1500 or -1234 is flagged. A hit with no numeric
			// value counts as 0 and is not flagged.
			if (!targetNumberSettings.NoGrouping &&
			    targetHit.NumberStructure.OriginalGroupType == NumberHit.NumberType.UnGrouped &&
			    !NumberTransformer.IsLargeNumber(targetHit.NumberStructure) &&
			    Math.Abs(targetHit.NumericValue ?? 0) > 999)
			{
				yield return new TargetGroupingError(TargetGroupingErrorType.NonStandardNumberFormat, targetHit);
			}

			// With NoGrouping set, a grouped number that is not large is flagged instead.
			if (targetNumberSettings.NoGrouping &&
			    targetHit.NumberStructure.OriginalGroupType is NumberHit.NumberType.Grouped
			    && !NumberTransformer.IsLargeNumber(targetHit.NumberStructure))
			{
				yield return new TargetGroupingError(TargetGroupingErrorType.NonStandardNumberFormat, targetHit);
			}
		}
	}
}
