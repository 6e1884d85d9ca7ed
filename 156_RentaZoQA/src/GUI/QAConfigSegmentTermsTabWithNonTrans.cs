/*
 * Binds the checkboxes, radio buttons and number fields of a WinForms user control to the
 * overridden QA settings of QAConfigSegmentTermsTabBase, so each property reads or writes a
 * control's state directly instead of a stored field. The controls sit in three groups:
 * terminology, other segment checks (including non-translatables), and segment length.
 * CheckedChanged handlers keep dependent controls enabled only while their parent option is on,
 * and they report each change through dataChanged. refreshSeveryAndDataChanged also calls
 * severityVisibilityChanged first. The designer code builds the controls and sets their start
 * values, ranges and event wiring.
 */
using System;
using System.Windows.Forms;

namespace RentaZo.QA.GUI
{
	public class QAConfigSegmentTermsTabWithNonTrans : QAConfigSegmentTermsTabBase
	{
		private System.ComponentModel.IContainer components;
		private GroupBox gbOther;
		private RadioButton rbCheckNonTransBidi;
		private CheckBox cbCheckVeldeVik;
		private RadioButton rbCheckNonTransTargetToSource;
		private CheckBox cbCheckBoldItalicUnderline;
		private RadioButton rbCheckNonTransSourceToTarget;
		private CheckBox cbCheckTargetEqualsSource;
		private CheckBox cbCheckConsistentNonTrans;
		private CheckBox cbCheckEmptyTarget;
		private GroupBox gbTerminology;
		private CheckBox cbForbiddenTermInSource;
		private CheckBox cbForbiddenTermNoSource;
		private CheckBox cbForbiddenTerm;
		private RadioButton rbCheckConsistentTerminologyBidirectional;
		private RadioButton rbCheckConsistentTerminologyTargetToSource;
		private RadioButton rbCheckConsistentTerminologySourceToTarget;
		private CheckBox cbCheckConsistentTerminology;
		private GroupBox gbSegmentLength;
		private CheckBox cbFullWidthAsTwo;
		private RadioButton rbCheckLengthByCharsWords;
		private RadioButton rbCheckLengthByWords;
		private RadioButton rbCheckLengthByChars;
		private Label label11;
		private NumericUpDown numCharsMaxLengthAbsUser;
		private CheckBox cbMaxLengthAbsUser;
		private NumericUpDown numWordsMax;
		private Label label7;
		private NumericUpDown numWordsMin;
		private Label label8;
		private NumericUpDown numCharsMax;
		private Label label6;
		private NumericUpDown numCharsMin;
		private Label label5;
		private Label label3;
		private Label label4;
		private NumericUpDown numAvgRatioWords;
		private NumericUpDown numAvgRatioChars;
		private Label label2;
		private Label label1;
		private CheckBox cbCheckTargetLenght;
        private CheckBox cbUseExactMatchingNonTrans;

        public QAConfigSegmentTermsTabWithNonTrans()
		{
			InitializeComponent();
			// InitializeComponent must run first so that every child control exists before the
			// localizer receives this assembly and this control.
			Bridarix.Utils.GUI.ControlLocalizerBase controlLocalizer = RentaZo.Controls.ControlLocalizer.Instance;
			controlLocalizer.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);
		}

		/// <summary>
		/// Check consistent use of terminology, forbidden terms, and required terms
		/// </summary>
		public override bool CheckForConsistentTerminology
		{
			get { return cbCheckConsistentTerminology.Checked; }
			set { cbCheckConsistentTerminology.Checked = value; }
		}

		/// <summary>
		/// The direction by which to check terminology: source to target or target to source
		/// </summary>
		public override CheckDirection CheckForConsistentTerminologyDirection
		{
			// The buttons are tested in order and Bidirectional is the fallback, so the getter
			// returns Bidirectional even when no button is checked.
			get
			{
				if (rbCheckConsistentTerminologySourceToTarget.Checked)
					return CheckDirection.SourceToTarget;
				if (rbCheckConsistentTerminologyTargetToSource.Checked)
					return CheckDirection.TargetToSource;
				return CheckDirection.Bidirectional;
			}
			set
			{
				// Each button gets the result of its own comparison. A value that matches none of
				// the three unchecks all of them, and the getter then reports Bidirectional.
				rbCheckConsistentTerminologySourceToTarget.Checked = (value == CheckDirection.SourceToTarget);
				rbCheckConsistentTerminologyTargetToSource.Checked = (value == CheckDirection.TargetToSource);
				rbCheckConsistentTerminologyBidirectional.Checked = (value == CheckDirection.Bidirectional);
			}
		}

		/// <summary>
		/// Check for presence of an explicitly forbidden target term.
		/// </summary>
		public override bool CheckForForbiddenTerms
		{
			get
			{
				return cbForbiddenTerm.Checked;
			}
			set
			{
				cbForbiddenTerm.Checked = value;
			}
		}

		public override bool CheckForForbiddenTermsWithoutSource
		{
			get { return cbForbiddenTermNoSource.Checked; }
			set { cbForbiddenTermNoSource.Checked = value; }
		}

		public override bool CheckForForbiddenTermsInSource
		{
			get { return cbForbiddenTermInSource.Checked; }
			set { cbForbiddenTermInSource.Checked = value; }
		}

		/// <summary>
		/// Warn if target unit equals source unit.
		/// </summary>
		public override bool CheckTargetSegmentEqualSource
		{
			get
			{
				return cbCheckTargetEqualsSource.Checked;
			}
			set
			{
				cbCheckTargetEqualsSource.Checked = value;
			}
		}

		/// <summary>
		/// Warn if target unit is empty.
		/// </summary>
		public override bool CheckEmptyTargetSegments
		{
			get
			{
				return cbCheckEmptyTarget.Checked;
			}
			set
			{
				cbCheckEmptyTarget.Checked = value;
			}
		}

		/// <summary>
		/// Check segment formatting: bold, italic, and underline.
		/// </summary>
		public override bool CheckBoldItalicUnderline
		{
			get
			{
				return cbCheckBoldItalicUnderline.Checked;
			}
			set
			{
				cbCheckBoldItalicUnderline.Checked = value;
			}
		}

		/// <summary>
		/// Check auto-translatables.
		/// </summary>
		public override bool CheckVeldeViklatables
		{
			get
			{
				return cbCheckVeldeVik.Checked;
			}
			set
			{
				cbCheckVeldeVik.Checked = value;
			}
		}

		/// <summary>
		/// Check for consistent use of non-translatables in the translation.
		/// </summary>
		public override bool CheckForConsistentNonTrans
		{
			get
			{
				return cbCheckConsistentNonTrans.Checked;
			}
			set
			{
				cbCheckConsistentNonTrans.Checked = value;
			}
		}

