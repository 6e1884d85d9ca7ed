/*
 * Contracts for undo/redo entries and for an edit box test surface. The test interface combines
 * the edit box, disposal, mouse message handling and the spelling result sink. It adds caret
 * movement commands, tag insertion, range marking and three Meter properties.
 */
namespace Bridarix.EditBox
{
    using System;
    using System.Windows.Forms;
    using Bridarix.Utils;
    using RentaZo.CoreStructures;
    using RentaZo.Controls.EditBox;


    /// <summary>
    /// Entries can be copied through ICloneable.Clone; Text is read-only, while Mark and
    /// DisplayText can be changed after creation.
    /// </summary>
    public interface IUndoRedo : ICloneable
    {
        bool Mark { get; set; }
        String DisplayText { get; set; }
        String Text { get; }
    }


    public interface IEditBoxTest : IEditBox, IDisposable, MouseSB.ISB, IEditSpellingSink
    {
        Meter MDraw { get; set; }
        Meter MPaint { get; set; }
        Meter MAnalyse { get; set; }

        /// <summary>
        /// Caret moves at six granularities: character, word, line, line start and end, and
        /// document start and end.
        /// </summary>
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
        void SetRangeCurly1(int effS, int effE, bool set);
        void SetRangeCurly2(int effS, int effE, bool set);



        Boolean LineEnd { get; }
        Int32 LastX { get; }
    }
}
