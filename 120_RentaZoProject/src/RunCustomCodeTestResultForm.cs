using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;

namespace RentaZo.Project
{
    /// <summary>Written from its callers (no part holds it): shows how the custom code test ended (exit code, timeout, missing output) and opens the folder the output was copied to.</summary>
    public class RunCustomCodeTestResultForm : Form
    {
        private readonly string outputDirectory;

        public RunCustomCodeTestResultForm(RunCustomCodeTestResult result, bool shouldHaveOutput)
        {
            Text = "Custom code test";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new System.Drawing.Size(480, 110);

            outputDirectory = result?.OutputDirectory;

            var lblResult = new Label { Text = getResultText(result, shouldHaveOutput), AutoSize = false, Location = new System.Drawing.Point(12, 12), Size = new System.Drawing.Size(456, 50) };
            var btnOpenFolder = new Button { Text = "Open folder", Location = new System.Drawing.Point(12, 75), Width = 120, Visible = !string.IsNullOrEmpty(outputDirectory) && Directory.Exists(outputDirectory) };
            var btnClose = new Button { Text = "Close", DialogResult = DialogResult.OK, Location = new System.Drawing.Point(390, 75), Width = 78 };

            btnOpenFolder.Click += onOpenFolderClick;

            Controls.AddRange(new Control[] { lblResult, btnOpenFolder, btnClose });
            AcceptButton = btnClose;
            CancelButton = btnClose;
        }

        private static string getResultText(RunCustomCodeTestResult result, bool shouldHaveOutput)
        {
            if (result == null)
                return "The custom code test gave no result.";
            if (result.TimedOut)
                return "The custom code did not finish within the timeout and was stopped.";
            if (result.MissingOutput)
                return string.Format("The custom code finished (exit code {0}) but wrote no output file.", result.ExitCode);
            if (result.ExitCode != 0)
                return string.Format("The custom code failed with exit code {0}.", result.ExitCode);
            if (shouldHaveOutput && !string.IsNullOrEmpty(result.OutputDirectory))
                return string.Format("The custom code finished successfully. Its output was copied to:\n{0}", result.OutputDirectory);
            return "The custom code finished successfully.";
        }

        private void onOpenFolderClick(object sender, EventArgs e)
        {
            Process.Start(new ProcessStartInfo(outputDirectory) { UseShellExecute = true });
        }
    }
}
