/*
 * Shows the locally mapped translation memories in a sorted combo box. Selecting one loads its
 * export-by-default flag into the check box, and toggling the check box writes that flag at once
 * through TranslationMemoryManager, so Cancel does not undo it. OK and the save button both just
 * close the dialog with an OK result.
 */
namespace RentaZo.TranslationMemory
{
	using System;
	using System.Windows.Forms;
	using System.Reflection;

	using MQCO = RentaZo.Common.Localizer.ControlLocalizer;
	using RentaZo.Common;
	using RentaZo.TranslationMemory.Common;
	using HelpHelper = RentaZo.Controls.HelpHelper; // 147's (this form is built in 136)

	public partial class TranslationMemoryMappingManagerForm : Form
	{
		#region Fields

		#endregion

		#region Properties

		#endregion

		#region Constructors

		public TranslationMemoryMappingManagerForm()
		{
			InitializeComponent();
			MQCO.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);

			// Sorted is set before the items are added, so the added range appears in name order.
			cmbLocalTMs.Sorted = true;
			cmbLocalTMs.AddRangeChecked(TranslationMemoryManager.Instance.LocalMappedTMs);
			checkFlags();
		}

		#endregion

		#region Methods

		private void btnOk_Click(object sender, EventArgs e)
		{
			DialogResult = DialogResult.OK;
			Close();
		}

		private void btnCancel_Click(object sender, EventArgs e)
		{
			DialogResult = DialogResult.Cancel;
			Close();
		}

		private void btnHelp_Click(object sender, EventArgs e)
		{
			HelpHelper.ShowHelp(AppDefines.HelpFileName, "apres_tm_mapping.htm");
		}

		private void TranslationMemoryMappingManagerForm_KeyUp(object sender, KeyEventArgs e)
		{
			if (e.KeyData == Keys.F1) {
				btnHelp_Click (null, null);
			}
		}

		#endregion

		private void cmbLocalTMs_SelectedIndexChanged(object sender, EventArgs e)
		{
			checkFlags();
		}

		private void checkFlags()
		{
			// With no selection the check box keeps its previous state and the save button is
			// disabled.
			if (cmbLocalTMs.SelectedIndex >= 0) {
				chkAlwaysExport.Checked = TranslationMemoryManager.Instance.IsExportByDefault((TMProjectInfo)cmbLocalTMs.Items[cmbLocalTMs.SelectedIndex]);
			}
			btnSaveWriteList.Enabled = (cmbLocalTMs.SelectedIndex >= 0);
		}

		private void chkAlwaysExport_CheckedChanged(object sender, EventArgs e)
		{
			// Writes only when a memory is selected, so toggling with an empty selection changes
			// nothing stored.
			if (cmbLocalTMs.SelectedIndex >= 0) {
				TranslationMemoryManager.Instance.SetExportByDefault((TMProjectInfo)cmbLocalTMs.Items[cmbLocalTMs.SelectedIndex], chkAlwaysExport.Checked);
			}
		}

		private void btnSaveWriteList_Click(object sender, EventArgs e)
		{
			DialogResult = DialogResult.OK;
			Close();
		}
	}
}
