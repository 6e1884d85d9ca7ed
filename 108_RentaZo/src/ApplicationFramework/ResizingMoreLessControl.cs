using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using RentaZo.Common;

namespace RentaZo.ApplicationFramework {
	/// <summary>
	/// A simple command control which has two states, Basic and Details, 
	/// and those states are controlled by setting the DisplayMode property
	/// </summary>
	public class ResizingMoreLessControl : SimpleCommandControl {
		/// <summary>
		/// The control starts in Basic mode, but the minimum heights are only taken on the first
		/// set.
		/// </summary>
		protected enum DisplayModeEnum { Basic, Details };

		#region Private Attributes
		private bool duringModeChange = false;

		// cached
		private int minHeigthInDetailsMode;
		private int minHeightInBasicMode;

		private bool isDisplayModeSet = false;
		private DisplayModeEnum displayMode_ = DisplayModeEnum.Basic;
		#endregion Private Attributes

		public event EventHandler MinSizeChanged;

		protected virtual int CalculateMinHeight(DisplayModeEnum displayMode) { return 0; }
		protected virtual int GetMinWidth() { return 0; }
		protected virtual int CalculateHeight(DisplayModeEnum displayMode, int currentHeight) { return 0; }

		protected virtual void BeginModeChange(DisplayModeEnum newDisplayMode) { }
		protected virtual void EndModeChange(DisplayModeEnum newDisplayMode) { }

		/// <summary>
		/// Provides read-only access to whether the Details mode is selected
		/// </summary>
		protected bool isDetailsMode {
			get { return displayMode_ == DisplayModeEnum.Details; }
		}

		/// <summary>
		/// Provides read-only access to the currently selected mode
		/// </summary>
		protected DisplayModeEnum displayMode {
			get {
				return displayMode_;
			}
			set {
				// Setting the current mode again does nothing, except the first time, when sizes
				// still have to be applied.
				if (displayMode_ == value && isDisplayModeSet)
					return;
				if (!isDisplayModeSet) {
					// The minimum heights of both modes are computed once and cached for later
					// switches.
					minHeightInBasicMode = CalculateMinHeight(DisplayModeEnum.Basic);
					minHeigthInDetailsMode = CalculateMinHeight(DisplayModeEnum.Details);
				}
				isDisplayModeSet = true;

				int minwidth = GetMinWidth();

				displayMode_ = value;
				// This stops UserResize from overriding the size set below.
				duringModeChange = true;

				// The parent's layout is suspended so it is laid out once, after the new size is
				// final.
				if (this.Parent != null)
					this.Parent.SuspendLayout();

				int oldheight = this.Height;
				int oldwidth = this.Width;

				this.SuspendLayout();
				BeginModeChange(value);

				Size newSize = new Size();
				newSize.Width = oldwidth;

				// The minimum size is set before Size, so the new height is checked against the
				// new limit.
				this.MinimumSize = new Size(minwidth, value == DisplayModeEnum.Basic ? minHeightInBasicMode : minHeigthInDetailsMode);
				onMinSizeChanged();

				// The height is never below the mode's minimum, even if CalculateHeight returns 0.
				newSize.Height = Math.Max(value == DisplayModeEnum.Basic ? minHeightInBasicMode : minHeigthInDetailsMode,
					CalculateHeight(value, oldheight));
				this.Size = newSize;

				EndModeChange(value);
				this.ResumeLayout(true);

				if (this.Parent != null)
					this.Parent.ResumeLayout();

				duringModeChange = false;
			}
		}

		private void onMinSizeChanged() {
			if (MinSizeChanged != null) MinSizeChanged(this, System.EventArgs.Empty);
		}

		/// <summary>
		/// Keeps track of user-initiated resizes and sets the new size when the user
		/// changes the size of the control. Ignored while the display mode is being changed.
		/// </summary>
		/// <param name="newSize">The new size.</param>
		public void UserResize(Size newSize) {
			// Size changes reported during a mode switch are ignored, so they cannot undo the
			// mode's height.
			if (duringModeChange)
				return;
			Size = newSize;
		}

		public ResizingMoreLessControl() {
			InitializeComponent();
		}

		#region Component Designer generated code
		private System.ComponentModel.IContainer components = null;

		private void InitializeComponent() {
			components = new System.ComponentModel.Container();
			this.AutoScaleMode = AutoScaleMode.Font;
		}


		protected override void Dispose(bool disposing) {
			if (disposing && components != null) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		#endregion Component Designer generated code
	}
}
