using RentaZo.TranslationEnvironment.Common;

namespace RentaZo.QA.Checkers.NumberFormatting;

internal partial class NumberPairChecker
{
	/// <summary>
	/// Pairs by value only plain numbers without a unit; numbers with units are left to the
	/// measurement check.
	/// </summary>
	private bool ValidateSegmentForNumberCheck(NumberHit hit)
	{
		return hit.IsGroupedOrUngrouped && IsHitWithoutAfterNumber(hit);
	}
}
