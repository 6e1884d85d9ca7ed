/*
 * Backs the step where the replacement user is chosen. The constructor loads all server users
 * once. Refresh receives the chosen projects and the user being replaced, builds the language pick
 * lists and preselects languages. The visible list is every user except the replaced one, narrowed
 * by the selected source and target languages and by the search text. Each change to these re-runs
 * refreshUserList. Refresh must run before a language index above zero is set, because the
 * language lists are built there.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using RentaZo.Networking.Common.Security;
using RentaZo.Controls;
using RentaZo.Networking.Common.ServerProject.ReplaceUser;
using RentaZo.Languages;
using RentaZo.Common;

namespace RentaZo.Project.ServerProject.ReassignWizard
{
    public class ReassignWizardStep3ViewModel : ReplaceUserViewModelBase
    {
        private UserListControlViewModel userListViewModel;

        private Guid user1sid;

        private List<UserInfoViewModel> allUsers;

        private string searchText;

        private string serverUrl;

        private List<Language> sourceLangs;

        private List<Language> targetLangs;

        private int selectedSourceLangIndex;

        private int selectedTargetLangIndex;

        public ReassignWizardStep3ViewModel(string serverUrl)
        {
            this.serverUrl = serverUrl;
            this.userListViewModel = new UserListControlViewModel(this);

            getAllUsersFromServer();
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

        public UserInfoViewModel SelectedUser
        {
            get
            {
                if (userListViewModel == null) return null;
                return userListViewModel.SelectedUser;
            }
        }

        public ObservableCollection<string> PossibleSourceLanguages { get; private set; }

        public ObservableCollection<string> PossibleTargetLanguages { get; private set; }

        /// <summary>
        /// There is no equality check, so every assignment raises a change notification and
        /// rebuilds the user list.
        /// </summary>
        public int SelectedSourceLangIndex
        {
            get { return this.selectedSourceLangIndex; }
            set
            {
                this.selectedSourceLangIndex = value;
                RaisePropertyChanged("SelectedSourceLangIndex");
                refreshUserList();
            }
        }

        public int SelectedTargetLangIndex
        {
            get { return this.selectedTargetLangIndex; }
            set
            {
                this.selectedTargetLangIndex = value;
                RaisePropertyChanged("SelectedTargetLangIndex");
                refreshUserList();
            }
        }

        public UserListControlViewModel UserListViewModel { get { return this.userListViewModel; } }

        private void getAllUsersFromServer()
        {
            // All users of the server (no project filter), as step 1 lists them.
            var infos = RemotingObjectFactory.GetServerProjectManager(serverUrl).ListUsersOfProjects(null);
            allUsers = new List<UserInfoViewModel>();
            foreach (var i in infos)
            {
                allUsers.Add(new UserInfoViewModel(i));
            }
        }

        private void refreshUserList()
        {
            // The user being replaced is never offered as their own replacement.
            var u = allUsers.Where(x => x.Sid != user1sid);
            // Index 0 is the "show all" entry, so index n maps to sourceLangs[n - 1]; index 3, for
            // example, picks sourceLangs[2]. Any index of zero or below means no source filter.
            var srcLang = (this.SelectedSourceLangIndex <= 0) ? null : sourceLangs[this.SelectedSourceLangIndex - 1];
            var tarLang = (this.SelectedTargetLangIndex <= 0) ? null : targetLangs[this.SelectedTargetLangIndex - 1];
            if (srcLang != null || tarLang != null)
            {
                // MatchLanguages receives null for a side that has no filter.
                u = u.Where(x => x.MatchLanguages(srcLang, tarLang));
            }
            this.userListViewModel.UpdateUserList(u, this.SearchText);
        }

        internal void Refresh(IEnumerable<ProjectOfUser> projects, UserInfoViewModel user1)
        {
            user1sid = user1.Sid;

            // The offered languages are the union of all users' languages, with duplicate strings
            // removed before they become Language objects.
            sourceLangs = allUsers.SelectMany(u => u.SourceLanguages).Distinct().Select(l => new Language(l)).ToList();
            targetLangs = allUsers.SelectMany(u => u.TargetLanguages).Distinct().Select(l => new Language(l)).ToList();

            PossibleSourceLanguages = new ObservableCollection<string>();
            // The localized "show all" entry comes first, which is why indexes are offset by one.
            PossibleSourceLanguages.Add(RentaZoResourceManager.Instance.GetString("ReplaceUserForm.Step3.ShowAllLanguages"));
            sourceLangs.ForEach(l => PossibleSourceLanguages.Add(l.DisplayName));

            PossibleTargetLanguages = new ObservableCollection<string>();
            PossibleTargetLanguages.Add(RentaZoResourceManager.Instance.GetString("ReplaceUserForm.Step3.ShowAllLanguages"));
            targetLangs.ForEach(l => PossibleTargetLanguages.Add(l.DisplayName));

            var projSrcLangs = new HashSet<string>();
            var projTarLangs = new HashSet<string>();
            foreach (var p in projects)
            {
                projSrcLangs.Add(p.GetSourceLanguage());
                foreach (var l in p.GetTargetLanguages())
                {
                    projTarLangs.Add(l);
                }
            }

            // Both indexes are reset first. Each setter rebuilds the list, so the list is
            // refreshed several times during this method.
            this.SelectedSourceLangIndex = this.SelectedTargetLangIndex = 0;
            // A source is preselected only when all projects share one source language and a user
            // offers it. For example, if every project has source "en" and "en" is sourceLangs[4],
            // the index becomes 5. Two different sources leave it at 0.
            if (projSrcLangs.Count == 1)
            {
                var srcLang = sourceLangs.FindIndex(l => l.LangCode == projSrcLangs.First());
                if (srcLang >= 0)
                {
                    this.SelectedSourceLangIndex = srcLang + 1;
                }
            }
            // Targets follow the same rule: exactly one distinct target across all projects, and
            // it must appear among the users' languages.
            if (projTarLangs.Count == 1)
            {
                var tarLang = targetLangs.FindIndex(l => l.LangCode == projTarLangs.First());
                if (tarLang >= 0)
                {
                    this.SelectedTargetLangIndex = tarLang + 1;
                }
            }
            
            // The pick lists are replaced by new collections through private setters that raise
            // nothing, so bindings need these notifications to see the new lists.
            RaisePropertyChanged("PossibleSourceLanguages");
            RaisePropertyChanged("PossibleTargetLanguages");
            refreshUserList();
        }
    }
}
