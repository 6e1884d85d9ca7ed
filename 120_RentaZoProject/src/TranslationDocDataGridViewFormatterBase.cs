/*
 * Common base for the document grid formatters. Initialize must run first: it stores the grid and
 * subscribes the subclass handlers to CellFormatting and RowPrePaint, and CreateColumns throws
 * without it. CreateColumns gets column settings from the subclass, builds a header context menu
 * from them, recreates all columns, then calls the expand-column, sort-glyph and tooltip hooks in
 * that order. Each menu item toggles one column's visibility and calls SaveState, and the last
 * item resets the layout through the subclass handler.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using RentaZo.Common;

namespace RentaZo.Project
{
    public abstract class TranslationDocDataGridViewFormatterBase
    {
        /// <summary>
        /// Column header context menu.
        /// </summary>
        protected ContextMenuStrip cmHeader;
        /// <summary>
        /// Owner grid.
        /// </summary>
        protected TranslationDocDataGridView dataGridView;

        /// <summary>
        /// Calling this twice subscribes the handlers twice, so each would run twice per event.
        /// </summary>
        public void Initialize(TranslationDocDataGridView dataGridView)
        {
            this.dataGridView = dataGridView;

            this.dataGridView.CellFormatting += new DataGridViewCellFormattingEventHandler(HandleCellFormattingEvent);
            this.dataGridView.RowPrePaint += new DataGridViewRowPrePaintEventHandler(HandleRowPrePaintEvent);
        }

        /// <summary>
        /// Save state of the column display-order, visibility, width.
        /// </summary>
        public abstract void SaveState();

        public void CreateColumns()
        {
            if (dataGridView == null)
            {
                throw new ApplicationException("Call Initialize method first.");
            }

            List<TranslationDocDataGridViewColumnInfo> colInfoList = GetColumnInfos();

            // Built before the columns because every header cell gets cmHeader as its context menu
            // below.
            createContextMenuStrip(colInfoList);

            dataGridView.Columns.Clear();
            foreach (TranslationDocDataGridViewColumnInfo cInfo in colInfoList)
            {
                DataGridViewColumn col = null;

                // Any column type not listed throws ApplicationException before the column is
                // added.
                switch (cInfo.ColumnType)
                {
                    case TranslationDocDataGridViewColumnType.Image:
                        col = new DataGridViewImageColumn();
                        break;
                    case TranslationDocDataGridViewColumnType.TextBox:
                        col = new DataGridViewTextBoxColumn();
                        break;
                    case TranslationDocDataGridViewColumnType.SingleUserAssignment:
                        col = new RentaZo.Project.TranslationDocGrid.SingleUserAssignmentWithSvgColumn();
                        break;
                    case TranslationDocDataGridViewColumnType.MultipleUserAssignment:
                        col = new RentaZo.Project.TranslationDocGrid.MultipleUserAssignmentWithSvgColumn();
                        break;
                    case TranslationDocDataGridViewColumnType.DateTimePicker:
                        col = new UserDeadlineColumn();
                        break;
                    default:
                        throw new ApplicationException("Unexpected column type");
                }

                // Name and DataPropertyName both use PropertyName, which lets header menu items
                // find their column by name.
                col.Name = cInfo.PropertyName;
                col.DataPropertyName = cInfo.PropertyName;
                col.ReadOnly = cInfo.ReadonlyColumn;
                col.Resizable = cInfo.ResizableColumn ? DataGridViewTriState.True : DataGridViewTriState.False;
                col.Width = cInfo.Width;
                col.DisplayIndex = cInfo.DisplayIndex;
                col.Visible = cInfo.Visible;
                col.HeaderText = cInfo.Header;
                col.HeaderCell.ContextMenuStrip = cmHeader;
                // Sortable columns only allow programmatic sorting, so clicking a header never
                // reorders rows by itself.
                col.SortMode = cInfo.SortableColumn ? DataGridViewColumnSortMode.Programmatic : DataGridViewColumnSortMode.NotSortable;

                dataGridView.Columns.Add(col);
            }

            // These run after every column exists, so the hooks can look columns up or iterate
            // over them.
            SetCollapseExpandColumnIndex();
            SetSortGlyphDirection();
            SetTooltips();
        }

        /// <summary>
        /// Get columns with all the needed settings.
        /// </summary>
        /// <returns></returns>
        protected abstract List<TranslationDocDataGridViewColumnInfo> GetColumnInfos();

        /// <summary>
        /// Set column index of the collapse/expand button.
        /// </summary>
        protected abstract void SetCollapseExpandColumnIndex();

        /// <summary>
        /// Set sort glyph direction.
        /// </summary>
        protected abstract void SetSortGlyphDirection();

        /// <summary>
        /// Set tooltips for the columns
        /// </summary>
        protected abstract void SetTooltips();

        protected abstract void HandleResetLayoutContextMenuItemClick(object sender, EventArgs e);

        public abstract void HandleGridResize();

        /// <summary>
        /// Set users for task asigner column
        /// </summary>
        /// <param name="userNames"></param>
        public abstract void SetUsers(List<string> userNames);

        protected abstract void HandleCellFormattingEvent(object sender, DataGridViewCellFormattingEventArgs e);

        protected abstract void HandleRowPrePaintEvent(object sender, DataGridViewRowPrePaintEventArgs e);

        /// <summary>
        /// Create ContextMenuStrip for the column header.
        /// </summary>
        private void createContextMenuStrip(List<TranslationDocDataGridViewColumnInfo> columnInfos)
        {
            ToolStripMenuItem menuItem;
            cmHeader = new ContextMenuStrip();
            foreach (TranslationDocDataGridViewColumnInfo cInfo in columnInfos)
            {
                // Only columns with a menu name can be hidden or shown from the header menu, and
                // their check mark starts at the column's visibility.
                if (cInfo.ContextMenuItemName != null)
                {
                    menuItem = new ToolStripMenuItem(cInfo.ContextMenuItemName);
                    // The item name is the key handleHeaderContextMenuItemClick and the layout
                    // reset use to find the column.
                    menuItem.Name = cInfo.PropertyName;
                    menuItem.Checked = cInfo.Visible;
                    menuItem.Click += handleHeaderContextMenuItemClick;
                    cmHeader.Items.Add(menuItem);
                }
            }
            // The separator and reset item are added even when no column has a menu item.
            cmHeader.Items.Add(new ToolStripSeparator());
            ToolStripMenuItem menuItemReset = new ToolStripMenuItem(
                RentaZoResourceManager.Instance.GetString("TranslationSettingsDataGrid.Header.ContextMenu.ResetColumnLayout.Text"));

            menuItemReset.Click += HandleResetLayoutContextMenuItemClick;
            cmHeader.Items.Add(menuItemReset);
        }

        /// <summary>
        /// Set Checked and Visible properties
        /// </summary>
        private void handleHeaderContextMenuItemClick(object sender, EventArgs e)
        {
            // Attached only to the column items, so sender is always a ToolStripMenuItem named
            // after a column.
            ToolStripMenuItem menuItem = sender as ToolStripMenuItem;
            DataGridViewColumn col = dataGridView.Columns[menuItem.Name];
            // Flips the check first, then copies it to the column: an unchecked item becomes
            // checked and its column becomes visible.
            menuItem.Checked = !menuItem.Checked;
            col.Visible = menuItem.Checked;
            SaveState();
        }
    }
}
