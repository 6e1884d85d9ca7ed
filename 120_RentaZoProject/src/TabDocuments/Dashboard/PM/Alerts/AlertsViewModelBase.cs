/*
 * Defines the alerts view model contract for the PM dashboard and a factory that builds one for a
 * set of project items. The view model raises property change notifications and exposes the
 * current alert items, commands and a retry command. It can also be in a faulted state or in
 * summary mode.
 */
using RentaZo.Controls.WPF.Common;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Input;

namespace RentaZo.Project.TabDocuments.Dashboard.PM.Alerts
{
    public interface IAlertsViewModel : INotifyPropertyChanged
    {
        bool CanBeFiltered { get; set; }

        System.Collections.Generic.List<BigCommand> Commands { get; }

        ObservableCollection<AlertsItemViewModelBase> CurrentItems { get; set; }

        bool HasSelectedProject { get; }

        bool IsFaulted { get; set; }

        ICommand RetryCommand { get; }

        /// <summary>
        /// SelectedProject is read-only while SelectedProjects has a setter, so the selection is
        /// supplied as a list.
        /// </summary>
        ProjectList.ProjectItemViewModel SelectedProject { get; }

        System.Collections.Generic.List<ProjectList.ProjectItemViewModel> SelectedProjects { get; set; }

        bool SummaryMode { get; }

        string Title { get; set; }

        event System.Action CloseClicked;

        /// <summary>
        /// Cancels the loading of the alerts.
        /// </summary>
        void CancelLoad();

        /// <summary>
        /// Cleanup.
        /// </summary>
        void Cleanup();

        /// <summary>
        /// Dispose resources.
        /// </summary>
        void Dispose();
    }

    internal interface IAlertsViewModelFactory
    {
        IAlertsViewModel CreateAlertsViewModel(System.Collections.Generic.IEnumerable<ProjectList.ProjectItemViewModel> projects);
    }
}
