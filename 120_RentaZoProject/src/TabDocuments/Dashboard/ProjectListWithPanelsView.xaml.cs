/*
 * Hosts the project list beside one side column that shows either project details or alerts.
 * SetSelectedPanel puts the chosen view in the column's host, creating its view model and view on
 * first use, and opens or closes column 1 with or without a storyboard. It then records the panel
 * and switches every project item to low-resolution display while a panel is open. Refresh pushes
 * the current selection into whichever panel is open; the alerts view model is disposed on each
 * refresh and rebuilt only when alerts are showing.
 */
using RentaZo.Common;
using RentaZo.Project.ManageProjects.Details;
using RentaZo.Project.ProjectArchives;
using RentaZo.Project.ProjectList;
using RentaZo.Project.TabDocuments.Dashboard.PM;
using RentaZo.Project.TabDocuments.Dashboard.PM.Alerts;
using System.Windows.Controls;
using System;
using System.Linq;
using System.Windows.Media.Animation;
using RentaZo.Utils.Gui;
using Microsoft.Extensions.DependencyInjection;

namespace RentaZo.Project.TabDocuments.Dashboard
{
    /// <summary>
    /// Interaction logic for ProjectListWithPanelsView.xaml
    /// </summary>
    [NonLocalized]
    public partial class ProjectListWithPanelsView : UserControl
    {
        /// <summary>
        /// Raised when the alerts view model reports its close button, with this control as the
        /// sender.
        /// </summary>
        public event EventHandler AlertsPanelClosed;

        /// <summary>
        /// Resolved from the service container in the constructor, before InitializeComponent runs.
        /// </summary>
        private readonly IAlertsViewModelFactory alertsViewModelFactory;

        private AlertsView alertsView;

        private IAlertsViewModel alertsViewModel;

        private ProjectDetailsView detailsView;

        private IProjectDetailsViewModel detailsViewModel;

        /// <summary>
        /// Holds the panel from the previous SetSelectedPanel call while the hide and show helpers
        /// run, which is how they tell whether the column is already open.
        /// </summary>
        private SidePanel shownPanel = SidePanel.None;

        public ProjectListWithPanelsView()
        {
            alertsViewModelFactory = MSDependencyContainer.Instance.ServiceProvider.GetRequiredService<IAlertsViewModelFactory>();
            InitializeComponent();
        }

        public ProjectListView ProjectListView
        {
            get { return projectListView; }
        }

        public void CleanUp()
        {
            cleanUpPanels();
            projectListView.Cleanup();
        }

        internal void Refresh()
        {
            // The alerts view model is disposed on every refresh, even when details are shown, so
            // the next alerts display builds a fresh one from the current project list.
            cleanupAlertsViewModel();
            if (shownPanel == SidePanel.Details)
            {
                // detailsViewModel is non-null here because showing the details panel created it.
                detailsViewModel.Apply(projectListView.SelectedProjects);
            }
            else if (shownPanel == SidePanel.Alerts)
            {
                refreshAlertsView();
            }
        }

        /// <summary>
        /// shownPanel is assigned only after hiding or showing, so those helpers compare against
        /// the old value; switching from Details to Alerts therefore swaps the hosted view without
        /// replaying the expand animation.
        /// </summary>
        public void SetSelectedPanel(SidePanel panel, bool animate)
        {
            if (panel == SidePanel.None)
            {
                hideSidePanel(animate);
            }
            else
            {
                showSpecificPanel(panel, animate);
            }
            shownPanel = panel;
            foreach (var item in projectListView.Projects)
            {
                item.IsLowResolutionDisplayActive = shownPanel != SidePanel.None;
            }
        }


        private void alertsViewModel_CloseClicked()
        {
            AlertsPanelClosed?.Invoke(this, new EventArgs());
        }

        private void cleanupAlertsViewModel()
        {
            if (alertsViewModel == null) { return; }
            alertsViewModel.CloseClicked -= alertsViewModel_CloseClicked;
            alertsViewModel.Dispose();
            alertsViewModel = null;
        }

        private void cleanUpPanels()
        {
            alertsViewModel?.Cleanup();
            detailsViewModel?.Cleanup();
        }

        private void hideSidePanel(bool animate)
        {
            if (this.shownPanel == SidePanel.None) { return; }

            if (animate)
            {
                // Column 1 holds the side panel; it collapses to zero star width, either through
                // the collapseSidePanel storyboard resource or immediately.
                gridRoot.ColumnDefinitions[1].BeginStoryboard((Storyboard)this.Resources["collapseSidePanel"]);
            }
            else
            {
                this.gridRoot.ColumnDefinitions[1].Width = new System.Windows.GridLength(0, System.Windows.GridUnitType.Star);
            }
        }

        private void refreshAlertsView()
        {
            if (alertsViewModel == null)
            {
                // Created from the full project list and then given the current selection on each
                // refresh; the close handler is attached once per instance and detached in
                // cleanupAlertsViewModel.
                alertsViewModel = alertsViewModelFactory.CreateAlertsViewModel(projectListView.Projects);
                alertsViewModel.CloseClicked += alertsViewModel_CloseClicked;
            }


            alertsViewModel.SelectedProjects = projectListView.SelectedProjects.ToList();

            if (alertsView == null)
            {
                alertsView = new AlertsView();
            }
            // The AlertsView instance is kept and only rebound, because Refresh may have replaced
            // the view model behind it.
            alertsView.DataContext = alertsViewModel;
        }

        private void refreshDetailsView()
        {
            if (detailsViewModel == null)
            {
                detailsViewModel = MSDependencyContainer.Instance.ServiceProvider.GetRequiredService<IProjectDetailsViewModel>();
            }
            detailsViewModel.Apply(projectListView.SelectedProjects);

            if (detailsView == null)
            {
                detailsView = new ProjectDetailsView() { DataContext = detailsViewModel };
            }
        }

        private void showSpecificPanel(SidePanel panel, bool animate)
        {
            if (panel == SidePanel.Details)
            {
                refreshDetailsView();
                alertsDetailsArea.Child = detailsView;
            }
            else
            {
                refreshAlertsView();
                alertsDetailsArea.Child = alertsView;
            }

            showSidePanel(animate);
        }

        private void showSidePanel(bool animate)
        {
            if (this.shownPanel != SidePanel.None) { return; }

            if (animate)
            {
                gridRoot.ColumnDefinitions[1].BeginStoryboard((Storyboard)this.Resources["expandSidePanel"]);
            }
            else
            {
                // A one-star width opens the panel at once; the expandSidePanel storyboard is the
                // animated route.
                this.gridRoot.ColumnDefinitions[1].Width = new System.Windows.GridLength(1, System.Windows.GridUnitType.Star);
            }
        }
    }
}
