/*
 * Lets a user build and edit the member list of a server project in a grid, each member with a
 * role picked from a combo column backed by ServerProjectRole.ServerProjectRoles. Init, ReInit or
 * else the first Enter calls initData, which either reloads members and documents from the project
 * manager (edit mode) or adds the signed-in user as project manager, then binds the grid to
 * projectDetailedInfo.Users. The add and remove links change that same collection, and adds,
 * removes and role edits call onChanged. Validate checks the list and returns true when a rule
 * fails and a message was shown.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using RentaZo.Common;
using RentaZo.Security;
using RentaZo.Common.Data;
using RentaZo.Common.Remoting;
using RentaZo.Common.Localizer;
using RentaZo.Networking.Common;
using RentaZo.Networking.Common.Security;
using RentaZo.Networking.Common.ServerProject;

namespace RentaZo.Networking.Client.ServerProject
{
    [RentaZoLocalized]
    public partial class ProjectUserManagementControl : ServerProjectConfigBase
    {
        #region Server Project Roles

        /// <summary>
        /// Wraps one role id so the combo column can show its name through ProjectRoleString and
        /// write ProjectRoleId into the bound user's ProjectRoleId property.
        /// </summary>
        public class ServerProjectRole
        {
            /// <summary>
            /// Index in this array equals the role id, which is the value of the server's project
            /// roles (ServerProjectRoles flags: none, terminologist, project manager, both), and
            /// ids 0 to 3 are the only ones ProjectRoleString accepts; the combo column binds to
            /// this list.
            /// </summary>
            public static ServerProjectRole[] ServerProjectRoles = new ServerProjectRole[]
                {
                    new ServerProjectRole(0),
                    new ServerProjectRole(1), 
                    new ServerProjectRole(2), 
                    new ServerProjectRole(3)
                };

            int projectRoleId;

            public ServerProjectRole(int projectRoleId)
            {
                this.projectRoleId = projectRoleId;
            }

            public int ProjectRoleId
            {
                get
                {
                    return this.projectRoleId;
                }
            }

            public string ProjectRoleString
            {
                get
                {
                    switch (projectRoleId)
                    {
                        case 0:
                            return RentaZo.Networking.Common.ServerProject.ServerProjectRoles.None.ToString();

                        case 1:
                            return RentaZo.Networking.Common.ServerProject.ServerProjectRoles.Terminologist.ToString();

                        case 2:
                            return RentaZo.Networking.Common.ServerProject.ServerProjectRoles.ProjectManager.ToString();

                        case 3:
                            return RentaZo.Networking.Common.ServerProject.ServerProjectRoles.All.ToString();

                        // Any id outside 0 to 3 throws, so a stored role id the client doesn't
                        // know fails when the cell is drawn.
                        default:
                            throw new ApplicationException("ServerProjectUser: invalid project role id");
                    }
                }
            }
        }

        #endregion
        /// <summary>
        /// True when the control edits an existing project; initData then loads from the server
        /// instead of seeding the signed-in user.
        /// </summary>
        private bool editMode;

        private ServerProjectDetailedInfo projectDetailedInfo;
        private IServerProjectManager serverProjectManager;
        private ISecurityManager securiryManager__;
        /// <summary>
        /// Created on first use from the remoting client for the current server address, wrapped in
        /// LocalizedSecurityManagerWrapper, and reused for every later call.
        /// </summary>
        private ISecurityManager securityManager
        {
            get
            {
                if (securiryManager__ == null)
                {
                    securiryManager__ = new LocalizedSecurityManagerWrapper((ISecurityManager)RemotingClientHelper.Instance.GetObject(typeof(ISecurityManager), SAController.ServerAddress, "SecurityManager")); 
                }
                return securiryManager__;
            }
        }

        public ProjectUserManagementControl()
        {
            this.InitializeComponent();
            RentaZo.Common.Localizer.ControlLocalizer.Instance.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);
            // The role combo lists the four fixed roles, showing each name and storing the numeric
            // id in the row.
            this.dataGridViewColumnServerProjectRole.DataSource = ServerProjectRole.ServerProjectRoles;
            this.dataGridViewColumnServerProjectRole.DisplayMember = "ProjectRoleString";
            this.dataGridViewColumnServerProjectRole.ValueMember = "ProjectRoleId";
            // The Disabled column only shows the account state; it is read-only in the designer
            // and disabled here as well.
            this.Disabled.Enabled = false;
            
        }

        /// <summary>
        /// Must run before any member is used, because serverProjectUsers reads
        /// projectDetailedInfo; it loads data at once, so a later Enter finds alreadyInitialized
        /// set and does nothing.
        /// </summary>
        public void Init
        (
            bool editMode
            , IServerProjectManager serverProjectManager
            , ServerProjectDetailedInfo projectDetailedInfo
        )
        {
            this.editMode = editMode;
            this.serverProjectManager = serverProjectManager;
            this.projectDetailedInfo = projectDetailedInfo;
            this.initData();
        }

        /// <summary>
        /// On OK, users are added directly and groups are expanded to their users with one
        /// ListUsersOfGroup call. Every new member starts with role id 0 (None), and a sid already
        /// in the list is skipped, so a user picked alone and through a group is added once.
        /// </summary>
        void btnAddUser_Click(object sender, EventArgs e)
        {
            UserAndGroupSelectionForm userAndGroupSelectionForm = new UserAndGroupSelectionForm();
            // A cancelled dialog returns before anything changes, so onChanged is not raised.
            if (userAndGroupSelectionForm.ShowDialog() != DialogResult.OK) return;
            try
            {
                // Binding is suspended while items go in; the finally block resumes it, refreshes
                // the collection and raises onChanged even if the group lookup throws, after which
                // the exception still propagates.
                this.serverProjectUserBindingSource.SuspendBinding();
                List<Sid> userGroupSidList = new List<Sid>();
                foreach (UserAndGroupBaseInfo key in userAndGroupSelectionForm.SelectedUserAndGroupBases)
                {
                    if (key.UserOrGroup == UserOrGroup.Group)
                    {
                        userGroupSidList.Add(key.Sid);
                    }
                    else
                    {
                        if (!serverProjectUsers.Contains(key.Sid))
                        {
                            serverProjectUsers.Add(new ServerProjectUserInfo(key.Sid, key.Name, key.Description, key.Disabled, 0));
                        }
                    }
                }
                if (userGroupSidList.Count > 0)
                {
                    UserInfoCollection groupUsers = this.securityManager.ListUsersOfGroup(userGroupSidList.ToArray());
                    foreach (UserInfo userInfo in groupUsers)
                    {
                        if (!this.serverProjectUsers.Contains(userInfo.Sid))
                        {
                            this.serverProjectUsers.Add(new ServerProjectUserInfo(userInfo.Sid, userInfo.UserName, userInfo.FullName, userInfo.Disabled, 0));
                        }
                    }
                }
            }
            finally
            {
                this.serverProjectUserBindingSource.ResumeBinding();
                this.serverProjectUsers.Refresh();
                this.onChanged();
            }
        }

        /// <summary>
        /// Live view of projectDetailedInfo.Users, not a copy; when initData replaces that
        /// collection, this property follows it.
        /// </summary>
        private ServerProjectUserInfoCollection serverProjectUsers
        {
            get
            {
                return this.projectDetailedInfo.Users;
            }
        }

        /// <summary>
        /// Clears every document assignment that points to a removed user, setting it to Sid.Empty,
        /// before taking the user out of the list; with no row selected it acts on the binding
        /// source's current item. An empty list returns with no change and no onChanged.
        /// </summary>
        void btnRemoveUser_Click(object sender, EventArgs e)
        {
            if (this.serverProjectUserBindingSource.Count == 0)
            {
                return;
            }

            ServerProjectUserInfo currentUser;

            if (serverProjectUserDataGridView.SelectedRows.Count == 0)
            {
                currentUser = (ServerProjectUserInfo)serverProjectUserBindingSource.Current;
                foreach (OldServerProjectTranslationDocInfo spTranslationDocInfo in projectDetailedInfo.Documents)
                {
                    if (spTranslationDocInfo.AssignedUser == currentUser.UserSid)
                    {
                        spTranslationDocInfo.AssignedUser = Sid.Empty;
                    }
                }
            }
            else
            {
                foreach (DataGridViewRow row in serverProjectUserDataGridView.SelectedRows)
                {
                    currentUser = (ServerProjectUserInfo)row.DataBoundItem;

                    foreach (OldServerProjectTranslationDocInfo spTranslationDocInfo in projectDetailedInfo.Documents)
                    {
                        if (spTranslationDocInfo.AssignedUser == currentUser.UserSid)
                        {
                            spTranslationDocInfo.AssignedUser = Sid.Empty;
                        }
                    }
                }
            }

            // The selected rows (or, with none selected, the current one) leave the list.
            if (serverProjectUserDataGridView.SelectedRows.Count == 0)
                serverProjectUserBindingSource.RemoveCurrent();
            else
                foreach (DataGridViewRow row in serverProjectUserDataGridView.SelectedRows)
                    serverProjectUserBindingSource.Remove(row.DataBoundItem);
            this.onChanged();
        }

        private bool alreadyInitialized = false;
        /// <summary>
        /// Loads data on first entry only when neither Init nor ReInit has already done so.
        /// </summary>
        void ProjectUserManagementControl_Enter(object sender, EventArgs e)
        {
            if (alreadyInitialized)
            {
                return;
            }

            this.initData();
        }

        /// <summary>
        /// Returns true when the member list breaks a rule, after showing a message; false lets the
        /// form close, and a cancelled form gets false without checks. At least one member must
        /// have role id exactly 2, so members with id 3 alone do not pass; server info must be
        /// present; and under project-based security, or when the Admin role check fails, the
        /// signed-in user must be a member with role id 2.
        /// </summary>
        public bool Validate()
        {
            if (this.ParentForm.DialogResult == DialogResult.Cancel)
            {
                // We give the possibility to exit the form without validation.
                return false;
            }

            bool pmChecked = false;

            foreach (ServerProjectUserInfo user in this.serverProjectUsers)
            {
                if (user.ProjectRoleId == 2)
                {
                    pmChecked = true;
                }
            }

            if (!pmChecked)
            {
                MessageBox.Show(RentaZoResourceManager.Instance.GetString(System.Reflection.Assembly.GetExecutingAssembly(), "ServerProject.NoUserAssigned"));
                return true;
            }

            ServerInfo serverInfo = ClientSessionManager.Instance.GetServerInfo(SAController.ServerAddress);
            if (null == serverInfo)
            {
                // Should not happen.
                MessageBox.Show(RentaZoResourceManager.Instance.GetString(System.Reflection.Assembly.GetExecutingAssembly(), "ServerProject.NoInformationCouldBeRetrieved"));
                return true;
            }

            if (AppDefines.ServerProjectAdminSecurityMode == AppDefines.ServerProjectAdminSecurityModeEnum.ProjectBasedSecurity || 
                    !ClientSessionManager.Instance.ValidateRoleUI(SAController.ServerAddress, false, Role.Admin))
            {
                // Matches the signed-in user by sid guid and stops at the first match; if that
                // user is not in the list, the flag stays false and validation fails.
                bool isUserPmOverwritten = false;
                foreach (ServerProjectUserInfo user in this.serverProjectUsers)
                {
                    if (user.UserSid.Guid == serverInfo.UserSid)
                    {
                        isUserPmOverwritten = (user.ProjectRoleId == 2);
                        break;
                    }
                }

                if (!isUserPmOverwritten)
                {
                    MessageBox.Show(RentaZoResourceManager.Instance.GetString(System.Reflection.Assembly.GetExecutingAssembly(), "ServerProject.PMRoleHasToBeAssigned"));
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Sets alreadyInitialized first, so the Enter handler will not call this again.
        /// </summary>
        private void initData()
        {
            this.alreadyInitialized = true;
            if (this.editMode)
            {
                // Edit mode reloads users and documents from the server; ResetChanged makes each
                // loaded user the baseline, so only later edits count as changes.
                this.projectDetailedInfo.Users = this.serverProjectManager.ListServerProjectUsers(this.projectDetailedInfo.ServerProjectInfo.Guid);
                foreach (ServerProjectUserInfo user in this.projectDetailedInfo.Users)
                    user.ResetChanged();

                this.projectDetailedInfo.Documents = this.serverProjectManager.ListServerProjectTranslationDocs(this.projectDetailedInfo.ServerProjectInfo.Guid);
            }
            else
            {
                // A new project starts with the signed-in user as project manager (role id 2);
                // without server info the list is left as it is.
                ServerInfo serverInfo = ClientSessionManager.Instance.GetServerInfo(SAController.ServerAddress);
                if (null != serverInfo)
                {
                    UserInfo userInfo = this.securityManager.GetUser(new Sid(serverInfo.UserSid));
                    ServerProjectUserInfo user = new ServerProjectUserInfo(new Sid(serverInfo.UserSid), userInfo.UserName, userInfo.FullName, userInfo.Disabled, 2);
                    this.serverProjectUsers.Add(user);
                }
            }
            // Rebinding is needed because edit mode replaces the Users collection with a new one
            // from the server.
            this.serverProjectUserBindingSource.DataSource = this.projectDetailedInfo.Users;
        }

        /// <summary>
        /// Clears alreadyInitialized and reloads at once, so the same control can switch between
        /// new and edit mode.
        /// </summary>
        internal void ReInit(bool editMode)
        {
            this.editMode = editMode;
            this.alreadyInitialized = false;
            this.initData();
        }

        private void serverProjectUserDataGridView_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // Column index 3 is the project role combo, the fourth column added in the designer;
            // RowIndex -1 is the header row, so only role edits in data rows raise onChanged.
            if (e.ColumnIndex == 3 && e.RowIndex != -1)
            {
                this.onChanged();
            }
        }
    }
}
