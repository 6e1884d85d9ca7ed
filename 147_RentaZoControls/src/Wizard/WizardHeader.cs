/*
 * Paints a wizard banner itself: a flat fill, a bitmap scaled into a right-hand strip 250 logical
 * pixels wide, and three text lines for the title and two messages, with a separator pinned to the
 * bottom edge. Derived classes supply the bitmap through SetBackgroundImage. The text setters and
 * TextColor store the value and invalidate, so the next paint shows it. Fonts and brushes are
 * created in the constructor and disposed with the control, together with the image.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using RentaZo.Utils.Gui;
using RentaZo.Utils.Gui.CommonControls;

namespace RentaZo.Controls.Wizard
{
    [NonLocalized]
    public abstract class WizardHeader : UserControl
    {
        #region Forms Generated Stuff


        private HorizontalLine horizontalLine1;
        /// <summary>
        /// The title uses a bold copy of the control font; messages use the control font itself.
        /// </summary>
        Font fontTitle;
        Font fontMessage;
        private Brush brush;
        private Brush brushBg;
        #endregion

        private string pageTitle;
        private string pageMessage1;
        private string pageMessage2;
        private Image bgImage;

        /// <summary>
        /// Ctor.
        /// </summary>
        public WizardHeader()
        {
            InitializeComponent();
            fontMessage = Font;
            fontTitle = new Font(Font, FontStyle.Bold);
            brush = new SolidBrush(Color.Black);
            brushBg = new SolidBrush(Color.FromArgb(224, 234, 255));
        }

        /// <summary>
        /// The stored image is drawn on each paint and disposed with the control.
        /// </summary>
        protected void SetBackgroundImage(Image img)
        {
            bgImage = img;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (bgImage != null) bgImage.Dispose();
                fontTitle.Dispose();
                fontMessage.Dispose();
                brush.Dispose();
                brushBg.Dispose();
            }
            base.Dispose(disposing);
        }

        public string PageTitle
        {
            set { pageTitle = value; Invalidate(); }
        }

        public string PageMessage1
        {
            set { pageMessage1 = value; Invalidate(); }
        }

        public string PageMessage2
        {
            set { pageMessage2 = value; Invalidate(); }

        }

        public Color TextColor
        {
            set
            {
                // Disposes the previous brush before creating one in the new color.
                brush.Dispose();
                brush = new SolidBrush(value);
                Invalidate();
            }
        }

        protected override void OnResize(EventArgs e)
        {
            // Repaints on resize since the image strip and text widths depend on the current size.
            base.OnResize(e);
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;

            // Get DPI information to figure out how big the image bgImage will be.
            float dpiX, dpiY;

            using (Graphics tmp = CreateGraphics())
            {
                dpiX = tmp.DpiX;
                dpiY = tmp.DpiY;
            }
            // Scales the 250-pixel strip width from 96 DPI, e.g. 250 * 144 / 96 = 375 pixels at
            // 150%.
            int bgWidth = (int)(250 * dpiX / 96);

            // Draw plain background
            g.FillRectangle(brushBg, new Rectangle(0, 0, Width, Height - 2));

            // Draw real background
            Rectangle destRect = new Rectangle(Width - bgWidth, 0, bgWidth, Height);
            // Takes the full image width and as many rows as keep destRect's aspect ratio; Height
            // 62, image width 500 and bgWidth 250 give 124 source rows.
            Rectangle srcRect = new Rectangle(0, 0, bgImage.Width, Height * bgImage.Width / bgWidth);
            g.DrawImage(bgImage, destRect, srcRect, GraphicsUnit.Pixel);

            //text
            g.DrawString(pageTitle, fontTitle, brush, new Rectangle(10, 4, ClientRectangle.Width - 10, fontTitle.Height));
            g.DrawString(pageMessage1, fontMessage, brush, new Rectangle(40, 4 + fontTitle.Height + 4, ClientRectangle.Width - 40, fontMessage.Height));
            g.DrawString(pageMessage2, fontMessage, brush, new Rectangle(40, 4 + fontTitle.Height + 4 + fontMessage.Height, ClientRectangle.Width - 40,
                fontMessage.Height * 2));

            // Keeps the separator spanning the width in the bottom two pixels.
            horizontalLine1.Width = ClientRectangle.Width;
            horizontalLine1.Top = ClientRectangle.Height - 2;
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            horizontalLine1 = new HorizontalLine();

            SuspendLayout();
            // 
            // horizontalLine1
            // 
            horizontalLine1.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            horizontalLine1.Location = new Point(0, 60);
            horizontalLine1.Name = "horizontalLine1";
            horizontalLine1.Size = new Size(620, 2);
            horizontalLine1.TabIndex = 0;
            // 
            // WizardHeader
            // 
            AutoScaleDimensions = new SizeF(7F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = System.Drawing.Color.FromArgb(253, 254, 240);
            Controls.Add(horizontalLine1);
            Font = new Font("Verdana", 8.25F, (FontStyle.Regular), GraphicsUnit.Point, ((Byte)(238)));
            Name = "WizardHeader";
            Size = new Size(620, 62);
            ResumeLayout(false);
        }
        #endregion


    }
}
