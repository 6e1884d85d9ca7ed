/*
 * Compares two rows field by field in a fixed order and stops at the first difference. A differing
 * source or changed comments sets srcOrMetaDifferent; a difference in translation state, match
 * rate, lock, target or any of the three commit user names only leaves identical false. identical
 * is true only when nothing differs, and RowsEqual returns just that flag.
 */
using System;
using RentaZo.CoreStructures;

namespace RentaZo.Translation.Versioning;

public static class MinorVersionComparator
{
	public static void Compare(TranslationRow a, TranslationRow b, out bool identical, out bool srcOrMetaDifferent)
	{
		// Either argument being null throws ArgumentException; the empty branches serve only to
		// end the chain.
		if (a == null || b == null)
		{
			throw new ArgumentException("Policy allows no null arguments");
		}
		identical = false;
		srcOrMetaDifferent = false;
		if (!SegmentEqualityComparerFactory.FullCompare.Equals(a.Source, b.Source))
		{
			srcOrMetaDifferent = true;
		}
		else if (a.Decoration.CommentsHaveChanged(b.Decoration, true))
		{
			srcOrMetaDifferent = true;
		}
		else if (a.Decoration.TranslationState != b.Decoration.TranslationState)
		{
		}
		else if (a.Decoration.MatchRate != b.Decoration.MatchRate)
		{
		}
		else if (a.Decoration.Locked != b.Decoration.Locked)
		{
		}
		else if (!SegmentEqualityComparerFactory.FullCompare.Equals(a.Target, b.Target))
		{
		}
		else if (a.Decoration.GetTranslatorCommitUserName() != b.Decoration.GetTranslatorCommitUserName())
		{
		}
		else if (a.Decoration.GetReviewer1CommitUserName() != b.Decoration.GetReviewer1CommitUserName())
		{
		}
		else if (a.Decoration.GetReviewer2CommitUserName() != b.Decoration.GetReviewer2CommitUserName())
		{
		}
		else
		{
			identical = true;
		}
	}

	public static bool RowsEqual(TranslationRow a, TranslationRow b)
	{
		Compare(a, b, out var identical, out var _);
		return identical;
	}
}
