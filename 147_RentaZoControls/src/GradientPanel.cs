using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace RentaZo.Controls
{
	/// <summary>
	/// A panel whose background is a gradient from BackStartColor to BackEndColor. The mode names the direction
	/// (or radial, or solid); the general modes (Linear, TwoPoint, ...) run along GradientOrientation.
	/// Written from its callers (designer code of the headers and wizard forms).
	/// </summary>
	public class GradientPanel : Panel
	{
		public enum GradientModes
		{
			Linear, TwoPoint, PixelBlending, Solid, Radial, Start, CenterRight,
			Horizontal, Vertical, Left, RightToLeft, ToBottom, Diagonal, ForwardDiagonal, BackwardDiagonal
		}

		private Color backStartColor = Color.White;
		private Color backEndColor = SystemColors.Control;
		private GradientModes gradientMode = GradientModes.Linear;
		private Orientation gradientOrientation = Orientation.Horizontal;

		public GradientPanel()
		{
			SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint, true);
		}

		[DefaultValue(typeof(Color), "White")]
		public Color BackStartColor { get { return backStartColor; } set { backStartColor = value; Invalidate(); } }

		public Color BackEndColor { get { return backEndColor; } set { backEndColor = value; Invalidate(); } }

		[DefaultValue(GradientModes.Linear)]
		public GradientModes GradientMode { get { return gradientMode; } set { gradientMode = value; Invalidate(); } }

		[DefaultValue(Orientation.Horizontal)]
		public Orientation GradientOrientation { get { return gradientOrientation; } set { gradientOrientation = value; Invalidate(); } }

		protected override void OnPaintBackground(PaintEventArgs e)
		{
			Rectangle rect = ClientRectangle;
			if (rect.Width <= 0 || rect.Height <= 0 || gradientMode == GradientModes.Solid)
			{
				using (var brush = new SolidBrush(backStartColor))
					e.Graphics.FillRectangle(brush, rect);
				return;
			}
			if (gradientMode == GradientModes.Radial)
			{
				using (var path = new GraphicsPath())
				{
					path.AddEllipse(rect);
					using (var brush = new PathGradientBrush(path) { CenterColor = backStartColor, SurroundColors = new[] { backEndColor } })
					{
						e.Graphics.Clear(backEndColor);
						e.Graphics.FillPath(brush, path);
					}
				}
				return;
			}
			using (var brush = new LinearGradientBrush(rect, backStartColor, backEndColor, angle()))
				e.Graphics.FillRectangle(brush, rect);
		}

		private float angle()
		{
			switch (gradientMode)
			{
				case GradientModes.Horizontal: case GradientModes.Left: case GradientModes.Start: return 0f;
				case GradientModes.RightToLeft: return 180f;
				case GradientModes.Vertical: case GradientModes.ToBottom: return 90f;
				case GradientModes.Diagonal: case GradientModes.ForwardDiagonal: return 45f;
				case GradientModes.BackwardDiagonal: return 135f;
				default: return gradientOrientation == Orientation.Horizontal ? 0f : 90f;
			}
		}
	}
}
