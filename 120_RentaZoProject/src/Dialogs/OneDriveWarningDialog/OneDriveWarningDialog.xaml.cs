/*
 * Code-behind for the warning window: the constructor builds the view model, subscribes to its
 * got-it event, binds it as DataContext and localizes the window's texts from this assembly's
 * resources. When the event fires, the dialog saves the checkbox choice, reports success and
 * closes. Pressing the left mouse button lets the user drag the window.
 */
using RentaZo.Common;
using System.Windows;
using System.Windows.Input;

namespace RentaZo.Project.Dialogs.OneDriveWarningDialog
{
    /// <summary>
    /// Interaction logic for OneDriveWarningDialog.xaml
    /// </summary>
    public partial class OneDriveWarningDialog : Window
    {
        /// <summary>
        /// The as-cast yields null whenever DataContext holds nothing or another type, as in the
        /// designer.
        /// </summary>
        private OneDriveWarningDialogViewModel ViewModel => DataContext as OneDriveWarningDialogViewModel;

        public OneDriveWarningDialog()
        {
            this.InitializeComponent();

            // In the designer the constructor stops here, so no view model is bound and no texts
            // are localized.
            if (Controls.WPFDesignHelper.IsDesigning())
            {
                return; // Working around design issues
            }
            
            var newViewModel = new OneDriveWarningDialogViewModel();
            newViewModel.GotItButtonPressed += OnGotItButtonPressed;
            DataContext = newViewModel;

            Controls.ControlLocalizer.Instance.SetAllWPFTexts(
                System.Reflection.Assembly.GetExecutingAssembly(),
                this);
        }

        private void OnGotItButtonPressed()
        {
            if (DataContext is OneDriveWarningDialogViewModel viewModel)
            {
                viewModel.SaveDontShowState();
            }

            // Setting DialogResult requires the window to have been opened with ShowDialog, which
            // then returns true; Close follows it.
            DialogResult = true;
            Close();
        }

        private void onMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }
    }
}
