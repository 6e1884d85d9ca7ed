using GalaSoft.MvvmLight.Command;
using RentaZo.ClientBackup.Wizard.Backup.BackupScopes;
using RentaZo.Controls.WPF.Common;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RentaZo.ClientBackup.Wizard.Backup.Customize
{
    /// <summary>
    /// Base class for the view model of the Projects / Muses / Corpora / LightResources pages.
    /// </summary>
    /// <remarks>It contains the common functionality between the Muse, LightResource and Corpus pages.</remarks>
    /// <typeparam name="TScope">The scope of the page.</typeparam>
    internal abstract class CustomizeViewModel<TScope> : ViewModelBase
        where TScope : IScope<ScopeItem>
    {
        /// <summary>
        /// When <c>true</c> then we don't have to listen to our item's property changed since we're changing their values.
        /// </summary>
        /// <remarks>
        /// Changing the scope items set the scope, loaded from the PC or created fresh, and this will have to propagate
        /// to our view model.
        /// But our own changes should not propagate to our scope items. This can happen if we have 2 sources, a selected item (e.g. Project), and a dependent one (Muse).
        /// When the item is selected, we have to be able to select the dependent one, like selecting a project has to select all muses.
        /// </remarks>
        private bool suppressItemSelectionChanges;

        protected CustomizeViewModel(TScope scope)
        {
            // The scope is kept as given; only the cloned items below are touched until
            // UpdateItems copies the choices back.
            Scope = scope;

            // Make copies of our scope items so we can select unselect them without propagating it to the backup scopes.
            Items = SortItems(Scope.Items.Select(i => i.Clone()))?.ToList() ?? new List<ScopeItem>();
            // Every clone is subscribed so a click on any row refreshes the tri-state header; the
            // handlers are never detached, so the items live as long as this view model.
            foreach (ScopeItem item in Items)
            {
                item.PropertyChanged += OnItemPropertyChanged;
            }

            // Register clicking on an item name.
            NameClickedCommand = new RelayCommand<ScopeItem>(NameClicked);
        }

        /// <summary>
        /// Gets the command which is invoked to handle a <see cref="ScopeItem.Name"/> click.
        /// </summary>
        public RelayCommand<ScopeItem> NameClickedCommand { get; }

        /// <summary>
        /// Gets all of the available scpoe items.
        /// </summary>
        public TScope Scope { get; }

        /// <summary>
        /// Gets all of the available scope items.
        /// </summary>
        public IReadOnlyCollection<ScopeItem> Items { get; }

        /// <summary>
        /// Gets or sets if all of the scope items are to be backed up.
        /// </summary>
        public bool? BackUpAll
        {
            // The getter is recomputed on every read rather than cached, so it always reflects the
            // current item selections.
            get => ((Func<bool?>)(() =>
            {
                // An empty page shows an unchecked header rather than an indeterminate one.
                if (Items.Count == 0)
                {
                    return false;
                }

                if (Items.All(i => i.IsSelected))
                {
                    return true;
                }

                if (Items.All(i => !i.IsSelected))
                {
                    return false;
                }
                // Mixed selection yields null, which a three-state check box shows as
                // indeterminate.
                return null;
            }))();

            set
            {
                // The incoming value is ignored and replaced by a toggle of the current state: all
                // selected goes to none, while none or mixed goes to all. For example, with 2 of 5
                // selected the header is null, null counts as false, and all enabled items become
                // selected.
                value = !(BackUpAll ?? false);
                try
                {
                    // Per-item notifications are muted while many items change at once, and a
                    // single notification is raised after the loop instead.
                    suppressItemSelectionChanges = true;
                    // Disabled items keep their state, so the header can stay mixed after "select
                    // all" when some items are covered by a project.
                    foreach (ScopeItem item in Items.Where(i => !i.IsDisabled))
                    {
                        item.IsSelected = value.Value;
                    }
                }
                finally
                {
                    // The flag is reset in finally so an exception from a setter cannot leave item
                    // changes muted for good.
                    suppressItemSelectionChanges = false;
                }
                RaisePropertyChanged(nameof(BackUpAll));
            }
        }

        /// <summary>
        /// Sorts <paramref name="items"/> for the display order.
        /// </summary>
        protected abstract IEnumerable<ScopeItem> SortItems(IEnumerable<ScopeItem> items);

        /// <summary>
        /// Handles changes in our scope items selection.
        /// </summary>
        private void OnItemPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (suppressItemSelectionChanges)
            {
                return;
            }

            if (e.PropertyName == nameof(ScopeItem.IsSelected))
            {
                RaisePropertyChanged(nameof(BackUpAll));
            }
        }

        /// <summary>
        /// Handles item clicks <see cref="ScopeItem.Name"/> property.
        /// </summary>
        private void NameClicked(ScopeItem obj)
        {
            // Clicking a name toggles the item even when it is disabled, since the flag is not
            // checked here.
            obj.IsSelected = !obj.IsSelected;
        }

        /// <summary>
        /// Update the items to have selected only the items that are selected in this page.
        /// </summary>
        internal void UpdateItems()
        {
            // Items are matched by Id because these are clones and never the same instances as the
            // scope's items.
            var selectedItems = Items.Where(i => i.IsSelected).Select(i => i.Id).ToHashSet();
            foreach (ScopeItem item in Scope.Items)
            {
                // Scope items missing from this page are deselected, so the scope ends with
                // exactly the page's selection.
                item.IsSelected = selectedItems.Contains(item.Id);
            }
        }
    }
}
