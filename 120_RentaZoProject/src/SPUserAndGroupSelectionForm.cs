using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using RentaZo.Common;
using RentaZo.Common.Remoting;
using RentaZo.Controls;
using RentaZo.CoreStructures;
using RentaZo.Networking.Client.Security;
using RentaZo.Networking.Common.Security;
using RentaZo.TranslationEnvironment.ProjectTemplate;

namespace RentaZo.Project
{
    /// <summary>
    /// Picks users and global groups of a server for a server project or a project template. In no part of
    /// the first commit: written from its callers (ServerProjectUserProvider, ProjectTemplateUserProvider,
    /// SPOVUsersCtrl).
    /// With the project's users given, the users and groups not yet in the project are offered for adding
    /// (with the auto-assign role they get), and the project's users can be ticked for removal; the lists
    /// can be narrowed to users who have the project's language pair.
    /// </summary>
    public class SPUserAndGroupSelectionForm : Form
    {
        // The role for added users that gives no auto-assignment (the callers' AutoAssignedRole/NoRoleCode).
        private const ushort NoRole = DocumentAssignmentRoles.NotDefined;

        private readonly string serverUrl;
        private readonly bool compatibleOnWebMode;
        private readonly bool withProjectUsers;
        private readonly List<TemplateUserInfo> projectUsers;
        private readonly string sourceLangCode;
        private readonly List<string> targetLangCodes;

        private UserAndGroupBaseInfoCollection serverUsersAndGroups = new UserAndGroupBaseInfoCollection();

        private UserAndGroupSelectionControl userAndGroupSelectionControl;
        private CheckBox cbMatchingLanguagePairs;
        private Label lblRole;
        private ComboBox cbRole;
        private Label lblProjectUsers;
        private CheckedListBox clbProjectUsers;
        private Button buttonOK;
        private Button buttonCancel;

        /// <summary>
        /// Only picks users and groups (SelectedUserAndGroupBases); no project users are shown.
        /// </summary>
        public SPUserAndGroupSelectionForm(string serverUrl, bool compatibleOnWebMode)
            : this(serverUrl, null, null, null, compatibleOnWebMode)
        {
        }

        public SPUserAndGroupSelectionForm(string serverUrl, IEnumerable<TemplateUserInfo> projectUsers, string sourceLangCode,
            IEnumerable<string> targetLangCodes, bool compatibleOnWebMode)
        {
            this.serverUrl = serverUrl;
            this.compatibleOnWebMode = compatibleOnWebMode;
            this.withProjectUsers = projectUsers != null;
            this.projectUsers = projectUsers != null ? projectUsers.ToList() : new List<TemplateUserInfo>();
            this.sourceLangCode = sourceLangCode;
            this.targetLangCodes = targetLangCodes != null ? targetLangCodes.ToList() : new List<string>();

            InitializeComponent();
            ControlLocalizer.Instance.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);

            if (serverUrl != null)
            {
                LocalizedSecurityManagerWrapper securityManager = new LocalizedSecurityManagerWrapper(
                    RemotingObjectFactory.GetSecurityManager(serverUrl, RemotingGuiBehavior.Interactive));
                serverUsersAndGroups = securityManager.ListUserAndGlobalGroupBases() ?? new UserAndGroupBaseInfoCollection();
            }

            FillRoles();
            FillProjectUsers();
            FillServerUsersAndGroups();
        }

        /// <summary>
        /// Whether the form was opened for a web-compatible (template) project: as given by the caller.
        /// </summary>
        public bool CompatibleOnWebMode => compatibleOnWebMode;

        /// <summary>
        /// All users and global groups of the server, as listed when the form opened.
        /// </summary>
        public UserAndGroupBaseInfoCollection ServerUsersAndGroups => serverUsersAndGroups;

        /// <summary>
        /// The users and groups picked in the list.
        /// </summary>
        public UserAndGroupBaseInfoCollection SelectedUserAndGroupBases => userAndGroupSelectionControl.SelectedUserAndGroupBases;

        /// <summary>
        /// The users and groups to add to the project (the picked ones that are not in it yet).
        /// </summary>
        public UserAndGroupBaseInfoCollection AddedUsers
        {
            get
            {
                UserAndGroupBaseInfoCollection result = new UserAndGroupBaseInfoCollection();
                foreach (UserAndGroupBaseInfo info in SelectedUserAndGroupBases)
                {
                    if (!IsProjectUser(info.Sid.Guid))
                        result.Add(info);
                }
                return result;
            }
        }

