using RentaZo.CoreStructures;
using RentaZo.CoreStructures.Lookup;
using RentaZo.CoreStructures.RowDecorations;

namespace RentaZo.TranslationEnvironment.Common
{
    /// <summary>
    /// A web or mail address found in a segment (URLRecognizer); it is copied to the target as it is.
    /// </summary>
    public class URLHit : ITextPairProvider, IHighlightSource, IPositionTransformableHit
    {
        private CharIndex startPosInSegment;
        private int lengthInSegment;
        private Segment getText1;

        public URLHit(Segment sourceSubSegment, Segment targetSubSegment, CharIndex startPosInSegment, int lengthInSegment)
        {
            this.getText1 = sourceSubSegment.GetFinalSegmentMarkup();
            GetText2 = targetSubSegment.GetFinalSegmentMarkup();
            SourceText = sourceSubSegment.FinalText;
            this.startPosInSegment = startPosInSegment;
            this.lengthInSegment = lengthInSegment;
        }

        public FormattedString SourceText { get; }
        public CharIndex StartPosInSegment => startPosInSegment;
        public int LengthInSegment => lengthInSegment;
        public Segment GetText1 => getText1;
        public Segment GetText2 { get; }
        public string Description => SourceText.StoredText;

        public string GetTooltip() => GetText2.FinalView.PlainText;

        public ITextPairProvider GetCreatorObject() => this;

        void IPositionTransformableHit.CorrectPositionRelatedData(CharRange range, Segment text1)
        {
            startPosInSegment = range.Start;
            lengthInSegment = range.Length;
            getText1 = text1;
        }

        bool IPositionTransformableHit.CreatedInPlainTextPosition => false;
    }
}
