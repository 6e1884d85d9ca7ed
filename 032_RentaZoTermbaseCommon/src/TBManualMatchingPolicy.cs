namespace RentaZo.Termbase.Common;

/// <summary>
/// How to match queried terms?
/// </summary>
public enum TBManualMatchingPolicy
{
	/// <summary>
	/// Do short-string matching, regardless of term boundaries.
	/// </summary>
	AnywhereInTerm,
	/// <summary>
	/// The entire word must be contained in the query, not only one of its substrings.
	/// </summary>
	WholeWordsOnly,
	/// <summary>
	/// The term must be an exact match of the query text.
	/// </summary>
	ExactOnly,
	// 209's TBFindForm names the same policies.
	SubstringCaseInsensitive = AnywhereInTerm,
	WholeWordCaseInsensitive = WholeWordsOnly,
	FullTermCaseInsensitive = ExactOnly
}
