// Stand-in for Aspose.Pdf (not used: its package needs a paid licence key): only the members the program's files call.
namespace Aspose.Pdf
{
    /// <summary>
    /// Options for saving a PDF document as a Word document. Mode, RecognizeBullets and
    /// RelativeHorizontalProximity are kept for the callers; the layout analysis (PdfPig) does not
    /// use them: text is always laid out as flowing paragraphs.
    /// </summary>
    public class DocSaveOptions : SaveOptions
    {
        public enum DocFormat
        {
            DocX
        }

        public enum RecognitionMode
        {
            Textbox,
            EnhancedFlow
        }

        public DocFormat Format { get; set; }

        public RecognitionMode Mode { get; set; }

        public bool RecognizeBullets { get; set; }

        public float RelativeHorizontalProximity { get; set; }

        /// <summary>True ends each line of a text block with a line break; false joins the lines of a block with spaces.</summary>
        public bool AddReturnToLineEnd { get; set; }
    }
}
