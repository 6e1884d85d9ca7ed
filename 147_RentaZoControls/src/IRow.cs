/*
 * Declares a grid row control over data of type TRowData. It raises events for size changes, key
 * presses, drag and drop, a hidden cursor and flushing edits. Measure and SetSize take a width and
 * a maximum height, and Dirty with ClearDirty track edits that are not yet saved.
 */
using System.ComponentModel.Design;
using System.Windows.Forms;
using RentaZo.Controls;
using RentaZo.Controls.EditBox;
using MouseSB;

namespace RentaZo.Controls
{  
	public delegate void IRowItemSizeChangedHandler();
	public delegate void IRowKeyPressedHandler(object sender, KeyEventArgs e);
	public delegate void IRowFlushEditedDataHandler(Control sender);

	public interface IRow<TRowData> : MouseSB.ISB
	{
    event IRowItemSizeChangedHandler ItemSizeChanged;
    event IRowKeyPressedHandler KeyPressed;
    event DragDropHandler DragDropH;
    event DragOverHandler DragOverH;
    event HiddenCursorDelegate HiddenCursor;
		event IRowFlushEditedDataHandler FlushEditedData;

    void FocusItem();
		void SetSize(int width, int maxHeight);
		int Measure(int width, int maxHeight);
    bool OnMouseWheelEvent(MouseEventArgs e);

		void SimulateClick(int xp, int yp);

    TRowData Data { get; set; }

    bool Dirty { get; }

    void ClearDirty();
    int RowNumber { get; set; }
    /// <summary>
    /// These set-only members are values the host pushes into the row.
    /// </summary>
    bool FocusSafeVisible { set; }
    int OriginalNumber { set; }
    int RowCount { set; }
    bool Active { set; get; }

    int MinimumHeight { get;}
	}
}
