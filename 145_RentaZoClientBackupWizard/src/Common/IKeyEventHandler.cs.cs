/*
 * Receives WPF key events; the bool result reports the handler's outcome.
 */
using System.Windows.Input;

namespace RentaZo.ClientBackup.Wizard.Common
{
	internal interface IKeyEventHandler
	{
		bool HandleKeyEvent(KeyEventArgs args);
	}
}
