using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Bridarix.Utils;
using Bridarix.Utils.GUI;
using RentaZo.Controls.Application.UserSettings;
using RentaZo.Project.LogicAndData;

namespace RentaZo.Project.RestoreFromBackupWizard
{
	/// <summary>
	/// Second page of RestoreFromBackupWizardForm (written from the form's calls): lists the
	/// projects of the unpacked backup (content.xml, read by BackupHelper) with a check box to
	/// restore each, the name to restore it under, and whether it is added as a new project or
	/// updates the local one. The projects are restored into the projects path of the user's
	/// settings (CurrentyUsedPath).
	/// </summary>
	public class RestSelectProjectsControl : UserControl
	{
		private DataGridView dgvProjects;
		private DataGridViewCheckBoxColumn colRestore;
		private DataGridViewTextBoxColumn colName;
		private DataGridViewCheckBoxColumn colAdd;

		/// <summary>
		/// Backup folder name of each project in the package, by project id.
		/// </summary>
		private Dictionary<Guid, string> originalNames = new Dictionary<Guid, string>();

		/// <summary>
		/// The folder the package was unpacked to.
		/// </summary>
		public string TempPath { get; set; }

		public string CurrentyUsedPath
		{
			get { return UserApplicationData.Instance.ProjectsPath; }
		}

		public RestSelectProjectsControl()
		{
			InitializeComponent();
			if (DesignHelper.IsDesigning())
				return;
			ControlLocalizerBase.ControlLocalizer.SetAllTexts(Assembly.GetExecutingAssembly(), this);
		}

		/// <summary>
		/// A package is usable when it holds content.xml with at least one project and the
		/// Projects folder the backup copies the projects to.
		/// </summary>
		public bool CheckSanity(string tempPath)
		{
			string contentXml = Path.Combine(tempPath, "content.xml");
			if (!File.Exists(contentXml) || !Directory.Exists(Path.Combine(tempPath, "Projects")))
				return false;
			try
			{
				List<BackupInfo> infos = BackupHelper.ReadBackupInfos(contentXml);
				return infos != null && infos.Count > 0;
			}
			catch (Exception ex)
			{
				Log.WriteError(ex.Message, ex);
				return false;
			}
		}

		/// <summary>
		/// Fills the grid from TempPath's content.xml; false when the package lists no project.
		/// </summary>
		public bool FillTheGridFromRestoreFile()
		{
			EmptyTheGrid();
			List<BackupInfo> infos = BackupHelper.ReadBackupInfos(Path.Combine(TempPath, "content.xml"));
			if (infos == null || infos.Count == 0)
				return false;
			foreach (BackupInfo info in infos)
			{
				Guid id = info.paib.CoreInfo.ID;
				string name = info.paib.CoreInfo.Name;
				originalNames[id] = name;
				int row = dgvProjects.Rows.Add(true, name, true);
				dgvProjects.Rows[row].Tag = id;
			}
			return true;
		}

		public void EmptyTheGrid()
		{
			dgvProjects.Rows.Clear();
			originalNames.Clear();
		}

		/// <summary>
		/// True when a project to be added as new would land in a folder that a local project
		/// already uses.
		/// </summary>
		public bool existsLocalProjectWithIdenticalName()
		{
			dgvProjects.EndEdit();
			return selectedRows().Any(r => (bool)r.Cells[colAdd.Index].Value
				&& Directory.Exists(Path.Combine(CurrentyUsedPath ?? "", nameOf(r))));
		}

		/// <summary>
		/// True when two projects selected for restore carry the same name (case-insensitive).
		/// </summary>
		public bool existProjectsWithTheSameNameInTheGrid()
		{
			dgvProjects.EndEdit();
			return selectedRows().GroupBy(r => nameOf(r), StringComparer.OrdinalIgnoreCase).Any(g => g.Count() > 1);
		}

		/// <summary>
		/// Puts back the names the projects have in the package.
		/// </summary>
		public void restoreOriginalName()
		{
			foreach (DataGridViewRow r in dgvProjects.Rows)
				r.Cells[colName.Index].Value = originalNames[(Guid)r.Tag];
		}

		public TransferDataFromRestoreWizard SelectedProjects
		{
			get
			{
				dgvProjects.EndEdit();
				List<TransferDataFromRestoreWizard.ProjectData> data = selectedRows().Select(r => new TransferDataFromRestoreWizard.ProjectData
				{
					projectGuid = (Guid)r.Tag,
					name = nameOf(r),
					addOrUpdate = (bool)r.Cells[colAdd.Index].Value
				}).ToList();
				return new TransferDataFromRestoreWizard(data, CurrentyUsedPath, new Dictionary<Guid, string>(originalNames));
			}
		}

		private IEnumerable<DataGridViewRow> selectedRows()
		{
			return dgvProjects.Rows.Cast<DataGridViewRow>().Where(r => r.Tag is Guid && (bool)r.Cells[colRestore.Index].Value);
		}

		private string nameOf(DataGridViewRow r)
		{
			return ((string)r.Cells[colName.Index].Value ?? "").Trim();
		}

		private void InitializeComponent()
		{
			this.dgvProjects = new DataGridView();
			this.colRestore = new DataGridViewCheckBoxColumn();
			this.colName = new DataGridViewTextBoxColumn();
			this.colAdd = new DataGridViewCheckBoxColumn();
			((System.ComponentModel.ISupportInitialize)this.dgvProjects).BeginInit();
			this.SuspendLayout();
			this.colRestore.HeaderText = "Restore";
			this.colRestore.Name = "colRestore";
			this.colRestore.Width = 60;
			this.colName.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
			this.colName.HeaderText = "Project name";
			this.colName.Name = "colName";
			this.colAdd.HeaderText = "Add as new";
			this.colAdd.Name = "colAdd";
			this.colAdd.Width = 80;
			this.dgvProjects.AllowUserToAddRows = false;
			this.dgvProjects.AllowUserToDeleteRows = false;
			this.dgvProjects.Columns.AddRange(new DataGridViewColumn[] { this.colRestore, this.colName, this.colAdd });
			this.dgvProjects.Dock = DockStyle.Fill;
			this.dgvProjects.Name = "dgvProjects";
			this.dgvProjects.RowHeadersVisible = false;
			this.Controls.Add(this.dgvProjects);
			this.Name = "RestSelectProjectsControl";
			this.Size = new System.Drawing.Size(505, 300);
			((System.ComponentModel.ISupportInitialize)this.dgvProjects).EndInit();
			this.ResumeLayout(false);
		}
	}
}
