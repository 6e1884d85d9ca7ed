using System;
using System.Drawing;
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.Controls.Application.UserSettings;
using RentaZo.Utils.Gui;

namespace RentaZo.Translation
{
	/// <summary>
	/// The hit list filter settings of the lookup results pane (written from its caller: TranslationResultsControl
	/// opens it on a double click of the "display all hits" picture, then filters the hits again with the settings).
	/// OK stores the settings in the user's lookup settings.
	/// </summary>
	[NonLocalized]
	internal class TranslationHitsFilterForm : Form
	{
		private readonly CheckBox cbLimitTMHits = new CheckBox();
		private readonly NumericUpDown nudTMHitsLimit = new NumericUpDown();
		private readonly CheckBox cbCorpusWithoutTranslation = new CheckBox();
		private readonly CheckBox cbTBLongestMatch = new CheckBox();
		private readonly Label lblRoleWarning = new Label();
		private readonly Button btnOK = new Button();
		private readonly Button btnCancel = new Button();

		public TranslationHitsFilterForm()
		{
			RentaZoResourceManager res = RentaZoResourceManager.Instance;
			this.Text = res.GetString("TranslationHitsFilterForm.Text");
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.StartPosition = FormStartPosition.CenterParent;
			this.MinimizeBox = this.MaximizeBox = this.ShowInTaskbar = false;
			this.ClientSize = new Size(380, 180);

			LookupSettings settings = LookupSettings.Instance;
			place(cbLimitTMHits, 12, 12, 260, res.GetString("TranslationHitsFilterForm.cbLimitTMHits"));
			cbLimitTMHits.Checked = settings.LimitTMHitsEnabled;
			cbLimitTMHits.CheckedChanged += (s, e) => nudTMHitsLimit.Enabled = cbLimitTMHits.Checked;
			place(nudTMHitsLimit, 280, 12, 60, null);
			nudTMHitsLimit.Minimum = 1;
			nudTMHitsLimit.Maximum = 100;
			nudTMHitsLimit.Value = Math.Max(1, Math.Min(100, settings.LimitTMHitsLimitNumber));
			nudTMHitsLimit.Enabled = cbLimitTMHits.Checked;
			place(cbCorpusWithoutTranslation, 12, 40, 356, res.GetString("TranslationHitsFilterForm.cbCorpusWithoutTranslation"));
			cbCorpusWithoutTranslation.Checked = settings.ShowCorpusHitsWithoutTranslation;
			place(cbTBLongestMatch, 12, 68, 356, res.GetString("TranslationHitsFilterForm.cbTBLongestMatch"));
			cbTBLongestMatch.Checked = settings.LimitTBHitsLongestMatchFilterEnabled;
			place(lblRoleWarning, 12, 100, 356, res.GetString("TranslationHitsFilterForm.RoleWarning"));
			lblRoleWarning.ForeColor = Color.DarkRed;
			lblRoleWarning.Visible = false;

			place(btnOK, 212, 140, 75, res.GetString("Common.OK"));
			btnOK.DialogResult = DialogResult.OK;
			btnOK.Click += btnOK_Click;
			place(btnCancel, 293, 140, 75, res.GetString("Common.Cancel"));
			btnCancel.DialogResult = DialogResult.Cancel;
			this.AcceptButton = btnOK;
			this.CancelButton = btnCancel;
		}

		/// <summary>
		/// Shows the warning that the selected TM hides some roles' hits from the lookup.
		/// </summary>
		public void SetRoleWarning(bool anyRoleMasked)
		{
			lblRoleWarning.Visible = anyRoleMasked;
		}

		private void place(Control c, int x, int y, int width, string text)
		{
			c.SetBounds(x, y, width, 24);
			if (text != null)
				c.Text = text;
			this.Controls.Add(c);
		}

		private void btnOK_Click(object sender, EventArgs e)
		{
			LookupSettings settings = LookupSettings.Instance;
			settings.LimitTMHitsEnabled = cbLimitTMHits.Checked;
			settings.LimitTMHitsLimitNumber = (int)nudTMHitsLimit.Value;
			settings.ShowCorpusHitsWithoutTranslation = cbCorpusWithoutTranslation.Checked;
			settings.LimitTBHitsLongestMatchFilterEnabled = cbTBLongestMatch.Checked;
			// These setters do not save by themselves.
			settings.Save();
		}
	}
}
