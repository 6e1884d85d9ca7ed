using RentaZo.ClientBackup.Configuration;
using RentaZo.ClientBackup.Logic.Backup;
using RentaZo.ClientBackup.Logic.Common.Models;
using RentaZo.ClientBackup.Logic.Common.Registries;
using RentaZo.Project;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RentaZo.ClientBackup.Wizard.Backup.BackupScopes
{
    /// <summary>
    /// Represents the scope of projects.
    /// </summary>
    internal class ProjectScope : Scope<ProjectScopeItem>
    {
        /// <summary>
        /// Holds the project regsitry.
        /// </summary>
        private readonly IProjectRegistry projectRegistry;
        private readonly ILightResourceRegistry lightResourceRegistry;
        private bool backUpReferenceTMs;
        private bool backUpReferenceTBs;

        /// <summary>
        /// Creates a new instance.
        /// </summary>
        /// <param name="projectRegistry"><inheritdoc cref="projectRegistry" path="/summary"/></param>
        /// <param name="allowSelectingWithoutItems"><inheritdoc cref="Scope{TItems}.AllowSelectingWithoutItems"/></param>
        public ProjectScope(IProjectRegistry projectRegistry, ILightResourceRegistry lightResourceRegistry, BackupSettings backupSettings, bool allowSelectingWithoutItems = false)
            : base(backupSettings, allowSelectingWithoutItems)
        {
            this.projectRegistry = projectRegistry ?? throw new ArgumentNullException(nameof(projectRegistry));
            this.lightResourceRegistry = lightResourceRegistry ?? throw new ArgumentNullException(nameof(lightResourceRegistry));
            // The reference TM and TB choices start from the saved wizard preferences, not from
            // the backup settings.
            BackupWizardPreferences preferences = BackupWizardPreferencesStore.Instance.Data;
            BackUpReferenceTMs = preferences.BackUpReferenceTMs;
            BackUpReferenceTBs = preferences.BackUpReferenceTBs;
        }

        /// <summary>
        /// Gets or sets backing up reference TMs.
        /// </summary>
        public bool BackUpReferenceTMs
        {
            get => backUpReferenceTMs;
            // Set raises change notification only when the value really changes.
            set => Set(ref backUpReferenceTMs, value);
        }

        /// <summary>
        /// Gets or sets backing up reference TBs.
        /// </summary>
        public bool BackUpReferenceTBs
        {
            get => backUpReferenceTBs;
            set => Set(ref backUpReferenceTBs, value);
        }

        /// <summary>
        /// Gets if the <c>BackupingProjects</c> setting is set in the backup settings.
        /// </summary>
        protected override bool IsBackupAllSetInSettings()
        {
            return backupSettings?.BackupAllProjects ?? false;
        }

        /// <summary>
        /// Converts the result of <see cref="projectRegistry.GetAllBackupableProjects"/>.
        /// </summary>
        protected override IReadOnlyCollection<ProjectScopeItem> GetItems()
        {
            return ConvertItems(projectRegistry.GetAllBackupableProjects(), ConvertItem);
        }

        /// <summary>
        /// Converts one record of <see cref="projectRegistry.GetAllBackupableProjects"/>.
        /// </summary>
        /// <param name="project">The project admin info.</param>
        private ProjectScopeItem ConvertItem(ProjectAdminInfoBlock project)
        {
            // A project without a readable record is dropped from the list, since a null is
            // returned instead of an item.
            ProjectInfo projectInfo = projectRegistry.GetProjectRecord(project);
            if (projectInfo is null)
            {
                return null;
            }

            // The project's light resource ids are gathered here; the light resource scope uses
            // them to disable resources already covered by the project.
            var lightResourceIds = lightResourceRegistry.GetProjectLightResourceIds(project.ProjectFolderFullPath);
            // Projects are never disabled; their preselection follows the same rules as the other
            // scopes, keyed by the project core id.
            var converted = new ProjectScopeItem(project, projectInfo, lightResourceIds.ToHashSet())
            {
                IsSelected = !(backupSettings?.BackupAllProjects ?? false) && (backupSettings?.SelectedProjects?.Contains(BackupItemId.FromGuid(project.CoreInfo.ID)) ?? true)
            };
            return converted;
        }
    }
}
