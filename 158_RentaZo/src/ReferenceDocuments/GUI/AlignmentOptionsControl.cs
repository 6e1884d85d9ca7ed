/*
 * A user control that gathers alignment settings from two check boxes and an embedded anchors
 * control, and hands them on through read-only or read-write properties. Both boolean properties
 * report true only when their check box is enabled as well as checked, so a disabled box counts as
 * off whatever its tick shows. Ticking structural alignment enables the segmentation box only
 * while structural alignment is itself enabled. After loading, the control lays out its children
 * again on every resize.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Bridarix.Utils;
using RentaZo.Utils.Gui;
using RentaZo.Controls;
using RentaZo.ReferenceDocuments.Alignment;
using System.Reflection;

namespace RentaZo.ReferenceDocuments.GUI
{
	public partial class AlignmentOptionsControl : System.Windows.Forms.UserControl
	{

		public AlignmentOptionsControl()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			// Texts are localized only at run time; in the designer the constructor stops here.
			if ( DesignHelper.IsDesigning() )
				return;
			
			ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);
		}

		public bool StructuralAlignment 
		{
			get { return this.cbStructuralAlignment.Enabled && this.cbStructuralAlignment.Checked; }
		}
		
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool DoNotSegmentContent
		{
			get { return this.cBDoNotSegment.Enabled && this.cBDoNotSegment.Checked; }
			set { cBDoNotSegment.Checked = value; }
		}
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool StructuralAlignmentEnabled
		{
			get { return this.cbStructuralAlignment.Enabled; }
			set { cbStructuralAlignment.Enabled = value; }
		}

		public AlignmentOptions AlignmentOptions { get { return this.selectAnchorControl1.AlignmentOptions; } }
		
		protected override void OnLoad(EventArgs e) {
			// Subscribing here and calling once right away gives the first layout without waiting
			// for a resize.
			SizeChanged += new System.EventHandler(arrangeControls);
			arrangeControls(null, null);
			base.OnLoad(e);
		}

		/// <summary>
		/// With a client size of 687x222 the group box becomes 681x216 at (3,3) and the separator
		/// 667 wide; the segmentation box sits 3 px below the structural box and the separator 7 px
		/// below that.
		/// </summary>
		private void arrangeControls(object sender, System.EventArgs e) {
			this.groupBox1.Location = new Point(3,3);
			this.groupBox1.Size = new Size(ClientSize.Width -6 , ClientSize.Height - 6);
			
			this.cBDoNotSegment.Location = new Point(cBDoNotSegment.Location.X, cbStructuralAlignment.Bottom + 3);
			this.horizontalLine1.Location = new Point(8, this.cBDoNotSegment.Bottom + 7);
			this.horizontalLine1.Width = ClientSize.Width - 20;

			// Anchors are reset after the positions are set.
			this.groupBox1.Anchor = AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top | AnchorStyles.Bottom;
			this.horizontalLine1.Anchor = AnchorStyles.Left | AnchorStyles.Right;
			this.selectAnchorControl1.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
		}

		private void cbStructuralAlignment_CheckedChanged(object sender, System.EventArgs e)
		{
			this.cBDoNotSegment.Enabled = cbStructuralAlignment.Enabled && cbStructuralAlignment.Checked;
		}

	}
}
