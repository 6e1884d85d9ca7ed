// Stand-in for DevExpress XtraBars Ribbon (not served by any registry): only the members the program's files call.
using System;

namespace DevExpress.XtraBars.Ribbon;

public delegate void RibbonCustomizationMenuEventHandler(object sender, RibbonCustomizationMenuEventArgs e);

public class RibbonCustomizationMenuEventArgs : EventArgs
{
	public RibbonCustomizationMenuEventArgs(PopupMenu menu, BarItemLink link) { CustomizationMenu = menu; Link = link; }
	public PopupMenu CustomizationMenu { get; }
	public BarItemLink Link { get; }
}