		/// <summary>
		/// Get/set the direction to check for non-translatables.
		/// </summary>
		public override CheckDirection CheckForConsistentNonTransDirection
		{
			// Uses the same mapping as the terminology direction: source to target is tested
			// first, then target to source, and Bidirectional is the fallback.
			get
			{
				if (rbCheckNonTransSourceToTarget.Checked)
					return CheckDirection.SourceToTarget;
				if (rbCheckNonTransTargetToSource.Checked)
					return CheckDirection.TargetToSource;
				return CheckDirection.Bidirectional;
			}
			set
			{
				// As with terminology, a value outside the three cases leaves every button
				// unchecked, and the getter then returns Bidirectional.
				rbCheckNonTransSourceToTarget.Checked = (value == CheckDirection.SourceToTarget);
				rbCheckNonTransTargetToSource.Checked = (value == CheckDirection.TargetToSource);
				rbCheckNonTransBidi.Checked = (value == CheckDirection.Bidirectional);
			}
		}

		/// <summary>
		/// Get/set if we should use exact matching for non translatables.
		/// </summary>
		public override bool UseExactMatchingNonTrans
		{
			get { return cbUseExactMatchingNonTrans.Checked; }
			set { cbUseExactMatchingNonTrans.Checked = value; }
		}

		/// <summary>
		/// Only shows or hides the exact-matching checkbox. Its checked state is left as it is.
		/// </summary>
		public override bool UseExactMatchingNonTransVisible
		{
			get { return cbUseExactMatchingNonTrans.Visible; }
			set { cbUseExactMatchingNonTrans.Visible = value; }
		}

		/// <summary>
		/// Check if target length is in proportion to the source length.
		/// </summary>
		public override bool CheckTargetLength
		{
			get { return cbCheckTargetLenght.Checked; }
			set { cbCheckTargetLenght.Checked = value; }
		}

		/// <summary>
		/// Get/set the mode to check segment length: by characters, by words, or both.
		/// </summary>
		public override QAConfigurations.CheckLengthMode TargetSegmentLengthCheckMode
		{
			// Characters takes precedence over Words, and CheckCharactersWords is returned when
			// neither of those two buttons is checked.
			get
			{
				if (rbCheckLengthByChars.Checked)
					return QAConfigurations.CheckLengthMode.CheckCharacters;
				if (rbCheckLengthByWords.Checked)
					return QAConfigurations.CheckLengthMode.CheckWords;
				return QAConfigurations.CheckLengthMode.CheckCharactersWords;
			}
			set
			{
				rbCheckLengthByChars.Checked = (value == QAConfigurations.CheckLengthMode.CheckCharacters);
				rbCheckLengthByWords.Checked = (value == QAConfigurations.CheckLengthMode.CheckWords);
				rbCheckLengthByCharsWords.Checked = (value == QAConfigurations.CheckLengthMode.CheckCharactersWords);
			}
		}
		
		/// <summary>
		/// The expected length ratio of target vs source in characters.
		/// </summary>
		public override decimal TargetSegmentLengthExpectedChars
		{
			// NumericUpDown throws ArgumentOutOfRangeException when a value outside its range is
			// assigned. This field allows 0 to 5 in steps of 0.1 and starts at 1.
			get { return numAvgRatioChars.Value; }
			set { numAvgRatioChars.Value = value; }
		}
		
		/// <summary>
		/// The expected length ratio of target vs source in words.
		/// </summary>
		public override decimal TargetSegmentLengthExpectedWords
		{
			// Has the same range, step and start value as the character ratio: 0 to 5, steps of
			// 0.1, starting at 1.
			get { return numAvgRatioWords.Value; }
			set { numAvgRatioWords.Value = value; }
		}
		
		/// <summary>
		/// Minimum allowed characters target compared to the original (in percents).
		/// </summary>
		public override decimal TargetSegmentLengthMinimumCharacters
		{
			// The designer sets only the start value (50) and the step (10), so the NumericUpDown
			// default range of 0 to 100 applies and other values throw.
			get { return numCharsMin.Value; }
			set { numCharsMin.Value = value; }
		}
		
		/// <summary>
		/// Maximum allowed characters target compared to the original (in percents).
		/// </summary>
		public override decimal TargetSegmentLengthMaximumCharacters
		{
			// Accepts 50 to 300 in steps of 10 and starts at 150. Assigning a value outside that
			// range throws.
			get { return numCharsMax.Value; }
			set { numCharsMax.Value = value; }
		}
		
		/// <summary>
		/// The minimum target count of words in proportion to source (percents).
		/// </summary>
		public override decimal TargetSegmentLengthMinimumWords
		{
			// Uses the default range of 0 to 100 and starts at 50 with a step of 10, like the
			// character minimum.
			get { return numWordsMin.Value; }
			set { numWordsMin.Value = value; }
		}
		
		/// <summary>
		/// The max target count of words in proportion to source (percents).
		/// </summary>
		public override decimal TargetSegmentLengthMaximumWords
		{
			// Accepts 50 to 300 and starts at 150, matching the character maximum.
			get { return numWordsMax.Value; }
			set { numWordsMax.Value = value; }
		}

		/// <summary>
		/// This absolute character limit is separate from the proportional length check. Its
		/// CheckedChanged handler enables only the limit field.
		/// </summary>
		public override bool CheckTargetSegmentLengthAbsUser
		{
			get	{ return cbMaxLengthAbsUser.Checked; }
			set	{ cbMaxLengthAbsUser.Checked = value; }
		}

		public override decimal TargetSegmentLengthMaxCharsAbsUser
		{
			// Accepts 0 to 5000 in steps of 10 and starts at 10. The field stays disabled until
			// cbMaxLengthAbsUser is checked.
			get	{ return numCharsMaxLengthAbsUser.Value; }
			set { numCharsMaxLengthAbsUser.Value = value; }
		}

		/// <summary>
		/// Its CheckedChanged event is wired only to dataChanged, and no other control depends on
		/// this box.
		/// </summary>
		public override bool FullWidthAsTwo
		{
			get { return cbFullWidthAsTwo.Checked; }
			set	{ cbFullWidthAsTwo.Checked = value; }
		}

        #region Event handlers
        /// <summary>
        /// The three direction buttons and the forbidden-term box follow this checkbox. The two
        /// forbidden sub-options need both this box and the forbidden-term box; for example,
        /// terminology on with forbidden terms off leaves them disabled.
        /// </summary>
        private void cbCheckConsistentTerminology_CheckedChanged(object sender, EventArgs e)
		{
			refreshSeveryAndDataChanged(sender, e);

			rbCheckConsistentTerminologyTargetToSource.Enabled = cbCheckConsistentTerminology.Checked;
			rbCheckConsistentTerminologyBidirectional.Enabled = cbCheckConsistentTerminology.Checked;
			rbCheckConsistentTerminologySourceToTarget.Enabled = cbCheckConsistentTerminology.Checked;

			cbForbiddenTerm.Enabled = cbCheckConsistentTerminology.Checked;

			// cbForbiddenTerm_CheckedChanged uses the same expression. Both handlers must stay in
			// step, because either checkbox can change and each recomputes the pair.
			cbForbiddenTermNoSource.Enabled = (cbCheckConsistentTerminology.Checked && cbForbiddenTerm.Checked);
			cbForbiddenTermInSource.Enabled = (cbCheckConsistentTerminology.Checked && cbForbiddenTerm.Checked);
		}

