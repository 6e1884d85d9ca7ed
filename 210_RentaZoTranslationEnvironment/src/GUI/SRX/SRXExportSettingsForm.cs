using System;
using System.Windows.Forms;

namespace RentaZo.TranslationEnvironment.GUI.SRX
{
	/// <summary>
	/// Asks how segmentation rules are exported to SRX: detailed or optimized. Written from its
	/// one caller, GUI/SettingsControl's export button (DetailedExport, OptimizedExport).
	/// </summary>
	public class SRXExportSettingsForm : Form
	{
		private RadioButton rbDetailed;
		private RadioButton rbOptimized;
		private Button btnOK;
		private Button btnCancel;

		public SRXExportSettingsForm()
		{
			this.rbDetailed = new RadioButton();
			this.rbOptimized = new RadioButton();
			this.btnOK = new Button();
			this.btnCancel = new Button();
			this.SuspendLayout();
			this.rbOptimized.Name = "rbOptimized";
			this.rbOptimized.Text = "Optimized export";
			this.rbOptimized.Checked = true;
			this.rbOptimized.SetBounds(12, 12, 260, 20);
			this.rbDetailed.Name = "rbDetailed";
			this.rbDetailed.Text = "Detailed export";
			this.rbDetailed.SetBounds(12, 36, 260, 20);
			this.btnOK.Name = "btnOK";
			this.btnOK.Text = "OK";
			this.btnOK.DialogResult = DialogResult.OK;
			this.btnOK.SetBounds(116, 70, 75, 23);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Text = "Cancel";
			this.btnCancel.DialogResult = DialogResult.Cancel;
			this.btnCancel.SetBounds(197, 70, 75, 23);
			this.AcceptButton = this.btnOK;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(284, 105);
			this.Controls.Add(this.rbOptimized);
			this.Controls.Add(this.rbDetailed);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.btnCancel);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SRXExportSettingsForm";
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Export to SRX";
			this.ResumeLayout(false);
		}

		public bool DetailedExport
		{
			get { return this.rbDetailed.Checked; }
		}

		public bool OptimizedExport
		{
			get { return this.rbOptimized.Checked; }
		}
	}
}
