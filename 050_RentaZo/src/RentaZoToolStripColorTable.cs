/*
 * Gives tool strips a gradient that runs from white through light grey to a darker grey, exposed
 * through one shared static instance.
 */
using System.Drawing;
using System.Windows.Forms;

namespace RentaZo
{
	public partial class RentaZoToolStripColorTable : ProfessionalColorTable
	{
		private static RentaZoToolStripColorTable instance = new RentaZoToolStripColorTable();
		public static RentaZoToolStripColorTable Instance
		{
			get
			{
				return instance;
			}
		}

		public override Color ToolStripGradientBegin
		{
			get
			{
				return Color.FromArgb( 255, 255, 255 );
			}
		}

		/// <summary>
		/// This middle stop (232) lies between the begin (255) and end (210) greys, so the shading
		/// steps evenly.
		/// </summary>
		public override Color ToolStripGradientMiddle
		{
			get
			{
				return Color.FromArgb( 232, 232, 232 );
			}
		}

		public override Color ToolStripGradientEnd
		{
			get
			{
				return Color.FromArgb( 210, 210, 210 );
			}
		}
	}
}
