/*
 * Declares callback delegate types, one taking an index and one without parameters.
 */
using System.Windows.Forms;
using RentaZo.Languages;

namespace RentaZo.Utils.Gui
{
	public delegate void InsertEventHandler(int index);
	public delegate void AddedEventHandler();
}
