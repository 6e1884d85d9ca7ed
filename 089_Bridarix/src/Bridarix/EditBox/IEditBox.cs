namespace Bridarix.EditBox
{
    using System;
    using System.Windows.Forms;
    using Bridarix.Utils;
    using RentaZo.CoreStructures;
    using RentaZo.Controls.EditBox;


    /// <summary>
    /// Undo items must be cloneable; Mark flags an item, and DisplayText can be changed while Text
    /// is read-only.
    /// </summary>
    public interface IUndoRedo : ICloneable
    {
        bool Mark { get; set; }
        String DisplayText { get; set; }
        String Text { get; }
    }


    /// <summary>
    /// Test surface: direct caret moves, tag insertion and the timing meters, so tests can drive
    /// the control without real input.
    /// </summary>
    public interface IEditBoxTest : IEditBox, IDisposable, MouseSB.ISB, IEditSpellingSink
    {
        Meter MDraw { get; set; }
        Meter MPaint { get; set; }
        Meter MAnalyse { get; set; }

        void CaretNextChar();
        void CaretPrevChar();
        void CaretNextWord();
        void CaretPrevWord();
        void CaretLineDown();
        void CaretLineUp();
        void CaretLineStart();
        void CaretLineEnd();
        void CaretDocumentStart();
        void CaretDocumentEnd();

        void InsertTag(String name, EbTag.OpeningType open);
        /// <summary>
        /// effS and effE bound the range; set chooses whether the marking is applied or cleared.
        /// </summary>
        void SetRangeCurly1(int effS, int effE, bool set);
        void SetRangeCurly2(int effS, int effE, bool set);



        Boolean LineEnd { get; }
        Int32 LastX { get; }
    }


    /// <summary>
    /// Older members of the edit box that the older grids still set (written from their calls: 016's BiLingGrid and
    /// MonoLingGrid, 241's TMEditGrid, when the caret runs out of a row and on a mouse press in a row).
    /// </summary>
    public static class EditBoxOlderMembers
    {
        extension(IEditBox editBox)
        {
            /// <summary>
            /// The older drawn edit box drew its own caret and was told not to draw it while the grid moved the
            /// focus to another row (set on the row left and on the row clicked into). The current box
            /// (EditBoxControl, a RichTextBox) shows the system caret, which only the focused box has and which
            /// the box that loses the focus hides by itself: there is nothing left to suppress.
            /// </summary>
            public bool SupressCaret
            {
                set { }
            }
        }
    }
}
