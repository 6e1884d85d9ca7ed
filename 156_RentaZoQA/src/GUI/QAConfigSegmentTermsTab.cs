/*
 * Presents one settings tab of a QA configuration as a WinForms control, covering terminology
 * consistency, forbidden terms, several per-segment checks and target length limits. Each override
 * of the base class reads or writes one control directly, so the controls hold all state and
 * nothing is cached in fields. CheckedChanged handlers keep dependent controls enabled only while
 * their parent option is on, then call the base hooks dataChanged and, for most top-level options,
 * severityVisibilityChanged. InitializeComponent must run before localization so that every
 * control exists.
 */
using RentaZo.Common;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace RentaZo.QA.GUI
{
	public class QAConfigSegmentTermsTab : QAConfigSegmentTermsTabBase
	{
		private System.Windows.Forms.GroupBox gbOther;
		private System.Windows.Forms.CheckBox cbCheckVeldeVik;
		private System.Windows.Forms.CheckBox cbCheckBoldItalicUnderline;
		private System.Windows.Forms.CheckBox cbCheckTargetEqualsSource;
		private System.Windows.Forms.CheckBox cbCheckEmptyTarget;
		private System.Windows.Forms.GroupBox gbTerminology;
		private System.Windows.Forms.CheckBox cbForbiddenTermInSource;
		private System.Windows.Forms.CheckBox cbForbiddenTermNoSource;
		private System.Windows.Forms.CheckBox cbForbiddenTerm;
		/// <summary>
		/// These three radio buttons share gbTerminology, so WinForms keeps at most one of them
		/// checked; Bidirectional starts checked.
		/// </summary>
		private System.Windows.Forms.RadioButton rbCheckConsistentTerminologyBidirectional;
		private System.Windows.Forms.RadioButton rbCheckConsistentTerminologyTargetToSource;
		private System.Windows.Forms.RadioButton rbCheckConsistentTerminologySourceToTarget;
		private System.Windows.Forms.CheckBox cbCheckConsistentTerminology;
		private System.Windows.Forms.GroupBox gbSegmentLength;
		private System.Windows.Forms.CheckBox cbFullWidthAsTwo;
		/// <summary>
		/// The length mode radios share gbSegmentLength and start disabled, with Characters
		/// checked, until cbCheckTargetLenght is ticked.
		/// </summary>
		private System.Windows.Forms.RadioButton rbCheckLengthByCharsWords;
		private System.Windows.Forms.RadioButton rbCheckLengthByWords;
		private System.Windows.Forms.RadioButton rbCheckLengthByChars;
		private System.Windows.Forms.Label label11;
		/// <summary>
		/// Range 0 to 5000 in steps of 10, starting at 10 and disabled until cbMaxLengthAbsUser is
		/// checked.
		/// </summary>
		private System.Windows.Forms.NumericUpDown numCharsMaxLengthAbsUser;
		private System.Windows.Forms.CheckBox cbMaxLengthAbsUser;
		/// <summary>
		/// The word and character maximum boxes allow 50 to 300 with default 150; the minimum boxes
		/// keep the default range and start at 50.
		/// </summary>
		private System.Windows.Forms.NumericUpDown numWordsMax;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.NumericUpDown numWordsMin;
		private System.Windows.Forms.Label label8;
		private System.Windows.Forms.NumericUpDown numCharsMax;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.NumericUpDown numCharsMin;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label4;
		/// <summary>
		/// Both ratio boxes show two decimal places, accept values up to 5 and start at 1.
		/// </summary>
		private System.Windows.Forms.NumericUpDown numAvgRatioWords;
		private System.Windows.Forms.NumericUpDown numAvgRatioChars;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.CheckBox cbCheckTargetLenght;
		private IContainer components;

		public QAConfigSegmentTermsTab()
		{
			this.InitializeComponent();
			// Runs after InitializeComponent because the localizer is given this control and its
			// children must already exist.
			RentaZo.Controls.ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);
		}

        #region implementation
        /// <summary>
        /// Besides enabling the consistency check, this box gates the direction radios and the
        /// forbidden-term options through cbCheckConsistentTerminology_CheckedChanged.
        /// </summary>
        public override bool CheckForConsistentTerminology
		{
			get { return this.cbCheckConsistentTerminology.Checked; }
			set { this.cbCheckConsistentTerminology.Checked = value; }
		}

		public override CheckDirection CheckForConsistentTerminologyDirection
		{
			get 
			{
				// Tested in order, so Bidirectional is also the result when neither of the first
				// two is checked, for example after the setter received a value outside the three
				// known directions.
				if (rbCheckConsistentTerminologySourceToTarget.Checked)
					return CheckDirection.SourceToTarget;
				else if (rbCheckConsistentTerminologyTargetToSource.Checked)
					return CheckDirection.TargetToSource;
				else 
					return CheckDirection.Bidirectional;
			}
			set
			{
				// Each radio is assigned explicitly, so an unknown value leaves all three
				// unchecked and the getter then reports Bidirectional.
				rbCheckConsistentTerminologySourceToTarget.Checked = (value == CheckDirection.SourceToTarget);
				rbCheckConsistentTerminologyTargetToSource.Checked = (value == CheckDirection.TargetToSource);
				rbCheckConsistentTerminologyBidirectional.Checked = (value == CheckDirection.Bidirectional);
			}
		}

		public override bool CheckForForbiddenTerms
		{
			get { return this.cbForbiddenTerm.Checked; }
			set { this.cbForbiddenTerm.Checked = value; }
		}

		/// <summary>
		/// Only editable while both cbCheckConsistentTerminology and cbForbiddenTerm are checked,
		/// but the value is read and written regardless of the enabled state.
		/// </summary>
		public override bool CheckForForbiddenTermsWithoutSource
		{
			get { return this.cbForbiddenTermNoSource.Checked; }
			set { this.cbForbiddenTermNoSource.Checked = value; }
		}

		public override bool CheckForForbiddenTermsInSource
		{
			get { return this.cbForbiddenTermInSource.Checked; }
			set { this.cbForbiddenTermInSource.Checked = value; }
		}

		public override bool CheckTargetSegmentEqualSource
		{
			get { return this.cbCheckTargetEqualsSource.Checked; }
			set { this.cbCheckTargetEqualsSource.Checked = value; }
		}

		public override bool CheckEmptyTargetSegments
		{
			get { return this.cbCheckEmptyTarget.Checked; }
			set { this.cbCheckEmptyTarget.Checked = value; }
		}

		public override bool CheckBoldItalicUnderline
		{
			get { return this.cbCheckBoldItalicUnderline.Checked; }
			set { this.cbCheckBoldItalicUnderline.Checked = value; }
		}

		public override bool CheckVeldeViklatables
		{
			get { return this.cbCheckVeldeVik.Checked; }
			set { this.cbCheckVeldeVik.Checked = value; }
		}

		/// <summary>
		/// Read-only and derived: non-translatable consistency follows the terminology checkbox,
		/// whose caption covers both, so there is no separate control.
		/// </summary>
		public override bool CheckForConsistentNonTrans
		{
			get { return CheckForConsistentTerminology; }
		}

		/// <summary>
		/// Likewise reuses the terminology direction radios.
		/// </summary>
		public override CheckDirection CheckForConsistentNonTransDirection
		{
			get { return CheckForConsistentTerminologyDirection; }
		}

		/// <summary>
		/// Constant false, and the companion visibility property below also reports false; this tab
		/// has no control for exact matching.
		/// </summary>
		public override bool UseExactMatchingNonTrans
		{
			get { return false; }
		}

		public override bool UseExactMatchingNonTransVisible
		{
			get { return false; }
		}

		/// <summary>
		/// Assigning a different value fires cbCheckTargetLenght_CheckedChanged, which updates the
		/// enabled state of the mode radios and numeric boxes.
		/// </summary>
		public override bool CheckTargetLength
		{
			get { return this.cbCheckTargetLenght.Checked; }
			set { this.cbCheckTargetLenght.Checked = value; }
		}

		public override QAConfigurations.CheckLengthMode TargetSegmentLengthCheckMode
		{
			get 
			{
				// CharactersWords is returned whenever neither Characters nor Words is checked.
				if (rbCheckLengthByChars.Checked)
					return QAConfigurations.CheckLengthMode.Characters;
				else if (rbCheckLengthByWords.Checked)
					return QAConfigurations.CheckLengthMode.Words;
				else
					return QAConfigurations.CheckLengthMode.CharactersWords;
			}
			set 
			{
				rbCheckLengthByChars.Checked = (value == QAConfigurations.CheckLengthMode.Characters);
				rbCheckLengthByWords.Checked = (value == QAConfigurations.CheckLengthMode.Words);
				rbCheckLengthByCharsWords.Checked = (value == QAConfigurations.CheckLengthMode.CharactersWords);
			}
		}

		/// <summary>
		/// NumericUpDown.Value throws ArgumentOutOfRangeException outside the box's Minimum and
		/// Maximum, so callers must respect the ranges set in InitializeComponent; here 0 to 5.
		/// </summary>
		public override decimal TargetSegmentLengthExpectedChars
		{
			get { return this.numAvgRatioChars.Value; }
			set { this.numAvgRatioChars.Value = value; }
		}

		public override decimal TargetSegmentLengthExpectedWords
		{
			get { return this.numAvgRatioWords.Value; }
			set { this.numAvgRatioWords.Value = value; }
		}

		public override decimal TargetSegmentLengthMinimumCharacters
		{
			get { return this.numCharsMin.Value; }
			set { this.numCharsMin.Value = value; }
		}

		/// <summary>
		/// Accepts 50 to 300: assigning 40 throws, while 150 is the designer default.
		/// </summary>
		public override decimal TargetSegmentLengthMaximumCharacters
		{
			get { return this.numCharsMax.Value; }
			set { this.numCharsMax.Value = value; }
		}

		public override decimal TargetSegmentLengthMinimumWords
		{
			get { return this.numWordsMin.Value; }
			set { this.numWordsMin.Value = value; }
		}

		public override decimal TargetSegmentLengthMaximumWords
		{
			get { return this.numWordsMax.Value; }
			set { this.numWordsMax.Value = value; }
		}

		public override bool CheckTargetSegmentLengthAbsUser
		{
			get { return this.cbMaxLengthAbsUser.Checked; }
			set { this.cbMaxLengthAbsUser.Checked = value; }
		}

		/// <summary>
		/// Limited to 0 through 5000.
		/// </summary>
		public override decimal TargetSegmentLengthMaxCharsAbsUser
		{
			get { return this.numCharsMaxLengthAbsUser.Value; }
			set { this.numCharsMaxLengthAbsUser.Value = value; }
		}

        /// <summary>
        /// Independent of cbCheckTargetLenght; none of the handlers here ever disables this
        /// checkbox.
        /// </summary>
        public override bool FullWidthAsTwo
        {
            get
            {
                return cbFullWidthAsTwo.Checked;
            }
            set
            {
                cbFullWidthAsTwo.Checked = value;
            }
        }
        #endregion
        /// <summary>
        /// Enables the three direction radios and cbForbiddenTerm along with the main terminology
        /// box, and the two forbidden-term sub-options only when both the main box and
        /// cbForbiddenTerm are checked; disabled sub-options keep their values.
        /// </summary>
        private void cbCheckConsistentTerminology_CheckedChanged(object sender, System.EventArgs e)
		{
			// Notification comes first, so the base hooks see the new checked value while enabled
			// states are still the old ones.
			this.refreshSeveryAndDataChanged(sender, e);
			this.rbCheckConsistentTerminologyTargetToSource.Enabled = this.cbCheckConsistentTerminology.Checked;
			this.rbCheckConsistentTerminologyBidirectional.Enabled = this.cbCheckConsistentTerminology.Checked;
			this.rbCheckConsistentTerminologySourceToTarget.Enabled = this.cbCheckConsistentTerminology.Checked;
			this.cbForbiddenTerm.Enabled = this.cbCheckConsistentTerminology.Checked;
			this.cbForbiddenTermNoSource.Enabled = this.cbCheckConsistentTerminology.Checked && this.cbForbiddenTerm.Checked;
			this.cbForbiddenTermInSource.Enabled = this.cbCheckConsistentTerminology.Checked && this.cbForbiddenTerm.Checked;
		}

		/// <summary>
		/// Repeats the sub-option rule because a change to either parent must re-evaluate it;
		/// unlike the main handler it does not call severityVisibilityChanged.
		/// </summary>
		private void cbForbiddenTerm_CheckedChanged(object sender, System.EventArgs e)
		{
			this.cbForbiddenTermNoSource.Enabled = this.cbCheckConsistentTerminology.Checked && this.cbForbiddenTerm.Checked;
			this.cbForbiddenTermInSource.Enabled = this.cbCheckConsistentTerminology.Checked && this.cbForbiddenTerm.Checked;

			this.dataChanged();
		}

		/// <summary>
		/// Recomputes every length control: radios follow the main box, character boxes need
		/// Characters or Both, and word boxes need Words or Both. For example, with the box checked
		/// and Words selected, numAvgRatioWords, numWordsMin and numWordsMax become enabled and the
		/// three character boxes are disabled.
		/// </summary>
		private void cbCheckTargetLenght_CheckedChanged(object sender, System.EventArgs e)
		{
			this.refreshSeveryAndDataChanged(sender, e);
			this.numAvgRatioChars.Enabled = this.cbCheckTargetLenght.Checked && (this.rbCheckLengthByChars.Checked || this.rbCheckLengthByCharsWords.Checked);
			this.numAvgRatioWords.Enabled = this.cbCheckTargetLenght.Checked && (this.rbCheckLengthByWords.Checked || this.rbCheckLengthByCharsWords.Checked);
			this.numCharsMin.Enabled = this.cbCheckTargetLenght.Checked && (this.rbCheckLengthByChars.Checked || this.rbCheckLengthByCharsWords.Checked);
			this.numCharsMax.Enabled = this.cbCheckTargetLenght.Checked && (this.rbCheckLengthByChars.Checked || this.rbCheckLengthByCharsWords.Checked);
			this.numWordsMin.Enabled = this.cbCheckTargetLenght.Checked && (this.rbCheckLengthByWords.Checked || this.rbCheckLengthByCharsWords.Checked);
			this.numWordsMax.Enabled = this.cbCheckTargetLenght.Checked && (this.rbCheckLengthByWords.Checked || this.rbCheckLengthByCharsWords.Checked);

			this.rbCheckLengthByChars.Enabled = this.cbCheckTargetLenght.Checked;
			this.rbCheckLengthByWords.Enabled = this.cbCheckTargetLenght.Checked;
			this.rbCheckLengthByCharsWords.Enabled = this.cbCheckTargetLenght.Checked;
		}

		/// <summary>
		/// Only the absolute limit box depends on this checkbox; it is separate from the
		/// proportional length settings.
		/// </summary>
		private void cbMaxLengthAbsUser_CheckedChanged(object sender, System.EventArgs e)
		{
			this.refreshSeveryAndDataChanged(sender, e);
			this.numCharsMaxLengthAbsUser.Enabled = this.cbMaxLengthAbsUser.Checked;
		}

		/// <summary>
		/// Runs on both check and uncheck and considers only the Characters and Words radios, so
		/// with neither selected it disables all six boxes.
		/// </summary>
		private void rbCheckLengthByChars_CheckedChanged(object sender, System.EventArgs e)
		{
			this.dataChanged();

			this.numAvgRatioChars.Enabled = this.cbCheckTargetLenght.Checked && this.rbCheckLengthByChars.Checked;
			this.numCharsMax.Enabled = this.cbCheckTargetLenght.Checked && this.rbCheckLengthByChars.Checked;
			this.numCharsMin.Enabled = this.cbCheckTargetLenght.Checked && this.rbCheckLengthByChars.Checked;
			this.numAvgRatioWords.Enabled = this.cbCheckTargetLenght.Checked && this.rbCheckLengthByWords.Checked;
			this.numWordsMax.Enabled = this.cbCheckTargetLenght.Checked && this.rbCheckLengthByWords.Checked;
			this.numWordsMin.Enabled = this.cbCheckTargetLenght.Checked && this.rbCheckLengthByWords.Checked;
		}
	
		/// <summary>
		/// Mirror of the Characters handler with the two groups in reverse order; the resulting
		/// states are identical.
		/// </summary>
		private void rbCheckLengthByWords_CheckedChanged(object sender, System.EventArgs e)
		{
			this.dataChanged();

			this.numAvgRatioWords.Enabled = this.cbCheckTargetLenght.Checked && this.rbCheckLengthByWords.Checked;
			this.numWordsMax.Enabled = this.cbCheckTargetLenght.Checked && this.rbCheckLengthByWords.Checked;
			this.numWordsMin.Enabled = this.cbCheckTargetLenght.Checked && this.rbCheckLengthByWords.Checked;
			this.numAvgRatioChars.Enabled = this.cbCheckTargetLenght.Checked && this.rbCheckLengthByChars.Checked;
			this.numCharsMax.Enabled = this.cbCheckTargetLenght.Checked && this.rbCheckLengthByChars.Checked;
			this.numCharsMin.Enabled = this.cbCheckTargetLenght.Checked && this.rbCheckLengthByChars.Checked;
		}

		private void rbCheckLengthByCharsWords_CheckedChanged(object sender, System.EventArgs e)
		{
			this.dataChanged();

			// Acts only when Both becomes checked; when it is unchecked, the handler of the newly
			// selected Characters or Words radio sets the boxes instead.
			if (rbCheckLengthByCharsWords.Checked)
			{
				this.numAvgRatioChars.Enabled = this.cbCheckTargetLenght.Checked && this.rbCheckLengthByCharsWords.Checked;
				this.numCharsMax.Enabled = this.cbCheckTargetLenght.Checked && this.rbCheckLengthByCharsWords.Checked;
				this.numCharsMin.Enabled = this.cbCheckTargetLenght.Checked && this.rbCheckLengthByCharsWords.Checked;
				this.numAvgRatioWords.Enabled = this.cbCheckTargetLenght.Checked && this.rbCheckLengthByCharsWords.Checked;
				this.numWordsMax.Enabled = this.cbCheckTargetLenght.Checked && this.rbCheckLengthByCharsWords.Checked;
				this.numWordsMin.Enabled = this.cbCheckTargetLenght.Checked && this.rbCheckLengthByCharsWords.Checked;
			}
		}

		/// <summary>
		/// Adapter with the EventHandler signature so designer-wired events can reach the
		/// parameterless base dataChanged.
		/// </summary>
		protected void dataChanged(object sender, EventArgs e)
		{
			this.dataChanged();
		}

		/// <summary>
		/// Wired directly to the four gbOther checkboxes and called by the three main checkbox
		/// handlers; severityVisibilityChanged runs before dataChanged.
		/// </summary>
		protected void refreshSeveryAndDataChanged(object sender, EventArgs e)
		{
			this.severityVisibilityChanged();
			this.dataChanged();
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
        protected override void Dispose(bool disposing)
        {
            // components is disposed only when disposing managed resources and only if it has been
            // assigned.
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }
		
        /// <summary>
        /// Creates and lays out all controls and wires every CheckedChanged and ValueChanged event.
        /// The designer values set here, such as disabled length controls and checked terminology
        /// options, are the initial state, because the handlers run only when a value actually
        /// changes.
        /// </summary>
        private void InitializeComponent()
        {
            this.gbOther = new System.Windows.Forms.GroupBox();
            this.cbCheckVeldeVik = new System.Windows.Forms.CheckBox();
            this.cbCheckBoldItalicUnderline = new System.Windows.Forms.CheckBox();
            this.cbCheckTargetEqualsSource = new System.Windows.Forms.CheckBox();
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
            this.gbOther.Controls.Add(this.cbCheckVeldeVik);
            this.gbOther.Controls.Add(this.cbCheckBoldItalicUnderline);
            this.gbOther.Controls.Add(this.cbCheckTargetEqualsSource);
            this.gbOther.Controls.Add(this.cbCheckEmptyTarget);
            this.gbOther.Location = new System.Drawing.Point(356, 0);
            this.gbOther.Name = "gbOther";
            this.gbOther.Size = new System.Drawing.Size(288, 183);
            this.gbOther.TabIndex = 6;
            this.gbOther.TabStop = false;
            this.gbOther.Text = "Other";
            // 
            // cbCheckVeldeVik
            // 
            this.cbCheckVeldeVik.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cbCheckVeldeVik.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
            this.cbCheckVeldeVik.Location = new System.Drawing.Point(8, 80);
            this.cbCheckVeldeVik.Name = "cbCheckVeldeVik";
            this.cbCheckVeldeVik.Size = new System.Drawing.Size(278, 20);
            this.cbCheckVeldeVik.TabIndex = 3;
            this.cbCheckVeldeVik.Text = "Check &auto-translatables";
            this.cbCheckVeldeVik.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this.cbCheckVeldeVik.UseVisualStyleBackColor = true;
            this.cbCheckVeldeVik.CheckedChanged += new System.EventHandler(this.refreshSeveryAndDataChanged);
            // 
            // cbCheckBoldItalicUnderline
            // 
            this.cbCheckBoldItalicUnderline.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cbCheckBoldItalicUnderline.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
            this.cbCheckBoldItalicUnderline.Location = new System.Drawing.Point(8, 60);
            this.cbCheckBoldItalicUnderline.Name = "cbCheckBoldItalicUnderline";
            this.cbCheckBoldItalicUnderline.Size = new System.Drawing.Size(278, 20);
            this.cbCheckBoldItalicUnderline.TabIndex = 2;
            this.cbCheckBoldItalicUnderline.Text = "Check &bold, italic, and underline";
            this.cbCheckBoldItalicUnderline.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this.cbCheckBoldItalicUnderline.UseVisualStyleBackColor = true;
            this.cbCheckBoldItalicUnderline.CheckedChanged += new System.EventHandler(this.refreshSeveryAndDataChanged);
            // 
            // cbCheckTargetEqualsSource
            // 
            this.cbCheckTargetEqualsSource.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cbCheckTargetEqualsSource.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
            this.cbCheckTargetEqualsSource.Location = new System.Drawing.Point(8, 20);
            this.cbCheckTargetEqualsSource.Name = "cbCheckTargetEqualsSource";
            this.cbCheckTargetEqualsSource.Size = new System.Drawing.Size(278, 20);
            this.cbCheckTargetEqualsSource.TabIndex = 0;
            this.cbCheckTargetEqualsSource.Text = "Warn if target segment &equals source segment";
            this.cbCheckTargetEqualsSource.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this.cbCheckTargetEqualsSource.UseVisualStyleBackColor = true;
            this.cbCheckTargetEqualsSource.CheckedChanged += new System.EventHandler(this.refreshSeveryAndDataChanged);
            // 
            // cbCheckEmptyTarget
            // 
            this.cbCheckEmptyTarget.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cbCheckEmptyTarget.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
            this.cbCheckEmptyTarget.Location = new System.Drawing.Point(8, 40);
            this.cbCheckEmptyTarget.Name = "cbCheckEmptyTarget";
            this.cbCheckEmptyTarget.Size = new System.Drawing.Size(278, 20);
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
            this.gbTerminology.Size = new System.Drawing.Size(348, 183);
            this.gbTerminology.TabIndex = 5;
            this.gbTerminology.TabStop = false;
            this.gbTerminology.Text = "Terminology";
            // 
            // cbForbiddenTermInSource
            // 
            this.cbForbiddenTermInSource.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cbForbiddenTermInSource.Location = new System.Drawing.Point(28, 140);
            this.cbForbiddenTermInSource.Name = "cbForbiddenTermInSource";
            this.cbForbiddenTermInSource.Size = new System.Drawing.Size(320, 20);
            this.cbForbiddenTermInSource.TabIndex = 6;
            this.cbForbiddenTermInSource.Text = "In the source segment";
            this.cbForbiddenTermInSource.UseVisualStyleBackColor = true;
            this.cbForbiddenTermInSource.CheckedChanged += new System.EventHandler(this.dataChanged);
            // 
            // cbForbiddenTermNoSource
            // 
            this.cbForbiddenTermNoSource.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cbForbiddenTermNoSource.Location = new System.Drawing.Point(28, 120);
            this.cbForbiddenTermNoSource.Name = "cbForbiddenTermNoSource";
            this.cbForbiddenTermNoSource.Size = new System.Drawing.Size(320, 20);
            this.cbForbiddenTermNoSource.TabIndex = 5;
            this.cbForbiddenTermNoSource.Text = "Even if there is no source equivalent";
            this.cbForbiddenTermNoSource.UseVisualStyleBackColor = true;
            this.cbForbiddenTermNoSource.CheckedChanged += new System.EventHandler(this.dataChanged);
            // 
            // cbForbiddenTerm
            // 
            this.cbForbiddenTerm.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cbForbiddenTerm.Checked = true;
            this.cbForbiddenTerm.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbForbiddenTerm.Location = new System.Drawing.Point(8, 100);
            this.cbForbiddenTerm.Name = "cbForbiddenTerm";
            this.cbForbiddenTerm.Size = new System.Drawing.Size(340, 20);
            this.cbForbiddenTerm.TabIndex = 4;
            this.cbForbiddenTerm.Text = "&Warn if forbidden term is used";
            this.cbForbiddenTerm.UseVisualStyleBackColor = true;
            this.cbForbiddenTerm.CheckedChanged += new System.EventHandler(this.cbForbiddenTerm_CheckedChanged);
            // 
            // rbCheckConsistentTerminologyBidirectional
            // 
            this.rbCheckConsistentTerminologyBidirectional.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.rbCheckConsistentTerminologyBidirectional.Checked = true;
            this.rbCheckConsistentTerminologyBidirectional.Location = new System.Drawing.Point(28, 80);
            this.rbCheckConsistentTerminologyBidirectional.Name = "rbCheckConsistentTerminologyBidirectional";
            this.rbCheckConsistentTerminologyBidirectional.Size = new System.Drawing.Size(320, 20);
            this.rbCheckConsistentTerminologyBidirectional.TabIndex = 3;
            this.rbCheckConsistentTerminologyBidirectional.TabStop = true;
            this.rbCheckConsistentTerminologyBidirectional.Text = "Both ways";
            this.rbCheckConsistentTerminologyBidirectional.UseVisualStyleBackColor = true;
            this.rbCheckConsistentTerminologyBidirectional.CheckedChanged += new System.EventHandler(this.dataChanged);
            // 
            // rbCheckConsistentTerminologyTargetToSource
            // 
            this.rbCheckConsistentTerminologyTargetToSource.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.rbCheckConsistentTerminologyTargetToSource.Location = new System.Drawing.Point(28, 60);
            this.rbCheckConsistentTerminologyTargetToSource.Name = "rbCheckConsistentTerminologyTargetToSource";
            this.rbCheckConsistentTerminologyTargetToSource.Size = new System.Drawing.Size(320, 20);
            this.rbCheckConsistentTerminologyTargetToSource.TabIndex = 2;
            this.rbCheckConsistentTerminologyTargetToSource.Text = "Target to source";
            this.rbCheckConsistentTerminologyTargetToSource.UseVisualStyleBackColor = true;
            this.rbCheckConsistentTerminologyTargetToSource.CheckedChanged += new System.EventHandler(this.dataChanged);
            // 
            // rbCheckConsistentTerminologySourceToTarget
            // 
            this.rbCheckConsistentTerminologySourceToTarget.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.rbCheckConsistentTerminologySourceToTarget.Location = new System.Drawing.Point(28, 40);
            this.rbCheckConsistentTerminologySourceToTarget.Name = "rbCheckConsistentTerminologySourceToTarget";
            this.rbCheckConsistentTerminologySourceToTarget.Size = new System.Drawing.Size(320, 20);
            this.rbCheckConsistentTerminologySourceToTarget.TabIndex = 1;
            this.rbCheckConsistentTerminologySourceToTarget.Text = "Source to target";
            this.rbCheckConsistentTerminologySourceToTarget.UseVisualStyleBackColor = true;
            this.rbCheckConsistentTerminologySourceToTarget.CheckedChanged += new System.EventHandler(this.dataChanged);
            // 
            // cbCheckConsistentTerminology
            // 
            this.cbCheckConsistentTerminology.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cbCheckConsistentTerminology.Checked = true;
            this.cbCheckConsistentTerminology.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbCheckConsistentTerminology.Location = new System.Drawing.Point(8, 20);
            this.cbCheckConsistentTerminology.Name = "cbCheckConsistentTerminology";
            this.cbCheckConsistentTerminology.Size = new System.Drawing.Size(340, 20);
            this.cbCheckConsistentTerminology.TabIndex = 0;
            this.cbCheckConsistentTerminology.Text = "C&heck for consistent use of terminology and non-translatables";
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
            this.gbSegmentLength.Location = new System.Drawing.Point(0, 189);
            this.gbSegmentLength.Name = "gbSegmentLength";
            this.gbSegmentLength.Size = new System.Drawing.Size(644, 238);
            this.gbSegmentLength.TabIndex = 4;
            this.gbSegmentLength.TabStop = false;
            this.gbSegmentLength.Text = "Segment length";
            // 
            // cbFullWidthAsTwo
            // 
            this.cbFullWidthAsTwo.Location = new System.Drawing.Point(8, 212);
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
            this.rbCheckLengthByCharsWords.Location = new System.Drawing.Point(440, 72);
            this.rbCheckLengthByCharsWords.Name = "rbCheckLengthByCharsWords";
            this.rbCheckLengthByCharsWords.Size = new System.Drawing.Size(195, 17);
            this.rbCheckLengthByCharsWords.TabIndex = 4;
            this.rbCheckLengthByCharsWords.Text = "Both";
            this.rbCheckLengthByCharsWords.UseVisualStyleBackColor = true;
            this.rbCheckLengthByCharsWords.CheckedChanged += new System.EventHandler(this.rbCheckLengthByCharsWords_CheckedChanged);
            // 
            // rbCheckLengthByWords
            // 
            this.rbCheckLengthByWords.Enabled = false;
            this.rbCheckLengthByWords.Location = new System.Drawing.Point(240, 72);
            this.rbCheckLengthByWords.Name = "rbCheckLengthByWords";
            this.rbCheckLengthByWords.Size = new System.Drawing.Size(195, 17);
            this.rbCheckLengthByWords.TabIndex = 3;
            this.rbCheckLengthByWords.Text = "Words";
            this.rbCheckLengthByWords.UseVisualStyleBackColor = true;
            this.rbCheckLengthByWords.CheckedChanged += new System.EventHandler(this.rbCheckLengthByWords_CheckedChanged);
            // 
            // rbCheckLengthByChars
            // 
            this.rbCheckLengthByChars.Checked = true;
            this.rbCheckLengthByChars.Enabled = false;
            this.rbCheckLengthByChars.Location = new System.Drawing.Point(40, 72);
            this.rbCheckLengthByChars.Name = "rbCheckLengthByChars";
            this.rbCheckLengthByChars.Size = new System.Drawing.Size(195, 17);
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
            this.label11.Size = new System.Drawing.Size(612, 20);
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
            this.numCharsMaxLengthAbsUser.Location = new System.Drawing.Point(404, 192);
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
            this.cbMaxLengthAbsUser.Location = new System.Drawing.Point(8, 191);
            this.cbMaxLengthAbsUser.Name = "cbMaxLengthAbsUser";
            this.cbMaxLengthAbsUser.Size = new System.Drawing.Size(392, 20);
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
            this.numWordsMax.Location = new System.Drawing.Point(520, 168);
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
            this.label7.Location = new System.Drawing.Point(572, 168);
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
            this.numWordsMin.Location = new System.Drawing.Point(404, 168);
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
            this.label8.Location = new System.Drawing.Point(456, 168);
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
            this.numCharsMax.Location = new System.Drawing.Point(520, 144);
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
            this.label6.Location = new System.Drawing.Point(572, 144);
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
            this.numCharsMin.Location = new System.Drawing.Point(404, 144);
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
            this.label5.Location = new System.Drawing.Point(456, 144);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(60, 20);
            this.label5.TabIndex = 11;
            this.label5.Text = "% (min)";
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(24, 168);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(380, 20);
            this.label3.TabIndex = 14;
            this.label3.Text = "Allowed deviation (words)";
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(24, 144);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(380, 20);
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
            this.numAvgRatioWords.Location = new System.Drawing.Point(404, 120);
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
            this.numAvgRatioChars.Location = new System.Drawing.Point(404, 96);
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
            this.label2.Location = new System.Drawing.Point(24, 120);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(380, 20);
            this.label2.TabIndex = 7;
            this.label2.Text = "Average target / source length ratio (words)";
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(24, 96);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(380, 20);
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
            // QAConfigSegmentTermsTab
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.Add(this.gbOther);
            this.Controls.Add(this.gbTerminology);
            this.Controls.Add(this.gbSegmentLength);
            this.Name = "QAConfigSegmentTermsTab";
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
    }
}