		/// <summary>
		/// Enables the direction buttons and the exact-matching box only while the consistency
		/// check is on.
		/// </summary>
		private void cbCheckConsistentNonTrans_CheckedChanged(object sender, EventArgs e)
		{
			refreshSeveryAndDataChanged(sender, e);

			rbCheckNonTransTargetToSource.Enabled = cbCheckConsistentNonTrans.Checked;
			rbCheckNonTransBidi.Enabled = cbCheckConsistentNonTrans.Checked;
			rbCheckNonTransSourceToTarget.Enabled = cbCheckConsistentNonTrans.Checked;
            cbUseExactMatchingNonTrans.Enabled = cbCheckConsistentNonTrans.Checked;

            // Clearing exact matching here raises that box's own CheckedChanged, which is wired to
            // dataChanged. So one click that turns the parent off can report the data change
            // twice.
            if (!cbCheckConsistentNonTrans.Checked)
                cbUseExactMatchingNonTrans.Checked = false;
		}

		/// <summary>
		/// Unlike the other parent checkboxes, this handler calls only dataChanged, not
		/// severityVisibilityChanged.
		/// </summary>
		private void cbForbiddenTerm_CheckedChanged(object sender, EventArgs e)
		{
			cbForbiddenTermNoSource.Enabled = (cbCheckConsistentTerminology.Checked && cbForbiddenTerm.Checked);
			cbForbiddenTermInSource.Enabled = (cbCheckConsistentTerminology.Checked && cbForbiddenTerm.Checked);
			dataChanged();
		}

		/// <summary>
		/// The mode buttons follow this checkbox. Each number field is enabled only when the check
		/// is on and the mode uses it, with Both counting for characters and words. Example:
		/// checked with Words selected enables the word ratio, minimum and maximum and disables the
		/// character fields.
		/// </summary>
		private void cbCheckTargetLenght_CheckedChanged(object sender, EventArgs e)
		{
			refreshSeveryAndDataChanged(sender, e);

			numAvgRatioChars.Enabled = cbCheckTargetLenght.Checked && (rbCheckLengthByChars.Checked || rbCheckLengthByCharsWords.Checked);
			numAvgRatioWords.Enabled = cbCheckTargetLenght.Checked && (rbCheckLengthByWords.Checked || rbCheckLengthByCharsWords.Checked);
			numCharsMin.Enabled = cbCheckTargetLenght.Checked && (rbCheckLengthByChars.Checked || rbCheckLengthByCharsWords.Checked);
			numCharsMax.Enabled = cbCheckTargetLenght.Checked && (rbCheckLengthByChars.Checked || rbCheckLengthByCharsWords.Checked);
			numWordsMin.Enabled = cbCheckTargetLenght.Checked && (rbCheckLengthByWords.Checked || rbCheckLengthByCharsWords.Checked);
			numWordsMax.Enabled = cbCheckTargetLenght.Checked && (rbCheckLengthByWords.Checked || rbCheckLengthByCharsWords.Checked);
			rbCheckLengthByChars.Enabled = cbCheckTargetLenght.Checked;
			rbCheckLengthByWords.Enabled = cbCheckTargetLenght.Checked;
			rbCheckLengthByCharsWords.Enabled = cbCheckTargetLenght.Checked;
		}

		private void cbMaxLengthAbsUser_CheckedChanged(object sender, EventArgs e)
		{
			refreshSeveryAndDataChanged(sender, e);

			numCharsMaxLengthAbsUser.Enabled = cbMaxLengthAbsUser.Checked;
		}

		/// <summary>
		/// A radio button raises CheckedChanged when it becomes checked and when it is unchecked.
		/// This handler enables only the fields of whichever of Characters or Words is checked, and
		/// it leaves the Both case to rbCheckLengthByCharsWords_CheckedChanged.
		/// </summary>
		private void rbCheckLengthByChars_CheckedChanged(object sender, EventArgs e)
		{
			dataChanged();
			numAvgRatioChars.Enabled = cbCheckTargetLenght.Checked && rbCheckLengthByChars.Checked;
			numCharsMax.Enabled = cbCheckTargetLenght.Checked && rbCheckLengthByChars.Checked;
			numCharsMin.Enabled = cbCheckTargetLenght.Checked && rbCheckLengthByChars.Checked;
			numAvgRatioWords.Enabled = cbCheckTargetLenght.Checked && rbCheckLengthByWords.Checked;
			numWordsMax.Enabled = cbCheckTargetLenght.Checked && rbCheckLengthByWords.Checked;
			numWordsMin.Enabled = cbCheckTargetLenght.Checked && rbCheckLengthByWords.Checked;
		}

		/// <summary>
		/// Mirrors the Characters handler: word fields follow the Words button and character fields
		/// follow the Characters button.
		/// </summary>
		private void rbCheckLengthByWords_CheckedChanged(object sender, EventArgs e)
		{
			dataChanged();
			numAvgRatioWords.Enabled = cbCheckTargetLenght.Checked && rbCheckLengthByWords.Checked;
			numWordsMax.Enabled = cbCheckTargetLenght.Checked && rbCheckLengthByWords.Checked;
			numWordsMin.Enabled = cbCheckTargetLenght.Checked && rbCheckLengthByWords.Checked;
			numAvgRatioChars.Enabled = cbCheckTargetLenght.Checked && rbCheckLengthByChars.Checked;
			numCharsMax.Enabled = cbCheckTargetLenght.Checked && rbCheckLengthByChars.Checked;
			numCharsMin.Enabled = cbCheckTargetLenght.Checked && rbCheckLengthByChars.Checked;
		}

		/// <summary>
		/// Acts only when Both becomes checked. When Both is unchecked, the handler of the newly
		/// checked button sets the fields instead.
		/// </summary>
		private void rbCheckLengthByCharsWords_CheckedChanged(object sender, EventArgs e)
		{
			dataChanged();
			if (rbCheckLengthByCharsWords.Checked)
			{
				numAvgRatioChars.Enabled = cbCheckTargetLenght.Checked && rbCheckLengthByCharsWords.Checked;
				numCharsMax.Enabled = cbCheckTargetLenght.Checked && rbCheckLengthByCharsWords.Checked;
				numCharsMin.Enabled = cbCheckTargetLenght.Checked && rbCheckLengthByCharsWords.Checked;
				numAvgRatioWords.Enabled = cbCheckTargetLenght.Checked && rbCheckLengthByCharsWords.Checked;
				numWordsMax.Enabled = cbCheckTargetLenght.Checked && rbCheckLengthByCharsWords.Checked;
				numWordsMin.Enabled = cbCheckTargetLenght.Checked && rbCheckLengthByCharsWords.Checked;
			}
		}

