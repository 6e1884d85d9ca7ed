using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using RentaZo.Controls.WPF.Common;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Project.LogicAndData.HandoffDelivery;
using RentaZo.Project.ProjectList;

namespace RentaZo.Project.ManageProjects.Details
{
    /// <summary>
    /// A details panel: the commands it offers for the projects it shows (written from its implementer
    /// DetailsViewModelBase and its caller ProjectDetailsViewModel; no part holds it).
    /// </summary>
    public interface IDetailsViewModelBase
    {
        ObservableCollection<BigCommand> Commands { get; }
    }

    /// <summary>The details of one server project (written from OnlineDetailsViewModel and ProjectDetailsViewModel; no part holds it).</summary>
    internal interface IOnlineDetailsViewModel : IDetailsViewModelBase
    {
        void Apply(ProjectItemViewModel project, IServerProjectManager serverProjectManager);
    }

    /// <summary>The details of one local project (written from OfflineDetailsViewModel and ProjectDetailsViewModel; no part holds it).</summary>
    internal interface IOfflineDetailsViewModel : IDetailsViewModelBase
    {
        void Apply(ProjectItemViewModel project);
    }

    /// <summary>The details of one local project with handoff packages (written from OfflineHandoffDetailsViewModel and ProjectDetailsViewModel; no part holds it).</summary>
    internal interface IOfflineHandoffDetailsViewModel : IDetailsViewModelBase
    {
        void Apply(ProjectItemViewModel project, HandoffInfo handoffInfo);
    }

    /// <summary>The details of several selected projects (written from MultipleDetailsViewModel and ProjectDetailsViewModel; no part holds it).</summary>
    internal interface IMultipleDetailsViewModel : IDetailsViewModelBase
    {
        void Apply(IEnumerable<ProjectItemViewModel> projects);

        void Cleanup();
    }

    /// <summary>The handoff packages of a project and their folder (written from PackageViewModel and OfflineHandoffDetailsViewModel; no part holds it).</summary>
    internal interface IPackageViewModel
    {
        string Path { get; set; }

        string Packages { get; set; }

        void Apply(ProjectItemViewModel project, HandoffInfo handoffInfo);
    }

    /// <summary>The progress rows of one or more projects (written from ProgressViewModel and the details view models; no part holds it).</summary>
    internal interface IProgressViewModel
    {
        void Apply(ProjectItemViewModel project);

        void Apply(ProjectItemViewModel project, DashboardProjectDetailedInfo projectDetailedInfo, List<DeadlineMissedDetails> missedDeadlineList);

        void Apply(IEnumerable<ProjectItemViewModel> projects, Dictionary<Guid, AlertCollection> alerts);
    }

    /// <summary>The progress tab of a server project: its total progress and its rows (written from ProgressTabViewModel and OnlineDetailsViewModel; no part holds it).</summary>
    internal interface IProgressTabViewModel
    {
        IProgressViewModel ProgressViewModel { get; }

        TrioProgressValues Progress { get; set; }

        void Apply(ProjectItemViewModel project, DashboardProjectDetailedInfo projectDetailedInfo, List<DeadlineMissedDetails> missedDeadlineList);
    }
}
