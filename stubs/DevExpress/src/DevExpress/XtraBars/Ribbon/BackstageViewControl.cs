// Stand-in for DevExpress XtraBars Ribbon (not served by any registry): only the members the program's files call.
using System.Windows.Forms;

namespace DevExpress.XtraBars.Ribbon;

/// <summary>The application (File) menu.</summary>
public class BackstageViewControl : Control { }
