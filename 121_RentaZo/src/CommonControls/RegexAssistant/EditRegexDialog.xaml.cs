/*
 * Hosts the regex edit form, binds it to EditRegexDialogViewModel and gives the view model a
 * reference for closing. The layout depends on whether the item has a replace pattern, using the
 * same null-or-empty test as ShowReplaceField.
 */
using RentaZo.CommonControls.WPF;
using System.Reflection;
using System.Windows;

namespace RentaZo.CommonControls.RegexAssistant
{
    /// <summary>
    /// Interaction logic for EditRegexDialog.xaml
    /// </summary>
    public partial class EditRegexDialog : Window
    {
        public EditRegexDialog(EditRegexDialogViewModel viewModel)
        {
            InitializeComponent();
            ControlLocalizerExtensions.SetAllWPFTexts(this, Assembly.GetExecutingAssembly());
            DataContext = viewModel;
            viewModel.EditRegexDialog = this;
            bool showReplaceField = !string.IsNullOrEmpty(viewModel.RegexLibraryItem.ReplaceRegex);
            SetContentAlignment(showReplaceField);
        }

        protected override void OnSourceInitialized(System.EventArgs e)
        {
            base.OnSourceInitialized(e);
            this.HideMinimizeAndMaximizeButtons();
        }

        private void SetContentAlignment(bool showReplaceField)
        {
            // With a replace pattern, the window starts at 490 high and cannot shrink below that,
            // and the last row takes the spare space. Without one, the height is 390 and the last
            // row sizes to its content.
            Height = MinHeight = showReplaceField ? 490 : 390;

            lastRow.Height = showReplaceField
                ? new System.Windows.GridLength(1, System.Windows.GridUnitType.Star)
                : new System.Windows.GridLength(1, GridUnitType.Auto);
        }
    }
}
