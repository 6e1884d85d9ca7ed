/*
 * Prepares a DataGridView whose rows are bound to reference document records. AdaptGridViewColumns
 * sizes, labels, locks and sets sort modes on columns by the shared index constants, then
 * subscribes the tooltip handler to CellFormatting. DataGridViewPrePaint colors each row by
 * document type. Both read the record behind a row through DataBoundItem, so every row must be
 * bound to a RefDocDisplayedRecordBase. AdaptGridViewColumns must run after the columns exist, and
 * each call adds one more tooltip subscription.
 */
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.Controls.ResFx;
using RentaZo.ReferenceDocuments.Common;

namespace RentaZo.ReferenceDocuments.GUI
{
    /// <summary>
    /// The grid supports mass selection and mass removal of documents.
    /// </summary>
	public class CheckableRefDocDisplayedRecordAdapter : IRefDocAdapter
	{
		/// <summary>
		/// Meant to be called for each row before painting. Bilingual documents match no branch, so
		/// their rows keep whatever back color they already have.
		/// </summary>
		public void DataGridViewPrePaint(DataGridView dgv, DataGridViewRowPrePaintEventArgs e)
		{
			RefDocDisplayedRecordBase item = dgv.Rows[e.RowIndex].DataBoundItem as RefDocDisplayedRecordBase;
			RefDocInfo rdInfo = item.GetInfo();
			if (rdInfo.DocType == RefDocType.Alignment)
			{
				// Finished alignments get the stronger Cyan and unfinished ones get LightCyan,
				// matching the two alignment tooltips below.
				if (item.GetInfo().FinishedAlignment)
				{
					dgv.Rows[e.RowIndex].DefaultCellStyle.BackColor = System.Drawing.Color.Cyan;
				}
				else
				{
					dgv.Rows[e.RowIndex].DefaultCellStyle.BackColor = System.Drawing.Color.LightCyan;
				}
			}
			else if (rdInfo.DocType == RefDocType.Binary)
			{
				dgv.Rows[e.RowIndex].DefaultCellStyle.BackColor = System.Drawing.Color.LightGray;
			}
			else if (rdInfo.DocType == RefDocType.Monolingual)
			{
				dgv.Rows[e.RowIndex].DefaultCellStyle.BackColor = System.Drawing.Color.LightYellow;
			}
		}

		public void AdaptGridViewColumns(DataGridView dgv)
		{
			// The same 26 pixel width is used for both the check box column and the type icon
			// column.
			int columnSizeisChecked = 26;

			dgv.Columns[CheckableRefDocDisplayedRecord.IsCheckedColumnIdx].Width = columnSizeisChecked;
			dgv.Columns[CheckableRefDocDisplayedRecord.IsCheckedColumnIdx].Resizable = DataGridViewTriState.False;
			// The check box column is the only column here left editable. Every other configured
			// column is set read-only.
			dgv.Columns[CheckableRefDocDisplayedRecord.IsCheckedColumnIdx].ReadOnly = false;
			// The header cell is replaced with a check box header and its text is blanked.
			dgv.Columns[CheckableRefDocDisplayedRecord.IsCheckedColumnIdx].HeaderCell = new DatagridViewCheckBoxHeaderCell();
			dgv.Columns[CheckableRefDocDisplayedRecord.IsCheckedColumnIdx].HeaderText = "";
			dgv.Columns[CheckableRefDocDisplayedRecord.IsCheckedColumnIdx].ToolTipText = RentaZoResourceManager.Instance.GetString("RefDocManipulatorControl.HeaderToolTip.IsChecked");

			dgv.Columns[CheckableRefDocDisplayedRecord.DocTypeColumnIdx].Width = columnSizeisChecked;
			dgv.Columns[CheckableRefDocDisplayedRecord.DocTypeColumnIdx].Resizable = DataGridViewTriState.False;
			dgv.Columns[CheckableRefDocDisplayedRecord.DocTypeColumnIdx].HeaderText = RentaZoResourceManager.Instance.GetString("RefDocManipulatorControl.HeaderToolTip.DocType");
			dgv.Columns[CheckableRefDocDisplayedRecord.DocTypeColumnIdx].ToolTipText = RentaZoResourceManager.Instance.GetString("RefDocManipulatorControl.HeaderToolTip.DocType");
			dgv.Columns[CheckableRefDocDisplayedRecord.DocTypeColumnIdx].ReadOnly = true;

			// Fill columns share the leftover width by FillWeight. With weights 90, 60, 60, 60 and
			// 60, the total is 330, so Name gets 90/330, about 27 percent, and each other column
			// gets about 18 percent.
			dgv.Columns[RefDocDisplayedRecordBase.NameColumnIdx].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
			dgv.Columns[RefDocDisplayedRecordBase.NameColumnIdx].FillWeight = 90;
			dgv.Columns[RefDocDisplayedRecordBase.NameColumnIdx].HeaderText = RentaZoResourceManager.Instance.GetString("RefDocManipulatorControl.HeaderToolTip.Name");
			dgv.Columns[RefDocDisplayedRecordBase.NameColumnIdx].ReadOnly = true;

			dgv.Columns[RefDocDisplayedRecordBase.SourceLangColumnIdx].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
			dgv.Columns[RefDocDisplayedRecordBase.SourceLangColumnIdx].FillWeight = 60;
			dgv.Columns[RefDocDisplayedRecordBase.SourceLangColumnIdx].HeaderText = RentaZoResourceManager.Instance.GetString("RefDocManipulatorControl.HeaderToolTip.SourceLang");
			dgv.Columns[RefDocDisplayedRecordBase.SourceLangColumnIdx].ReadOnly = true;

			dgv.Columns[RefDocDisplayedRecordBase.TargetLangColumnIdx].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
			dgv.Columns[RefDocDisplayedRecordBase.TargetLangColumnIdx].FillWeight = 60;
			dgv.Columns[RefDocDisplayedRecordBase.TargetLangColumnIdx].HeaderText = RentaZoResourceManager.Instance.GetString("RefDocManipulatorControl.HeaderToolTip.TargetLang");
			dgv.Columns[RefDocDisplayedRecordBase.TargetLangColumnIdx].ReadOnly = true;

			dgv.Columns[RefDocDisplayedRecordBase.DescriptionColumnIdx].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
			dgv.Columns[RefDocDisplayedRecordBase.DescriptionColumnIdx].FillWeight = 60;
			dgv.Columns[RefDocDisplayedRecordBase.DescriptionColumnIdx].HeaderText = RentaZoResourceManager.Instance.GetString("RefDocManipulatorControl.HeaderToolTip.Description");
			dgv.Columns[RefDocDisplayedRecordBase.DescriptionColumnIdx].ReadOnly = true;

			dgv.Columns[RefDocDisplayedRecordBase.KeyWordsColumnIdx].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
			dgv.Columns[RefDocDisplayedRecordBase.KeyWordsColumnIdx].FillWeight = 60;
			dgv.Columns[RefDocDisplayedRecordBase.KeyWordsColumnIdx].HeaderText = RentaZoResourceManager.Instance.GetString("RefDocManipulatorControl.HeaderToolTip.KeyWords");
			dgv.Columns[RefDocDisplayedRecordBase.KeyWordsColumnIdx].ReadOnly = true;

			// With Programmatic mode, clicking a header does not make the grid sort by itself;
			// sorting must be done in code. Description and KeyWords are then made not sortable at
			// all.
			for (int i = 0; i < dgv.ColumnCount; i++)
			{
				dgv.Columns[i].SortMode = DataGridViewColumnSortMode.Programmatic;
			}
			dgv.Columns[RefDocDisplayedRecordBase.KeyWordsColumnIdx].SortMode = DataGridViewColumnSortMode.NotSortable;
			dgv.Columns[RefDocDisplayedRecordBase.DescriptionColumnIdx].SortMode = DataGridViewColumnSortMode.NotSortable;

			// Tooltips only start appearing after this subscription, and calling this method again
			// adds a second handler.
			dgv.CellFormatting += dataGridView_Tooltips;
		}

