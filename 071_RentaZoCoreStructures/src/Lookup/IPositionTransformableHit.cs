using RentaZo.CoreStructures.RowDecorations;

namespace RentaZo.CoreStructures.Lookup
{
    public interface IPositionTransformableHit
    {
        CharIndex StartPosInSegment { get; }
        int LengthInSegment { get; }
        FormattedString SourceText { get; }
        /// <summary>
        /// False when the hit comes from the TM, for example. True when it comes from a terminologyu or a spelling check.
        /// If this is false, the hit is changed tracked according to the segment edit history.
        /// if this is true, the hit does not change.
        /// </summary>
        bool CreatedInPlainTextPosition { get; }
        /// <summary>
        /// Shifts the hit to a new range of the given text after change-tracked positions are
        /// mapped.
        /// </summary>
        void CorrectPositionRelatedData(CharRange range, Segment sourceText);
    }
}
