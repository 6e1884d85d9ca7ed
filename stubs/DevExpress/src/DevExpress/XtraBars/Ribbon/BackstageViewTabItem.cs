// Stand-in for DevExpress XtraBars Ribbon (not served by any registry): only the members the program's files call.
namespace DevExpress.XtraBars.Ribbon;

/// <summary>An application menu entry that shows a page (its content control) beside the menu.</summary>
public class BackstageViewTabItem : BackstageViewItem
{
	public BackstageViewClientControl ContentControl { get; set; }
}
