using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.Controls.EditBox;
using RentaZo.Controls.FindReplace;
using RentaZo.CoreStructures;
using Segment = RentaZo.CoreStructures.Segment;

namespace RentaZo.Alignment
{
    /// <summary>
    /// The current find/replace contracts (147's ISearchableControl and IEditableControlEx) of the older alignment
    /// screen, in no part: written from the contracts, handing over to what the screen and its grid already hold
    /// (the grid is 147's AlignmentGrid, itself an IEditableControlEx; ShowMatch, SaveActualSegment, Position).
    /// </summary>
    public partial class AlignmentControl
    {
        public bool OverwriteMode
        {
            get { return grid.OverwriteMode; }
            set { grid.OverwriteMode = value; }
        }

        public IEditBox ActiveEditBox
        {
            get { return grid.ActiveEditBox; }
        }

        public IEditBox FocusedActiveEditBox
        {
            get { return grid.FocusedActiveEditBox; }
        }

        public ReadOnlyCollection<TagDefinitionElement> SupportedInlineTags
        {
            get { return grid.SupportedInlineTags; }
        }

        /// <summary>Selects the found text: the older ShowMatch takes the row, the side and the plain-text start.</summary>
        public void ShowMatch(FindResult result)
        {
            DocumentEditPosition pos = result == null ? null : result.GetGridPositon();
            if (pos == null)
                return;
            ShowMatch(pos, new string(' ', pos.Length));
        }

        public void SaveActiveRow()
        {
            SaveActualSegment();
        }

        /// <summary>Before the document is saved: the cell being edited goes into the document.</summary>
        internal void FlushAllEditedData()
        {
            SaveActualSegment();
        }

        public DocumentEditPosition EditPosition
        {
            get { return grid.ActiveTextBox == null ? null : (DocumentEditPosition)Position; }
        }

        /// <summary>The alignment screen selects no range of rows for find: null, as for no selection.</summary>
        public DocumentEditPosition RowSelectionEndPosition
        {
            get { return null; }
        }

        public int[] GetSelectedRowIndexes()
        {
            ArrayList rows = grid.ActiveColumn == 1 ? grid.SelectedRows1 : grid.SelectedRows2;
            List<int> indexes = new List<int>();
            if (rows != null)
                foreach (object row in rows)
                    indexes.Add((int)row);
            if (indexes.Count == 0 && grid.ActiveRow >= 0)
                indexes.Add(grid.ActiveRow);
            return indexes.ToArray();
        }

        public int ActiveRowIndex
        {
            get { return grid.ActiveRow; }
        }

        public Point GetGridTopRightInScreenPosition()
        {
            return grid.PointToScreen(new Point(grid.Width, 0));
        }

        /// <summary>The grid row's source and target segments, for the find/replace engine.</summary>
        internal List<SearchableItem> GetSearchableItems(int rowIx)
        {
            if (rowIx < 0 || rowIx >= GUISource.Count)
                return null;
            List<SearchableItem> items = new List<SearchableItem>();
            if (GUISource[rowIx] != null)
                items.Add(new SearchableItem(GUISource[rowIx].Text, rowIx, FindWhereScope.Source, SourceOrTargetSide.Source));
            if (GUITarget[rowIx] != null)
                items.Add(new SearchableItem(GUITarget[rowIx].Text, rowIx, FindWhereScope.Target, SourceOrTargetSide.Target));
            return items;
        }

        internal int GUIRowCount
        {
            get { return GUISource == null ? 0 : GUISource.Count; }
        }

        internal RentaZo.Common.Segment GUISegment(int row, int side)
        {
            return side == DocumentEditPosition.SourceSide ? GUISource[row] : GUITarget[row];
        }

        /// <summary>147's CommandBinding takes handlers that return whether they handled the command: the screen's
        /// command methods return nothing and always handle it.</summary>
        private static RentaZo.ApplicationFramework.CommandBinding.CommandHandler handled(System.Action command)
        {
            return delegate { command(); return true; };
        }

        /// <summary>The document's older segments as segments of the current model (their text), in the same order,
        /// for the TM export (AlignmentExportController), whose links index them.</summary>
        private static IList<Segment> currentSegments(SegmentCollection segments)
        {
            List<Segment> result = new List<Segment>(segments.Count);
            for (int i = 0; i < segments.Count; i++)
                result.Add(segments[i] == null ? null : SegmentBuilder.CreateFromString(segments[i].Text));
            return result;
        }
    }

    /// <summary>What the older alignment screen asks of 147's AlignmentGrid beyond its members: making the active
    /// cell editable and redrawing the active row.</summary>
    internal static class AlignmentGridEditing
    {
        public static void EditSource(this AlignmentGrid grid, int column, int row)
        {
            AlignmentRow active = grid.GetActiveRow(column);
            if (active == null)
                return;
            if (column == 1)
                active.txtText1.ReadOnly = false;
            else
                active.txtText2.ReadOnly = false;
        }

        public static void UpdateActiveGUIRow(this AlignmentGrid grid)
        {
            AlignmentRow active = grid.GetActiveRow(grid.ActiveColumn);
            if (active != null)
                active.UpdateActiveGUIRow();
        }
    }
}
