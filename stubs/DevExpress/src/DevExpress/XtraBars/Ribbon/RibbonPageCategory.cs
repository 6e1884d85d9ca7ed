// Stand-in for DevExpress XtraBars Ribbon (not served by any registry): only the members the program's files call.
using System.ComponentModel;
using System.Drawing;

namespace DevExpress.XtraBars.Ribbon;

/// <summary>A named set of pages (a contextual tab set); TotalPageCategory holds every page.</summary>
public class RibbonPageCategory : Component
{
	public RibbonPageCategory() { Pages = new RibbonPageCollection(null, this); }
	public RibbonPageCategory(string text, Color color) : this() { }

	public RibbonPageCollection Pages { get; }
	public string Name { get; set; }
	public bool AutoStretchPageHeaders { get; set; }
	internal RibbonControl Ribbon { get; set; }
}
