/*
 * Holds a list of selectable backup items behind a three-state BackUp flag: true when all are
 * selected, false when none are, and null when mixed. Initialize loads items from the subclass's
 * GetItems and moves the item subscriptions to the new list. It selects everything when there are
 * no settings or the settings ask to back up all. Each item IsSelected change runs
 * RaiseSelectedItemsChanged, which recomputes the flag and raises BackUp and SelectedItems. The
 * class's own PropertyChanged handler then refreshes HasItems, IsEnabled and SelectedItemsCount.
 */
#nullable enable
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using RentaZo.ClientBackup.Logic.Backup;
using RentaZo.ClientBackup.Logic.Common.Models;
using RentaZo.Controls.WPF.Common;

namespace RentaZo.ClientBackup.Wizard.Backup.BackupScopes
{
    internal abstract class Scope<TScopeItem> : ViewModelBase, IScope<TScopeItem>
        where TScopeItem : ScopeItem
    {
        protected readonly BackupSettings backupSettings;

        /// <summary>
        /// When true, the flag can be turned on while the scope has no items.
        /// </summary>
        protected readonly bool allowSelectingWithoutItems;

        private bool? backup;

        protected IReadOnlyCollection<TScopeItem> items = Array.Empty<TScopeItem>();

        public Scope(BackupSettings backupSettings, bool allowSelectingWithoutItems)
        {
            this.backupSettings = backupSettings;
            this.allowSelectingWithoutItems = allowSelectingWithoutItems;
            PropertyChanged += OnPropertyChanged;
        }

        public IReadOnlyCollection<TScopeItem> Items
        {
            get => items;
            private set
            {
                Set(ref items, value);
            }
        }

        public bool HasItems => Items.Any();

        public bool IsEnabled => HasItems || allowSelectingWithoutItems;

        public IReadOnlyCollection<TScopeItem> SelectedItems => Items.Where(i => i.IsSelected).ToList();

        public HashSet<BackupItemId> SelectedItemIds => SelectedItems.Select(i => new BackupItemId(i.Id, i.Name)).ToHashSet();

        public int SelectedItemsCount => SelectedItems.Count;

        public bool? BackUp
        {
            get => backup;
            set
            {
                // Example: two enabled unselected items plus one disabled item give a null state.
                // A request for false would have nothing to clear, so it becomes true and selects
                // both.
                if (backup == null && value == false && Items.Where(p => !p.IsDisabled).All(p => p.IsSelected == value))
                {
                    // Do not let the user cancel the initial Select All
                    value = true;
                }

                Set(ref backup, value);

                // Disabled items are skipped because ScopeItem keeps them selected anyway.
                foreach (var item in Items.Where(p => !p.IsDisabled))
                {
                    item.IsSelected = value!.Value;
                }

                // The flag is then recomputed from the items, so false with a disabled item
                // present ends up null.
                RaiseSelectedItemsChanged();
            }
        }

        public void Initialize()
        {
            // Detaching from the old items stops discarded items from raising selection changes
            // and avoids double handlers when Initialize runs again.
            foreach (var item in Items)
            {
                item.PropertyChanged -= OnItemPropertyChanged;
            }
            Items = GetItems() ?? Array.Empty<TScopeItem>();

            foreach (var item in Items)
            {
                item.PropertyChanged += OnItemPropertyChanged;
            }

            // Otherwise the items keep the selection that GetItems gave them.
            if (backupSettings == null || IsBackupAllSetInSettings())
            {
                BackUp = true;
            }
        }

        public void RaiseSelectedItemsChanged()
        {
            RefreshBackupState();
            RaisePropertyChanged(nameof(BackUp));
            RaisePropertyChanged(nameof(SelectedItems));
        }

        protected IReadOnlyCollection<TScopeItem> ConvertItems<TSource>(IEnumerable<TSource> sourceItems,
            Func<TSource, TScopeItem> convert)
        {
            // A converter may return null to drop an item, and the results are materialized into a
            // list.
            return sourceItems.Select(convert).Where(i => i != null).ToList();
        }

        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(Items):
                    RefreshBackupState();
                    RaisePropertyChanged(nameof(HasItems));
                    RaisePropertyChanged(nameof(IsEnabled));
                    RaisePropertyChanged(nameof(SelectedItems));
                    break;
                case nameof(SelectedItems):
                    // When SelectedItems are changed from this class it raises PropertyChanged for BackUp property,
                    // but it doesn't change SelectedItemsCount and SelectedItemIds properties so their calculation state is also unchanged.
                    RefreshBackupState();
                    RaisePropertyChanged(nameof(SelectedItemsCount));
                    break;
            }
        }

        /// <summary>
        /// Updates the field without raising BackUp; callers raise it afterwards.
        /// </summary>
        private void RefreshBackupState()
        {
            if (Items.Count == 0)
            {
                // An empty scope is forced to false unless selecting without items is allowed and
                // a value was already set; in that case the user's choice stays.
                if (!allowSelectingWithoutItems || backup == null)
                {
                    backup = false;
                }
            }
            else
            {
                // Example: 3 items with 2 selected give null, 3 selected give true, and none
                // selected gives false. Disabled items count as selected.
                backup = Items.All(p => p.IsSelected) ? true : (!Items.All(p => !p.IsSelected) ? default(bool?) : false);
            }
        }

        protected abstract IReadOnlyCollection<TScopeItem> GetItems();

        protected abstract bool IsBackupAllSetInSettings();

        private void OnItemPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(ScopeItem.IsSelected):
                    RaiseSelectedItemsChanged();
                    break;
            }
        }
    }
}
