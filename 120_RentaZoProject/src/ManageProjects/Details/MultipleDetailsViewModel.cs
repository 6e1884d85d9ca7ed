using System;
using System.Collections.Generic;
using System.Linq;
using RentaZo.Project.ServerProject;
using RentaZo.Project.ProjectList;
using RentaZo.Networking.Common.ServerProject;

namespace RentaZo.Project.ManageProjects.Details
{
    internal class MultipleDetailsViewModel : DetailsViewModelBase, IMultipleDetailsViewModel
    {
        private readonly IAlertDownloadProxy alertDownloadProxy;

        public IProgressViewModel ProgressViewModel { get; }

        public MultipleDetailsViewModel(IAlertDownloadProxy alertDownloadProxy, IProgressViewModel progressViewModel)
        {
            this.alertDownloadProxy = alertDownloadProxy;
            this.ProgressViewModel = progressViewModel;
        }

        /// <summary>
        /// Every project is expected to be on the server of the first one, or local if it has none.
        /// An empty sequence throws.
        /// </summary>
        public void Apply(IEnumerable<ProjectItemViewModel> projects)
        {
            Commands.Clear();

            this.projects = new List<ProjectItemViewModel>(projects);

            var serverAddress = projects.First().ServerAddress;
            if (serverAddress != null)
            {
                // CASE: remote project

                // Alerts are displayed asynchronously the same way as in case of PackageDetailsViewModel.
                ProgressViewModel.Apply(projects, alertDownloadProxy.GetAlertsFromCache(serverAddress));
                // The handler is added on every Apply, so a Cleanup call is needed between calls
                // to avoid running it several times.
                alertDownloadProxy.AlertsDownloadedForServer += onAlertsDownloaded;
                alertDownloadProxy.GetAlertsAsync(serverAddress);

                Commands.Add(this.reassignCommand);
            }
            else
            {
                // CASE: local project
                ProgressViewModel.Apply(projects, null);

                Commands.Add(this.backupCommand);
            }
        }

        public void Cleanup()
        {
            alertDownloadProxy.AlertsDownloadedForServer -= onAlertsDownloaded;
        }

        /// <summary>
        /// This handler compares serverAddress with the current projects' server, so only a
        /// download completion for that server refreshes the panel.
        /// </summary>
        private void onAlertsDownloaded(string serverAddress, Exception exception = null)
        {
            // projects refers to the most recent projects, let's find out whether a completion of the async task is still relevant
            if (projects == null || projects.FirstOrDefault()?.ServerAddress != serverAddress)
            {
                return;
            }

            ProgressViewModel.Apply(projects, alertDownloadProxy.GetAlertsFromCache(serverAddress));
        }
    }
}
