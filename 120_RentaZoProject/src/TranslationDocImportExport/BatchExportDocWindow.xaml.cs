/*
 * Shows the batch export dialog, with the view model passed in as its data context and its texts
 * localized. When the window closes without a successful result, it marks the batch canceled and
 * clears the export paths of the current and every later unit.
 */
using System.Windows;
using System.ComponentModel;
using RentaZo.Controls;
using System.Reflection;

namespace RentaZo.Project.TranslationDocImportExport
{
    public partial class BatchExportDocWindow : Window
    {
        /// <summary>Initializes the Window.</summary>
        public BatchExportDocWindow(BatchExportDocViewModel vm)
        {
            this.InitializeComponent();

            this.DataContext = vm;
            ControlLocalizer.Instance.SetAllWPFTexts(Assembly.GetExecutingAssembly(), this);
        }

        private void DataWindow_Closing(object sender, CancelEventArgs e)
        {
            // Only the final Export sets Successful before closing, so any other way of closing
            // the window counts as a cancel.
            if ((DataContext as BatchExportDocViewModel).Result != BatchExportResult.Successful)
            {
                (DataContext as BatchExportDocViewModel).Result = BatchExportResult.Canceled;
                (DataContext as BatchExportDocViewModel).ResetExporthPathsForCanceledUnits();
            }
        }
    }
}
