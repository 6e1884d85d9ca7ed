// Stand-in for DevExpress Utils (not served by any registry): only the members the program's files call.
using System.Windows.Forms;

namespace DevExpress.Utils;

/// <summary>A keyboard shortcut of an editor button.</summary>
public class KeyShortcut
{
	public KeyShortcut(Keys key) { }
}
