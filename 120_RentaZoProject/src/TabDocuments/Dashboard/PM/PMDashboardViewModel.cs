/*
 * View model for the PM dashboard that joins a dashboard navbar view model with a server selector
 * and turns server selection results into navbar state and error display. An invalid server hides
 * the alerts, sets a fatal error message and disables the navbar, while a valid server turns the
 * navbar back on. The visibility properties are worked out from the archives flag and the error
 * messages, so every setter that changes an input raises them itself. Cleanup undoes the
 * constructor's event subscriptions and releases the selector and navbar.
 */
using System;
using System.ComponentModel;
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;
using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.Controls.ServerSelector;
using RentaZo.Controls.WPF.Common;
using RentaZo.Controls.WPF.ServerSelector;
using RentaZo.Project.ProjectArchives;
using RentaZo.Project.TabDocuments.Dashboard.PM.Alerts;

namespace RentaZo.Project.TabDocuments.Dashboard.PM
{
    public class PMDashboardViewModel : ViewModelBase, IErrorMessageHandler
    {
        private string errorMessage;
        private bool isArchivesViewActive;
        private bool isManageProjectsFormViewActive;

        private bool isNavbarEnabled;

        private DashboardNavbarViewModel navbarViewModel;

        private ProjectArchivesView projectArchivesView;
        private ServerSelectorWpfLogic serverSelector;

        /// <summary>
        /// The navbar gets the selector's server address once, at construction. The two selector
        /// events subscribed here are removed again in Cleanup.
        /// </summary>
        public PMDashboardViewModel(ProjectSearchFilterStore projectSearchFilterStore,
            bool isManageProjectsFormViewActive, ServerSelectorWpfLogic serverSelector)
        {
            this.serverSelector = serverSelector;
            this.isManageProjectsFormViewActive = isManageProjectsFormViewActive;
            navbarViewModel = new DashboardNavbarViewModel(projectSearchFilterStore, false)
            {
                ServerAddress = serverSelector.ServerAddress
            };

            serverSelector.InvalidServerSelected += onInvalidServerSelected;
            serverSelector.ServerSelected += onServerSelected;

            IsNavbarEnabled = true;
        }

        /// <summary>
        /// Each read of this getter builds a new RelayCommand.
        /// </summary>
        public ICommand CloseAlertsCommand => new RelayCommand<EventArgs>(closeAlerts);

        public ICommand ForgetLoginCommand { get; set; }

        public ICommand ManageLoginsCommand { get; set; }

        /// <summary>
        /// Write-only. Zero or negative widths are ignored, so the search box keeps its last
        /// maximum width.
        /// </summary>
        public double AccountsControlRight
        {
            set
            {
                if (value > 0) navbarViewModel.SearchBoxMaxWidth = value;
            }
        }

        public Func<string, string, bool> Confirm { get; set; }

        public ServerConnectViewModel ConnectViewModel => serverSelector.ViewModel;

        /// <summary>
        /// A missing archives view model counts as having no error, through the null-conditional.
        /// </summary>
        public bool IsArchivesListVisible => IsArchivesViewActive && string.IsNullOrEmpty(ProjectArchivesView.ViewModel?.ErrorMessage);

        public bool IsArchivesViewActive
        {
            get => isArchivesViewActive;
            // The navbar is updated before the local field. The two visibility properties are
            // computed, so their change notifications have to be raised by hand here.
            set
            {
                navbarViewModel.IsArchivesViewActive = value;
                Set(ref isArchivesViewActive, value);
                RaisePropertyChanged(() => IsArchivesListVisible);
                RaisePropertyChanged(() => IsProjectListViewVisible);
            }
        }
        public bool IsManageProjectsFormViewActive => isManageProjectsFormViewActive;

        public bool IsNavbarEnabled
        {
            get => isNavbarEnabled;
            set => Set(() => IsNavbarEnabled, ref isNavbarEnabled, value);
        }

        /// <summary>
        /// For example, after IndicateFatalError the list is hidden even while archives are
        /// inactive.
        /// </summary>
        public bool IsProjectListViewVisible => string.IsNullOrEmpty(ErrorMessage) && !IsArchivesViewActive;

        public DashboardNavbarViewModel NavbarViewModel => navbarViewModel;

        /// <summary>
        /// Handlers are attached straight to the navbar's event, so they are raised by the navbar
        /// instance itself.
        /// </summary>
        public event Action<PanelChangedEventArgs> SelectedPanelChanged
        {
            add => navbarViewModel.SelectedPanelChanged += value;
            remove => navbarViewModel.SelectedPanelChanged -= value;
        }

        public ProjectArchivesView ProjectArchivesView
        {
            get => projectArchivesView;
            set => Set(() => ProjectArchivesView, ref projectArchivesView, value);
        }

        public string ServerAddress
        {
            // Returns an empty string once the selector is gone, as it is after Cleanup.
            get => serverSelector?.ServerAddress ?? "";
            set
            {
                // The value is stored in the selector, not here, so the changing and changed
                // notifications are raised by hand around the write.
                RaisePropertyChanging("ServerAddress");
                serverSelector.ServerAddress = value;
                RaisePropertyChanged("ServerAddress");
            }
        }

        public string ErrorMessage
        {
            get => errorMessage;
            set
            {
                // IsProjectListViewVisible depends on this message, so it is notified as well.
                Set(ref errorMessage, value);
                RaisePropertyChanged(() => IsProjectListViewVisible);
            }
        }

        /// <summary>
        /// Sets the message and disables the navbar. onServerSelected later re-enables the navbar
        /// but leaves ErrorMessage unchanged.
        /// </summary>
        public void IndicateFatalError(string errorMessage)
        {
            ErrorMessage = errorMessage;
            IsNavbarEnabled = false;
        }

        public override void Cleanup()
        {
            ForgetLoginCommand = null;
            ManageLoginsCommand = null;

            // The handlers are removed before Uninit and before the selector is dropped, so no
            // selection event reaches this instance during or after teardown.
            serverSelector.InvalidServerSelected -= onInvalidServerSelected;
            serverSelector.ServerSelected -= onServerSelected;
            serverSelector.Uninit();
            serverSelector = null;
            navbarViewModel.Cleanup();
            navbarViewModel = null;
            projectArchivesView = null;
        }

        public void HandleSortDirectiveChange(string propertyName, ListSortDirection sortDirection)
            => navbarViewModel.RefreshSortingControl(propertyName, sortDirection);

        public void SelectServer() => serverSelector.Select();

        public void ShowAlerts()
        {
            navbarViewModel.ShowAlerts();
        }

        private void onInvalidServerSelected(string serverAddress)
        {
            navbarViewModel.AreAlertsVisible = false;
            // The resource format string is filled in with the address of the rejected server.
            IndicateFatalError(string.Format(RentaZoResourceManager.Instance.GetTrickyString("Dashboard.ErrorMessages.UnableToCommunicateWithServer", null), serverAddress));
            RaisePropertyChanged("ServerAddress");
        }

        private bool onServerSelected(string serverAddress)
        {
            IsNavbarEnabled = true;
            RaisePropertyChanged("ServerAddress");
            return true;
        }

        /// <summary>
        /// This only hides the alerts in the navbar; the alert data itself is not touched.
        /// </summary>
        private void closeAlerts(EventArgs args) => navbarViewModel.AreAlertsVisible = false;
    }
}
