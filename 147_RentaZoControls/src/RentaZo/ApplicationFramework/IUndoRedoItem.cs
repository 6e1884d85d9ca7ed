/*
 * Declares an undo or redo entry, identified to users only by its display text.
 */
namespace RentaZo.ApplicationFramework
{
    public interface IUndoRedoItem
    {
        string DisplayText { get; }
    }
}
