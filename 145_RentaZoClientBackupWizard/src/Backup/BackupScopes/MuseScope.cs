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
    /// Represents all muses on the machine.
    /// </summary>
    internal class MuseScope : Scope<MuseScopeItem>
    {
        private readonly IMuseRegistry museRegistry;
        private readonly ProjectScope projectScope;

        /// <summary>
        /// Creates a new muse scope instance.
        /// </summary>
        /// <param name="allowSelectingWithoutItems"><inheritdoc cref="Scope{TItems}.AllowSelectingWithoutItems"/></param>
        public MuseScope(IMuseRegistry museRegistry, ProjectScope projectScope, BackupSettings backupSettings, bool allowSelectingWithoutItems = false)
            : base(backupSettings, allowSelectingWithoutItems)
        {
            // Null dependencies fail at construction rather than on first use.
            this.museRegistry = museRegistry ?? throw new ArgumentNullException(nameof(museRegistry));
            this.projectScope = projectScope ?? throw new ArgumentNullException(nameof(projectScope));
            // The scope subscribes to the project scope for its whole life so the disabled muses
            // follow the project selection.
            projectScope.PropertyChanged += OnProjectScopePropertyChanged;
        }

        /// <summary>
        /// Gets if the <c>BackupingMuses</c> setting is set in the backup settings.
        /// </summary>
        protected override bool IsBackupAllSetInSettings()
        {
            return backupSettings?.BackupAllMuses ?? false;
        }

        /// <summary>
        /// Converts the output of the registry to a view reprsentation.
        /// </summary>
        protected override IReadOnlyCollection<MuseScopeItem> GetItems()
        {
            IReadOnlyCollection<Guid> projectMuses = GetAllProjectMuses();
            // Registry records are wrapped as MuseInfo first so the conversion works on one shape.
            return ConvertItems(museRegistry.GetAllBackupableMuses().Select(m => new MuseInfo(m)), m => ConvertItem(m, projectMuses));
        }

        /// <summary>
        /// Makes a view representation from the muse info.
        /// </summary>
        /// <param name="muse">The muse info.</param>
        /// <param name="projectMuses">The muses handled as part of all projects on the computer.</param>
        /// <returns>A display representation of <paramref name="muse"/>.</returns>
        private MuseScopeItem ConvertItem(MuseInfo muse, IReadOnlyCollection<Guid> projectMuses)
        {
            // A muse used by a selected project is disabled and not preselected, to avoid backing
            // it up twice.
            var project = projectMuses.Contains(muse.Guid);
            // Preselection rules: "back up all" in the settings means no item is preselected; no
            // saved list means every item is preselected; otherwise only the saved ids are.
            var converted = new MuseScopeItem(muse)
            {
                IsDisabled = project,
                IsSelected = !project && !(backupSettings?.BackupAllMuses ?? false) && (backupSettings?.SelectedMuses?.Contains(BackupItemId.FromGuid(muse.Guid)) ?? true)
            };
            return converted;
        }

        /// <summary>
        /// Handles changes in the selected project.
        /// </summary>
        /// <remarks>
        /// We cannot select a muse that is handled as part of a selected project.
        /// This function handles "disabling" these muses.
        /// </remarks>
        private void OnProjectScopePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only changes to the selected projects alter the disabled muses.
            if (e.PropertyName != nameof(projectScope.SelectedItems))
            {
                return;
            }

            IReadOnlyCollection<Guid> projectMuses = GetAllProjectMuses();
            foreach (var museScopeItem in Items)
            {
                // Selection is left untouched; only the disabled flag follows the project choice.
                museScopeItem.IsDisabled = projectMuses.Contains(museScopeItem.Id);
            }
        }

        /// <summary>
        /// Gets the guids of all muses included with the projects.
        /// </summary>
        private IReadOnlyCollection<Guid> GetAllProjectMuses()
        {
            // The hash set removes muses shared by several projects.
            return projectScope.SelectedItems
                .SelectMany(i => i.Muses)
                .ToHashSet();
        }
    }
}
