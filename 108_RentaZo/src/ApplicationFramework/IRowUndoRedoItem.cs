/*
 * Undo/redo entry that can be merged with neighbouring entries of the same kind.
 */
namespace RentaZo.ApplicationFramework
{
    public interface IRowUndoRedoItem : IUndoRedoItem
    {
	    bool CanMergeWithPrevious (IRowUndoRedoItem previous);
	    void MergeIntoMe (IRowUndoRedoItem next);
        bool RowStatus { get; }
    }
}
