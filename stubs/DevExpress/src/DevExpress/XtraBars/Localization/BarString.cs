// Stand-in for DevExpress XtraBars Localization (not served by any registry): only the members the program's files call.
namespace DevExpress.XtraBars.Localization;

public enum BarString
{
	RibbonToolbarAddItem, RibbonToolbarRemoveItem, RibbonToolbarMinimizeRibbon, MinimizeButton,
	ExpandRibbonSuperTipHeader, ExpandRibbonSuperTipText, MinimizeRibbonSuperTipHeader, MinimizeRibbonSuperTipText
}
