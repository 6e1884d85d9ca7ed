/*
 * Turns one shortcut context and its resource entries into ShortcutViewModel items for the editor.
 * Each item is wired to this context's selection handler and to the shared resource and shortcut
 * change callbacks. At most one item stays selected within the context, and a new selection is
 * reported upward with the context name. The collapsed state has two layers: the user's toggle is
 * remembered, while showDetails expands or collapses for a while until
 * ResetOriginalStateOfCollapsed restores it. A text filter hides items whose name lacks the filter
 * text.
 */
using System;
using System.Linq;
using System.Collections.ObjectModel;
using RentaZo.Common.LightResources.KeyboardShortcuts;
using RentaZo.Controls.WPF.Common;
using RentaZo.LightResources.KeyboardShortcuts;

namespace RentaZo.Controls.WPF.KeyboardShortcuts
{
    public class ShortcutContextViewModel : ViewModelBase
    {
        /// <summary>
        /// Parent callback that is told the context name when one of this context's items becomes
        /// selected.
        /// </summary>
        private ShortcutContextSelectedChangedEventHandler selectedStateChanged;
        private ShortcutResourceChangedEventHandler resourceChanged;
        private ShortcutChangedEventHandler shortcutChanged;

        /// <summary>
        /// Last collapsed state chosen by the user through ShowHideResourcesCommand; temporary
        /// changes from showDetails leave it alone.
        /// </summary>
        private bool originalStateOfCollapsed;

        public ShortcutContextViewModel(ShortcutContextInfo content, ShortcutContextSelectedChangedEventHandler contextSelectedChanged, ShortcutResourceChangedEventHandler resourceChanged,
            ShortcutChangedEventHandler shortcutChanged)
        {
            this.selectedStateChanged = contextSelectedChanged;
            this.resourceChanged = resourceChanged;
            this.shortcutChanged = shortcutChanged;

            ShowHideResourcesCommand = new GalaSoft.MvvmLight.Command.RelayCommand(this.showHideDetailsExecute);

            Resources = new ObservableCollection<ShortcutViewModel>();

            this.Context = content.Context;
            foreach (ShortcutEditorResourceInfo resource in content.Resources)
                Resources.Add(resource.ToShortcutViewModel(new ResouceSelectedStateChangedEventHandler(onResourceSelectedStateChanged), resourceChanged, shortcutChanged));

            this.Collapsed = true;
            this.originalStateOfCollapsed = true;
        }

        /// <summary>
        /// Leaves Resources and the callbacks unset; Clone fills them in afterwards.
        /// </summary>
        public ShortcutContextViewModel()
        {
            ShowHideResourcesCommand = new GalaSoft.MvvmLight.Command.RelayCommand(this.showHideDetailsExecute);
        }


        public ShortcutContext Context { get; private set; }
        public string Name
        {
            get
            {
                return Context.GetContextName();
            }
        }

        private string filter;
        public string Filter
        {
            get
            {
                return filter;
            }
            set
            {
                filter = value;
                onFilterChanged();
                RaisePropertyChanged("Filter");
            }
        }

        public bool Collapsed { get; set; }
        public ObservableCollection<ShortcutViewModel> Resources { get; private set; }
        public int ResourceCount { get { return Resources.Count; } }
        public GalaSoft.MvvmLight.Command.RelayCommand ShowHideResourcesCommand { get; private set; }

        /// <summary>
        /// Only the FrequentSymbols context accepts symbols. The new item wraps a
        /// SymbolShortcutItem built from the code point and key, and it gets the same callbacks as
        /// the items made in the constructor.
        /// </summary>
        public void AddSymbolItem(int codePoint, string description, ShortcutKey key)
        {
            if (Context != ShortcutContext.FrequentSymbols)
                throw new InvalidOperationException("Symbols can be added only to FrequentSymbols context");

            ShortcutEditorResourceInfo symbolResource=new ShortcutEditorResourceInfo(new SymbolShortcutItem(codePoint, key), description);
            Resources.Add(new SymbolShortcutViewModel(symbolResource, new ResouceSelectedStateChangedEventHandler(onResourceSelectedStateChanged), resourceChanged, shortcutChanged));
        }

