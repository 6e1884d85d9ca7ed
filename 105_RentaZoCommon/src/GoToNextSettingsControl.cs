/*
 * Lays out the inherited segment-status checkboxes and panel inside two group boxes, one for
 * locked-segment options and one for stop conditions, then localizes the texts.
 */
using System.Reflection;
using System.Windows.Forms;

using RentaZo.Common.Localizer;

namespace RentaZo.Common
{
	[RentaZoLocalizedAttribute]
	public class GoToNextSettingsControl : SegmentStatusFilterSettingsControl
	{
		private System.ComponentModel.IContainer components;
		private GroupBox groupBox1;
		private GroupBox groupBox2;

		public GoToNextSettingsControl()
		{
			InitializeComponent();
			// This runs after InitializeComponent, so that the designer texts exist before they
			// are replaced.
			ControlLocalizer.Instance.SetAllTexts( Assembly.GetExecutingAssembly(), this );
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing && (components != null) )
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code
		/// <summary>
		/// Each SetChildIndex(…, 0) call moves that control to the front, so the group boxes end up
		/// behind the checkboxes and panel they frame.
		/// </summary>
		private void InitializeComponent()
		{
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// cbOnlyLockedSegments
			// 
			this.cbOnlyLockedSegments.Location = new System.Drawing.Point(16, 28);
			this.cbOnlyLockedSegments.Margin = new System.Windows.Forms.Padding(5);
			this.cbOnlyLockedSegments.Size = new System.Drawing.Size(293, 25);
			this.cbOnlyLockedSegments.TabIndex = 1;
			// 
			// cbSkipLockedSegments
			// 
			this.cbSkipLockedSegments.Location = new System.Drawing.Point(353, 28);
			this.cbSkipLockedSegments.Margin = new System.Windows.Forms.Padding(5);
			this.cbSkipLockedSegments.Size = new System.Drawing.Size(299, 25);
			this.cbSkipLockedSegments.TabIndex = 2;
			// 
			// cbProofread
			// 
			this.cbProofread.Location = new System.Drawing.Point(5, 176);
			this.cbProofread.Margin = new System.Windows.Forms.Padding(5);
			this.cbProofread.Size = new System.Drawing.Size(299, 25);
			// 
			// cbMultiple100_101Matches
			// 
			this.cbMultiple100_101Matches.Location = new System.Drawing.Point(5, 127);
			this.cbMultiple100_101Matches.Margin = new System.Windows.Forms.Padding(5);
			this.cbMultiple100_101Matches.Size = new System.Drawing.Size(299, 25);
			// 
			// cb101SingleMatch
			// 
			this.cb101SingleMatch.Location = new System.Drawing.Point(5, 102);
			this.cb101SingleMatch.Margin = new System.Windows.Forms.Padding(5);
			this.cb101SingleMatch.Size = new System.Drawing.Size(299, 25);
			// 
			// cbAutoSplitJoin
			// 
			this.cbAutoSplitJoin.Location = new System.Drawing.Point(344, 4);
			this.cbAutoSplitJoin.Margin = new System.Windows.Forms.Padding(5);
			this.cbAutoSplitJoin.Size = new System.Drawing.Size(293, 25);
			// 
			// cbMarkedByFindReplace
			// 
			this.cbMarkedByFindReplace.Location = new System.Drawing.Point(344, 176);
			this.cbMarkedByFindReplace.Margin = new System.Windows.Forms.Padding(5);
			this.cbMarkedByFindReplace.Size = new System.Drawing.Size(293, 25);
			// 
			// cbPropagated
			// 
			this.cbPropagated.Location = new System.Drawing.Point(344, 151);
			this.cbPropagated.Margin = new System.Windows.Forms.Padding(5);
			this.cbPropagated.Size = new System.Drawing.Size(293, 25);
			// 
			// cbCommented
			// 
			this.cbCommented.Location = new System.Drawing.Point(344, 127);
			this.cbCommented.Margin = new System.Windows.Forms.Padding(5);
			this.cbCommented.Size = new System.Drawing.Size(293, 25);
			// 
			// cbRepetition
			// 
			this.cbRepetition.Location = new System.Drawing.Point(344, 78);
			this.cbRepetition.Margin = new System.Windows.Forms.Padding(5);
			this.cbRepetition.Size = new System.Drawing.Size(293, 25);
			// 
			// cbUnsuppressedWarning
			// 
			this.cbUnsuppressedWarning.Location = new System.Drawing.Point(344, 53);
			this.cbUnsuppressedWarning.Margin = new System.Windows.Forms.Padding(5);
			this.cbUnsuppressedWarning.Size = new System.Drawing.Size(293, 25);
			this.cbUnsuppressedWarning.Text = "Unsuppressed &warning";
			// 
			// cbError
			// 
			this.cbError.Location = new System.Drawing.Point(344, 28);
			this.cbError.Margin = new System.Windows.Forms.Padding(5);
			this.cbError.Size = new System.Drawing.Size(293, 25);
			this.cbError.Text = "&Error";
			// 
			// cbConfirmed
			// 
			this.cbConfirmed.Location = new System.Drawing.Point(5, 151);
			this.cbConfirmed.Margin = new System.Windows.Forms.Padding(5);
			this.cbConfirmed.Size = new System.Drawing.Size(299, 25);
			// 
			// cb100Match
			// 
			this.cb100Match.Location = new System.Drawing.Point(5, 78);
			this.cb100Match.Margin = new System.Windows.Forms.Padding(5);
			this.cb100Match.Size = new System.Drawing.Size(299, 25);
			// 
			// cbFuzzyOrFragments
			// 
			this.cbFuzzyOrFragments.Location = new System.Drawing.Point(5, 53);
			this.cbFuzzyOrFragments.Margin = new System.Windows.Forms.Padding(5);
			this.cbFuzzyOrFragments.Size = new System.Drawing.Size(299, 25);
			// 
			// cbEdited
			// 
			this.cbEdited.Location = new System.Drawing.Point(5, 28);
			this.cbEdited.Margin = new System.Windows.Forms.Padding(5);
			this.cbEdited.Size = new System.Drawing.Size(299, 25);
			// 
			// cbNotStarted
			// 
			this.cbNotStarted.Location = new System.Drawing.Point(5, 4);
			this.cbNotStarted.Margin = new System.Windows.Forms.Padding(5);
			this.cbNotStarted.Size = new System.Drawing.Size(299, 25);
			// 
			// panel1
			// 
			this.panel1.Location = new System.Drawing.Point(11, 89);
			this.panel1.Margin = new System.Windows.Forms.Padding(5);
			this.panel1.Size = new System.Drawing.Size(642, 207);
			// 
			// cbNotReptition
			// 
			this.cbNotReptition.Location = new System.Drawing.Point(344, 102);
			this.cbNotReptition.Margin = new System.Windows.Forms.Padding(5);
			this.cbNotReptition.Size = new System.Drawing.Size(293, 25);
			// 
			// groupBox1
			// 
			this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.groupBox1.Location = new System.Drawing.Point(4, 4);
			this.groupBox1.Margin = new System.Windows.Forms.Padding(4);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Padding = new System.Windows.Forms.Padding(4);
			this.groupBox1.Size = new System.Drawing.Size(658, 55);
			this.groupBox1.TabIndex = 0;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Locked segments";
			// 
			// groupBox2
			// 
			this.groupBox2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.groupBox2.Location = new System.Drawing.Point(10, 70);
			this.groupBox2.Margin = new System.Windows.Forms.Padding(4);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Padding = new System.Windows.Forms.Padding(4);
			this.groupBox2.Size = new System.Drawing.Size(652, 234);
			this.groupBox2.TabIndex = 3;
			this.groupBox2.TabStop = false;
			this.groupBox2.Text = "Stop at next segment if";
			// 
			// GoToNextSettingsControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.groupBox2);
			this.Margin = new System.Windows.Forms.Padding(5);
			this.Name = "GoToNextSettingsControl";
			this.Size = new System.Drawing.Size(662, 308);
			this.Controls.SetChildIndex(this.groupBox2, 0);
			this.Controls.SetChildIndex(this.panel1, 0);
			this.Controls.SetChildIndex(this.groupBox1, 0);
			this.Controls.SetChildIndex(this.cbSkipLockedSegments, 0);
			this.Controls.SetChildIndex(this.cbOnlyLockedSegments, 0);
			this.panel1.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
	}
}
