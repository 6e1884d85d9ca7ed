using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.CoreStructures;
using RentaZo.Networking.Common.Security;
using RentaZo.TranslationEnvironment.ProjectTemplate;

namespace RentaZo.Project
{
    /// <summary>
    /// Sets, for one target language, who is auto-assigned in each role (translator, reviewer 1, reviewer 2)
    /// and how (distribute evenly, first accept with a deadline, group sourcing). In no part of the first commit:
    /// written from its callers (ServerProjectUserProvider, ProjectTemplateUserProvider.EditAutoAssignSettings).
    /// The members to choose from are the project's users and the subvendor groups (the project's and the
    /// server's). For each role the chosen users must be all in-country reviewers or none of them.
    /// </summary>
    public class LanguageUserRoleAssignmentForm : Form
    {
        private const ushort DefaultFirstAcceptDeadlineInHours = 24;

        private readonly string sourceLangCode;
        private readonly string targetLangCode;

        private HashSet<Guid> icrUserIds = new HashSet<Guid>();
        private readonly List<MemberItem> candidates = new List<MemberItem>();
        private readonly List<RolePage> rolePages = new List<RolePage>();

        private TabControl tabRoles;
        private Button buttonOK;
        private Button buttonCancel;

        public LanguageUserRoleAssignmentForm(string sourceLangCode, string targetLangCode)
        {
            this.sourceLangCode = sourceLangCode;
            this.targetLangCode = targetLangCode;
            InitializeComponent();
            ControlLocalizer.Instance.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);
            Text = string.Format("{0} ({1} > {2})", Text, sourceLangCode, targetLangCode);
        }

        /// <summary>
        /// Fills the role pages: the members to choose from and, for this target language, the current settings.
        /// </summary>
        public void InitForm(string serverUrl, List<TemplateUserInfo> projectUsers, List<TemplateSubvendorGroupInfo> subvendors,
            UserAndGroupBaseInfoCollection serverUsersAndGroups, GroupInfoCollection serverSubvendorGroups,
            List<ProjectMemberAutoAssignInfoForRoleAndLang> autoAssignInfo, HashSet<Guid> icrUserIds)
        {
            this.icrUserIds = icrUserIds ?? new HashSet<Guid>();
            candidates.Clear();

            foreach (TemplateUserInfo user in projectUsers ?? new List<TemplateUserInfo>())
            {
                if (user.IsDeleted)
                    continue;
                string description = user.FullName;
                // A project user disabled on the server stays listed, but is marked.
                UserAndGroupBaseInfo serverInfo = serverUsersAndGroups?.FirstOrDefault(i => i.Sid.Guid == user.UserGuid && user.UserGuid != Guid.Empty);
                if (serverInfo != null && serverInfo.Disabled)
                    description = string.IsNullOrEmpty(description) ? "disabled" : description + ", disabled";
                candidates.Add(new MemberItem(new ProjectMemberInfo(user.UserGuid, user.UserName, false), description));
            }

            foreach (TemplateSubvendorGroupInfo subvendor in subvendors ?? new List<TemplateSubvendorGroupInfo>())
            {
                if (!candidates.Any(c => c.Member.MemberIsSubvendorGroup && c.Member.MemberGuid == subvendor.GroupGuid))
                    candidates.Add(new MemberItem(new ProjectMemberInfo(subvendor.GroupGuid, subvendor.GroupName, true), subvendor.Description));
            }

            if (serverSubvendorGroups != null)
            {
                foreach (GroupInfo group in serverSubvendorGroups)
                {
                    if (!candidates.Any(c => c.Member.MemberIsSubvendorGroup && c.Member.MemberGuid == group.Sid.Guid))
                        candidates.Add(new MemberItem(new ProjectMemberInfo(group.Sid.Guid, group.Name, true), group.Description));
                }
            }

            foreach (RolePage page in rolePages)
            {
                ProjectMemberAutoAssignInfoForRoleAndLang current = autoAssignInfo?.FirstOrDefault(ai => ai.LanguageCode == targetLangCode && ai.RoleId == page.RoleId);
                page.Fill(candidates, current);
            }
        }

