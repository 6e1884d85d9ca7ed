using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using RentaZo.Controls;

namespace RentaZo.Project
{
	/// <summary>
	/// Exports the whole Transit project of a server project: asks for the target folder and whether a package
	/// for forwarding is made too, then runs ServerTransitPackageExportController.ExecuteExportCompleteProject.
	/// (In no part of the first commit; written from its caller, the server translations list's export Transit project.)
	/// </summary>
	public class ExportTransitProjectForm : Form
	{
		private readonly ServerProjectDocument projectDocument;

		private Label lblTargetFolder;
		private TextBox tbTargetFolder;
		private Button btnBrowse;
		private CheckBox cbForForwarding;
		private Button btnOK;
		private Button btnCancel;

		public ExportTransitProjectForm(ServerProjectDocument projectDocument)
		{
			this.projectDocument = projectDocument;
			InitializeComponent();
			ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);
			btnOK.Enabled = false;
			tbTargetFolder.TextChanged += (s, e) => btnOK.Enabled = Directory.Exists(tbTargetFolder.Text.Trim());
			btnBrowse.Click += btnBrowse_Click;
			btnOK.Click += btnOK_Click;
		}

		private void btnBrowse_Click(object sender, EventArgs e)
		{
			using (FolderBrowserDialog dialog = new FolderBrowserDialog())
			{
				if (Directory.Exists(tbTargetFolder.Text))
					dialog.SelectedPath = tbTargetFolder.Text;
				if (dialog.ShowDialog(this) == DialogResult.OK)
					tbTargetFolder.Text = dialog.SelectedPath;
			}
		}

		private void btnOK_Click(object sender, EventArgs e)
		{
			ServerProject.Transit.ServerTransitPackageExportController.ExecuteExportCompleteProject(projectDocument, tbTargetFolder.Text.Trim(), cbForForwarding.Checked, this);
		}

		private void InitializeComponent()
		{
			lblTargetFolder = new Label();
			tbTargetFolder = new TextBox();
			btnBrowse = new Button();
			cbForForwarding = new CheckBox();
			btnOK = new Button();
			btnCancel = new Button();
			SuspendLayout();
			lblTargetFolder.AutoSize = true;
			lblTargetFolder.Location = new System.Drawing.Point(12, 15);
			lblTargetFolder.Name = "lblTargetFolder";
			lblTargetFolder.Text = "Target folder:";
			tbTargetFolder.Location = new System.Drawing.Point(12, 35);
			tbTargetFolder.Name = "tbTargetFolder";
			tbTargetFolder.Size = new System.Drawing.Size(380, 20);
			btnBrowse.Location = new System.Drawing.Point(398, 33);
			btnBrowse.Name = "btnBrowse";
			btnBrowse.Size = new System.Drawing.Size(75, 23);
			btnBrowse.Text = "Browse...";
			cbForForwarding.AutoSize = true;
			cbForForwarding.Location = new System.Drawing.Point(12, 65);
			cbForForwarding.Name = "cbForForwarding";
			cbForForwarding.Text = "Create a package for forwarding";
			btnOK.DialogResult = DialogResult.OK;
			btnOK.Location = new System.Drawing.Point(317, 95);
			btnOK.Name = "btnOK";
			btnOK.Size = new System.Drawing.Size(75, 23);
			btnOK.Text = "Export";
			btnCancel.DialogResult = DialogResult.Cancel;
			btnCancel.Location = new System.Drawing.Point(398, 95);
			btnCancel.Name = "btnCancel";
			btnCancel.Size = new System.Drawing.Size(75, 23);
			btnCancel.Text = "Cancel";
			AcceptButton = btnOK;
			CancelButton = btnCancel;
			ClientSize = new System.Drawing.Size(485, 130);
			Controls.AddRange(new Control[] { lblTargetFolder, tbTargetFolder, btnBrowse, cbForForwarding, btnOK, btnCancel });
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "ExportTransitProjectForm";
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			Text = "Export Transit project";
			ResumeLayout(false);
			PerformLayout();
		}
	}
}
