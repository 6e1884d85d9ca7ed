using System;

namespace RentaZo.Termbase.Common.Server.CsvImport;

/// <summary>
/// Which metadata may be specified in a CSV file?
/// </summary>
[Serializable]
public enum TBMetaLevel
{
	/// <summary>
	/// Parallels MetaLevel but uses Lang instead of Language.
	/// </summary>
	Entry,
	Lang,
	Term,
	// Other namings in the older CSV stack and the cell-based entry builders (044).
	entry = Entry,
	lang = Lang,
	Language = Lang,
	TermLanguage = Lang
}
