using System;

namespace RentaZo.Termbase.Common;

[Serializable]
public enum TBMetaScope
{
	/// <summary>
	/// Declaration order sets the numeric values used in serialization.
	/// </summary>
	Global,
	Entry,
	Language,
	Term,
	// Other namings in the older CSV stack (044).
	ms_Entry = Entry,
	ms_Language = Language,
	ms_Term = Term,
	tbmsEntry = Entry,
	tbmsLang = Language,
	tbmsTerm = Term,
	// 044's QTermMultiTermExporter leaves definitions of no scope out of the export; no definition of this model has it.
	None = -1
}
