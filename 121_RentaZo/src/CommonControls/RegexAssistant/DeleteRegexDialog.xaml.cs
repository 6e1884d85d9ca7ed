/*
 * Window for DeleteRegexDialogViewModel: it localizes its texts, binds to the view model and hands
 * itself over, so the view model's Delete can set DialogResult and close it.
 */
using RentaZo.CommonControls.WPF;
using System.Reflection;
using System.Windows;

namespace RentaZo.CommonControls.RegexAssistant
{
    /// <summary>
    /// Interaction logic for DeleteRegexDialog.xaml
    /// </summary>
    public partial class DeleteRegexDialog : Window
    {
        public DeleteRegexDialog(DeleteRegexDialogViewModel viewModel)
        {
            InitializeComponent();
            ControlLocalizerExtensions.SetAllWPFTexts(this, Assembly.GetExecutingAssembly());
            DataContext = viewModel;
            viewModel.DeleteRegexDialog = this;
        }

        protected override void OnSourceInitialized(System.EventArgs e)
        {
            base.OnSourceInitialized(e);
            // OnSourceInitialized is the first point at which the native window handle exists.
            this.HideMinimizeAndMaximizeButtons();
        }
    }
}