		/// <summary>
		/// Sets ToolTipText while leaving e.Value unchanged. The record's info is fetched for every
		/// cell, although only the alignment branch uses it.
		/// </summary>
		private void dataGridView_Tooltips(object sender, DataGridViewCellFormattingEventArgs e)
		{
			DataGridView dgv = sender as DataGridView;
			DataGridViewCell cell = dgv.Rows[e.RowIndex].Cells[e.ColumnIndex];
			RefDocDisplayedRecordBase rec = dgv.Rows[e.RowIndex].DataBoundItem as RefDocDisplayedRecordBase;
			RefDocInfo item = rec.GetInfo();
			if (e.ColumnIndex == CheckableRefDocDisplayedRecord.DocTypeColumnIdx)
			{
				// The == compares Image references, so a match depends on GetImage returning the
				// same instance that GetDocType placed in the cell. If no branch matches, the
				// tooltip is left as it was.
				if (cell.Value == ImageProviderProxy.GetImage(ImageName.Bilingual))
				{
					cell.ToolTipText = RentaZoResourceManager.Instance.GetString("RefDocManipulatorControl.CellToolTip.DocTypeBilingual");
				}
				else if (cell.Value == ImageProviderProxy.GetImage(ImageName.Monolingual))
				{
					cell.ToolTipText = RentaZoResourceManager.Instance.GetString("RefDocManipulatorControl.CellToolTip.DocTypeMonolingual");
				}
				else if (cell.Value == ImageProviderProxy.GetImage(ImageName.Alignment))
				{
					// An alignment's tooltip depends on FinishedAlignment, the same flag that
					// picks its row color.
					if (item.FinishedAlignment)
					{
						cell.ToolTipText = RentaZoResourceManager.Instance.GetString("RefDocManipulatorControl.CellToolTip.DocTypeConfirmedAlignment");
					}
					else
					{
						cell.ToolTipText = RentaZoResourceManager.Instance.GetString("RefDocManipulatorControl.CellToolTip.DocTypeUnConfirmedAlignment");
					}
				}
				else if (cell.Value == ImageProviderProxy.GetImage(ImageName.ReferenceDocumentReferenceFile))
				{
					cell.ToolTipText = RentaZoResourceManager.Instance.GetString("RefDocManipulatorControl.CellToolTip.DocTypeReferenceFile");
				}
			}
			else
			{
				// Non-string values, such as the check box's bool or the type image, give null
				// here and leave the tooltip unchanged. For text columns the tooltip repeats the
				// full text, which a Fill column may cut short.
				string cellText = cell.Value as string;
				if (cellText != null)
				{
					cell.ToolTipText = cellText;
				}
			}
		}
	}
}
