/*
 * Declares undo and redo lists read by index, operations that undo or redo the last entry, a
 * list-change event, and a switch that freezes UI updates.
 */
using Bridarix.Utils.Delegates;

namespace RentaZo.ApplicationFramework
{
    public interface IUndoable
    {
        event Bridarix.Utils.Delegates.SimpleDelegate UndoRedoListChanged;

        int UndoListLength { get; }
        IUndoRedoItem GetUndoListItem(int ix);
        void UndoLast();

        int RedoListLength { get; }
        IUndoRedoItem GetRedoListItem(int ix);
        void RedoLast();

        void SetUndoUIFreeze(bool freezUpdate);
    }
}
