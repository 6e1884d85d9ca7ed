using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using Bridarix.Utils;
using RentaZo.Application;
using RentaZo.ApplicationFramework;
using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.Project.Dialogs;
using RentaZo.Project.LogicAndData;
using RentaZo.Project.ManageProjects;
using RentaZo.Project.ProjectArchives;
using RentaZo.Project.ProjectList;
using RentaZo.TranslationEnvironment;

namespace RentaZo.Project.TabDocuments.Dashboard
{
	/// <summary>
	/// Base of the dashboards (PMDashboardControl, TProDashboardControl): a document control that
	/// hosts a WPF project list, carries out the list's commands on its items (open, rename,
	/// backup, recycle bin, wrap-up, ...) and keeps the dashboard command states and status bar in
	/// step with the selection. The derived dashboards give the view, the list and the server.
	/// </summary>
	public class DashboardControl : DocumentControl, IDashboardCommandHandler
	{
		/// <summary>Fed by the derived dashboard; null until it builds its list.</summary>
		protected ProjectListManager projectListManager;

		private readonly bool forManageProjectsView;
		private ElementHost elementHost;

		public DashboardControl()
			: this(false)
		{
		}

		public DashboardControl(bool forManageProjectsView)
		{
			this.forManageProjectsView = forManageProjectsView;
			MyViewMenuVisibility = ViewMenuVisibility.None;
			InitCommandTable();
		}

		#region What the derived dashboards give

		/// <summary>The address of the server whose projects are listed ("local client" for this computer).</summary>
		public virtual string ServerURL { get; set; }

		public virtual IProjectList ProjectListView => null;

		public virtual ProjectArchivesView ProjectArchivesView => null;

		public virtual bool IsArchivesViewActive { get; set; }

		/// <summary>True when the dashboard sits in the manage projects window rather than in a main window tab.</summary>
		protected bool ForManageProjectsView => forManageProjectsView;

		/// <summary>Whether the list shows the recycle bin instead of the projects.</summary>
		public bool IsRecycleBinModeEnabled { get; protected set; }

		public virtual void InitializeProjects(string selectedProjectName = null)
		{
			RefreshList();
		}

		public virtual void RefreshSelectedServer()
		{
			RefreshList();
		}

		public virtual void ShowAlerts()
		{
		}

		public virtual void UpdateManageProjectsControl()
		{
			RefreshList();
		}

		public virtual void HandleCollectionChange()
		{
			SetCommandStates();
			updateStatusBar();
		}

		public virtual void HandleSelectionChange()
		{
			SetCommandStates();
			updateStatusBar();
		}

		public virtual void HandleSortDirectiveChange(string propertyName, ListSortDirection sortDirection)
		{
		}

		/// <summary>
		/// Called after the view switched between the project list and the archives.
		/// </summary>
		protected virtual void HandleViewArchive()
		{
		}

		protected virtual void OnProjectListRefresh()
		{
			SetCommandStates();
			updateStatusBar();
		}

		#endregion

		#region Hosting, list and status

		/// <summary>
		/// Puts the WPF view of the dashboard into the control, filling it.
		/// </summary>
		protected void SetHostedControl(System.Windows.UIElement view)
		{
			if (elementHost == null)
			{
				elementHost = new ElementHost();
				elementHost.Dock = DockStyle.Fill;
				Controls.Add(elementHost);
			}
			elementHost.Child = view;
		}

		/// <summary>
		/// Lists the projects (or the recycle bin) of the selected server again.
		/// </summary>
		public async void RefreshList()
		{
			if (projectListManager == null || ProjectListView == null)
			{
				return;
			}
			ProjectListView.SetBusy(true);
			try
			{
				await projectListManager.ListProjects(ServerURL, IsRecycleBinModeEnabled);
			}
			finally
			{
				if (ProjectListView != null)
				{
					ProjectListView.SetBusy(false);
				}
			}
			SetCommandStates();
			updateStatusBar();
		}

		public override void UpdateStatusBars()
		{
			base.UpdateStatusBars();
			updateStatusBar();
		}

		/// <summary>
		/// The licence and sign-in details shown on the dashboard changed: the commands they allow
		/// and the status bar are worked out again.
		/// </summary>
		public void UpdateWelcomeText()
		{
			SetCommandStates();
			updateStatusBar();
		}

