namespace RentaZo.Termbase.Common;

/// <summary>
/// How should the text in the termbase case be matched to the query text?
/// </summary>
public enum TBCaseMatchingPolicy
{
	/// <summary>
	/// The case of the terms is ignored, and is case type is not more restrictive. Term is
	/// returned if query matches all ignore-case substrings, and somewhere in the query there's
	/// at least the specified case type.<br/>
	/// So, if the TBCaseType on a term is CamelCase, "Big Fox" would match "big fox," and
	/// "How the _Big Fox Trots," but not "Big BASSET."
	/// </summary>
	IgnoreCase,
	/// <summary>
	/// Remove annoying characters from the specified TBCaseType for the term, and make sure only
	/// that case type is matched exactly -- it can't be more restrictive or more lax. Match if
	/// the query is an ignore-case match.<br/>
	/// So, if the TBCaseType is CamelCase, "Big Fox" would match "big fOX". It would #not match
	/// "Big BASSET" or "How the Big Fox trots"
	/// </summary>
	MatchAsSpecifiedForTerm,
	/// <summary>
	/// Match only when the query has exactly the specified TBCaseType for the term, in
	/// case-sensitive search<br/>
	/// So, it the TBCaseType is Caps, then "FOX" will only match "FOX," but not "fOX" or "BROWN
	/// FOX." Conversely, if the TBCaseType is CamelCase, then "Fox" will match "The Fox" but not
	/// "FOX".
	/// </summary>
	ExactCaseOnly,
	// 209's TBFindForm names the same policies.
	CaseSensitive = ExactCaseOnly,
	CaseInsensitive = IgnoreCase
}
