/*
 * Declares hosts that expose single- or multi-selection policies over row controls, and the
 * selection state, text clearing and drag threshold each such row provides.
 */
using System.Windows.Forms;

namespace RentaZo.Controls
{
  public interface ISel1PolicyHost<TRowData, TRow> where TRow : Control, IRow<TRowData>, ISelectableRow
  {
    Sel1Policy<TRowData, TRow> Sel1 { get; }
  }
  public interface ISelMPolicyHost<TRowData, TRow> where TRow : Control, IRow<TRowData>, ISelectableRow
  {
    SelMPolicy<TRowData, TRow> SelM { get; }
  }

  public interface ISelectableRow
  {
    bool Selected { get; set; }
    void ClearTextSelection();
    int SelectionDragThreshold { get; }
  }
}
