using System;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using RentaZo.Common;
using RentaZo.TranslationMemory.Common;
using RentaZo.Termbase.Common;
using RentaZo.TranslationEnvironment.Common;
using RentaZo.CoreStructures;

namespace RentaZo.Controls
{
	/// <summary>
	/// Shows a TMHit's metainfo (aligned, corrected, user name, etc.) 
	/// See only the public methods!
	/// </summary>
	[RentaZoLocalized]
	public class TMHitMeta : System.Windows.Forms.UserControl
	{
		private Font normFont;
		private Font boldFont;
		private Font italicFont;
		private SolidBrush brushBlack;
		private SolidBrush brushGray;
		private string metaMatchRate = "";
		private string metaModifDate = "";
		private string metaUser = "";
		private string metaMemory = "";
		private string metaNote = "";
		private string metaProj = "";
		private string metaClient = "";
		private string metaSubject = "";
		private string metaDomain = "";
		private string valSourceTM = "";
		private string valHitCount = "";
		private bool anyInfo = false;
		private object displayedHit = null;
		private bool metaAligned;
		private bool metaCorrected;
		private string strSubject;
		private string strDomain;
		private string strClient;
		private string strProject;
		private string strAligned;
		private string strCorrected;
		private string strSourceTM;
		private string strMultipleTMs;
		private string strHitCount;
		private Image imgGoogleLogo;
		private PictureBox pbGoogleLogo;
		private Label lblGooglePoweredBy;

		public Orientation orientationOfTranslationResultControl = Orientation.Vertical;
		public Size sizeInHorizontalOrientation = new Size();
		public Point locationInHorizontalOrientation = new Point();

		private System.ComponentModel.Container components = null;

		public TMHitMeta()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			string logoResPath = "RentaZo.Controls.Resources.google-small-logo.png";
			System.Reflection.Assembly assembly = System.Reflection.Assembly.GetExecutingAssembly();
			// The logo is read from an embedded resource; the resource name must match the
			// assembly's default namespace and folder.
			imgGoogleLogo = Image.FromStream(assembly.GetManifestResourceStream(logoResPath));
			(imgGoogleLogo as Bitmap).MakeTransparent(Color.White);
			pbGoogleLogo.Image = imgGoogleLogo;
			pbGoogleLogo.Visible = false;
			lblGooglePoweredBy.Visible = false;

			// Fonts and the black brush are copied from the control's font and ForeColor at
			// construction; later changes to Font or ForeColor do not affect them.
			normFont = new Font(this.Font, FontStyle.Regular);
			boldFont = new Font(this.Font, FontStyle.Bold);
			italicFont = new Font(this.Font, FontStyle.Italic);
			brushBlack = new SolidBrush(this.ForeColor);
			brushGray = new SolidBrush(SystemColors.GrayText);

			strProject = RentaZoResourceManager.Instance.GetString("Controls.TMHitMeta.ProjectShortLable");
			strClient = RentaZoResourceManager.Instance.GetString("Controls.TMHitMeta.ClientShortLable");
			strSubject = RentaZoResourceManager.Instance.GetString("Controls.TMHitMeta.SubjectShortLable");
			strDomain = RentaZoResourceManager.Instance.GetString("Controls.TMHitMeta.DomainShortLable");
			strAligned = RentaZoResourceManager.Instance.GetString("Controls.TMHitMeta.Aligned");
			strCorrected = RentaZoResourceManager.Instance.GetString("Controls.TMHitMeta.Corrected");
			strSourceTM = RentaZoResourceManager.Instance.GetString("Controls.TMHitMeta.LSCSourceTMName");
			strMultipleTMs = RentaZoResourceManager.Instance.GetString("Controls.TMHitMeta.LSCMultipleTMs");
			strHitCount = RentaZoResourceManager.Instance.GetString("Controls.TMHitMeta.LSCConcordanceHitCount");
		}

