using System;
using RentaZo.CoreStructures;
using Bridarix.Utils;
using RentaZo.Common;

namespace RentaZo.Controls.FindReplace
{
    /// <summary>
    /// Represents a result of Find And Replace, possibly with no results.
    /// </summary>
    public class FindResult
    {
        /// <summary>
        /// Shared empty result; both fields are null, so IsNotFound is true for it.
        /// </summary>
        public static readonly FindResult NotFound = new FindResult(null, null);

        /// <summary>
        /// The origin of the item. Type of the searchable as well as row and side.
        /// </summary>
        public SearchableItem Origin { get; private set; }

        /// <summary>
        /// The range of the match.
        /// </summary>
        public FindPositionRange Range { get; private set; }

        /// <summary>
        /// Initializes the result with origin where it was found and the range of the match.
        /// </summary>
        public FindResult(SearchableItem item, FindPositionRange resultRange)
        {
            Origin = item;
            Range = resultRange;
        }

        /// <summary>
        /// Returns whether a match was not found.
        /// </summary>
        public bool IsNotFound =>     ( Origin == null || Range == null );

        /// <summary>
        /// Returns the wanted position in the grid with the data of the found item.
        /// </summary>
        public DocumentEditPosition GetGridPositon()
        {
            // Callers get null rather than a position when nothing matched.
            if (IsNotFound)
            {
                return null;
            }

            // The row comes from the match range, not from the origin item.
            var position = new DocumentEditPosition
            {
                Row = Range.RowIx,
                Side = Origin.Side == SourceOrTargetSide.Source ? DocumentEditPosition.SourceSide : DocumentEditPosition.TargetSide
            };

            // Comments and context IDs are not grid text, so the caret goes to the start of the
            // cell with an empty range and no expanded range.
            if (Origin.Type == FindWhereScope.Comment || Origin.Type == FindWhereScope.ContextId)
            {
                position.Range = CharRange.CreateFromStartLength(CharIndex.Zero, 0);
                position.ExpandedRange = IntRange.Invalid;
            }
            else
            {
                // Segment matches carry both the plain and the tag-expanded character ranges.
                position.Range = Range.CharRange;
                position.ExpandedRange = Range.ExpandedCharRange;
            }
            return position;
        }
    }
}
