using System;
using System.Collections.Generic;
using RentaZo.ApplicationFramework;
using RentaZo.Controls._AppFx_.Command;

namespace RentaZo.Project
{
	// The command handler of AlignmentsControl's link panel (in no part; written from AlignmentsControl.Designer.cs, which hands
	// the control to the panel as its CommandHandler, and from the panel, which runs a clicked link through the handler's
	// binding table): the four commands that AddCommands puts on the panel, each bound to the control's handle method.
	public partial class AlignmentsControl : ICommandHandler
	{
		private CommandBindingTable linkBindings;

		public CommandBindingTable CommandBindingTable
		{
			get
			{
				if (linkBindings == null)
				{
					linkBindings = new CommandBindingTable();
					bindLink("OpenForAlignment", handleOpenForAlignment);
					bindLink("AddDocumentPair", handleAddDocumentPair);
					bindLink("Reimport", handleReimport);
					bindLink("Remove", handleRemove);
				}
				return linkBindings;
			}
		}

		private void bindLink(string commandId, Action handler)
		{
			linkBindings.Add(commandId, new CommandBinding(commandId, () => { handler(); return true; }));
		}

		IEnumerable<CommandControl> ICommandHandler.GetActiveChildren()
		{
			return new CommandControl[0];
		}

		CommandDispatcher ICommandHandler.CommandDispatcher
		{
			get { return null; }
		}

		/// <summary>The links' enabled states follow the grid's selection.</summary>
		public void UpdateCommandUI()
		{
			updateCommandStatus();
		}
	}
}
