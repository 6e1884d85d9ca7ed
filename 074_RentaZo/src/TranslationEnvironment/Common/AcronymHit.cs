using System.Linq;
using RentaZo.CoreStructures;
using RentaZo.CoreStructures.RowDecorations;
using RentaZo.CoreStructures.Lookup;

namespace RentaZo.TranslationEnvironment.Common
{
    /// <summary>
    /// Represents an abbreviation hit.
    /// </summary>
    public class AcronymHit : ITextPairProvider, IHighlightSource, IPositionTransformableHit
    {
        #region fields

        private FormattedString sourceText;
        private FormattedString targetText;
        private CharIndex startPosInSegment;
        private int lengthInSegment;
        private Segment getText1;
        private Segment getText2;

        #endregion

        #region properties

        /// <summary>
        /// Source text containing both source and target code. It is just the source text
        /// because the source and target codes are the same.
        /// </summary>
        public FormattedString SourceText
        {
            get { return sourceText; }
        }

        /// <summary>
        /// Target text containing both source and target code. It is empty because the 
        /// source and target codes are the same.
        /// </summary>
        public FormattedString TargetText
        {
            // A null target text is reported as FormattedString.Empty, so callers never need a
            // null check here, while SourceText may still be null.
            get { return targetText ?? FormattedString.Empty; }
        }

        /// <summary>
        /// The position of segment in the hit.
        /// </summary>
        public CharIndex StartPosInSegment
        {
            get { return startPosInSegment; }
        }

        /// <summary>
        /// The length of the segment in the hit.
        /// </summary>
        public int LengthInSegment
        {
            get { return lengthInSegment; }
        }

        #region ITextPairProvider Members

        /// <summary>
        /// Source text containing both source and target code. It is the marked up source
        /// text because the source and target codes are the same.
        /// </summary>
        public Segment GetText1
        {
            get { return getText1; }
        }

        /// <summary>
        /// Target text containing both source and target code. It is the marked up source 
        /// text because the source and target codes are the same.
        /// </summary>
        public Segment GetText2
        {
            get { return getText2; }
        }

        /// <summary>
        /// Description of the hit.
        /// </summary>
        public string Description
        {
            // The description is the stored source text, so it throws if the source sub-segment
            // had no final text.
            get { return sourceText.StoredText; }
        }

        #endregion

        #endregion

        #region constructors

        /// <summary>
        /// Creates a new instance of <see cref="AcronymHit"/>.
        /// </summary>
        /// <param name="sourceSubSegment">The source text taken from the projects segment and adjusted to one single hit.</param>
        /// <param name="targetSubSegment">The target text taken from the projects segment and adjusted to one single hit.</param>
        /// <param name="startPosInSegment">The position of segment in the hit.</param>
        /// <param name="lengthInSegment">The length of the segment in the hit.</param>
        public AcronymHit(Segment sourceSubSegment, Segment targetSubSegment, CharIndex startPosInSegment,
            int lengthInSegment)
        {
            // Markup is captured from both sub-segments before their final texts, so the text pair
            // and the plain texts come from the same sub-segments given by the caller.
            this.getText1 = sourceSubSegment.GetFinalSegmentMarkup();
            this.getText2 = targetSubSegment.GetFinalSegmentMarkup();
            this.sourceText = sourceSubSegment.FinalText;
            this.targetText = targetSubSegment.FinalText;
            this.startPosInSegment = startPosInSegment;
            this.lengthInSegment = lengthInSegment;
        }
        #endregion

        #region methods

        public string GetTooltip()
        {
            // The tooltip shows the plain view of the target markup, not the source, so it follows
            // getText2 even after a position correction.
            return getText2.FinalView.PlainText;
        }

        public ITextPairProvider GetCreatorObject()
        {
            return this;
        }

        /// <summary>
        /// Only the start, the length and the source markup are replaced; sourceText, targetText
        /// and getText2 keep the values from construction.
        /// </summary>
        void IPositionTransformableHit.CorrectPositionRelatedData(CharRange range, Segment text1)
        {
            this.startPosInSegment = range.Start;
            this.lengthInSegment = range.Length;
            this.getText1 = text1;
        }

        /// <summary>
        /// Always false: positions of this hit are not given in plain text coordinates.
        /// </summary>
        bool IPositionTransformableHit.CreatedInPlainTextPosition
        {
            get { return false; }
        }

        #endregion
    }
}
