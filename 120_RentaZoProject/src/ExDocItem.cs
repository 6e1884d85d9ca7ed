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

        /// <summary>
        /// Segments neither confirmed at any level nor locked, from the document's stored statistics (0 when it has none).
        /// Written from its caller, the local translations list's send-to-content-source check.
        /// </summary>
        public int UnconfirmedSegments
        {
            get
            {
                RentaZo.CoreStructures.SegmentCounts counts = DocInfo?.ProgressInfo;
                return counts == null ? 0 : System.Math.Max(0, counts.SegmentsAll - counts.SegmentsLocked - counts.SegmentsCompleted);
            }
        }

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
