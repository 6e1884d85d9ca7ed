/*
 * Legacy undo/redo contract with separate undo and redo lists, each read by index with its own
 * length, plus last-item actions and a change event.
 */
namespace RentaZo.ApplicationFramework.Legacy
{
	public delegate void UndoRedoListChangedHandler ();
	
	public interface IUndoable
	{
		event UndoRedoListChangedHandler UndoRedoListChanged;

		int UndoListLength { get; }
		IUndoRedoItem GetUndoListItem (int ix);
		void UndoLast ();

		int RedoListLength { get; }
		IUndoRedoItem GetRedoListItem (int ix);
		void RedoLast ();

		void SetUndoUIFreeze (bool freezUpdate);
	}
}
