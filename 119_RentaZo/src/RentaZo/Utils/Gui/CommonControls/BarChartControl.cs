using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace RentaZo.Utils.Gui.CommonControls
{
	/// <summary>
	/// One bar split into parts, each as wide as its share of PartValues and in its own colour;
	/// the parts listed in SelectedParts are framed.
	/// </summary>
	public class BarChartControl : Control
	{
		private static readonly Color[] palette =
		{
			Color.SteelBlue, Color.Orange, Color.MediumSeaGreen, Color.IndianRed, Color.MediumPurple,
			Color.Goldenrod, Color.LightSkyBlue, Color.YellowGreen, Color.Salmon, Color.Plum
		};

		public List<double> PartValues { get; } = new List<double>();

		public List<int> SelectedParts { get; } = new List<int>();

		public BarChartControl()
		{
			SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
		}

		public Color GetColorForPart(int part)
		{
			return palette[part % palette.Length];
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			double total = PartValues.Sum();
			Rectangle bar = new Rectangle(0, 0, Width - 1, Height - 1);
			e.Graphics.FillRectangle(SystemBrushes.Window, bar);
			if (total > 0)
			{
				double left = 0;
				for (int i = 0; i < PartValues.Count; i++)
				{
					int x = (int)(left / total * bar.Width);
					left += PartValues[i];
					Rectangle part = new Rectangle(x, 0, (int)(left / total * bar.Width) - x, bar.Height);
					using (Brush brush = new SolidBrush(GetColorForPart(i)))
						e.Graphics.FillRectangle(brush, part);
					if (SelectedParts.Contains(i))
						using (Pen pen = new Pen(SystemColors.Highlight, 3))
							e.Graphics.DrawRectangle(pen, part.X + 1, 1, part.Width - 3, part.Height - 2);
				}
			}
			e.Graphics.DrawRectangle(SystemPens.ControlDark, bar);
		}
	}
}