		/// <summary>
		/// Callback when the control is to be disposed.
		/// </summary>
		/// <param name="disposing"></param>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
				// The fonts, brushes and logo are created in the constructor and owned by this
				// control, so they are released here.
				normFont.Dispose();
				boldFont.Dispose();
				italicFont.Dispose();
				brushBlack.Dispose();
				brushGray.Dispose();
				imgGoogleLogo.Dispose();
			}
			base.Dispose(disposing);
		}

		// set the locations of google logo controls, based on control's width
		private void setGoogleLocations()
		{
			// The logo sits 4 pixels from the top-right corner, and the label ends 2 pixels to its
			// left. This runs again on resize so both stay right-aligned.
			pbGoogleLogo.Location = new Point(this.Width - pbGoogleLogo.Width - 4, 4);
			lblGooglePoweredBy.Location = new Point(pbGoogleLogo.Left - lblGooglePoweredBy.Width - 2, 3);
		}

		/// <summary>
		/// Called after the control is loaded for the first time. Manages the Google pictures etc.
		/// </summary>
		/// <param name="e">EventArgs</param>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			// The label width is set to its preferred width before positioning, so its right edge
			// lines up against the logo.
			lblGooglePoweredBy.Width = lblGooglePoweredBy.PreferredWidth;
			setGoogleLocations();
		}

		/// <summary>
		/// Callback if the control's size has changed. Relocates the google picture.
		/// </summary>
		/// <param name="e">EventArgs</param>
		protected override void OnSizeChanged(EventArgs e)
		{
			// The control repaints before the base handler runs, so the clipped text is laid out
			// again for the new size.
			Refresh();
			base.OnSizeChanged (e);
			setGoogleLocations();
		}

		/// <summary>
		/// If the control refreshes, the texts are rendered here.
		/// </summary>
		/// <param name="e"></param>
		protected override void OnPaint(PaintEventArgs e)
		{
			// In horizontal orientation the size and location are forced from the public fields on
			// every paint, so changing them elsewhere has no lasting effect while this mode is
			// set.
			if (orientationOfTranslationResultControl == Orientation.Horizontal)
			{
				this.Size = sizeInHorizontalOrientation;
				this.Location = locationInHorizontalOrientation;
			}

			base.OnPaint (e);

			// LSC hits use a separate two-row layout anchored at the top: hit count on row one,
			// source memory on row two. Every other hit type falls through to the bottom-anchored
			// layout below.
			if (displayedHit is LSCHit)
			{
				Graphics graphics = e.Graphics;

				SizeF hitCountNumberSize = graphics.MeasureString(valHitCount, boldFont);
				hitCountNumberSize.Width += 2;
				// Row height comes from the bold measurement plus 5 pixels; the 18-pixel fallback
				// keeps the later division by row height from dividing by zero.
				int rowHeight = (int)hitCountNumberSize.Height + 5;
				if (rowHeight == 0) rowHeight = 18;

				int rowCount = Height / rowHeight;
				if (rowCount < 1) return;

				// If the hit count number alone is wider than the control, nothing at all is drawn
				// for the LSC hit.
				if ((int)hitCountNumberSize.Width > this.Width) return;
				graphics.DrawString(valHitCount, boldFont, brushBlack, new RectangleF(Width-hitCountNumberSize.Width, 0, hitCountNumberSize.Width, rowHeight));
				SizeF hitCountTextSize = graphics.MeasureString(strHitCount, normFont);
				if (Width - (int)hitCountNumberSize.Width - (int)hitCountTextSize.Width > 0)
				{
					// The label is drawn through a separate Graphics so that it can be clipped to
					// the space left of the number without touching the clip of e.Graphics.
					using (Graphics graf = CreateGraphics())
					{
						graf.Clip = new Region(new Rectangle(0, 0, Width - (int)hitCountNumberSize.Width, rowHeight));
						graf.DrawString(strHitCount, normFont, brushBlack, new PointF(0, 0));
					}
				}

				if (rowCount < 2) return;

				// An empty or null source memory name shows the localized multiple-memories text
				// in italics instead.
				bool sourceTMKnown = !string.IsNullOrEmpty(valSourceTM);

				SizeF sourceTMSize;
				if (sourceTMKnown)
				{
					sourceTMSize = graphics.MeasureString(valSourceTM, normFont);
				}
				else
				{
					sourceTMSize = graphics.MeasureString(strMultipleTMs, italicFont);
				}
				sourceTMSize.Width += 2;
				if ((int)sourceTMSize.Width > this.Width) return;

				if (sourceTMKnown)
				{
					graphics.DrawString(valSourceTM, normFont, brushBlack, new RectangleF(Width - (int)sourceTMSize.Width, rowHeight, (int)sourceTMSize.Width, rowHeight));
				}
				else
				{
					graphics.DrawString(strMultipleTMs, italicFont, brushBlack, new RectangleF(Width - (int)sourceTMSize.Width, rowHeight, (int)sourceTMSize.Width, rowHeight));
				}
				SizeF sourceTmTextSize = graphics.MeasureString(strSourceTM, normFont);
				sourceTmTextSize.Width += 1;
				// The source memory label is drawn only when it fits fully beside the value; it is
				// never clipped.
				if (sourceTmTextSize.Width + sourceTMSize.Width < Width)
				{
					graphics.DrawString(strSourceTM, normFont, brushBlack, new RectangleF(0, rowHeight, (int)sourceTmTextSize.Width, rowHeight));
				}
				return;
			}

			Graphics g = e.Graphics;

			// measure text lengths
			SizeF matchRateSize = g.MeasureString(metaMatchRate, boldFont);
			matchRateSize.Width += 2;
			SizeF dateSize = g.MeasureString(metaModifDate, normFont);
			SizeF userSize = g.MeasureString(metaUser, normFont);
			userSize.Width += 2;
			SizeF memorySize = g.MeasureString(metaMemory, normFont);

			// compute one-row height from text height our of fonts
			int stringHeight = (int)matchRateSize.Height + 5;	// a strange phenomenon: the match rate's size is always accurate
			if (stringHeight == 0) stringHeight = 18;	// never give zero

			// how many rows of text can fit
			int fitRows = Height / stringHeight;
			if (fitRows < 1) return;

			// make room for the match rate: it has to be written on the far right,
			// overlapping the date
			if (matchRateSize.Width + dateSize.Width + 4 > Width)
			{
				dateSize.Width = Width - matchRateSize.Width - 4;
				if (dateSize.Width < 0) dateSize.Width = 0;
			}

			using (Graphics graf = CreateGraphics())
			{
				// Only graf is clipped; the match rate is drawn through g with no clip.
				graf.Clip = new Region(new Rectangle(0, Height-stringHeight, (int)dateSize.Width, stringHeight));
				// now actually write the match rate and date
				g.DrawString(metaMatchRate, boldFont, brushBlack, 
					new RectangleF(Width - matchRateSize.Width, Height-stringHeight, matchRateSize.Width, stringHeight));
				graf.DrawString(metaModifDate, normFont, 
					brushBlack, new PointF(0, Height-stringHeight));
			}

			// that's all for a one-row TM hit info window

			if (fitRows < 2) return;

			// ugly as hell, but first make room for the username and the memory's name
			float memoryWidth;
			using (Graphics graf = CreateGraphics())
			{
				float usernameWidth = userSize.Width;
				memoryWidth = memorySize.Width;
				float usernameStart;
				// When both fit, the user name stays right-aligned at its full width. Otherwise
				// the memory name gets at most half the width minus 2, and the user name gets
				// whatever remains.
				if (usernameWidth + memoryWidth + 4 <= Width)
				{
					// sure, there is space for both, the username must be above the
					// TM's name, so that the user name can be clipped properly.
					usernameStart = Width - userSize.Width + 2;
				}
				else
				{
					// the picky case. We push back both on each other, starting with
					// the one with the smallest size
					if (memoryWidth > Width / 2 - 2)
					{
						memoryWidth = Width / 2 - 2;
					}
					usernameWidth = Width - 4 - memoryWidth;
					usernameStart = Width - userSize.Width + 2;
					// The start is pushed right so the clipped user name never overlaps the memory
					// column. Example: width 198 with memory capped at 97 leaves 97 for the user
					// name, so it starts at 198 - 97 + 2 = 103 at the earliest.
					if (usernameStart < Width - usernameWidth + 2)
					{
						usernameStart = Width - usernameWidth + 2;
					}
				}

				// and there is a clear picture now, I think
				graf.Clip = new Region(new Rectangle((int)usernameStart, Height-stringHeight*2, (int)usernameWidth, stringHeight));
				graf.DrawString(metaUser, normFont, brushBlack, 
					new PointF(usernameStart, Height-stringHeight*2));
			}
			using (Graphics graf = CreateGraphics())
			{
				graf.Clip = new Region(new Rectangle(0, Height-stringHeight*2, (int)memoryWidth, stringHeight));
				graf.DrawString(metaMemory, normFont, brushBlack, 
					new PointF(0, Height-stringHeight*2));
			}

			// The aligned and corrected flags need at least 5 rows and a TM hit. Each is drawn
			// black when set and gray when not.
			if (fitRows >= 5 && anyInfo && displayedHit is TMHit)
			{
				Brush alignedBrush = metaAligned ? brushBlack : brushGray;
				using (Graphics graf = CreateGraphics())
				{
					using (Graphics graf2 = CreateGraphics())
					{
						SizeF alignedSize = graf.MeasureString(this.strAligned, normFont);
						SizeF correctedSize = g.MeasureString(this.strCorrected, normFont);
						int korr = 0;
						// When both labels do not fit, each loses half the overflow plus 1.
						// Example: width 100 with labels of 60 and 50 overflows by 12, so each is
						// cut by 7.
						if (alignedSize.Width + correctedSize.Width + 2 > this.Width)
						{
							float korrfloat = -(this.Width - alignedSize.Width - correctedSize.Width - 2);
							korr = (int)(korrfloat / 2) + 1;
						}
						int alignedWidth = (int)alignedSize.Width - korr;
						graf.Clip = new Region(new Rectangle(0, Height-stringHeight*3, alignedWidth, stringHeight));
						graf.DrawString(this.strAligned, normFont, alignedBrush, 
							new PointF(0, Height-stringHeight*3));

						alignedBrush = metaCorrected ? brushBlack : brushGray;
						int correctedWidth = (int)correctedSize.Width - korr;
						correctedSize.Width += 2;
						int correctedStart = Width - (int)correctedSize.Width;
						graf2.Clip = new Region(new Rectangle(Width - correctedWidth, Height-stringHeight*3, correctedWidth, stringHeight));
						graf2.DrawString(this.strCorrected, normFont, alignedBrush, 
							new PointF(correctedStart + 2, Height-stringHeight*3));
					}
				}
			}

			// Glossary hits show the note on the same row that the TM flags use; line breaks were
			// turned into spaces in UpdateInfo so the note stays on one line.
			if (fitRows >= 5 && anyInfo && displayedHit is TBHit)
			{
				using (Graphics graf = CreateGraphics())
				{
					graf.Clip = new Region(new Rectangle(0, Height-stringHeight*3, Width, stringHeight));
					graf.DrawString(metaNote, normFont, brushBlack, 
						new PointF(0, Height-stringHeight*3));
				}
			}

			// The top rows split the width into two halves. Each label is drawn in bold, and its
			// value is drawn in italics, clipped to what remains of that half.
			if (fitRows < 3 || !anyInfo) return;

			SizeF projSize = g.MeasureString(this.strProject, boldFont);
			g.DrawString(this.strProject, boldFont, this.brushBlack, new PointF(0, 0));
			using (Graphics gr = this.CreateGraphics())
			{
				gr.Clip = new Region(new Rectangle((int)projSize.Width + 4, 0, Width/2 - (int)projSize.Width - 6, stringHeight));
				gr.DrawString(this.metaProj, italicFont, brushBlack, new PointF(projSize.Width + 2, 0));
			}

			SizeF clientSize = g.MeasureString(this.strClient, boldFont);
			g.DrawString(this.strClient, boldFont, this.brushBlack, new PointF(Width/2 + 2, 0));
			using (Graphics gr = this.CreateGraphics())
			{
				gr.Clip = new Region(new Rectangle((int)Width/2 + (int)clientSize.Width + 6, 0, Width/2 - (int)clientSize.Width - 8, stringHeight));
				gr.DrawString(this.metaClient, italicFont, brushBlack, new PointF(Width/2 + clientSize.Width + 6, 0));
			}

			if (fitRows < 4 || !anyInfo) return;

			SizeF domainSize = g.MeasureString(this.strDomain, boldFont);
			g.DrawString(this.strDomain, boldFont, this.brushBlack, new PointF(0, stringHeight));
			using (Graphics gr = this.CreateGraphics())
			{
				gr.Clip = new Region(new Rectangle((int)domainSize.Width + 4, stringHeight, Width/2 - (int)domainSize.Width - 6, stringHeight));
				gr.DrawString(this.metaDomain, italicFont, brushBlack, new PointF(domainSize.Width + 2, stringHeight));
			}

			SizeF subjectSize = g.MeasureString(this.strSubject, boldFont);
			g.DrawString(this.strSubject, boldFont, this.brushBlack, new PointF(Width/2 + 2, stringHeight));
			using (Graphics gr = this.CreateGraphics())
			{
				gr.Clip = new Region(new Rectangle((int)Width/2 + (int)subjectSize.Width + 6, stringHeight, Width/2 - (int)subjectSize.Width - 8, stringHeight));
				gr.DrawString(this.metaSubject, italicFont, brushBlack, new PointF(Width/2 + subjectSize.Width + 6, stringHeight));
			}
		}

		/// <summary>
		/// Sets this control to show metainfo about a given TM hit.
		/// </summary>
		/// <param name="tmHit">A TM hit showing info about which will be shown,
		/// or if the parameter is null, meta info data is cleared.
		/// </param>
		public void UpdateInfo(TMHit tmHit)
		{
			// Every UpdateInfo hides the logo, so only UpdateInfoMT can show it.
			lblGooglePoweredBy.Visible = pbGoogleLogo.Visible = false;

			this.displayedHit = tmHit;
			if (tmHit == null)
			{
				this.metaMatchRate = "";
				this.metaModifDate = "";
				this.metaUser = "";
				this.metaMemory = "";
				this.metaNote = "";
				valHitCount = "";
				valSourceTM = "";
				anyInfo = false;
			}
			else
			{
				// A match rate of -1 shows a single space rather than a percentage.
				metaMatchRate = (tmHit.MatchRate == -1) ? " " : tmHit.MatchRate.ToString() + "%";
				metaModifDate = tmHit.GetEntry().Modified.ToString();
				metaUser = secureClone(tmHit.GetEntry().UserName);
				metaMemory = secureClone(tmHit.SourceTMName);
				metaAligned = tmHit.GetEntry().FromAlignment;
				metaCorrected = tmHit.GetEntry().IsCorrected;
				// Project, client, domain and subject are not reset when the hit is null; they are
				// hidden only because anyInfo becomes false.
				metaProj = secureClone(tmHit.GetEntry().ProjectID);
				metaClient = secureClone(tmHit.GetEntry().ClientID);
				metaDomain = secureClone(tmHit.GetEntry().Domain);
				metaSubject = secureClone(tmHit.GetEntry().Subject);
				anyInfo = true;
			}
			Refresh();
		}

		/// <summary>
		/// Sets this control to show info about an LSC hit
		/// </summary>
		/// <param name="lscHit">Information source. If null, it clears information.</param>
		public void UpdateInfo(LSCHit lscHit)
		{
			lblGooglePoweredBy.Visible = pbGoogleLogo.Visible = false;

			displayedHit = lscHit;
			if (lscHit == null)
			{
				metaMatchRate = "";
				metaModifDate = "";
				metaUser = "";
				metaMemory = "";
				metaNote = "";
				valHitCount = "";
				valSourceTM = "";
				anyInfo = false;
			}
			else
			{
				valSourceTM = secureClone(lscHit.SourceTM);
				valHitCount = lscHit.HitCount.ToString();
				// A zero hit count is shown as "?".
				if (lscHit.HitCount == 0) valHitCount = "?";
				anyInfo = true;
			}
			Refresh();
		}

		/// <summary>
		/// Sets this control to show info about a glossary hit
		/// </summary>
		/// <param name="tbHit">Information source. If null, it clears information.</param>
		public void UpdateInfo(TBHit tbHit)
		{
			lblGooglePoweredBy.Visible = pbGoogleLogo.Visible = false;

			displayedHit = tbHit;
			if (tbHit == null)
			{
				this.metaMatchRate = "";
				this.metaModifDate = "";
				this.metaUser = "";
				this.metaMemory = "";
				this.metaNote = "";
				valHitCount = "";
				valSourceTM = "";
				anyInfo = false;
			}
			else
			{
				metaMatchRate = " ";
				metaModifDate = tbHit.Entry.LastModified.ToString();
				// The creator is shown when the entry has no modifier.
				metaUser = (tbHit.Entry.Modifier == null) ? secureClone(tbHit.Entry.Creator) : secureClone(tbHit.Entry.Modifier);
				metaMemory = secureClone(tbHit.SourceTBName);
				metaNote = secureClone(tbHit.Entry.Note);
				metaNote = metaNote.Replace("\n", " ");
				metaNote = metaNote.Replace("\r", " ");
				metaProj = secureClone(tbHit.Entry.ProjectID);
				metaClient = secureClone(tbHit.Entry.ClientID);
				metaDomain = secureClone(tbHit.Entry.Domain);
				metaSubject = secureClone(tbHit.Entry.Subject);
				anyInfo = true;
			}
			Refresh();
		}

		/// <summary>
		/// Sets this control to show info about a machine translation hit
		/// </summary>
		/// <param name="mtHit">Information source. If null, it clears information.</param>
		public void UpdateInfoMT(MachineTranslatableHit mtHit)
		{
			// Machine translation hits clear all text and set anyInfo to false, so only the bottom
			// rows, which are empty, and the logo remain. A null mtHit hides the logo.
			metaMatchRate = "";
			metaModifDate = "";
			metaUser = "";
			metaMemory = "";
			metaNote = "";
			valHitCount = "";
			valSourceTM = "";

			anyInfo = false;
			displayedHit = mtHit;

			// The logo and the "powered by" label appear only for the plugin ID "GoogleMT".
			lblGooglePoweredBy.Visible = pbGoogleLogo.Visible = (mtHit != null && mtHit.PluginID == "GoogleMT");

			Refresh();
		}

		/// <summary>
		/// Null becomes an empty string so that measuring, drawing and Replace always receive a
		/// non-null string.
		/// </summary>
		private static string secureClone(string str)
		{
			if (str == null) return "";
			return (string)str.Clone();
		}

		private void InitializeComponent()
		{
			this.pbGoogleLogo = new System.Windows.Forms.PictureBox();
			this.lblGooglePoweredBy = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.pbGoogleLogo)).BeginInit();
			this.SuspendLayout();
			// 
			// pbGoogleLogo
			// 
			this.pbGoogleLogo.Location = new System.Drawing.Point(140, 176);
			this.pbGoogleLogo.Name = "pbGoogleLogo";
			this.pbGoogleLogo.Size = new System.Drawing.Size(51, 15);
			this.pbGoogleLogo.TabIndex = 0;
			this.pbGoogleLogo.TabStop = false;
			// 
			// lblGooglePoweredBy
			// 
			this.lblGooglePoweredBy.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblGooglePoweredBy.Location = new System.Drawing.Point(40, 176);
			this.lblGooglePoweredBy.Name = "lblGooglePoweredBy";
			this.lblGooglePoweredBy.Size = new System.Drawing.Size(100, 16);
			this.lblGooglePoweredBy.TabIndex = 1;
			this.lblGooglePoweredBy.Text = "powered by";
			this.lblGooglePoweredBy.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// TMHitMeta
			// 
			this.Controls.Add(this.lblGooglePoweredBy);
			this.Controls.Add(this.pbGoogleLogo);
			this.Name = "TMHitMeta";
			this.Size = new System.Drawing.Size(198, 198);
			((System.ComponentModel.ISupportInitialize)(this.pbGoogleLogo)).EndInit();
			this.ResumeLayout(false);

		}
	}
}
