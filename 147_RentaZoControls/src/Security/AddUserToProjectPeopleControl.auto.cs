/*
 * A WinForms user control that lists server users, subvendor groups and local project users in one
 * grid. It lets the operator check which of them belong to a project and, in role-setting mode,
 * tick role flags. InitMembers fills two collections: projectMemberRecords, the stored members,
 * and filteredSortedDataList, the filtered rows bound to the grid through a BindingSource. Before
 * a change set is read or the list is rebuilt, UpdateProjectMembersWithCurrentList copies checked
 * displayed rows back into the stored records, so selections survive filtering. GetAddedUsers,
 * GetRemovedUsers and GetRoleMembers compare those records with GUID and name sets captured by
 * InitMembers, so InitMembers has to run before them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

using RentaZo.Common;
using RentaZo.Common.Data;
using RentaZo.Controls.ResFx;
using RentaZo.Networking.Common.Security;
using RentaZo.Security;
using RentaZo.Security.AuthContract;
using RentaZo.TranslationEnvironment.ProjectTemplate;
using RentaZo.Common.Utils;

namespace RentaZo.Controls.Security
{
    public class AddUserToProjectPeopleControl : UserControl
    {
        #region Fields
        /// <summary>
        /// Store here all displayed records so that they can be further operated on,
        /// eg. if the displayed records are filtered, the filtered records should not be lost.
        /// </summary>
        readonly List<AddMemberDisplayedRecord> projectMemberRecords = new List<AddMemberDisplayedRecord>();
        /// <summary>
        /// Rows currently shown: stored records that match the last filter, plus non-member server
        /// users and groups that are built fresh on each rebuild. It is the BindingSource's data
        /// source, so direct changes show only after ResetBindings or a refresh.
        /// </summary>
        protected SortableBindingList<AddMemberDisplayedRecord> filteredSortedDataList = new SortableBindingList<AddMemberDisplayedRecord>();
        /// <summary>
        /// Sits between the list and the grid; its Current position gives the selected record.
        /// </summary>
        private readonly BindingSource bs;
        /// <summary>
        /// Server users and subvendor groups from the last InitMembers or SelectUserOrGroup call. A
        /// null user list tells UpdateMemberListWithSelectionPreserving that there is nothing to
        /// rebuild yet.
        /// </summary>
        private UserAndGroupBaseInfoCollection serverUsersAtInit;
        private GroupInfoCollection serverSubvendorsAtInit;
        /// <summary>
        /// GUIDs of users and subvendor groups that were project members at InitMembers. Local
        /// users, whose GUID is empty, go into the name set below instead.
        /// </summary>
        private HashSet<Guid> serverMembersInProjAtInit;
        private HashSet<string> desktopMembersInProjAtInit;
        /// <summary>
        /// Set by SetMode. While true, UpdateProjectMembersWithCurrentList leaves the stored
        /// records unchanged.
        /// </summary>
        private bool isInRoleSettingMode;
        /// <summary>
        /// GUIDs whose records get the ICR flag. For those records column 7 is not painted and
        /// edits to it are cancelled.
        /// </summary>
        private HashSet<Guid> icrUserIds = new HashSet<Guid>();
        private IContainer components;
        private DataGridView dgv_userlist;
        #endregion


        #region CTORs
        public AddUserToProjectPeopleControl()
        {
            InitializeComponent();
            ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);

            bs = new BindingSource
            {
                DataSource = filteredSortedDataList
            };

            dgv_userlist.AutoGenerateColumns = true;
            dgv_userlist.DataSource = bs;
            AddMemberDisplayedRecord.AdaptGridViewColumns(dgv_userlist);

            dgv_userlist.ColumnHeaderMouseClick += dgv_userlist_ColumnHeaderMouseClick;
            dgv_userlist.CellPainting += dgv_userlist_CellPainting;
            dgv_userlist.CellMouseUp += Dgv_userlist_CellMouseUp;
            dgv_userlist.CurrentCellDirtyStateChanged += dgv_userlist_CurrentCellDirtyStateChanged;

            // Column 0 gets a check-box header that acts as select-all. The column is made
            // editable and its header text is emptied so only the box shows.
            var headerCell = new DatagridViewCheckBoxHeaderCell();
            dgv_userlist.Columns[0].HeaderCell = headerCell;
            dgv_userlist.Columns[0].ReadOnly = false;
            dgv_userlist.Columns[0].HeaderText = "";
        }


        #endregion

        #region Event handlers
        /// <summary>
        /// Column 0 changes are pushed to the record on mouse-up instead of waiting for the cell to
        /// lose focus, so the header state computed next sees the new Member value. Header clicks
        /// have RowIndex -1 and are skipped here.
        /// </summary>
        private void Dgv_userlist_CellMouseUp(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.ColumnIndex == 0 && e.RowIndex >= 0)
            {
                dgv_userlist.CommitEdit(DataGridViewDataErrorContexts.Commit);
                UpdateSelectAllCheckState();
            }
        }

        /// <summary>
        /// An unchecked or partly checked header selects every displayed row, and a fully checked
        /// one clears them. Rows hidden by the filter keep their state. ResetBindings(false) makes
        /// the grid re-read values that were changed directly on the records.
        /// </summary>
        private void HeaderCheckboxCellClicked(CheckState state)
        {
            if (state == CheckState.Indeterminate || state == CheckState.Unchecked)
            {
                SelectAll();
            }
            else
            {
                ClearUserSelections();
            }
            bs.ResetBindings(false);
        }

        protected override void OnLoad(EventArgs e)
        {
            // Scales the row height for the screen DPI while keeping 6 pixels fixed. For example,
            // a 22-pixel template at 144 DPI gives (22 - 6) * 1.5 + 6 = 30.
            using (Graphics g = dgv_userlist.CreateGraphics())
            {
                dgv_userlist.RowTemplate.Height = (int)((dgv_userlist.RowTemplate.Height - 6) * (g.DpiY / 96.0)) + 6;
            }
            //align header
            UpdateSelectAllCheckState();
            base.OnLoad(e);
        }

        #endregion
        /// <summary>
        /// Role-setting mode hides the membership check-box column 0 and shows columns 1, 7, 8 and
        /// 9. Because the flag also stops UpdateProjectMembersWithCurrentList, changes made in this
        /// mode do not alter the stored records.
        /// </summary>
        public void SetMode(bool roleSettingMode = false)
        {
            isInRoleSettingMode = roleSettingMode;
            dgv_userlist.Columns[0].Visible = !isInRoleSettingMode;
            dgv_userlist.Columns[1].Visible = isInRoleSettingMode;
            dgv_userlist.Columns[7].Visible = isInRoleSettingMode;
            dgv_userlist.Columns[8].Visible = isInRoleSettingMode;
            dgv_userlist.Columns[9].Visible = isInRoleSettingMode;
        }
        /// <summary>
        /// The record behind the grid's current row, taken from the BindingSource position.
        /// </summary>
        protected AddMemberDisplayedRecord CurrentRecord
        {
            get { return (AddMemberDisplayedRecord)bs.Current; }
        }
        /// <summary>
        /// Any pending cell edit is committed first, so the select-all logic and the sort work on
        /// current record values. Column 0's header toggles selection. Other sortable headers flip
        /// between ascending and descending, with None treated like descending, so the first click
        /// sorts ascending.
        /// </summary>
        private void dgv_userlist_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            dgv_userlist.CommitEdit(DataGridViewDataErrorContexts.Commit);
            if (IsCheckSelectionHeader(e.ColumnIndex, e.RowIndex))
            {
                DatagridViewCheckBoxHeaderCell header = dgv_userlist.Columns[0].HeaderCell as DatagridViewCheckBoxHeaderCell;
                HeaderCheckboxCellClicked(header.IsChecked);
            }

            else if (dgv_userlist.Columns[e.ColumnIndex].SortMode != DataGridViewColumnSortMode.NotSortable)
            {
                SortOrder order = dgv_userlist.Columns[e.ColumnIndex].HeaderCell.SortGlyphDirection;
                if (order == SortOrder.Ascending)
                {
                    order = SortOrder.Descending;
                }
                else
                {
                    order = SortOrder.Ascending;
                }
                // Glyphs are cleared on every column so only the newly sorted column shows one.
                // Sorting goes through the list's CustomSort with a comparer keyed by column
                // index, not through the grid's own sort.
                for (int i = 0; i < dgv_userlist.ColumnCount; i++)
                {
                    dgv_userlist.Columns[i].HeaderCell.SortGlyphDirection = SortOrder.None;
                }
                filteredSortedDataList.CustomSort(new AddMemberDisplayedRecordComparer<AddMemberDisplayedRecord>(e.ColumnIndex, order));
                dgv_userlist.Columns[e.ColumnIndex].HeaderCell.SortGlyphDirection = order;
            }
        }

        /// <summary>
        /// A header cell reports row index -1, and only the header of column 0 counts.
        /// </summary>
        private bool IsCheckSelectionHeader(int columnIndex, int rowIndex)
        {
            return columnIndex == 0 && rowIndex == -1;
        }

        /// <summary>
        /// For ICR records column 7 is never drawn: only the background is painted, and Handled
        /// stops the default cell painting.
        /// </summary>
        private void dgv_userlist_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            if (e.RowIndex > -1)
            {
                AddMemberDisplayedRecord record = dgv_userlist.Rows[e.RowIndex].DataBoundItem as AddMemberDisplayedRecord;
                if (e.ColumnIndex == 7 && record.IsIcr())
                {
                    HideCell(e);
                }
            }
        }

        private static void HideCell(DataGridViewCellPaintingEventArgs e)
        {
            e.Handled = true;
            e.PaintBackground(e.CellBounds, true);
        }

        /// <summary>
        /// With EditOnEnter, a check box stays in edit mode after a click, so committing as soon as
        /// the cell turns dirty writes the value to the record immediately. The handler returns
        /// early when the dirty state is cleared, as happens after a commit.
        /// </summary>
        private void dgv_userlist_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            if (!dgv_userlist.IsCurrentCellDirty)
            {
                return;
            }

            // The current row's record is read before the column checks, but only the column 7
            // branch uses it.
            AddMemberDisplayedRecord record = dgv_userlist.Rows[dgv_userlist.CurrentCell.RowIndex].DataBoundItem as AddMemberDisplayedRecord;

            if (dgv_userlist.CurrentCell.ColumnIndex == 1)
            {
                dgv_userlist.CommitEdit(DataGridViewDataErrorContexts.Commit);
            }
            // Translator/Reviewer. 
            else if (dgv_userlist.CurrentCell.ColumnIndex == 7)
            {
                HandleCellStateChanged(record.IsIcr());
            }
            // Translator/Reviewer.
            else if (dgv_userlist.CurrentCell.ColumnIndex == 8)
            {
                dgv_userlist.CommitEdit(DataGridViewDataErrorContexts.Commit);
            }
            // Translator/Reviewer.
            else if (dgv_userlist.CurrentCell.ColumnIndex == 9)
            {
                dgv_userlist.CommitEdit(DataGridViewDataErrorContexts.Commit);
            }

            UpdateSelectAllCheckState();
        }

        /// <summary>
        /// Cancelling discards the pending value so the record keeps its old flag; otherwise the
        /// edit is committed to the record.
        /// </summary>
        private void HandleCellStateChanged(bool cancel)
        {
            if (cancel)
            {
                dgv_userlist.CancelEdit();
                return;
            }

            dgv_userlist.CommitEdit(DataGridViewDataErrorContexts.Commit);
        }

        /// <summary>
        /// Syncs the stored records from the displayed rows first, so recent checks count. Each
        /// matching entry becomes a ProjectMemberInfo whose third argument is false for users and
        /// true for subvendor groups. For example, a checked user with Reviewer1 set appears for
        /// roleID 2000 only.
        /// </summary>
        public List<ProjectMemberInfo> GetRoleMembers(int roleID)
        {
            List<ProjectMemberInfo> groups = new List<ProjectMemberInfo>();
            UpdateProjectMembersWithCurrentList(filteredSortedDataList);
            foreach (AddMemberDisplayedRecord m in projectMemberRecords.Where(m => !m.IsSubvendor() && m.Member))
            {
                // Role IDs 1000, 2000 and 3000 select the Translator, Reviewer1 and Reviewer2
                // flags, and any other ID yields an empty list. Users are read from the checked
                // projectMemberRecords, so filtered-out members are included, while subvendor
                // groups are read from both the checked stored records and the displayed list.
                if ((m.Translator && roleID == 1000) || (m.Reviewer1 && roleID == 2000) || (m.Reviewer2 && roleID == 3000))
                {
                    var memberInfo = new ProjectMemberInfo(m.GetInfo().Sid.Guid, m.GetInfo().Name, false);
                    groups.Add(memberInfo);
                }
            }
            // Union keeps one copy of a record found in both sequences, so a checked group that is
            // also displayed is listed once. Displayed groups are included by their role flags
            // without a Member check.
            foreach (AddMemberDisplayedRecord m in projectMemberRecords.Where(m => m.Member).Union(filteredSortedDataList).Where(m => m.IsSubvendor()))
            {
                if ((m.Translator && roleID == 1000) || (m.Reviewer1 && roleID == 2000) || (m.Reviewer2 && roleID == 3000))
                {
                    var memberInfo = new ProjectMemberInfo(m.GetInfo().Sid.Guid, m.GetInfo().Name, true);
                    groups.Add(memberInfo);
                }
            }
            return groups;
        }

        public UserAndGroupBaseInfoCollection GetAddedUsers()
        {
            // The sync runs first, so checks made in the current view reach projectMemberRecords,
            // while records hidden by a filter keep the state they had when last synced. Example:
            // a server user checked after InitMembers has a GUID outside serverMembersInProjAtInit
            // and is returned, but a member from init that stays checked is not.
            UserAndGroupBaseInfoCollection usersToAdd = new UserAndGroupBaseInfoCollection();
            UpdateProjectMembersWithCurrentList(filteredSortedDataList);
            foreach (AddMemberDisplayedRecord m in projectMemberRecords)
            {
                if (m.Member)
                {
                    // The set holds the user and subvendor group GUIDs present at InitMembers. A
                    // checked record whose GUID is outside it counts as added; local users are
                    // matched by name instead.
                    Guid guid = m.GetInfo().Sid.Guid;
                    if (guid == Guid.Empty ? !desktopMembersInProjAtInit.Contains(m.GetInfo().Name) : !serverMembersInProjAtInit.Contains(guid))
                    {
                        usersToAdd.Add(m.GetInfo());
                    }
                }
            }
            return usersToAdd;
        }

        public UserAndGroupBaseInfoCollection GetRemovedUsers()
        {
            // Unlike GetAddedUsers, this does not call the sync. An unchecked record counts as
            // removed only if it was a member at InitMembers, matched by GUID or, for local users,
            // by name. An unchecked server user that never was a member yields nothing.
            UserAndGroupBaseInfoCollection usersToRemove = new UserAndGroupBaseInfoCollection();
            // Stored project-member records and the displayed list are both examined here.
            foreach (var m in projectMemberRecords.Union(filteredSortedDataList))
            {
                if (!m.Member)
                {
                    UserAndGroupBaseInfo info = m.GetInfo();
                    Guid userGuid = info.Sid.Guid;
                    if (userGuid == Guid.Empty)
                    {
                        // a local (Desktop) user that was a project member at init has to be removed
                        if (desktopMembersInProjAtInit.Contains(info.Name))
                        {
                            usersToRemove.Add(info);
                        }
                    }
                    else if (serverMembersInProjAtInit.Contains(userGuid))
                    {
                        usersToRemove.Add(info);
                    }
                }
            }
            return usersToRemove;
        }

        /// <summary>
        /// Set the data to be displayed. This method shall be called ALWAYS after the serverUsers parameter is updated.
        /// </summary>
        /// <param name="serverUsers"></param>
        /// <param name="serverSubvendors"></param>
        /// <param name="projectUsers"></param>
        /// <param name="filter"></param>
        public void InitMembers(UserAndGroupBaseInfoCollection serverUsers, GroupInfoCollection serverSubvendors, List<TemplateUserInfo> projectUsers, List<TemplateSubvendorGroupInfo> projectSubvendors, ProjectMemberRoleTable roles, HashSet<Guid> icrUserIds, ProjectMemberFilterOptions filter = null)
        {
            // Resets all state: both lists and both membership sets are rebuilt from the
            // arguments. Project users and groups go into projectMemberRecords whether or not they
            // match the filter, and only matching ones are displayed. Other server users and
            // groups are displayed only, and their fourth constructor argument is false.
            serverUsersAtInit = serverUsers;
            serverSubvendorsAtInit = serverSubvendors;
            this.icrUserIds = icrUserIds;
            filteredSortedDataList.Clear();
            projectMemberRecords.Clear();
            serverMembersInProjAtInit = new HashSet<Guid>();
            desktopMembersInProjAtInit = new HashSet<string>();

            // Add members in the project
            foreach (TemplateUserInfo templateUser in projectUsers)
            {
                // Role flags are looked up with a ProjectMemberInfo keyed by GUID and name, with
                // the third argument false for users.
                ProjectMemberInfo memberInfo = new ProjectMemberInfo(templateUser.UserGuid, templateUser.UserName, false);
                bool isTranslator = roles.IsTranslator(memberInfo);
                bool isReviewer1 = roles.IsReviewer1(memberInfo);
                bool isReviewer2 = roles.IsReviewer2(memberInfo);
                bool isIcrEnabled = icrUserIds.Contains(templateUser.UserGuid);
                bool found = false;
                if (templateUser.UserGuid != Guid.Empty)
                {
                    // A server user with the same GUID supplies the full server info. The record
                    // is stored before the filter test, so a filtered-out member is still kept.
                    // Both paths break after the first match.
                    foreach (var serverUser in serverUsers)
                    {
                        if (templateUser.UserGuid == serverUser.Sid.Guid)
                        {
                            found = true;
                            var m = new AddMemberDisplayedRecord(serverUser, false, isIcrEnabled, true, isTranslator, isReviewer1, isReviewer2);
                            projectMemberRecords.Add(m);
                            if (!m.Matches(filter))
                            {
                                break;
                            }
                            filteredSortedDataList.Add(m);
                            break;
                        }
                    }
                }
                // Reached when the GUID is empty or no server user has it. Template users keep the
                // template's origin type; deleted ones are marked through the record's deleted flag.
                if (!found)
                {
                    // Either a server user who has been deleted from the server, 
                    // or a project member with a local ID i.e. Desktop client user.
                    var userGuid = new Sid(templateUser.UserGuid);
                    // The template's origin type is cast straight to OriginType, and the status
                    // passed here is Active.
                    OriginType userType = (OriginType)templateUser.UserOriginType;
                    var uabi = new UserAndGroupBaseInfo(userGuid, templateUser.UserName, templateUser.FullName, UserStatus.Active, templateUser.LanguagePairs, null, userType, "", null, false);
                    var m = new AddMemberDisplayedRecord(uabi, false, isIcrEnabled, true, isTranslator, isReviewer1, isReviewer2, templateUser.IsDeleted);
                    projectMemberRecords.Add(m);
                    if (m.Matches(filter))
                    {
                        filteredSortedDataList.Add(m);
                    }
                }
                // Runs whether or not the user was found on the server. A GUID goes into the
                // server set, and an empty GUID is recorded by user name, so two local users with
                // the same name share one entry.
                if (templateUser.UserGuid != Guid.Empty)
                {
                    serverMembersInProjAtInit.Add(templateUser.UserGuid);
                }
                else
                {
                    desktopMembersInProjAtInit.Add(templateUser.UserName);
                }
            }

            // Add subvendors in the project
            if (projectSubvendors != null)
            {
                // Add subvendors in the project
                foreach (TemplateSubvendorGroupInfo templateGroup in projectSubvendors)
                {
                    // Groups use the same role lookup with the third argument true. Their GUIDs go
                    // into the same set as users, so the later loops skip them too.
                    ProjectMemberInfo memberInfo = new ProjectMemberInfo(templateGroup.GroupGuid, templateGroup.GroupName, true);
                    bool isTranslator = roles.IsTranslator(memberInfo);
                    bool isReviewer1 = roles.IsReviewer1(memberInfo);
                    bool isReviewer2 = roles.IsReviewer2(memberInfo);
                    bool found = false;
                    // On a server match, the record is rebuilt from the server's GroupInfo, and
                    // the ICR argument is false for every group.
                    foreach (var serverGroup in serverSubvendors)
                    {
                        if (templateGroup.GroupGuid == serverGroup.Sid.Guid)
                        {
                            found = true;
                            var uabi = new UserAndGroupBaseInfo(serverGroup.Sid, serverGroup.Name, serverGroup.Description, serverGroup.Disabled, serverGroup.LanguagePairs, null, serverGroup.OriginType, serverGroup.OriginDescription);
                            var m = new AddMemberDisplayedRecord(uabi, true, false, true, isTranslator, isReviewer1, isReviewer2);
                            projectMemberRecords.Add(m);
                            if (!m.Matches(filter))
                            {
                                break;
                            }
                            filteredSortedDataList.Add(m);
                            break;
                        }
                    }
                    if (!found)
                    {
                        var groupSid = new Sid(templateGroup.GroupGuid);
                        // A project group missing from the server is shown as deleted.
                        var uabi = new UserAndGroupBaseInfo(groupSid, templateGroup.GroupName, templateGroup.Description, false, templateGroup.LanguagePairs, null, OriginType.Local, "");
                        var m = new AddMemberDisplayedRecord(uabi, true, false, true, isTranslator, isReviewer1, isReviewer2, true);
                        projectMemberRecords.Add(m);
                        if (m.Matches(filter))
                        {
                            filteredSortedDataList.Add(m);
                        }
                    }
                    serverMembersInProjAtInit.Add(templateGroup.GroupGuid);
                }
            }

            // Add the rest of the users
            foreach (var removedCheckedUser in serverUsers)
            {
                // if the server user is not in the project, add it as user not in project
                if (!serverMembersInProjAtInit.Contains(removedCheckedUser.Sid.Guid))
                {
                    AddMemberDisplayedRecord m;
                    // Only active users outside the project are offered. These records are not
                    // stored, so they reach projectMemberRecords only after being checked and
                    // synced.
                    if (removedCheckedUser.Status == UserStatus.Active)
                    {
                        m = new AddMemberDisplayedRecord(removedCheckedUser, false, icrUserIds.Contains(removedCheckedUser.Sid.Guid), false);
                        if (m.Matches(filter))
                        {
                            filteredSortedDataList.Add(m);
                        }
                    }
                }
            }

            // Groups outside the project are shown without any status check and are built the same
            // way as in the project loop.
            if (serverSubvendors != null)
            {
                // Add the other subvendor groups
                foreach (var subvendorGroup in serverSubvendors)
                {
                    if (!serverMembersInProjAtInit.Contains(subvendorGroup.Sid.Guid))
                    {
                        var uabi = new UserAndGroupBaseInfo(subvendorGroup.Sid, subvendorGroup.Name, subvendorGroup.Description, subvendorGroup.Disabled, subvendorGroup.LanguagePairs, null, subvendorGroup.OriginType, subvendorGroup.OriginDescription);
                        var m = new AddMemberDisplayedRecord(uabi, true, false, false);
                        if (m.Matches(filter))
                        {
                            filteredSortedDataList.Add(m);
                        }
                    }
                }
            }

            // Sorts and rebinds once after all rows are added, then updates the select-all header.
            UpdateGridGridView();
        }
        private void UpdateGridGridView()
        {
            // Keeps whatever sort the grid reports; with none, column 4 ascending is the default
            // order. The list is re-sorted in place, and ResetBindings(false) tells the grid its
            // rows changed without any change to the schema.
            var sortedColumn = dgv_userlist.SortedColumn;
            SortOrder sortOrder;
            if (sortedColumn == null)
            {
                sortedColumn = dgv_userlist.Columns[4];
                sortOrder = SortOrder.Ascending;
            }
            else
            {
                sortOrder = dgv_userlist.SortOrder;
            }

            filteredSortedDataList.CustomSort(new AddMemberDisplayedRecordComparer<AddMemberDisplayedRecord>(sortedColumn.Index, sortOrder));
            bs.ResetBindings(false);

            UpdateSelectAllCheckState();
        }
        /// <summary>
        /// The header reflects displayed rows only. All checked gives Checked, some checked gives
        /// Indeterminate, and none or an empty list gives Unchecked; for example, 3 rows with 1
        /// checked gives Indeterminate. The header's Value is then copied from IsChecked.
        /// </summary>
        private void UpdateSelectAllCheckState()
        {
            var selectAllHeader = dgv_userlist.Columns[0].HeaderCell as DatagridViewCheckBoxHeaderCell;
            if (filteredSortedDataList.Count > 0 && filteredSortedDataList.All(x => x.Member))
            {
                selectAllHeader.SetState(CheckState.Checked);
            }
            else if (filteredSortedDataList.Any(x => x.Member))
            {
                selectAllHeader.SetState(CheckState.Indeterminate);
            }
            else
            {
                selectAllHeader.SetState(CheckState.Unchecked);
            }
            selectAllHeader.Value = selectAllHeader.IsChecked;
        }

        /// <summary>
        /// Sets per-cell tooltips: fixed resource strings for columns 0 and 1 and record-specific
        /// texts for columns 2 and 3. This handler is wired in InitializeComponent rather than in
        /// the constructor.
        /// </summary>
        private void dgv_userlist_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            DataGridView dgv = sender as DataGridView;
            DataGridViewCell cell = dgv.Rows[e.RowIndex].Cells[e.ColumnIndex];
            AddMemberDisplayedRecord record = dgv.Rows[e.RowIndex].DataBoundItem as AddMemberDisplayedRecord;

            if (e.ColumnIndex == 0)
            {
                cell.ToolTipText = RentaZoResourceManager.Instance.GetResFxString("BasicResourceControl.Tooltip.Header.IsMember");
            }
            else if (e.ColumnIndex == 1)
            {
                cell.ToolTipText = RentaZoResourceManager.Instance.GetResFxString("BasicResourceControl.Tooltip.Header.AssignedInAnyRole");
            }
            else if (e.ColumnIndex == 2)
            {
                cell.ToolTipText = record.GetUserToolTip();
            }
            else if (e.ColumnIndex == 3)
            {
                cell.ToolTipText = record.GetWorkFlowToolTip();
            }
        }

        /// <summary>
        /// Rebuilds the displayed list for a new filter without losing checks. The sync saves
        /// current selections, then every stored record that matches the filter is shown again with
        /// its state. Unstored server users and groups are recreated unchecked and shown if they
        /// match, users only when Active. The idToAdd entry is shown even when it fails those
        /// tests, and its row is then selected.
        /// </summary>
        public void UpdateMemberListWithSelectionPreserving(ProjectMemberFilterOptions filter = null, Guid? idToAdd = null)
        {
            // Nothing can be rebuilt until InitMembers or SelectUserOrGroup has supplied server
            // users.
            if (serverUsersAtInit == null)
            {
                return;
            }

            UpdateProjectMembersWithCurrentList(filteredSortedDataList);
            // Holds the GUIDs of stored records so that server entries already represented are not
            // added twice. Local users all contribute the empty GUID.
            HashSet<Guid> dico = new HashSet<Guid>();
            filteredSortedDataList.Clear();
            foreach (AddMemberDisplayedRecord member in projectMemberRecords)
            {
                Guid userGuid = member.GetInfo().Sid.Guid;
                dico.Add(userGuid);
                // if this user is a match, add him
                if (member.Matches(filter))
                {
                    filteredSortedDataList.Add(member);
                }
            }
            foreach (UserAndGroupBaseInfo userToAdd in serverUsersAtInit)
            {
                // if the server user is not in the project, add it as user not in project
                if (!dico.Contains(userToAdd.Sid.Guid))
                {
                    var uByIId = new AddMemberDisplayedRecord(userToAdd, false, icrUserIds.Contains(userToAdd.Sid.Guid), false);
                    // add it if it matches the filter or it is to be added to the control
                    if ((uByIId.Matches(filter) && userToAdd.Status == UserStatus.Active) || (idToAdd.HasValue && userToAdd.Sid.Guid == idToAdd.Value))
                    {
                        filteredSortedDataList.Add(uByIId);
                    }
                }
            }

            if (serverSubvendorsAtInit != null)
            {
                foreach (GroupInfo subvendorGroup in serverSubvendorsAtInit)
                {
                    if (!dico.Contains(subvendorGroup.Sid.Guid))
                    {
                        var uabi = new UserAndGroupBaseInfo(subvendorGroup.Sid, subvendorGroup.Name, subvendorGroup.Description, subvendorGroup.Disabled, subvendorGroup.LanguagePairs, null, subvendorGroup.OriginType, subvendorGroup.OriginDescription);
                        // Recreated groups start with all role flags false, so role ticks on an
                        // unstored group are not carried into the new record.
                        var gbyIId = new AddMemberDisplayedRecord(uabi, true, false, false, false, false, false);
                        if (gbyIId.Matches(filter) || (idToAdd.HasValue && subvendorGroup.Sid.Guid == idToAdd.Value))
                        {
                            filteredSortedDataList.Add(gbyIId);
                        }
                    }
                }
            }

            // Re-sorting happens before the search, so the row found is the one displayed after
            // the rebuild.
            UpdateGridGridView();

            // optionally, select the newly added user
            if (idToAdd.HasValue)
            {
                // Only the first row whose GUID equals idToAdd is selected and made current.
                foreach (DataGridViewRow row in dgv_userlist.Rows)
                {
                    Sid id = ((AddMemberDisplayedRecord)row.DataBoundItem).GetInfo().Sid;
                    if (id.Guid == idToAdd.Value)
                    {
                        row.Selected = true;
                        dgv_userlist.CurrentCell = row.Cells[0];
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Overwrites projectMemberRecords with the newest info present in currentlyDisplayedList.
        /// We need this method to support "Selection memory" when the user list is being filtered down.
        /// </summary>
        /// <param name="currentlyDisplayedList"></param>
        private void UpdateProjectMembersWithCurrentList(SortableBindingList<AddMemberDisplayedRecord> currentlyDisplayedList)
        {
            // Runs only outside role-setting mode, so in that mode projectMemberRecords keeps
            // exactly what InitMembers stored. Otherwise, displayed records that are checked are
            // kept, and so is every local user (empty GUID) whether checked or not. Unchecked
            // server users and groups are dropped unless they were members at InitMembers, so
            // their removal is still reported. Records hidden by the filter are not touched, which
            // is what preserves their state across filtering.
            if (!isInRoleSettingMode)
            {
                foreach (var displayedRecord in currentlyDisplayedList)
                {
                    UserAndGroupBaseInfo info = displayedRecord.GetInfo();
                    var key = info.Sid.Guid;
                    // If the member is selected or a local user
                    if (displayedRecord.Member || key == Guid.Empty)
                    {
                        if (!projectMemberRecords.Contains(displayedRecord))
                        {
                            projectMemberRecords.Add(displayedRecord);
                        }
                    }
                    // Not selected server user, remove it from projectMemberRecords
                    if (!displayedRecord.Member && key != Guid.Empty && !serverMembersInProjAtInit.Contains(key) && projectMemberRecords.Contains(displayedRecord))
                    {
                        projectMemberRecords.Remove(displayedRecord);
                    }
                }
            }
        }

        /// <summary>
        /// Replaces the stored server user list, then rebuilds so the given user or group is shown
        /// and selected even when the filter or an inactive status would hide it.
        /// </summary>
        public void SelectUserOrGroup(Sid sid, UserAndGroupBaseInfoCollection newAllServerUsers, ProjectMemberFilterOptions filter)
        {
            serverUsersAtInit = newAllServerUsers;
            UpdateMemberListWithSelectionPreserving(filter, idToAdd: sid.Guid);
        }

        public void AddAndSelectNewUserRecord(AddMemberDisplayedRecord record)
        {
            // The record is added only to the displayed list. It enters projectMemberRecords at
            // the next sync if it is checked or has an empty GUID. Its row is found by reference
            // after the sort.
            filteredSortedDataList.Add(record);
            UpdateGridGridView();

            foreach (DataGridViewRow row in dgv_userlist.Rows)
            {
                AddMemberDisplayedRecord rec = (AddMemberDisplayedRecord)row.DataBoundItem;
                if (rec == record)
                {
                    row.Selected = true;
                    dgv_userlist.CurrentCell = row.Cells[0];
                    break;
                }
            }
        }

        public void ClearUserSelections()
        {
            ToggleSelection(false);
        }

        public void SelectAll()
        {
            ToggleSelection(true);
        }

        /// <summary>
        /// Acts on grid rows, which are the displayed records only, so entries hidden by the filter
        /// keep their membership. Refresh repaints the changed values, and the header is then
        /// recomputed.
        /// </summary>
        private void ToggleSelection(bool selected)
        {
            foreach (DataGridViewRow row in dgv_userlist.Rows)
            {
                AddMemberDisplayedRecord rec = (AddMemberDisplayedRecord)row.DataBoundItem;
                rec.Member = selected;
            }
            dgv_userlist.Refresh();
            UpdateSelectAllCheckState();
        }

        #region Role settings

        /// <summary>
        /// Clears the three role flags on displayed rows only; hidden records keep theirs. The
        /// select-all header is not updated because it follows the Member flag alone.
        /// </summary>
        public void ClearRoleSelections()
        {
            foreach (DataGridViewRow row in dgv_userlist.Rows)
            {
                AddMemberDisplayedRecord rec = (AddMemberDisplayedRecord)row.DataBoundItem;
                rec.Translator = false;
                rec.Reviewer1 = false;
                rec.Reviewer2 = false;
            }
            dgv_userlist.Refresh();
        }
        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Disposes the designer's component container when disposing is true; the base class then
        /// disposes child controls such as the grid.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: one grid docked to fill the control, with full-row selection, no row
        /// adding or deleting, and no row headers. EditOnEnter puts a cell into edit mode as soon
        /// as it becomes current, which is why check-box changes are committed explicitly in the
        /// handlers above.
        /// </summary>
        private void InitializeComponent()
        {
            this.dgv_userlist = new DataGridView();
            ((ISupportInitialize)this.dgv_userlist).BeginInit();
            this.SuspendLayout();
            // 
            // dgv_userlist
            // 
            this.dgv_userlist.AllowUserToAddRows = false;
            this.dgv_userlist.AllowUserToDeleteRows = false;
            this.dgv_userlist.AllowUserToResizeRows = false;
            this.dgv_userlist.BackgroundColor = SystemColors.ControlLightLight;
            this.dgv_userlist.CellBorderStyle = DataGridViewCellBorderStyle.SingleHorizontal;
            this.dgv_userlist.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgv_userlist.Dock = DockStyle.Fill;
            this.dgv_userlist.EditMode = DataGridViewEditMode.EditOnEnter;
            this.dgv_userlist.GridColor = Color.Lavender;
            this.dgv_userlist.Location = new Point(0, 0);
            this.dgv_userlist.MultiSelect = false;
            this.dgv_userlist.Name = "dgv_userlist";
            this.dgv_userlist.RowHeadersVisible = false;
            this.dgv_userlist.ScrollBars = ScrollBars.Vertical;
            this.dgv_userlist.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.dgv_userlist.ShowEditingIcon = false;
            this.dgv_userlist.Size = new Size(448, 272);
            this.dgv_userlist.TabIndex = 0;
            this.dgv_userlist.TabStop = false;
            this.dgv_userlist.CellFormatting += new DataGridViewCellFormattingEventHandler(this.dgv_userlist_CellFormatting);
            // 
            // AddUserToProjectPeopleControl
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.dgv_userlist);
            this.Name = "AddUserToProjectPeopleControl";
            this.Size = new Size(448, 272);
            ((ISupportInitialize)this.dgv_userlist).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