		protected void updateStatusBar()
		{
			if (IsArchivesViewActive || ProjectListView == null)
			{
				return;
			}
			DashboardStatusBarHandler.Instance.UpdateStatusBarInfo(ProjectListView.ShownProjectCount, ProjectListView.SelectedProjects ?? Enumerable.Empty<ProjectItemViewModel>());
		}

		private List<ProjectItemViewModel> selectedProjects
		{
			get
			{
				if (ProjectListView == null || ProjectListView.SelectedProjects == null)
				{
					return new List<ProjectItemViewModel>();
				}
				return ProjectListView.SelectedProjects.ToList();
			}
		}

		private bool isLocal => Defines.IsMyComputerUrl(ServerURL);

		#endregion

		#region Commands

		/// <summary>
		/// The dashboard commands of the ribbon (recycle bin, backup, wrap-up, archives). Called from
		/// the constructor; the derived dashboards add theirs on top.
		/// </summary>
		protected override void InitCommandTable()
		{
			addCommand(AppCommands.MoveToRecycleBin, () => { moveToRecycleBin(selectedProjects); return true; });
			addCommand(AppCommands.ViewRecycleBin, () => { viewRecycleBin(!IsRecycleBinModeEnabled); return true; });
			addCommand(AppCommands.RecycleBinBackToNormal, () => { viewRecycleBin(false); return true; });
			addCommand(AppCommands.RecycleBinRestore, () => { restore(selectedProjects.OfType<RecycleBinItemViewModel>().ToList()); return true; });
			addCommand(AppCommands.RecycleBinDelete, () => { delete(selectedProjects.OfType<RecycleBinItemViewModel>().ToList()); return true; });
			addCommand(AppCommands.RecycleBinEmpty, () => { delete(ProjectListView == null ? new List<RecycleBinItemViewModel>() : ProjectListView.Projects.OfType<RecycleBinItemViewModel>().ToList()); return true; });
			addCommand(AppCommands.BackupSelected, () => { Backup(selectedProjects); return true; });
			addCommand(AppCommands.WrapUp, () => { if (selectedProjects.Count == 1) WrapUp(selectedProjects[0]); return true; });
			addCommand(AppCommands.ViewArchive, () => { IsArchivesViewActive = !IsArchivesViewActive; HandleViewArchive(); return true; });
		}

		private void addCommand(string id, CommandBinding.CommandHandler handler)
		{
			addCommandBindingWithHandler(id, handler, false);
		}

		/// <summary>
		/// Enables the dashboard commands for the current selection and mode.
		/// </summary>
		public void SetCommandStates()
		{
			if (CommandBindingTable == null)
			{
				return;
			}
			List<ProjectItemViewModel> selection = selectedProjects;
			bool archives = IsArchivesViewActive;
			bool recycleBin = IsRecycleBinModeEnabled && !archives;
			bool projects = !recycleBin && !archives;
			setEnabled(AppCommands.MoveToRecycleBin, projects && selection.Count > 0);
			setEnabled(AppCommands.ViewRecycleBin, !archives);
			setChecked(AppCommands.ViewRecycleBin, recycleBin);
			setEnabled(AppCommands.RecycleBinBackToNormal, recycleBin);
			setEnabled(AppCommands.RecycleBinRestore, recycleBin && selection.OfType<RecycleBinItemViewModel>().Any());
			setEnabled(AppCommands.RecycleBinDelete, recycleBin && selection.OfType<RecycleBinItemViewModel>().Any());
			setEnabled(AppCommands.RecycleBinEmpty, recycleBin && ProjectListView != null && ProjectListView.Projects.OfType<RecycleBinItemViewModel>().Any());
			setEnabled(AppCommands.BackupSelected, projects && isLocal && selection.Count > 0);
			setEnabled(AppCommands.WrapUp, projects && selection.Count == 1 && IsWrapUpEnabled(selection[0]));
			setEnabled(AppCommands.ViewArchive, !isLocal);
			setChecked(AppCommands.ViewArchive, archives);
			UpdateCommandUI();
		}

		private void setEnabled(string id, bool enabled)
		{
			if (CommandBindingTable[id] != null)
			{
				CommandBindingTable[id].IsEnabled = enabled;
			}
		}

