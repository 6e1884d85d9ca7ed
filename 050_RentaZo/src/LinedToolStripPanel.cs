/*
 * A panel that, after normal painting, draws a light gray line along its top edge and a dark blue
 * line along its bottom edge.
 */
using System.Drawing;
using System.Windows.Forms;

namespace RentaZo
{
    public class LinedToolStripPanel : Panel
    {
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            using (var pen1 = new Pen(Color.FromArgb(240, 240, 240)))
            {
                e.Graphics.DrawLine(pen1, 0, 0, this.Width, 0);
            }

            using (var pen2 = new Pen(Color.FromArgb(10, 80, 160)))
            {
                // Height - 1 is the last pixel row inside the panel; drawing at Height would fall
                // outside it.
                e.Graphics.DrawLine(pen2, 0, this.Height - 1, this.Width, this.Height - 1);
            }
        }
    }
}
