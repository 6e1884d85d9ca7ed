using System.Collections.Generic;
using System.Reflection;
using RentaZo.ApplicationFramework;
using RentaZo.Controls;
using RentaZo.Controls._AppFx_.Command;

namespace RentaZo.DocConverterConfiguration
{
	// Members of MultiAlignDocFilterSettingsControl that no part holds, written from their callers in
	// MultiAlignDocFilterSettingsControl.cs: its link panel is handed the control as its command handler
	// (linkCommandControl.CommandHandler = this), and runs a clicked link through the handler's binding table.
	public partial class MultiAlignDocFilterSettingsControl : ICommandHandler
	{
		private CommandBindingTable commandBindingTable;

		/// <summary>
		/// Binds each link of the panel to the control's handle method of the command's id (handleRemove for "Remove"),
		/// as 147's DefaultCommandHandler finds a command's handler.
		/// </summary>
		public CommandBindingTable CommandBindingTable
		{
			get
			{
				if (commandBindingTable == null)
				{
					commandBindingTable = new CommandBindingTable();
					foreach (LinkCommandControl.Command command in linkCommandControl.Commands)
					{
						MethodInfo method = typeof(MultiAlignDocFilterSettingsControl).GetMethod("handle" + command.Id, BindingFlags.Instance | BindingFlags.NonPublic, null, new System.Type[0], null);
						if (method != null)
						{
							commandBindingTable.Add(command.Id, new CommandBinding(command.Id, () => { method.Invoke(this, null); return true; }));
						}
					}
				}
				return commandBindingTable;
			}
		}

		public IEnumerable<CommandControl> GetActiveChildren()
		{
			yield break;
		}

		public CommandDispatcher CommandDispatcher
		{
			get { return null; }
		}

		public void UpdateCommandUI()
		{
			UpdateLinkButtonActiveness();
		}
	}
}
