// Stand-in for DevExpress Utils (not served by any registry): only the members the program's files call.
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.Utils;

/// <summary>Shows tooltips (here through a WinForms ToolTip).</summary>
public class ToolTipController : Component
{
	private readonly ToolTip tip = new ToolTip();
	private Form shownOn;

	public int AutoPopDelay { get => tip.AutoPopDelay; set => tip.AutoPopDelay = value; }
	public int InitialDelay { get => tip.InitialDelay; set => tip.InitialDelay = value; }
	public int ReshowDelay { get => tip.ReshowDelay; set => tip.ReshowDelay = value; }
	public DefaultBoolean CloseOnClick { get; set; }
	public ToolTipLocation ToolTipLocation { get; set; }

	public void ShowHint(ToolTipControllerShowEventArgs args, Point screenPoint)
	{
		shownOn = Form.ActiveForm;
		if (shownOn == null) return;
		tip.Show(args.SuperTip?.ToString() ?? "", shownOn, shownOn.PointToClient(screenPoint), AutoPopDelay);
	}

	public void HideHint()
	{
		if (shownOn != null && !shownOn.IsDisposed) tip.Hide(shownOn);
		shownOn = null;
	}

	protected override void Dispose(bool disposing)
	{
		if (disposing) tip.Dispose();
		base.Dispose(disposing);
	}
}
