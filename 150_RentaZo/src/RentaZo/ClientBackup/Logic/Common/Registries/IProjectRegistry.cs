/*
 * Access to projects: listing all or only backupable ones, reading and saving a project's record,
 * registering a project, and reloading.
 */
using RentaZo.Project;
using System.Collections.Generic;

namespace RentaZo.ClientBackup.Logic.Common.Registries
{
	public interface IProjectRegistry
	{
		IEnumerable<ProjectAdminInfoBlock> GetAllProjects();
		IEnumerable<ProjectAdminInfoBlock> GetAllBackupableProjects();
		ProjectInfo GetProjectRecord(ProjectAdminInfoBlock project);
		void SaveProjectRecord(ProjectAdminInfoBlock project, ProjectInfo projectRecord);
		void RegisterProject(ProjectAdminInfoBlock project);
		void Reload();
	}
}
