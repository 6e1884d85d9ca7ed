/*
 * Holds one user's details for display in the merge view. The RentaZo flag, SID and language pairs
 * are fixed at construction, while full name, e-mail and user name can change. The view model
 * listens to its own PropertyChanged, so changes to those three also notify the derived
 * UsernameWithoutSuffix and ToolTipText.
 */
using GalaSoft.MvvmLight.Command;
using RentaZo.Controls.WPF.Common;
using RentaZo.Networking.Common.Security;
using System;
using System.ComponentModel;
using System.Linq.Expressions;

namespace RentaZo.Networking.Client.LanguageTerminal.UserMerge
{
    public class UserDetailsViewModel : ViewModelBase
    {
        private readonly bool isRentaZoUser = default(bool);
        private readonly Sid userSid = default(Sid);
        private string fullName = default(string);
        private string email = default(string);
        private string username = default(string);
        private readonly string languagePairs = default(string);

        #region Properties

        public bool IsRentaZoUser
        {
            get { return this.isRentaZoUser; }
        }

        public Sid UserSID
        {
            get { return this.userSid; }
        }

        public string FullName
        {
            get { return this.fullName; }
            set { this.Set(() => FullName, ref this.fullName, value); }
        }

        public string Email
        {
            get { return this.email; }
            set { this.Set(() => Email, ref this.email, value); }
        }

        public string Username
        {
            get { return this.username; }
            set { this.Set(() => Username, ref this.username, value); }
        }

        public string UsernameWithoutSuffix
        {
            // Cuts at the last "@LT" only when the name ends with it: "user1@LT" gives "user1",
            // while "user1" and null pass through unchanged.
            get { return this.Username == null || !this.Username.EndsWith("@LT") ? this.Username : this.Username.Substring(0, this.Username.LastIndexOf("@LT")) ; }
        }

        public string LanguagePairs
        {
            get { return this.languagePairs; }
        }

        public string ToolTipText
        {
            // One line per value; string.Join writes a null value as an empty line.
            get { return string.Join(System.Environment.NewLine, new string[] { this.FullName, this.Email, this.UsernameWithoutSuffix, this.LanguagePairs }); }
        }

        #endregion

        public UserDetailsViewModel(bool isRentaZoUser, Sid userSid, string fullName, string email, string username, string languagePairs)
        {
            this.isRentaZoUser = isRentaZoUser;
            this.userSid = userSid;
            this.FullName = fullName;
            this.Email = email;
            this.Username = username;
            this.languagePairs = languagePairs;
            // Subscribed after the setters run, so the initial values raise no derived
            // notifications from this handler.
            this.PropertyChanged += this.OnPropertyChanged;
        }

        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Derived properties raise no notifications of their own, so each change to a source
            // property must announce the properties computed from it.
            if (e.PropertyName.Equals("Username"))
            {
                this.RaisePropertyChanged(() => this.UsernameWithoutSuffix);
            }
            if (e.PropertyName.Equals("Username") || e.PropertyName.Equals("FullName") || e.PropertyName.Equals("Email"))
            {
                this.RaisePropertyChanged(() => this.ToolTipText);
            }
        }
    }
}
