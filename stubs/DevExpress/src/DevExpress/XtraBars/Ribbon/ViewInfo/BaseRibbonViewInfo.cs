// Stand-in for DevExpress XtraBars Ribbon ViewInfo (not served by any registry): only the members the program's files call.
namespace DevExpress.XtraBars.Ribbon.ViewInfo;

/// <summary>Layout facts of a ribbon.</summary>
public class BaseRibbonViewInfo { }
