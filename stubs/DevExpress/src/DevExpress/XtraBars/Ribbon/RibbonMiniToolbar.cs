// Stand-in for DevExpress XtraBars Ribbon (not served by any registry): only the members the program's files call.
using System.ComponentModel;

namespace DevExpress.XtraBars.Ribbon;

/// <summary>A small floating toolbar of links.</summary>
public class RibbonMiniToolbar : Component { }
