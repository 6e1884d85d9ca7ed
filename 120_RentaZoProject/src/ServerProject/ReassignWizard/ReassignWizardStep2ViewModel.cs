/*
 * Backs the step that lists the projects of the user chosen earlier, grouped by role. SetUser
 * starts a server job for that user and waits for it on a background task. The continuation runs
 * on the UI context, keeps only the restricted project GUIDs if any, builds the role groups,
 * reapplies the search text and announces every property as changed. SelectedProjects then yields
 * the projects that are both selected and still visible.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RentaZo.Networking.Common.ServerProject.ReplaceUser;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Controls;
using RentaZo.Common;
using RentaZo.Controls.Job;
using System.Threading.Tasks;
using Bridarix.Utils.Application;

namespace RentaZo.Project.ServerProject.ReassignWizard
{
    public class ReassignWizardStep2ViewModel : ReplaceUserViewModelBase
    {
        private string serverUrl;

        private Guid? selectedUserSid;

        private bool _userHasNoProjects;

        private ProjectOfUser[] projects;

        private string searchText;

        private Guid[] restrictedProjectGuids;

        public string SearchText
        {
            get { return this.searchText; }
            set
            {
                if (value == this.searchText) return;
                this.searchText = value;
                filterProjects();
            }
        }

        public List<RoleAndProjectsViewModel> Roles { get; set; }


        public bool UserHasNoProjects
        {
            get { return _userHasNoProjects; }
            set
            {
                if (_userHasNoProjects == value) return;
                _userHasNoProjects = value;
                RaisePropertyChanged("UserHasNoProjects");
            }
        }

        public IEnumerable<ProjectOfUser> SelectedProjects
        {
            get
            {
                // Before any projects are loaded, an empty list is returned instead of null.
                if (Roles == null) return new List<ProjectOfUser>();
                return Roles
                    .SelectMany(r => r.Projects)
                    .Where(p=> p.IsSelected && p.IsVisible)
                    .Select(pr => pr.ProjectInfo);
            }
        }

        public ReassignWizardStep2ViewModel(string serverUrl, Guid[] restrictedProjectGuids)
        {
            this.serverUrl = serverUrl;
            this.restrictedProjectGuids = restrictedProjectGuids;
        }

        private void getProjects()
        {
            var manager = RemotingObjectFactory.GetServerProjectManager(serverUrl);
            // selectedUserSid must already be set; SetUser sets it before calling this method.
            var jobId = manager.BeginListProjectsOfUser(selectedUserSid.Value);
            IsBusy = true;
            UserHasNoProjects = false;
            // This is captured before StartNew so that the continuation runs on the thread that
            // called SetUser and can update bound properties.
            var ui = TaskScheduler.FromCurrentSynchronizationContext();
            Task.Factory
                .StartNew(()=>
                {
                    // ExecuteSync blocks the worker thread until the server job ends. The result
                    // goes into the field that the continuation reads.
                    projects = (ProjectOfUser[])ServerJobExecuter.ExecuteSync(jobId, serverUrl, false);
                })
                .ContinueWith(t =>
                {
                    // On failure, only the first inner exception is reported. Roles keep their
                    // previous value and UserHasNoProjects stays false.
                    if (t.IsFaulted)
                    {
                        ExceptionHandler.Instance.ProcessException(t.Exception.InnerException, true);
                    }
                    else
                    {
                        IEnumerable<ProjectOfUser> ps = projects;
                        // A null or empty restriction array means that all of the user's projects
                        // are kept.
                        if (restrictedProjectGuids != null && restrictedProjectGuids.Length > 0)
                        {
                            ps = ps.Where(p => restrictedProjectGuids.Contains(p.ProjectGuid));
                        }

                        Roles = RoleAndProjectsViewModel.SortProjectsByRole(ps, OnChanged);
                        if (!String.IsNullOrEmpty(this.SearchText)) filterProjects();
                        // An empty property name tells bindings that every property changed,
                        // including Roles and SelectedProjects.
                        RaisePropertyChanged(String.Empty);
                        this.UserHasNoProjects = (Roles.Count == 0);
                    }
                    // This runs after both success and failure, so the busy state is always
                    // cleared.
                    IsBusy = false;
                    OnChanged();
                }, ui);
        }

        private void filterProjects()
        {
            if (Roles == null) return;
            Roles.ForEach(r => r.Filter(this.SearchText));
        }

        internal void SetUser(Guid guid)
        {
            // Calling it again with the same user keeps the loaded roles and their selections
            // instead of reloading.
            if (selectedUserSid == guid) return;
            selectedUserSid = guid;

            getProjects();
        }
    }
}
