using RentaZo.ClientBackup.Logic.Backup;
using RentaZo.ClientBackup.Logic.Common.Models;
using RentaZo.ClientBackup.Logic.Common.Registries;
using RentaZo.ReferenceDocuments.Common;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace RentaZo.ClientBackup.Wizard.Backup.BackupScopes
{
    /// <summary>
    /// Represents all corpora roots.
    /// </summary>
    internal class CorpusScope : Scope<CorpusScopeItem>
    {
        /// <summary>
        /// Holds the corpus registry instance.
        /// </summary>
        private readonly ICorpusRegistry corpusRegistry;
        private readonly ProjectScope projectScope;

        /// <summary>
        /// Creates a new instance.
        /// </summary>
        /// <param name="corpusRegistry"><inheritdoc cref="corpusRegistry" path="/summary"/></param>
        /// <param name="allowSelectingWithoutItems"><inheritdoc cref="Scope{TItems}.AllowSelectingWithoutItems"/></param>
        public CorpusScope(ICorpusRegistry corpusRegistry, ProjectScope projectScope, BackupSettings backupSettings, bool allowSelectingWithoutItems = false)
            : base(backupSettings, allowSelectingWithoutItems)
        {
            // Null dependencies fail at construction rather than on first use of the registries.
            this.corpusRegistry = corpusRegistry ?? throw new ArgumentNullException(nameof(corpusRegistry));
            this.projectScope = projectScope ?? throw new ArgumentNullException(nameof(projectScope));
            // The scope subscribes to the project scope for its whole life, so project selection
            // changes keep the disabled corpora current.
            projectScope.PropertyChanged += OnProjectScopePropertyChanged;
        }

        /// <summary>
        /// Gets all scope items.
        /// </summary>
        protected override IReadOnlyCollection<CorpusScopeItem> GetItems()
        {
            // The set is built once per load so that each corpus lookup below is a hash lookup.
            IReadOnlyCollection<Guid> projectCorpora = GetAllProjectCorpora();
            return ConvertItems(corpusRegistry.GetAllBackupableCorpusInfos(), c => ConvertItem(c, projectCorpora));
        }

        /// <summary>
        /// Gets if the <c>BackupingCorpora</c> setting is set in the backup settings.
        /// </summary>
        protected override bool IsBackupAllSetInSettings()
        {
            return backupSettings?.BackupAllCorpora ?? false;
        }

        /// <summary>
        /// Makes a view representation from the corpus info.
        /// </summary>
        /// <param name="corpusInfo">The corpus info.</param>
        /// <param name="projectCorpora">The corpora handled as part of all projects on the computer.</param>
        /// <returns>A display representation of <paramref name="corpusInfo"/>.</returns>
        private CorpusScopeItem ConvertItem(CorpusInfo corpusInfo, IReadOnlyCollection<Guid> projectCorpora)
        {
            // A corpus used by any selected project is disabled and never preselected, so it is
            // not backed up twice.
            var project = projectCorpora.Contains(corpusInfo.Guid);
            // Preselection rules: with "back up all" set in the settings nothing is preselected
            // individually; with no saved corpus list every corpus is preselected; otherwise only
            // the saved ids are.
            var converted = new CorpusScopeItem(corpusInfo)
            {
                IsDisabled = project,
                IsSelected = !project && !(backupSettings?.BackupAllCorpora ?? false) && (backupSettings?.SelectedCorpora?.Contains(BackupItemId.FromGuid(corpusInfo.Guid)) ?? true)
            };
            return converted;
        }

        /// <summary>
        /// Handles changes in the selected project.
        /// </summary>
        /// <remarks>
        /// We cannot select a corpus that is handled as part of a selected project.
        /// This function handles "disabling" these corpora.
        /// </remarks>
        private void OnProjectScopePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a change of the selected projects affects which corpora are disabled.
            if (e.PropertyName != nameof(projectScope.SelectedItems))
            {
                return;
            }

            IReadOnlyCollection<Guid> projectCorpora = GetAllProjectCorpora();
            foreach (var corpusScopeItem in Items)
            {
                // Disabling does not clear IsSelected, so a corpus chosen earlier stays selected
                // after a project that covers it is picked.
                corpusScopeItem.IsDisabled = projectCorpora.Contains(corpusScopeItem.Id);
            }
        }

        /// <summary>
        /// Gets the guids of all corpora included with the projects.
        /// </summary>
        private IReadOnlyCollection<Guid> GetAllProjectCorpora()
        {
            // A hash set removes corpora shared by several projects and makes Contains cheap.
            return projectScope.SelectedItems
                .SelectMany(p => p.Corpora)
                .ToHashSet();
        }
    }
}
