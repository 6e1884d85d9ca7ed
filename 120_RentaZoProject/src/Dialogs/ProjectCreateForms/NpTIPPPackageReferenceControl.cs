using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using RentaZo.Controls;
using RentaZo.Project.LogicAndData.TIPPPackage;

namespace RentaZo.Project.Dialogs.ProjectCreateForms
{
	/// <summary>
	/// The TIPP package's reference files page of the new project wizard (in no part; written from NewProjectForm's calls):
	/// the folder the package's reference files are copied to (the project folder unless the user picks another).
	/// </summary>
	public class NpTIPPPackageReferenceControl : UserControl
	{
		private readonly TextBox txtReferenceFilesPath = new TextBox { Name = "txtReferenceFilesPath", Location = new Point(130, 8), Size = new Size(460, 20) };

		public NpTIPPPackageReferenceControl()
		{
			var btnBrowse = new Button { Name = "btnBrowse", Text = "&Browse...", Location = new Point(594, 7), Size = new Size(80, 23) };
			btnBrowse.Click += (s, e) =>
			{
				using (var dlg = new FolderBrowserDialog { SelectedPath = ReferenceFilesPath })
				{
					if (dlg.ShowDialog(this) == DialogResult.OK)
						ReferenceFilesPath = dlg.SelectedPath;
				}
			};
			Controls.Add(new Label { Name = "lblReferenceFilesPath", Text = "&Reference files folder", Location = new Point(2, 8), Size = new Size(128, 20), TextAlign = ContentAlignment.MiddleLeft });
			Controls.Add(txtReferenceFilesPath);
			Controls.Add(btnBrowse);
			ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);
		}

		public void Initialize(TIPPPackageImportController ctrlr, ProjectDocument projectDoc)
		{
			ReferenceFilesPath = ctrlr.ReferenceFilesPath ?? projectDoc.ProjectDirectory;
		}

		public string ReferenceFilesPath
		{
			get { return txtReferenceFilesPath.Text; }
			set { txtReferenceFilesPath.Text = value; }
		}
	}
}
