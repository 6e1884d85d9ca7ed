using System.Windows.Forms;

namespace RentaZo.Common
{
	/// <summary>
	/// (In no part of the first commit; written from its caller, 160's NewServerProjectForm.) The tab control of a
	/// dialog whose pages are chosen from a list beside it; the dialog hides the tab headers itself (fixed 1x1 items),
	/// and calls only the tab control's own members.
	/// </summary>
	public class TabControlEx : TabControl
	{
	}
}
