/*
 * Declares a recognized number that can be highlighted, gives a text pair and can have its
 * positions transformed, while exposing the source and target number text and a parsed number
 * structure.
 */
using RentaZo.CoreStructures;
using RentaZo.CoreStructures.Lookup;
using RentaZo.CoreStructures.RowDecorations;

namespace RentaZo.TranslationEnvironment.Common.Numbers
{
    public interface INumberHit : IHighlightSource, ITextPairProvider, IPositionTransformableHit
    {
        FormattedString TargetText { get; }
        INumberStructure NumberStructure { get; }
        string SourceNumberPart { get; }
        string TargetNumberPart { get; }
        bool IsGroupedOrUngrouped { get; }
        bool NotNumberButNoLetters();
        bool ContainsLetters();
        void SetTargetText(Segment target, string targetNumberPart);
        /// <summary>
        /// Nullable, so callers must handle hits that carry no numeric value.
        /// </summary>
        decimal? NumericValue { get; }
    }
}
