using RentaZo.ClientBackup.Logic.Backup;
using RentaZo.ClientBackup.Logic.Common.Models;
using RentaZo.ClientBackup.Logic.Common.Registries;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace RentaZo.ClientBackup.Wizard.Backup.BackupScopes
{
    /// <summary>
    /// A scope for backing up light resources.
    /// </summary>
    internal class LightResourceScope : Scope<LightResourceScopeItem>
    {
        private readonly ILightResourceRegistry lightResourceRegistry;
        private readonly ProjectScope projectScope;

        /// <summary>
        /// Creates a new instance of the lignt resource scope.
        /// </summary>
        /// <param name="lightResourceRegistry"><inheritdoc cref="lightResourceRegistry" path="/summary"/></param>
        /// <inheritdoc cref="Scope{TItems}.Scope(BackupSettings, bool)"/>
        public LightResourceScope(ILightResourceRegistry lightResourceRegistry, ProjectScope projectScope, BackupSettings backupSettings, bool allowSelectingWithoutItems = false)
            : base(backupSettings, allowSelectingWithoutItems)
        {
            // Null dependencies fail at construction rather than on first use.
            this.lightResourceRegistry = lightResourceRegistry ?? throw new ArgumentNullException(nameof(lightResourceRegistry));
            this.projectScope = projectScope ?? throw new ArgumentNullException(nameof(projectScope));
            // The scope subscribes to the project scope for its whole life so the disabled flags
            // follow the project selection.
            projectScope.PropertyChanged += OnProjectScopePropertyChanged;
        }

        /// <summary>
        /// Gets if the <c>BackupingLightResources</c> setting is set in the backup settings.
        /// </summary>
        protected override bool IsBackupAllSetInSettings()
        {
            return backupSettings?.BackupAllLightResources ?? false;
        }

        /// <summary>
        /// Converts the result of <see cref="LightResourceRegistry.GetAllBackupableLightResources"/>.
        /// </summary>
        protected override IReadOnlyCollection<LightResourceScopeItem> GetItems()
        {
            // Resources of the currently selected projects are collected once, before the
            // conversion, for fast lookups.
            IReadOnlyCollection<Guid> projectLightResources = GetAllProjectLightResources();
            return ConvertItems(lightResourceRegistry.GetAllBackupableLightResources(), r => ConvertItem(r, projectLightResources));
        }

        /// <summary>
        /// Makes a view representation from the light resource info.
        /// </summary>
        /// <param name="item">The light resource info.</param>
        /// <param name="projectLightResources">The light resources handled as part of all projects on the computer.</param>
        /// <returns>A display representation of <paramref name="item"/>.</returns>
        private LightResourceScopeItem ConvertItem(ResourceInfoWithType item, IReadOnlyCollection<Guid> projectLightResources)
        {
            var resource = item.ResourceInfo;
            // A resource used by a selected project is disabled and not preselected, so it is not
            // included twice.
            var project = projectLightResources.Contains(resource.Guid);
            // Preselection rules: "back up all" in the settings leaves every item unselected
            // individually; no saved list selects every item; otherwise only the saved ids are
            // selected.
            var converted = new LightResourceScopeItem(item)
            {
                IsDisabled = project,
                IsSelected = !project && !(backupSettings?.BackupAllLightResources ?? false) && (backupSettings?.SelectedLightResources?.Contains(BackupItemId.FromGuid(resource.Guid)) ?? true)
            };
            return converted;
        }

        /// <summary>
        /// Handles changes in the selected projects.
        /// </summary>
        /// <remarks>
        /// The user should not select light resources that will be backed up as part of a selected project since they would be included twice.
        /// This function handles the "disabling" of light resources part of projects.
        /// </remarks>
        private void OnProjectScopePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Other project scope property changes do not affect which light resources are
            // disabled.
            if (e.PropertyName != nameof(projectScope.SelectedItems))
            {
                return;
            }

            IReadOnlyCollection<Guid> projectLightResources = GetAllProjectLightResources();
            foreach (var item in Items)
            {
                // Only the disabled flag is refreshed here; an existing selection is left as it
                // is.
                item.IsDisabled = projectLightResources.Contains(item.Id);
            }
        }

        /// <summary>
        /// Gets the guids of all light resources included with the projects.
        /// </summary>
        private IReadOnlyCollection<Guid> GetAllProjectLightResources()
        {
            // The hash set removes resources shared by several projects.
            return projectScope.SelectedItems
                .SelectMany(i => i.LightResources)
                .ToHashSet();
        }
    }
}
