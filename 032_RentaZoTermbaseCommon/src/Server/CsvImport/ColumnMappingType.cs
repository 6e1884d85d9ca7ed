using System;

namespace RentaZo.Termbase.Common.Server.CsvImport;

/// <summary>
/// How to interpret a data column during CSV import.
/// </summary>
[Serializable]
public enum ColumnMappingType
{
	/// <summary>
	/// The column holds an entry ID. The ID may be an auto ID already defined in the TB, but
	/// even if it's the literal "auto" string, the column type must be set to EntryId.
	/// </summary>
	EntryId,
	/// <summary>
	/// The column contains a term for a specific language.
	/// </summary>
	Term,
	/// <summary>
	/// The column contains a term
	/// </summary>
	TermInfo,
	/// <summary>
	/// The column defines a language in the output.
	/// </summary>
	LanguageDef,
	/// <summary>
	/// The column defines a language in the output.
	/// </summary>
	Language,
	/// <summary>
	/// The column contains a value that maps to a TB metadata.
	/// </summary>
	Meta,
	// Other namings of these meanings in the older CSV stack and the cell-based entry builders (044).
	EntryID = EntryId,
	TermBoilerplate = Term,
	OneColumnTermInfo = TermInfo,
	Definition = LanguageDef,
	LanguageDefinition = LanguageDef,
	LanguageBoilerplate = LanguageDef,
	CustomMeta = Meta,
	CustomTerbaseMeta = Meta,
	TextField = Meta
}
