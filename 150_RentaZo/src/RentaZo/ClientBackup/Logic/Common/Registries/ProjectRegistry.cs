/*
 * Lists projects from the project registry and reads or writes a project's record file. Backup
 * uses only local and imported projects, and reloads the list from its source.
 */
namespace RentaZo.ClientBackup.Logic.Common.Registries
{
    using System.Collections.Generic;
    using System.Linq;

    using global::RentaZo.Project;
    using global::RentaZo.TranslationEnvironment;

    using Bridarix.Utils;

    public class ProjectRegistry : IProjectRegistry
    {
        public IEnumerable<ProjectAdminInfoBlock> GetAllProjects() => ProjectRegisty.projectList;

        /// <summary>
        /// Only Local and Imported types count as backupable; all other project types are left out.
        /// </summary>
        public IEnumerable<ProjectAdminInfoBlock> GetAllBackupableProjects() =>
            GetAllProjects().Where(p => p.CoreInfo.Type == ProjectType.Local || p.CoreInfo.Type == ProjectType.Imported);

        /// <summary>
        /// The record is deserialized from the XML project file inside the project folder;
        /// SaveProjectRecord writes it back to the same path.
        /// </summary>
        public ProjectInfo GetProjectRecord(ProjectAdminInfoBlock project)
        {
            var projectFilePath = ProjectDocument.GetProjectFilePath(project.ProjectFolderFullPath);
            return SerializationHelper.DeserializeXML<ProjectInfo>(projectFilePath);
        }

        public void SaveProjectRecord(ProjectAdminInfoBlock project, ProjectInfo projectRecord)
        {
            var projectFilePath = ProjectDocument.GetProjectFilePath(project.ProjectFolderFullPath);
            SerializationHelper.SerializeXML(projectRecord, projectFilePath);
        }

        public void RegisterProject(ProjectAdminInfoBlock project) => ProjectRegisty.AddProject(project);

        public void Reload() => ProjectRegisty.LoadList();
    }
}
