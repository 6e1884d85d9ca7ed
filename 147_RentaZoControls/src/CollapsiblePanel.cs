/*
 * Builds a panel with a header row (a toggle picture, a title label sized to its text and a line
 * filling the rest) above a content panel that is shown or hidden. Toggling grows or shrinks the
 * control's height by the content panel's height, then raises ExpansionChanged so a host can
 * re-lay out. Resize handling and hover image swapping are wired only in OnLoad, and the loaded
 * flag keeps the content-panel handler idle until then. The paired designer lets controls be
 * dropped into ContentPanel at design time.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Design;

using Bridarix.Utils;

namespace RentaZo.Controls
{
	/// <summary>
	/// Flippable panel control, appears as a control with a title and can be collapsed.
	/// </summary>
	[Designer(typeof(CollapsiblePanelDesigner))]
	public partial class CollapsiblePanel: UserControl
	{
		public delegate void ExpansionChangedHandler(CollapsiblePanel sender, bool expanded);

		private bool expanded = true;
		private bool mouseOverButton;
		private bool loaded;

		/// <summary>
		/// Backing delegate for ExpansionChanged; the explicit accessors forward to it.
		/// </summary>
		private event ExpansionChangedHandler nj;

		public event ExpansionChangedHandler ExpansionChanged
		{
			add { nj += value; } 
			remove { nj -= value; }
		}

		public CollapsiblePanel()
		{
			InitializeComponent();
			placeContentPanel();
			contentPanel.SizeChanged += contentPanel_Hey;
			contentPanel.LocationChanged += contentPanel_Hey;
		}

		#region Properties

		[ Category("Appearance"),
		Description("The panel's title")]
		public string PanelTitle
		{
			get { return lblPanelTitle.Text; }
			set
			{
				lblPanelTitle.Text = value;
				arrangeHeader();
			}
		}

		[ Category("Appearance"),
		Description("True if the panel is expanded, false if it is collapsed")]
		public bool Expanded
		{
			get { return expanded; }
			set {
				if (expanded != value)
				{
					expanded = value; 
					expansionChanged();
					updateButtonImage();
				}
			}
		}

		[Category("Custom"), 
		Description("The collapsible panel's content area"), 
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public Panel ContentPanel
		{
			get { return this.contentPanel; }
		}

		#endregion Properties

		#region Private methods

		/// <summary>
		/// Set while placeContentPanel moves or resizes contentPanel, so contentPanel_Hey ignores
		/// the changes made by that call.
		/// </summary>
		private bool blockContentPanelHey;
		private void expansionChanged()
		{
			// Expanding grows the control first, so the SizeChanged pass through placeContentPanel
			// computes Height - Top equal to the unchanged content height. Collapsing hides the
			// content first, and only its width is then reset. With a 20 px header and 112 px
			// content, the height goes from 20 to 132 and back.
			if (expanded)
			{
				this.Height += contentPanel.Height;
				contentPanel.Visible = true;
			}
			else
			{
				contentPanel.Visible = false;
				this.Height -= contentPanel.Height;
			}

			// Raised after the resize, so listeners read the new Height.
			if (nj != null)
			{
				nj(this, expanded);
			}
		}

		private void placeContentPanel()
		{
			blockContentPanelHey = true;
			contentPanel.Location = new Point(0, lblPanelTitle.Bottom);

			if (expanded)
			{
				// Content fills from the title's bottom to the control's bottom; a title bottom of
				// 20 and a height of 132 make it 112 tall.
				contentPanel.Size = new Size(this.Width, this.Height - contentPanel.Top);
			}
			else
			{
				// While collapsed, the height is kept so that expansionChanged can add it back.
				contentPanel.Width = this.Width;
			}
			blockContentPanelHey = false;
		}

		private void arrangeHeader()
		{
			// The label shrinks to its text; a label right edge of 100 puts the line at 102, with
			// width Width - 102.
			lblPanelTitle.Width = lblPanelTitle.PreferredWidth;
			horizontalLine.Left = lblPanelTitle.Right + 2;
			horizontalLine.Width = this.Width - horizontalLine.Left;
		}

		#endregion Private methods

		#region Events of the controls and windows

		protected override void OnLoad(EventArgs e)
		{
			this.SizeChanged += onSizeChanged;
			placeContentPanel();
			arrangeHeader();
			pbButton.MouseEnter += pbButton_MouseEnter;
			pbButton.MouseLeave += pbButton_MouseLeave;
			loaded = true;
			base.OnLoad(e);
		}

		private void onSizeChanged(object sender, EventArgs e)
		{
			placeContentPanel();
			arrangeHeader();
		}

		private void contentPanel_Hey(object sender, EventArgs e)
		{
			// this event should only happen when designing
			if (!DesignHelper.IsDesigning() || !loaded)
			{
				return;
			}

			if (blockContentPanelHey)
			{
				return;
			}

			// Snaps the content panel back under the header when it is moved or resized at design
			// time after load.
			this.blockContentPanelHey = true;
			placeContentPanel();
			this.blockContentPanelHey = false;
		}

		private void pbButton_Click(object sender, EventArgs e)
		{
			expanded = !expanded;
			expansionChanged();
			updateButtonImage();
		}

		private void updateButtonImage()
		{
			// Four images, one for each pair of hover and expanded states, looked up by key in
			// imageList.
			if (!mouseOverButton)
			{
				if (expanded)
				{
					pbButton.Image = imageList.Images["collapsible_open_base.png"];
				}
				else
				{
					pbButton.Image = imageList.Images["collapsible_closed_base.png"];
				}
			}
			else
			{
				if (expanded)
				{
					pbButton.Image = imageList.Images["collapsible_open_hover.png"];
				}
				else
				{
					pbButton.Image = imageList.Images["collapsible_closed_hover.png"];
				}
			}
		}

		private void pbButton_MouseLeave(object sender, EventArgs e)
		{
			mouseOverButton = false;
			updateButtonImage();
		}

		private void pbButton_MouseEnter(object sender, EventArgs e)
		{
			mouseOverButton = true;
			updateButtonImage();
		}

		#endregion 
	}

	public class CollapsiblePanelDesigner : ControlDesigner
	{
        public override void Initialize(System.ComponentModel.IComponent comp)
        {
            base.Initialize(comp);
            CollapsiblePanel panel = (CollapsiblePanel)comp;
            // Lets the designer host child controls inside ContentPanel under the name
            // ContentPanel.
            EnableDesignMode(panel.ContentPanel, "ContentPanel");
        }
	}
}
