/*
 * Holds a command with its icon and text; CommandEnabled asks the command's CanExecute on every
 * read and ignores writes.
 */
using System.Windows.Input;
using System.Windows.Media;

namespace RentaZo.Project
{
	public class BigCommand
	{
		public ICommand Command { get; set; }
		public bool CommandEnabled { get { return Command.CanExecute(null); } set { } }
		public ImageSource Icon { get; set; }
		public string Text { get; set; }
	}
}