		private void setChecked(string id, bool isChecked)
		{
			if (CommandBindingTable[id] != null)
			{
				CommandBindingTable[id].IsChecked = isChecked;
			}
		}

		private void viewRecycleBin(bool on)
		{
			if (IsRecycleBinModeEnabled == on)
			{
				return;
			}
			IsRecycleBinModeEnabled = on;
			RefreshList();
		}

		#endregion

		#region IDashboardCommandHandler

		public void Archive(ProjectItemViewModel projectItemViewModel)
		{
			moveToRecycleBin(new List<ProjectItemViewModel> { projectItemViewModel });
		}

		private void moveToRecycleBin(List<ProjectItemViewModel> projects)
		{
			if (projects.Count == 0)
			{
				return;
			}
			// The whole selection goes to the recycle bin at once; the list then shows what remains.
			ArchiveProjectController.Archive(projects.Select(p => p.Model).ToList(), ThreadParentFormHelper.CurrentThreadsParentForm, true);
			RefreshList();
		}

		public void Backup(ProjectItemViewModel projectItemViewModel)
		{
			Backup(new[] { projectItemViewModel });
		}

		/// <summary>
		/// Backs up local projects only; no backup runs while a project is open.
		/// </summary>
		public void Backup(IEnumerable<ProjectItemViewModel> projects)
		{
			List<ProjectAdminInfoBlock> infos = projects.Select(p => p.Model).ToList();
			if (infos.Count == 0)
			{
				return;
			}
			Form owner = FindForm();
			foreach (ProjectAdminInfoBlock info in infos)
			{
				// Only local projects are backed up here: not online projects, local copies of them or handoffs.
				if (info.RemoteProjectInfo != null || info.LocalCopyInfo != null)
				{
					MessageBox.Show(owner, RentaZoResourceManager.Instance.GetString("Project.ManageProjectsControl.Commands.LocalCopyorRemoteProblem"), RentaZoResourceManager.Instance.GetString("Project.ManageProjectsControl.Commands.LocalCopyorRemoteProblem.Caption"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
					return;
				}
				if (info.CoreInfo.Type == ProjectType.Handoff || info.CoreInfo.Type == ProjectType.ServerHandoff)
				{
					MessageBox.Show(owner, string.Format(RentaZoResourceManager.Instance.GetString("BackupProjectController.HandoffProject"), info.CoreInfo.Name), RentaZoResourceManager.Instance.GetString("Project.ManageProjectsControl.Commands.LocalCopyorRemoteProblem.Caption"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
					return;
				}
			}
			if (ClientApplication.Instance.CurrentProject != null)
			{
				if (MessageBox.Show(owner, RentaZoResourceManager.Instance.GetString("Project.ManageProjectsControl.Commands.NoBackupUntilClosing"),
					RentaZoResourceManager.Instance.GetString("Project.ManageProjectsControl.Commands.NoBackupUntilClosing.Caption"), MessageBoxButtons.OKCancel, MessageBoxIcon.Question) != DialogResult.OK)
				{
					return;
				}
				if (!ClientApplication.Instance.TryCloseCurrentlyOpenProject())
				{
					return;
				}
			}
			using (BackupDialog dialog = new BackupDialog(infos))
			{
				if (dialog.ShowDialog(owner) == DialogResult.OK)
				{
					BackupProjectJob job = new BackupProjectJob(infos, dialog.SelectedPath, dialog.BackupDialogOptions, dialog.BackupFileNameForEV);
					job.BeginExecuteWithProgressForm(true);
				}
			}
		}

		/// <summary>
		/// Checks out a local copy of the online project.
		/// </summary>
		public void Checkout(ProjectItemViewModel projectItemViewModel)
		{
			string serverAddress = string.IsNullOrEmpty(projectItemViewModel.ServerAddress) ? ServerURL : projectItemViewModel.ServerAddress;
			ClientApplication.Instance.AutomaticCheckOutCopy(serverAddress, projectItemViewModel.Id);
			RefreshList();
		}

		public void Delete(RecycleBinItemViewModel recycleBinItemViewModel)
		{
			delete(new List<RecycleBinItemViewModel> { recycleBinItemViewModel });
		}

		private void delete(List<RecycleBinItemViewModel> items)
		{
			if (items.Count == 0)
			{
				return;
			}
			ArchiveProjectController.Delete(items.Select(i => i.ArchivedProject).ToList(), ServerURL, FindForm());
			RefreshList();
		}

		public void Restore(RecycleBinItemViewModel recycleBinItemViewModel)
		{
			restore(new List<RecycleBinItemViewModel> { recycleBinItemViewModel });
		}

		private void restore(List<RecycleBinItemViewModel> items)
		{
			if (items.Count == 0)
			{
				return;
			}
			ArchiveProjectController.Restore(items.Select(i => i.ArchivedProject).ToList(), ServerURL, FindForm());
			RefreshList();
		}

		/// <summary>
		/// Exports the documents of the online project.
		/// </summary>
		public void Export(ProjectItemViewModel projectItemViewModel)
		{
			string serverAddress = string.IsNullOrEmpty(projectItemViewModel.ServerAddress) ? ServerURL : projectItemViewModel.ServerAddress;
			DashboardServerExportController.Execute(serverAddress, projectItemViewModel.Id, FindForm());
		}

		/// <summary>
		/// Swallows the keys that cannot stand in a project name while it is edited in the list.
		/// </summary>
		public bool FilterKeyDownForProjectName(System.Windows.Input.KeyEventArgs keyEventArgs)
		{
			return FilterKeyPressForProjectName(true, keyEventArgs);
		}

		public bool FilterKeyPressForProjectName(bool allowKey, System.Windows.Input.KeyEventArgs keyEventArgs)
		{
			if (!allowKey)
			{
				keyEventArgs.Handled = true;
				return true;
			}
			char c = keyToChar(keyEventArgs.Key, System.Windows.Input.Keyboard.Modifiers);
			if (c != '\0' && Path.GetInvalidFileNameChars().Contains(c))
			{
				keyEventArgs.Handled = true;
				return true;
			}
			return false;
		}

		private static char keyToChar(System.Windows.Input.Key key, System.Windows.Input.ModifierKeys modifiers)
		{
			bool shift = (modifiers & System.Windows.Input.ModifierKeys.Shift) != 0;
			switch (key)
			{
				case System.Windows.Input.Key.Divide: return '/';
				case System.Windows.Input.Key.Multiply: return '*';
				case System.Windows.Input.Key.Oem2: return shift ? '?' : '/';
				case System.Windows.Input.Key.Oem5: return shift ? '|' : '\\';
				case System.Windows.Input.Key.OemQuotes: return shift ? '"' : '\0';
				case System.Windows.Input.Key.OemPeriod: return shift ? '>' : '\0';
				case System.Windows.Input.Key.OemComma: return shift ? '<' : '\0';
				case System.Windows.Input.Key.Oem1: return shift ? ':' : '\0';
				case System.Windows.Input.Key.D8: return shift ? '*' : '\0';
				default: return '\0';
			}
		}

		/// <summary>
		/// Items of the recycle bin are restored, not opened.
		/// </summary>
		public bool IsOpenEnabled(ProjectItemViewModel projectItemViewModel)
		{
			return projectItemViewModel != null && !(projectItemViewModel is RecycleBinItemViewModel) && !IsRecycleBinModeEnabled;
		}

		/// <summary>
		/// Online projects open in their server project window; local ones from their project
		/// file (a project whose file is gone may be taken off the list).
		/// </summary>
		public void Open(ProjectItemViewModel projectItemViewModel, List<Guid> selectDocumentGuids = null)
		{
			if (!IsOpenEnabled(projectItemViewModel))
			{
				return;
			}
			ProjectAdminInfoBlock info = projectItemViewModel.Model;
			if (info.RemoteProjectInfo != null)
			{
				string serverAddress = string.IsNullOrEmpty(projectItemViewModel.ServerAddress) ? ServerURL : projectItemViewModel.ServerAddress;
				ClientApplication.Instance.OnOpenServerProject(serverAddress, projectItemViewModel.Id, selectDocumentGuids);
				return;
			}
			openLocal(info, selectDocumentGuids);
		}

		public void OpenLocalCopy(Guid idOfLocalCopy)
		{
			ProjectAdminInfoBlock info = ProjectRegisty.projectList?.FirstOrDefault(p => p.CoreInfo.ID == idOfLocalCopy);
			if (info != null)
			{
				openLocal(info, null);
			}
		}

		private void openLocal(ProjectAdminInfoBlock info, List<Guid> selectDocumentGuids)
		{
			ProjectDocument current = ClientApplication.Instance.CurrentProject;
			if (current != null && current.ProjectInfo.CoreInfo.ID == info.CoreInfo.ID)
			{
				ClientApplication.Instance.WindowManager.OnShowDocument(current);
			}
			else
			{
				string path = ProjectDocument.GetProjectFilePath(info.ProjectFolderFullPath);
				string oldPath = ProjectDocument.GetOldProjectFilePath(info.ProjectFolderFullPath, info.CoreInfo.Name);
				if (!File.Exists(path) && !File.Exists(oldPath))
				{
					if (MessageBox.Show(FindForm(), RentaZoResourceManager.Instance.GetString("ProjectManager.AutoRemoveFromList.Text"), info.CoreInfo.Name, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
					{
						ProjectRegisty.Remove(info);
						RefreshList();
					}
					return;
				}
				if (!ClientApplication.Instance.openProject(File.Exists(path) ? path : oldPath))
				{
					return;
				}
				current = ClientApplication.Instance.CurrentProject;
			}
			if (current != null && current.DocumentControl is ProjectControl projectControl && selectDocumentGuids != null)
			{
				foreach (Guid documentGuid in selectDocumentGuids)
				{
					projectControl.OpenDocumentOrViewByGuid(documentGuid);
				}
			}
			if (ForManageProjectsView)
			{
				FindForm()?.Close();
			}
		}

		/// <summary>
		/// Starts editing the name in the list; Rename(item, name) finishes it.
		/// </summary>
		public void Rename(ProjectItemViewModel projectItemViewModel)
		{
			projectItemViewModel.IsUnderRename = true;
		}

		public bool Rename(ProjectItemViewModel projectItemViewModel, string name)
		{
			if (string.IsNullOrEmpty(name) || name == projectItemViewModel.Name)
			{
				return false;
			}
			if (isLocal)
			{
				return RenameProjectsController.RenameLocalProject(FindForm(), projectItemViewModel.Model, name);
			}
			return RenameProjectsController.RenameRemoteProject(FindForm(), projectItemViewModel.Model, name);
		}

		public void SelectProject(ProjectItemViewModel projectItemViewModel)
		{
			if (ProjectListView != null)
			{
				ProjectListView.SelectedProject = projectItemViewModel;
			}
		}

		public bool IsMoveToRecycleBinEnabledForOneProject()
		{
			List<ProjectItemViewModel> selection = selectedProjects;
			return !IsRecycleBinModeEnabled && !IsArchivesViewActive && selection.Count == 1;
		}

		/// <summary>
		/// Only an online project (not this computer's) can be wrapped up.
		/// </summary>
		public bool IsWrapUpEnabled(ProjectItemViewModel project)
		{
			return project != null && !isLocal && project.Model.RemoteProjectInfo != null && !project.Model.RemoteProjectInfo.IsWrappedUp;
		}

		/// <summary>
		/// After a confirmation, the online project is opened, wrapped up and closed again.
		/// </summary>
		public void WrapUp(ProjectItemViewModel projectItemViewModel)
		{
			string title = RentaZoResourceManager.Instance.GetString("ProjectWrapUpController.Confirmation.Caption");
			string msg = RentaZoResourceManager.Instance.GetString("ProjectWrapUpController.Confirmation.Message");
			if (MessageBox.Show(FindForm(), msg, title, MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
			{
				return;
			}
			ServerProjectOpenInfo openInfo = new ServerProjectOpenInfo(projectItemViewModel.Model.RemoteProjectInfo.Guid, ServerURL);
			ServerProjectDocument serverProject = (ServerProjectDocument)ClientApplication.Instance.WindowManager.OnOpenDocument(RentaZoDocTypeManager.DocTypeExtensionForServerProject, openInfo);
			try
			{
				serverProject.ProjectManager.WrapUpProject(serverProject.ServerProjectInfo.Guid);
				RefreshList();
			}
			finally
			{
				ClientApplication.Instance.WindowManager.OnCloseDocument(serverProject);
			}
		}

		#endregion
	}
}
