namespace RentaZo.Project
{
    /// <summary>
    /// Counts for one document (or view) before export: its errors, postponed and empty segments,
    /// or its cells, chapters, graphics and words.
    /// </summary>
    public class ExDocItem
    {
        public ProjectTranslationDocumentInfo DocInfo { get; }
        public int Errors { get; }
        public int EmptySegments { get; }

        public ExDocItem(ProjectTranslationDocumentInfo docInfo, int errors, int postponedSegments, int emptySegments)
        {
            DocInfo = docInfo;
            Errors = errors;
            EmptySegments = emptySegments;
        }

        public ExDocItem(ProjectTranslationDocumentInfo docInfo, int cells, int chapterCount, int graphicsCount, int wordCount)
        {
            DocInfo = docInfo;
        }
    }
}
