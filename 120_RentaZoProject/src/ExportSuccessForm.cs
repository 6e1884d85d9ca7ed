using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using RentaZo.Controls;

namespace RentaZo.Project
{
	/// <summary>
	/// Tells the user that the export finished: lists the files written into the target folder and offers to open
	/// that folder. (In no part of the first commit; written from its callers, the translations lists' export as HTML.)
	/// </summary>
	public class ExportSuccessForm : Form
	{
		private readonly string targetDirectory;

		private Label lblExported;
		private ListBox lbFiles;
		private Button btnOpenFolder;
		private Button btnClose;

		public ExportSuccessForm(string targetDirectory, IEnumerable<string> fileNames)
		{
			this.targetDirectory = targetDirectory;
			InitializeComponent();
			ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);
			lblExported.Text = string.Format("{0} {1}", lblExported.Text, targetDirectory);
			lbFiles.Items.AddRange(fileNames.Cast<object>().ToArray());
			btnOpenFolder.Click += btnOpenFolder_Click;
		}

		private void btnOpenFolder_Click(object sender, EventArgs e)
		{
			Process.Start(targetDirectory);
			Close();
		}

		private void InitializeComponent()
		{
			lblExported = new Label();
			lbFiles = new ListBox();
			btnOpenFolder = new Button();
			btnClose = new Button();
			SuspendLayout();
			lblExported.AutoSize = true;
			lblExported.Location = new System.Drawing.Point(12, 12);
			lblExported.Name = "lblExported";
			lblExported.Text = "The files were exported to";
			lbFiles.Location = new System.Drawing.Point(12, 35);
			lbFiles.Name = "lbFiles";
			lbFiles.Size = new System.Drawing.Size(460, 160);
			btnOpenFolder.Location = new System.Drawing.Point(286, 205);
			btnOpenFolder.Name = "btnOpenFolder";
			btnOpenFolder.Size = new System.Drawing.Size(105, 23);
			btnOpenFolder.Text = "Open folder";
			btnClose.DialogResult = DialogResult.OK;
			btnClose.Location = new System.Drawing.Point(397, 205);
			btnClose.Name = "btnClose";
			btnClose.Size = new System.Drawing.Size(75, 23);
			btnClose.Text = "Close";
			AcceptButton = btnClose;
			CancelButton = btnClose;
			ClientSize = new System.Drawing.Size(484, 240);
			Controls.AddRange(new Control[] { lblExported, lbFiles, btnOpenFolder, btnClose });
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "ExportSuccessForm";
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			Text = "Export finished";
			ResumeLayout(false);
			PerformLayout();
		}
	}
}
