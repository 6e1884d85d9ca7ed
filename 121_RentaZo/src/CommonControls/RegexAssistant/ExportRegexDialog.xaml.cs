/*
 * Shows a window that writes a given RegexLibrary to an XML file the user picks, optionally
 * without labels. The constructor sets the count text and the default button caption. The export
 * button opens a save dialog, saves on OK and closes the window. The checkbox handler swaps the
 * button caption and padding.
 */
using System.Windows;
using Microsoft.Extensions.DependencyInjection;
using RentaZo.CommonControls.RegexAssistant.Models;
using RentaZo.CommonControls.Telemetry;
using RentaZo.Common;
using RentaZo.Common.Telemetry.AppInsights;
using RentaZo.Utils.Gui;

namespace RentaZo.CommonControls.RegexAssistant
{
    [NonLocalized]
    public partial class ExportRegexDialog : Window
    {
        public static IRentazoTelemetryLogger TelemetryLogger => MSDependencyContainer.Instance.ServiceProvider.GetService<IRentazoTelemetryLogger>();

        private readonly RegexLibrary regexLibrary;

        public ExportRegexDialog(RegexLibrary regexLibrary)
        {
            InitializeComponent();
            this.regexLibrary = regexLibrary;
            // More than one item gives the count-formatted text; one or zero items give the fixed
            // singular text, which shows no count.
            lbExport.Content = regexLibrary.CustomLibraryItemsSortedByName.Count > 1 ? string.Format(RentaZoResourceManager.Instance.GetString("ExportRegexDialog.lbExport.Text"), regexLibrary.CustomLibraryItemsSortedByName.Count) : RentaZoResourceManager.Instance.GetString("ExportRegexDialog.lbExport.Text.Singular");
            
            // Starts with the caption for the unchecked state.
            UpdateExportButton(false);
        }

        private void BtnExport_Click(object sender, RoutedEventArgs e)
        {
            using (var saveFileDialog = new System.Windows.Forms.SaveFileDialog())
            {
                saveFileDialog.Filter = "xml files (*.xml)|*.xml";
                saveFileDialog.RestoreDirectory = true;
                saveFileDialog.CheckFileExists = false;
                // The name offered by default; CheckFileExists is false, so a new file name is
                // accepted.
                saveFileDialog.FileName = "RegexLibrary.xml";

                if (saveFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    TelemetryLogger?.TrackEvent(new RegexAssistantExportEvent());
                    // The second argument is true while the remove-labels box is unchecked, so
                    // labels are kept unless it is ticked.
                    regexLibrary.Save(saveFileDialog.FileName, !cbRemoveLabels.IsChecked.Value);
                    // Only a confirmed save closes the window; cancelling the file dialog leaves
                    // it open.
                    Close();
                }
            }
        }

        private void CbRemoveLabels_Checked(object sender, RoutedEventArgs e)
        {
            // Passes the current state of the box, so the caption follows whatever value it now
            // holds.
            UpdateExportButton(cbRemoveLabels.IsChecked.Value);
        }

        private void UpdateExportButton(bool isChecked)
        {
            if(isChecked)
            {
                btnExport.Content = RentaZoResourceManager.Instance.GetString("ExportRegexDialog.btnExport.NoLabels.Text");
                // The remove-labels caption gets 5 units of horizontal padding, and the other
                // caption has none.
                btnExport.Padding = new Thickness(5, 0, 5, 0);
            }
            else
            {
                btnExport.Content = RentaZoResourceManager.Instance.GetString("ExportRegexDialog.btnExport.Text");
                btnExport.Padding = new Thickness(0);
            }
        }
    }
}
