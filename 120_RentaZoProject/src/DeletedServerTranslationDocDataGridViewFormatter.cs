/*
 * Supplies the columns, header tooltips and cell tooltips for a read-only grid of deleted server
 * documents. After the base Initialize has hooked it to CellFormatting, each cell format request
 * reaches HandleCellFormattingEvent. That handler fetches the row's
 * DeletedServerTranslationDocDisplayedRecord from the grid and chooses a tooltip by the column's
 * DataPropertyName. Column width, order and visibility come from
 * DeletedServerTranslationDocDisplayedRecord.GetDefaultColumnSettings, both when columns are built
 * and whenever the layout is reset or the grid is resized. The state, user, pre-paint,
 * expand-button and sort-glyph hooks do nothing here.
 */
using RentaZo.Common;
using RentaZo.Networking.Common.ServerProject;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
// the current server document model (062): the older ServerProjectTranslationDocInfo and its workflow/assignment records are these
using ServerProjectTranslationDocInfo = RentaZo.Networking.Common.ServerProject.ServerProjectTranslationDocInfo2;
using WorkflowStatusType = RentaZo.Networking.Common.MiroNex.ManageProject.Translations.Enums.WorkflowStatus;

namespace RentaZo.Project
{
    public class DeletedServerTranslationDocDataGridViewFormatter : TranslationDocDataGridViewFormatterBase
    {
        /// <summary>
        /// The base header-menu handler calls this after toggling a column, so a toggle is not kept
        /// anywhere and lasts only until the next layout reset or resize.
        /// </summary>
        public override void SaveState()
        {
        }

        public override void SetUsers(List<string> userNames)
        {
            // no users
        }

        /// <summary>
        /// Only the cell's ToolTipText is set; e.Value and the cell style are left as the grid
        /// supplied them, and columns not named below get no tooltip.
        /// </summary>
        protected override void HandleCellFormattingEvent(object sender, DataGridViewCellFormattingEventArgs e)
        {
            DataGridViewCell cell = dataGridView.Rows[e.RowIndex].Cells[e.ColumnIndex];

            DeletedServerTranslationDocDisplayedRecord displayedRecord = dataGridView.GetDisplayedRecord(e.RowIndex) as DeletedServerTranslationDocDisplayedRecord;
            // Rows whose displayed record is absent or of another type get no tooltip.
            if (displayedRecord == null)
            {
                return;
            }

            // The Status and WorkflowStatus branches dereference sptdi without a null check, so
            // they require DataBoundItem to be a ServerProjectTranslationDocInfo.
            ServerProjectTranslationDocInfo sptdi = displayedRecord.DataBoundItem as ServerProjectTranslationDocInfo;
            if (dataGridView.Columns[e.ColumnIndex].DataPropertyName == "Status")
            {
                // Statuses other than the three listed leave the tooltip unchanged.
                switch (sptdi.ProgressInfo.TranslationStatus)
                {
                    case TranslationDocumentStatusProvider.Translated:
                        cell.ToolTipText = RentaZoResourceManager.Instance.GetTrickyString("DocumentStatus.TransltionInProgress.Tooltip");
                        break;
                    case TranslationDocumentStatusProvider.Confirmed:
                        cell.ToolTipText = RentaZoResourceManager.Instance.GetTrickyString("DocumentStatus.Confirmed.Tooltip");
                        break;
                    case TranslationDocumentStatusProvider.Proofread:
                        cell.ToolTipText = RentaZoResourceManager.Instance.GetTrickyString("DocumentStatus.Proofread.Tooltip");
                        break;
                    default:
                        break;
                }
                return;
            }
            else if (dataGridView.Columns[e.ColumnIndex].DataPropertyName == "WorkflowStatus")
            {
                // WorkflowStatus is an int compared against the enum members cast to int, so a
                // number outside the listed members falls to default and sets no tooltip.
                switch (sptdi.WorkflowStatus)
                {
                    case (int)WorkflowStatusType.Unknown:
                        cell.ToolTipText = RentaZoResourceManager.Instance.GetTrickyString("WorkflowStatus.Unknown.Tooltip");
                        break;
                    case (int)WorkflowStatusType.TrNotStarted:
                        cell.ToolTipText = RentaZoResourceManager.Instance.GetTrickyString("WorkflowStatus.TRNotStarted.Tooltip");
                        break;
                    case (int)WorkflowStatusType.TrInProgress:
                        cell.ToolTipText = RentaZoResourceManager.Instance.GetTrickyString("WorkflowStatus.TRInProgress.Tooltip");
                        break;
                    case (int)WorkflowStatusType.R1NotStarted:
                        cell.ToolTipText = RentaZoResourceManager.Instance.GetTrickyString("WorkflowStatus.R1NotStarted.Tooltip");
                        break;
                    case (int)WorkflowStatusType.R1InProgress:
                        cell.ToolTipText = RentaZoResourceManager.Instance.GetTrickyString("WorkflowStatus.R1InProgress.Tooltip");
                        break;
                    case (int)WorkflowStatusType.R2NotStarted:
                        cell.ToolTipText = RentaZoResourceManager.Instance.GetTrickyString("WorkflowStatus.R2NotStarted.Tooltip");
                        break;
                    case (int)WorkflowStatusType.R2InProgress:
                        cell.ToolTipText = RentaZoResourceManager.Instance.GetTrickyString("WorkflowStatus.R2InProgress.Tooltip");
                        break;
                    case (int)WorkflowStatusType.Completed:
                        cell.ToolTipText = RentaZoResourceManager.Instance.GetTrickyString("WorkflowStatus.Completed.Tooltip");
                        break;
                    default:
                        break;
                }
                return;
            }
            else if (dataGridView.Columns[e.ColumnIndex].DataPropertyName == "Name")
            {
                // Shows the full name, which a narrow column may cut off.
                cell.ToolTipText = displayedRecord.Name;
                return;
            }
            else if (dataGridView.Columns[e.ColumnIndex].DataPropertyName == "SegmentNumber")
            {
                cell.ToolTipText = string.Format(RentaZoResourceManager.Instance.GetTrickyString("SegmentNumber.Value.Tooltip"), displayedRecord.SegmentNumber);
                return;
            }
            else if (dataGridView.Columns[e.ColumnIndex].DataPropertyName == "StatusPercent")
            {
                // Both percentages use -1 when a grouped document has segments but no words or
                // characters, so the tooltip reads "n/a" instead of a number.
                if (displayedRecord.ConfirmedPercent == -1 ||
                    displayedRecord.ProofreadPercent == -1)
                {
                    cell.ToolTipText = "n/a";
                    return;
                }

                // Each percentage is rounded to two decimals: 45.678 becomes 4567.8,
                // Convert.ToInt32 rounds it to 4568, and dividing by 100.0 gives 45.68.
                cell.ToolTipText = string.Format(RentaZoResourceManager.Instance.GetTrickyString("Progress.Tooltip"),
                    (Convert.ToInt32(displayedRecord.ConfirmedPercent * 100) / 100.0),
                    (Convert.ToInt32(displayedRecord.ProofreadPercent * 100) / 100.0));
                return;
            }
        }

