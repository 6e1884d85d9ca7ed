using System;
using System.Linq;
using RentaZo.Common.Remoting;
using RentaZo.Controls;
using RentaZo.Controls.WPF.Common;
using RentaZo.Networking.Common.CMSGateway;

namespace RentaZo.Project.ServerProject.CMSGateway
{
    /// <summary>
    /// The CMS Gateway job list of one server, loaded on request for a connection and/or a project (written from its
    /// callers, CGJobsViewModel, AddCGJobsToProjectViewModel and the new project wizard's CG content page; no part holds it).
    /// </summary>
    public class CGJobListWithFiltersViewModel : ViewModelBase, IHasSelectedJobs
    {
        private readonly string serverUrl;
        private readonly LanguageFilter languageFilter;
        private int[] autoSelectedTranslationJobIds;
        private CGJobListViewModel jobs = new CGJobListViewModel();

        public CGJobListWithFiltersViewModel(string serverUrl, LanguageFilter languageFilter)
        {
            this.serverUrl = serverUrl;
            this.languageFilter = languageFilter;
        }

        /// <summary>
        /// Replaced on each refresh; empty until the first one.
        /// </summary>
        public CGJobListViewModel Jobs
        {
            get { return jobs; }
            private set { Set(ref jobs, value); }
        }

        public CGTranslationJob[] SelectedJobs => Jobs.GetSelectedJobs().ToArray();

        public CGOrder[] SelectedOrders => Jobs.GetSelectedOrders().ToArray();

        /// <summary>
        /// The jobs ticked after the next refresh.
        /// </summary>
        public void SetSelectedJobs(int[] translationJobIds)
        {
            autoSelectedTranslationJobIds = translationJobIds;
        }

        /// <summary>
        /// Loads the server's connections with their orders; a null id lists every connection or project.
        /// </summary>
        public void RefreshJobs(Guid? connectionId, Guid? projectGuid)
        {
            CGConnectionWithOrders[] connections = RemotingObjectFactory.GetServerProjectManager(serverUrl, RemotingGuiBehavior.ThrowExceptions)
                .ListCGConnectionsWithOrders(new ListCGConnectionsWithOrdersRequest { ConnectionId = connectionId, AttachedMqProjectId = projectGuid });
            Jobs = new CGJobListViewModel(connections ?? new CGConnectionWithOrders[0], languageFilter, autoSelectedTranslationJobIds);
        }
    }
}
