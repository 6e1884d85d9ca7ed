using System.Drawing;
using System.Windows.Forms;

namespace RentaZo.Controls.CommonControls
{
    /// <summary>
    /// A picture box that draws its image at the screen's DPI scale (an image made for 96 DPI is drawn larger on a
    /// high-DPI screen). With CustomImageHandling the owner sizes the image itself and the box draws it as a plain
    /// picture box does. Written from its callers.
    /// </summary>
    public class DPIAwarePictureBox : PictureBox
    {
        public bool CustomImageHandling { get; set; }

        /// <summary>
        /// Draws the image in the middle of the box (SizeMode CenterImage) or at its top left (Normal).
        /// </summary>
        public bool CenterImage
        {
            get { return SizeMode == PictureBoxSizeMode.CenterImage; }
            set { SizeMode = value ? PictureBoxSizeMode.CenterImage : PictureBoxSizeMode.Normal; }
        }

        protected override void OnPaint(PaintEventArgs pe)
        {
            if (CustomImageHandling || Image == null || SizeMode != PictureBoxSizeMode.Normal && SizeMode != PictureBoxSizeMode.CenterImage)
            {
                base.OnPaint(pe);
                return;
            }
            var size = new Size((int)(Image.Width * pe.Graphics.DpiX / 96f), (int)(Image.Height * pe.Graphics.DpiY / 96f));
            var location = SizeMode == PictureBoxSizeMode.CenterImage
                ? new Point((ClientSize.Width - size.Width) / 2, (ClientSize.Height - size.Height) / 2)
                : Point.Empty;
            pe.Graphics.DrawImage(Image, new Rectangle(location, size));
        }
    }
}
