/*
 * Loads the automatic lookup and insertion settings from `LookupSettings.Instance` into the
 * dialog, lets the user change them, and writes them back only when OK is clicked; Cancel simply
 * closes. Checkbox changes call `setControlStates`, which enables or disables dependent controls
 * in a chain. A warning label appears when the minimum fragment coverage is below the
 * fragment-assembly `MinCoverage`. That check is redone when the value changes, when the box loses
 * focus and when the mouse enters OK.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using RentaZo.Controls;
using RentaZo.Controls.Application.UserSettings;
using RentaZo.Translation.MiscTools;
using RentaZo.TranslationEnvironment.TMPlugin;

namespace RentaZo.Translation
{
    public partial class AutoLookupInsertForm : Form
    {
        public AutoLookupInsertForm()
        {
            InitializeComponent();
            ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);
            fillForm();
        }

        private void fillForm()
        {
            // Numeric values are clamped before assignment because `NumericUpDown.Value` throws
            // when given a number outside the control's Minimum..Maximum range.
            AutoInsertSettings settings = LookupSettings.Instance.AutoInsertSettings;
            cbAutoScan.Checked = settings.AutoScan;
            cbAutoInsert.Checked = settings.InsertOnConfirm;
            cbAutoInsertUntilGotonext.Checked = settings.AutoInsertFurtherUntilGotoNext;

            // 40..101 matches the range of `numTMLimit`; for example, a stored 30 is shown as 40
            // and is saved as 40 if OK is clicked.
            int tmLimit = settings.AutoInsertTMLimit;
            if (tmLimit < 40)
                tmLimit = 40;
            if (tmLimit > 101)
                tmLimit = 101;
            numTMLimit.Value = tmLimit;

            cbTMPluginLookup.Checked = settings.AutoInsertTMPlugin;
            // The plugin option can be used only when at least one plugin director exists and grid
            // lookup of TM plugins is on. Its checked state is still loaded here and saved on OK
            // even while it is disabled.
            if (TMPluginManager.Instance.Directors.Count == 0 || !LookupSettings.Instance.TMPluginGridLookup)
                cbTMPluginLookup.Enabled = false;
            else
                cbTMPluginLookup.Enabled = true;

            cbInsertMT.Checked = settings.AutoInsertMT;
            cbInsertFragAss.Checked = settings.AutoInsertFragment;

            // 0..100 is the default range of a `NumericUpDown` that sets no limits, which applies
            // to `numFragassLimit`.
            int fragmentLimit = settings.AutoInsertFragmentLimit;
            if (fragmentLimit < 0)
                fragmentLimit = 0;
            if (fragmentLimit > 100)
                fragmentLimit = 100;
            numFragassLimit.Value = fragmentLimit;

            cbCopySource.Checked = settings.AutoInsertCopySource;
            setControlStates();
        }

        private void setControlStates()
        {
            cbAutoInsert.Enabled = cbAutoScan.Checked;
            // The group requires auto-insert to be both checked and enabled, so unchecking
            // auto-scan greys out the whole group even while auto-insert stays checked.
            groupAIOptions.Enabled = cbAutoInsert.Checked && cbAutoInsert.Enabled;
            cbAutoInsertUntilGotonext.Enabled = cbAutoInsert.Checked;
        }

        private void btnHelp_Click(object sender, EventArgs e)
        {
            HelpHelper.ShowHelp("Automatic-lookup-and-insertion.html");
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // Every field is copied from the controls, and then the object is assigned back
            // through the setter.
            AutoInsertSettings settings = LookupSettings.Instance.AutoInsertSettings;
            settings.AutoScan = cbAutoScan.Checked;
            settings.InsertOnConfirm = cbAutoInsert.Checked;
            settings.AutoInsertFurtherUntilGotoNext = cbAutoInsertUntilGotonext.Checked;
            settings.AutoInsertTMLimit = (int)numTMLimit.Value;
            settings.AutoInsertTMPlugin = cbTMPluginLookup.Checked;
            settings.AutoInsertMT = cbInsertMT.Checked;
            settings.AutoInsertFragment = cbInsertFragAss.Checked;
            settings.AutoInsertFragmentLimit = (int)numFragassLimit.Value;
            settings.AutoInsertCopySource = cbCopySource.Checked;
            LookupSettings.Instance.AutoInsertSettings = settings;
            Close();
        }

        private void cbAutoScan_CheckedChanged(object sender, EventArgs e)
        {
            setControlStates();
        }

        private void cbAutoInsert_CheckedChanged(object sender, EventArgs e)
        {
            setControlStates();
        }

        private void AutoLookupInsertForm_KeyDown(object sender, KeyEventArgs e)
        {
            // The form receives F1 before its child controls because `KeyPreview` is set in
            // `InitializeComponent`.
            if (e.KeyData == Keys.F1)
                btnHelp_Click(null, null);
        }

        private void linkGoToNextSettings_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // The "Go to next" settings are saved as soon as that nested dialog returns OK,
            // whether this dialog is later confirmed or cancelled.
            using (PreTranslateUntilGotoNextSettingsForm form = new PreTranslateUntilGotoNextSettingsForm())
            {
                form.Settings = GotoNextOptions.Instance.GoToNextSettings;
                if (form.ShowDialog(this) == DialogResult.OK)
                {
                    GotoNextOptions.Instance.GoToNextSettings = form.Settings;
                    GotoNextOptions.Instance.Save();
                }
            }
        }

        private void numFragassLimit_ValueChanged(object sender, EventArgs e)
        {
            // For example, with `MinCoverage` 60 and a value of 50, the label is shown, because
            // the higher threshold overrides this value.
            lab_CoverageSettingOverriden.Visible = numFragassLimit.Value < (decimal)TheFragmentAssemblySettings.GetSettings().MinCoverage;
        }

        private void numFragassLimit_Leave(object sender, EventArgs e)
        {
            numFragassLimit_ValueChanged(sender, null);
        }

        private void btnOK_MouseEnter(object sender, EventArgs e)
        {
            // This refreshes the warning just before OK can be clicked, on top of the refreshes
            // from `ValueChanged` and `Leave`.
            numFragassLimit_ValueChanged(sender, null);
        }
    }
}
