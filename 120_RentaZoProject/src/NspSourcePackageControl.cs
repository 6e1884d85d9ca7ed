/*
 * Lets the user choose a handoff package, checks it and shows whether it can be used.
 * SetAndCheckFilePath either opens the package chooser or reads a given file. It then stores the
 * result, updates the path box and problem label, and raises OptionsChanged. ConfigurationOK and
 * PackageCheckResult expose the outcome to the host.
 */
using System;
using System.IO.Abstractions;
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.Project.HandoffDelivery;
using RentaZo.Project.HandoffDelivery.ResourceImporters;
using RentaZo.Project.LogicAndData.HandoffDelivery;
using RentaZo.Project.ServerProject.PackageHub;

namespace RentaZo.Project
{
    public partial class NspSourcePackageControl : UserControl
    {
        public event EventHandler OptionsChanged;
        /// <summary>
        /// False when the last stored result was invalid or was an update package.
        /// </summary>
        private bool packageOk;
        private HandoffPackageCheckResult packageCheckResult;

        public NspSourcePackageControl()
        {
            InitializeComponent();

            Bridarix.Utils.GUI.ControlLocalizerBase.ControlLocalizer.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);
        }

        /// <summary>
        /// The path text alone is not enough: an invalid result leaves the earlier path in the box,
        /// so packageOk must also hold.
        /// </summary>
        public bool ConfigurationOK { get { return !string.IsNullOrEmpty(tbPackagePath.Text) && packageOk; } }
        public HandoffPackageCheckResult PackageCheckResult { get { return packageCheckResult; } }

        private void btnBrowse_Click(object sender, EventArgs e)
        {
            SetAndCheckFilePath();
        }

        /// <summary>
        /// A null or empty path opens the chooser, as the Browse button does. Any other value is
        /// read directly as a package file.
        /// </summary>
        public void SetAndCheckFilePath(string filePath = null)
        {
            HandoffPackageCheckResult checkResult = string.IsNullOrEmpty(filePath) ? HandoffPackageImportOnServerController.TryGetHandoffPackageInfo(this.ParentForm, false)
                : HandoffPackageReaderWithDelayedProgressForm.ReadPackageContent(this.ParentForm, filePath, new FileSystem(), new HandoffPackageSourceFactory());
            // A cancelled choice, or an invalid result without PackageInfo, keeps the package,
            // path box, message and state from before.
            if (!checkResult.IsValid && checkResult.PackageInfo == null)
                return;
            lblProblem.Visible = false;
            // Reset before each check of a new result.
            packageOk = true;
            packageCheckResult = checkResult;
            if (packageCheckResult.IsValid)
            {
                // An update package is still stored and its path shown, but ConfigurationOK turns
                // false.
                if (packageCheckResult.PackageInfo.UpdatePackage)
                {
                    lblProblem.Text = RentaZoResourceManager.Instance.GetString("ServerHandoffPackageImportController.UpdatePackage");
                    lblProblem.Visible = true;
                    packageOk = false;
                }

                tbPackagePath.Text = packageCheckResult.PackageFilePath;
            }
            else if (packageCheckResult.PackageInfo != null)
            {
                // The path box is not updated here, so it keeps any earlier path while the message
                // explains the failure.
                lblProblem.Text = RentaZoResourceManager.Instance.GetString("ServerHandoffPackageImportController.InvalidPackage");
                lblProblem.Visible = true;
                packageOk = false;
            }

            // Raised after every new result, including failed ones, so the host re-reads
            // ConfigurationOK.
            if (OptionsChanged != null)
                OptionsChanged(this, EventArgs.Empty);
        }
    }
}
