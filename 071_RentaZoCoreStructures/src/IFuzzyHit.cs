/*
 * Exposes a fuzzy hit's match rate, role, fragment position, origin and source and target segments
 * on top of ITextPairProvider. Every property except TextCompareData is read-only, and the
 * fragment length changes only through ChangeFragmentLength.
 */
using System;

namespace RentaZo.CoreStructures
{
	public interface IFuzzyHit : ITextPairProvider
	{
		Int32 MatchRate { get; }
		Roles Role { get; }
		bool BelowFuzzyThreshold { get; }
		NearExactFreckles NearExactFreckles { get; }
		bool FragmentHit { get; }
		Int32 FragmentStart { get; }
		Int32 FragmentLength { get; }
		DateTime LastModified { get; }
		String UserName { get; }
		Segment SourceSegment { get; }
		Segment TargetSegment { get; }
		Guid SourceResourceGuid { get; }
		String SourceResourceName { get; }


		void ChangeFragmentLength(Int32 newFragmentLength);

		IFuzzyHit Clone();

		TextCompareData TextCompareData
		{
			get;
			set;
		}

		UnambiguityCheckResult Unambiguity
		{
			get;
		}
	}
}
