/*
 * Modal settings dialog in which the user picks one engine from the list the external tool
 * reports. The constructor builds and localizes the controls and hides the Help button on hosts
 * without IEnvironment2. OnLoad asks the tool for engines and preselects one, and the OK button is
 * enabled only while an engine is selected. On closing with OK, the chosen name is written into
 * the Settings object passed in, which the director then serializes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using RentaZo.MTInterfaces;

namespace RentaZo.SlateDesktop
{
    internal partial class SlateDesktopOptionsForm : Form
    {
        /// <summary>
        /// The same object the caller passed in, changed in place on OK and left as is otherwise.
        /// </summary>
        public SlateDesktopOptions Settings { get; private set; }
        private readonly SlateDesktopCode implementation;
        private IEnvironment environment;

        internal SlateDesktopOptionsForm(SlateDesktopOptions settings, SlateDesktopCode implementation, IEnvironment env)
        {
            Settings = settings;
            environment = env;

            // Must come before localizeDialog and the Help-button code, which use the controls
            // created here.
            InitializeComponent();

            this.implementation = implementation;
            localizeDialog();

            // Hosts without IEnvironment2 cannot show help, so don't show the Help button for them.
            bool showHelpButton = isShowHelpSupported();
            btnHelp.Visible = showHelpButton;
            if (!showHelpButton)
            {
                // Zero width collapses the Help column so that OK and Cancel take the freed space.
                tlpMain.ColumnStyles[2].SizeType = SizeType.Absolute;
                tlpMain.ColumnStyles[2].Width = 0;
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            initEnginesDropdown();
            updateOKButtonState();
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);
            if (this.DialogResult == DialogResult.OK)
            {
                // cbEngine.Text is the selected engine name; OK cannot be pressed while it is
                // empty.
                Settings.GeneralSettings.SlateDesktopEngine = cbEngine.Text;
            }
        }

        private void localizeDialog()
        {
            this.Text = LocalizationHelper.Instance.GetResourceString("OptionsForm.Text");
            lblEngine.Text = LocalizationHelper.Instance.GetResourceString("OptionsForm.EngineLabel");
            
            // When the location file is missing, the text names the path where it was expected.
            lblExplanation.Text = implementation.SlateDesktopInstalled
                ? LocalizationHelper.Instance.GetResourceString("OptionsForm.ExplanationLabel")
                : String.Format(
                    LocalizationHelper.Instance.GetResourceString("OptionsForm.ExplanationLabelNotInstalled"),
                    SlateDesktopCode.GetLocationFilePath());

            btnOK.Text = LocalizationHelper.Instance.GetResourceString("OptionsForm.OKButton");
            btnCancel.Text = LocalizationHelper.Instance.GetResourceString("OptionsForm.CancelButton");
            btnHelp.Text = LocalizationHelper.Instance.GetResourceString("OptionsForm.HelpButton");
        }

        private void initEnginesDropdown()
        {
            List<string> engines = null;

            try
            {
                // Listing runs the external tool synchronously while the form loads; a null result
                // is treated as no engines.
                engines = new List<string>(implementation.ListSlateDesktopEngines() ?? new string[0]);
            }
            catch (MTException exception)
            {
                string caption = LocalizationHelper.Instance.GetResourceString("OptionsForm.UnexpectedError.Caption");
                // Errors raised through IErrorFactory arrive as MTException and are shown with
                // their own message; other exceptions are wrapped in the generic text below.
                // Either way the return leaves the dropdown empty, so OK stays disabled.
                MessageBox.Show(this, exception.Message, caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            catch (Exception exception)
            {
                string caption = LocalizationHelper.Instance.GetResourceString("OptionsForm.UnexpectedError.Caption");
                string message = String.Format(
                    LocalizationHelper.Instance.GetResourceString("OptionsForm.UnexpectedError.Message"),
                    exception.Message);
                MessageBox.Show(
                    this,
                    message,
                    caption,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
                return;
            }

            string savedEngine = Settings.GeneralSettings.SlateDesktopEngine;
            // Binding the list makes the combo box select its first item, which the branches below
            // override.
            cbEngine.DataSource = engines;
            // Example: a saved en-de found at position 2 selects that position. A saved name no
            // longer listed, with exactly one engine available, selects that one. Otherwise
            // nothing is selected and OK is disabled.
            int index = String.IsNullOrEmpty(savedEngine) ? -1 : engines.IndexOf(savedEngine);

            if (index != -1)
            {
                cbEngine.SelectedIndex = index;
            }
            else if (engines.Count == 1)
            {
                cbEngine.SelectedIndex = 0;
            }
            else
            {
                cbEngine.SelectedIndex = -1;
            }
        }

        private void updateOKButtonState()
        {
            btnOK.Enabled = !String.IsNullOrEmpty(cbEngine.Text);
        }

        private void cbEngine_SelectedIndexChanged(object sender, EventArgs e)
        {
            updateOKButtonState();
        }

        private void btnHelp_Click(object sender, EventArgs e)
        {
            (environment as IEnvironment2)?.ShowHelp("slate-desktop-plugin-settings.html");
        }

        private bool isShowHelpSupported()
        {
            // Checks by interface name through reflection; btnHelp_Click then casts to
            // IEnvironment2 to show the help page.
            return environment.GetType().GetInterface("IEnvironment2") != null;
        }
    }
}
