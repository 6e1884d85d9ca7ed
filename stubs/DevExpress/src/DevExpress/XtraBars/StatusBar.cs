// Stand-in for DevExpress XtraBars (not served by any registry): only the members the program's files call.
using System.Windows.Forms;

namespace DevExpress.XtraBars;

/// <summary>A status bar of bar items.</summary>
public class StatusBar : Control { }
