// Stand-in for DevExpress XtraBars Ribbon (not served by any registry): only the members the program's files call.
namespace DevExpress.XtraBars.Ribbon;

/// <summary>Something shown in a ribbon (a link).</summary>
public interface IRibbonItem
{
	bool IsChecked { get; }
}