		/// <summary>
		/// Has the EventHandler signature, so the designer code can wire control events straight to
		/// the parameterless dataChanged.
		/// </summary>
		protected void dataChanged(object sender, EventArgs e)
		{
			dataChanged();
		}

		/// <summary>
		/// Wired directly to the target-equals-source, empty-target, formatting and
		/// auto-translatables checkboxes, and called first by the parent-checkbox handlers.
		/// severityVisibilityChanged always runs before dataChanged.
		/// </summary>
		protected void refreshSeveryAndDataChanged(object sender, EventArgs e)
		{
			severityVisibilityChanged();
			dataChanged();
		}
		#endregion

		#region Component Designer generated code
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// The components container is disposed only when disposing is true and it is non-null.
			// Child controls in the Controls collection are disposed by the base Control.Dispose.
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.gbOther = new System.Windows.Forms.GroupBox();
            this.cbUseExactMatchingNonTrans = new System.Windows.Forms.CheckBox();
            this.rbCheckNonTransBidi = new System.Windows.Forms.RadioButton();
            this.cbCheckVeldeVik = new System.Windows.Forms.CheckBox();
            this.rbCheckNonTransTargetToSource = new System.Windows.Forms.RadioButton();
            this.cbCheckBoldItalicUnderline = new System.Windows.Forms.CheckBox();
            this.rbCheckNonTransSourceToTarget = new System.Windows.Forms.RadioButton();
            this.cbCheckTargetEqualsSource = new System.Windows.Forms.CheckBox();
            this.cbCheckConsistentNonTrans = new System.Windows.Forms.CheckBox();
            this.cbCheckEmptyTarget = new System.Windows.Forms.CheckBox();
            this.gbTerminology = new System.Windows.Forms.GroupBox();
            this.cbForbiddenTermInSource = new System.Windows.Forms.CheckBox();
            this.cbForbiddenTermNoSource = new System.Windows.Forms.CheckBox();
            this.cbForbiddenTerm = new System.Windows.Forms.CheckBox();
            this.rbCheckConsistentTerminologyBidirectional = new System.Windows.Forms.RadioButton();
            this.rbCheckConsistentTerminologyTargetToSource = new System.Windows.Forms.RadioButton();
            this.rbCheckConsistentTerminologySourceToTarget = new System.Windows.Forms.RadioButton();
            this.cbCheckConsistentTerminology = new System.Windows.Forms.CheckBox();
            this.gbSegmentLength = new System.Windows.Forms.GroupBox();
            this.cbFullWidthAsTwo = new System.Windows.Forms.CheckBox();
            this.rbCheckLengthByCharsWords = new System.Windows.Forms.RadioButton();
            this.rbCheckLengthByWords = new System.Windows.Forms.RadioButton();
            this.rbCheckLengthByChars = new System.Windows.Forms.RadioButton();
            this.label11 = new System.Windows.Forms.Label();
            this.numCharsMaxLengthAbsUser = new System.Windows.Forms.NumericUpDown();
            this.cbMaxLengthAbsUser = new System.Windows.Forms.CheckBox();
            this.numWordsMax = new System.Windows.Forms.NumericUpDown();
            this.label7 = new System.Windows.Forms.Label();
            this.numWordsMin = new System.Windows.Forms.NumericUpDown();
            this.label8 = new System.Windows.Forms.Label();
            this.numCharsMax = new System.Windows.Forms.NumericUpDown();
            this.label6 = new System.Windows.Forms.Label();
            this.numCharsMin = new System.Windows.Forms.NumericUpDown();
            this.label5 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.numAvgRatioWords = new System.Windows.Forms.NumericUpDown();
            this.numAvgRatioChars = new System.Windows.Forms.NumericUpDown();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.cbCheckTargetLenght = new System.Windows.Forms.CheckBox();
            this.gbOther.SuspendLayout();
            this.gbTerminology.SuspendLayout();
            this.gbSegmentLength.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numCharsMaxLengthAbsUser)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numWordsMax)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numWordsMin)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numCharsMax)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numCharsMin)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numAvgRatioWords)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numAvgRatioChars)).BeginInit();
            this.SuspendLayout();
            // 
            // gbOther
            // 
            this.gbOther.Controls.Add(this.cbUseExactMatchingNonTrans);
            this.gbOther.Controls.Add(this.rbCheckNonTransBidi);
            this.gbOther.Controls.Add(this.cbCheckVeldeVik);
            this.gbOther.Controls.Add(this.rbCheckNonTransTargetToSource);
            this.gbOther.Controls.Add(this.cbCheckBoldItalicUnderline);
            this.gbOther.Controls.Add(this.rbCheckNonTransSourceToTarget);
            this.gbOther.Controls.Add(this.cbCheckTargetEqualsSource);
            this.gbOther.Controls.Add(this.cbCheckConsistentNonTrans);
            this.gbOther.Controls.Add(this.cbCheckEmptyTarget);
            this.gbOther.Location = new System.Drawing.Point(326, 0);
            this.gbOther.Name = "gbOther";
            this.gbOther.Size = new System.Drawing.Size(318, 209);
            this.gbOther.TabIndex = 6;
            this.gbOther.TabStop = false;
            this.gbOther.Text = "Other";
            // 
            // cbUseExactMatchingNonTrans
            // 
            this.cbUseExactMatchingNonTrans.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) 
            | AnchorStyles.Right)));
            this.cbUseExactMatchingNonTrans.Location = new System.Drawing.Point(8, 183);
            this.cbUseExactMatchingNonTrans.Name = "cbUseExactMatchingNonTrans";
            this.cbUseExactMatchingNonTrans.Size = new System.Drawing.Size(308, 20);
            this.cbUseExactMatchingNonTrans.TabIndex = 8;
            this.cbUseExactMatchingNonTrans.Text = "&Use exact matching for non-translatables";
            this.cbUseExactMatchingNonTrans.UseVisualStyleBackColor = true;
            this.cbUseExactMatchingNonTrans.CheckedChanged += new System.EventHandler(this.dataChanged);
            // 
            // rbCheckNonTransBidi
            // 
            this.rbCheckNonTransBidi.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) 
            | AnchorStyles.Right)));
            this.rbCheckNonTransBidi.Checked = true;
            this.rbCheckNonTransBidi.Location = new System.Drawing.Point(28, 160);
            this.rbCheckNonTransBidi.Name = "rbCheckNonTransBidi";
            this.rbCheckNonTransBidi.Size = new System.Drawing.Size(288, 20);
            this.rbCheckNonTransBidi.TabIndex = 7;
            this.rbCheckNonTransBidi.TabStop = true;
            this.rbCheckNonTransBidi.Text = "Both ways";
            this.rbCheckNonTransBidi.UseVisualStyleBackColor = true;
            this.rbCheckNonTransBidi.CheckedChanged += new System.EventHandler(this.dataChanged);
            // 
            // cbCheckVeldeVik
            // 
            this.cbCheckVeldeVik.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) 
            | AnchorStyles.Right)));
            this.cbCheckVeldeVik.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
            this.cbCheckVeldeVik.Location = new System.Drawing.Point(8, 80);
            this.cbCheckVeldeVik.Name = "cbCheckVeldeVik";
            this.cbCheckVeldeVik.Size = new System.Drawing.Size(308, 20);
            this.cbCheckVeldeVik.TabIndex = 3;
            this.cbCheckVeldeVik.Text = "Check &auto-translatables";
            this.cbCheckVeldeVik.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this.cbCheckVeldeVik.UseVisualStyleBackColor = true;
            this.cbCheckVeldeVik.CheckedChanged += new System.EventHandler(this.refreshSeveryAndDataChanged);
            // 
            // rbCheckNonTransTargetToSource
            // 
            this.rbCheckNonTransTargetToSource.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) 
            | AnchorStyles.Right)));
            this.rbCheckNonTransTargetToSource.Location = new System.Drawing.Point(28, 140);
            this.rbCheckNonTransTargetToSource.Name = "rbCheckNonTransTargetToSource";
            this.rbCheckNonTransTargetToSource.Size = new System.Drawing.Size(288, 20);
            this.rbCheckNonTransTargetToSource.TabIndex = 6;
            this.rbCheckNonTransTargetToSource.Text = "Target to source";
            this.rbCheckNonTransTargetToSource.UseVisualStyleBackColor = true;
            this.rbCheckNonTransTargetToSource.CheckedChanged += new System.EventHandler(this.dataChanged);
            // 
            // cbCheckBoldItalicUnderline
            // 
            this.cbCheckBoldItalicUnderline.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) 
            | AnchorStyles.Right)));
            this.cbCheckBoldItalicUnderline.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
            this.cbCheckBoldItalicUnderline.Location = new System.Drawing.Point(8, 60);
            this.cbCheckBoldItalicUnderline.Name = "cbCheckBoldItalicUnderline";
            this.cbCheckBoldItalicUnderline.Size = new System.Drawing.Size(308, 20);
            this.cbCheckBoldItalicUnderline.TabIndex = 2;
            this.cbCheckBoldItalicUnderline.Text = "Check &bold, italic, and underline";
            this.cbCheckBoldItalicUnderline.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this.cbCheckBoldItalicUnderline.UseVisualStyleBackColor = true;
            this.cbCheckBoldItalicUnderline.CheckedChanged += new System.EventHandler(this.refreshSeveryAndDataChanged);
            // 
            // rbCheckNonTransSourceToTarget
            // 
            this.rbCheckNonTransSourceToTarget.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) 
            | AnchorStyles.Right)));
            this.rbCheckNonTransSourceToTarget.Location = new System.Drawing.Point(28, 120);
            this.rbCheckNonTransSourceToTarget.Name = "rbCheckNonTransSourceToTarget";
            this.rbCheckNonTransSourceToTarget.Size = new System.Drawing.Size(288, 20);
            this.rbCheckNonTransSourceToTarget.TabIndex = 5;
            this.rbCheckNonTransSourceToTarget.Text = "Source to target";
            this.rbCheckNonTransSourceToTarget.UseVisualStyleBackColor = true;
            this.rbCheckNonTransSourceToTarget.CheckedChanged += new System.EventHandler(this.dataChanged);
            // 
            // cbCheckTargetEqualsSource
            // 
            this.cbCheckTargetEqualsSource.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) 
            | AnchorStyles.Right)));
            this.cbCheckTargetEqualsSource.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
            this.cbCheckTargetEqualsSource.Location = new System.Drawing.Point(8, 20);
            this.cbCheckTargetEqualsSource.Name = "cbCheckTargetEqualsSource";
            this.cbCheckTargetEqualsSource.Size = new System.Drawing.Size(308, 20);
            this.cbCheckTargetEqualsSource.TabIndex = 0;
            this.cbCheckTargetEqualsSource.Text = "Warn if target segment &equals source segment";
            this.cbCheckTargetEqualsSource.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this.cbCheckTargetEqualsSource.UseVisualStyleBackColor = true;
            this.cbCheckTargetEqualsSource.CheckedChanged += new System.EventHandler(this.refreshSeveryAndDataChanged);
            // 
            // cbCheckConsistentNonTrans
            // 
            this.cbCheckConsistentNonTrans.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) 
            | AnchorStyles.Right)));
            this.cbCheckConsistentNonTrans.Checked = true;
            this.cbCheckConsistentNonTrans.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbCheckConsistentNonTrans.Location = new System.Drawing.Point(8, 100);
            this.cbCheckConsistentNonTrans.Name = "cbCheckConsistentNonTrans";
            this.cbCheckConsistentNonTrans.Size = new System.Drawing.Size(308, 20);
            this.cbCheckConsistentNonTrans.TabIndex = 4;
            this.cbCheckConsistentNonTrans.Text = "C&heck for consistent use of non-translatables";
            this.cbCheckConsistentNonTrans.UseVisualStyleBackColor = true;
            this.cbCheckConsistentNonTrans.CheckedChanged += new System.EventHandler(this.cbCheckConsistentNonTrans_CheckedChanged);
            // 
            // cbCheckEmptyTarget
            // 
            this.cbCheckEmptyTarget.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) 
            | AnchorStyles.Right)));
            this.cbCheckEmptyTarget.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
            this.cbCheckEmptyTarget.Location = new System.Drawing.Point(8, 40);
            this.cbCheckEmptyTarget.Name = "cbCheckEmptyTarget";
            this.cbCheckEmptyTarget.Size = new System.Drawing.Size(308, 20);
            this.cbCheckEmptyTarget.TabIndex = 1;
            this.cbCheckEmptyTarget.Text = "Warn if target segment is e&mpty";
            this.cbCheckEmptyTarget.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this.cbCheckEmptyTarget.UseVisualStyleBackColor = true;
            this.cbCheckEmptyTarget.CheckedChanged += new System.EventHandler(this.refreshSeveryAndDataChanged);
            // 
            // gbTerminology
            // 
            this.gbTerminology.Controls.Add(this.cbForbiddenTermInSource);
            this.gbTerminology.Controls.Add(this.cbForbiddenTermNoSource);
            this.gbTerminology.Controls.Add(this.cbForbiddenTerm);
            this.gbTerminology.Controls.Add(this.rbCheckConsistentTerminologyBidirectional);
            this.gbTerminology.Controls.Add(this.rbCheckConsistentTerminologyTargetToSource);
            this.gbTerminology.Controls.Add(this.rbCheckConsistentTerminologySourceToTarget);
            this.gbTerminology.Controls.Add(this.cbCheckConsistentTerminology);
            this.gbTerminology.Location = new System.Drawing.Point(0, 0);
            this.gbTerminology.Name = "gbTerminology";
            this.gbTerminology.Size = new System.Drawing.Size(318, 209);
            this.gbTerminology.TabIndex = 5;
            this.gbTerminology.TabStop = false;
            this.gbTerminology.Text = "Terminology";
            // 
            // cbForbiddenTermInSource
            // 
            this.cbForbiddenTermInSource.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) 
            | AnchorStyles.Right)));
            this.cbForbiddenTermInSource.Location = new System.Drawing.Point(28, 140);
            this.cbForbiddenTermInSource.Name = "cbForbiddenTermInSource";
            this.cbForbiddenTermInSource.Size = new System.Drawing.Size(282, 20);
            this.cbForbiddenTermInSource.TabIndex = 6;
            this.cbForbiddenTermInSource.Text = "In the source segment";
            this.cbForbiddenTermInSource.UseVisualStyleBackColor = true;
            this.cbForbiddenTermInSource.CheckedChanged += new System.EventHandler(this.dataChanged);
            // 
            // cbForbiddenTermNoSource
            // 
            this.cbForbiddenTermNoSource.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) 
            | AnchorStyles.Right)));
            this.cbForbiddenTermNoSource.Location = new System.Drawing.Point(28, 120);
            this.cbForbiddenTermNoSource.Name = "cbForbiddenTermNoSource";
            this.cbForbiddenTermNoSource.Size = new System.Drawing.Size(282, 20);
            this.cbForbiddenTermNoSource.TabIndex = 5;
            this.cbForbiddenTermNoSource.Text = "Even if there is no source equivalent";
            this.cbForbiddenTermNoSource.UseVisualStyleBackColor = true;
            this.cbForbiddenTermNoSource.CheckedChanged += new System.EventHandler(this.dataChanged);
            // 
            // cbForbiddenTerm
            // 
            this.cbForbiddenTerm.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) 
            | AnchorStyles.Right)));
            this.cbForbiddenTerm.Checked = true;
            this.cbForbiddenTerm.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbForbiddenTerm.Location = new System.Drawing.Point(8, 100);
            this.cbForbiddenTerm.Name = "cbForbiddenTerm";
            this.cbForbiddenTerm.Size = new System.Drawing.Size(302, 20);
            this.cbForbiddenTerm.TabIndex = 4;
            this.cbForbiddenTerm.Text = "&Warn if forbidden term is used";
            this.cbForbiddenTerm.UseVisualStyleBackColor = true;
            this.cbForbiddenTerm.CheckedChanged += new System.EventHandler(this.cbForbiddenTerm_CheckedChanged);
            // 
            // rbCheckConsistentTerminologyBidirectional
            // 
            this.rbCheckConsistentTerminologyBidirectional.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) 
            | AnchorStyles.Right)));
            this.rbCheckConsistentTerminologyBidirectional.Checked = true;
            this.rbCheckConsistentTerminologyBidirectional.Location = new System.Drawing.Point(28, 80);
            this.rbCheckConsistentTerminologyBidirectional.Name = "rbCheckConsistentTerminologyBidirectional";
            this.rbCheckConsistentTerminologyBidirectional.Size = new System.Drawing.Size(282, 20);
            this.rbCheckConsistentTerminologyBidirectional.TabIndex = 3;
            this.rbCheckConsistentTerminologyBidirectional.TabStop = true;
            this.rbCheckConsistentTerminologyBidirectional.Text = "Both ways";
            this.rbCheckConsistentTerminologyBidirectional.UseVisualStyleBackColor = true;
            this.rbCheckConsistentTerminologyBidirectional.CheckedChanged += new System.EventHandler(this.dataChanged);
            // 
            // rbCheckConsistentTerminologyTargetToSource
            // 
            this.rbCheckConsistentTerminologyTargetToSource.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) 
            | AnchorStyles.Right)));
            this.rbCheckConsistentTerminologyTargetToSource.Location = new System.Drawing.Point(28, 60);
            this.rbCheckConsistentTerminologyTargetToSource.Name = "rbCheckConsistentTerminologyTargetToSource";
            this.rbCheckConsistentTerminologyTargetToSource.Size = new System.Drawing.Size(282, 20);
            this.rbCheckConsistentTerminologyTargetToSource.TabIndex = 2;
            this.rbCheckConsistentTerminologyTargetToSource.Text = "Target to source";
            this.rbCheckConsistentTerminologyTargetToSource.UseVisualStyleBackColor = true;
            this.rbCheckConsistentTerminologyTargetToSource.CheckedChanged += new System.EventHandler(this.dataChanged);
            // 
            // rbCheckConsistentTerminologySourceToTarget
            // 
            this.rbCheckConsistentTerminologySourceToTarget.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) 
            | AnchorStyles.Right)));
            this.rbCheckConsistentTerminologySourceToTarget.Location = new System.Drawing.Point(28, 40);
            this.rbCheckConsistentTerminologySourceToTarget.Name = "rbCheckConsistentTerminologySourceToTarget";
            this.rbCheckConsistentTerminologySourceToTarget.Size = new System.Drawing.Size(282, 20);
            this.rbCheckConsistentTerminologySourceToTarget.TabIndex = 1;
            this.rbCheckConsistentTerminologySourceToTarget.Text = "Source to target";
            this.rbCheckConsistentTerminologySourceToTarget.UseVisualStyleBackColor = true;
            this.rbCheckConsistentTerminologySourceToTarget.CheckedChanged += new System.EventHandler(this.dataChanged);
            // 
            // cbCheckConsistentTerminology
            // 
            this.cbCheckConsistentTerminology.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) 
            | AnchorStyles.Right)));
            this.cbCheckConsistentTerminology.Checked = true;
            this.cbCheckConsistentTerminology.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbCheckConsistentTerminology.Location = new System.Drawing.Point(8, 20);
            this.cbCheckConsistentTerminology.Name = "cbCheckConsistentTerminology";
            this.cbCheckConsistentTerminology.Size = new System.Drawing.Size(302, 20);
            this.cbCheckConsistentTerminology.TabIndex = 0;
            this.cbCheckConsistentTerminology.Text = "C&heck for consistent use of terminology";
            this.cbCheckConsistentTerminology.UseVisualStyleBackColor = true;
            this.cbCheckConsistentTerminology.CheckedChanged += new System.EventHandler(this.cbCheckConsistentTerminology_CheckedChanged);
            // 
            // gbSegmentLength
            // 
            this.gbSegmentLength.Controls.Add(this.cbFullWidthAsTwo);
            this.gbSegmentLength.Controls.Add(this.rbCheckLengthByCharsWords);
            this.gbSegmentLength.Controls.Add(this.rbCheckLengthByWords);
            this.gbSegmentLength.Controls.Add(this.rbCheckLengthByChars);
            this.gbSegmentLength.Controls.Add(this.label11);
            this.gbSegmentLength.Controls.Add(this.numCharsMaxLengthAbsUser);
            this.gbSegmentLength.Controls.Add(this.cbMaxLengthAbsUser);
            this.gbSegmentLength.Controls.Add(this.numWordsMax);
            this.gbSegmentLength.Controls.Add(this.label7);
            this.gbSegmentLength.Controls.Add(this.numWordsMin);
            this.gbSegmentLength.Controls.Add(this.label8);
            this.gbSegmentLength.Controls.Add(this.numCharsMax);
            this.gbSegmentLength.Controls.Add(this.label6);
            this.gbSegmentLength.Controls.Add(this.numCharsMin);
            this.gbSegmentLength.Controls.Add(this.label5);
            this.gbSegmentLength.Controls.Add(this.label3);
            this.gbSegmentLength.Controls.Add(this.label4);
            this.gbSegmentLength.Controls.Add(this.numAvgRatioWords);
            this.gbSegmentLength.Controls.Add(this.numAvgRatioChars);
            this.gbSegmentLength.Controls.Add(this.label2);
            this.gbSegmentLength.Controls.Add(this.label1);
            this.gbSegmentLength.Controls.Add(this.cbCheckTargetLenght);
            this.gbSegmentLength.Location = new System.Drawing.Point(0, 215);
            this.gbSegmentLength.Name = "gbSegmentLength";
            this.gbSegmentLength.Size = new System.Drawing.Size(644, 212);
            this.gbSegmentLength.TabIndex = 4;
            this.gbSegmentLength.TabStop = false;
            this.gbSegmentLength.Text = "Segment length";
            // 
            // cbFullWidthAsTwo
            // 
            this.cbFullWidthAsTwo.Location = new System.Drawing.Point(8, 186);
            this.cbFullWidthAsTwo.Name = "cbFullWidthAsTwo";
            this.cbFullWidthAsTwo.Size = new System.Drawing.Size(624, 20);
            this.cbFullWidthAsTwo.TabIndex = 22;
            this.cbFullWidthAsTwo.Text = "Count full-width characters as two";
            this.cbFullWidthAsTwo.UseVisualStyleBackColor = true;
            this.cbFullWidthAsTwo.CheckedChanged += new System.EventHandler(this.dataChanged);
            // 
            // rbCheckLengthByCharsWords
            // 
            this.rbCheckLengthByCharsWords.Enabled = false;
            this.rbCheckLengthByCharsWords.Location = new System.Drawing.Point(540, 46);
            this.rbCheckLengthByCharsWords.Name = "rbCheckLengthByCharsWords";
            this.rbCheckLengthByCharsWords.Size = new System.Drawing.Size(100, 17);
            this.rbCheckLengthByCharsWords.TabIndex = 4;
            this.rbCheckLengthByCharsWords.Text = "Both";
            this.rbCheckLengthByCharsWords.UseVisualStyleBackColor = true;
            this.rbCheckLengthByCharsWords.CheckedChanged += new System.EventHandler(this.rbCheckLengthByCharsWords_CheckedChanged);
            // 
            // rbCheckLengthByWords
            // 
            this.rbCheckLengthByWords.Enabled = false;
            this.rbCheckLengthByWords.Location = new System.Drawing.Point(434, 46);
            this.rbCheckLengthByWords.Name = "rbCheckLengthByWords";
            this.rbCheckLengthByWords.Size = new System.Drawing.Size(100, 17);
            this.rbCheckLengthByWords.TabIndex = 3;
            this.rbCheckLengthByWords.Text = "Words";
            this.rbCheckLengthByWords.UseVisualStyleBackColor = true;
            this.rbCheckLengthByWords.CheckedChanged += new System.EventHandler(this.rbCheckLengthByWords_CheckedChanged);
            // 
            // rbCheckLengthByChars
            // 
            this.rbCheckLengthByChars.Checked = true;
            this.rbCheckLengthByChars.Enabled = false;
            this.rbCheckLengthByChars.Location = new System.Drawing.Point(318, 46);
            this.rbCheckLengthByChars.Name = "rbCheckLengthByChars";
            this.rbCheckLengthByChars.Size = new System.Drawing.Size(110, 17);
            this.rbCheckLengthByChars.TabIndex = 2;
            this.rbCheckLengthByChars.TabStop = true;
            this.rbCheckLengthByChars.Text = "Characters";
            this.rbCheckLengthByChars.UseVisualStyleBackColor = true;
            this.rbCheckLengthByChars.CheckedChanged += new System.EventHandler(this.rbCheckLengthByChars_CheckedChanged);
            // 
            // label11
            // 
            this.label11.Location = new System.Drawing.Point(24, 48);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(294, 20);
            this.label11.TabIndex = 1;
            this.label11.Text = "Based on:";
            // 
            // numCharsMaxLengthAbsUser
            // 
            this.numCharsMaxLengthAbsUser.Enabled = false;
            this.numCharsMaxLengthAbsUser.Increment = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.numCharsMaxLengthAbsUser.Location = new System.Drawing.Point(318, 164);
            this.numCharsMaxLengthAbsUser.Maximum = new decimal(new int[] {
            5000,
            0,
            0,
            0});
            this.numCharsMaxLengthAbsUser.Name = "numCharsMaxLengthAbsUser";
            this.numCharsMaxLengthAbsUser.Size = new System.Drawing.Size(52, 20);
            this.numCharsMaxLengthAbsUser.TabIndex = 21;
            this.numCharsMaxLengthAbsUser.Value = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.numCharsMaxLengthAbsUser.ValueChanged += new System.EventHandler(this.dataChanged);
            // 
            // cbMaxLengthAbsUser
            // 
            this.cbMaxLengthAbsUser.Location = new System.Drawing.Point(8, 165);
            this.cbMaxLengthAbsUser.Name = "cbMaxLengthAbsUser";
            this.cbMaxLengthAbsUser.Size = new System.Drawing.Size(310, 20);
            this.cbMaxLengthAbsUser.TabIndex = 20;
            this.cbMaxLengthAbsUser.Text = "Warn if translation is longer than (characters)";
            this.cbMaxLengthAbsUser.UseVisualStyleBackColor = true;
            this.cbMaxLengthAbsUser.CheckedChanged += new System.EventHandler(this.cbMaxLengthAbsUser_CheckedChanged);
            // 
            // numWordsMax
            // 
            this.numWordsMax.Enabled = false;
            this.numWordsMax.Increment = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.numWordsMax.Location = new System.Drawing.Point(434, 140);
            this.numWordsMax.Maximum = new decimal(new int[] {
            300,
            0,
            0,
            0});
            this.numWordsMax.Minimum = new decimal(new int[] {
            50,
            0,
            0,
            0});
            this.numWordsMax.Name = "numWordsMax";
            this.numWordsMax.Size = new System.Drawing.Size(52, 20);
            this.numWordsMax.TabIndex = 17;
            this.numWordsMax.Value = new decimal(new int[] {
            150,
            0,
            0,
            0});
            this.numWordsMax.ValueChanged += new System.EventHandler(this.dataChanged);
            // 
            // label7
            // 
            this.label7.Location = new System.Drawing.Point(486, 142);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(60, 20);
            this.label7.TabIndex = 18;
            this.label7.Text = "% (max)";
            // 
            // numWordsMin
            // 
            this.numWordsMin.Enabled = false;
            this.numWordsMin.Increment = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.numWordsMin.Location = new System.Drawing.Point(318, 140);
            this.numWordsMin.Name = "numWordsMin";
            this.numWordsMin.Size = new System.Drawing.Size(52, 20);
            this.numWordsMin.TabIndex = 15;
            this.numWordsMin.Value = new decimal(new int[] {
            50,
            0,
            0,
            0});
            this.numWordsMin.ValueChanged += new System.EventHandler(this.dataChanged);
            // 
            // label8
            // 
            this.label8.Location = new System.Drawing.Point(370, 142);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(60, 20);
            this.label8.TabIndex = 16;
            this.label8.Text = "% (min)";
            // 
            // numCharsMax
            // 
            this.numCharsMax.Enabled = false;
            this.numCharsMax.Increment = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.numCharsMax.Location = new System.Drawing.Point(434, 116);
            this.numCharsMax.Maximum = new decimal(new int[] {
            300,
            0,
            0,
            0});
            this.numCharsMax.Minimum = new decimal(new int[] {
            50,
            0,
            0,
            0});
            this.numCharsMax.Name = "numCharsMax";
            this.numCharsMax.Size = new System.Drawing.Size(52, 20);
            this.numCharsMax.TabIndex = 12;
            this.numCharsMax.Value = new decimal(new int[] {
            150,
            0,
            0,
            0});
            this.numCharsMax.ValueChanged += new System.EventHandler(this.dataChanged);
            // 
            // label6
            // 
            this.label6.Location = new System.Drawing.Point(486, 118);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(60, 20);
            this.label6.TabIndex = 13;
            this.label6.Text = "% (max)";
            // 
            // numCharsMin
            // 
            this.numCharsMin.Enabled = false;
            this.numCharsMin.Increment = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.numCharsMin.Location = new System.Drawing.Point(318, 116);
            this.numCharsMin.Name = "numCharsMin";
            this.numCharsMin.Size = new System.Drawing.Size(52, 20);
            this.numCharsMin.TabIndex = 10;
            this.numCharsMin.Value = new decimal(new int[] {
            50,
            0,
            0,
            0});
            this.numCharsMin.ValueChanged += new System.EventHandler(this.dataChanged);
            // 
            // label5
            // 
            this.label5.Location = new System.Drawing.Point(370, 118);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(60, 20);
            this.label5.TabIndex = 11;
            this.label5.Text = "% (min)";
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(24, 142);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(294, 20);
            this.label3.TabIndex = 14;
            this.label3.Text = "Allowed deviation (words)";
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(24, 118);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(294, 20);
            this.label4.TabIndex = 9;
            this.label4.Text = "Allowed deviation (characters)";
            // 
            // numAvgRatioWords
            // 
            this.numAvgRatioWords.DecimalPlaces = 2;
            this.numAvgRatioWords.Enabled = false;
            this.numAvgRatioWords.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this.numAvgRatioWords.Location = new System.Drawing.Point(318, 92);
            this.numAvgRatioWords.Maximum = new decimal(new int[] {
            5,
            0,
            0,
            0});
            this.numAvgRatioWords.Name = "numAvgRatioWords";
            this.numAvgRatioWords.Size = new System.Drawing.Size(52, 20);
            this.numAvgRatioWords.TabIndex = 8;
            this.numAvgRatioWords.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numAvgRatioWords.ValueChanged += new System.EventHandler(this.dataChanged);
            // 
            // numAvgRatioChars
            // 
            this.numAvgRatioChars.DecimalPlaces = 2;
            this.numAvgRatioChars.Enabled = false;
            this.numAvgRatioChars.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this.numAvgRatioChars.Location = new System.Drawing.Point(318, 68);
            this.numAvgRatioChars.Maximum = new decimal(new int[] {
            5,
            0,
            0,
            0});
            this.numAvgRatioChars.Name = "numAvgRatioChars";
            this.numAvgRatioChars.Size = new System.Drawing.Size(52, 20);
            this.numAvgRatioChars.TabIndex = 6;
            this.numAvgRatioChars.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numAvgRatioChars.ValueChanged += new System.EventHandler(this.dataChanged);
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(24, 94);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(294, 20);
            this.label2.TabIndex = 7;
            this.label2.Text = "Average target / source length ratio (words)";
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(24, 70);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(294, 20);
            this.label1.TabIndex = 5;
            this.label1.Text = "Average target / source length ratio (characters)";
            // 
            // cbCheckTargetLenght
            // 
            this.cbCheckTargetLenght.Location = new System.Drawing.Point(8, 22);
            this.cbCheckTargetLenght.Name = "cbCheckTargetLenght";
            this.cbCheckTargetLenght.Size = new System.Drawing.Size(628, 20);
            this.cbCheckTargetLenght.TabIndex = 0;
            this.cbCheckTargetLenght.Text = "Check &length of translation in proportion to source";
            this.cbCheckTargetLenght.UseVisualStyleBackColor = true;
            this.cbCheckTargetLenght.CheckedChanged += new System.EventHandler(this.cbCheckTargetLenght_CheckedChanged);
            // 
            // QAConfigSegmentTermsTabWithNonTrans
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.Add(this.gbOther);
            this.Controls.Add(this.gbTerminology);
            this.Controls.Add(this.gbSegmentLength);
            this.Name = "QAConfigSegmentTermsTabWithNonTrans";
            this.Size = new System.Drawing.Size(646, 428);
            this.gbOther.ResumeLayout(false);
            this.gbTerminology.ResumeLayout(false);
            this.gbSegmentLength.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.numCharsMaxLengthAbsUser)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numWordsMax)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numWordsMin)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numCharsMax)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numCharsMin)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numAvgRatioWords)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numAvgRatioChars)).EndInit();
            this.ResumeLayout(false);
        }


		#endregion
		#endregion
	}
}