        public void AddTagItem(TagShortcutViewModel tag)
        {
            if (Context != ShortcutContext.InlineTags)
                throw new InvalidOperationException("Tags can be added only to InlineTag context");

            // The tag view model is rewired to this context's handlers before it joins the list,
            // so its selection reaches onResourceSelectedStateChanged here.
            tag.SetResourceChangedDelegates(new ResouceSelectedStateChangedEventHandler(onResourceSelectedStateChanged), resourceChanged, shortcutChanged);
            Resources.Add(tag);
        }


        private void showHideDetailsExecute()
        {
            this.Collapsed = !this.Collapsed;
            this.originalStateOfCollapsed = this.Collapsed;
            RaisePropertyChanged("Collapsed");
        }

        /// <summary>
        /// Changes Collapsed without touching the remembered state: with Collapsed true,
        /// showDetails(true) sets it to false and raises the change, and a following
        /// showDetails(false)... (see note)
        /// </summary>
        public void showDetails(bool show)
        {
            if (Collapsed == show)
            {
                this.Collapsed = !show;
                RaisePropertyChanged("Collapsed");
            }
        }

        /// <summary>
        /// Returns to the user's own choice after temporary showDetails calls, raising a change
        /// only if the value differs.
        /// </summary>
        public void ResetOriginalStateOfCollapsed()
        {
            if (Collapsed != originalStateOfCollapsed)
            {
                this.Collapsed = originalStateOfCollapsed;
                RaisePropertyChanged("Collapsed");
            }
        }

        /// <summary>
        /// Deselection is not passed on; only a newly selected item clears any other selected item
        /// here and notifies the parent.
        /// </summary>
        private void onResourceSelectedStateChanged(ShortcutViewModel shortcut, bool isSelected)
        {
            // if this resource is selected, deselect the previous one
            if (isSelected)
            {
                ShortcutViewModel selectedShortcut = Resources.FirstOrDefault(r => r.IsSelected && r!=shortcut);
                if (selectedShortcut!=null)
                    selectedShortcut.IsSelected = false;

                // tell the editor context control that we're selected
                selectedStateChanged(Name, isSelected);
            }
        }

        private void onFilterChanged()
        {
        	// Matching is a case-insensitive substring test on ResourceName: filter "cop" keeps
        	// "Copy" visible, and a null or empty filter shows every item.
        	foreach (ShortcutViewModel shortcut in Resources)
				shortcut.Visible = 
						string.IsNullOrEmpty(Filter) ||
						shortcut.ResourceName.IndexOf(Filter, StringComparison.InvariantCultureIgnoreCase) >= 0;
        }
        /// <summary>
        /// Copies the context, the filter and both collapsed flags, and clones each item; of the
        /// three callbacks, only the selection one is carried over.
        /// </summary>
        internal ShortcutContextViewModel Clone()
        {
            ShortcutContextViewModel newShortCutContextViewModel = new ShortcutContextViewModel();
            
            newShortCutContextViewModel.selectedStateChanged = this.selectedStateChanged;

            newShortCutContextViewModel.Resources = new ObservableCollection<ShortcutViewModel>();
            
            newShortCutContextViewModel.Context = this.Context;
            // Setting Filter runs the filter pass now, while the new Resources list is still
            // empty.
            newShortCutContextViewModel.Filter = this.Filter;
            newShortCutContextViewModel.Collapsed = this.Collapsed;
            newShortCutContextViewModel.originalStateOfCollapsed = this.originalStateOfCollapsed;
            
            foreach (ShortcutViewModel resource in this.Resources)
            {
                newShortCutContextViewModel.Resources.Add(resource.Clone());
            }

            return newShortCutContextViewModel;
        }
    }
}
