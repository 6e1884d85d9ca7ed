/*
 * Shortcut item for inserting a symbol, identified by its code point in SymbolId and saved back as
 * a SymbolShortcutItem. Clone rebuilds it from the default constructor and copies each property
 * and delegate over.
 */
using RentaZo.Common;
using RentaZo.Common.LightResources.KeyboardShortcuts;
using RentaZo.Controls.WPF.Common;
using System.Text;

namespace RentaZo.Controls.WPF.KeyboardShortcuts
{
	public class SymbolShortcutViewModel : ShortcutViewModel
	{
		public int SymbolId
		{
			get;
			private set;
		}

		public bool IsBuiltIn
		{
			get
			{
				return KeyboardShortcutDataEx.IsBuiltInSymbol(this.SymbolId);
			}
		}

		public override string EditCommandTooltip
		{
			get
			{
				if (base.IsInEditMode)
				{
					return RentaZoResourceManager.Instance.GetString("ShortcutEditor.EditCommandTooltip.Add");
				}
				return RentaZoResourceManager.Instance.GetString("ShortcutEditor.EditCommandTooltip.EditSymbol");
			}
		}

		public SymbolShortcutViewModel()
		{
		}

		/// <summary>
		/// Sets only the id, the saved key and the name; the delegates stay null and Context keeps
		/// its default.
		/// </summary>
		public SymbolShortcutViewModel(ShortcutEditorResourceInfo shortcut)
			: this()
		{
			this.SymbolId = (shortcut.ShortcutItem as SymbolShortcutItem).SymbolId;
			this.AssignedShortcutKey = shortcut.ShortcutKey;
			this.ResourceName = shortcut.CommandName;
		}

		public SymbolShortcutViewModel(int symbolId, ShortcutKey assignedShortcut)
			: this()
		{
			this.SymbolId = symbolId;
			this.AssignedShortcutKey = assignedShortcut;
		}

		internal SymbolShortcutViewModel(ShortcutEditorResourceInfo shortcut, ResouceSelectedStateChangedEventHandler selectedStateChanged, ShortcutResourceChangedEventHandler resourceChanged, ShortcutChangedEventHandler shortcutChanged)
			: base(shortcut, selectedStateChanged, resourceChanged, shortcutChanged)
		{
			this.SymbolId = (shortcut.ShortcutItem as SymbolShortcutItem).SymbolId;
		}

		/// <summary>
		/// Properties are copied through their setters, so order matters. Setting IsSelected to
		/// false also turns edit mode off and resets ShortcutKey to the saved key, which is why
		/// ShortcutKey is copied after both. The command strings go into the new instance's empty
		/// list.
		/// </summary>
		internal override ShortcutViewModel Clone()
		{
			SymbolShortcutViewModel symbolShortcutViewModel = new SymbolShortcutViewModel();
			symbolShortcutViewModel.AssignedShortcutKey = this.AssignedShortcutKey;
			symbolShortcutViewModel.SymbolId = this.SymbolId;
			symbolShortcutViewModel.Context = this.Context;
			symbolShortcutViewModel.IsInEditMode = this.IsInEditMode;
			symbolShortcutViewModel.IsSelected = this.IsSelected;
			symbolShortcutViewModel.ResourceName = this.ResourceName;
			symbolShortcutViewModel.ShortcutKey = this.ShortcutKey;
			symbolShortcutViewModel.Visible = this.Visible;
			symbolShortcutViewModel.IsReturnEnabled = this.IsReturnEnabled;
			symbolShortcutViewModel.resourceChanged = this.resourceChanged;
			symbolShortcutViewModel.shortcutChanged = this.shortcutChanged;
			symbolShortcutViewModel.selectedStateChanged = this.selectedStateChanged;
			foreach (string assignedCommand in this.assignedCommands)
			{
				symbolShortcutViewModel.assignedCommands.Add(assignedCommand);
			}
			return symbolShortcutViewModel;
		}

		/// <summary>
		/// Writes the saved key, not the working ShortcutKey that is being edited.
		/// </summary>
		internal override ShortcutItem ToShortcutItem()
		{
			return new SymbolShortcutItem(this.SymbolId, this.AssignedShortcutKey);
		}
	}
}
