/*
 * Declares a grid's row source: indexed row data with original row numbers, per-row update flags
 * that the view clears, and an event raised when data changes.
 */
namespace RentaZo.Controls
{
  public delegate void IGridDataBinderDataUpdatedHandler(bool forceUpdateEverything);

  public interface IGridDataBinder<TRowData>
  {
    int RowCount { get; }
    int MaxRowNumber { get; }

    event IGridDataBinderDataUpdatedHandler DataUpdated;

    TRowData this[int row] { get; set; }

    int GetOriginalRowNumber(int row);
    bool IsRowUpdated(int row);

    void ClearUpdateFlag(int row);

    void DataUpdateReadyOnView();
  }
}
