/*
 * Keeps the list of user rows for a project and is the parent that each row calls back into. The
 * rows come from the provider, and RefreshData replaces the whole collection, so commands that
 * change the user set end by reloading it. Adding either goes through the provider when a server
 * is available or appends one blank local row; removing hands the selected rows to the provider.
 * The select-all flag and the server checkbox flag are kept in step with the rows.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using GalaSoft.MvvmLight.Command;
using RentaZo.Common;
using RentaZo.Controls.WPF.Common;
using RentaZo.Networking.Common.Security;
using RentaZo.Security;

namespace RentaZo.Project
    {
    internal class ProjectUsersViewModel : ViewModelBase, IProjectUsersViewModel
        {
        private bool allItemsAreSelected;
        private bool showServerRelatedCheckBoxes = true;

        public ProjectUsersViewModel(IProjectUserProvider userProvider, bool isSubvendorMode, bool isTemplateEditorMode)
            {
            UserProvider = userProvider;
            IsSubvendorMode = isSubvendorMode;
            IsTemplateEditorMode = isTemplateEditorMode;
            // Runs before RefreshData while Users is still null, so the setter's null check
            // matters; rows built afterwards copy the value in their constructor.
            ShowServerRelatedCheckBoxes = userProvider.ServerIsAvailable;

            AddUserCommand = new RelayCommand(
                executeAddUser,
                () => true);

            RemoveUserCommand = new RelayCommand(
                executeRemoveUser,
                () => true);

            RefreshData();
            }

        public ObservableCollection<ProjectUserViewModel> Users { get; private set; } 

        public RelayCommand AddUserCommand { get; private set; }

        public RelayCommand RemoveUserCommand { get; private set; }

        public bool LicenseColumnIsVisible
            {
            get
                {
                return !IsSubvendorMode && showServerRelatedCheckBoxes;
                }
            }

        public bool IsSubvendorMode { get; private set; }

        public bool IsTemplateEditorMode { get; private set; }

        /// <summary>
        /// Each row's setter calls back OnSelectionChanged, which recomputes the field from the
        /// rows, so afterwards it also reflects rows whose remove control is hidden and which
        /// ignore the value.
        /// </summary>
        public bool AllItemsAreSelected
            {
            get
                {
                return allItemsAreSelected;
                }
            set
                {
                if (allItemsAreSelected != value)
                    {
                    allItemsAreSelected = value;

                    foreach (ProjectUserViewModel user in Users)
                        {
                        user.IsSelected = value;
                        }
                    }
                }
            }

        public bool ShowServerRelatedCheckBoxes
            {
            get
                {
                return showServerRelatedCheckBoxes;
                }
            set
                {
                if (showServerRelatedCheckBoxes != value)
                    {
                    showServerRelatedCheckBoxes = value;

                    RaisePropertyChanged("ShowServerRelatedCheckBoxes");

                    if (Users != null)
                        {
                        foreach (ProjectUserViewModel user in Users)
                            {
                            user.ShowServerRelatedCheckBoxes = value;
                            }
                        }
                    }
                }
            }

        public IProjectUserProvider UserProvider { get; private set; }

        public void RefreshData()
            {
            Users = UserProvider.GetProjectUsers(this);
            RaisePropertyChanged("Users");
            }

        /// <summary>
        /// Rows that cannot be removed count as selected, and an empty list gives false. Example:
        /// three rows, one not removable and the other two selected, gives true.
        /// </summary>
        public void OnSelectionChanged()
            {
            allItemsAreSelected = Users.Count > 0 && Users.All(u => u.IsSelected || !u.RemoveIsVisible);
            RaisePropertyChanged("AllItemsAreSelected");
            }

        /// <summary>
        /// Used both to discard the blank add row on Escape and when that row commits with an empty
        /// name.
        /// </summary>
        public void CancelAddUser(ProjectUserViewModel user)
            {
            Users.Remove(user);
            RaisePropertyChanged("Users");
            }

        private void executeAddUser()
            {
            if (UserProvider.ServerIsAvailable)
                {
                if (UserProvider.AddProjectUsersFromTheServer())
                    {
                    RefreshData();
                    }
                }
            else
                {
                // Keeps at most one blank row, always last: pressing Add again while it is pending
                // does nothing.
                if (Users.Count == 0 || !Users.Last().AddMode)
                    {
                    Users.Add(ProjectUserViewModel.CreateAddModeViewModel(this));
                    RaisePropertyChanged("Users");
                    }
                }
            }

        /// <summary>
        /// Only selected rows are passed on; RefreshData runs when the provider reports success,
        /// and the select-all state is recomputed in either case.
        /// </summary>
        private void executeRemoveUser()
            {
            List<ProjectUserViewModel> usersToRemove = Users.Where(u => u.IsSelected).ToList();

            if (usersToRemove.Count > 0)
                {
                if (UserProvider.RemoveProjectUsers(usersToRemove))
                    {
                    RefreshData();
                    }

                OnSelectionChanged();
                }
            }
        }
    }
