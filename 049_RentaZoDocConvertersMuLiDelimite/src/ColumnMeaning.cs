namespace RentaZo.DocConverters.MuLiDelimited
{
    /// <summary>
    /// The meaning of a column, by the codes of <see cref="ColumnMeaningValues"/> (the order of
    /// LocalizedStrings.ColumnMeaningStrings); the import and preview name the translation column Target.
    /// </summary>
    public enum ColumnMeaning
    {
        NotImported = ColumnMeaningValues.NotImported,
        Context = ColumnMeaningValues.Context,
        Comment = ColumnMeaningValues.Comment,
        Condition = ColumnMeaningValues.Condition,
        SourceText = ColumnMeaningValues.SourceText,
        Target = ColumnMeaningValues.Translation,
        InPlaceTranslated = ColumnMeaningValues.InPlaceTranslation,
        LengthLimit = ColumnMeaningValues.LengthLimit,
        SubtitleStart = ColumnMeaningValues.SubtitleStart,
        SubtitleEnd = ColumnMeaningValues.SubtitleEnd
    }

    /// <summary>
    /// The raw meaning codes the workbook cache compares cells' columns with: the text columns whose cells the background
    /// colour rules apply to (the source, its comment, and the translation, a cell of several lines).
    /// </summary>
    internal static class ColumnImportMeaning
    {
        public const ushort SourceText = ColumnMeaningValues.SourceText;
        public const ushort Comment = ColumnMeaningValues.Comment;
        public const ushort AllowMultiline = ColumnMeaningValues.Translation;
    }
}
