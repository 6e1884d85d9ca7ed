// Stand-in for DevExpress XtraBars Ribbon (not served by any registry): only the members the program's files call.
using System.Windows.Forms;

namespace DevExpress.XtraBars.Ribbon;

/// <summary>A form whose top is a ribbon.</summary>
public class RibbonForm : Form
{
	public RibbonControl Ribbon { get; set; }
	public bool RibbonAlwaysAtBack { get; set; }
	public RibbonVisibility RibbonVisibility { get; set; }

	/// <summary>The ribbon's bar manager sees the form's keys first.</summary>
	protected override bool ProcessCmdKey(ref Message msg, Keys keyData) =>
		(Ribbon != null && Ribbon.Manager.ProcessCommandKey(keyData)) || base.ProcessCmdKey(ref msg, keyData);
}
