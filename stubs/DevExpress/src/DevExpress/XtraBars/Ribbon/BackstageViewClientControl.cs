// Stand-in for DevExpress XtraBars Ribbon (not served by any registry): only the members the program's files call.
using System.Windows.Forms;
using DevExpress.Utils;

namespace DevExpress.XtraBars.Ribbon;

/// <summary>The page a backstage tab shows.</summary>
public class BackstageViewClientControl : UserControl
{
	public AppearanceObject Appearance { get; } = new AppearanceObject();
}
