/*
 * Declares a key handler that gets a key event and a test flag, and returns a bool.
 */
using System.Windows.Forms;

namespace Bridarix.EditBox
{
	public delegate bool GridNavigationKeyHandler( KeyEventArgs e, bool test );
}
