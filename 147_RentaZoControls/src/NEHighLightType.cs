namespace RentaZo.Controls
{
	/// <summary>
	/// The highlight types of the compare boxes (022's SegmentCompareControl removes each of them before it marks a new
	/// hit), valued as the numbers its hit-name map gives: terms 0, velde viklatables 1, non-translatables 2, acronyms 12,
	/// translation memory and LSC hits 13. LSC hits are typed 13 with the memory hits, so LSCHighlight takes a number of
	/// its own (no alias).
	/// </summary>
	public enum NEHighLightType
	{
		CLHighlight = 0,
		ALHighlight = 1,
		NTHighlight = 2,
		ACHighlight = 12,
		TMHighlight = 13,
		LSCHighlight = 14
	}
}
