/*
 * Draws a startup wizard header: a filled background, a background image loaded from an embedded
 * resource, and the page title, with a picture box pinned at the bottom right for an optional
 * image. Each public setter stores its value and invalidates the control, so OnPaint redraws with
 * the new text, colour or image. OnLoad sizes and places the picture box for the screen DPI, and
 * OnPaint then reads its Left edge to limit how wide the title may be.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace RentaZo.Project.Dialogs.StartupWizard {
	[RentaZo.Utils.Gui.NonLocalized]
	public class StWizHeaderControl : UserControl {
		/// <summary>
		/// Title font at full size; OnPaint may draw with smaller temporary copies, but this one is
		/// never replaced.
		/// </summary>
		Font fontTitle;
		Font fontMessage;
		Brush brush;
		Brush brushBg;
		string pageTitle;
		string pageMessage1, pageMessage2;
		Image bgImage;
		Image cartoonImage;
		private IContainer components;
		private PictureBox pctCartoon;

		public StWizHeaderControl() {
			this.InitializeComponent();

			// Default font
			this.fontMessage = this.Font;
			this.fontTitle = new Font("Segoe UI", 24, FontStyle.Regular);
			this.brush = new SolidBrush(Color.FromArgb(146, 168, 185));
			this.brushBg = new SolidBrush(Color.FromArgb(224, 234, 255));

			//embedded resource images
			System.Reflection.Assembly assembly = System.Reflection.Assembly.GetExecutingAssembly();
			string[] resources = assembly.GetManifestResourceNames();
			System.IO.Stream image = assembly.GetManifestResourceStream("RentaZo.Project.MiscResources.header_bg.png");
			this.bgImage = new Bitmap(image);

			// Replaces the Top-only anchor set in InitializeComponent, so the picture box follows
			// the right and bottom edges when the control is resized.
			pctCartoon.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Right;
			// cartoonImage is still null here, so the box stays empty until CartoonImage is set.
			this.pctCartoon.Image = this.cartoonImage;
			
		}

		public string PageTitle {
			set {
				this.pageTitle = value;
				this.Invalidate();
			}
		}

		public string PageMessage1 {
			set {
				this.pageMessage1 = value;
				this.Invalidate();
			}
		}

		public string PageMessage2 {
			set {
				this.pageMessage2 = value;
				this.Invalidate();
			}
		}

		public Color TextColor {
			set {
				// The old brush is disposed before it is replaced, so nothing else may keep a
				// reference to it.
				this.brush.Dispose();
				this.brush = new SolidBrush(value);
				this.Invalidate();
			}
		}

		public Image CartoonImage {
			set {
				this.cartoonImage = value;
				this.pctCartoon.Image = this.cartoonImage;
				this.Invalidate();
			}
		}

		protected override void Dispose(bool disposing) {
			if (disposing) {
				this.pctCartoon.Dispose();
				this.bgImage.Dispose();
				this.brush.Dispose();
				this.brushBg.Dispose();
				this.fontTitle.Dispose();
				if (this.components != null) {
					this.components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		protected override void OnLoad(EventArgs e) {
			base.OnLoad(e);
			float dpiX, dpiY;
			using (Graphics g = this.CreateGraphics()) {
				dpiX = g.DpiX;
				dpiY = g.DpiY;
			}
			// Scales the 100-pixel box by the DPI ratio, so at 144 DPI it becomes 150 by 150. The
			// location then keeps it flush right and 2 pixels above the bottom edge.
			this.pctCartoon.Size = new Size((int) (100f * (dpiX / 96f)), (int) (100f * (dpiY / 96f)));
			this.pctCartoon.Location = new Point(this.Width - this.pctCartoon.Width, this.Height - this.pctCartoon.Height - 2);

			if (dpiX > 96f || dpiY > 96f) {
				//For HiDpi displays we need to scale the image
				this.pctCartoon.SizeMode = PictureBoxSizeMode.StretchImage;
			} else {
				//The file already has the exact size we need, drawing it 1:1
				this.pctCartoon.SizeMode = PictureBoxSizeMode.Normal;
			}
		}

		protected override void OnPaint(PaintEventArgs e) {
			Graphics g = e.Graphics;

			g.FillRectangle(this.brushBg, new Rectangle(0, 0, this.Width, this.Height - 2));

			Rectangle dstRect = new Rectangle(0, 0, this.Width, this.Height - 2);
			Rectangle srcRect = new Rectangle(0, 0, this.bgImage.Width, this.Height * bgImage.Width / 250);
			g.DrawImage(this.bgImage, dstRect, srcRect, GraphicsUnit.Pixel);
			g.DrawImage(this.bgImage, dstRect);

			Font font = this.fontTitle;
			// Shrinks the title by 2 points per pass until it fits left of the picture box with a
			// 10-pixel margin. Each temporary font is disposed once it is replaced, but fontTitle
			// is kept.
			while( g.MeasureString(this.pageTitle, font).Width > this.pctCartoon.Left - 10) {
				Font smaller = new Font("Segoe UI", font.Size - 2, FontStyle.Regular); //keep decreasing the font size until it fits
				if (font != this.fontTitle) font.Dispose();
				font = smaller;
			}

			g.DrawString(this.pageTitle, font, this.brush, new Rectangle(10, 30, pctCartoon.Left - 10, this.fontTitle.Height));
			if (font != this.fontTitle) font.Dispose();
		}

		private void InitializeComponent() {
			this.pctCartoon = new PictureBox();
			((ISupportInitialize) this.pctCartoon).BeginInit();
			this.SuspendLayout();
			// 
			// pctCartoon
			// 
			this.pctCartoon.Anchor = AnchorStyles.Top;
			this.pctCartoon.BackColor = Color.Transparent;
			this.pctCartoon.BackgroundImageLayout = ImageLayout.None;
			this.pctCartoon.Location = new Point(480, -2);
			this.pctCartoon.Name = "pctCartoon";
			this.pctCartoon.Size = new Size(100, 100);
			this.pctCartoon.TabIndex = 0;
			this.pctCartoon.TabStop = false;
			// 
			// StWizHeaderControl
			// 
			this.AutoScaleDimensions = new SizeF(96F, 96F);
			this.AutoScaleMode = AutoScaleMode.Dpi;
			this.Controls.Add(this.pctCartoon);
			this.Name = "StWizHeaderControl";
			this.Size = new Size(580, 100);
			((ISupportInitialize) this.pctCartoon).EndInit();
			this.ResumeLayout(false);
		}

	}
}
