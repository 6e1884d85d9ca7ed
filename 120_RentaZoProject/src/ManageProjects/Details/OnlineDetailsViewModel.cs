/*
 * Fills the details pane for a project hosted on a server. Apply stores the server project
 * manager, starts a background load and resets the commands to open and reassign. The load waits
 * briefly, then fetches the dashboard details and the project's deadline-missed alerts. It hands
 * both to the project, progress tab and user child view models. Each Apply cancels the previous
 * load, so a superseded load stops at its next cancellation check. Dispose releases the current
 * cancellation source.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using RentaZo.Common;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Project.LogicAndData;
using RentaZo.Project.ProjectList;
using RentaZo.Project.ServerProject;
using System.Windows.Threading;

namespace RentaZo.Project.ManageProjects.Details
{
    internal class OnlineDetailsViewModel : DetailsViewModelBase, IOnlineDetailsViewModel, IDisposable
    {
        /// <summary>
        /// Replaced on every load; cancelling it tells a load still running that another project
        /// was applied since.
        /// </summary>
        private CancellationTokenSource asyncCancellationSource;
        private IServerProjectManager serverProjectManager;
        private readonly IAlertDownloadProxy downloadProxy;
        public IProjectViewModel ProjectViewModel { get; }
        public IProgressTabViewModel ProgressTabViewModel { get; }
        public IUserViewModel UserViewModel { get; }

        public OnlineDetailsViewModel(
            IAlertDownloadProxy downloadProxy,
            IProjectViewModel projectViewModel,
            IProgressTabViewModel progressTabViewModel,
            IUserViewModel userViewModel
        )
            : base()
        {
            this.downloadProxy = downloadProxy;
            this.ProjectViewModel = projectViewModel;
            this.ProgressTabViewModel = progressTabViewModel;
            this.UserViewModel = userViewModel;
        }

        public void Apply(ProjectItemViewModel project, IServerProjectManager serverProjectManager)
        {
            // Must be stored before the load starts, because the background task reads this field
            // when it runs.
            this.serverProjectManager = serverProjectManager;
            this.getProjectDetails(project);
            this.Commands.Clear();
            this.projects = new List<ProjectItemViewModel> { project };
            this.Commands.Add(this.openCommand);
            this.Commands.Add(this.reassignCommand);
        }

        protected override void reassignProjects()
        {
            // The target user is whichever one is currently selected in the user child view model.
            this.reassignProjects(this.UserViewModel.SelectedUserId);
        }

        private void getProjectDetails(ProjectItemViewModel project)
        {
            Guid projectGuid = project.Model.RemoteProjectInfo.Guid;
            // The old task keeps its own token, so cancelling here is seen at its next check even
            // after the source is disposed.
            this.asyncCancellationSource?.Cancel();
            this.asyncCancellationSource?.Dispose();
            this.asyncCancellationSource = new CancellationTokenSource();
            CancellationToken cancellationToken = this.asyncCancellationSource.Token;
            // Passing the token means a load cancelled before it starts never runs. LongRunning
            // hints that the blocking calls should get their own thread rather than a pool thread.
            Task.Factory.StartNew(() =>
            {
                // The 400 ms pause lets a quick switch to another project cancel this load before
                // any server request is made.
                Thread.Sleep(400);
                if (cancellationToken.IsCancellationRequested) { return; }

                DashboardProjectDetailedInfo model = this.serverProjectManager.GetProjectDetailedInfoForDashboard(new GetProjectDetailedInfoForDashboardRequest(projectGuid));
                var alerts = new List<DeadlineMissedDetails>();
                // A null collection counts as no alerts. Only DeadlineMissed entries are kept, and
                // their details are cast to DeadlineMissedDetails.
                AlertCollection alertCollection = this.downloadProxy.GetAlertsForProject(project.ServerAddress, projectGuid);
                if (alertCollection != null)
                {
                    foreach (AlertInfo alertInfo in alertCollection)
                    {
                        if (alertInfo.AlertType == AlertType.DeadlineMissed)
                        {
                            alerts.Add((DeadlineMissedDetails)alertInfo.GetDetails());
                        }
                    }
                }

                // Checked again after the slow calls, so results for a project that was replaced
                // meanwhile are dropped instead of applied.
                if (cancellationToken.IsCancellationRequested) { return; }

                // These calls run on the background thread, not on the UI dispatcher.
                this.ProjectViewModel.Apply(project, model);
                this.ProgressTabViewModel.Apply(project, model, alerts);
                this.UserViewModel.Apply(project, model, alerts);
            }, cancellationToken, TaskCreationOptions.LongRunning, TaskScheduler.Default);
        }

        /// <summary>
        /// Only the latest source is left to release; earlier ones were disposed when they were
        /// replaced.
        /// </summary>
        public void Dispose() => this.asyncCancellationSource?.Dispose();
    }
}
