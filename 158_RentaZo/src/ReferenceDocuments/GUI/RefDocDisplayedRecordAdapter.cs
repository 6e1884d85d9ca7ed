/*
 * Sets up a WinForms DataGridView that lists reference-document records, then gives its cells
 * tooltips and its rows background colours. AdaptGridViewColumns fixes the width, header,
 * editability and sort mode of seven columns. It also subscribes dataGridView_Tooltips to
 * CellFormatting, so a cell's tooltip is recomputed each time that cell is formatted. Both the
 * tooltip handler and DataGridViewPrePaint read the row's bound RefDocDisplayedRecordBase and its
 * RefDocInfo to choose text or a colour.
 */
using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.ReferenceDocuments.Common;
using RentaZo.ReferenceDocuments;
using System.Windows.Forms;
using System.Drawing;
namespace RentaZo.ReferenceDocuments.GUI
{
    public class RefDocDisplayedRecordAdapter:IRefDocAdapter
    {
        public void AdaptGridViewColumns(DataGridView dgv)
        {
            // Fixed pixel width for columns 0 and 1. Both get blank headers and no resizing, so
            // only their header tooltips describe them.
            int num = 26;
            // Only an empty grid leaves early. Past this check, columns 0 to 6 are indexed
            // directly, so a non-empty grid must have at least seven columns.
            if (dgv.Columns.Count == 0)
            {
                return;
            }
            dgv.Columns[0].Width = num;
            dgv.Columns[0].Resizable = DataGridViewTriState.False;
            dgv.Columns[0].HeaderText = "";
            dgv.Columns[0].ToolTipText = RentaZoResourceManager.Instance.GetString("RefDocManipulatorControl.HeaderToolTip.DocType");
            dgv.Columns[0].ReadOnly = true;
            dgv.Columns[1].Width = num;
            dgv.Columns[1].Resizable = DataGridViewTriState.False;
            dgv.Columns[1].HeaderText = "";
            dgv.Columns[1].ToolTipText = RentaZoResourceManager.Instance.GetString("RefDocManipulatorControl.HeaderToolTip.ReadOnly");
            dgv.Columns[1].ReadOnly = true;
            // Columns 2 to 6 share the leftover width in proportion to FillWeight. With 330 pixels
            // to share, the total weight is 90 + 4 × 60 = 330, so the name column gets 90 pixels
            // and each of the other four gets 60.
            dgv.Columns[2].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            dgv.Columns[2].FillWeight = 90f;
            dgv.Columns[2].HeaderText = RentaZoResourceManager.Instance.GetString("RefDocManipulatorControl.HeaderToolTip.Name");
            dgv.Columns[2].ReadOnly = true;
            dgv.Columns[3].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            dgv.Columns[3].FillWeight = 60f;
            dgv.Columns[3].HeaderText = RentaZoResourceManager.Instance.GetString("RefDocManipulatorControl.HeaderToolTip.SourceLang");
            dgv.Columns[3].ReadOnly = true;
            dgv.Columns[4].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            dgv.Columns[4].FillWeight = 60f;
            dgv.Columns[4].HeaderText = RentaZoResourceManager.Instance.GetString("RefDocManipulatorControl.HeaderToolTip.TargetLang");
            dgv.Columns[4].ReadOnly = true;
            dgv.Columns[5].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            dgv.Columns[5].FillWeight = 60f;
            dgv.Columns[5].HeaderText = RentaZoResourceManager.Instance.GetString("RefDocManipulatorControl.HeaderToolTip.Description");
            // Description and keywords, columns 5 and 6, are the only columns a user can edit.
            dgv.Columns[5].ReadOnly = false;
            dgv.Columns[6].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            dgv.Columns[6].FillWeight = 60f;
            dgv.Columns[6].HeaderText = RentaZoResourceManager.Instance.GetString("RefDocManipulatorControl.HeaderToolTip.KeyWords");
            dgv.Columns[6].ReadOnly = false;
            // With Programmatic, clicking a header does not sort the grid on its own; any sorting
            // has to come from code.
            for (int i = 0; i < dgv.ColumnCount; i++)
            {
                dgv.Columns[i].SortMode = DataGridViewColumnSortMode.Programmatic;
            }
            // This runs after the loop so it overrides the Programmatic mode for the two editable
            // columns.
            dgv.Columns[6].SortMode = DataGridViewColumnSortMode.NotSortable;
            dgv.Columns[5].SortMode = DataGridViewColumnSortMode.NotSortable;
            // The handler is added on every call, so adapting the same grid again registers it one
            // more time.
            dgv.CellFormatting += new DataGridViewCellFormattingEventHandler(dataGridView_Tooltips);
        }
        /// <summary>
        /// Expects the sender to be a DataGridView whose rows are bound to
        /// RefDocDisplayedRecordBase items. Column 0 gets a tooltip by matching its image, column 1
        /// by the read-only flag, and every other column shows its own value.
        /// </summary>
        private void dataGridView_Tooltips(object sender, DataGridViewCellFormattingEventArgs e)
        {
            DataGridView dataGridView = sender as DataGridView;
            DataGridViewCell dataGridViewCell = dataGridView.Rows[e.RowIndex].Cells[e.ColumnIndex];
            RefDocDisplayedRecordBase refDocDisplayedRecordBase = dataGridView.Rows[e.RowIndex].DataBoundItem as RefDocDisplayedRecordBase;
            RefDocInfo info = refDocDisplayedRecordBase.GetInfo();
            if (e.ColumnIndex == 0)
            {
                // The == between object and Image compares references. It matches only when the
                // cell holds the same Image instance that GetImage returns. If none of the four
                // images match, the tooltip is left as it was.
                if (dataGridViewCell.Value == ImageProviderProxy.GetImage(ImageName.doctypeBilingual))
                {
                    dataGridViewCell.ToolTipText = RentaZoResourceManager.Instance.GetString("RefDocManipulatorControl.CellToolTip.DocTypeBilingual");
                    return;
                }
                if (dataGridViewCell.Value == ImageProviderProxy.GetImage(ImageName.doctypeMonolingual))
                {
                    dataGridViewCell.ToolTipText = RentaZoResourceManager.Instance.GetString("RefDocManipulatorControl.CellToolTip.DocTypeMonolingual");
                    return;
                }
                if (dataGridViewCell.Value == ImageProviderProxy.GetImage(ImageName.doctypeAligned))
                {
                    // Aligned documents show one of two tooltips, depending on whether the
                    // alignment has been confirmed as finished.
                    if (info.FinishedAlignment)
                    {
                        dataGridViewCell.ToolTipText = RentaZoResourceManager.Instance.GetString("RefDocManipulatorControl.CellToolTip.DocTypeConfirmedAlignment");
                        return;
                    }
                    dataGridViewCell.ToolTipText = RentaZoResourceManager.Instance.GetString("RefDocManipulatorControl.CellToolTip.DocTypeUnConfirmedAlignment");
                    return;
                }
                else if (dataGridViewCell.Value == ImageProviderProxy.GetImage(ImageName.doctypeReferencefile))
                {
                    dataGridViewCell.ToolTipText = RentaZoResourceManager.Instance.GetString("RefDocManipulatorControl.CellToolTip.DocTypeReferenceFile");
                    return;
                }
            }
            else
            {
                if (e.ColumnIndex == 1)
                {
                    if (info.ReadOnly)
                    {
                        dataGridViewCell.ToolTipText = RentaZoResourceManager.Instance.GetString("RefDocManipulatorControl.CellToolTip.ReadOnly");
                        return;
                    }
                    dataGridViewCell.ToolTipText = RentaZoResourceManager.Instance.GetString("RefDocManipulatorControl.CellToolTip.NotReadOnly");
                    return;
                }
                else
                {
                    // This is a direct cast, so the cell value must be a string or null. A null
                    // value gives an empty tooltip.
                    dataGridViewCell.ToolTipText = (string)dataGridViewCell.Value;
                }
            }
        }
        /// <summary>
        /// Chooses the row's default background colour from the document type. Alignment rows are
        /// cyan when finished and light cyan otherwise, Monolingual rows are light gray, and Binary
        /// rows are light yellow. The row must be bound to a RefDocDisplayedRecordBase.
        /// </summary>
        public void DataGridViewPrePaint(DataGridView dgv, DataGridViewRowPrePaintEventArgs e)
        {
            RefDocDisplayedRecordBase refDocDisplayedRecordBase = dgv.Rows[e.RowIndex].DataBoundItem as RefDocDisplayedRecordBase;
            RefDocInfo info = refDocDisplayedRecordBase.GetInfo();
	        if (info.DocType == RefDocType.Alignment)
	        {
		        if (refDocDisplayedRecordBase.GetInfo().FinishedAlignment)
		        {
			        dgv.Rows[e.RowIndex].DefaultCellStyle.BackColor = System.Drawing.Color.Cyan;
		        }
		        else
		        {
			        dgv.Rows[e.RowIndex].DefaultCellStyle.BackColor = System.Drawing.Color.LightCyan;
		        }
	        }
	        else if (info.DocType == RefDocType.Monolingual)
	        {
                dgv.Rows[e.RowIndex].DefaultCellStyle.BackColor = Color.LightGray;
	        }
	        else
	        {
    		    // Any type other than Alignment, Monolingual or Binary returns without setting a
    		    // colour, so the row keeps whatever BackColor it already had.
    		    if (info.DocType != RefDocType.Binary)
	        	{
			        return;
		        }
                dgv.Rows[e.RowIndex].DefaultCellStyle.BackColor = Color.LightYellow;
	        }
	    }
    }
}