        /// <summary>
        /// The settings of every role for the target language, as set in the form.
        /// </summary>
        public List<ProjectMemberAutoAssignInfoForRoleAndLang> GetAssignInfos()
        {
            return rolePages.Select(page => page.GetAssignInfo(targetLangCode)).ToList();
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            // The users of a role are all in-country reviewers, or none of them is (as IcrAutoAssignValidator checks).
            foreach (RolePage page in rolePages)
            {
                List<Guid> users = page.CheckedMembers.Where(m => !m.MemberIsSubvendorGroup).Select(m => m.MemberGuid).ToList();
                if (users.Any(icrUserIds.Contains) && !users.All(icrUserIds.Contains))
                {
                    tabRoles.SelectedTab = page.Tab;
                    MessageBox.Show(this, "In-country reviewers and other users cannot be assigned together in the same role.",
                        Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
            }
            DialogResult = DialogResult.OK;
        }

        private void InitializeComponent()
        {
            tabRoles = new TabControl();
            buttonOK = new Button();
            buttonCancel = new Button();
            SuspendLayout();

            tabRoles.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            tabRoles.Location = new Point(8, 8);
            tabRoles.Name = "tabRoles";
            tabRoles.Size = new Size(448, 330);
            tabRoles.TabIndex = 0;
            foreach (ushort roleId in DocumentAssignmentRoles.RolesForAssignment)
            {
                RolePage page = new RolePage(roleId, GetRoleName(roleId));
                rolePages.Add(page);
                tabRoles.TabPages.Add(page.Tab);
            }

            buttonOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            buttonOK.Location = new Point(298, 346);
            buttonOK.Name = "buttonOK";
            buttonOK.Size = new Size(76, 24);
            buttonOK.TabIndex = 1;
            buttonOK.Text = "&OK";
            buttonOK.Click += buttonOK_Click;

            buttonCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            buttonCancel.DialogResult = DialogResult.Cancel;
            buttonCancel.Location = new Point(380, 346);
            buttonCancel.Name = "buttonCancel";
            buttonCancel.Size = new Size(76, 24);
            buttonCancel.TabIndex = 2;
            buttonCancel.Text = "&Cancel";

            AcceptButton = buttonOK;
            CancelButton = buttonCancel;
            ClientSize = new Size(464, 378);
            Controls.Add(tabRoles);
            Controls.Add(buttonOK);
            Controls.Add(buttonCancel);
            FormBorderStyle = FormBorderStyle.SizableToolWindow;
            MinimizeBox = false;
            MaximizeBox = false;
            Name = "LanguageUserRoleAssignmentForm";
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Auto-assignment";
            ResumeLayout(false);
        }

        private static string GetRoleName(ushort roleId)
        {
            switch (roleId)
            {
                case DocumentAssignmentRoles.Translator: return "Translator";
                case DocumentAssignmentRoles.Reviewer1: return "Reviewer 1";
                case DocumentAssignmentRoles.Reviewer2: return "Reviewer 2";
                default: return roleId.ToString();
            }
        }

        private class ModeItem
        {
            public readonly ProjectMemberAutoAssignModes Mode;
            private readonly string text;

            public ModeItem(ProjectMemberAutoAssignModes mode, string text)
            {
                Mode = mode;
                this.text = text;
            }

            public override string ToString() => text;
        }

        private class MemberItem
        {
            public readonly ProjectMemberInfo Member;
            private readonly string description;

            public MemberItem(ProjectMemberInfo member, string description)
            {
                Member = member;
                this.description = description;
            }

            public override string ToString()
            {
                string name = Member.MemberIsSubvendorGroup ? "[" + Member.MemberName + "]" : Member.MemberName;
                return string.IsNullOrEmpty(description) ? name : name + " (" + description + ")";
            }
        }

        /// <summary>
        /// One role's page: the mode, the first-accept deadline and the members.
        /// </summary>
        private class RolePage
        {
            public readonly ushort RoleId;
            public readonly TabPage Tab;
            private readonly ComboBox cbMode;
            private readonly NumericUpDown nudDeadline;
            private readonly Label lblDeadline;
            private readonly CheckedListBox clbMembers;

            public RolePage(ushort roleId, string name)
            {
                RoleId = roleId;
                Tab = new TabPage(name);

                Label lblMode = new Label { Text = "Mode:", AutoSize = true, Location = new Point(6, 10) };
                cbMode = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(120, 6), Size = new Size(180, 21) };
                // The modes share values with alias names, so each gets its own text.
                cbMode.Items.Add(new ModeItem(ProjectMemberAutoAssignModes.DistributeEvenly, "Distribute evenly"));
                cbMode.Items.Add(new ModeItem(ProjectMemberAutoAssignModes.FirstAccept, "First accept"));
                cbMode.Items.Add(new ModeItem(ProjectMemberAutoAssignModes.GroupSourcing, "Group sourcing"));
                cbMode.SelectedIndex = 0;
                cbMode.SelectedIndexChanged += delegate { UpdateDeadline(); };

                lblDeadline = new Label { Text = "Deadline (hours):", AutoSize = true, Location = new Point(6, 38) };
                nudDeadline = new NumericUpDown { Minimum = 1, Maximum = ushort.MaxValue, Value = DefaultFirstAcceptDeadlineInHours, Location = new Point(120, 34), Size = new Size(80, 20) };

                clbMembers = new CheckedListBox
                {
                    CheckOnClick = true,
                    Location = new Point(6, 62),
                    Size = new Size(428, 232),
                    Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right
                };

                Tab.Controls.Add(lblMode);
                Tab.Controls.Add(cbMode);
                Tab.Controls.Add(lblDeadline);
                Tab.Controls.Add(nudDeadline);
                Tab.Controls.Add(clbMembers);
                UpdateDeadline();
            }

            public void Fill(List<MemberItem> candidates, ProjectMemberAutoAssignInfoForRoleAndLang current)
            {
                clbMembers.Items.Clear();
                ProjectMemberAutoAssignModes currentMode = current != null ? current.AutoAssignMode : ProjectMemberAutoAssignModes.DistributeEvenly;
                cbMode.SelectedItem = cbMode.Items.Cast<ModeItem>().First(i => i.Mode == currentMode);
                ProjectUserFirstAcceptAutoAssignInfo firstAccept = current as ProjectUserFirstAcceptAutoAssignInfo;
                if (firstAccept != null && firstAccept.DeadlineInHours >= nudDeadline.Minimum)
                    nudDeadline.Value = firstAccept.DeadlineInHours;
                foreach (MemberItem item in candidates)
                {
                    bool isMember = current != null && current.Members != null && current.Members.Any(m =>
                        m.MemberIsSubvendorGroup == item.Member.MemberIsSubvendorGroup
                        && (m.MemberGuid != Guid.Empty ? m.MemberGuid == item.Member.MemberGuid
                            : string.Equals(m.MemberName, item.Member.MemberName, StringComparison.InvariantCultureIgnoreCase)));
                    clbMembers.Items.Add(item, isMember);
                }
                UpdateDeadline();
            }

            public List<ProjectMemberInfo> CheckedMembers
            {
                get { return clbMembers.CheckedItems.Cast<MemberItem>().Select(i => i.Member).ToList(); }
            }

            public ProjectMemberAutoAssignInfoForRoleAndLang GetAssignInfo(string languageCode)
            {
                List<ProjectMemberInfo> members = CheckedMembers;
                switch (SelectedMode)
                {
                    case ProjectMemberAutoAssignModes.FirstAccept:
                        return new ProjectUserFirstAcceptAutoAssignInfo(languageCode, RoleId, members, (ushort)nudDeadline.Value);
                    case ProjectMemberAutoAssignModes.GroupSourcing:
                        return new ProjectUserGroupSourcingAutoAssignInfo(languageCode, RoleId, members);
                    default:
                        return new ProjectUserDistributeEvenlyAutoAssignInfo(languageCode, RoleId, members);
                }
            }

            private ProjectMemberAutoAssignModes SelectedMode
            {
                get { return ((ModeItem)cbMode.SelectedItem).Mode; }
            }

            private void UpdateDeadline()
            {
                bool firstAccept = SelectedMode == ProjectMemberAutoAssignModes.FirstAccept;
                lblDeadline.Visible = nudDeadline.Visible = firstAccept;
            }
        }
    }
}
