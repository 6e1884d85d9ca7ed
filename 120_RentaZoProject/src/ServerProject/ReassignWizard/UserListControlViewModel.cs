using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;

namespace RentaZo.Project.ServerProject.ReassignWizard
{
    /// <summary>
    /// The user list of wizard steps 1 and 3: the users that pass the step's filters and the search
    /// text, sorted by user name, and the selected one; a change of selection tells the step's view
    /// model, so the wizard updates its buttons. Written from its callers (no part holds it).
    /// </summary>
    public class UserListControlViewModel : Controls.WPF.Common.ViewModelBase
    {
        private readonly ReplaceUserViewModelBase owner;
        private readonly ObservableCollection<UserInfoViewModel> users = new ObservableCollection<UserInfoViewModel>();
        private readonly CollectionViewSource viewSource = new CollectionViewSource();
        private UserInfoViewModel selectedUser;

        public UserListControlViewModel(ReplaceUserViewModelBase owner)
        {
            this.owner = owner;
            viewSource.Source = users;
            viewSource.SortDescriptions.Add(new SortDescription("UserName", ListSortDirection.Ascending));
        }

        /// <summary>The listed users.</summary>
        public ObservableCollection<UserInfoViewModel> Users { get { return users; } }

        /// <summary>The sorted view of Users that the list shows.</summary>
        public CollectionViewSource ViewSource { get { return viewSource; } }

        public UserInfoViewModel SelectedUser
        {
            get { return selectedUser; }
            set
            {
                if (selectedUser == value) return;
                selectedUser = value;
                RaisePropertyChanged("SelectedUser");
                owner.OnChanged();
            }
        }

        /// <summary>
        /// Lists the given users whose user name or full name contains every word of the search text,
        /// ignoring case (empty text lists all). The selection stays if the user is still listed.
        /// </summary>
        public void UpdateUserList(IEnumerable<UserInfoViewModel> usersToShow, string searchText)
        {
            var selected = selectedUser;
            string[] words = String.IsNullOrWhiteSpace(searchText)
                ? new string[0]
                : searchText.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            users.Clear();
            foreach (var user in usersToShow)
            {
                if (words.All(w => contains(user.UserName, w) || contains(user.FullName, w)))
                {
                    users.Add(user);
                }
            }
            SelectedUser = (selected != null && users.Contains(selected)) ? selected : null;
        }

        private static bool contains(string text, string word)
        {
            return text != null && text.IndexOf(word, StringComparison.CurrentCultureIgnoreCase) != -1;
        }
    }
}
