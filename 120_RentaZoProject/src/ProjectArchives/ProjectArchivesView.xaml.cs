/*
 * Code-behind for the archive list view. SetViewModel binds a view model and wires the list's
 * sort-preference event and the view model's PropertyChanged to it, and CleanUp detaches both.
 * While bound, the list's context menu is enabled only when the view model has no error message.
 */
using System.ComponentModel;
using System.Windows.Controls;
using RentaZo.Controls.WPF;
using RentaZo.Utils.Gui;

namespace RentaZo.Project.ProjectArchives
{
    /// <summary>
    /// Interaction logic for ProjectArchivesView.xaml
    /// </summary>
    [NonLocalized]
    public partial class ProjectArchivesView : UserControl
    {
        private ProjectArchivesViewModel viewModel;

        public ProjectArchivesView()
        {
            InitializeComponent();
        }

        public ProjectArchivesViewModel ViewModel => viewModel;

        public void SetViewModel(ProjectArchivesViewModel viewModel)
        {
            // A null view model is rejected before anything is assigned, because the event wiring
            // below dereferences it.
            if (viewModel == null)
            {
                throw new System.ApplicationException("ProjectArchivesViewModel can not be NULL.");
            }

            this.viewModel = viewModel;
            DataContext = viewModel;

            hlvFileList.HierarchicalListViewSortPreferenceChanged += viewModel.OnSortPreferenceChanged;
            viewModel.PropertyChanged += onVMPropertyChanged;
        }

        /// <summary>
        /// Can be called before SetViewModel: the list is cleaned up either way, and handlers are
        /// removed only if a view model was set.
        /// </summary>
        public void CleanUp()
        {
            hlvFileList.CleanUp();
            if (viewModel != null)
            {
                hlvFileList.HierarchicalListViewSortPreferenceChanged -= viewModel.OnSortPreferenceChanged;
                viewModel.PropertyChanged -= onVMPropertyChanged;
            }
        }

        public void SetContextMenu(ContextMenu contextMenu)
        {
            hlvFileList.ContextMenu = contextMenu;
        }

        private void onVMPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only ErrorMessage changes are acted on; other property notifications are ignored.
            if(e.PropertyName.Equals(nameof(ViewModel.ErrorMessage)))
            {
                // A null or empty ErrorMessage enables the menu; any other text disables it.
                hlvFileList.ContextMenu.IsEnabled = string.IsNullOrEmpty(ViewModel.ErrorMessage);
            }
        }
    }
}
