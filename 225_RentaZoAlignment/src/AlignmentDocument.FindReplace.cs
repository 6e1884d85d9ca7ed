using System;
using System.Collections.Generic;
using RentaZo.Controls;
using RentaZo.Controls.FindReplace;
using RentaZo.Controls.Grids;
using RentaZo.CoreStructures;
using RentaZo.CoreStructures.DocElements;
using RentaZo.CoreStructures.DocElements.SegmentExpandedFormat;
using RentaZo.TranslationEnvironment.FindReplace;
using RentaZo.Common;
using Segment = RentaZo.CoreStructures.Segment;

namespace RentaZo.Alignment
{
    /// <summary>
    /// The current find/replace contracts (147's ISearchable/IReplaceable) of the older alignment document, in no
    /// part: written from the contracts, on the rows its screen shows (AlignmentControl's grid segments).
    /// </summary>
    public partial class AlignmentDocument
    {
        public bool FindDataOrPositionChanged { get; set; }

        public int RowCount
        {
            get { return documentControl == null ? Source.Count : DocumentControl.GUIRowCount; }
        }

        /// <summary>The older segment (RentaZo.Common) at a grid position: the screen's row, or the document's own without a screen.</summary>
        private RentaZo.Common.Segment olderSegmentAt(DocumentEditPosition position)
        {
            if (documentControl == null)
                return position.Side == DocumentEditPosition.SourceSide ? Source[position.Row] : Target[position.Row];
            return DocumentControl.GUISegment(position.Row, position.Side);
        }

        /// <summary>The plain text of the segment at the position, as a segment of the current model.</summary>
        public Segment GetSegmentAtPosition(DocumentEditPosition position)
        {
            RentaZo.Common.Segment segment = olderSegmentAt(position);
            return segment == null ? null : SegmentBuilder.CreateFromString(segment.Text);
        }

        public List<SearchableItem> GetSearchableItems(int rowIx)
        {
            return documentControl == null ? null : DocumentControl.GetSearchableItems(rowIx);
        }

        /// <summary>Searchable index 0 is the source cell, 1 the target cell (see GetSearchableItems).</summary>
        public FindPosition GridPositionToFindPosition(DocumentEditPosition pos)
        {
            if (pos == null)
                return null;
            int index = pos.Side == DocumentEditPosition.SourceSide ? 0 : 1;
            return new FindPosition(pos.Row, index, pos.CharPos, pos.ExpandedCharPos);
        }

        public DocumentEditPosition FindPositionToGridPosition(FindPosition pos)
        {
            if (pos == null)
                return null;
            List<SearchableItem> items = GetSearchableItems(pos.RowIx);
            if (items == null || pos.SearchableIndex >= items.Count)
                return null;
            DocumentEditPosition result = new DocumentEditPosition();
            result.Row = pos.RowIx;
            result.Side = items[pos.SearchableIndex].Side == SourceOrTargetSide.Source ? DocumentEditPosition.SourceSide : DocumentEditPosition.TargetSide;
            result.CharPos = pos.CharPos;
            result.ExpandedCharPos = pos.ExpandedCharPos;
            return result;
        }

        /// <summary>The alignment document keeps no QA warnings: nothing is added.</summary>
        public Guid MatchAddWarning(DocumentEditPosition position, SegmentCheckInfo warning, bool updateUI)
        {
            return Guid.Empty;
        }

        public void ShowMatch(FindResult result)
        {
            if (documentControl != null)
                DocumentControl.ShowMatch(result);
        }

        /// <summary>Replaces in the plain text of the segment at the position (the replacer of 183's find/replace), writes the text back and redraws the screen.</summary>
        public SegmentReplaceResult Replace(DocumentEditPosition pos, ReplaceOptions replaceOptions, ISegmentExpandedFormatConverter expandedFormatConverter)
        {
            bool source = pos.Side == DocumentEditPosition.SourceSide;
            RentaZo.Common.Segment older = olderSegmentAt(pos);
            Segment segment = older == null ? null : SegmentBuilder.CreateFromString(older.Text);
            if (segment == null)
                throw new InvalidOperationException("No segment at the replace position.");
            SegmentReplaceParams replaceParams = new SegmentReplaceParams(segment, replaceOptions.Replacement, pos.Range, pos.ExpandedRange,
                replaceOptions.MatchCase, replaceOptions.SaveFormatting, null, false, replaceOptions.ExpandedTags, expandedFormatConverter,
                replaceOptions.TagList, source);
            SegmentReplaceResult result = SegmentReplacer.ReplaceInSegment(replaceParams, replaceOptions.Regex ? replaceOptions.FindWhat : null);
            if (result.Succeeded)
            {
                older.resetText(result.Segment.ToString());
                if (documentControl != null)
                    DocumentControl.UpdateAlignmentGrid();
            }
            return result;
        }
    }
}
