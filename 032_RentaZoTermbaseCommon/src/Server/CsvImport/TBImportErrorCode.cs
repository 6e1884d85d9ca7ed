namespace RentaZo.Termbase.Common.Server.CsvImport;

public enum TBImportErrorCode {
	/// <summary>
	/// None, zero, means no error; the other codes count up from one.
	/// </summary>
	None = 0,
	/// <summary>
	/// Appended codes keep the existing values; inserted ones shift every later value.
	/// </summary>
	InvalidBooleanValue,
	InvalidIntValue, // and int vector
	InvalidIntArrayValue,
	InvalidFloatValue,
	InvalidImageValue,
	InvalidDateTimeValue,
	InvalidPicklistItem,
	EntryIdAlreadyUsed,
	EntryIdAlreadyUsedActionSkip,
	EntryIdAlreadyUsedActionOverwrite,
	UnexptectedEntryId,
	RequiredMetaMissing,
	FailedToAddEntryToTb,
	UnexpectedErrorAndImportHalted,
	LanguageNotAllowed,
	InvalidNumerOfLanguagesInEntry,
	LanguageNotMapped, 
	FieldTooLong,
	// Names the older CSV importers of 044 (DummyTBImporter, ExtendingTBImporter) log with (appended).
	DuplicateIds,
	EntryIdAlreadyExists,
	TBEntryCouldNotBeImported
}
