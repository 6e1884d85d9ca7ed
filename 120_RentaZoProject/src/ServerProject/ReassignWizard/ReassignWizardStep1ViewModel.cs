/*
 * Backs the first wizard step, where the user to be replaced is picked. The constructor loads
 * every server user once. When project GUIDs are passed, it also loads the users of those
 * projects. Without projects, the step starts by showing all users. ShowAllUsers and SearchText
 * each rebuild the visible list by passing one of the two lists and the search text to the shared
 * UserListControlViewModel, which also holds the selection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RentaZo.Networking.Common.Security;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Controls;
using RentaZo.Networking.Common.ServerProject.ReplaceUser;

namespace RentaZo.Project.ServerProject.ReassignWizard
{
    public class ReassignWizardStep1ViewModel : ReplaceUserViewModelBase
    {
        private string searchText;
        private bool showAllUsers;
        private UserListControlViewModel userListViewModel;

        public ReassignWizardStep1ViewModel(string serverUrl, Guid[] projectGuids)
        {
            this.projectGuids = projectGuids;
            this.serverUrl = serverUrl;
            userListViewModel = new UserListControlViewModel(this);
            // Only a non-null, non-empty array counts, so new Guid[0] behaves like no selected
            // projects.
            this.ProjectsWereSelected = (projectGuids != null && projectGuids.Length > 0);
            if (!this.ProjectsWereSelected)
            {
                showAllUsers = true;
            }
            // The users must be loaded first, because refreshUserList reads allUsers or
            // usersOfSelectedProjects.
            getUsersFromServer();
            refreshUserList();
        }

        private void getUsersFromServer()
        {
            var manager = RemotingObjectFactory.GetServerProjectManager(serverUrl);
            // A null argument returns users without any project filter. When projects are given,
            // the server is therefore asked twice.
            var infos = manager.ListUsersOfProjects(null);
            allUsers = new List<UserInfoViewModel>();
            foreach (var i in infos)
            {
                allUsers.Add(new UserInfoViewModel(i));
            }
            if (projectGuids == null || projectGuids.Length == 0)
            {
                // Without projects, both fields point to the same list, so toggling ShowAllUsers
                // shows the same users.
                usersOfSelectedProjects = allUsers;
            }
            else
            {
                var infosOfProjects = manager.ListUsersOfProjects(projectGuids);
                usersOfSelectedProjects = new List<UserInfoViewModel>();
                foreach (var i in infosOfProjects)
                {
                    usersOfSelectedProjects.Add(new UserInfoViewModel(i));
                }
            }
        }

        private void refreshUserList()
        {
            var usersToFilter = showAllUsers ? allUsers : usersOfSelectedProjects;
            this.userListViewModel.UpdateUserList(usersToFilter, this.SearchText);
        }

        private string serverUrl;

        private Guid[] projectGuids;

        private List<UserInfoViewModel> allUsers;

        private List<UserInfoViewModel> usersOfSelectedProjects;

        /// <summary>
        /// Determines whether to show all users (ignoring selected projects) or the users
        /// of the selected projects.
        /// </summary>
        public bool ShowAllUsers
        {
            get { return showAllUsers; }
            set
            {
                // The equality guard avoids rebuilding the list when the value does not change.
                if (showAllUsers == value) return;
                showAllUsers = value;
                refreshUserList();
            }
        }

        public string SearchText
        {
            get { return this.searchText; }
            set
            {
                if (value == this.searchText) return;
                this.searchText = value;
                refreshUserList();
            }
        }

        public UserListControlViewModel UserListViewModel { get { return userListViewModel; } }

        public UserInfoViewModel SelectedUser { get { return userListViewModel.SelectedUser;  } }

        /// <summary>
        /// Allows the display of the previously selected user.
        /// </summary>
        public void SelectUserWithGuid(Guid userGuid)
        {
            // Single throws InvalidOperationException unless exactly one entry in Users has this
            // Sid. The user must therefore be in the loaded list. Refreshing the view makes the
            // restored selection visible.
            userListViewModel.SelectedUser = userListViewModel.Users.Single(u => u.Sid == userGuid);
            userListViewModel.ViewSource.View.Refresh();
        }

        public bool ProjectsWereSelected { get; private set; }
    }
}
