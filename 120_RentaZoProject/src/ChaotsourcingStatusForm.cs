/*
 * Shows the user statuses of a ChaotsourcingInfo in a read-only grid that can be sorted by user
 * name or document-taken date. The constructor wraps each ChaotsourcingUserStatusInfo in a
 * ChaotsourcingUserStatusInfoGui and binds the wrappers through a SortableBindingList. The form
 * keeps the current sort column and direction in two fields. Header clicks update them and call
 * sortItems, which re-sorts with ChaotsourcingUserStatusInfoGuiComaperer and then restores the
 * previous row selection by user name.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

using Bridarix.Utils.Data;
using RentaZo.Common.Data;

using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.Controls.Grids;
using RentaZo.Controls.Security;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Networking.Common.Security;

namespace RentaZo.Project
{
    public partial class ChaotsourcingStatusForm : Form
    {
        /// <summary>
        /// Index 1 is the "User" column, so the list first opens sorted by user name, ascending.
        /// </summary>
        private int sortColumnIndex = 1;
        private SortOrder sortOrder = SortOrder.Ascending;

        public ChaotsourcingStatusForm(ChaotsourcingInfo chaotsourcingInfo)
        {
            InitializeComponent();

            // Localization runs after InitializeComponent, because the controls it sets texts on
            // must already exist.
            ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);

            updateControls(chaotsourcingInfo);
        }

        private void updateControls(ChaotsourcingInfo chaotsourcingInfo)
        {
            SortableBindingList<ChaotsourcingUserStatusInfoGui> userInfos = new SortableBindingList<ChaotsourcingUserStatusInfoGui>();
            foreach (ChaotsourcingUserStatusInfo userInfo in chaotsourcingInfo.UserStatuses)
            {
                userInfos.Add(new ChaotsourcingUserStatusInfoGui(userInfo));
            }
            // Binding replaces any earlier list, and sortItems then applies the current sort
            // column and order to the new data.
            this.userInfosBindingSource.DataSource = userInfos;
            sortItems();
        }
        private void dgvUserStatuses_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            // Column 0 is the status image column; its tooltip comes from the bound row's
            // StatusTooltip, since the image itself has no text.
            if (e.ColumnIndex == 0)
            {
                var grid = sender as DataGridView;
                var cell = grid.Rows[e.RowIndex].Cells[e.ColumnIndex];
                var userInfo = grid.Rows[e.RowIndex].DataBoundItem as ChaotsourcingUserStatusInfoGui;
                cell.ToolTipText = userInfo.StatusTooltip;
            }
        }

        private void btnHelp_Click(object sender, EventArgs e)
        {
            HelpHelper.ShowHelp("groupsource.html");
        }

        private void dgvUserStatuses_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            // Only the user and document-taken columns are set to Programmatic; the image column
            // keeps its default non-sortable mode, so clicking its header does nothing.
            if (dgvUserStatuses.Columns[e.ColumnIndex].SortMode != DataGridViewColumnSortMode.Programmatic)
                return;
            // Clicking the column already sorted ascending switches it to descending; any other
            // click sorts ascending. For example, with the user column ascending, a click on it
            // gives descending, a second click ascending again, and a click on "Document taken"
            // gives ascending.
            sortOrder = e.ColumnIndex != sortColumnIndex || sortOrder != SortOrder.Ascending ? SortOrder.Ascending : SortOrder.Descending;
            sortColumnIndex = e.ColumnIndex;
            sortItems();
        }

        private void sortItems()
        {
            if (userInfosBindingSource.DataSource != null)
            {
                // Selection is captured by user name before sorting because the rows change order;
                // afterwards, every row whose name was selected is selected again.
                List<string> selectedUserNames = new List<string>();
                foreach (DataGridViewRow row in dgvUserStatuses.SelectedRows)
                {
                    selectedUserNames.Add((row.DataBoundItem as ChaotsourcingUserStatusInfoGui).UserName);
                }
                (userInfosBindingSource.DataSource as SortableBindingList<ChaotsourcingUserStatusInfoGui>).CustomSort(
                    new ChaotsourcingUserStatusInfoGuiComaperer<ChaotsourcingUserStatusInfoGui>(dgvUserStatuses.Columns[sortColumnIndex].DataPropertyName, this.sortOrder));
                foreach (DataGridViewColumn col in dgvUserStatuses.Columns)
                {
                    if (col.Index == sortColumnIndex)
                    {
                        col.HeaderCell.SortGlyphDirection = sortOrder;
                    }
                    else
                    {
                        col.HeaderCell.SortGlyphDirection = SortOrder.None;
                    }
                }
                foreach (DataGridViewRow row in dgvUserStatuses.Rows)
                {
                    var selected = selectedUserNames.Contains((row.DataBoundItem as ChaotsourcingUserStatusInfoGui).UserName);
                    if (row.Selected == true && !selected)
                    {
                        row.Selected = false;
                    }
                    else if (row.Selected == false && selected)
                    {
                        row.Selected = true;
                    }
                }
            }
        }
    }

    public class ChaotsourcingUserStatusInfoGui
    {
        private ChaotsourcingUserStatusInfo userStatus;

        public ChaotsourcingUserStatusInfoGui(ChaotsourcingUserStatusInfo userStatus)
        {
            this.userStatus = userStatus;
        }

        public System.Drawing.Image Status {
            get {
                return ((IAccountInfo)userStatus.User).GetStatusImage();
            }
        }

        public string StatusTooltip {
            get {
                return ((IAccountInfo)userStatus.User).GetStatusString();
            }
        }

        public string UserName {
            get
            {
                return userStatus.User.UserName;
            }
        }

        /// <summary>
        /// The raw nullable date is kept for comparison so that sorting follows chronological order
        /// rather than the formatted DocTaken text.
        /// </summary>
        internal DateTime? DocTakenDate {
            get
            {
                return userStatus.DocumentTaken;
            }
        }

        public string DocTaken {
            get
            {
                // A missing date shows a localized "never" text instead of a date.
                if (userStatus.DocumentTaken.HasValue)
                {
                    return userStatus.DocumentTaken.Value.ToShortDateString();
                }
                else
                {
                    return RentaZoResourceManager.Instance.GetString("ChaotsourcingStatusForm.DocTaken.Never");
                }
            }
        }
    }
    public class ChaotsourcingUserStatusInfoGuiComaperer<T> : System.Collections.Generic.IComparer<T> where T : ChaotsourcingUserStatusInfoGui
    {
        private string propertyName;
        private SortOrder sortOrder;
        public ChaotsourcingUserStatusInfoGuiComaperer(string propertyName, SortOrder so)
        {
            this.propertyName = propertyName;
            sortOrder = so;
        }

        public int Compare(T x, T y)
        {
            // Multiplying by -1 reverses the comparison result for descending order.
            var adjust = sortOrder == SortOrder.Descending ? -1 : 1;

            switch (propertyName)
            {
                case "UserName":
                    return adjust * x.UserName.CompareTo(y.UserName);
                case "DocTaken":
                    // Nullable.Compare orders a null date before any value, so users who never
                    // took the document come first in ascending order.
                    return adjust * Nullable.Compare(x.DocTakenDate, y.DocTakenDate);
                default:
                    return -2;
            }
        }
    }

}
