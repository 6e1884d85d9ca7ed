/*
 * Immutable description of one piece of searchable text: the field it came from, its row, its
 * source or target side, an optional character range and the segment holding the text. All
 * constructors funnel into the last one. The string overloads wrap the text through
 * SegmentBuilder.CreateFromString, and the overloads without a range pass CharRange.Invalid.
 */
using RentaZo.Common;
using RentaZo.CoreStructures;
using Segment = RentaZo.CoreStructures.Segment;

namespace RentaZo.Controls.FindReplace
{
    public class SearchableItem
    {
        public FindWhereScope Type
        {
            get;
        }

        public int RowIx
        {
            get;
        }

        public SourceOrTargetSide Side
        {
            get;
        }

        public CharRange Range
        {
            get;
        }

        public Segment Segment
        {
            get;
        }

        /// <summary>
        /// Searchable item that will be converted into a hidden segment with given text.
        /// </summary>
        public SearchableItem(string text, int rowIx, FindWhereScope type, SourceOrTargetSide side, CharRange range)
            : this(SegmentBuilder.CreateFromString(text), rowIx, type, side, range)
        { }

        /// <summary>
        /// Items that cover their whole text (022's TranslationDocument): no range within the source.
        /// </summary>
        public SearchableItem(string text, int rowIx, FindWhereScope type, SourceOrTargetSide side)
            : this(text, rowIx, type, side, CharRange.Invalid)
        { }

        public SearchableItem(Segment segment, int rowIx, FindWhereScope type, SourceOrTargetSide side)
            : this(segment, rowIx, type, side, CharRange.Invalid)
        { }

        /// <summary>
        /// Stores the arguments as given without checks, so a null segment or a negative row index
        /// is kept unchanged.
        /// </summary>
        public SearchableItem(Segment segment, int rowIx, FindWhereScope type, SourceOrTargetSide side, CharRange range)
        {
            Type = type;
            Range = range;
            Segment = segment;
            Side = side;
            RowIx = rowIx;
        }
    }
}
