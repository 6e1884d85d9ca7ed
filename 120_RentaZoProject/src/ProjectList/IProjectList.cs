/*
 * Describes the project list control used by the dashboard. It holds an observable collection of
 * project items, tracks both single and multiple selection, and raises events when its layout or
 * sort directive changes. Commands are routed through the attached CommandHandler. The display
 * state combines an archived flag with one of four layouts, local or remote, each with an archived
 * variant.
 */
using RentaZo.Controls.Application.UserSettings;
using RentaZo.Controls.WPF.Common;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Controls;

namespace RentaZo.Project.ProjectList
{
    public interface IProjectList : IMemorizableSelection<ProjectItemViewModel>
    {
        event LayoutChangedDelegate LayoutChanged;

        event SortDirectiveChangedDelegate SortDirectiveChanged;

        IDashboardCommandHandler CommandHandler { get; set; }

        /// <summary>
        /// Write-only: the host can assign the context menu but cannot read it back through this
        /// interface.
        /// </summary>
        ContextMenu ContextMenu { set; }

        ObservableCollection<ProjectItemViewModel> Projects { get; }

        ProjectItemViewModel SelectedProject { get; set; }

        IEnumerable<ProjectItemViewModel> SelectedProjects { get; set; }

        int ShownProjectCount { get; }

        List<GridViewColumnSettings> ColumnSettings { get; set; }

        IProjectListDisplayState DisplayState { get; }

        ProjectListLooks Look { get; set; }

        ProgressCalculationMode ProgressCalculationMode { get; set; }

        void Clear();

        void Cleanup();

        void Focus();

        void Refresh();

        void SetBusy(bool isBusy);

        void Sort(string propertyName, ListSortDirection sortDirection);

        void SyncInvoke(System.Action method);
    }

    public interface IProjectListDisplayState
    {
        bool Archived { get; set; }

        ProjectListLayouts Layout { get; set; }

        /// <summary>
        /// Read-only, unlike Archived and Layout, so local versus remote is not switched through
        /// this state object.
        /// </summary>
        bool Local { get; }
    }

    /// <summary>
    /// Handlers receive both the previous and the new layout, so they can react to the transition
    /// itself.
    /// </summary>
    public delegate void LayoutChangedDelegate(ProjectListLayouts oldLayout, ProjectListLayouts newLayout);

    public enum ProjectListLayouts
    {
        Local,

        LocalArchived,

        Remote,

        RemoteArchived
    }

    public delegate void SortDirectiveChangedDelegate(string propertyName, ListSortDirection direction);
}
