// Stand-in for DevExpress XtraBars Ribbon (not served by any registry): only the members the program's files call.
using System.ComponentModel;
using System.Windows.Forms;

namespace DevExpress.XtraBars.Ribbon;

public class BackstageViewItemBase : Component
{
	public bool Visible { get; set; } = true;
	public bool Enabled { get; set; } = true;
	/// <summary>The backstage view that shows the item.</summary>
	public BackstageViewControl Control { get; internal set; }
}
