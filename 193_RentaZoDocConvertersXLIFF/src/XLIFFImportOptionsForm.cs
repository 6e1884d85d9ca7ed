namespace RentaZo.DocConverters.XLIFF
{
    /// <summary>
    /// This enum contains the options for context import.
    /// </summary>
    public enum ContextOptions	{ NoContext, ResnameAsContext, IdAsContext };
	/// <summary>
	/// This enum contains the options for exact matches.
	/// </summary>
	public enum ExactMatchOptions {DontChange, TranslatorConfirmed, Reviewer1Confirmed, Reviewer2Confirmed};
    /// <summary>
    /// This enum contains the options for segmentation after conversion.
    /// </summary>
	// TBAgnostic: set by 120's TransPDFDocumentImportJob for the bilingual files of a translated PDF (segmented as Default).
	public enum SegmentationOptions {Default, SegmentSourceIfNoSegsource, ImportSegmentedContentInsideMrk, TBAgnostic};
	/// <summary>
	/// This enum contains the options for native code masking.
	/// </summary>
	public enum NativeCodeImportOptions	{ Interpret, Mask };
	/// <summary>
	/// This enum contains the options for the languages import.
	/// </summary>
	public enum LanguageImportOptions {ExactLanguageMatch, MainLanguageMatch, AnyLanguage};
	/// <summary>
	/// This enum contains the modes for segmentation of the extracted content.
	/// </summary>
	public enum Xliff1SegmentationMode {IfThereIsNoTarget, WheneverSameNumberOfSegments, DifferentNumberOfSegments};
}
