/*
 * Backs a form that lists the project users with their roles for one language and lets the user
 * add new names with role flags. The constructor turns each project user's role ids for that
 * language into three flags. ExecuteAddUser adds new entries and is reached from the add command,
 * from the Enter key or from ticking a role box once a fresh name has been typed. The name setter
 * keeps AlreadyExistingUser current for the view, using the same trimmed, case-insensitive
 * comparison that ExecuteAddUser repeats before adding.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;
using RentaZo.Common;
using RentaZo.Controls.WPF.Common;
using System.Windows;

namespace RentaZo.Project.ServerProject.People
{
    public class AddUsersToRolesViewModel : ViewModelBase
    {
        public RelayCommand AddUserCommand { get; private set; }

        public RelayCommand<KeyEventArgs> KeyDownCommand { get; private set; }

        private string newUserName;
        /// <summary>
        /// The setter raises no change notification itself; it only recomputes AlreadyExistingUser
        /// from the trimmed text, so "  alpha " counts as a duplicate of an existing "Alpha" under
        /// current-culture case-insensitive comparison.
        /// </summary>
        public string NewUserName
        {
            get 
            { 
                return newUserName; 
            }
            set
            {
                newUserName = value;
                var truncated = newUserName.Trim();
                AlreadyExistingUser = !String.IsNullOrWhiteSpace(truncated) 
                    && userRoles.Any(u => u.Name.Equals(truncated, StringComparison.CurrentCultureIgnoreCase));
            }
        }

        private bool newUserIsTranslator;
        public bool NewUserIsTranslator
        {
            get 
            {
                return newUserIsTranslator; 
            }
            set 
            {
                newUserIsTranslator = value;
                // Ticking the box with a fresh non-empty name adds the user at once. The field is
                // set first, so the new entry includes this role. ExecuteAddUser then clears all
                // flags, and that does not recurse because false never triggers an add.
                if (value && !this.AlreadyExistingUser && !String.IsNullOrWhiteSpace(this.NewUserName))
                {
                    this.ExecuteAddUser();
                }
            }
        }

        private bool newUserIsReviewer1;
        public bool NewUserIsReviewer1
        {
            get 
            { 
                return newUserIsReviewer1; 
            }
            set 
            {
                 newUserIsReviewer1 = value;
                // Same immediate add as NewUserIsTranslator, with the reviewer 1 flag already
                // stored.
                if (value && !this.AlreadyExistingUser && !String.IsNullOrWhiteSpace(this.NewUserName))
                 {
                     this.ExecuteAddUser();
                 }
            }
        }

        private bool newUserIsReviewer2;
        public bool NewUserIsReviewer2
        {
            get 
            { 
                return newUserIsReviewer2; 
            }
            set 
            { 
                newUserIsReviewer2 = value;
                // Same immediate add as NewUserIsTranslator, with the reviewer 2 flag already
                // stored.
                if (value && !this.AlreadyExistingUser && !String.IsNullOrWhiteSpace(this.NewUserName))
                 {
                     this.ExecuteAddUser();
                 }
            }
        }

        private bool alreadyExistingUser;
        public bool AlreadyExistingUser
        {
            get { return alreadyExistingUser; }
            set
            {
                // Notifies only on an actual change, so typing that keeps the duplicate state as
                // it was raises nothing.
                if (alreadyExistingUser != value)
                {
                    alreadyExistingUser = value;
                    RaisePropertyChanged("AlreadyExistingUser");
                }
            }
        }

        private bool userNameTBFocus;
        public bool UserNameTBFocus
        {
            get { return userNameTBFocus; }
            set
            {
                if (userNameTBFocus != value)
                {
                    userNameTBFocus = value;
                    RaisePropertyChanged("UserNameTBFocus");
                }
            }
        }

        /// <summary>
        /// Pulsing true then false gives the bound focus a change on each call; left at true, a
        /// later call would not notify because the setter ignores equal values.
        /// </summary>
        public void FocusUserNameTextbox()
        {
            this.UserNameTBFocus = true;
            this.UserNameTBFocus = false;
        }

        private ObservableCollection<UserRolesForLangViewModel> userRoles = new ObservableCollection<UserRolesForLangViewModel>();
        public ObservableCollection<UserRolesForLangViewModel> UserRoles
        {
            get
            {
                return this.userRoles;
            }
            set
            {
                this.userRoles = value;
            }
        }

        /// <summary>
        /// Every project user becomes a row, even with no role in languageCode. Ids 1000, 2000 and
        /// 3000 set translator, reviewer 1 and reviewer 2, other ids are ignored, and several
        /// matching entries set several flags.
        /// </summary>
        public AddUsersToRolesViewModel(LocalProjectUserInfoCollection projectUsers, string languageCode)
        {
            foreach (var u in projectUsers)
            {
                var m = new UserRolesForLangViewModel(u.UserName);
                foreach (var l in u.LanguagesAndRoles)
                {
                    if (l.LanguageCode == languageCode)
                    {
                        switch (l.RoleId)
                        {
                            case 2000:
                                m.IsReviewer1 = true;
                                break;
                            case 3000:
                                m.IsReviewer2 = true;
                                break;
                            case 1000:
                                m.IsTranslator = true;
                                break;
                            default:
                                break;
                        }
                    }
                }
                this.UserRoles.Add(m);
            }

            // Both commands can always execute; all validation happens inside ExecuteAddUser.
            AddUserCommand = new RelayCommand(ExecuteAddUser, () => true);
            KeyDownCommand = new RelayCommand<KeyEventArgs>(textBoxKeyDownCommandExecute, a => true);
        }

        private void textBoxKeyDownCommandExecute(KeyEventArgs args)
        {
            if (args.Key == Key.Return)
            {
                this.ExecuteAddUser();
            }
        }

        /// <summary>
        /// Checks again because the command and the Enter key bypass the guards in the role
        /// setters. An empty or whitespace name, or a name already listed, shows a message and
        /// returns focus to the name box without adding.
        /// </summary>
        internal void ExecuteAddUser()
        {
            if (String.IsNullOrWhiteSpace(NewUserName))
            {
                MessageBox.Show(
                    RentaZo.Common.RentaZoResourceManager.Instance.GetString("People.AddUsersToRolesForm.MissingUser.Message"),
                    RentaZo.Common.RentaZoResourceManager.Instance.GetString("People.AddUsersToRolesForm.MissingUser.Caption"),
                    MessageBoxButton.OK);
                FocusUserNameTextbox();
                return;
            }
            var truncated = NewUserName.Trim();

            if (userRoles.Any(u => u.Name.Equals(truncated, StringComparison.CurrentCultureIgnoreCase)))
            {
                MessageBox.Show(
                    RentaZo.Common.RentaZoResourceManager.Instance.GetString("People.AddUsersToRolesForm.AlreadyExistingUser.Message"),
                    RentaZo.Common.RentaZoResourceManager.Instance.GetString("People.AddUsersToRolesForm.AlreadyExistingUser.Caption"),
                    MessageBoxButton.OK);
                FocusUserNameTextbox();
                return;
            }
            // Stores the trimmed name, so surrounding spaces never reach the list.
            this.UserRoles.Add(new UserRolesForLangViewModel(truncated, NewUserIsTranslator, NewUserIsReviewer1, NewUserIsReviewer2));
            // The reset goes through the setters, but false values add nothing; the explicit
            // notifications below are needed because none of these setters raise PropertyChanged.
            NewUserIsReviewer1 = NewUserIsReviewer2 = NewUserIsTranslator = false;
            // Assigning the empty string also sets AlreadyExistingUser back to false through the
            // setter.
            NewUserName = "";
            RaisePropertyChanged("NewUserName");
            RaisePropertyChanged("NewUserIsTranslator");
            RaisePropertyChanged("NewUserIsReviewer1");
            RaisePropertyChanged("NewUserIsReviewer2");
            FocusUserNameTextbox();
        }
    }


    /// <summary>
    /// Plain row data without change notification; the single-name constructor leaves all three
    /// roles false until the view model's constructor sets them.
    /// </summary>
    public class UserRolesForLangViewModel
    {
        public string Name { get; set; }

        public bool IsTranslator { get; set; }
        
        public bool IsReviewer1 { get; set; }
        
        public bool IsReviewer2 { get; set; }

        public UserRolesForLangViewModel(string userName)
        {
            this.Name = userName;
        }

        public UserRolesForLangViewModel(string userName, bool trans, bool rev1, bool rev2)
        {
            this.Name = userName;
            this.IsTranslator = trans;
            this.IsReviewer1 = rev1;
            this.IsReviewer2 = rev2;
        }
    }
}
