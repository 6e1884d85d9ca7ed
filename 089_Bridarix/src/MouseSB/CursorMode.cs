/*
 * Builds mouse cursors that pair the standard I-beam with a small text label, tinted by a
 * highlight color chosen from the mode's type. The constructor picks the color from the appearance
 * options and hands it to createNamedCursor. That method measures the label, draws and recolors
 * the I-beam below it, then turns the bitmap into a native cursor. colorFromHSV converts hue,
 * saturation and value into the tint.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using Bridarix.EditBox;
using RentaZo.Controls.EditBox;

namespace MouseSB
{
    public class CursorMode
    {
        public int Type { get; private set; }
        public string Text { get; private set; }
        public Cursor Cursor { get; private set; }

        /// <summary>
        /// Types 7 to 10 get a labelled cursor in their matching highlight color; any other type
        /// keeps the plain I-beam.
        /// </summary>
        public CursorMode(int type, string text, IAppearanceOptions options)
        {
            Type = type;
            Text = text;
            Cursor = Cursors.IBeam;
            switch (type)
            {
                case 9:
                    Cursor = createNamedCursor(text, options.GetColor(EditBoxColors.Highlight9));
                    break;
                case 8:
                    Cursor = createNamedCursor(text, options.GetColor(EditBoxColors.Highlight8));
                    break;
                case 7:
                    Cursor = createNamedCursor(text, options.GetColor(EditBoxColors.Highlight7));
                    break;
                case 10:
                    Cursor = createNamedCursor(text, options.GetColor(EditBoxColors.Highlight10));
                    break;
                default:
                    Cursor = Cursors.IBeam;
                    break;
            }
        }

        private Cursor createNamedCursor(string name, Color color)
        {
            int verticalOffset = -10;
            int horizontalSpacing = -5;
            Size stringSize;

            // Keeps hue and brightness but forces saturation to 0.9, so every tint is strongly
            // colored.
            color = colorFromHSV(color.GetHue(), 0.9, color.GetBrightness());

            using (Bitmap defaultBmp = new Bitmap(1, 1))
            using (Graphics defaultGr = Graphics.FromImage(defaultBmp))
            {
                // Sizes the font to 0.4 of the I-beam height, converted from pixels to points; a
                // 32-pixel cursor at 96 DPI gives 32*72/96*0.4 = 9.6 points.
                float emSize = Cursors.IBeam.Size.Height * 72 / defaultGr.DpiX * 0.4f;
                using (Font font = new Font("Tahoma", emSize))
                    stringSize = Size.Round(defaultGr.MeasureString(name, font));
            }


            // The negative offsets shift the label 10 pixels left of the I-beam's right edge and
            // overlap it 5 pixels with the I-beam vertically, which shrinks the bitmap
            // accordingly.
            using (Bitmap bmp = new Bitmap(
                Cursors.IBeam.Size.Width + 
                verticalOffset + 
                horizontalSpacing + 
            stringSize.Width + 2 /*hack: Antialiasing problem during font render*/,
            stringSize.Height + horizontalSpacing + Cursors.IBeam.Size.Height))
            using (Graphics gr = Graphics.FromImage(bmp))
            using (Font font = new Font("Tahoma", Cursors.IBeam.Size.Height * 72 / gr.DpiX * 0.4f))
            {
                Rectangle textRect = new Rectangle(
                    Cursors.IBeam.Size.Width + verticalOffset, 
                    0, 
                    stringSize.Width + 1, 
                    stringSize.Height);

                // The I-beam sits below the label, starting 5 pixels above the label's bottom
                // edge.
                Rectangle newRect = new Rectangle(0, 
                    textRect.Height + horizontalSpacing, 
                    Cursors.IBeam.Size.Width, 
                    Cursors.IBeam.Size.Height);
                
                Cursors.IBeam.Draw(gr, newRect);

                // Every visible pixel of the drawn I-beam becomes the tint at full opacity, while
                // transparent pixels stay transparent.
                for (int x = newRect.Left; x < newRect.Left + newRect.Width; x++)
                    for (int y = newRect.Top; y < newRect.Top + newRect.Height; y++)
                        if (bmp.GetPixel(x, y).A != 0)
                            bmp.SetPixel(x, y, Color.FromArgb(255, color));

                using (Brush brush = new SolidBrush(Color.FromArgb(232, Color.White)))
                using (Brush cbrush = new SolidBrush(color))
                using (Pen pen = new Pen(Color.Black, 1))
                {
                    // The label is drawn after the I-beam, so its nearly opaque white box covers
                    // the 5-pixel overlap.
                    gr.FillRectangle(brush, textRect);
                    
                    gr.DrawString(name, font, cbrush, textRect);
                    gr.DrawRectangle(pen, textRect);
                }
                

                var iinfo = new User32.IconInfo();
                iinfo.fIcon = false;
                iinfo.hbmColor = bmp.GetHbitmap();
                iinfo.hbmMask = bmp.GetHbitmap();
                {
                    iinfo.xHotspot = Cursors.IBeam.HotSpot.X;
                    // Moves the hotspot down by the same amount the I-beam was shifted, so clicks
                    // land where the plain I-beam would point.
                    iinfo.yHotspot = Cursors.IBeam.HotSpot.Y + stringSize.Height + horizontalSpacing;
                    var tmp = User32.CreateIconIndirect(ref iinfo);
                    var res = new Cursor(tmp);
                    // The bitmap handles are freed only after CreateIconIndirect has used them.
                    Gdi32.DeleteObject(iinfo.hbmColor);
                    Gdi32.DeleteObject(iinfo.hbmMask);

                    return res;
                }
            }
        }

        /// <summary>
        /// Hue is in degrees and picks one of six 60-degree sectors; the modulo maps 360 back to
        /// sector 0. For hue 90, saturation 0.5 and value 1, the sector is 1 and f is 0.5, so q is
        /// 191 and p is 128, giving RGB (191, 255, 128).
        /// </summary>
        public static Color colorFromHSV(double hue, double saturation, double value)
        {
            int hi = Convert.ToInt32(Math.Floor(hue / 60)) % 6;
            double f = hue / 60 - Math.Floor(hue / 60);

            value = value * 255;
            int v = Convert.ToInt32(value);
            int p = Convert.ToInt32(value * (1 - saturation));
            int q = Convert.ToInt32(value * (1 - f * saturation));
            int t = Convert.ToInt32(value * (1 - (1 - f) * saturation));

            if (hi == 0) return Color.FromArgb(255, v, t, p);
            else if (hi == 1) return Color.FromArgb(255, q, v, p);
            else if (hi == 2) return Color.FromArgb(255, p, v, t);
            else if (hi == 3) return Color.FromArgb(255, p, q, v);
            else if (hi == 4) return Color.FromArgb(255, t, p, v);
            else return Color.FromArgb(255, v, p, q);
        }
    }

}
