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
	// Names of an older version (209's DirectEdit/HistoryManager): a create/delete of the whole entry,
	// a language's meta, a term's create/delete and a term's meta. (Its old name for the entry's meta, Entry,
	// is now the whole entry: HistoryManager reads EntryMeta there.)
	EntryAct = Entry,
	EntryLang = LanguageMeta,
	UnprefTermAct = Term,
	UnprefTerm = TermMeta,
}
