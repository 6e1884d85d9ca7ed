using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace RentaZo.Controls.FancyControls
{
	/// <summary>
	/// A flat button that shows an image (held by no part; written from its callers): the base image, another while the
	/// mouse is over it, another while pressed or checked, and the inactive one while it is "smoothly" disabled
	/// (SmoothEnabled false: the control stays enabled, so its tooltip still shows, but it ignores clicks).
	/// </summary>
	public class ImageButton : Control
	{
		private Image imageActiveBase, imageActiveHover, imageInactive, imagePressed;
		private bool smoothEnabled = true, showLinkCursor, showDifferentDisabledTooltip, isChecked, hover, pressed;
		private string tooltipText = string.Empty, disabledTooltipText = string.Empty;
		private readonly ToolTip toolTip = new ToolTip();

		public ImageButton()
		{
			SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer
				| ControlStyles.ResizeRedraw | ControlStyles.SupportsTransparentBackColor, true);
		}

		public Image ImageActiveBase { get => imageActiveBase; set { imageActiveBase = value; Invalidate(); } }
		public Image ImageActiveHover { get => imageActiveHover; set { imageActiveHover = value; Invalidate(); } }
		public Image ImageInactive { get => imageInactive; set { imageInactive = value; Invalidate(); } }
		public Image ImagePressed { get => imagePressed; set { imagePressed = value; Invalidate(); } }

		[DefaultValue(true)]
		public bool SmoothEnabled { get => smoothEnabled; set { smoothEnabled = value; updateState(); } }
		public bool ShowLinkCursor { get => showLinkCursor; set { showLinkCursor = value; updateState(); } }
		public bool ShowDifferentDisabledTooltip { get => showDifferentDisabledTooltip; set { showDifferentDisabledTooltip = value; updateState(); } }
		public string TooltipText { get => tooltipText; set { tooltipText = value; updateState(); } }
		public string DisabledTooltipText { get => disabledTooltipText; set { disabledTooltipText = value; updateState(); } }
		public bool IsChecked { get => isChecked; set { isChecked = value; Invalidate(); } }

		private void updateState()
		{
			Cursor = showLinkCursor && smoothEnabled ? Cursors.Hand : Cursors.Default;
			toolTip.SetToolTip(this, !smoothEnabled && showDifferentDisabledTooltip ? disabledTooltipText : tooltipText);
			Invalidate();
		}

		private Image currentImage()
		{
			if (!smoothEnabled)
				return imageInactive ?? imageActiveBase;
			if ((pressed || isChecked) && imagePressed != null)
				return imagePressed;
			if ((hover || pressed) && imageActiveHover != null)
				return imageActiveHover;
			return imageActiveBase;
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			Image image = currentImage();
			if (image != null)
				e.Graphics.DrawImage(image, (Width - image.Width) / 2, (Height - image.Height) / 2, image.Width, image.Height);
		}

		protected override void OnMouseEnter(EventArgs e) { hover = true; Invalidate(); base.OnMouseEnter(e); }
		protected override void OnMouseLeave(EventArgs e) { hover = pressed = false; Invalidate(); base.OnMouseLeave(e); }
		protected override void OnMouseDown(MouseEventArgs e) { pressed = e.Button == MouseButtons.Left; Invalidate(); base.OnMouseDown(e); }
		protected override void OnMouseUp(MouseEventArgs e) { pressed = false; Invalidate(); base.OnMouseUp(e); }

		/// <summary>A smoothly disabled button raises no Click.</summary>
		protected override void OnClick(EventArgs e)
		{
			if (smoothEnabled)
				base.OnClick(e);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				toolTip.Dispose();
			base.Dispose(disposing);
		}
	}
}
