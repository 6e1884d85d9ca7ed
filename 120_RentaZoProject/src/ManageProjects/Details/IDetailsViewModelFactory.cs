/*
 * Declares two view-model contracts for a project details panel. IProjectViewModel holds display
 * strings, counts, progress values and WPF Visibility flags for one project. IUserViewModel holds
 * a user list and the current selection. Both are filled through Apply overloads that take a
 * ProjectItemViewModel; the richer overloads also take DashboardProjectDetailedInfo and, for
 * users, a list of DeadlineMissedDetails.
 */
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Project.ProjectList;

namespace RentaZo.Project.ManageProjects.Details
{
    internal interface IProjectViewModel
    {
        string Client { get; set; }

        /// <summary>
        /// Dates are exposed as strings, so any formatting happens before assignment; the paired
        /// Visibility properties let a view collapse a row independently of its text.
        /// </summary>
        string Created { get; set; }

        System.Windows.Visibility CreationVisibility { get; set; }

        string Deadline { get; set; }

        System.Windows.Visibility DeadlineVisibility { get; set; }

        string Domain { get; set; }

        string LastModified { get; set; }

        System.Windows.Visibility LastModifiedVisibility { get; set; }

        string Launched { get; set; }

        int NumOfChars { get; set; }

        int NumOfDocs { get; set; }

        int NumOfSegments { get; set; }

        int NumOfWords { get; set; }

        string Phases { get; set; }

        string PhasesInDetails { get; set; }

        RentaZo.Controls.WPF.Common.TrioProgressValues Progress { get; set; }

        System.Windows.Visibility ProgressNotAvailableVisibility { get; set; }

        System.Windows.Visibility ProgressVisibility { get; set; }

        string Project { get; set; }

        string SourceLanguage { get; set; }

        string Subject { get; set; }

        string TargetLanguage { get; set; }

        string Type { get; set; }

        System.Windows.Visibility TypeDetailsVisibility { get; set; }

        System.Windows.Visibility TypeVisibility { get; set; }

        void Apply(ProjectItemViewModel project);

        /// <summary>
        /// This overload also receives the detailed dashboard info, while the shorter overload
        /// works from the list item alone.
        /// </summary>
        void Apply(ProjectItemViewModel project, DashboardProjectDetailedInfo projectDetailedInfo);
    }

    internal interface IUserViewModel
    {
        UserViewModel.User SelectedUser { get; set; }

        /// <summary>
        /// The interface gives this no setter, so callers change the selection only through
        /// SelectedUser; the nullable type lets it report that nothing is selected.
        /// </summary>
        System.Nullable<System.Guid> SelectedUserId { get; }

        System.Collections.ObjectModel.ObservableCollection<UserViewModel.User> UserCollection { get; set; }

        void Apply(
            ProjectItemViewModel project,
            DashboardProjectDetailedInfo projectDetailedInfo,
            System.Collections.Generic.List<DeadlineMissedDetails> missedDeadlineList);
    }
}
