/*
 * Hosts one child control at a time and resizes itself to that child's height. Setting the child
 * to null collapses the panel to zero height and hides it. Every resize that changes the width or
 * height raises SizeHasChanged with the size before and after. The previousSize field holds the
 * last seen size and is shared by the setter, OnResize and the event.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

namespace RentaZo.Controls
{
	public class AutoSizedPanel : UserControl
	{
		private Control content;
		private Size previousSize = new Size();
		private System.ComponentModel.IContainer components = null;

		public Control Content
		{
			set
			{
				// Records the size before the swap, so the resize caused by the Height changes
				// below reports the true old size.
				this.previousSize.Width = base.Width;
				this.previousSize.Height = base.Height;
				// Unbind old control
				if (this.content != null)
				{
					if (base.Controls.Contains(this.content))
						base.Controls.Remove(this.content);
					this.content = null;
				}
				// What to show
				if (value == null)
				{
					if (base.Visible || base.Height != 0)
					{
						base.Height = 0;
						base.Visible = false;
					}
				}
				else
				{
					this.content = value;
					base.Controls.Add(this.content);
					// Height is copied before Dock is set to Fill, so the panel takes the child's
					// own height. For example, a 120-pixel child on a 30-pixel panel raises
					// SizeHasChanged with heights 30 and 120.
					base.Height = this.content.Height;
					base.Visible = true;
					// Binding setup
					this.content.AutoSize = true;
					this.content.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
					this.content.Dock = DockStyle.Fill;
				}
			}
			get
			{
				return this.content;
			}
		}

		public AutoSizedPanel()
		{
			this.InitializeComponent();
			this.previousSize.Height = base.Height;
			this.previousSize.Width = base.Width;
		}

		public delegate void SizeHasChangedDelegate(Size previousSize, Size newSize);
		public event SizeHasChangedDelegate SizeHasChanged;

		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			if (this.previousSize.Width != base.Width ||
				this.previousSize.Height != base.Height)
			{
				this.fireSizeHasChangedEvent();
			}
			// Updated after the event is raised, so handlers see the old size in previousSize; it
			// is updated on every resize.
			this.previousSize.Width = base.Width;
			this.previousSize.Height = base.Height;

		}

		private void fireSizeHasChangedEvent()
		{
			if (this.SizeHasChanged != null)
				this.SizeHasChanged(this.previousSize, base.Size);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			base.SuspendLayout();
			base.AutoScaleDimensions = new SizeF(6F, 13F);
			base.AutoScaleMode = AutoScaleMode.Font;
			base.Name = "AutoSizedPanel";
			base.Size = new Size(860, 30);
			base.ResumeLayout(false);
		}
	}
}
