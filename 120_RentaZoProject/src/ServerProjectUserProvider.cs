/*
 * Backs the project-user and auto-assignment screens of a server project by reading and editing
 * the user list, the user-to-group map and the auto-assign settings held in the document's
 * ServerProjectDetailedInfo. The constructor builds three view models around this provider and the
 * document. Every edit, whether from a dialog or a view-model callback, changes the document
 * first. It then raises the document control's change notifications and sets the changed flag on
 * the collection it touched. Removing users first scans the assignments of every document and
 * division, asks once per assigned user, and removes only the users who were not declined. Adding
 * users expands the selected groups into their member users through a lazily cached security
 * manager and can seed auto-assign entries per language pair.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using RentaZo.CoreStructures;
using RentaZo.Networking.Common.Security;
using RentaZo.Security;
using RentaZo.TranslationEnvironment;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Common;
using RentaZo.TranslationEnvironment.ProjectTemplate;
using RentaZo.Controls;
using RentaZo.Common.Remoting;
using RentaZo.Controls.Security;
using RentaZo.Project.ServerProject.InCountryReview;
using RentaZo.Project.People;

namespace RentaZo.Project
{
    /// <summary>
    /// Implements the project-user provider for server projects. Remote calls go to the server at
    /// the document's ServerURLForServerProject, and every edit is stored in the document's
    /// detailed info.
    /// </summary>
    internal class ServerProjectUserProvider : IProjectUserProvider
    {
        /// <summary>
        /// Default and marker role. AddUsers compares its roleId against this value to decide
        /// whether to skip seeding auto-assign entries and the LanguagesAndRoles refresh. Every
        /// newly added user also gets this value as its AutoAssignmentRole.
        /// </summary>
        private const ushort AutoAssignedRole = 127;

        /// <summary>
        /// Shared state for all members. Users, group map, auto-assign info and documents are all
        /// read from and written to this document, and change notifications go through its
        /// DocumentControl.
        /// </summary>
        private readonly ServerProjectDocument document;

        /// <summary>
        /// Cache for the SecurityManager property. It stays null until a member first needs a
        /// remote user or group lookup.
        /// </summary>
        private ISecurityManager securityManager;
        /// <summary>
        /// Fetches the security manager from the project's server in interactive mode on first
        /// access and returns the same instance afterwards. The fetch happens only when a lookup is
        /// actually needed, not when the provider is constructed.
        /// </summary>
        private ISecurityManager SecurityManager
        {
            get
            {
                if (this.securityManager == null)
                {
                    this.securityManager = RemotingObjectFactory.GetSecurityManager(document.ServerURLForServerProject, RemotingGuiBehavior.Interactive);
                }
                return this.securityManager;
            }
        }

        public ServerProjectUserProvider(ServerProjectDocument document)
        {
            // Assigned before the view models are built, because each of them receives either this
            // provider or the document and may read from it.
            this.document = document;
            // The subvendor flag is taken from the document once, here. IsSubvendorMode below
            // reads it live.
            this.ProjectUsers = new ProjectUsersViewModel(this, document.IsSubvendorMode, false);
            this.LanguagesAndRoles = new LanguagesAndRolesViewModel(this, true);
            this.AssignmentChecks = new AssignmentChecksViewModel(document);
        }

        #region IProjectUserProvider Members

        public ProjectUsersViewModel ProjectUsers { get; private set; }

        public LanguagesAndRolesViewModel LanguagesAndRoles { get; private set; }

        public AssignmentChecksViewModel AssignmentChecks { get; private set; }

        public bool IsSubvendorMode => this.document.IsSubvendorMode;

        /// <summary>
        /// Server projects are never edited in the template editor, so this is fixed to false.
        /// </summary>
        public bool IsTemplateEditorMode => false;

        /// <summary>
        /// Builds a fresh, name-sorted list of user view models on each call. Users with no entry
        /// in ServerProjectUserGroupMap get an empty group array instead of an error. Each user's
        /// auto-assign data is looked up in AutoAssignInfo by the user's guid.
        /// </summary>
        public ObservableCollection<ProjectUserViewModel> GetProjectUsers(IProjectUsersViewModel projectUsersViewModel)
        {
            var retList = new ObservableCollection<ProjectUserViewModel>();
            foreach(var user in document.ServerProjectDetailedInfo.ServerProjectUsers.OrderBy(u => u.UserName))
            {
                retList.Add(new ProjectUserViewModel(
                    user,
                    document.ServerProjectDetailedInfo.ServerProjectUserGroupMap.ContainsKey(user.UserSid.Guid)? document.ServerProjectDetailedInfo.ServerProjectUserGroupMap[user.UserSid.Guid]: Array.Empty<GroupInfo>(),
                    document.ServerProjectDetailedInfo.AutoAssignInfo[user.UserSid.Guid],
                    projectUsersViewModel, 
                    document.ServerURLForServerProject));
            }
            return retList;
        }


        /// <summary>
        /// Returns one list per target language, keyed by language code, with one entry per role in
        /// RolesForAssignment and in that order. For example, two target languages and three roles
        /// give two keys with three entries each. Dictionary.Add throws if TargetLangCodes contains
        /// the same code twice.
        /// </summary>
        public Dictionary<string, List<ProjectMemberAutoAssignInfoForRoleAndLang>> GetAutoAssignInfoByLang()
        {
            var result = new Dictionary<string, List<ProjectMemberAutoAssignInfoForRoleAndLang>>();
            foreach (var targetLang in document.ServerProjectInfo.TargetLangCodes)
            {
                var languageAssignments = new List<ProjectMemberAutoAssignInfoForRoleAndLang>();
                foreach (var roleId in DocumentAssignmentRoles.RolesForAssignment)
                {
                    languageAssignments.Add(GetProjectUserAutoAssignInfo(targetLang, roleId));
                }
                result.Add(targetLang, languageAssignments);
            }
            return result;
        }

        /// <summary>
        /// Looks up the stored entry for one language and role. SingleOrDefault throws if two
        /// stored entries share the pair, so at most one per pair is expected. A missing pair gets
        /// an empty distribute-evenly entry that is returned but not stored in AutoAssignInfo.
        /// </summary>
        private ProjectMemberAutoAssignInfoForRoleAndLang GetProjectUserAutoAssignInfo(string languageCode, ushort roleId)
        {
            var item = document.ServerProjectDetailedInfo.AutoAssignInfo.SingleOrDefault(ai => ai.LanguageCode == languageCode && ai.RoleId == roleId);
            if (item == null)
            {
                item = new ProjectUserDistributeEvenlyAutoAssignInfo(languageCode, roleId, new List<ProjectMemberInfo>());
            }
            return item;
        }

        /// <summary>
        /// Refreshes all three view models, in the same order as they were built in the
        /// constructor.
        /// </summary>
        public void RefreshData()
        {
            this.ProjectUsers.RefreshData();
            this.LanguagesAndRoles.RefreshData();
            this.AssignmentChecks.RefreshData();
        }

        /// <summary>
        /// Opens the server user and group picker, seeded with the current project users converted
        /// to template users and with the project's source and target languages. When the dialog is
        /// cancelled, it returns false and nothing changes. On OK it applies the removals first,
        /// then the additions, and raises notifications only if one of them changed something.
        /// </summary>
        public bool AddProjectUsersFromTheServer()
        {
            var templateUsersOnServer = this.document.ServerProjectDetailedInfo.ServerProjectUsers.ConvertProjectUsersToTemplateUsers();

            using (SPUserAndGroupSelectionForm dlg = new SPUserAndGroupSelectionForm(
                document.ServerURLForServerProject,
                templateUsersOnServer,
                document.SourceLangCode,
                document.TargetLangCodes,
                compatibleOnWebMode: false))
            {
                if (dlg.ShowDialog(document.DocumentControl.ParentForm) != DialogResult.OK)
                {
                    return false;
                }

                //Removed users can be subvendor group as well
                bool anythingChanged = RemoveProjectUsers(dlg.RemovedUsers);
                // The compound |= always evaluates AddUsers, so additions are applied even when
                // the removals already changed something. The dialog's selected role decides
                // whether auto-assign entries are seeded.
                anythingChanged |= AddUsers(dlg.AddedUsers,dlg.RoleOfAddedUsers, dlg.ServerUsersAndGroups);

                if (anythingChanged)
                {
                    document.DocumentControl.OnProjectUsersChanged();
                    document.DocumentControl.OnLanguagesAndRolesChanged();
                    // Both collections are flagged, because additions with a role can also write
                    // to AutoAssignInfo.
                    document.SetChangedFlag(document.ServerProjectDetailedInfo.ServerProjectUsers);
                    document.SetChangedFlag(document.ServerProjectDetailedInfo.AutoAssignInfo);
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Reduces the view models to user guids and hands them to the shared guid-based removal.
        /// </summary>
        public bool RemoveProjectUsers(List<ProjectUserViewModel> users)
        {
            var userGuids = new List<Guid>();
            foreach (var user in users)
            {
                userGuids.Add(user.UserGuid);
            }

            return RemoveProjectUsers(userGuids);
        }

        /// <summary>
        /// Same as the view-model overload, but for users or groups coming from the server picker,
        /// identified by their Sid guid.
        /// </summary>
        public bool RemoveProjectUsers(UserAndGroupBaseInfoCollection users)
        {
            var userGuids = new List<Guid>();
            foreach (var user in users)
            {
                userGuids.Add(user.Sid.Guid);
            }

            return RemoveProjectUsers(userGuids);
        }

        /// <summary>
        /// Step 1 clears the chosen users out of document assignments, asking for confirmation
        /// where a user is assigned. Step 2 removes every user who was not declined. Users with no
        /// assignment at all are never asked, so they are removed silently.
        /// </summary>
        private bool RemoveProjectUsers(List<Guid> userGuids)
        {
            //1. Find the ones that are in use
            HashSet<Guid> usersToSkip = new HashSet<Guid>();
            // Holds users whose unassignment was confirmed. usersToSkip holds users for whom the
            // question was answered No.
            HashSet<Guid> assignedUsersToRemove = new HashSet<Guid>();
            // Documents are the outer loop and users the inner one. A user's yes or no answer is
            // kept across documents through usersToSkip and assignedUsersToRemove, so each user
            // is asked at most once.
            foreach (var doc in document.ServerProjectDetailedInfo.Documents)
            {
                foreach (var userGuid in userGuids)
                {
                    // Precondition: every guid passed in must belong to a current project user,
                    // because Single throws otherwise. The name is only used in the confirmation
                    // text.
                    string userName = document.ServerProjectDetailedInfo.ServerProjectUsers.Single(u => u.UserSid.Guid.Equals(userGuid)).UserName;

                    // Divided documents keep a separate workflow assignment set per division, so
                    // each division is checked. Undivided documents keep a single set.
                    if (doc.IsDivided)
                    {
                        foreach (var division in doc.Divisions)
                        {
                            RemoveUserFromAssignments(division.WorkflowInfo.Assignments, assignedUsersToRemove, usersToSkip, userGuid, userName);
                        }
                    }
                    else
                    {
                        RemoveUserFromAssignments(doc.Assignments, assignedUsersToRemove, usersToSkip, userGuid, userName);
                    }
                }
            }

            //2. Remove them
            var usersToRemove = userGuids.Where(u => !usersToSkip.Contains(u)).ToList();
            // Example: removing A, who is assigned and answered No, and B, who has no assignments,
            // leaves usersToSkip holding only A. Only B is then taken out of the user list, the
            // group map and the auto-assign info, and the method returns true.
            if (usersToRemove.Count > 0)
            {
                usersToRemove.ToList().ForEach(
                    delegate (Guid u)
                    {
                        this.document.ServerProjectDetailedInfo.ServerProjectUsers.RemoveUser(u);
                        this.document.ServerProjectDetailedInfo.ServerProjectUserGroupMap.Remove(u);
                    });
                document.ServerProjectDetailedInfo.AutoAssignInfo.RemoveUsers(usersToRemove);
                document.DocumentControl.OnProjectUsersChanged();
                document.DocumentControl.OnLanguagesAndRolesChanged();
                document.SetChangedFlag(document.ServerProjectDetailedInfo.ServerProjectUsers);
                document.SetChangedFlag(document.ServerProjectDetailedInfo.AutoAssignInfo);
                // Refreshed here so the language and role grid stops showing the removed members.
                this.LanguagesAndRoles.RefreshData();
            }
            // True only if at least one user left the project. A confirmed user is never skipped,
            // so any assignment edit is always paired with a removal.
            return usersToRemove.Count > 0;
        }

        /// <summary>
        /// Checks the same assignment set once for every role that can be assigned.
        /// </summary>
        private void RemoveUserFromAssignments(DocumentAssignmentInfoCollection2 assignments, HashSet<Guid> assignedUsersToRemove, HashSet<Guid> usersToSkip, Guid userGuid, string userName)
        {
            foreach (ushort roleId in DocumentAssignmentRoles.RolesForAssignment)
            {
                RemoveUserFromAssignment(assignments, assignedUsersToRemove, usersToSkip, userGuid, userName, roleId);
            }
        }

        /// <summary>
        /// Asks about a user the first time an assignment in the given role is found for them, and
        /// records the answer in one of the two sets. Because the question comes up at the first
        /// assignment found, a No leaves every assignment of that user untouched. A Yes applies to
        /// this assignment and to all later ones without asking again.
        /// </summary>
        private void RemoveUserFromAssignment(DocumentAssignmentInfoCollection2 assignments, HashSet<Guid> assignedUsersToRemove, 
            HashSet<Guid> usersToSkip, Guid userGuid, string userName, ushort role)
        {
            // Both strings are fetched on every call, even when no prompt is shown. The text is
            // formatted with the user name as its first placeholder.
            string msgCaption = RentaZoResourceManager.Instance.GetString("UserProvider.RemoveUser.Caption");
            string msgText = RentaZoResourceManager.Instance.GetString("UserProvider.RemoveUser.Text");

            if (UserIsAssignedInRole(assignments[role, false], userGuid))
            {
                //2.b.1 If the user is used and not decided, show a message
                if (!assignedUsersToRemove.Contains(userGuid) && !usersToSkip.Contains(userGuid))
                {
                    if (MessageBox.Show(document.DocumentControl.ParentForm, string.Format(msgText, userName), msgCaption, MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                    {
                        usersToSkip.Add(userGuid);
                    }
                    else
                    {
                        assignedUsersToRemove.Add(userGuid);
                    }
                }
                //2.b.2 If the user is used and the removal is confirmed previously or now
                if (assignedUsersToRemove.Contains(userGuid))
                {
                    // Written back through the indexer because GetModifiedAssignment can return a
                    // new NoUserAssignmentInfo instead of changing the existing object.
                    assignments[role, false] = GetModifiedAssignment(assignments[role, false], userGuid);
                }
            }
        }



        /// <summary>
        /// Copies the edited flags from the view model back to the stored user. Roles are rebuilt
        /// from None, so a flag cleared in the grid is cleared here too. For example, manager
        /// ticked and terminologist unticked gives ProjectManager only. Only the user collection is
        /// flagged as changed.
        /// </summary>
        public void OnProjectUserChanged(ProjectUserViewModel changedItem)
        {
            ServerProjectUserInfo user = this.document.ServerProjectDetailedInfo.ServerProjectUsers.Single(u => u.UserSid.Guid.Equals(changedItem.UserGuid));
            user.ProjectRoles = ServerProjectRoles.None;
            if (changedItem.IsProjectManager)
            {
                user.ProjectRoles |= ServerProjectRoles.ProjectManager;
            }
            if (changedItem.IsTerminologist)
            {
                user.ProjectRoles |= ServerProjectRoles.Terminologist;
            }
            user.PermForLicense = changedItem.PermissionForLicense;


            this.document.DocumentControl.OnProjectUsersChanged();
            this.document.DocumentControl.OnLanguagesAndRolesChanged();
            this.document.SetChangedFlag(this.document.ServerProjectDetailedInfo.ServerProjectUsers);
        }

        /// <summary>
        /// Opens the role-assignment dialog for one target language and stores whatever entries it
        /// returns. Without a server URL, empty server collections are passed to the dialog.
        /// Subvendor groups are listed only when the server version supports them and the current
        /// user is not a subvendor user.
        /// </summary>
        public bool EditAutoAssignSettings(string languageCode, List<ProjectMemberAutoAssignInfoForRoleAndLang> autoAssignInfo)
        {
            bool changed = false;
            LanguageUserRoleAssignmentForm form = new LanguageUserRoleAssignmentForm(document.SourceLangCode, languageCode);

            UserAndGroupBaseInfoCollection serverUsersAndGroupsServerProject = new UserAndGroupBaseInfoCollection();
            GroupInfoCollection serverSubvendorsServerProject = new GroupInfoCollection();
            HashSet<Guid> serverIcrGroupUserIds = new HashSet<Guid>();

            if (document.ServerURLForServerProject != null)
            {
                // The user and group list goes through a localized wrapper around a newly fetched
                // security manager. The ICR lookup below uses the cached SecurityManager instead.
                LocalizedSecurityManagerWrapper securityManager = new LocalizedSecurityManagerWrapper(RemotingObjectFactory.GetSecurityManager(document.ServerURLForServerProject, RemotingGuiBehavior.Interactive));
                serverUsersAndGroupsServerProject = securityManager.ListUserAndGlobalGroupBases();

                if (ClientSessionManager.Instance.IsServerVersionMinimum(ServerMinVersions.SubvendorsAndGroupSourcingInTemplates, document.ServerURLForServerProject) &&
                    !ClientSessionManager.Instance.IsSubvendorUser(document.ServerURLForServerProject))
                {
                    serverSubvendorsServerProject = securityManager.ListSubvendorGroups(false);
                }

                serverIcrGroupUserIds = IcrGroupClientHelper.GetIcrUserIds(this.SecurityManager);
            }

            List<TemplateUserInfo> templateUsersNewTemplate = document.ServerProjectDetailedInfo.ServerProjectUsers.ConvertProjectUsersToTemplateUsers().ToList();
            // Only subvendor groups that appear in the given auto-assign entries and also in the
            // server list end up here. When no server subvendors were fetched, the list is empty.
            List<TemplateSubvendorGroupInfo> templateSubvendorsNewTemplate = GetTemplateSubvendors(serverSubvendorsServerProject, autoAssignInfo);

            form.InitForm(
                this.document.ServerURLForServerProject,
                templateUsersNewTemplate,
                templateSubvendorsNewTemplate,
                serverUsersAndGroupsServerProject,
                serverSubvendorsServerProject,
                autoAssignInfo,
                serverIcrGroupUserIds);
            // The form is disposed on both the cancel path and the OK path. On OK, it is disposed
            // only after its results are read.
            if (form.ShowDialog() != DialogResult.OK)
            {
                form.Dispose();
                return false;
            }
            var newAutoAssignInfo = form.GetAssignInfos();
            form.Dispose();
            // Each returned entry replaces the stored entry for this language and the entry's own
            // role. Roles the dialog does not return keep their old entries. If the dialog returns
            // an empty list, nothing is flagged even though OK was pressed.
            foreach (ProjectMemberAutoAssignInfoForRoleAndLang ai in newAutoAssignInfo)
            {
                document.ServerProjectDetailedInfo.AutoAssignInfo[languageCode, ai.RoleId] = ai;
                changed = true;
            }
            if (changed)
            {
                document.DocumentControl.OnLanguagesAndRolesChanged();
                document.SetChangedFlag(document.ServerProjectDetailedInfo.AutoAssignInfo);
                // The user grid is refreshed because it shows each user's auto-assigned languages
                // and roles.
                this.ProjectUsers.RefreshData();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Drops the auto-assign entries for every language and role at once, not just the current
        /// language, then notifies and refreshes as an edit does.
        /// </summary>
        public void ResetAutoAssignSettings()
        {
            document.ServerProjectDetailedInfo.AutoAssignInfo.Clear();
            document.DocumentControl.OnLanguagesAndRolesChanged();
            document.SetChangedFlag(document.ServerProjectDetailedInfo.AutoAssignInfo);
            this.ProjectUsers.RefreshData();
        }

        public bool UserNameExists(string userName)
        {
            // The comparison is culture-invariant and ignores case, so "Anna" and "ANNA" count as
            // the same name.
            return this.document.ServerProjectDetailedInfo.ServerProjectUsers.Any(u => u.UserName.Equals(userName, StringComparison.InvariantCultureIgnoreCase));
        }

        public void ShowHistory(string userName)
        {
            // Filters the history by user name only. The second filter is left empty.
            document.DocumentControl.ShowFilteredHistory(userName, String.Empty);
        }

        /// <summary>
        /// Fixed to true for server projects.
        /// </summary>
        public bool ServerIsAvailable => true;

        /// <summary>
        /// Only the assignment checks depend on the current target language, so only they are
        /// refreshed.
        /// </summary>
        public void OnCurrentTargetLangChanged()
        {
            this.AssignmentChecks.RefreshData();
        }

        /// <summary>
        /// Skips the check and returns true for the local computer URL or for servers older than
        /// ICR support in templates. Otherwise it takes a snapshot of each user's language and role
        /// pairs from the ProjectUsers view model, reflecting unsaved grid state rather than the
        /// stored document. It then checks them against the ICR group's user ids.
        /// </summary>
        public bool ValidateIcrAutoAssign()
        {
            if (Defines.IsMyComputerUrl(this.document.ServerURLForServerProject) ||
                !ClientSessionManager.Instance.IsServerVersionMinimum(ServerMinVersions.IcrInProjectTemplates, this.document.ServerURLForServerProject))
            {
                return true;
            }

            var icrUserIds = IcrGroupClientHelper.GetIcrUserIds(this.SecurityManager);
            var usersAndRoles = this.ProjectUsers.Users
                .Select(u => new UserLanguagesAndRoles
                {
                    UserGuid = u.UserGuid,
                    LanguagesAndRoles = u.LanguagesAndRoles
                        .Select(langAndRole => new LanguageAndRole
                        {
                            LanguageCode = langAndRole.LanguageCode,
                            RoleId = langAndRole.RoleId
                        })
                        .ToList()
                })
                .ToList();

            IcrAutoAssignValidator validator = new IcrAutoAssignValidator(usersAndRoles, icrUserIds);
            return validator.Validate();
        }
        #endregion

        /// <summary>
        /// Decides by the runtime assignment type. Single-user assignments match their one user.
        /// Bidding assignments match the assigned winner or any bidder. Chaotsourcing assignments
        /// match any listed guid. Subvendor assignments, or any other type, throw an exception, so
        /// callers may only pass the four handled kinds.
        /// </summary>
        private bool UserIsAssignedInRole(DocumentAssignmentInfo assignmentInfo, Guid userGuid)
        {
            if (assignmentInfo is NoUserAssignmentInfo)
            {
                return false;
            }
            SingleUserRoleAssignmentDetailsInfo singleUserAssignmentInfo = assignmentInfo as SingleUserRoleAssignmentDetailsInfo;
            if (singleUserAssignmentInfo != null)
            {
                return singleUserAssignmentInfo.User.UserGuid.Equals(userGuid);
            }
            BiddingDocumentAssignmentDetailsInfo biddingAssignmentInfo = assignmentInfo as BiddingDocumentAssignmentDetailsInfo;
            if (biddingAssignmentInfo != null)
            {
                if (biddingAssignmentInfo.AssignedUser != null && biddingAssignmentInfo.AssignedUser.UserGuid.Equals(userGuid))
                {
                    return true;
                }
                if (biddingAssignmentInfo.BiddingUsers.Any(biddingUser => biddingUser.UserGuid.Equals(userGuid)))
                {
                    return true;
                }
                return false;
            }
            ChaotsourcingDocumentAssignmentDetailsInfo chaoticassignmentInfo = assignmentInfo as ChaotsourcingDocumentAssignmentDetailsInfo;
            if (chaoticassignmentInfo != null)
            {
                if (chaoticassignmentInfo.UserGuids.Any(guid => guid.Equals(userGuid)))
                {
                    return true;
                }
                return false;
            }
            if (assignmentInfo is SubvendorAssignmentDetailsInfo)
            {
                throw new Exception("subvendor not excpected here");
            }
            throw new ApplicationException("Unexpected case");
        }

        /// <summary>
        /// Returns the assignment without the given user, keeping the role id. It is only reached
        /// after UserIsAssignedInRole returned true, so a single-user assignment is cleared without
        /// checking its guid again. If the user is the bidding winner, the whole assignment is
        /// cleared, bidders included. Otherwise bidders are filtered in place. For example, bidders
        /// [A, B] minus A gives [B], while [A] minus A gives NoUserAssignmentInfo.
        /// </summary>
        private DocumentAssignmentInfo GetModifiedAssignment(DocumentAssignmentInfo assignmentInfo, Guid userGuid)

        {
            if (assignmentInfo is NoUserAssignmentInfo)
            {
                return assignmentInfo;
            }
            if (assignmentInfo is SingleUserRoleAssignmentDetailsInfo)
            {
                return new NoUserAssignmentInfo() { RoleId = assignmentInfo.RoleId };
            }
            BiddingDocumentAssignmentDetailsInfo biddingAssignmentInfo = assignmentInfo as BiddingDocumentAssignmentDetailsInfo;
            if (biddingAssignmentInfo != null)
            {
                if (biddingAssignmentInfo.AssignedUser != null && biddingAssignmentInfo.AssignedUser.UserGuid.Equals(userGuid))
                {
                    return new NoUserAssignmentInfo() { RoleId = assignmentInfo.RoleId };
                }

                var otherAssignedUsers = new List<BiddingUser>();
                foreach (BiddingUser biddingUser in biddingAssignmentInfo.BiddingUsers)
                {
                    if (!biddingUser.UserGuid.Equals(userGuid))
                    {
                        otherAssignedUsers.Add(biddingUser);
                    }
                }
                if (otherAssignedUsers.Count == 0)
                {
                    return new NoUserAssignmentInfo() { RoleId = assignmentInfo.RoleId };
                }
                biddingAssignmentInfo.BiddingUsers = otherAssignedUsers.ToArray();
                return biddingAssignmentInfo;
            }
            // Same rule as for bidders: the guid list is filtered in place, and the assignment
            // becomes NoUserAssignmentInfo if no guid is left.
            ChaotsourcingDocumentAssignmentDetailsInfo chaoticassignmentInfo = assignmentInfo as ChaotsourcingDocumentAssignmentDetailsInfo;
            if (chaoticassignmentInfo != null)
            {
                var otherAssignedUsers = new List<Guid>();
                foreach (var guid in chaoticassignmentInfo.UserGuids)
                {
                    if (!guid.Equals(userGuid))
                    {
                        otherAssignedUsers.Add(guid);
                    }
                }
                if (otherAssignedUsers.Count == 0)
                {
                    return new NoUserAssignmentInfo() { RoleId = assignmentInfo.RoleId };
                }
                chaoticassignmentInfo.UserGuids = otherAssignedUsers.ToArray();
                return chaoticassignmentInfo;
            }
            if (assignmentInfo is SubvendorAssignmentDetailsInfo)
            {
                throw new ApplicationException("subvednor not expected here");
            }
            throw new ApplicationException("Unexpected case");
        }

        /// <summary>
        /// Adds users in two passes. First come the directly chosen users; groups are set aside and
        /// expanded afterwards in one server call. Users already in the project are skipped, so
        /// picking a user both directly and through a group adds them once. When roleId differs
        /// from AutoAssignedRole, each new user is also added to the auto-assign entry for that
        /// role in every matching target language. In that case serverUsersAndGroups must hold
        /// exactly one entry for each new group member.
        /// </summary>
        private bool AddUsers(UserAndGroupBaseInfoCollection usersAndGroups, ushort roleId = AutoAssignedRole, UserAndGroupBaseInfoCollection serverUsersAndGroups = null)
        {
            bool anythingAdded = false;
            List<Sid> groups = new List<Sid>();
            // Read once, so every user added in this call gets the same license setting.
            bool addToLicense = document.GetAddingUserToProjectGrantTProLicense();
            foreach (UserAndGroupBaseInfo userOrGroup in usersAndGroups)
            {
                if (userOrGroup.UserOrGroup == UserOrGroup.Group)
                {
                    groups.Add(userOrGroup.Sid);
                }
                else
                {
                    if (!document.ServerProjectDetailedInfo.ServerProjectUsers.Contains(userOrGroup.Sid))
                    {
                        document.ServerProjectDetailedInfo.ServerProjectUsers.Add(
                            new ServerProjectUserInfo(userOrGroup.Sid, userOrGroup.Name, userOrGroup.Description, userOrGroup.Status, ServerProjectRoles.None, addToLicense, userOrGroup.PackageWorkflowType.Value, userOrGroup.OriginType) { AutoAssignmentRole = AutoAssignedRole });
                        // One group lookup per new user. Its result is stored so that
                        // GetProjectUsers can show the user's groups without another server call.
                        GroupInfoCollection groupsOfUser = SecurityManager.ListGroupsOfUser(userOrGroup.Sid);
                        document.ServerProjectDetailedInfo.ServerProjectUserGroupMap.Add(userOrGroup.Sid.Guid, groupsOfUser.ToArray());
                        if (roleId != AutoAssignedRole)
                        {
                            // Own and inherited language pairs are merged, and a missing value
                            // counts as empty. Only pairs whose source is the project source and
                            // whose target is a project target count. For example, with source en
                            // and targets de and fr, pairs en>de, en>ja and fr>de add the user
                            // only to the de entry.
                            List<LanguagePair> languagePairs = LanguagePairListHelper.GetLanguagePairs(LanguagePairListHelper.MergeLanguagePairLists(userOrGroup.LanguagePairs ?? String.Empty, userOrGroup.InheritedLanguagePairs ?? String.Empty));
                            foreach (LanguagePair languagePair in languagePairs)
                            {
                                if (languagePair.Source.LangCode == document.SourceLangCode && document.TargetLangCodes.Contains(languagePair.Target.LangCode))
                                {
                                    var info = new ProjectMemberInfo(userOrGroup.Sid.Guid, userOrGroup.Name, false);
                                    ProjectMemberAutoAssignInfoForRoleAndLang item = document.ServerProjectDetailedInfo.AutoAssignInfo[languagePair.Target.LangCode, roleId];
                                    // If an entry already exists for this language and role, the
                                    // member is appended to it. Otherwise a new distribute-evenly
                                    // entry is created holding just this member.
                                    if (item != null)
                                    {
                                        item.Members.Add(info);
                                    }
                                    else
                                    {
                                        document.ServerProjectDetailedInfo.AutoAssignInfo[languagePair.Target.LangCode, roleId] = new ProjectUserDistributeEvenlyAutoAssignInfo(languagePair.Target.LangCode, roleId, new List<ProjectMemberInfo>() { info });
                                    }
                                }
                            }
                        }
                        anythingAdded = true;
                    }
                }
            }
            if (groups.Count > 0)
            {
                // Expands all collected groups in one call. A user who is a member of several
                // groups may be listed more than once, which the Contains check below handles.
                UserInfoCollection usersInGroup = SecurityManager.ListUsersOfGroup(groups.ToArray());
                foreach (UserInfo user in usersInGroup)
                {
                    // Group members are added only if they are not already project users, are not
                    // the built-in guest and are not disabled. The Contains check also catches
                    // members added earlier in this same loop.
                    if (!document.ServerProjectDetailedInfo.ServerProjectUsers.Contains(user.Sid) && user.Sid != Sid.BuiltInSids.guest && !user.Disabled)
                    {
                        document.ServerProjectDetailedInfo.ServerProjectUsers.Add(
                            new ServerProjectUserInfo(user.Sid, user.UserName, user.FullName, user.Status, ServerProjectRoles.None, addToLicense, user.PackageWorkflowType, OriginType.LocalUser) { AutoAssignmentRole = AutoAssignedRole });
                        GroupInfoCollection groupsOfUser = SecurityManager.ListGroupsOfUser(user.Sid);
                        document.ServerProjectDetailedInfo.ServerProjectUserGroupMap.Add(user.Sid.Guid, groupsOfUser.ToArray());
                        if (roleId != AutoAssignedRole)
                        {
                            // Language pairs come from the picker's server list, because the
                            // UserInfo returned for group members is not used for them here.
                            UserAndGroupBaseInfo serverUser = serverUsersAndGroups.Single(u => u.Sid.Guid.Equals(user.Sid.Guid));
                            List<LanguagePair> languagePairs = LanguagePairListHelper.GetLanguagePairs(LanguagePairListHelper.MergeLanguagePairLists(serverUser.LanguagePairs ?? String.Empty, serverUser.InheritedLanguagePairs ?? String.Empty));
                            foreach (LanguagePair languagePair in languagePairs)
                            {
                                if (languagePair.Source.LangCode == document.SourceLangCode && document.TargetLangCodes.Contains(languagePair.Target.LangCode))
                                {
                                    var info = new ProjectMemberInfo(user.Sid.Guid, user.UserName, false);
                                    ProjectMemberAutoAssignInfoForRoleAndLang item = document.ServerProjectDetailedInfo.AutoAssignInfo[languagePair.Target.LangCode, roleId];
                                    if (item != null)
                                    {
                                        item.Members.Add(info);
                                    }
                                    else
                                    {
                                        document.ServerProjectDetailedInfo.AutoAssignInfo[languagePair.Target.LangCode, roleId] = new ProjectUserDistributeEvenlyAutoAssignInfo(languagePair.Target.LangCode, roleId, new List<ProjectMemberInfo>() { info });
                                    }
                                }
                            }
                        }
                        anythingAdded = true;
                    }
                }
            }
            // The language and role grid changes only when auto-assign entries were seeded, so it
            // is refreshed only in that case.
            if (roleId != AutoAssignedRole)
            {
                this.LanguagesAndRoles.RefreshData();
            }
            return anythingAdded;
        }

        /// <summary>
        /// Collects each subvendor group that appears as a member of the given auto-assign entries,
        /// once per group, with one language and role pair for each appearance. For example, a
        /// group in the de reviewer entry and the fr reviewer entry yields one item with two pairs.
        /// Groups missing from serverSubvendors are dropped.
        /// </summary>
        private List<TemplateSubvendorGroupInfo> GetTemplateSubvendors(GroupInfoCollection serverSubvendors, List<ProjectMemberAutoAssignInfoForRoleAndLang> autoAssignInfo)
        {
            Dictionary<Guid, TemplateSubvendorGroupInfo> templateSubvendorsById = new Dictionary<Guid, TemplateSubvendorGroupInfo>();
            foreach (ProjectMemberAutoAssignInfoForRoleAndLang aai in autoAssignInfo)
            {
                foreach (Guid subvendorGroupGuid in aai.Members.Where(m => m.MemberIsSubvendorGroup).Select(m => m.MemberGuid))
                {
                    if (!templateSubvendorsById.ContainsKey(subvendorGroupGuid))
                    {
                        TemplateSubvendorGroupInfo newTt;
                        //Server subvendors is expected to contain the subvendor group - it is obtained without any filtering
                        //The filtering is based on Language pairs of the group
                        if (!TryGetTemplateSubvendor(serverSubvendors, subvendorGroupGuid, out newTt))
                        {
                            // Skipped groups are not cached, so a later appearance of the same
                            // group repeats the lookup and is skipped again.
                            continue;
                        }
                        templateSubvendorsById[subvendorGroupGuid] = newTt;
                    }
                    // Appended on every appearance, including the first one, right after the item
                    // is created.
                    templateSubvendorsById[subvendorGroupGuid].LanguagesAndRoles.Add(new TemplateUserLanguageAndRole()
                    {
                        LanguageCode = aai.LanguageCode,
                        RoleId = aai.RoleId,
                    });
                }
            }
            return templateSubvendorsById.Values.ToList();
        }

        /// <summary>
        /// Copies name, description and language pairs from the matching server group and starts
        /// with an empty language and role list that the caller fills. SingleOrDefault throws if
        /// the server list holds the same guid twice.
        /// </summary>
        private bool TryGetTemplateSubvendor(GroupInfoCollection serverSubvendors, Guid groupGuid, out TemplateSubvendorGroupInfo group)
        {
            GroupInfo subvendor = serverSubvendors.SingleOrDefault(sv => sv.Sid.Guid == groupGuid);
            if (subvendor == null)
            {
                group = null;
                return false;
            }
            group = new TemplateSubvendorGroupInfo
            {
                GroupGuid = subvendor.Sid.Guid,
                GroupName = subvendor.Name,
                Description = subvendor.Description,
                LanguagePairs = subvendor.LanguagePairs,
                LanguagesAndRoles = new List<TemplateUserLanguageAndRole>()
            };
            return true;
        }
    }
}
