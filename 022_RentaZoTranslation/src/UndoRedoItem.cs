using RentaZo.ApplicationFramework;

namespace RentaZo.Translation
{
    /// <summary>
    /// Some info undo / redo and stuff about a recorded action in the document
    /// </summary>
    internal abstract partial class UndoRedoItem: IUndoRedoItem
    {
        /// <summary>
        /// See <see cref="IUndoRedoItem.DisplayText"/>
        /// </summary>
        public abstract string DisplayText { get; }

        /// <summary>
        /// See <see cref="IUndoRedoItem.BigChange"/>
        /// </summary>
        public abstract bool BigChange { get; }

        /// <summary>
        /// Row-level Undo and Redo return the displayed row they touched, or -1 when the item does
        /// not work per row; whole-document items override FullUndo and FullRedo instead.
        /// </summary>
        public abstract InfoProvisionType ProvidersToRun { get; }

        internal virtual int Undo(TranslationDocumentCore docData, bool[] needsUpdateOnView, ref int rowsInNeedOfUpdate)
        {
            return -1;
        }

        internal virtual void FullUndo(TranslationDocumentCore docData)
        {
        }

        internal virtual int Redo(TranslationDocumentCore docData, bool[] needsUpdateOnView, ref int rowsInNeedOfUpdate)
        {
            return -1;
        }

        internal virtual void FullRedo(TranslationDocumentCore docData)
        {
        }
    }
}
