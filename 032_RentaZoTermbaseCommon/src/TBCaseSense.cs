namespace RentaZo.Termbase.Common;

public enum TBCaseSense
{
	/// <summary>
	/// Values parallel TbCaseSenseDto; keep both in the same order.
	/// </summary>
	Strict,
	Near,
	Insensitive,
	// Other namings in the older CSV importers (044).
	CaseSense = Strict,
	CasePermissive = Near,
	CaseInsense = Insensitive,
	// 209's EditTBEntryMainMetaControl (its combo box position is the value).
	CaseSensitive = Strict,
	CaseSensitivesWordParts = Near,
	CaseInsensitivesWordParts = Insensitive
}
