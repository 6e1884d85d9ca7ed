/*
 * Shows the statistics export dialog with the saved format and separator, copies the user's
 * choices back into the options and saves them to the preferences file.
 */
using System.Windows.Forms;
using RentaZo.Controls;

namespace RentaZo.Project.LogicAndData
{
    public static class StatisticsExportHelper
    {
        public static void ShowExportForm(Form ownerForm, StatisticsResultHandler resultHandler, StatisticsOptions options, string projectName)
        {
            using(var dlg = new StatisticsExportForm(resultHandler, projectName))
            {
                dlg.SetFormat(options.Format);
                dlg.SetSpearator(options.Comma);
                dlg.ShowDialog(ownerForm);
                // The values are read back and saved whatever DialogResult the dialog returned.
                options.Comma = dlg.Separator;
                options.Format = dlg.Format;
            }
            StatisticsPreferences.Save(options);
        }
    }
}