        /// <summary>
        /// The project's users ticked for removal.
        /// </summary>
        public UserAndGroupBaseInfoCollection RemovedUsers
        {
            get
            {
                UserAndGroupBaseInfoCollection result = new UserAndGroupBaseInfoCollection();
                foreach (ProjectUserItem item in clbProjectUsers.CheckedItems)
                    result.Add(item.Info);
                return result;
            }
        }

        /// <summary>
        /// The auto-assign role given to the added users (DocumentAssignmentRoles; NotDefined for none).
        /// </summary>
        public ushort RoleOfAddedUsers
        {
            get
            {
                RoleItem item = cbRole.SelectedItem as RoleItem;
                return item != null ? item.RoleId : NoRole;
            }
        }

        /// <summary>
        /// No user is created on the server from this form.
        /// </summary>
        public bool NewUserCreated => false;

        private bool IsProjectUser(Guid userGuid)
        {
            return projectUsers.Any(u => u.UserGuid != Guid.Empty && u.UserGuid == userGuid);
        }

        private void FillRoles()
        {
            cbRole.Items.Add(new RoleItem(NoRole, "(none)"));
            cbRole.Items.Add(new RoleItem(DocumentAssignmentRoles.Translator, "Translator"));
            cbRole.Items.Add(new RoleItem(DocumentAssignmentRoles.Reviewer1, "Reviewer 1"));
            cbRole.Items.Add(new RoleItem(DocumentAssignmentRoles.Reviewer2, "Reviewer 2"));
            cbRole.SelectedIndex = 0;
        }

        private void FillProjectUsers()
        {
            clbProjectUsers.Items.Clear();
            foreach (TemplateUserInfo user in projectUsers)
            {
                // Users not on the server (typed in by name) are kept: only server accounts are listed.
                UserAndGroupBaseInfo info = serverUsersAndGroups.FirstOrDefault(i => i.Sid.Guid == user.UserGuid && user.UserGuid != Guid.Empty);
                if (info != null)
                    clbProjectUsers.Items.Add(new ProjectUserItem(info));
            }
        }

        private void FillServerUsersAndGroups()
        {
            UserAndGroupBaseInfoCollection shown = new UserAndGroupBaseInfoCollection();
            foreach (UserAndGroupBaseInfo info in serverUsersAndGroups)
            {
                if (cbMatchingLanguagePairs.Checked && info.UserOrGroup == UserOrGroup.User && !HasProjectLanguagePair(info))
                    continue;
                shown.Add(info);
            }
            userAndGroupSelectionControl.BannedList = projectUsers.Where(u => u.UserGuid != Guid.Empty).Select(u => u.UserGuid).ToList();
            userAndGroupSelectionControl.BasicDataSource = shown;
        }

        /// <summary>
        /// Whether the user (by its own or its groups' language pairs) has the project source and one of its targets.
        /// </summary>
        private bool HasProjectLanguagePair(UserAndGroupBaseInfo info)
        {
            List<LanguagePair> languagePairs = LanguagePairListHelper.GetLanguagePairs(
                LanguagePairListHelper.MergeLanguagePairLists(info.LanguagePairs ?? string.Empty, info.InheritedLanguagePairs ?? string.Empty));
            return languagePairs.Any(lp => (string.IsNullOrEmpty(sourceLangCode) || lp.Source.LangCode == sourceLangCode)
                && targetLangCodes.Contains(lp.Target.LangCode));
        }

        private void cbMatchingLanguagePairs_CheckedChanged(object sender, EventArgs e)
        {
            FillServerUsersAndGroups();
        }

