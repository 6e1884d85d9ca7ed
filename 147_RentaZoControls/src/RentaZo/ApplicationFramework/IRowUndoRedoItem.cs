/*
 * Declares a row undo item that can check and perform a merge with the neighbouring item and
 * reports a row status.
 */
namespace RentaZo.ApplicationFramework
{
    public interface IRowUndoRedoItem : IUndoRedoItem
    {
        bool CanMergeWithPrevious(IRowUndoRedoItem previous);
        void MergeIntoMe(IRowUndoRedoItem next);
        bool RowStatus { get; }
    }
}
