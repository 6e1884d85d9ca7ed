using System.Drawing;
using System.Windows.Forms;

namespace RentaZo.Controls.ResFx
{
	/// <summary>
	/// The small light beside a resource list that tells how its listing went: amber while the
	/// controller works, green when it is done, red when it failed; the message shows as its tooltip.
	/// </summary>
	[RentaZo.Utils.Gui.NonLocalized]
	public class ResourceListStatusDisplayControl : Control
	{
		private readonly ToolTip toolTip = new ToolTip();
		private ResourceListControllerStatus status = ResourceListControllerStatus.ReadyOk;

		public ResourceListStatusDisplayControl()
		{
			SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
		}

		public void SetStatus(ResourceListControllerStatus status)
		{
			this.status = status;
			Invalidate();
		}

		public void SetMessage(string message)
		{
			toolTip.SetToolTip(this, message);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			var color = status == ResourceListControllerStatus.Executing ? Color.Orange
				: status == ResourceListControllerStatus.ReadyError ? Color.Red : Color.LimeGreen;
			int side = System.Math.Max(0, System.Math.Min(ClientSize.Width, ClientSize.Height) - 4);
			e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
			using (var brush = new SolidBrush(color))
				e.Graphics.FillEllipse(brush, 2, 2, side, side);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing) toolTip.Dispose();
			base.Dispose(disposing);
		}
	}
}
