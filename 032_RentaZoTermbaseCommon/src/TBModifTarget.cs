namespace RentaZo.Termbase.Common;

public enum TBModifTarget
{
	/// <summary>
	/// Values parallel TbModifTargetDto; keep both in the same order.
	/// </summary>
	Entry,
	EntryMeta,
	Language,
	LanguageMeta,
	Term,
	TermMeta,
}
