/*
 * Provides a wizard page banner that paints a tinted background, a picture in its right-hand 250
 * pixels, a bold title and two message lines, together with a split toolbar button that carries a
 * check state. The text and colour setters and resizing only store values and invalidate, and
 * OnPaint then draws everything from the stored fonts, brushes and image while moving the bottom
 * rule line to fit. The header owns its fonts, brushes and image and releases them in Dispose.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using System.IO;
using Bridarix.Utils.GUI.CommonControls;

namespace RentaZo.Controls.CommonControls
{
    public class ToolStripSplitButtonEx : ToolStripSplitButton
    {
        /// <summary>
        /// Backing state for both Checked and CheckState; Indeterminate also reads as checked.
        /// </summary>
        private CheckState checkState;

        [DefaultValue(false)]
        [Category("Appearance")]
        public bool Checked
        {
            get
            {
                return this.checkState != CheckState.Unchecked;
            }
            set
            {
                // Goes through CheckState so the redraw happens in one place; setting true while
                // Indeterminate changes nothing, because Checked is already true.
                if (value != this.Checked)
                {
                    CheckState checkState = value ? CheckState.Checked : CheckState.Unchecked;
                    this.CheckState = checkState;
                }
            }
        }

        [Category("Appearance")]
        [DefaultValue(CheckState.Unchecked)]
        public CheckState CheckState
        {
            get
            {
                return this.checkState;
            }
            set
            {
                if (value != this.checkState)
                {
                    this.checkState = value;
                    this.Invalidate();
                }
            }
        }
    }

    public class WizardHeader : UserControl
    {
        private HorizontalLine horizontalLine1;
        private Font fontTitle;
        private Font fontMessage;
        private Brush brush;
        private Brush brushBg;
        private string pageTitle;
        private string pageMessage1;
        private string pageMessage2;
        private Image bgImage;

        public WizardHeader()
        {
            // Must run first: it sets the Verdana font that fontMessage takes and that the bold
            // title font is built from.
            InitializeComponent();
            fontMessage = this.Font;
            fontTitle = new Font(this.Font, FontStyle.Bold);
            brush = new SolidBrush(Color.Black);
            brushBg = new SolidBrush(Color.FromArgb(224, 234, 255));
            Assembly assembly = Assembly.GetExecutingAssembly();
            Stream imageStream = assembly.GetManifestResourceStream("RentaZo.Controls.Resources.wizard.bmp");
            bgImage = new Bitmap(imageStream);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                bgImage.Dispose();
                fontTitle.Dispose();
                fontMessage.Dispose();
                brush.Dispose();
                brushBg.Dispose();
            }
            base.Dispose(disposing);
        }

        public string PageTitle
        {
            set
            {
                pageTitle = value;
                this.Invalidate();
            }
        }

        public string PageMessage1
        {
            set
            {
                pageMessage1 = value;
                this.Invalidate();
            }
        }

        public string PageMessage2
        {
            set
            {
                pageMessage2 = value;
                this.Invalidate();
            }
        }

        public Color TextColor
        {
            set
            {
                // The old brush is released before it is replaced, since the header owns it.
                brush.Dispose();
                brush = new SolidBrush(value);
                this.Invalidate();
            }
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            this.Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            // Leaves the bottom 2 pixels unfilled, where the rule line sits.
            g.FillRectangle(brushBg, new Rectangle(0, 0, this.Width, this.Height - 2));
            Rectangle destRect = new Rectangle(this.Width - 250, 0, 250, this.Height);
            // Crops the source so its shape matches the 250-pixel-wide target: a height of 62 and
            // an image 500 wide give a 500 by 124 source area, scaled down to 250 by 62.
            Rectangle srcRect = new Rectangle(0, 0, bgImage.Width, this.Height * bgImage.Width / 250);
            g.DrawImage(bgImage, destRect, srcRect, GraphicsUnit.Pixel);
            g.DrawString(pageTitle, fontTitle, brush, new Rectangle(10, 4, this.ClientRectangle.Width - 10, fontTitle.Height));
            g.DrawString(pageMessage1, fontMessage, brush, new Rectangle(40, 4 + fontTitle.Height + 4, this.ClientRectangle.Width - 40, fontMessage.Height));
            // The second message starts one message line below the first and gets room for two
            // lines.
            g.DrawString(pageMessage2, fontMessage, brush, new Rectangle(40, 4 + fontTitle.Height + 4 + fontMessage.Height, this.ClientRectangle.Width - 40, fontMessage.Height * 2));
            // The rule line is set to full width on the bottom 2 pixels on every paint, so it
            // follows the size after OnResize invalidates.
            horizontalLine1.Width = this.ClientRectangle.Width;
            horizontalLine1.Top = this.ClientRectangle.Height - 2;
        }

        private void InitializeComponent()
        {
            this.horizontalLine1 = new HorizontalLine();
            this.SuspendLayout();
            // 
            // horizontalLine1
            // 
            this.horizontalLine1.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left) | AnchorStyles.Right));
            this.horizontalLine1.Location = new Point(0, 60);
            this.horizontalLine1.Name = "horizontalLine1";
            this.horizontalLine1.Size = new Size(620, 2);
            this.horizontalLine1.TabIndex = 0;
            // 
            // WizardHeader
            // 
            this.AutoScaleDimensions = new SizeF(7F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.FromArgb(253, 254, 240);
            this.Controls.Add(this.horizontalLine1);
            this.Font = new Font("Verdana", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(238)));
            this.Name = "WizardHeader";
            this.Size = new Size(620, 62);
            this.ResumeLayout(false);
        }
    }
}
