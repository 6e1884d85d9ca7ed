// Stand-in for DevExpress XtraBars (not served by any registry): only the members the program's files call.
using System;

namespace DevExpress.XtraBars;

public delegate void ItemClickEventHandler(object sender, ItemClickEventArgs e);

public class ItemClickEventArgs : EventArgs
{
	public ItemClickEventArgs(BarItem item, BarItemLink link) { Item = item; Link = link; }
	public BarItem Item { get; }
	public BarItemLink Link { get; }
}
