using RentaZo.ApplicationFramework;
using RentaZo.CoreStructures;
using RentaZo.CoreStructures.RowDecorations;

namespace RentaZo.Translation
{
    /// <summary>
    /// Some information on how to undo/redo editing in a row.
    /// </summary>
    /// <remarks>
    /// The way this is planned to be used: when an edit is detected WITHIN ONE ROW (so modifying undo redo 
    /// stack will only handle the row editing only), the edit begins in UREWrapper.BeginRowEdit
    /// and ends in UREWrapper.EndRowEdit. When beginning a row edit, the state of of the current row's
    /// tags, comments so on is recorded. After the edit ends, the state of the row is recorded,
    /// and compared with the previous state, and depending on what kind of change has actually
    /// happened, undo message is set accordingly and a URRowEditItem is put on the undo stack.
    /// </remarks>
    internal class URRowEditItem: UndoRedoItem
    {

       /// <summary>
        /// The row number in the TranslationDocument
        /// </summary>
        int rowNum;

        /// <summary>
        /// The object that implements UndoRedo for a single row
        /// </summary>
        IRowUndoRedoItem ruri;

        /// <summary>
        /// Constructor
        /// </summary>
        public URRowEditItem(int rowNum, IRowUndoRedoItem ruri)
        {
            this.rowNum = rowNum;
            this.ruri = ruri;
        }


        public IRowUndoRedoItem RowUndoRedoItem
        {
            get { return this.ruri; }
        }

        /// <summary>
        /// The zero-based target row number where the row edit happened
        /// </summary>
        public int RowNum
        {
            get { return this.rowNum; }
        }

        /// <summary>
        /// See <see cref="UndoRedoItem.DisplayText"/>
        /// </summary>
        public override string DisplayText
        {
            // Example: RowNum 0 with item text "Typed" gives "[1] Typed".
            get { return "[" + (RowNum + 1).ToString() + "] " + this.ruri.DisplayText; }
        }

        /// <summary>
        /// See <see cref="UndoRedoItem.BigChange"/>
        /// </summary>
        public override bool BigChange
        {
            get { return false; }
        }

        /// <summary>
        /// See <see cref="UndoRedoItem.ProvidersToRun"/>
        /// </summary>
        public override InfoProvisionType ProvidersToRun
        {
            get
            {
                return InfoProvisionType.None;
            }
        }

    }
}
