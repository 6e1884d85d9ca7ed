/*
 * Lists the backupable termbases from the registry and ties them to the project scope. A termbase
 * used by a selected project is disabled, and so kept selected, when it is primary in any of those
 * projects or when reference termbases are backed up too. Disabled states are recomputed whenever
 * the project selection or that option changes. Initial selection comes from the backup settings.
 */
#nullable enable
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using RentaZo.ClientBackup.Logic.Backup;
using RentaZo.ClientBackup.Logic.Common.Models;
using RentaZo.ClientBackup.Logic.Common.Registries;

namespace RentaZo.ClientBackup.Wizard.Backup.BackupScopes
{
    internal class TermBaseScope : Scope<TermBaseScopeItem>
    {
        private readonly ITermBaseRegistry termBaseRegistry;

        private readonly ProjectScope projectScope;

        public TermBaseScope(ITermBaseRegistry termBaseRegistry, ProjectScope projectScope, BackupSettings backupSettings, bool allowSelectingWithoutItems = false)
            : base(backupSettings, allowSelectingWithoutItems)
        {
            this.termBaseRegistry = termBaseRegistry ?? throw new ArgumentNullException(nameof(termBaseRegistry));
            this.projectScope = projectScope ?? throw new ArgumentNullException(nameof(projectScope));
            projectScope.PropertyChanged += OnProjectScopePropertyChanged;
        }


        protected override bool IsBackupAllSetInSettings()
        {
            return backupSettings?.BackupAllTermBases ?? false;
        }

        protected override IReadOnlyCollection<TermBaseScopeItem> GetItems()
        {
            var projectTermBases = GetAllProjectTBs();
            return ConvertItems(termBaseRegistry.GetAllBackupableTermBases(), tb => ConvertItem(tb, projectTermBases));
        }

        private TermBaseScopeItem ConvertItem(Termbase.Common.TBGlobalInfo tbInfo, IDictionary<Guid, bool> projectTermBases)
        {
            var isTbDisabled = IsTBDisabled(projectTermBases, tbInfo.Guid);

            // An item is selected if it is disabled, if all termbases are backed up, or if the
            // settings list includes it. With no settings or no list, the Contains check gives
            // null and the item is selected, so only a list that lacks it leaves it unselected.
            return new TermBaseScopeItem(tbInfo)
            {
                IsDisabled = isTbDisabled,
                IsSelected = isTbDisabled || ((backupSettings?.BackupAllTermBases ?? false) ||
                            backupSettings?.SelectedTermBases?.Contains(new BackupItemId(tbInfo.Guid, "")) != false)
            };
        }

        private void OnProjectScopePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName is nameof(ProjectScope.SelectedItems) or nameof(ProjectScope.BackUpReferenceTBs))
            {
                UpdateProjectTermBases();
            }
        }

        private void UpdateProjectTermBases()
        {
            var projectTermBases = GetAllProjectTBs();

            foreach (var item in Items)
            {
                item.IsDisabled = IsTBDisabled(projectTermBases, item.Id);
            }
        }

        private bool IsTBDisabled(IDictionary<Guid, bool> projectTermBases, Guid tbGuid)
        {
            // Example: a termbase used only as a reference is disabled only while
            // BackUpReferenceTBs is on. One outside the selected projects stays enabled.
            return projectTermBases.TryGetValue(tbGuid, out bool isPrimary) && (isPrimary || projectScope.BackUpReferenceTBs);
        }

        private IDictionary<Guid, bool> GetAllProjectTBs()
        {
            // Entries from all selected projects merge by Guid, so a termbase that is primary in
            // one and a reference in another gives true.
            return projectScope.SelectedItems.SelectMany(p => p.TermBases).GroupBy(tb => tb.Key)
                .ToDictionary(tbGroup => tbGroup.Key, tbGroup => tbGroup.Any(tm => tm.Value));
        }
    }
}
