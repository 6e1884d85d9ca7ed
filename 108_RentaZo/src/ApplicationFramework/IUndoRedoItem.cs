/*
 * Minimal undo/redo entry, exposing only its display text.
 */
namespace RentaZo.ApplicationFramework
{
	public interface IUndoRedoItem
	{
		string DisplayText { get; }
	}
}