        private void InitializeComponent()
        {
            userAndGroupSelectionControl = new UserAndGroupSelectionControl();
            cbMatchingLanguagePairs = new CheckBox();
            lblRole = new Label();
            cbRole = new ComboBox();
            lblProjectUsers = new Label();
            clbProjectUsers = new CheckedListBox();
            buttonOK = new Button();
            buttonCancel = new Button();
            SuspendLayout();

            userAndGroupSelectionControl.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            userAndGroupSelectionControl.Location = new Point(8, 8);
            userAndGroupSelectionControl.Name = "userAndGroupSelectionControl";
            userAndGroupSelectionControl.Size = new Size(448, 260);
            userAndGroupSelectionControl.MultiSelect = true;
            userAndGroupSelectionControl.TabIndex = 0;

            cbMatchingLanguagePairs.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            cbMatchingLanguagePairs.AutoSize = true;
            cbMatchingLanguagePairs.Location = new Point(8, 274);
            cbMatchingLanguagePairs.Name = "cbMatchingLanguagePairs";
            cbMatchingLanguagePairs.Text = "Only users with the project's language pair";
            cbMatchingLanguagePairs.TabIndex = 1;
            cbMatchingLanguagePairs.CheckedChanged += cbMatchingLanguagePairs_CheckedChanged;

            lblRole.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            lblRole.AutoSize = true;
            lblRole.Location = new Point(8, 302);
            lblRole.Name = "lblRole";
            lblRole.Text = "Role of added users:";

            cbRole.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            cbRole.DropDownStyle = ComboBoxStyle.DropDownList;
            cbRole.Location = new Point(140, 298);
            cbRole.Name = "cbRole";
            cbRole.Size = new Size(160, 21);
            cbRole.TabIndex = 2;

            lblProjectUsers.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            lblProjectUsers.AutoSize = true;
            lblProjectUsers.Location = new Point(8, 328);
            lblProjectUsers.Name = "lblProjectUsers";
            lblProjectUsers.Text = "Project users (tick to remove):";

            clbProjectUsers.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            clbProjectUsers.CheckOnClick = true;
            clbProjectUsers.Location = new Point(8, 346);
            clbProjectUsers.Name = "clbProjectUsers";
            clbProjectUsers.Size = new Size(448, 94);
            clbProjectUsers.TabIndex = 3;

            buttonOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            buttonOK.DialogResult = DialogResult.OK;
            buttonOK.Location = new Point(298, 448);
            buttonOK.Name = "buttonOK";
            buttonOK.Size = new Size(76, 24);
            buttonOK.TabIndex = 4;
            buttonOK.Text = "&OK";

            buttonCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            buttonCancel.DialogResult = DialogResult.Cancel;
            buttonCancel.Location = new Point(380, 448);
            buttonCancel.Name = "buttonCancel";
            buttonCancel.Size = new Size(76, 24);
            buttonCancel.TabIndex = 5;
            buttonCancel.Text = "&Cancel";

            AcceptButton = buttonOK;
            CancelButton = buttonCancel;
            ClientSize = new Size(464, 480);
            Controls.Add(userAndGroupSelectionControl);
            Controls.Add(cbMatchingLanguagePairs);
            Controls.Add(lblRole);
            Controls.Add(cbRole);
            Controls.Add(lblProjectUsers);
            Controls.Add(clbProjectUsers);
            Controls.Add(buttonOK);
            Controls.Add(buttonCancel);
            FormBorderStyle = FormBorderStyle.SizableToolWindow;
            MinimizeBox = false;
            MaximizeBox = false;
            Name = "SPUserAndGroupSelectionForm";
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Select users and groups";

            // Without the project's users (and languages) there is nothing to remove, no role and no pair to match.
            bool full = withProjectUsers;
            cbMatchingLanguagePairs.Visible = full && targetLangCodes.Count > 0;
            lblRole.Visible = cbRole.Visible = full;
            lblProjectUsers.Visible = clbProjectUsers.Visible = full;
            if (!full)
            {
                userAndGroupSelectionControl.Height = 260 + 172;
            }
            ResumeLayout(false);
            PerformLayout();
        }

        private class RoleItem
        {
            public readonly ushort RoleId;
            private readonly string text;

            public RoleItem(ushort roleId, string text)
            {
                RoleId = roleId;
                this.text = text;
            }

            public override string ToString() => text;
        }

        private class ProjectUserItem
        {
            public readonly UserAndGroupBaseInfo Info;

            public ProjectUserItem(UserAndGroupBaseInfo info)
            {
                Info = info;
            }

            public override string ToString() => string.IsNullOrEmpty(Info.Description) ? Info.Name : Info.Name + " (" + Info.Description + ")";
        }
    }
}
