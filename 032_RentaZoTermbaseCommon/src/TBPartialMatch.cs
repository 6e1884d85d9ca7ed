namespace RentaZo.Termbase.Common;

/// <summary>
/// Specifies which query results are valid above a limit of matched letters 
/// (relative to complete query length).
/// </summary>
public enum TBPartialMatch
{
	/// <summary>
	/// Any percentage of matched letters is valid for retrieval.
	/// </summary>
	Any,
	/// <summary>
	/// At least 50% of the found letter sequence must match the query.
	/// </summary>
	Half,
	/// <summary>
	/// Only results, which match the complete query are valid.
	/// </summary>
	None,
	/// <summary>
	/// A specific percentage of matched letters is valid for retrieval.
	/// </summary>
	Custom,
	// Other namings in the older CSV importers (044).
	Prefix = Any,
	HalfPrefix = Half,
	NoPrefix = None,
	// 209's EditTBEntryMainMetaControl (its combo box lists Any, Half, None, Custom in this order).
	HalfWord = Half,
	Exact = None
}
