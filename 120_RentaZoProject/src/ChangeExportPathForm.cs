using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using RentaZo.Controls;
using RentaZo.CoreStructures;

namespace RentaZo.Project
{
	/// <summary>
	/// Sets the export path of the given translation documents: shows the path they share (empty when they differ) and,
	/// on OK, writes the path typed (or browsed) into every document's ExportPath; an empty path clears it. The caller
	/// saves the documents' properties. (In no part of the first commit; written from its callers, the local and server translations lists.)
	/// </summary>
	public class ChangeExportPathForm : Form
	{
		private readonly List<DocumentInfo> documents;

		private Label lblExportPath;
		private TextBox tbExportPath;
		private Button btnBrowse;
		private Button btnOK;
		private Button btnCancel;

		public ChangeExportPathForm(List<DocumentInfo> documents, ProjectDocument projectDocument)
			: this(documents)
		{
		}

		/// <summary>The same for the documents of a server project (the server translations list).</summary>
		public ChangeExportPathForm(List<DocumentInfo> documents, RentaZo.Networking.Common.ServerProject.ServerProjectInfo serverProjectInfo)
			: this(documents)
		{
		}

		private ChangeExportPathForm(List<DocumentInfo> documents)
		{
			this.documents = documents;
			InitializeComponent();
			ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);
			List<string> paths = documents.Select(d => d.ExportPath ?? string.Empty).Distinct().ToList();
			tbExportPath.Text = paths.Count == 1 ? paths[0] : string.Empty;
			btnBrowse.Click += btnBrowse_Click;
			btnOK.Click += btnOK_Click;
		}

		private void btnBrowse_Click(object sender, EventArgs e)
		{
			using (FolderBrowserDialog dialog = new FolderBrowserDialog())
			{
				if (!string.IsNullOrEmpty(tbExportPath.Text) && System.IO.Directory.Exists(tbExportPath.Text))
					dialog.SelectedPath = tbExportPath.Text;
				if (dialog.ShowDialog(this) == DialogResult.OK)
					tbExportPath.Text = dialog.SelectedPath;
			}
		}

		private void btnOK_Click(object sender, EventArgs e)
		{
			string path = tbExportPath.Text.Trim();
			foreach (DocumentInfo document in documents)
				document.ExportPath = path.Length == 0 ? null : path;
		}

		private void InitializeComponent()
		{
			lblExportPath = new Label();
			tbExportPath = new TextBox();
			btnBrowse = new Button();
			btnOK = new Button();
			btnCancel = new Button();
			SuspendLayout();
			lblExportPath.AutoSize = true;
			lblExportPath.Location = new System.Drawing.Point(12, 15);
			lblExportPath.Name = "lblExportPath";
			lblExportPath.Text = "Export path:";
			tbExportPath.Location = new System.Drawing.Point(12, 35);
			tbExportPath.Name = "tbExportPath";
			tbExportPath.Size = new System.Drawing.Size(380, 20);
			btnBrowse.Location = new System.Drawing.Point(398, 33);
			btnBrowse.Name = "btnBrowse";
			btnBrowse.Size = new System.Drawing.Size(75, 23);
			btnBrowse.Text = "Browse...";
			btnOK.DialogResult = DialogResult.OK;
			btnOK.Location = new System.Drawing.Point(317, 70);
			btnOK.Name = "btnOK";
			btnOK.Size = new System.Drawing.Size(75, 23);
			btnOK.Text = "OK";
			btnCancel.DialogResult = DialogResult.Cancel;
			btnCancel.Location = new System.Drawing.Point(398, 70);
			btnCancel.Name = "btnCancel";
			btnCancel.Size = new System.Drawing.Size(75, 23);
			btnCancel.Text = "Cancel";
			AcceptButton = btnOK;
			CancelButton = btnCancel;
			ClientSize = new System.Drawing.Size(485, 105);
			Controls.AddRange(new Control[] { lblExportPath, tbExportPath, btnBrowse, btnOK, btnCancel });
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "ChangeExportPathForm";
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			Text = "Change export path";
			ResumeLayout(false);
			PerformLayout();
		}
	}
}
