using System.Drawing;
using System.Collections.ObjectModel;
using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.Controls.EditBox;
using RentaZo.Controls.FindReplace;
using RentaZo.CoreStructures;
using Segment = RentaZo.Common.Segment;

namespace RentaZo.TMDirectEdit
{
    /// <summary>
    /// The current contracts of the TM direct edit screen (147's ISearchableControl/IEditableControlEx, 108's
    /// IEditableContainer) that the older TMDirectEditControl does not hold, in no part: written from the contracts,
    /// handing over to what the screen and its grid (147's TMDirectEditGrid of rich text boxes) already hold.
    /// </summary>
    public partial class TMDirectEditControl
    {
        /// <summary>findNext's side code for both sides (0; 1 and 2 are DocumentEditPosition.SourceSide and TargetSide).</summary>
        private const int BothSides = 0;

        /// <summary>147's CommandBinding takes handlers that return whether they handled the command: the screen's
        /// command methods return nothing and always handle it.</summary>
        private static RentaZo.ApplicationFramework.CommandBinding.CommandHandler handled(System.Action command)
        {
            return delegate { command(); return true; };
        }

        /// <summary>Whether the memory's source (or target) language is written right to left.</summary>
        private bool isRTL(bool source)
        {
            return RentaZo.Languages.LanguageData.IsRTL(source ? Document.TMGLobalInfo.LanguagePair.Source : Document.TMGLobalInfo.LanguagePair.Target);
        }

        #region IEditableControlEx

        /// <summary>The grid edits in rich text boxes, which have no overwrite mode (as 147's AlignmentGrid of the same
        /// grid family): always false; setting it changes nothing.</summary>
        public bool OverwriteMode
        {
            get { return false; }
            set { }
        }

        /// <summary>The grid's boxes are rich text boxes, no IEditBox (as 147's AlignmentGrid): none.</summary>
        public IEditBox ActiveEditBox
        {
            get { return null; }
        }

        public IEditBox FocusedActiveEditBox
        {
            get { return null; }
        }

        /// <summary>A memory entry's text takes no XML inline tags here (as 147's AlignmentGrid): none.</summary>
        public ReadOnlyCollection<TagDefinitionElement> SupportedInlineTags
        {
            get { return null; }
        }

        #endregion

        #region ISearchableControl

        /// <summary>Selects the found text: the screen's ShowMatch takes the real row, the side and the plain-text start.</summary>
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

        /// <summary>The real position of the caret (Position), or null while no row is active.</summary>
        public DocumentEditPosition EditPosition
        {
            get { return tmDirectEditGrid.ActiveTextBox == null ? null : (DocumentEditPosition)Position; }
        }

        /// <summary>The screen selects no range of rows for find: null, as for no selection.</summary>
        public DocumentEditPosition RowSelectionEndPosition
        {
            get { return null; }
        }

        /// <summary>Only the active row is selected; its real index (as Position gives it).</summary>
        public int[] GetSelectedRowIndexes()
        {
            if (tmDirectEditGrid.ActiveRow < 0)
                return new int[0];
            return new int[] { ActiveRowIndex };
        }

        public int ActiveRowIndex
        {
            get
            {
                if (tmDirectEditGrid.ActiveRow < 0 || tmDirectEditHandler == null)
                    return -1;
                return history.Virtual2Real(tmDirectEditGrid.ActiveRow, tmDirectEditHandler.AllCount);
            }
        }

        public Point GetGridTopRightInScreenPosition()
        {
            return tmDirectEditGrid.PointToScreen(new Point(tmDirectEditGrid.Width, 0));
        }

        #endregion

        #region IEditableContainer

        public System.Windows.Forms.TextBoxBase ActiveTextBox
        {
            get { return tmDirectEditGrid.ActiveTextBox; }
        }

        /// <summary>The segment of the active column in the active row.</summary>
        public Segment ActiveSegment
        {
            get { return tmDirectEditGrid.ActiveColumn == 1 ? tmDirectEditGrid.ActiveSourceSegment : tmDirectEditGrid.ActiveTargetSegment; }
        }

        /// <summary>The active pair was changed from outside: the rows show the held segments again.</summary>
        public void ActiveSegmentPairChanged()
        {
            UpdateTMDirectEditGrid();
        }

        public void UpdateAllShownValues()
        {
            UpdateTMDirectEditGrid();
        }

        #endregion
    }
}
