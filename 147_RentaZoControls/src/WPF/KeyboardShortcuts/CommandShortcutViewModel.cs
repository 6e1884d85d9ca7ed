/*
 * Wraps a keyboard shortcut that is bound to a command, for use in the shortcut editor. The
 * internal constructor reads the command id from the resource's shortcut item. Clone copies the
 * displayed state, the three change callbacks and the assigned commands into a new instance.
 * ToShortcutItem turns the current command id and assigned key back into a CommandShortcutItem.
 */
using RentaZo.Common.LightResources.KeyboardShortcuts;

namespace RentaZo.Controls.WPF.KeyboardShortcuts
{
	public class CommandShortcutViewModel : ShortcutViewModel
	{
		/// <summary>
		/// Used by Clone, which then fills the properties through its object initializer; CommandId
		/// stays null until it is set.
		/// </summary>
		public CommandShortcutViewModel()
		{
		}

		internal CommandShortcutViewModel(ShortcutEditorResourceInfo shortcut, ResouceSelectedStateChangedEventHandler selectedStateChanged, ShortcutResourceChangedEventHandler resourceChanged, ShortcutChangedEventHandler shortcutChanged)
			: base(shortcut, selectedStateChanged, resourceChanged, shortcutChanged)
		{
			// The 'as' cast gives null when the item is not a CommandShortcutItem, and reading
			// CommandId then throws, so this constructor accepts only command shortcut items.
			this.CommandId = (shortcut.ShortcutItem as CommandShortcutItem).CommandId;
		}

		public string CommandId { get; private set; }

		internal override ShortcutViewModel Clone()
		{
			var clone = new CommandShortcutViewModel()
			{
				AssignedShortcutKey = AssignedShortcutKey,
				CommandId = CommandId,
				Context = Context,
				IsInEditMode = IsInEditMode,
				IsSelected = IsSelected,
				ResourceName = ResourceName,
				ShortcutKey = ShortcutKey,
				Visible = Visible,
				IsReturnEnabled = IsReturnEnabled,
				resourceChanged = resourceChanged,
				shortcutChanged = shortcutChanged,
				selectedStateChanged = selectedStateChanged
			};
			// Entries are added one by one into the clone's own collection; the entry objects
			// themselves are shared with the original.
			foreach (var c in assignedCommands)
				clone.assignedCommands.Add(c);
			return clone;
		}

		internal override ShortcutItem ToShortcutItem()
		{
			return new CommandShortcutItem(this.CommandId, this.AssignedShortcutKey);
		}
	}
}
