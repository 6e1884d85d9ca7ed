/*
 * A WinForms dialog that wraps a RowFilterControl. Its Settings property reads and writes the
 * control's RowFilterOptions directly, so the value read after OK is whatever the control holds at
 * that moment. OK and Cancel set DialogResult explicitly before closing, and F1 opens the same
 * help page as the Help button.
 */
using System;
using System.Windows.Forms;
using RentaZo.Controls;
using System.Reflection;
using RentaZo.Common;

namespace RentaZo.Translation.MiscTools
{
	public partial class PreTranslateUntilGotoNextSettingsForm : Form
	{
		public PreTranslateUntilGotoNextSettingsForm()
		{
			InitializeComponent();
			ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);
            // This call runs after localization.
            rowFilterControl1.SetIncludeTopicsWithComments();
		}

		public RowFilterOptions Settings
		{
			get { return rowFilterControl1.Settings; }
			set { rowFilterControl1.Settings = value; }
		}

		private void btnHelp_Click(object sender, EventArgs e)
		{
			RentaZo.Controls.HelpHelper.ShowHelp("specify-segment-status.html");
		}

		private void PreTranslateUntilGotoNextSettingsForm_KeyDown(object sender, KeyEventArgs e)
        {
            // F1 reaches the form because the designer enables KeyPreview.
            if (e.KeyData == Keys.F1)
            {
                btnHelp_Click(null, null);
            }
        }

		private void btnOK_Click(object sender, EventArgs e)
		{
			DialogResult = DialogResult.OK;
			Close();
		}

		private void btnCancel_Click(object sender, EventArgs e)
		{
			DialogResult = DialogResult.Cancel;
			Close();
		}
	}
}
