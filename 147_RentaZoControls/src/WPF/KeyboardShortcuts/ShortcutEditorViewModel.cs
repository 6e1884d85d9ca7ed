/*
 * Keeps the editor's shortcut contexts, sorted by name, and the keys bound to unknown commands,
 * and keeps bindings from clashing. Each context receives validateShortcutKey as its change
 * delegate: with saveNeeded false it previews which commands already hold a key, and with true it
 * commits the key and clears clashes. SetSymbolShortcut and SetTagShortcuts change the symbol and
 * tag contexts directly, and RefreshResourceData writes everything into a KeyboardShortcutDataEx.
 * Every change fires resourceChanged.
 */
using RentaZo.Common;
using RentaZo.Common.LightResources.KeyboardShortcuts;
using RentaZo.Controls.WPF.Common;
using RentaZo.LightResources.KeyboardShortcuts;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace RentaZo.Controls.WPF.KeyboardShortcuts
{
	public class ShortcutEditorViewModel : ViewModelBase
	{
		private ShortcutResourceChangedEventHandler resourceChanged;

		private string filter;

		/// <summary>
		/// Bindings to commands that have no item here. GetAssignedCommands shows them as clashes,
		/// and assigning a key removes entries with the same combined keys.
		/// </summary>
		private List<UnknownShortcutItem> unknownShortcuts = new List<UnknownShortcutItem>();

		public string Filter
		{
			get
			{
				return this.filter;
			}
			set
			{
				this.filter = value;
				this.onFilterChanged();
				this.RaisePropertyChanged("Filter");
			}
		}

		public string WatermarkText
		{
			get
			{
				return RentaZoResourceManager.Instance.GetString("ShortcutEditor.Filter.WatermarkText");
			}
		}

		public ObservableCollection<ShortcutContextViewModel> ShortcutContexts
		{
			get;
			private set;
		}

		public ShortcutContextViewModel SymbolShortcuts
		{
			get;
			private set;
		}

		public ShortcutContextViewModel InlineTagShortcuts
		{
			get;
			private set;
		}

		public List<UnknownShortcutItem> UnknownShortcuts
		{
			get
			{
				return this.unknownShortcuts;
			}
		}

		/// <summary>
		/// Used by Clone, which fills the contexts itself; the symbol context, the tag context and
		/// the callback stay null here.
		/// </summary>
		public ShortcutEditorViewModel()
		{
			this.ShortcutContexts = new ObservableCollection<ShortcutContextViewModel>();
		}

		/// <summary>
		/// Copies the unknown entries into its own list, so later removals leave the caller's list
		/// alone. SymbolShortcuts and InlineTagShortcuts are set only when a context of that kind
		/// is in the input; if there are several, the last in name order wins.
		/// </summary>
		public ShortcutEditorViewModel(IEnumerable<ShortcutContextInfo> shortcutContextsInfos, List<UnknownShortcutItem> unknownShortcuts, ShortcutResourceChangedEventHandler resourceChanged)
		{
			this.resourceChanged = resourceChanged;
			foreach (UnknownShortcutItem item in unknownShortcuts)
			{
				this.unknownShortcuts.Add(item);
			}
			this.ShortcutContexts = new ObservableCollection<ShortcutContextViewModel>();
			foreach (ShortcutContextInfo item2 in from c in shortcutContextsInfos
				orderby c.Name
				select c)
			{
				ShortcutContextViewModel shortcutContextViewModel = new ShortcutContextViewModel(item2, new ShortcutContextSelectedChangedEventHandler(this.onContextSelectedStateChanged), resourceChanged, new ShortcutChangedEventHandler(this.validateShortcutKey));
				this.ShortcutContexts.Add(shortcutContextViewModel);
				if (item2.Context == ShortcutContext.SYMBOL_INSERTION)
				{
					this.SymbolShortcuts = shortcutContextViewModel;
				}
				else if (item2.Context == ShortcutContext.INLINE_TAG_INSERTION)
				{
					this.InlineTagShortcuts = shortcutContextViewModel;
				}
			}
		}

		/// <summary>
		/// A real key is first taken from the first item holding it in every context, regardless of
		/// scope, and from unknown entries. Then the symbol's item gets the key, or a new item is
		/// added. Keys.None skips the clearing and stores an empty key. SymbolShortcuts must be
		/// set.
		/// </summary>
		public void SetSymbolShortcut(int codePoint, string description, ShortcutKey shortcut)
		{
			if (shortcut.CombinedKeys != Keys.None)
			{
				List<ShortcutViewModel> list = new List<ShortcutViewModel>();
				foreach (ShortcutContextViewModel shortcutContext in this.ShortcutContexts)
				{
					ShortcutViewModel shortcutViewModel = shortcutContext.Resources.FirstOrDefault((ShortcutViewModel r) => r.AssignedShortcutKey.CombinedKeys == shortcut.CombinedKeys);
					if (shortcutViewModel != null)
					{
						list.Add(shortcutViewModel);
					}
				}
				foreach (ShortcutViewModel item in list)
				{
					item.AssignedShortcutKey = new ShortcutKey(Keys.None);
				}
				this.removeUnknownShortcut(shortcut);
			}
			SymbolShortcutViewModel symbolShortcutViewModel = this.SymbolShortcuts.Resources.OfType<SymbolShortcutViewModel>().FirstOrDefault((SymbolShortcutViewModel r) => r.SymbolId == codePoint);
			if (symbolShortcutViewModel != null)
			{
				symbolShortcutViewModel.AssignedShortcutKey = shortcut;
			}
			else
			{
				ShortcutEditorResourceInfo shortcut2 = new ShortcutEditorResourceInfo(new SymbolShortcutItem(codePoint, shortcut), description);
				this.SymbolShortcuts.Resources.Add(new SymbolShortcutViewModel(shortcut2));
			}
			this.resourceChanged();
		}

		/// <summary>
		/// Later tags win clashes, because each key is cleared from items already present,
		/// including tags added earlier from this list. With T1 and T2 both on Ctrl+1, T1 is added,
		/// then T2 clears T1's key and keeps it.
		/// </summary>
		public void SetTagShortcuts(List<TagShortcutViewModel> tags)
		{
			this.InlineTagShortcuts.Resources.Clear();
			foreach (TagShortcutViewModel tag in tags)
			{
				if (tag.AssignedShortcutKey.CombinedKeys != Keys.None)
				{
					foreach (ShortcutContextViewModel shortcutContext in this.ShortcutContexts)
					{
						ShortcutViewModel shortcutViewModel = shortcutContext.Resources.FirstOrDefault((ShortcutViewModel r) => r.AssignedShortcutKey.CombinedKeys == tag.AssignedShortcutKey.CombinedKeys);
						if (shortcutViewModel != null)
						{
							shortcutViewModel.AssignedShortcutKey = new ShortcutKey(Keys.None);
						}
					}
					this.removeUnknownShortcut(tag.AssignedShortcutKey);
				}
				this.InlineTagShortcuts.Resources.Add(tag);
			}
			this.resourceChanged();
		}

		/// <summary>
		/// Rebuilds data in place and returns the same object. F1 for HelpPressed always goes in
		/// first, then the items in context order; the unknown entries replace the old ones.
		/// </summary>
		public KeyboardShortcutDataEx RefreshResourceData(KeyboardShortcutDataEx data)
		{
			data.ClearItems();
			data.Add(new CommandShortcutItem("HelpPressed", new ShortcutKey(Keys.F1)));
			foreach (ShortcutContextViewModel shortcutContext in this.ShortcutContexts)
			{
				foreach (ShortcutViewModel resource in shortcutContext.Resources)
				{
					data.Add(resource.ToShortcutItem());
				}
			}
			data.UnknownItems.Clear();
			data.UnknownItems.AddRange(this.unknownShortcuts);
			return data;
		}

		/// <summary>
		/// Keys.None gives a new empty collection and leaves the item's list untouched. Otherwise
		/// the item's own AssignedCommands is refilled: one "name (context)" line per clashing
		/// item, a line if an unknown entry equals the key, and the unassigned text if nothing
		/// clashed. That same collection is returned.
		/// </summary>
		public ObservableCollection<string> GetAssignedCommands(ShortcutViewModel shortcut, ShortcutKey shortcutKey)
		{
			if (shortcutKey.CombinedKeys == Keys.None)
			{
				return new ObservableCollection<string>();
			}
			List<ShortcutViewModel> reserverdShorcuts = this.getReserverdShorcuts(shortcut, shortcutKey);
			shortcut.AssignedCommands.Clear();
			foreach (ShortcutViewModel item in reserverdShorcuts)
			{
				shortcut.AssignedCommands.Add(string.Format("{0} ({1})", item.ResourceName, item.Context.GetContextName()));
			}
			if (this.unknownShortcuts.Any((UnknownShortcutItem us) => us.ShortcutKey.Equals(shortcutKey)))
			{
				shortcut.AssignedCommands.Add(RentaZoResourceManager.Instance.GetString("ShortcutEditor.UnknownCommand"));
			}
			if (!shortcut.AssignedCommands.Any())
			{
				shortcut.AssignedCommands.Add(RentaZoResourceManager.Instance.GetString("ShortcutEditor.Unassigned"));
			}
			return shortcut.AssignedCommands;
		}

		/// <summary>
		/// Copies the contexts and unknown entries through their Clone methods but shares the
		/// callback; Filter is not copied. First throws InvalidOperationException when the symbol
		/// or tag context is missing.
		/// </summary>
		public ShortcutEditorViewModel Clone()
		{
			ShortcutEditorViewModel shortcutEditorViewModel = new ShortcutEditorViewModel();
			foreach (ShortcutContextViewModel shortcutContext in this.ShortcutContexts)
			{
				shortcutEditorViewModel.ShortcutContexts.Add(shortcutContext.Clone());
			}
			shortcutEditorViewModel.SymbolShortcuts = shortcutEditorViewModel.ShortcutContexts.First((ShortcutContextViewModel c) => c.Context == ShortcutContext.SYMBOL_INSERTION);
			shortcutEditorViewModel.InlineTagShortcuts = shortcutEditorViewModel.ShortcutContexts.First((ShortcutContextViewModel c) => c.Context == ShortcutContext.INLINE_TAG_INSERTION);
			shortcutEditorViewModel.resourceChanged = this.resourceChanged;
			foreach (UnknownShortcutItem unknownShortcut in this.unknownShortcuts)
			{
				shortcutEditorViewModel.unknownShortcuts.Add((UnknownShortcutItem)unknownShortcut.Clone());
			}
			return shortcutEditorViewModel;
		}

		/// <summary>
		/// An empty filter restores each context's collapsed state and shows every item. Otherwise
		/// an item stays visible if its name contains the filter, ignoring case (for example "cop"
		/// in "Copy"), and its context is expanded; contexts without a match keep their state.
		/// </summary>
		private void onFilterChanged()
		{
			foreach (ShortcutContextViewModel shortcutContext in this.ShortcutContexts)
			{
				if (string.IsNullOrEmpty(this.Filter))
				{
					shortcutContext.ResetOriginalStateOfCollapsed();
				}
				foreach (ShortcutViewModel resource in shortcutContext.Resources)
				{
					resource.Visible = (string.IsNullOrEmpty(this.Filter) || resource.ResourceName.IndexOf(this.Filter, StringComparison.InvariantCultureIgnoreCase) >= 0);
					if (!string.IsNullOrEmpty(this.Filter) && resource.ResourceName.IndexOf(this.Filter, StringComparison.InvariantCultureIgnoreCase) >= 0)
					{
						shortcutContext.showDetails(true);
					}
				}
			}
		}

		/// <summary>
		/// Stops after the first other context that holds a selected item, so at most one item is
		/// deselected. SingleOrDefault throws if a context has two selected items.
		/// </summary>
		private void onContextSelectedStateChanged(string contextId, bool isSelected)
		{
			if (!isSelected)
			{
				return;
			}
			foreach (ShortcutContextViewModel shortcutContext in this.ShortcutContexts)
			{
				if (shortcutContext.Name == contextId)
				{
					continue;
				}
				ShortcutViewModel shortcutViewModel = shortcutContext.Resources.SingleOrDefault((ShortcutViewModel r) => r.IsSelected);
				if (shortcutViewModel != null)
				{
					shortcutViewModel.IsSelected = false;
					break;
				}
			}
		}

		/// <summary>
		/// Returns at most one item per context: the first one, other than the given item, with
		/// equal combined keys.
		/// </summary>
		private List<ShortcutViewModel> getReserverdShorcuts(ShortcutViewModel shortcut, ShortcutKey shortcutKey)
		{
			List<ShortcutViewModel> list = new List<ShortcutViewModel>();
			foreach (ShortcutContextViewModel shortcutContext in this.ShortcutContexts)
			{
				ShortcutViewModel shortcutViewModel = shortcutContext.Resources.FirstOrDefault((ShortcutViewModel r) => r != shortcut && r.AssignedShortcutKey.CombinedKeys == shortcutKey.CombinedKeys);
				if (shortcutViewModel != null)
				{
					list.Add(shortcutViewModel);
				}
			}
			return list;
		}

		/// <summary>
		/// Saving a real key clears it from a clashing item only if either side is global or both
		/// share a context. For example, Ctrl+K on items in two different non-global contexts stays
		/// on both. Afterwards, the item's working ShortcutKey becomes its assigned key when the
		/// two differ.
		/// </summary>
		private void validateShortcutKey(ShortcutViewModel shortcut, ShortcutKey shortcutKey, bool saveNeeded = false)
		{
			if (!saveNeeded)
			{
				if (shortcutKey.CombinedKeys != Keys.None)
				{
					this.GetAssignedCommands(shortcut, shortcutKey);
				}
				return;
			}
			if (shortcutKey.CombinedKeys != Keys.None)
			{
				List<ShortcutViewModel> shorcuts = this.getReserverdShorcuts(shortcut, shortcutKey);
				foreach (ShortcutViewModel item in shorcuts)
				{
					if (this.isGlobalContext(shortcut.Context) || this.isGlobalContext(item.Context) || shortcut.Context == item.Context)
					{
						item.AssignedShortcutKey = new ShortcutKey(Keys.None);
						this.resourceChanged();
					}
				}
				this.removeUnknownShortcut(shortcutKey);
			}
			if (shortcut.AssignedShortcutKey.CombinedKeys != shortcut.ShortcutKey.CombinedKeys)
			{
				shortcut.AssignedShortcutKey = shortcut.ShortcutKey;
				this.resourceChanged();
			}
		}

		/// <summary>
		/// These contexts clash with every other context in validateShortcutKey.
		/// </summary>
		private bool isGlobalContext(ShortcutContext context)
		{
			return context == ShortcutContext.ALWAYS || context == ShortcutContext.GLOBAL || context == ShortcutContext.SYMBOL_INSERTION || context == ShortcutContext.INLINE_TAG_INSERTION;
		}

		private void removeUnknownShortcut(ShortcutKey shortcut)
		{
			this.unknownShortcuts.RemoveAll((UnknownShortcutItem us) => us.ShortcutKey.CombinedKeys == shortcut.CombinedKeys);
		}
	}
}
