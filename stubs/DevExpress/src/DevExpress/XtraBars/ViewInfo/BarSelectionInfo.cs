// Stand-in for DevExpress XtraBars ViewInfo (not served by any registry): only the members the program's files call.
namespace DevExpress.XtraBars.ViewInfo;

/// <summary>Which link and menu of a bar manager are active.</summary>
public class BarSelectionInfo
{
	public BarSelectionInfo(BarManager manager) { }

	/// <summary>Closes the menus the bar items have open.</summary>
	protected void DeactivateMainMenu() => MenuBuilder.CloseAll();
}
