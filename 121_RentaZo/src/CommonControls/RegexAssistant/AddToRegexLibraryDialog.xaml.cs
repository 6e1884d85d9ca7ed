using RentaZo.CommonControls.WPF;
using System.Reflection;
using System.Windows;

namespace RentaZo.CommonControls.RegexAssistant
{
    /// <summary>
    /// The dialog that adds the assistant's regex to the custom library (not in the first commit; written from
    /// RegexAssistantDialogViewModel and AddToRegexLibraryDialogViewModel, in the style of the other regex dialogs).
    /// </summary>
    public partial class AddToRegexLibraryDialog : Window
    {
        public AddToRegexLibraryDialog(AddToRegexLibraryDialogViewModel viewModel)
        {
            InitializeComponent();
            ControlLocalizerExtensions.SetAllWPFTexts(this, Assembly.GetExecutingAssembly());
            DataContext = viewModel;
            viewModel.AddToRegexLibraryDialog = this;
        }

        protected override void OnSourceInitialized(System.EventArgs e)
        {
            base.OnSourceInitialized(e);
            this.HideMinimizeAndMaximizeButtons();
        }
    }
}
