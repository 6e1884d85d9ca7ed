using System.Drawing;
using System.Windows.Forms;

namespace RentaZo.Controls.CommonControls
{
    /// <summary>
    /// A text box that shows a grey hint (the watermark) while it is empty and has no focus.
    /// </summary>
    public class WatermarkTextBox : TextBox
    {
        private const int WM_PAINT = 0x000F;
        private string watermarkText = string.Empty;

        public string WatermarkText
        {
            get => watermarkText;
            set { watermarkText = value ?? string.Empty; Invalidate(); }
        }

        protected override void WndProc(ref Message m)
        {
            base.WndProc(ref m);
            if (m.Msg == WM_PAINT && TextLength == 0 && !Focused && watermarkText.Length > 0)
            {
                using (Graphics g = CreateGraphics())
                    TextRenderer.DrawText(g, watermarkText, Font, ClientRectangle, SystemColors.GrayText, BackColor, TextFormatFlags.Left | TextFormatFlags.VerticalCenter);
            }
        }
    }
}
