// Stand-in for DevExpress XtraBars (not served by any registry): only the members the program's files call.
using System;

namespace DevExpress.XtraBars;

public delegate void HighlightedLinkChangedEventHandler(object sender, HighlightedLinkChangedEventArgs e);

public class HighlightedLinkChangedEventArgs : EventArgs
{
	public HighlightedLinkChangedEventArgs(BarItemLink link) { Link = link; }
	public BarItemLink Link { get; }
}