        protected override void HandleRowPrePaintEvent(object sender, DataGridViewRowPrePaintEventArgs e)
        {
            // do nothing
        }

        /// <summary>
        /// Ignores any saved layout; each column is given its default settings for the current grid
        /// width and language mode.
        /// </summary>
        protected override List<TranslationDocDataGridViewColumnInfo> GetColumnInfos()
        {
            List<TranslationDocDataGridViewColumnInfo> columnList = DeletedServerTranslationDocDisplayedRecord.
                GetColumnInfos(dataGridView.LanguageMode);

            for (int i = 0; i < columnList.Count; i++)
            {
                columnList[i] = DeletedServerTranslationDocDisplayedRecord.GetDefaultColumnSettings(columnList[i],
                    dataGridView.Width, dataGridView.LanguageMode);
            }

            return columnList;
        }

        protected override void SetCollapseExpandColumnIndex()
        {
            // no columns with + - buttons
        }

        protected override void SetSortGlyphDirection()
        {
        }

        /// <summary>
        /// Only these four properties get a header tooltip, and each column matches at most one
        /// because of the continue statements.
        /// </summary>
        protected override void SetTooltips()
        {
            foreach (DataGridViewColumn col in dataGridView.Columns)
            {
                if (col.DataPropertyName == "Status")
                {
                    col.ToolTipText = RentaZoResourceManager.Instance.GetTrickyString("DocumentStatus.Tooltip");
                    continue;
                }
                if (col.DataPropertyName == "WorkflowStatus")
                {
                    col.ToolTipText = RentaZoResourceManager.Instance.GetTrickyString("WorkflowStatus.Tooltip");
                    continue;
                }
                if (col.DataPropertyName == "Version")
                {
                    col.ToolTipText = RentaZoResourceManager.Instance.GetTrickyString("Version.Tooltip");
                    continue;
                }
                if (col.DataPropertyName == "SegmentNumber")
                {
                    col.ToolTipText = RentaZoResourceManager.Instance.GetTrickyString("SegmentNumber.Tooltip");
                    continue;
                }
            }
        }

        /// <summary>
        /// Rebuilds a default setting from each existing column's DataPropertyName and also resyncs
        /// the check mark of that column's header menu item. The lookup by PropertyName works
        /// because createContextMenuStrip names an item after PropertyName exactly when
        /// ContextMenuItemName is non-null. cmHeader must already exist, so CreateColumns must have
        /// run first.
        /// </summary>
        protected override void HandleResetLayoutContextMenuItemClick(object sender, EventArgs e)
        {
            for (int i = 0; i < dataGridView.Columns.Count; i++)
            {
                TranslationDocDataGridViewColumnInfo ci = new TranslationDocDataGridViewColumnInfo(dataGridView.Columns[i].DataPropertyName);
                ci = DeletedServerTranslationDocDisplayedRecord.GetDefaultColumnSettings(ci, dataGridView.Width, dataGridView.LanguageMode);
                dataGridView.Columns[i].Visible = ci.Visible;
                dataGridView.Columns[i].DisplayIndex = ci.DisplayIndex;
                dataGridView.Columns[i].Width = ci.Width;

                if (ci.ContextMenuItemName != null)
                {
                    ((cmHeader.Items[ci.PropertyName] as ToolStripMenuItem)).Checked = ci.Visible;
                }
            }
        }

        /// <summary>
        /// Null sender and args are acceptable because the reset handler reads neither.
        /// </summary>
        public override void HandleGridResize()
        {
            HandleResetLayoutContextMenuItemClick(null, null);
        }
    }
}
