/*
 * Draws a wizard page header: a light blue panel on the left, an embedded bitmap scaled into the
 * rightmost 250 pixels, a bold title and two message lines, with a horizontal line along the
 * bottom edge. The text setters and the colour setter store their value and call Invalidate, so
 * OnPaint redraws with the new values. OnResize also invalidates, so the panel and image follow
 * the new size.
 */
using System;
using System.Drawing;
using System.Drawing.Text;
using System.Reflection;
using System.Data.OleDb;
using System.Windows.Forms;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using Bridarix.Utils.GUI.CommonControls;

namespace RentaZo.Common
{
	public class WizardHeader : System.Windows.Forms.UserControl
	{
		//
		// UI
		//
		private HorizontalLine horizontalLine1;  
		private System.Drawing.Font fontTitle;
		private System.Drawing.Font fontMessage;
		private System.Drawing.Brush brush;
		private System.Drawing.Brush brushBg;
		private string pageTitle;
		private string pageMessage1;
		private string pageMessage2;
		private System.Drawing.Image bgImage;
		
		public WizardHeader()
		{
			InitializeComponent();
			// This runs after InitializeComponent has set Verdana 8.25, so both the message font
			// and the bold title font are based on it.
			this.fontMessage = this.Font;
			this.fontTitle = new Font(this.Font, FontStyle.Bold);
			this.brush = new SolidBrush( Color.Black );
			this.brushBg = new SolidBrush( Color.FromArgb( 224, 234, 255 ) );
			//
			// Load image resources
			//
			Assembly executingAssembly = Assembly.GetExecutingAssembly() ;
			String[] resources = executingAssembly.GetManifestResourceNames() ;
			Stream resourceStream = executingAssembly.GetManifestResourceStream( "RentaZo.Common.Resources.wizard.bmp" ) ;
			this.bgImage = new System.Drawing.Bitmap( resourceStream );
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				this.bgImage.Dispose();
				this.fontTitle.Dispose();
				this.fontMessage.Dispose();
				this.brush.Dispose();
				this.brushBg.Dispose();
			}
			base.Dispose(disposing);
		}

		public string PageTitle
		{
			set
			{
				this.pageTitle = value;
				this.Invalidate();
			}
		}

		public string PageMessage1
		{
			set
			{
				this.pageMessage1 = value;
				this.Invalidate();
			}
		}

		public string PageMessage2
		{
			set
			{
				this.pageMessage2 = value;
				this.Invalidate();
			}
		}

		public Color TextColor
		{
			set
			{
				// Each call disposes the previous brush before replacing it.
				this.brush.Dispose();
				this.brush = new SolidBrush( value );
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
			System.Drawing.Graphics g = e.Graphics;
      
			// Stops two pixels above the bottom to leave room for the horizontal line.
			g.FillRectangle( this.brushBg, 
				new Rectangle( 0, 0, this.Width - 250, 
					this.Height - 2 ) );
			Rectangle destRect = new Rectangle(this.Width - 250, 0, 250, this.Height);
			// Takes the image's full width and a height scaled by 250 over that width, which keeps
			// the aspect ratio. For example, a 500-pixel-wide image in a 62-pixel-high header uses
			// 124 source rows.
			Rectangle srcRect = new Rectangle(0, 0, this.bgImage.Width, this.Height * this.bgImage.Width / 250);
			g.DrawImage(this.bgImage, destRect, srcRect, System.Drawing.GraphicsUnit.Pixel);

			g.DrawString( this.pageTitle, fontTitle, brush, 
				new Rectangle( 10, 4, this.ClientRectangle.Width - 10, 16 ) );
			g.DrawString( pageMessage1, fontMessage, brush, 
				new Rectangle( 40, 24, this.ClientRectangle.Width - 40, 16 ) );
			// The second message gets a box twice the height of the other text boxes, so its text
			// can wrap onto a second line.
			g.DrawString( pageMessage2, fontMessage, brush, 
				new Rectangle( 40, 40, this.ClientRectangle.Width - 40, 32 ) );

			// The line is resized and moved on each paint so that it spans the full width and sits
			// in the last two pixels.
			this.horizontalLine1.Width = this.ClientRectangle.Width;
			this.horizontalLine1.Top = this.ClientRectangle.Height - 2;
		}

		private void InitializeComponent()
		{
			this.horizontalLine1 = new HorizontalLine();
			this.SuspendLayout();
			// 
			// horizontalLine1
			// 
			this.horizontalLine1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.horizontalLine1.Location = new System.Drawing.Point(0, 60);
			this.horizontalLine1.Name = "horizontalLine1";
			this.horizontalLine1.Size = new System.Drawing.Size(620, 2);
			this.horizontalLine1.TabIndex = 0;
			// 
			// WizardHeader
			//       
			this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(253)), ((System.Byte)(254)), ((System.Byte)(240)));
			this.Controls.Add(this.horizontalLine1);
			this.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(238)));
			this.Name = "WizardHeader";
			this.Size = new System.Drawing.Size(620, 62);
			this.ResumeLayout(false);
		}
	}
}
