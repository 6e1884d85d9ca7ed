using System.Windows.Forms;
using MouseSB;
using RentaZo.Controls.EditBox;
using RentaZo.Controls;
using Xunit;

namespace RentaZo.Tests
{
    public class GridContainerTests
    {
        class Row : Control, IRow<string>
        {
            public event IRowItemSizeChangedHandler ItemSizeChanged;
            public event IRowKeyPressedHandler KeyPressed;
            public event DragDropHandler DragDropH;
            public event DragOverHandler DragOverH;
            public event HiddenCursorDelegate HiddenCursor;
            public event IRowFlushEditedDataHandler FlushEditedData;
            public SBH SBH { get; }
            public Row() { SBH = new SBH(this); }
            public bool OnMouseMsg(object sender, ref MouseEventArgs e, Msg m, bool sink) => false;
            public bool OnMouseLeft(object sender) => false;
            public void FocusItem() { }
            public void SetSize(int width, int maxHeight) => Size = new System.Drawing.Size(width, 20);
            public int Measure(int width, int maxHeight) => 20;
            public bool OnMouseWheelEvent(MouseEventArgs e) => false;
            public void SimulateClick(int xp, int yp) { }
            public string Data { get; set; }
            public bool Dirty => false;
            public void ClearDirty() { }
            public int RowNumber { get; set; }
            public bool FocusSafeVisible { set { } }
            public int OriginalNumber { set { } }
            public int RowCount { set { } }
            public bool Active { get; set; }
            public int MinimumHeight => 20;
        }

        class Grid : GridContainer<string, Row>
        {
            protected override Row CreateRow() => new Row();
            protected override void DisposeRow(Row row) => row.Dispose();
            protected override void InitRowFromData(Row row) { }
        }

        class Binder : IGridDataBinder<string>
        {
            readonly string[] rows = { "a", "b", "c" };
            public int RowCount => rows.Length;
            public int MaxRowNumber => rows.Length;
            public event IGridDataBinderDataUpdatedHandler DataUpdated;
            public string this[int row] { get => rows[row]; set => rows[row] = value; }
            public int GetOriginalRowNumber(int row) => row;
            public bool IsRowUpdated(int row) => false;
            public void ClearUpdateFlag(int row) { }
            public void DataUpdateReadyOnView() { }
        }

        // The editor drops the hit list's binder when it closes a document, then disposes the list.
        [Fact]
        public void DisposeAfterBinderDropped()
        {
            var grid = new Grid { Size = new System.Drawing.Size(200, 100) };
            grid.DataBinder = new Binder();
            Assert.Equal(3, grid.RowCount);
            grid.DataBinder = null;
            grid.Dispose();
            Assert.True(grid.IsDisposed);
        }
    }
}
