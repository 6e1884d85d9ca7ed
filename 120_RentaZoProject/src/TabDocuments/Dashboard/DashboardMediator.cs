/*
 * Coordinates the dashboard's navbar, project list, project list manager and server selector by
 * hooking handlers onto whichever instances are assigned to its properties. Each setter unhooks
 * the old instance and hooks the new one, and the handlers pass changes across. Navbar view-model
 * events drive the list's look, filtering and sorting. List events update the navbar's sort
 * control and layout. Server selector events clear the list, mark it busy and readdress the
 * navbar. Sort and look choices are written to UserApplicationData as they change, and Initialize
 * applies the saved look once ProjectList is set.
 */
using Bridarix.Utils;
using RentaZo.Common;
using RentaZo.Common.Telemetry;
using RentaZo.Controls;
using RentaZo.Controls.Application.UserSettings;
using RentaZo.Project.ProjectList;
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace RentaZo.Project.TabDocuments.Dashboard
{
    internal class DashboardMediator
    {
        public IErrorMessageHandler ErrorMessageHandler
        {
            get { return errorMessageHandler; }
            set { errorMessageHandler = value; }
        }

        /// <summary>
        /// Changing the navbar first moves the view-model subscriptions from the old view model to
        /// the new one, which also aligns the new view model with the current list. It then moves
        /// the navbar's own event subscriptions. Assigning the same instance does nothing, so
        /// handlers are never added twice.
        /// </summary>
        public DashboardNavbarView Navbar
        {
            get { return navbar; }
            set
            {
                if (navbar != value)
                {
                    handleNavbarViewModelChange(navbar?.ViewModel, value?.ViewModel);
                    deregisterNavbarEventHandlers();
                    navbar = value;
                    registerNavbarEventHandlers();
                }
            }
        }

        /// <summary>
        /// There is no equality check here, but reassigning the same list deregisters before
        /// registering, so its handlers still end up attached once. Setting the list neither
        /// reapplies the saved look nor re-tailors an already attached navbar; Initialize does the
        /// former.
        /// </summary>
        public IProjectList ProjectList
        {
            get { return projectList; }
            set
            {
                deregisterProjectListEventHandlers();
                projectList = value;
                registerProjectListEventHandlers();
            }
        }

        /// <summary>
        /// The manager's refresh event is what triggers the navbar's search metadata update and the
        /// re-sort in onProjectListRefreshed.
        /// </summary>
        public ProjectListManager ProjectListManager
        {
            get { return projectListManager; }
            set
            {
                deregisterProjectListManagerEventHandlers();
                projectListManager = value;
                registerProjectListManagerEventHandlers();
            }
        }

        /// <summary>
        /// The selector's current address is copied at assignment, so sort preferences and search
        /// metadata have a server before the first ServerSelected event. Assigning null keeps the
        /// previous address.
        /// </summary>
        public RentaZo.Controls.ServerSelector.ServerSelectorWpfLogic ServerSelectorLogic
        {
            get { return serverSelectorLogic; }
            set
            {
                deregisterServerSelectorLogicEventHandlers();
                serverSelectorLogic = value;
                registerServerSelectorLogicEventHandlers();

                if (serverSelectorLogic != null)
                {
                    serverAddress = serverSelectorLogic.ServerAddress;
                }
            }
        }

        public void HandleAlertsPanelClosed()
        {
            if (navbar?.ViewModel != null)
            {
                navbar.ViewModel.AreAlertsVisible = false;
            }
        }

        /// <summary>
        /// Must run after ProjectList is assigned; with no list it does nothing.
        /// </summary>
        public void Initialize()
        {
            initializeProjectList();
        }

        private void onCancelSearch()
        {
            projectList?.Focus();
        }

        /// <summary>
        /// Column settings are taken from the list before its look changes. The new look is then
        /// stored as a byte, which initializeProjectList casts back to ProjectListLooks, and the
        /// user data is saved.
        /// </summary>
        private void onChangeProjectListLook(ProjectListLooks look)
        {
            if (projectList == null)
            {
                return;
            }

            if (projectList?.ColumnSettings != null)
            {
                UserApplicationData.Instance.DashboardPreferences.ProjectListColumnSettings = projectList.ColumnSettings;
            }

            projectList.Look = look;

            UserApplicationData.Instance.DashboardPreferences.ProjectListLayout = (byte) projectList.Look;
            UserApplicationData.Instance.saveUserAppData();
        }

        private void onFilteringPreferenceChanged(string searchExpression, string commonFilter)
        {
            projectListManager.FilterProjects(searchExpression, commonFilter);
        }

        /// <summary>
        /// Ends the busy state that onServerChangedValidating set for a remote server.
        /// </summary>
        private void onInvalidServerSelected(string serverAddress)
        {
            projectList.SetBusy(false);
        }

        private void onNavbarViewModelChanged(DashboardNavbarViewModel oldViewModel, DashboardNavbarViewModel newViewModel)
        {
            handleNavbarViewModelChange(oldViewModel, newViewModel);
        }

        private void onProjectListLayoutChanged(ProjectListLayouts oldLayout, ProjectListLayouts newLayout)
        {
            // Both the navbar and its view model are null-checked.
            navbar?.ViewModel?.AdaptToProjectListLayout(newLayout);
        }

        /// <summary>
        /// After the manager refreshes, the navbar's searchable metadata is rebuilt for the cached
        /// server and the navbar's current sort is reapplied, so a reload keeps the chosen order.
        /// Without a navbar view model neither step happens.
        /// </summary>
        private void onProjectListRefreshed()
        {
            if (navbar?.ViewModel == null)
            {
                return;
            }

            var vm = navbar.ViewModel;
            vm.UpdateSearchableMetas(serverAddress, projectList.Projects);
            projectList.Sort(vm.SortPropertyName, vm.SortBoxViewModel.SortDirection);
        }

        /// <summary>
        /// Sort changes arrive from two sides. One started in the list updates the navbar's sort
        /// control, and one started in the navbar (below) sorts the list. Both persist the choice
        /// first.
        /// </summary>
        private void onProjectListSortDirectiveChanged(string propertyName, ListSortDirection direction)
        {
            saveSortPreferences(propertyName, direction);
            navbar?.ViewModel?.RefreshSortingControl(propertyName, direction);
        }

        private void onNavbarSortDirectiveChanged(string propertyName, ListSortDirection direction)
        {
            saveSortPreferences(propertyName, direction);
            projectList?.Sort(propertyName, direction);
        }

        /// <summary>
        /// Runs before the server changes. The list is emptied, and for any server other than the
        /// local computer it is marked busy. It always returns true, so the change is never vetoed
        /// here.
        /// </summary>
        private bool onServerChangedValidating(string oldValue, string newValue)
        {
            projectList.Clear();
            if (!Defines.IsMyComputerUrl(newValue))
            {
                projectList.SetBusy(true);
            }

            return true;
        }

        /// <summary>
        /// The address is cached before the navbar is told, so later sort saves use the new server.
        /// The navbar update runs through the list's SyncInvoke, or through the main form's UI
        /// thread when there is no list.
        /// </summary>
        private bool onServerSelected(string serverAddress)
        {
            this.serverAddress = serverAddress;

            invokeActionOnProjectList(() => { navbar?.ViewModel?.HandleServerAddressChange(serverAddress); });

            return true;
        }

        /// <summary>
        /// Each register method attaches exactly the handlers that its matching deregister method
        /// removes. The setters call deregister while the old object is still in the field.
        /// </summary>
        private void deregisterNavbarEventHandlers()
        {
            if (navbar == null)
            {
                return;
            }

            navbar.SearchCancelled -= onCancelSearch;
            navbar.ViewModelChanged -= onNavbarViewModelChanged;
        }

        private void registerNavbarEventHandlers()
        {
            if (navbar == null)
            {
                return;
            }

            navbar.SearchCancelled += onCancelSearch;
            navbar.ViewModelChanged += onNavbarViewModelChanged;
        }

        private void deregisterProjectListEventHandlers()
        {
            if (projectList == null)
            {
                return;
            }

            projectList.LayoutChanged -= onProjectListLayoutChanged;
            projectList.SortDirectiveChanged -= onProjectListSortDirectiveChanged;
        }

        private void registerProjectListEventHandlers()
        {
            if (projectList == null)
            {
                return;
            }

            projectList.LayoutChanged += onProjectListLayoutChanged;
            projectList.SortDirectiveChanged += onProjectListSortDirectiveChanged;
        }

        private void deregisterProjectListManagerEventHandlers()
        {
            if (projectListManager == null)
            {
                return;
            }

            projectListManager.OnRefreshList -= onProjectListRefreshed;
        }

        private void registerProjectListManagerEventHandlers()
        {
            if (projectListManager == null)
            {
                return;
            }

            projectListManager.OnRefreshList += onProjectListRefreshed;
        }

        private void deregisterServerSelectorLogicEventHandlers()
        {
            if (serverSelectorLogic == null)
            {
                return;
            }

            serverSelectorLogic.InvalidServerSelected -= onInvalidServerSelected;
            serverSelectorLogic.ServerChangedValidating -= onServerChangedValidating;
            serverSelectorLogic.ServerSelected -= onServerSelected;
        }

        private void registerServerSelectorLogicEventHandlers()
        {
            if (serverSelectorLogic == null)
            {
                return;
            }

            serverSelectorLogic.InvalidServerSelected += onInvalidServerSelected;
            serverSelectorLogic.ServerChangedValidating += onServerChangedValidating;
            serverSelectorLogic.ServerSelected += onServerSelected;
        }

        /// <summary>
        /// Applies the look saved by onChangeProjectListLook.
        /// </summary>
        private void initializeProjectList()
        {
            if (projectList == null)
            {
                return;
            }

            projectList.Look = (ProjectListLooks) UserApplicationData.Instance.DashboardPreferences.ProjectListLayout;
        }

        /// <summary>
        /// Used both when the Navbar property changes and when the navbar swaps its own view model.
        /// Either argument may be null, so attaching a first view model and detaching the last one
        /// both work.
        /// </summary>
        private void handleNavbarViewModelChange(DashboardNavbarViewModel oldViewModel, DashboardNavbarViewModel newViewModel)
        {
            if (oldViewModel != null)
            {
                oldViewModel.ChangeProjectListLook -= onChangeProjectListLook;
                oldViewModel.FilteringPreferenceChanged -= onFilteringPreferenceChanged;
                oldViewModel.SortPreferenceChanged -= onNavbarSortDirectiveChanged;
            }

            if (newViewModel != null)
            {
                newViewModel.ChangeProjectListLook += onChangeProjectListLook;
                newViewModel.FilteringPreferenceChanged += onFilteringPreferenceChanged;
                newViewModel.SortPreferenceChanged += onNavbarSortDirectiveChanged;

                tailorNavbarToProjectList(newViewModel);
            }
        }

        /// <summary>
        /// Pushes the list's current look and layout into a newly attached view model, so the
        /// navbar starts out matching the list. With no list yet, the view model keeps its own
        /// state.
        /// </summary>
        private void tailorNavbarToProjectList(DashboardNavbarViewModel viewModel)
        {
            if (projectList == null)
            {
                return;
            }

            viewModel.IsTwoRowsViewSelected = projectList.Look == ProjectListLooks.TwoRowsItems;
            viewModel.AdaptToProjectListLayout(projectList.DisplayState.Layout);
        }

        /// <summary>
        /// Nothing is saved while the archived view is shown or when no property is named. The
        /// local computer and online servers keep separate slots: with a local serverAddress the
        /// pair goes to SortDirection and SortPropertyName, otherwise to the ForOnlineProjects
        /// pair. The user data is then saved.
        /// </summary>
        private void saveSortPreferences(string sortPropertyName, ListSortDirection sortDirection)
        {
            if (projectList.DisplayState.Archived)
            {
                return;
            }

            if (string.IsNullOrEmpty(sortPropertyName))
            {
                return;
            }

            if (Defines.IsMyComputerUrl(serverAddress))
            {
                UserApplicationData.Instance.DashboardPreferences.SortDirection = (byte) sortDirection;
                UserApplicationData.Instance.DashboardPreferences.SortPropertyName = sortPropertyName;
            }
            else
            {
                UserApplicationData.Instance.DashboardPreferences.SortDirectionForOnlineProjects = (byte) sortDirection;
                UserApplicationData.Instance.DashboardPreferences.SortPropertyNameForOnlineProjects = sortPropertyName;
            }

            UserApplicationData.Instance.saveUserAppData();
        }

        private void invokeActionOnProjectList(Action action)
        {
            if (projectList != null)
            {
                projectList.SyncInvoke(action);
            }
            else
            {
                UIThreadInvokeService.InvokeActionInMainFormIfNotInUIThread(action);
            }
        }

        private IErrorMessageHandler errorMessageHandler;
        private DashboardNavbarView navbar;
        private IProjectList projectList;
        private ProjectListManager projectListManager;
        /// <summary>
        /// Last server address from the selector, set at assignment and on each ServerSelected. It
        /// is read when saving sort preferences and when updating search metadata.
        /// </summary>
        private string serverAddress;
        private RentaZo.Controls.ServerSelector.ServerSelectorWpfLogic serverSelectorLogic;
    }
}
