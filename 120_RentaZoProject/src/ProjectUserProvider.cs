/*
 * Keeps the project's user list, and each user's language and role pairs, inside the local project
 * document with no server behind it. It exposes that data through two view models created in the
 * constructor. Reads build fresh collections from projectDocument.ProjectInfo.ProjectUsers. Edits
 * change that list in place, then notify the document control and refresh a view model. Removing
 * users first clears their translator and reviewer slots in translation and view documents, asking
 * about each assigned user, and only then drops them from the list; the auto-assign editor reuses
 * this removal path, so it can prompt too.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.Project.ServerProject.People;

namespace RentaZo.Project
{
    /// <summary>
    /// Local project user management
    /// </summary>
    class ProjectUserProvider : IProjectUserProvider
    {
        #region Private variables
        /// <summary>
        /// The document whose user list, translation and view infos and document control every
        /// member reads or changes.
        /// </summary>
        private readonly ProjectDocument projectDocument;
        #endregion

        #region Initialization
        public ProjectUserProvider(ProjectDocument projectDocument)
        {
            this.projectDocument = projectDocument;
            // Both view models are created once and kept for the provider's lifetime, since their
            // setters are private.
            ProjectUsers = new ProjectUsersViewModel(this, false, false);
            LanguagesAndRoles = new LanguagesAndRolesViewModel(this, false);          
        }
        #endregion

        #region IProjectUserProvider implementation
        public ProjectUsersViewModel ProjectUsers { get; private set; }
        public LanguagesAndRolesViewModel LanguagesAndRoles { get; private set; }

        public void RefreshData()
        {
            ProjectUsers.RefreshData();
            LanguagesAndRoles.RefreshData();
        }

        /// <summary>
        /// Builds a new collection on every call, with one view model per project user in ascending
        /// user name order, each tied to the given parent; later additions or removals in the user
        /// list do not appear in it.
        /// </summary>
        public ObservableCollection<ProjectUserViewModel> GetProjectUsers(IProjectUsersViewModel projectUsersViewModel)
        {
            ObservableCollection<ProjectUserViewModel> projectUsers = new ObservableCollection<ProjectUserViewModel>();
            foreach (LocalProjectUserInfo uinfo in projectDocument.ProjectInfo.ProjectUsers.OrderBy(u => u.UserName))
            {
                projectUsers.Add(new ProjectUserViewModel(uinfo, projectUsersViewModel));
            }
            return projectUsers;
        }

        /// <summary>
        /// Groups users by target language and role. Example: targets de and fr, user A with
        /// de/role1, user B with de/role1 and fr/role2 gives de: [role1: A, B] and fr: [role2: B].
        /// Every new entry is created as an even-distribution auto-assign info.
        /// </summary>
        public Dictionary<string, List<ProjectMemberAutoAssignInfoForRoleAndLang>> GetAutoAssignInfoByLang()
        {
            // create the list by language to avoid checking lang existance
            // note: when it is given to the other party (server) in CheckInAutoAssignInfo(),
            // empty lists will not be saved again
            Dictionary<string, List<ProjectMemberAutoAssignInfoForRoleAndLang>> res = projectDocument.ProjectInfo.CoreInfo.TargetLangCodes.ToDictionary(l => l, l => new List<ProjectMemberAutoAssignInfoForRoleAndLang>());
            foreach (LocalProjectUserInfo user in projectDocument.ProjectInfo.ProjectUsers)
            {
                // Pairs whose language is not a target language of the project are skipped.
                foreach (LocalProjectUserLanguageAndRole languageAndRole in user.LanguagesAndRoles.Where(lr => projectDocument.TargetLangCodes.Contains(lr.LanguageCode)))
                {
                    // Each language list keeps at most one entry per role, so a second user with
                    // the same pair is appended to that entry's members.
                    ProjectMemberAutoAssignInfoForRoleAndLang autoAssignInfo = res[languageAndRole.LanguageCode].SingleOrDefault(ai => ai.RoleId.Equals(languageAndRole.RoleId));
                    if (autoAssignInfo == null)
                    {
                        res[languageAndRole.LanguageCode].Add(new ProjectUserDistributeEvenlyAutoAssignInfo(languageAndRole.LanguageCode, languageAndRole.RoleId, new List<ProjectMemberInfo>() { new ProjectMemberInfo(user.UserName) }));
                    }
                    else
                    {
                        autoAssignInfo.Members.Add(new ProjectMemberInfo(user.UserName));
                    }
                }
            }
            return res;
        }        

        public bool AddProjectUsersFromTheServer()
        {
            // local project users can only by those project users who are project memberes on the server
            return false;
        }

        /// <summary>
        /// Only the user names are passed on; the removal may show confirmation dialogs.
        /// </summary>
        public bool RemoveProjectUsers(List<ProjectUserViewModel> users)
        {
            return removeProjectUsers(users.Select(u => u.UserName).ToList());
        }

        /// <summary>
        /// Returns true in every case, even when all users were skipped. A user with no translator
        /// or reviewer assignment is removed without a prompt. An assigned user's answer is
        /// remembered under the assigned name and reused for later documents and roles; answering
        /// No keeps that user both in the assignments and in the project user list.
        /// </summary>
        private bool removeProjectUsers(List<string> users)
        {
            string captionText = RentaZoResourceManager.Instance.GetString("UserProvider.RemoveUser.Caption");
            string messageText = RentaZoResourceManager.Instance.GetString("UserProvider.RemoveUser.Text");            
            // Names answered Yes and No, stored exactly as written in the assignments; a name in
            // neither set has not been asked about yet.
            HashSet<string> confirmedUsers = new HashSet<string>();
            HashSet<string> usersToSkip = new HashSet<string>();

            // remove users from assigned project jobs first (with confirmation)
            foreach (ProjectTranslationDocumentInfo docInfo in projectDocument.TranslationInfos.Union(projectDocument.ViewInfos))
            {
                // Set when any of the three role slots is cleared, so each document is saved at
                // most once.
                bool modified = false;
                // Assigned names are matched against the requested users ignoring case, under
                // invariant culture.
                if (!string.IsNullOrEmpty(docInfo.TranslatorName) && users.Any(u => u.Equals(docInfo.TranslatorName, StringComparison.InvariantCultureIgnoreCase)))
                {
                    if (!confirmedUsers.Contains(docInfo.TranslatorName) && !usersToSkip.Contains(docInfo.TranslatorName))
                    {
                        if (MessageBox.Show(
                            projectDocument.DocumentControl.ParentForm,
                            string.Format(messageText, docInfo.TranslatorName),
                            captionText,
                            MessageBoxButtons.YesNo,
                            MessageBoxIcon.Question) != DialogResult.Yes)
                        {
                            // do not remove this user
                            usersToSkip.Add(docInfo.TranslatorName);
                        }
                        else
                        {
                            confirmedUsers.Add(docInfo.TranslatorName);
                        }
                    }
                    // Checked after the prompt, so a user confirmed on an earlier document is
                    // cleared here without asking again.
                    if (confirmedUsers.Contains(docInfo.TranslatorName))
                    {
                        modified = true;
                        // Name, deadline and handoff status are reset together, so the empty slot
                        // keeps no deadline or status from the removed user.
                        docInfo.TranslatorName = null;
                        docInfo.TranslatorDeadline = Bridarix.Utils.TimeStamp.MinValue;
                        docInfo.TranslatorHandoffStatus = 0;
                    }
                }
                // The reviewer 1 and reviewer 2 slots follow the same prompt and clear steps as
                // the translator slot and share the same answer sets.
                if (!string.IsNullOrEmpty(docInfo.Reviewer1Name) && users.Any(u => u.Equals(docInfo.Reviewer1Name, StringComparison.InvariantCultureIgnoreCase)))
                {
                    if (!confirmedUsers.Contains(docInfo.Reviewer1Name) && !usersToSkip.Contains(docInfo.Reviewer1Name))
                    {
                        if (MessageBox.Show(
                            projectDocument.DocumentControl.ParentForm,
                            string.Format(messageText, docInfo.Reviewer1Name),
                            captionText,
                            MessageBoxButtons.YesNo,
                            MessageBoxIcon.Question) != DialogResult.Yes)
                        {
                            // do not remove this user
                            usersToSkip.Add(docInfo.Reviewer1Name);
                        }
                        else
                        {
                            confirmedUsers.Add(docInfo.Reviewer1Name);
                        }
                    }
                    if (confirmedUsers.Contains(docInfo.Reviewer1Name))
                    {
                        modified = true;
                        docInfo.Reviewer1Name = null;
                        docInfo.Reviewer1Deadline = Bridarix.Utils.TimeStamp.MinValue;
                        docInfo.Reviewer1HandoffStatus = 0;
                    }
                }
                if (!string.IsNullOrEmpty(docInfo.Reviewer2Name) && users.Any(u => u.Equals(docInfo.Reviewer2Name, StringComparison.InvariantCultureIgnoreCase)))
                {
                    if (!confirmedUsers.Contains(docInfo.Reviewer2Name) && !usersToSkip.Contains(docInfo.Reviewer2Name))
                    {
                        if (MessageBox.Show(
                            projectDocument.DocumentControl.ParentForm,
                            string.Format(messageText, docInfo.Reviewer2Name),
                            captionText,
                            MessageBoxButtons.YesNo,
                            MessageBoxIcon.Question) != DialogResult.Yes)
                        {
                            // do not remove this user
                            usersToSkip.Add(docInfo.Reviewer2Name);
                        }
                        else
                        {
                            confirmedUsers.Add(docInfo.Reviewer2Name);
                        }
                    }
                    if (confirmedUsers.Contains(docInfo.Reviewer2Name))
                    {
                        modified = true;
                        docInfo.Reviewer2Name = null;
                        docInfo.Reviewer2Deadline = Bridarix.Utils.TimeStamp.MinValue;
                        docInfo.Reviewer2HandoffStatus = 0;
                    }
                }
                if (modified)
                {
                    // Persists this document's changed workflow info and then signals a project
                    // change, once per modified document.
                    projectDocument.StorageService.SaveDocumentWorkflowInfo(docInfo.DocumentInfo, docInfo.WorkflowInfo, null);
                    projectDocument.HandoffInfo.OnProjectChanged();
                }
            }


            // The skip set uses exact names from the assignments, so the names passed in are
            // compared with it ignoring case.
            List<string> usersToRemove = users.Where(u => !usersToSkip.Any(s => s.Equals(u, StringComparison.InvariantCultureIgnoreCase))).Select(u => u).ToList();
            // When every requested user was skipped, the user list and views are left untouched.
            if (usersToRemove.Count > 0)
            {
                // remove the selected user
                projectDocument.ProjectInfo.ProjectUsers.RemoveAll(pu => usersToRemove.Any(u => pu.UserName.Equals(u, StringComparison.InvariantCultureIgnoreCase)));
                // After the list shrinks, the document control is notified and the language and
                // role view is rebuilt; the user list view is not refreshed here.
                projectDocument.DocumentControl.OnProjectUsersChanged(true);
                LanguagesAndRoles.RefreshData();                
            }
            return true;
        }

        /// <summary>
        /// Finds the user by name ignoring case and replaces their whole language and role list
        /// with copies of the edited pairs; an unknown name adds a new user with those pairs.
        /// </summary>
        public void OnProjectUserChanged(ProjectUserViewModel changedItem)
        {
            // modify the project user's project roles regardless of the project settings
            LocalProjectUserInfo uinfo = projectDocument.ProjectInfo.ProjectUsers.SingleOrDefault(u => u.UserName.Equals(changedItem.UserName, StringComparison.InvariantCultureIgnoreCase));
            if (uinfo != null)
            {
                uinfo.LanguagesAndRoles = changedItem.LanguagesAndRoles.Select(l => new LocalProjectUserLanguageAndRole(l.LanguageCode, l.RoleId)).ToList();
                projectDocument.DocumentControl.OnProjectUsersChanged(true);
                ProjectUsers.RefreshData();
                return;
            }
            // the user does not exist; add him to the list
            uinfo = new LocalProjectUserInfo(changedItem.UserName);
            uinfo.LanguagesAndRoles = changedItem.LanguagesAndRoles.Select(l => new LocalProjectUserLanguageAndRole(l.LanguageCode, l.RoleId)).ToList();
            projectDocument.ProjectInfo.ProjectUsers.Add(uinfo);
            // The new-user path notifies the document control but, unlike the update path, does
            // not refresh the user list view.
            projectDocument.DocumentControl.OnProjectUsersChanged(true);
        }

        /// <summary>
        /// Opens the auto-assign dialog for one language; Cancel disposes it and returns false with
        /// nothing changed. On OK, selected names not yet in the project are added, unselected
        /// project users go through the confirming removal, and each returned role entry replaces
        /// that role's holders for the language.
        /// </summary>
        public bool EditAutoAssignSettings(string languageCode, List<ProjectMemberAutoAssignInfoForRoleAndLang> autoAssignInfo)
        {
            bool dataModified = false;
            AddUsersToRolesForm dlg = new AddUsersToRolesForm(projectDocument.ProjectInfo.ProjectUsers, languageCode);
            if (dlg.ShowDialog() != DialogResult.OK)
            {
                dlg.Dispose();
                return false;
            }

            List<ProjectMemberAutoAssignInfoForRoleAndLang> modifiedAutoAssignInfo = dlg.ModifiedAutoAssignInfo;
            List<string> users = dlg.SelectedUserNames;
            dlg.Dispose();
            foreach (string userName in users)
            {
                if (!projectDocument.ProjectInfo.ProjectUsers.Any(u => u.UserName.Equals(userName, StringComparison.InvariantCultureIgnoreCase)))
                {
                    // a new user - will be automatically assigned to projects
                    projectDocument.ProjectInfo.ProjectUsers.Add(new LocalProjectUserInfo(userName));
                    dataModified = true;
                }
            }
            List<string> toBeRemovedUsers = new List<string>();
            // New users were added above, so this walk includes them and never marks them for
            // removal.
            foreach (string projectUser in projectDocument.ProjectInfo.ProjectUsers.Select(u => u.UserName))
            {
                if (!users.Any(u => u.Equals(projectUser, StringComparison.InvariantCultureIgnoreCase)))
                {
                    // will be automatically removed from jobs (with confirmation)
                    toBeRemovedUsers.Add(projectUser);
                    // The flag stays set even if the user later answers No to the removal prompt.
                    dataModified = true;
                }
            }
            if (toBeRemovedUsers.Count > 0)
            {
                removeProjectUsers(toBeRemovedUsers);
            }          

            // set new assignments
            foreach (ProjectMemberAutoAssignInfoForRoleAndLang item in modifiedAutoAssignInfo)
            {
                // remove current assignment
                projectDocument.ProjectInfo.ProjectUsers.ForEach(u => u.LanguagesAndRoles.RemoveAll(l => l.LanguageCode.Equals(languageCode) && l.RoleId.Equals(item.RoleId)));
                // An entry with no members leaves the role unassigned for this language.
                if (item.Members.Count > 0)
                {
                    // add new assingnment: for each user assign the role
                    foreach (ProjectMemberInfo user in item.Members)
                    {
                        // Each member name must match exactly one project user ignoring case, or
                        // Single throws; the new pair takes the entry's own language code.
                        projectDocument.ProjectInfo.ProjectUsers.Single(u => u.UserName.Equals(user.MemberName, StringComparison.InvariantCultureIgnoreCase)).LanguagesAndRoles.Add(new LocalProjectUserLanguageAndRole(item.LanguageCode, item.RoleId));
                    }
                }
                // Any returned entry counts as a change, even one whose members are unchanged.
                dataModified = true;
            }
            if (dataModified)
            {
                // note: project will be saved automatically
                ProjectUsers.RefreshData();
                return true;
            }
            return false;
        }

        public void ResetAutoAssignSettings()
        {
            // Users stay in the project; only their language and role pairs are cleared.
            projectDocument.ProjectInfo.ProjectUsers.ForEach(u => u.LanguagesAndRoles.Clear());
            projectDocument.DocumentControl.OnProjectUsersChanged(true);
            ProjectUsers.RefreshData();
        }

        public bool UserNameExists(string userName)
        {
            return projectDocument.ProjectInfo.ProjectUsers.Any(u => u.UserName.Equals(userName, StringComparison.InvariantCultureIgnoreCase));
        }              

        public void ShowHistory(string userName)
        {
            // nothing towdo
        }

        /// <summary>
        /// Fixed at false for this provider.
        /// </summary>
        public bool ServerIsAvailable { get { return false; } }        
        #endregion
    }
}
