/*
 * Window for EditRegexLibraryViewModel: it localizes its texts, binds to the view model and gives
 * the view model a reference to itself.
 */
using RentaZo.CommonControls.WPF;
using System.Reflection;
using System.Windows;

namespace RentaZo.CommonControls.RegexAssistant
{
    /// <summary>
    /// Interaction logic for EditRegexLibraryDialog.xaml
    /// </summary>
    public partial class EditRegexLibraryDialog : Window
    {
        public EditRegexLibraryDialog(EditRegexLibraryViewModel viewModel)
        {
            InitializeComponent();
            ControlLocalizerExtensions.SetAllWPFTexts(this, Assembly.GetExecutingAssembly());
            DataContext = viewModel;
            viewModel.EditRegexLibraryDialog = this;
        }

        protected override void OnSourceInitialized(System.EventArgs e)
        {
            base.OnSourceInitialized(e);
            this.HideMinimizeAndMaximizeButtons();
        }

        private void BtnClose_Click(object sender, RoutedEventArgs e)
        {
            // Closes without setting DialogResult, so a caller using ShowDialog receives false.
            Close();
        }
    }
}
