/*
 * Dialog code-behind that localizes its texts at run time and shows itself bound to a caller's
 * view model. Only a primary-button result writes the chosen options back through that model.
 */
using System.Threading.Tasks;
using RentaZo.Common;
using RentaZo.Controls;
using ModernWpf.Controls;

namespace RentaZo.ClientBackup.Wizard.Backup
{
    partial class BackupReferenceResourcesDialog
    {
        public BackupReferenceResourcesDialog()
        {
            InitializeComponent();
            
            if (!WPFDesignHelper.IsDesigning())
            {
                ControlLocalizer.Instance.SetAllWPFTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);
            }

            // ShowAsync replaces this scope-less model with the caller's model before the dialog
            // is shown.
            this.DataContext = new BackupReferenceResourcesDialogViewModel(null);
        }

        public async Task<ContentDialogResult> ShowAsync(BackupReferenceResourcesDialogViewModel viewModel) 
        {
            this.DataContext = viewModel;

            var result = await ShowAsync();

            if (result == ContentDialogResult.Primary)
            {
                viewModel.SetProjectScopeBackups();
            }

            return result;
        }
    }
}
