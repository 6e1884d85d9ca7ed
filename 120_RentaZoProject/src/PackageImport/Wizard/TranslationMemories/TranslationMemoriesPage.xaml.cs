/*
 * Code-behind for the translation memories wizard page. Outside the designer it localizes its
 * texts at runtime. When its DataContext becomes a TranslationMemoriesPageViewModel, the page
 * hands itself to that view model through Page, so the view model can open the page's dialogs.
 * Both dialog methods show a modal window owned by the enclosing wizard and return null when the
 * user does not confirm.
 */
using System.Windows;

namespace RentaZo.Project.PackageImport.Wizard.TranslationMemories
{
    /// <summary>
    /// Interaction logic for TranslationMemoriesPage.xaml
    /// </summary>
    internal partial class TranslationMemoriesPage : WizardPage, ITranslationMemoriesPage
    {
        public TranslationMemoriesPage()
        {
            this.InitializeComponent();

            // Skipped at design time so the designer shows the XAML texts as written.
            if (!Controls.WPFDesignHelper.IsDesigning())
                Controls.ControlLocalizer.Instance.SetAllWPFTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);

            this.DataContextChanged += TranslationMemoriesPage_DataContextChanged;
        }

        private void TranslationMemoriesPage_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Other DataContext types are ignored and get no page reference.
            if (this.DataContext is TranslationMemoriesPageViewModel vm)
                vm.Page = this;
            
        }

        public ImportDialog.TranslationMemoryItem ShowImportIntoDialog(ImportTranslationMemoryControlViewModel controlViewModel)
        {
            var visual = new ImportDialog.ImportTranslationMemoryDialog(controlViewModel)
            {
                Owner = this.Wizard
            };

            // ShowDialog returns a nullable bool. Both null and false count as cancelled.
            if (!(visual.ShowDialog() ?? false))
                return null;

            return visual.Result;
        }

        public TMBulkActionResult ShowBulkImportIntoDialog(ImportTranslationMemoryControlViewModel controlViewModel, bool isRemote)
        {
            var visual = new BulkImport.BulkImportTranslationMemoriesDialog(controlViewModel, isRemote)
            {
                Owner = this.Wizard
            };

            if (!(visual.ShowDialog() ?? false))
                return null;

            return visual.Result;
        }
    }
}
