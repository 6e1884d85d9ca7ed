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
	TBEntryCouldNotBeImported,
	// Other namings of these meanings in the older CSV stack and the cell-based entry builders (044).
	NoError = None,
	InvalidBooleanFormat = InvalidBooleanValue,
	BooleanNeeded = InvalidBooleanValue,
	InvalidIntFormat = InvalidIntValue,
	InvalidIntegerNumber = InvalidIntValue,
	NotNumericFormat = InvalidIntArrayValue,
	MetaInvalidIntVector = InvalidIntArrayValue,
	InvalidFloatingPointNumber = InvalidFloatValue,
	FileNotFound = InvalidImageValue,
	ImageFileNotFoundExc = InvalidImageValue,
	CouldNotOpenImageFile = InvalidImageValue,
	InvalidDateTime = InvalidDateTimeValue,
	InvalidDate = InvalidDateTimeValue,
	InvalidDateValue = InvalidDateTimeValue,
	DuplicatedEntryId = EntryIdAlreadyUsed,
	InvalidNumberOrNumberMissing = UnexptectedEntryId,
	InvalidEntryIdNumber = UnexptectedEntryId,
	MissingRequiredMetadata = RequiredMetaMissing,
	UnknownLangName = LanguageNotMapped,
	TruncatedAndNotImported = FieldTooLong,
	// Codes the older CSV stack and the cell-based entry builders (044) log that have no meaning above (appended).
	EmptyEntry,
	DuplicateLanguage,
	UnsupportedTermInfo,
	InvalidValue,
	MetaTypeMismatch,
	InvalidMetaValue,
	LanguageCouldNotBeAddedBecauseNoLanguageIdCouldBeMatchedForCultureName,
	LanguageCouldNotBeAddedBecauseHasNoPlatformCultureName
}
