namespace RentaZo.DocConverters.Markdown.Handlers
{
    /// <summary>
    /// Wrapper class to include the formatting logic for the exported translations (HTML tags)
    /// </summary>
    internal class FormattingExportResult
    {
        /// <summary>
        /// Constructor for FormattingExportResult.
        /// </summary>
        /// <param name="result">An already formatted string for export with the original text, where formatting is set.</param>
        /// <param name="foundUnderlinedPieceOfText">The result might include a text that is underlined, thus the export has to switch to HTML mode.</param>
        /// <param name="offsetBecauseOfNewlines">How many characters were needed to add because of newlines.</param>
        public FormattingExportResult(string result, bool foundUnderlinedPieceOfText, int offsetBecauseOfNewlines)
        {
            Result = result;
            FoundUnderlinedPieceOfText = foundUnderlinedPieceOfText;
            OffsetBecauseOfNewlines = offsetBecauseOfNewlines;
        }

        /// <summary>
        /// An already formatted string for export with the original text, where formatting is set.
        /// </summary>
        public string Result { get; }

        /// <summary>
        /// The result might include a text that is underlined, thus the export has to switch to HTML mode.
        /// </summary>
        public bool FoundUnderlinedPieceOfText { get; }

        /// <summary>
        /// How many characters were needed to add because of newlines.
        /// </summary>
        public int OffsetBecauseOfNewlines { get; }
    }
}
