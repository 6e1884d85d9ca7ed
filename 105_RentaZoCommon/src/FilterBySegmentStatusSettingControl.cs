/*
 * Lays out and drives a segment status filter panel built on SegmentStatusFilterSettingsControl,
 * whose status check boxes and panel1 it arranges but does not declare. A master "enable" check
 * box decides whether Settings returns the base class's filter or a no-filtering object, and each
 * change of that box is passed on through FilterCheckedChanged. The designer wires Load to
 * arrangeControls, which builds a two-column grid sized from the control's width. Resize events of
 * the control and both section labels call alignHorizontalLines so each separator line starts just
 * after its label and stretches to the right edge.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Reflection;
using RentaZo.Common.Localizer;

namespace RentaZo.Common {
	/// <summary>
	/// Form for entering segment status filter settings.
	/// </summary>
	[RentaZoLocalized]
    public class FilterBySegmentStatusSettingControl : SegmentStatusFilterSettingsControl {
        
        private IContainer components;
        private CheckBox cbEnableFilterByStatus;
		private Label label1;
		private Label label2;
		private RentaZo.Utils.Gui.CommonControls.HorizontalLine horizontalLine1;
		private RentaZo.Utils.Gui.CommonControls.HorizontalLine horizontalLine2;

        /// <summary>
        /// The argument is the master check box's new Checked state.
        /// </summary>
        public delegate void FilterCheckedChangedDelegate(bool filterEnabled);
        public event FilterCheckedChangedDelegate FilterCheckedChanged;

        #region Constructor
        public FilterBySegmentStatusSettingControl() {
            InitializeComponent();

            // Runs after InitializeComponent, because the localizer can only replace texts on
            // controls that already exist.
            ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);

            this.cbEnableFilterByStatus.CheckedChanged += new EventHandler(cbEnableFilterByStatus_CheckedChanged);
        }

        private void cbEnableFilterByStatus_CheckedChanged(object sender, EventArgs e) {
            // With no subscribers nothing is raised.
            if (this.FilterCheckedChanged != null)
                this.FilterCheckedChanged(this.cbEnableFilterByStatus.Checked);
        }
        #endregion

        /// <summary>
        /// Checks the filter condition: turns on the Show only segments that are... check box.
        /// </summary>
        public void CheckFilterCondition() {
            // A CheckBox raises CheckedChanged only when the value actually changes, so listeners
            // are told only if the box was unchecked.
            this.cbEnableFilterByStatus.Checked = true;
        }
        /// <summary>
        /// En- or disables all choices.
        /// </summary>
        /// <param name="checksEnabled">Checkboxes state.</param>
        public void SetEnabledAllConditions(bool checksEnabled) {
			// The master check box is left untouched, so the user can still turn filtering back on
			// after the choices are greyed out.
			this.cb100Match.Enabled = checksEnabled;
			this.cb101SingleMatch.Enabled = checksEnabled;
			this.cbAutoSplitJoin.Enabled = checksEnabled;
			this.cbCommented.Enabled = checksEnabled;
			this.cbConfirmed.Enabled = checksEnabled;
			this.cbEdited.Enabled = checksEnabled;
			this.cbError.Enabled = checksEnabled;
			this.cbFuzzyOrFragments.Enabled = checksEnabled;
			this.cbMarkedByFindReplace.Enabled = checksEnabled;
			this.cbMultiple100_101Matches.Enabled = checksEnabled;
			this.cbNotStarted.Enabled = checksEnabled;
			this.cbOnlyLockedSegments.Enabled = checksEnabled;
			this.cbProofread.Enabled = checksEnabled;
			this.cbPropagated.Enabled = checksEnabled;
			this.cbRepetition.Enabled = checksEnabled;
			this.cbNotReptition.Enabled = checksEnabled;
			this.cbSkipLockedSegments.Enabled = checksEnabled;
			this.cbUnsuppressedWarning.Enabled = checksEnabled;
        }

		private void label2_Resize(object sender, EventArgs e) {
			this.alignHorizontalLines();
		}

		private void label1_Resize(object sender, EventArgs e) {
			this.alignHorizontalLines();
		}

		private void FilterBySegmentStatusSettingControl_Resize(object sender, EventArgs e) {
			this.alignHorizontalLines();
		}

		/// <summary>
		/// Example at width 581: label2 at x=4 with width 80 gives Right=84, so the line starts at
		/// 89 and is 581-5-89=487 wide, ending 5 pixels before the right edge.
		/// </summary>
		private void alignHorizontalLines() {
			this.horizontalLine2.Left = this.label2.Right + 5;
			this.horizontalLine2.Width = this.Width - 5 - this.horizontalLine2.Left;
			this.horizontalLine1.Left = this.label1.Right + 5;
			this.horizontalLine1.Width = this.Width - 5 - this.horizontalLine1.Left;
		}
		/// <summary>
		/// Hidden from the property grid and from designer serialization, so the designer never
		/// writes a Settings assignment into InitializeComponent.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public GoToNextSettings Settings {
            get {
                // When unchecked, the status choices stay stored in the base class, but a fresh
                // no-filtering object is returned in their place.
                return (this.cbEnableFilterByStatus.Checked) ? base.Settings : GoToNextSettings.CreateNoFiltering();
            }
            set {
                // value must not be null, because its NoFiltering flag is read on the next line;
                // storing it first keeps the base choices even when filtering is off.
                base.Settings = value;
                this.cbEnableFilterByStatus.Checked = !value.NoFiltering;
            }
        }

		/// <summary>
		/// Rows are placed top to bottom, each from the previous control's Bottom, so the order of
		/// these statements matters.
		/// </summary>
		private void arrangeControls() {

			this.cbEnableFilterByStatus.Location = new Point(8, 4);
			this.cbEnableFilterByStatus.Width = this.Width - 12;

			this.label1.Location = new Point(4, this.cbEnableFilterByStatus.Bottom + 2);
			this.horizontalLine1.Location = new Point(this.label1.Right + 1, this.label1.Top + 5);
			this.horizontalLine1.Width = this.Width - this.horizontalLine1.Left - 6;

			// Example: at width 581, (581-12)/2=284, so the left column sits at x=8 and the right
			// column starts at 8+284=292.
			int columnWidth = (Width - 12) / 2;

			this.cbOnlyLockedSegments.Location = new Point(8, this.label1.Bottom);
			this.cbOnlyLockedSegments.Width = columnWidth;

			this.cbSkipLockedSegments.Location = new Point(this.cbOnlyLockedSegments.Right, this.label1.Bottom);
			this.cbSkipLockedSegments.Width = columnWidth;

			this.label2.Location = new Point(4, this.cbOnlyLockedSegments.Bottom + 2);
			this.horizontalLine2.Location = new Point(this.label2.Right + 1, this.label2.Top + 5);
			this.horizontalLine2.Width = this.Width - this.horizontalLine2.Left - 6;

			// The status check boxes are children of panel1, so the coordinates in the block below
			// are relative to the panel and not to this control.
			this.panel1.Location = new Point(0, label2.Bottom);
			this.panel1.Width = Width;
			
			{
				this.cbNotStarted.Location = new Point(8, 3);
				this.cbNotStarted.Width = columnWidth;
				this.cbAutoSplitJoin.Location = new Point(this.cbNotStarted.Right, 3);
				this.cbAutoSplitJoin.Width = columnWidth;

				this.cbEdited.Location = new Point(8, this.cbNotStarted.Bottom);
				this.cbEdited.Width = columnWidth;
				this.cbError.Location = new Point(this.cbEdited.Right, this.cbNotStarted.Bottom);
				this.cbError.Width = columnWidth;

				this.cbFuzzyOrFragments.Location = new Point(8, this.cbEdited.Bottom);
				this.cbFuzzyOrFragments.Width = columnWidth;
				this.cbUnsuppressedWarning.Location = new Point(this.cbFuzzyOrFragments.Right, this.cbEdited.Bottom);
				this.cbUnsuppressedWarning.Width = columnWidth;

				this.cb100Match.Location = new Point(8, this.cbFuzzyOrFragments.Bottom);
				this.cb100Match.Width = columnWidth;
				this.cbRepetition.Location = new Point(this.cb100Match.Right, this.cbFuzzyOrFragments.Bottom);
				this.cbRepetition.Width = columnWidth;

				this.cb101SingleMatch.Location = new Point(8, this.cb100Match.Bottom);
				this.cb101SingleMatch.Width = columnWidth;
				this.cbNotReptition.Location = new Point(this.cb101SingleMatch.Right, this.cb100Match.Bottom);
				this.cbNotReptition.Width = columnWidth;

				this.cbMultiple100_101Matches.Location = new Point(8, this.cb101SingleMatch.Bottom);
				this.cbMultiple100_101Matches.Width = columnWidth;
				this.cbCommented.Location = new Point(this.cbMultiple100_101Matches.Right, this.cb101SingleMatch.Bottom);
				this.cbCommented.Width = columnWidth;

				this.cbConfirmed.Location = new Point(8, this.cbMultiple100_101Matches.Bottom);
				this.cbConfirmed.Width = columnWidth;
				this.cbPropagated.Location = new Point(this.cbConfirmed.Right, this.cbMultiple100_101Matches.Bottom);
				this.cbPropagated.Width = columnWidth;

				this.cbProofread.Location = new Point(8, this.cbConfirmed.Bottom);
				this.cbProofread.Width = columnWidth;
				this.cbMarkedByFindReplace.Location = new Point(this.cbProofread.Right, this.cbConfirmed.Bottom);
				this.cbMarkedByFindReplace.Width = columnWidth;

				// The panel ends at its last left-column box, whose row holds the bottommost
				// controls.
				this.panel1.Height = this.cbProofread.Bottom;

				// The control's own height shrinks or grows to fit the grid just built, which
				// raises Resize and realigns the lines.
				this.Height = this.panel1.Bottom;
			}
		}

		private void FilterBySegmentStatusSettingControl_Load(object sender, EventArgs e) {
			this.arrangeControls();
		}

		#region Component Designer generated code

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing) {
			// The container is disposed only on an explicit Dispose and only if one was created.
			if (disposing && components != null) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			this.cbEnableFilterByStatus = new System.Windows.Forms.CheckBox();
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.horizontalLine1 = new RentaZo.Utils.Gui.CommonControls.HorizontalLine();
			this.horizontalLine2 = new RentaZo.Utils.Gui.CommonControls.HorizontalLine();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// cbOnlyLockedSegments
			// 
			this.cbOnlyLockedSegments.Location = new System.Drawing.Point(8, 44);
			this.cbOnlyLockedSegments.Size = new System.Drawing.Size(279, 20);
			this.cbOnlyLockedSegments.TabIndex = 2;
			// 
			// cbSkipLockedSegments
			// 
			this.cbSkipLockedSegments.Location = new System.Drawing.Point(288, 44);
			this.cbSkipLockedSegments.Size = new System.Drawing.Size(285, 20);
			this.cbSkipLockedSegments.TabIndex = 3;
			// 
			// cbProofread
			// 
			this.cbProofread.Location = new System.Drawing.Point(8, 143);
			this.cbProofread.Size = new System.Drawing.Size(276, 20);
			// 
			// cbMultiple100_101Matches
			// 
			this.cbMultiple100_101Matches.Location = new System.Drawing.Point(8, 103);
			this.cbMultiple100_101Matches.Size = new System.Drawing.Size(276, 20);
			// 
			// cb101SingleMatch
			// 
			this.cb101SingleMatch.Location = new System.Drawing.Point(8, 83);
			this.cb101SingleMatch.Size = new System.Drawing.Size(276, 20);
			// 
			// cbAutoSplitJoin
			// 
			this.cbAutoSplitJoin.Location = new System.Drawing.Point(291, 3);
			this.cbAutoSplitJoin.Size = new System.Drawing.Size(285, 20);
			// 
			// cbMarkedByFindReplace
			// 
			this.cbMarkedByFindReplace.Location = new System.Drawing.Point(290, 143);
			this.cbMarkedByFindReplace.Size = new System.Drawing.Size(285, 20);
			// 
			// cbPropagated
			// 
			this.cbPropagated.Location = new System.Drawing.Point(291, 123);
			this.cbPropagated.Size = new System.Drawing.Size(285, 20);
			// 
			// cbCommented
			// 
			this.cbCommented.Location = new System.Drawing.Point(291, 103);
			this.cbCommented.Size = new System.Drawing.Size(285, 20);
			// 
			// cbRepetition
			// 
			this.cbRepetition.Location = new System.Drawing.Point(291, 63);
			this.cbRepetition.Size = new System.Drawing.Size(285, 20);
			// 
			// cbUnsuppressedWarning
			// 
			this.cbUnsuppressedWarning.Location = new System.Drawing.Point(291, 43);
			this.cbUnsuppressedWarning.Size = new System.Drawing.Size(285, 20);
			this.cbUnsuppressedWarning.Text = "Unsuppressed &warning";
			// 
			// cbError
			// 
			this.cbError.Location = new System.Drawing.Point(291, 23);
			this.cbError.Size = new System.Drawing.Size(285, 20);
			this.cbError.Text = "&Error";
			// 
			// cbConfirmed
			// 
			this.cbConfirmed.Location = new System.Drawing.Point(8, 123);
			this.cbConfirmed.Size = new System.Drawing.Size(276, 20);
			// 
			// cb100Match
			// 
			this.cb100Match.Location = new System.Drawing.Point(8, 63);
			this.cb100Match.Size = new System.Drawing.Size(276, 20);
			// 
			// cbFuzzyOrFragments
			// 
			this.cbFuzzyOrFragments.Location = new System.Drawing.Point(8, 43);
			this.cbFuzzyOrFragments.Size = new System.Drawing.Size(276, 20);
			// 
			// cbEdited
			// 
			this.cbEdited.Location = new System.Drawing.Point(8, 23);
			this.cbEdited.Size = new System.Drawing.Size(276, 20);
			// 
			// cbNotStarted
			// 
			this.cbNotStarted.Location = new System.Drawing.Point(8, 3);
			this.cbNotStarted.Size = new System.Drawing.Size(276, 20);
			// 
			// panel1
			// 
			this.panel1.Location = new System.Drawing.Point(0, 84);
			this.panel1.Size = new System.Drawing.Size(581, 165);
			this.panel1.TabIndex = 5;
			// 
			// cbNotReptition
			// 
			this.cbNotReptition.Location = new System.Drawing.Point(291, 83);
			this.cbNotReptition.Size = new System.Drawing.Size(285, 20);
			// 
			// cbEnableFilterByStatus
			// 
			this.cbEnableFilterByStatus.Location = new System.Drawing.Point(8, 4);
			this.cbEnableFilterByStatus.Name = "cbEnableFilterByStatus";
			this.cbEnableFilterByStatus.Size = new System.Drawing.Size(444, 16);
			this.cbEnableFilterByStatus.TabIndex = 0;
			this.cbEnableFilterByStatus.Text = "Show only segments that are...";
			this.cbEnableFilterByStatus.UseVisualStyleBackColor = true;
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(4, 24);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(91, 13);
			this.label1.TabIndex = 1;
			this.label1.Text = "Locked segments";
			this.label1.Resize += new System.EventHandler(this.label1_Resize);
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(4, 68);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(80, 13);
			this.label2.TabIndex = 4;
			this.label2.Text = "Segment status";
			this.label2.Resize += new System.EventHandler(this.label2_Resize);
			// 
			// horizontalLine1
			// 
			this.horizontalLine1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
						| System.Windows.Forms.AnchorStyles.Right)));
			this.horizontalLine1.Location = new System.Drawing.Point(96, 29);
			this.horizontalLine1.Name = "horizontalLine1";
			this.horizontalLine1.Size = new System.Drawing.Size(482, 10);
			this.horizontalLine1.TabIndex = 35;
			// 
			// horizontalLine2
			// 
			this.horizontalLine2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
						| System.Windows.Forms.AnchorStyles.Right)));
			this.horizontalLine2.Location = new System.Drawing.Point(84, 72);
			this.horizontalLine2.Name = "horizontalLine2";
			this.horizontalLine2.Size = new System.Drawing.Size(494, 10);
			this.horizontalLine2.TabIndex = 36;
			// 
			// FilterBySegmentStatusSettingControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.Controls.Add(this.horizontalLine2);
			this.Controls.Add(this.horizontalLine1);
			this.Controls.Add(this.cbEnableFilterByStatus);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.label2);
			this.Name = "FilterBySegmentStatusSettingControl";
			this.Size = new System.Drawing.Size(581, 248);
			this.Load += new System.EventHandler(this.FilterBySegmentStatusSettingControl_Load);
			this.Resize += new System.EventHandler(this.FilterBySegmentStatusSettingControl_Resize);
			this.Controls.SetChildIndex(this.label2, 0);
			this.Controls.SetChildIndex(this.label1, 0);
			this.Controls.SetChildIndex(this.cbSkipLockedSegments, 0);
			this.Controls.SetChildIndex(this.panel1, 0);
			this.Controls.SetChildIndex(this.cbOnlyLockedSegments, 0);
			this.Controls.SetChildIndex(this.cbEnableFilterByStatus, 0);
			this.Controls.SetChildIndex(this.horizontalLine1, 0);
			this.Controls.SetChildIndex(this.horizontalLine2, 0);
			this.panel1.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();

        }
		#endregion

		#endregion
	}
}
