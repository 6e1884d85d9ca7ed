/*
 * Code-behind for the wizard page where the new TM name and folder are entered. Its handlers write
 * straight into the BatchImportWizardNewTmCreationPageViewModel set as DataContext, so the
 * DataContext must be that type.
 */
namespace RentaZo.TranslationMemory.GUI.Import
{
    using RentaZo.Controls;
    using RentaZo.Controls.WPF;
    using RentaZo.Utils.Gui.CommonControls;
    using System;
    using System.Reflection;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;

    public partial class BatchImportWizardNewTmCreationPageView : UserControl
    {
        public BatchImportWizardNewTmCreationPageView()
        {
            InitializeComponent();

            // Localized texts are applied only at run time, not in the designer.
            if (!WPFDesignHelper.IsDesigning())
            {
                ControlLocalizer.Instance.SetAllWPFTexts(Assembly.GetExecutingAssembly(), this);
            }
        }

        public void ButtonSelectPathClicked(object sender, RoutedEventArgs e)
        {
            using (OpenFolderDialog dialog = new OpenFolderDialog())
            {
                dialog.InitialFolder = (this.DataContext as BatchImportWizardNewTmCreationPageViewModel).NewTmPath;
                // The dialog is shown modal to the native handle of the hosting WPF window, and
                // the chosen folder replaces NewTmPath only when the user confirms with OK.
                var w = Window.GetWindow(this);
                var wWHwnd = WpfWindowHelper.GetNativeWindow(w);
                if (dialog.ShowDialog(wWHwnd) == System.Windows.Forms.DialogResult.OK)
                {
                    (this.DataContext as BatchImportWizardNewTmCreationPageViewModel).NewTmPath = dialog.SelectedPath;
                }
            }
        }

        /// <summary>
        /// Copies the text on every key release, so the view model sees the name while the user
        /// types, not only when focus leaves.
        /// </summary>
        private void NewTmNameTextBox_KeyUp(object sender, KeyEventArgs e)
        {
            (this.DataContext as BatchImportWizardNewTmCreationPageViewModel).NewTmName = (sender as TextBox).Text;
        }

        /// <summary>
        /// Trims leading and trailing whitespace once editing ends, since the KeyUp handler passes
        /// the text on untrimmed.
        /// </summary>
        private void NewTmNameTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            (this.DataContext as BatchImportWizardNewTmCreationPageViewModel).NewTmName
                = (this.DataContext as BatchImportWizardNewTmCreationPageViewModel).NewTmName.Trim();
        }
    }
}
