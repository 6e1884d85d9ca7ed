// Stand-in for DevExpress XtraBars Ribbon (not served by any registry): only the members the program's files call.
using System.ComponentModel;
using System.Windows.Forms;

namespace DevExpress.XtraBars.Ribbon;

public class BackstageViewItemBase : Component
{
	private bool visible = true;
	private bool enabled = true;

	public bool Visible { get => visible; set { visible = value; Control?.ItemChanged(); } }
	public bool Enabled { get => enabled; set { enabled = value; Control?.ItemChanged(); } }
	/// <summary>The backstage view that shows the item.</summary>
	public BackstageViewControl Control { get; internal set; }
}
