/*
 * Renames a local project by moving its folder to a sibling folder with the new name. It then
 * loads project.mprx from the new location, writes the new name into it and copies the name into
 * the admin block. Any failure is rethrown as ProjectRenameException with a localized message. The
 * project registry is saved on success and failure alike, and the recent-project entry is updated
 * only on success.
 */
using RentaZo.Common;
using RentaZo.Project.LogicAndData;
using Bridarix.Utils;
using System;
using System.IO;

namespace RentaZo.Project.ManageProjects
{
	internal class RenameLocalProjectsController
	{
		private string newName;

		private ProjectAdminInfoBlock projectAdminInfoBlock;

		public RenameLocalProjectsController(ProjectAdminInfoBlock projectAdminInfoBlock, string newName)
		{
			if (projectAdminInfoBlock == null)
			{
				throw new ArgumentNullException("projectAdminInfoBlock cannot be NULL.");
			}
			// A whitespace-only name is rejected as well as null or empty.
			if (string.IsNullOrWhiteSpace(newName))
			{
				throw new ArgumentNullException("newName cannot be NULL or empty.");
			}
			this.projectAdminInfoBlock = projectAdminInfoBlock;
			this.newName = newName;
		}

		public void Rename()
		{
			string projectFolderFullPath = projectAdminInfoBlock.ProjectFolderFullPath;
			// For example, a folder Projects\Alpha renamed to Beta gives Projects\Beta, with the
			// project file at Projects\Beta\project.mprx.
			string text = Path.Combine(Path.GetDirectoryName(projectFolderFullPath), newName);
			string text2 = Path.Combine(text, "project.mprx");
			ProjectInfo projectInfo = null;
			try
			{
				// The folder moves first, and the file is read from its new place. If the move
				// throws, nothing else changes and the admin block keeps its old path.
				moveDirectory(text);
				projectInfo = SerializationHelper.DeserializeXML<ProjectInfo>(text2);
				if (projectInfo == null)
				{
					throw new ApplicationException("Could not load project data.");
				}
				updateProjectFile(projectInfo, text2);
			}
			catch (Exception ex)
			{
				// If the move or load failed, projectInfo is null and the admin block's name is
				// shown, which is still the old name because updateProjectFile sets it last.
				string arg = ((projectInfo == null) ? projectAdminInfoBlock.CoreInfo.Name : (projectInfo.CoreInfo.Name ?? string.Empty));
				throw new ProjectRenameException(string.Format(RentaZoResourceManager.Instance.GetString("Project.Rename.Failed.Text"), arg) + Environment.NewLine + Environment.NewLine + ex.Message, true);
			}
			finally
			{
				// Saved even on failure, so a folder that has already moved keeps its new path in
				// the registry.
				ProjectRegisty.SaveList();
			}
			// Reached only on success, since the catch block always rethrows.
			updateRecentProjectList(projectFolderFullPath, text2);
		}

		private void moveDirectory(string newPath)
		{
			Directory.Move(projectAdminInfoBlock.ProjectFolderFullPath, newPath);
			// Updated only after Directory.Move succeeds.
			projectAdminInfoBlock.ProjectFolderFullPath = newPath;
		}

		private void updateProjectFile(ProjectInfo projectInfo, string newProjectFile)
		{
			projectInfo.CoreInfo.Name = newName;
			SerializationHelper.SerializeXML(projectInfo, newProjectFile);
			// The file is written before the in-memory name changes, so a failed write leaves the
			// admin block with the old name.
			projectAdminInfoBlock.CoreInfo.Name = newName;
		}

		private void updateRecentProjectList(string projectPath, string newProjectFile)
		{
			// Rebuilds the old file path from the folder path captured before the move.
			string projectPath2 = Path.Combine(projectPath, "project.mprx");
			RecentProjectManager.Instance.RenameRecentProject(projectPath2, newProjectFile);
		}
	}
}
