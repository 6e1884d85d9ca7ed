/*
 * Code-behind for the project manager dashboard, which hands most work to the embedded project
 * list and side-panel control. SetViewModel wires the view model: it supplies a Yes/No message box
 * as the confirm callback, passes in the archives view and subscribes to panel-change requests.
 * CleanUp later removes that subscription through the DataContext. On load, the panel saved in
 * user preferences is restored without animation, and the right edge of the logins button is
 * reported to the view model.
 */
using RentaZo.Controls.Application.UserSettings;
using RentaZo.Project.ManageProjects.Details;
using RentaZo.Project.ProjectArchives;
using RentaZo.Project.ProjectList;
using RentaZo.Utils.Gui;
using System;
using System.Windows;
using System.Windows.Controls;

namespace RentaZo.Project.TabDocuments.Dashboard.PM
{
    [NonLocalized]
    public partial class PMDashboardView : UserControl
    {
        /// <summary>
        /// Handlers go straight onto the inner control's event, so subscribers receive that inner
        /// control as the sender.
        /// </summary>
        public event EventHandler AlertsPanelClosed
        {
            add
            {
                projectListAndPanels.AlertsPanelClosed += value;
            }
            remove
            {
                projectListAndPanels.AlertsPanelClosed -= value;
            }
        }

        public DashboardNavbarView Navbar { get { return navbar; } }

        public IProjectList ProjectList { get { return projectListAndPanels.ProjectListView; } }

        public PMDashboardView()
        {
            InitializeComponent();
        }

        public void CleanUp()
        {
            cleanUpViewModel();
            navbar.CleanUp();
            projectListAndPanels.CleanUp();
        }

        public void HandleSelectionChange()
        {
            projectListAndPanels.Refresh();
        }

        public void OnListRefresh()
        {
            projectListAndPanels.Refresh();
        }

        public void OnSelectedPanelChanged(PanelChangedEventArgs args)
        {
            projectListAndPanels.SetSelectedPanel(args.PanelToShow, animate:true);
        }

        public void SetViewModel(PMDashboardViewModel viewModel)
        {
            // The confirm callback returns true only when the user picks Yes; closing the box any
            // other way counts as No.
            viewModel.Confirm = (message, caption) => MessageBox.Show(message, caption, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes;
            viewModel.ProjectArchivesView = projectArchivesView;
            viewModel.SelectedPanelChanged += OnSelectedPanelChanged;

            DataContext = viewModel;
        }

        private void onLoaded(object sender, RoutedEventArgs e)
        {
            configureSearchBoxWidth();
            SidePanel panelToShow = (SidePanel) UserApplicationData.Instance.DashboardPreferences.ShownPanel;
            // Restoring without animation makes the saved panel appear already open or closed when
            // the view first shows.
            projectListAndPanels.SetSelectedPanel(panelToShow, animate: false);
        }

        private void cleanUpViewModel()
        {
            PMDashboardViewModel viewModel = DataContext as PMDashboardViewModel;
            if (viewModel == null) { return; }
            viewModel.SelectedPanelChanged -= OnSelectedPanelChanged;
        }

        private void configureSearchBoxWidth()
        {
            // Returns early if SetViewModel has not run yet.
            PMDashboardViewModel viewModel = DataContext as PMDashboardViewModel;
            if (viewModel == null) { return; }
            // The screen position of the button's top-left corner plus its width gives its right
            // edge; a button at screen X 800 that is 120 wide yields 920.
            Point upperRightCorner = btnManageLogins.PointToScreen(new Point(0, 0d));
            viewModel.AccountsControlRight = upperRightCorner.X + btnManageLogins.ActualWidth;
        }
    }

}
