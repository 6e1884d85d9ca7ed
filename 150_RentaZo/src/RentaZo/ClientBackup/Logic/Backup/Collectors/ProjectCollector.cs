/*
 * Picks the projects to back up and, for each one, archives its project folder and adds metadata
 * to the shared BackupInfo. The metadata is the project block plus what its project record lists:
 * translation memory and term base entries, and the GUIDs of local corpora, non-remote muses and
 * light resources found in the project folder. The class derives from
 * Collector<ProjectAdminInfoBlock> and overrides its hooks for item selection, file collection,
 * metadata, backup item IDs and missing-item detection. Project data comes from IProjectRegistry
 * and light resource IDs from ILightResourceRegistry.
 */
using RentaZo.ClientBackup.Logic.Common.Models;
using RentaZo.ClientBackup.Logic.Common.Registries;
using RentaZo.Project;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace RentaZo.ClientBackup.Logic.Backup.Collectors
{
	public class ProjectCollector : Collector<ProjectAdminInfoBlock>
	{
        /// <summary>
        /// Top-level backup folder for project archives; DestinationFolderName returns it.
        /// </summary>
        public const string ProjectsDestinationFolderName = "Projects";
		
		private readonly IProjectRegistry projectRegistry;
		private readonly ILightResourceRegistry lightResourceRegistry;

		public ProjectCollector(BackupInfo backupInfo,
			BackupSettings backupSettings,
			IProjectRegistry projectRegistry,
			ILightResourceRegistry lightResourceRegistry) : base(backupInfo, backupSettings)
		{
			// Both registries are required, so a null one fails construction at once rather than
			// at first use.
			this.projectRegistry = projectRegistry ?? throw new ArgumentNullException(nameof(projectRegistry));
			this.lightResourceRegistry = lightResourceRegistry ?? throw new ArgumentNullException(nameof(lightResourceRegistry));
		}

		public override string DestinationFolderName => ProjectsDestinationFolderName;

		protected override void CollectFiles(ProjectAdminInfoBlock project)
		{
			// Archives the whole project folder at Path.Combine("Projects", project name), tagged
			// with the project's backup item ID; a project named Alpha goes under Projects then
			// Alpha.
			AddDirectoryArchive(project.ProjectFolderFullPath, Path.Combine(this.DestinationFolderName, project.CoreInfo.Name), CreateBackupItemId(project));
		}

		protected override void CollectMetaData(ProjectAdminInfoBlock project)
		{
			// The list is created by the first project collected, so later projects append to the
			// same BackupInfo.Projects.
			if (BackupInfo.Projects == null)
				BackupInfo.Projects = new List<ProjectBackupInfo>();

			// The project record supplies the resource lists read by the helpers below; light
			// resources are looked up from the folder path instead.
			var projectRecord = projectRegistry.GetProjectRecord(project);
			var projectBackupInfo = new ProjectBackupInfo() { ProjectInfo = project };

			CollectProjectResourceInfos(projectBackupInfo, projectRecord);

			BackupInfo.Projects.Add(projectBackupInfo);
		}

		protected override IEnumerable<ProjectAdminInfoBlock> GetItems()
		{
			// With BackupAllProjects every backupable project is taken; otherwise only projects
			// whose ID-and-name BackupItemId is in SelectedProjects, and a null selection yields
			// none.
			return projectRegistry.GetAllBackupableProjects().Where(p => backupSettings.BackupAllProjects || (backupSettings.SelectedProjects?.Contains(CreateBackupItemId(p)) ?? false));
		}

		/// <summary>
		/// Each helper sets its property only when it finds at least one entry, so a project
		/// without such resources leaves that property as it was rather than setting an empty list.
		/// </summary>
		private void CollectProjectResourceInfos(ProjectBackupInfo projectBackupInfo, ProjectInfo projectRecord)
		{
			this.CollectProjectTranslationMemoryInfos(projectBackupInfo, projectRecord);
			this.CollectProjectTermBaseInfos(projectBackupInfo, projectRecord);
			this.CollectProjectCorpusInfos(projectBackupInfo, projectRecord);
			this.CollectProjectLightResourceInfos(projectBackupInfo);
			this.CollectMuses(projectBackupInfo, projectRecord);
		}

		private void CollectProjectTranslationMemoryInfos(ProjectBackupInfo projectBackupInfo, ProjectInfo projectRecord)
		{
			// Keeps translation memory entries whose global info is local or remote.
			var translationMemoryProjectInfos = projectRecord.TMProjectInfos
				.GetAll(tm => tm.GlobalInfo.IsLocal() || tm.GlobalInfo.IsRemote())
				.ToList();

			if (translationMemoryProjectInfos.Any())
				projectBackupInfo.TranslationMemories = translationMemoryProjectInfos;
		}

		private void CollectProjectTermBaseInfos(ProjectBackupInfo projectBackupInfo, ProjectInfo projectRecord)
		{
			var termBaseProjectInfos = projectRecord.TBProjectInfos
				.GetAll(tb => tb.GlobalInfo.IsLocal() || tb.GlobalInfo.IsRemote())
				.ToList();

			if (termBaseProjectInfos.Any())
				projectBackupInfo.TermBases = termBaseProjectInfos;
		}

		private void CollectProjectCorpusInfos(ProjectBackupInfo projectBackupInfo, ProjectInfo projectRecord)
		{
			// Only local corpora are kept, stored by GUID.
			var corpusInfos = projectRecord.RDProjectInfos.CorpusList.Where(c => c.IsLocal()).ToList();

			if (corpusInfos.Any())
				projectBackupInfo.Corpora = corpusInfos.Select(c => c.Guid).ToList();
		}

		private void CollectProjectLightResourceInfos(ProjectBackupInfo projectBackupInfo)
		{
			var lightResourcesGuids = lightResourceRegistry.GetProjectLightResourceIds(projectBackupInfo.ProjectInfo.ProjectFolderFullPath).ToList();

			if (lightResourcesGuids.Any())
				projectBackupInfo.LightResources = lightResourcesGuids;
		}

		private void CollectMuses(ProjectBackupInfo projectBackupInfo, ProjectInfo projectRecord)
		{
			// Muses marked remote are dropped; the rest are stored by MuseGuid.
			var muses = projectRecord.MuseProjectInfos.Muses.Where(m => !m.IsRemote).ToList();

			if (muses.Any())
				projectBackupInfo.Muses = muses.Select(m => m.MuseGuid).ToList();
		}

		/// <summary>
		/// Pairs the project's core ID with its name; the same ID is used for selection matching
		/// and archive tagging.
		/// </summary>
		protected override BackupItemId CreateBackupItemId(ProjectAdminInfoBlock item) => new BackupItemId(item.CoreInfo.ID, item.CoreInfo.Name);

		/// <summary>
		/// Passes null as the selection when all projects are chosen, otherwise the saved
		/// selection, together with the IDs of the projects backupable now.
		/// </summary>
		protected override HashSet<BackupItemId> GetDeletedItemsFromSettings(BackupSettings settings)
			=> GetDeletedItems(settings.BackupAllProjects ? null : settings.SelectedProjects, projectRegistry.GetAllBackupableProjects().Select(CreateBackupItemId).ToHashSet());

		protected override HashSet<BackupItemId> GetSelectedItemsFromSchedule(Schedule.ScheduledBackupConfig schedule) => schedule.SelectedProjects;

		/// <summary>
		/// Resource key for the warning header shown for missing projects.
		/// </summary>
		protected override string MissingItemsHeaderKey => "BackupWizard.LogDetailsView.Warnings.DeletedProjects";
	}
}
