using System.Collections.Generic;
using RentaZo.ApplicationFramework;
using RentaZo.Controls;
using RentaZo.Controls._AppFx_.Command;

namespace RentaZo.CP.Client.Controls
{
	/// <summary>
	/// The control handles its own link commands (the designer sets it as the command panel's
	/// handler): each command id is bound to its handle method.
	/// Written from the designer half and the handle methods; no part holds it.
	/// </summary>
	public partial class ConnectionsControl : ICommandHandler
	{
		private CommandBindingTable commandBindingTable;

		public CommandBindingTable CommandBindingTable
		{
			get
			{
				if (commandBindingTable == null)
				{
					commandBindingTable = new CommandBindingTable();
					commandBindingTable.Add(Commands.NewConnection, new CommandBinding(Commands.NewConnection, () => { handleNewConnection(); return true; }));
					commandBindingTable.Add(Commands.Properties, new CommandBinding(Commands.Properties, () => { handleProperties(); return true; }));
					commandBindingTable.Add(Commands.Delete, new CommandBinding(Commands.Delete, () => { handleDelete(); return true; }));
					commandBindingTable.Add(Commands.CloneConnection, new CommandBinding(Commands.CloneConnection, () => { handleCloneConnection(); return true; }));
				}
				return commandBindingTable;
			}
		}

		public IEnumerable<CommandControl> GetActiveChildren()
		{
			yield break;
		}

		private CommandDispatcher commandDispatcher;

		public CommandDispatcher CommandDispatcher
		{
			get { return commandDispatcher ?? (commandDispatcher = new CommandDispatcher(this)); }
		}

		public void UpdateCommandUI()
		{
			SetLinkCommandStates();
		}
	}

	/// <summary>
	/// Enables the commands that act on the selected row only while a row is selected; a "New..."
	/// command needs none.
	/// Written from its caller (ConnectionsControl.SetLinkCommandStates); the command panel (147) has no such member.
	/// </summary>
	static class LinkCommandControlSelection
	{
		public static void UpdateCommandStatesBasedOnSelection(this LinkCommandControl control, bool hasSelection)
		{
			foreach (LinkCommandControl.Command command in control.Commands)
				command.Enabled = hasSelection || command.Id.StartsWith("New");
		}
	}
}
