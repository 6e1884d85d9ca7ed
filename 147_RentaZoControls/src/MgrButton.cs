/*
 * An image button control that shows a base image, swaps to a hover image while the pointer is
 * over it, and draws a caption centred near the bottom. The input handlers (mouse, focus, click,
 * keys) only update the state fields frame, selected, mouseHover and currentImg and then
 * invalidate; OnPaint reads that state to pick the border and draw the image and caption. Setting
 * Text measures the caption through GetTextSize, resizes the control and caches the size in ts.
 * OnTextChanged rebuilds the StringFormat that OnPaint uses. A click or the Return or Space key
 * marks the button selected and raises SelectionEvent.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using RentaZo.Common;

namespace RentaZo.Controls
{
	/// <summary>
	/// Summary description for MgrButton.
	/// </summary>
	public class MgrButton : UserControl
	{
		private System.ComponentModel.Container components = null;

		public delegate void SelectionHandler(object o, EventArgs args);
		/// <summary>
		/// Raised from OnClick after selected is set, so handlers already see Selected as true.
		/// </summary>
		public event SelectionHandler SelectionEvent;

		protected ToolTip toolTip;
		/// <summary>
		/// Pens are created per instance and are disposed in Dispose.
		/// </summary>
		Pen penBorder = new Pen(Color.FromArgb(255, 102, 0));
		Pen penFocus = new Pen(Color.FromArgb(93, 121, 147));
		/// <summary>
		/// Set once in the constructor to the image size plus 30 pixels of height and not
		/// recomputed when the Text setter resizes the control. Every partial Invalidate and the
		/// focus hit test in OnMouseDown use this rectangle.
		/// </summary>
		private Rectangle		bounds;
		private Image			imgBase;
		private Image			imgHover;
		private Image			currentImg;
		/// <summary>
		/// Mouse down sets Selection, which outranks Focus until mouse up. Mouse up then resets it
		/// to None even if the control still has focus.
		/// </summary>
		private FrameType		frame;
		private bool			selected;
		private Color			textColor = SystemColors.ControlText;
		private SolidBrush		textBrush;
		private Point			textPt;
		private StringFormat	sf;
		/// <summary>
		/// Caption size cached by the Text setter and reused by OnPaint. It is Size.Empty for empty
		/// text.
		/// </summary>
		private Size			ts;
		private bool			mouseHover;

		private enum FrameType
		{
			None,
			Focus,
			Selection
		};

		//-------------------------------------------------------------------
		public MgrButton(Image imgBase, Image imgHover)
		{
			this.imgBase = imgBase;
			this.imgHover = imgHover;
			this.currentImg = imgBase;

			// UserPaint with double buffering and all painting done in WM_PAINT lets OnPaint draw
			// everything without flicker. Selectable lets the control take focus, so OnEnter,
			// OnLeave and OnKeyDown run.
			this.SetStyle(ControlStyles.DoubleBuffer, true);
			this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			this.SetStyle(ControlStyles.UserPaint, true);
			this.SetStyle(ControlStyles.SupportsTransparentBackColor, true);
			this.SetStyle(ControlStyles.StandardDoubleClick, false);
			this.SetStyle(ControlStyles.Selectable, true);

			// The control starts at exactly the base image size, so imgBase must not be null.
			this.Size = new System.Drawing.Size(imgBase.Size.Width, imgBase.Size.Height);
			bounds = new Rectangle(0, 0, this.Width, this.Height+30);

			this.ResizeRedraw = true;

			toolTip = new ToolTip();

			textBrush = new SolidBrush(textColor);
			mouseHover = false;
		}

		//-------------------------------------------------------------------
		public override string Text {
            
			set {
				base.Text = value;
				// Measuring needs a Graphics outside a paint pass; the using block releases it.
				using (Graphics g = this.CreateGraphics()) {
					ts = GetTextSize(g, Text, this.Font, this.Size);
				}
				int offset = 60;
				// Example: a 64-pixel image with a 30-pixel-high caption gives a height of 64 + 15
				// + 7 = 86 and an offset of 75, so textPt.Y = 75 - 30 - 7 = 38. A caption 20
				// pixels high or less leaves the height at 71.
				this.Size = new System.Drawing.Size(this.Size.Width, imgBase.Size.Height + 7);
				if (ts.Height>20) {
					offset += ts.Height / 2;
					this.Size = new System.Drawing.Size(this.Size.Width, imgBase.Size.Height + (ts.Height/2) + 7);
				}
				textPt = new Point((this.Width - ts.Width)/2, offset - ts.Height - 7);
				Invalidate();
			}
			get {
				return base.Text;
			}
		}

		//-------------------------------------------------------------------
		[RefreshProperties(RefreshProperties.Repaint)]
		[DefaultValue(typeof(Color), "ControlText")]
		public Color TextColor {
			get {
				return textColor;
			}
			set {
				textColor = value;
				// The old brush is disposed before it is replaced, since each brush holds a GDI
				// handle.
				if (textBrush!=null) textBrush.Dispose();
				textBrush = new SolidBrush(textColor);
				Invalidate();
			}
		}

		//-------------------------------------------------------------------
		public string Hint {
			set {
				toolTip.RemoveAll();
				toolTip.SetToolTip(this, value);
			}
			get {
				return toolTip.GetToolTip(this);
			}
		}

		//-------------------------------------------------------------------
		public bool Selected {
			get { return selected; }
			set {
				selected = value;
				Invalidate(bounds);
			}
		}

		//-------------------------------------------------------------------
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
				components.Dispose();
			if (disposing) {
				penBorder.Dispose();
				penFocus.Dispose();
				if (textBrush != null) textBrush.Dispose();
				if (sf != null) sf.Dispose();
				if (toolTip != null) toolTip.Dispose();
			}

			base.Dispose(disposing);
		}

		//-------------------------------------------------------------------
		protected override void OnTextChanged(EventArgs e)
		{
			// The previous format is disposed first. HotkeyPrefix.Show draws an ampersand as an
			// underline under the next character instead of printing it.
			if (sf != null) sf.Dispose();
			sf = new StringFormat();
			sf.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.Show;
			sf.Alignment = StringAlignment.Center;
			sf.LineAlignment = StringAlignment.Center;
			base.OnTextChanged(e);
		}

		//-------------------------------------------------------------------
		protected override void OnMouseEnter(EventArgs e)
		{
			// While selected, the button keeps its base image, but mouseHover is still tracked so
			// OnPaint draws the border.
			if (!selected) {
				currentImg = imgHover;
				Invalidate(bounds);
			}
			mouseHover = true;
			base.OnMouseEnter(e);
		}

		//-------------------------------------------------------------------
		protected override void OnMouseLeave(EventArgs e)
		{
			if (!selected) {
				currentImg = imgBase;
				Invalidate(bounds);
			}
			mouseHover = false;
			base.OnMouseLeave(e);
		}

		//-------------------------------------------------------------------
		protected override void OnMouseDown(MouseEventArgs e)
		{
			// Non-left buttons return before base.OnMouseDown, so MouseDown subscribers never see
			// them.
			if ((e.Button & MouseButtons.Left) != MouseButtons.Left) {
				return;
			}

			if (bounds.Contains(e.X, e.Y)) {
				this.Focus();
			}

			frame = FrameType.Selection;
			Invalidate(bounds);
			base.OnMouseDown(e);
		}

		//-------------------------------------------------------------------
		protected override void OnMouseUp(MouseEventArgs e)
		{
			frame = FrameType.None;
			Invalidate(bounds);
			base.OnMouseUp(e);
		}

		//-------------------------------------------------------------------
		protected override void OnEnter(EventArgs e)
		{
			frame = FrameType.Focus;
			Invalidate(bounds);
			base.OnEnter(e);
		}

		//-------------------------------------------------------------------
		protected override void OnLeave(EventArgs e)
		{
			frame = FrameType.None;
			Invalidate(bounds);
			base.OnLeave(e);
		}

		//-------------------------------------------------------------------
		protected override void OnClick(EventArgs e)
		{
			// Nothing in this class clears selected again; only the Selected setter can.
			selected = true;
			if (SelectionEvent != null) {
				SelectionEvent(this, new EventArgs());
			}
			// Restores the base image even when the pointer is still over the control.
			currentImg = imgBase;
			Invalidate(bounds);
			base.OnClick(e);
		}

		//-------------------------------------------------------------------
		protected override void OnKeyDown(KeyEventArgs ke)
		{
			// KeyData includes modifiers, so Shift+Return or Ctrl+Space do not click.
			if (ke.KeyData == Keys.Return || ke.KeyData == Keys.Space) {
				this.OnClick(EventArgs.Empty);
			}
			base.OnKeyDown(ke);
		}

		//-------------------------------------------------------------------
		protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
		{
			e.Graphics.DrawImage(currentImg, 0, 0);
			// The border pen covers pressing, selection and hover. The focus pen is drawn only
			// when the control is focused, not pressed and not selected.
			if (frame == FrameType.Selection || selected || mouseHover) {
				e.Graphics.DrawRectangle(penBorder, 0, 0, this.Width-1, this.Height-1);
			}
			if (frame == FrameType.Focus && !selected) {
				e.Graphics.DrawRectangle(penFocus, 0, 0, this.Width-1, this.Height-1);
			}
			if (Text != null) {
				// Example: a height of 86 with ts.Height 30 gives a 32-pixel band starting at y =
				// 50, ending 4 pixels above the bottom.
				Rectangle titleBounds = new Rectangle(0, (this.Size.Height - ts.Height - 6), this.Size.Width, ts.Height+2);
				e.Graphics.DrawString(Text, this.Font, textBrush, titleBounds, sf);
			}
		}

		//-------------------------------------------------------------------
		private static Size GetTextSize(Graphics graphics, string text, Font font, Size size)
		{
			// Empty text measures as zero size; a null text reaches text.Length and throws.
			if (text.Length == 0) {
				return Size.Empty;
			}

			StringFormat sf = new StringFormat();
			// FitBlackBox lets glyph overhang count in the measured range. The layout rectangle is
			// the control size, so text that is too wide wraps and the measured height grows.
			sf.FormatFlags = StringFormatFlags.FitBlackBox;

			RectangleF rect = new RectangleF(0, 0, size.Width, size.Height);
			CharacterRange[] ranges = { new CharacterRange(0, text.Length) };
			Region[] regions = new Region[1];
			sf.SetMeasurableCharacterRanges(ranges);
			regions = graphics.MeasureCharacterRanges(text, font, rect, sf);
			Rectangle bounds = Rectangle.Round(regions[0].GetBounds(graphics));
			// The regions and the temporary format are disposed before returning, since each holds
			// GDI resources.
			foreach (Region r in regions) r.Dispose();
			sf.Dispose();
			return new Size(bounds.Width, bounds.Height);
		}


		//-------------------------------------------------------------------
		private void InitializeComponent()
		{
			this.Name = "MgrButton";
			this.Size = new System.Drawing.Size(150, 136);
		}

	} /* MgrButton */
} /* RentaZo.Controls */
