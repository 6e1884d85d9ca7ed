using System;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.Common.Application;
using DesignHelper = RentaZo.Common.DesignHelper;

namespace RentaZo.Project.Dialogs
{
	/// <summary>
	/// Help > Check for updates: asks the installed update client (AutoUpdateSettings.CheckForUpdates,
	/// which runs it and records the answer) whether a newer version is out, and shows the answer.
	/// The check runs when the form is shown, off the UI thread. The user also sets here whether the
	/// program looks for updates by itself (AutoUpdateSettings.AutoUpdateEnabled), saved on OK.
	/// </summary>
	public class AutoUpdateForm : Form
	{
		private AutoUpdateSettings settings;

		private IContainer components;
		private Label lblStatus;
		private CheckBox cbAutoUpdateEnabled;
		private Button btnOK;
		private Button btnCancel;

		public AutoUpdateForm()
		{
			this.InitializeComponent();
			// In the designer nothing is read and no check runs.
			if (DesignHelper.IsDesigning())
			{
				return;
			}
			RentaZo.Controls.ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);
			this.Text = AppDefines.AppName;

			// The file wins; the registry is read when there is no settings file yet.
			this.settings = AutoUpdateSettings.ReadFromFile() ?? AutoUpdateSettings.ReadFromRegistry();
			this.cbAutoUpdateEnabled.Checked = this.settings != null && this.settings.AutoUpdateEnabled;
			this.lblStatus.Text = RentaZoResourceManager.Instance.GetString("AutoUpdateForm.Checking");
		}

		protected override async void OnShown(EventArgs e)
		{
			base.OnShown(e);
			if (DesignHelper.IsDesigning())
			{
				return;
			}

			string status;
			try
			{
				bool updateAvailable = await Task.Run(() => AutoUpdateSettings.CheckForUpdates());
				status = RentaZoResourceManager.Instance.GetString(updateAvailable ? "AutoUpdateForm.UpdateAvailable" : "AutoUpdateForm.UpToDate");
			}
			catch (Exception ex)
			{
				// No update client installed (or it could not be started): the user is told, and
				// the error goes to the log.
				Bridarix.Utils.Log.WriteError("AutoUpdateForm: the update check failed.", ex);
				status = RentaZoResourceManager.Instance.GetString("AutoUpdateForm.CheckFailed");
			}

			if (!this.IsDisposed)
			{
				this.lblStatus.Text = status;
			}
		}

		private void btnOK_Click(object sender, EventArgs e)
		{
			// CheckForUpdates saved the answer meanwhile, so the settings are read again before
			// the user's choice is written over them.
			AutoUpdateSettings current = AutoUpdateSettings.ReadFromFile() ?? this.settings;
			if (current != null && current.AutoUpdateEnabled != this.cbAutoUpdateEnabled.Checked)
			{
				current.AutoUpdateEnabled = this.cbAutoUpdateEnabled.Checked;
				AutoUpdateSettings.SaveToFile(current);
			}
			this.DialogResult = DialogResult.OK;
			this.Close();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.lblStatus = new Label();
			this.cbAutoUpdateEnabled = new CheckBox();
			this.btnOK = new Button();
			this.btnCancel = new Button();
			this.SuspendLayout();
			this.lblStatus.Location = new Point(12, 12);
			this.lblStatus.Name = "lblStatus";
			this.lblStatus.Size = new Size(360, 48);
			this.lblStatus.TabIndex = 0;
			this.cbAutoUpdateEnabled.Location = new Point(12, 66);
			this.cbAutoUpdateEnabled.Name = "cbAutoUpdateEnabled";
			this.cbAutoUpdateEnabled.Size = new Size(360, 20);
			this.cbAutoUpdateEnabled.TabIndex = 1;
			this.cbAutoUpdateEnabled.Text = "&Check for updates automatically";
			this.cbAutoUpdateEnabled.UseVisualStyleBackColor = true;
			this.btnOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.btnOK.Location = new Point(216, 98);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new Size(75, 23);
			this.btnOK.TabIndex = 2;
			this.btnOK.Text = "OK";
			this.btnOK.UseVisualStyleBackColor = true;
			this.btnOK.Click += new EventHandler(this.btnOK_Click);
			this.btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.btnCancel.DialogResult = DialogResult.Cancel;
			this.btnCancel.Location = new Point(297, 98);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new Size(75, 23);
			this.btnCancel.TabIndex = 3;
			this.btnCancel.Text = "Cancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			this.AcceptButton = this.btnOK;
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new Size(384, 133);
			this.Controls.Add(this.lblStatus);
			this.Controls.Add(this.cbAutoUpdateEnabled);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.btnCancel);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AutoUpdateForm";
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Check for updates";
			this.ResumeLayout(false);
		}
	}
}
