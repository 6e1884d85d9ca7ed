/*
 * Tool strip renderer that keeps the color table passed to its constructor.
 */
using System.Windows.Forms;

namespace RentaZo
{
	public class RentaZoToolStripRenderer : System.Windows.Forms.ToolStripRenderer
	{
        private RentaZoToolStripColorTable ctb;

        public RentaZoToolStripRenderer(RentaZoToolStripColorTable ctb)
		{
			// The table is kept by reference and is not checked for null.
			this.ctb = ctb;
		}
	}
}
