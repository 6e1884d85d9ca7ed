/*
 * Shows a FragAssSettings object as option checkboxes, three coverage radio buttons and a
 * percentage box, and writes the control state back into that same object. SetSettings must be
 * called before GetSettings: it stores the object, attaches the change handlers and then copies
 * the values into the controls. GetSettings overwrites the stored object's fields from the
 * controls and returns it. Each handled control change raises the parameterless ControlChanged
 * event, and the coverage box is range-checked when its value changes and when focus leaves it.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using RentaZo.Controls;
using RentaZo.TranslationMemory.Common;
using RentaZo.TranslationEnvironment.Common;
using RentaZo.Utils.Gui.CommonControls;
using RentaZo.Common;
using Bridarix.Utils;
using DesignHelper = RentaZo.Common.DesignHelper;

namespace RentaZo.Project.GlobalSettings {
	/// <summary>
	/// Summary description for FragAssSettingsControl.
	/// </summary>
	public class FragAssSettingsControl : System.Windows.Forms.UserControl {

		#region PRIVATE FIELDS
		/// <summary>
		/// Shared by SetSettings, onInit and GetSettings; it is null until SetSettings runs, and
		/// GetSettings dereferences it without a check.
		/// </summary>
		private FragAssSettings settings;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.CheckBox chkIncludeNTHits;
		private System.Windows.Forms.CheckBox chkIncludeTBHits;
		private System.Windows.Forms.CheckBox chkIncludeFragments;
		private System.Windows.Forms.CheckBox chkIncludeATHits;
		private System.Windows.Forms.CheckBox chkIncludeNumberHits;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.RadioButton rbMinCoverage;
		private System.Windows.Forms.RadioButton rbFullMultiple;
		private System.Windows.Forms.RadioButton rbFullSingle;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.NumericUpDown numMinCoverage;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.CheckBox chkExcludeUncovered;
		private System.Windows.Forms.CheckBox chkDontCapitalize;
		private HorizontalLine horizontalLine1;
		private HorizontalLine horizontalLine2;
		#endregion

		#region PUBLIC EVENTS
		/// <summary>
		/// This event is raised when any of the controls on the form
		/// change their values.
		/// </summary>
		public event ControlChangedHandler ControlChanged;
		#endregion

		#region PUBLIC CONSTRUCTORS
		public FragAssSettingsControl() {
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			// In the designer the constructor stops after layout, so the runtime localizer is not
			// run there.
			if ( DesignHelper.IsDesigning() ) return;
			ControlLocalizer.Instance.SetAllTexts( System.Reflection.Assembly.GetExecutingAssembly(), this );
		}
		#endregion

		#region PUBLIC METHODS
		/// <summary>
		/// Sets the value of all controls on the form according to the
		/// argument.
		/// </summary>
		public void SetSettings( FragAssSettings settings ) {
			this.settings = settings;
			// Handlers are attached before onInit, so the assignments in onInit can already raise
			// ControlChanged and run the range check for any control whose value actually changes.
			eventWireUp();
			onInit();			
		}
		
		/// <summary>
		/// Collects control data into an FragAssSettings object
		/// </summary>
		public FragAssSettings GetSettings() {
			// starting from the form's current settings object
			settings.IncludeAT		= chkIncludeATHits.Checked;
			settings.IncludeNT		= chkIncludeNTHits.Checked;
			settings.IncludeTB		= chkIncludeTBHits.Checked;
			settings.IncludeFrag	= chkIncludeFragments.Checked;
			settings.IncludeNum		= chkIncludeNumberHits.Checked;
			// The checkbox is phrased negatively, so its state is inverted: checked means
			// ChangeCase is false.
			settings.ChangeCase		= !chkDontCapitalize.Checked;
			// If no radio button is checked, CoverageType keeps whatever value the object already
			// had.
			if ( rbFullSingle.Checked )
				settings.CoverageType = MatchCoverageType.OneHitFull;
			else if( rbFullMultiple.Checked )
				settings.CoverageType = MatchCoverageType.MultipleHitFull;
			else if( rbMinCoverage.Checked ) 
				settings.CoverageType = MatchCoverageType.MinCoverage;
			// The decimal is cast to int, dropping any fraction. The value is stored even when the
			// box is disabled because another coverage type is selected.
			settings.MinCoverage = (int)numMinCoverage.Value;
			settings.ExcludeSource = chkExcludeUncovered.Checked;
		
			// This is the same instance that was passed to SetSettings, now updated in place.
			return settings;
		}
		#endregion

		#region PRIVATE METHODS
		private void eventWireUp() {
			chkExcludeUncovered.CheckedChanged += new System.EventHandler(chkExcludeUncovered_CheckedChanged);
			chkIncludeATHits.CheckedChanged += new System.EventHandler(chkIncludeATHits_CheckedChanged);
			chkIncludeFragments.CheckedChanged += new System.EventHandler(chkIncludeFragments_CheckedChanged);
			chkIncludeNTHits.CheckedChanged += new System.EventHandler(chkIncludeNTHits_CheckedChanged);
			chkIncludeNumberHits.CheckedChanged += new System.EventHandler(chkIncludeNumberHits_CheckedChanged);
			chkIncludeTBHits.CheckedChanged += new System.EventHandler(chkIncludeTBHits_CheckedChanged);
			chkDontCapitalize.CheckedChanged += new EventHandler(chkDontCapitalize_CheckedChanged);
			rbFullMultiple.CheckedChanged += new System.EventHandler(rbFullMultiple_CheckedChanged);
			rbFullSingle.CheckedChanged += new System.EventHandler(rbFullSingle_CheckedChanged);
			numMinCoverage.ValueChanged += new System.EventHandler(numMinCoverage_ValueChanged);
			// TextChanged only raises ControlChanged, while ValueChanged and Leave go through the
			// 0–100 check first.
			numMinCoverage.TextChanged += new System.EventHandler(numMinCoverage_TextChanged);
			rbMinCoverage.CheckedChanged += new System.EventHandler(rbMinCoverage_CheckedChanged);
			numMinCoverage.Leave += new System.EventHandler(numMinCoverage_Leave);
		}
		
		private void onInit() {
			chkIncludeATHits.Checked = settings.IncludeAT;
			chkIncludeFragments.Checked = settings.IncludeFrag;
			chkIncludeNTHits.Checked = settings.IncludeNT;
			chkIncludeNumberHits.Checked = settings.IncludeNum;
			chkIncludeTBHits.Checked = settings.IncludeTB;
			chkExcludeUncovered.Checked = settings.ExcludeSource;
			chkDontCapitalize.Checked = !settings.ChangeCase;

			// Any coverage type other than the two full-match types selects the minimum-coverage
			// option.
			if( settings.CoverageType==MatchCoverageType.OneHitFull )
				rbFullSingle.Checked = true;
			else if( settings.CoverageType==MatchCoverageType.MultipleHitFull )
				rbFullMultiple.Checked = true;
			else
				rbMinCoverage.Checked = true;
			// NumericUpDown throws if the value is outside its Minimum..Maximum range.
			// InitializeComponent leaves these at their defaults of 0 and 100.
			numMinCoverage.Value = settings.MinCoverage;
			// This line sets the enabled state explicitly, because the radio handler only runs
			// when the checked state actually changes.
			numMinCoverage.Enabled = rbMinCoverage.Checked;
		}
		
		/// <summary>
		/// This runs both when the option is checked and when it is unchecked because another radio
		/// button was chosen, so the box is enabled only for this option.
		/// </summary>
		private void rbMinCoverage_CheckedChanged(object sender, System.EventArgs e) {
			numMinCoverage.Enabled = rbMinCoverage.Checked;
			evokeCtrlChanged();
		}
		
		private void numMinCoverage_ValueChanged(object sender, System.EventArgs e) {
			checkCoverageValue();
		}

		private void numMinCoverage_Leave(object sender, EventArgs e) {
			checkCoverageValue();
		}

		/// <summary>
		/// The returned bool is ignored by both callers. For example, a value of 150 skips
		/// ControlChanged, shows the localized warning and puts focus back on the box; 50 raises
		/// ControlChanged and returns true.
		/// </summary>
		private bool checkCoverageValue() {
			if( numMinCoverage.Value>=0 && numMinCoverage.Value<=100 ) {
				evokeCtrlChanged();
				return true;
			} else {
				string caption = RentaZoResourceManager.Instance.GetString( "Project.GlobalSettings.FragAssSettingsControl.Caption" );
				string text = RentaZoResourceManager.Instance.GetString( "Project.GlobalSettings.FragAssSettingsControl.Text" );
				MessageBox.Show( this, text, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning );
				numMinCoverage.Focus();
				return false;
			}
		}

		private void evokeCtrlChanged() {
			// The event is null when nothing has subscribed, so it is raised only if a handler
			// exists.
			if( ControlChanged!=null )  ControlChanged();
		}
		
		private void numMinCoverage_TextChanged(object sender, System.EventArgs e) {
			evokeCtrlChanged();
		}
		
		private void rbFullSingle_CheckedChanged(object sender, System.EventArgs e) {
			evokeCtrlChanged();
		}
		
		private void rbFullMultiple_CheckedChanged(object sender, System.EventArgs e) {
			evokeCtrlChanged();
		}
		
		private void chkIncludeTBHits_CheckedChanged(object sender, System.EventArgs e) {
			evokeCtrlChanged();
		}
		
		private void chkIncludeNumberHits_CheckedChanged(object sender, System.EventArgs e) {
			evokeCtrlChanged();
		}
		
		private void chkIncludeNTHits_CheckedChanged(object sender, System.EventArgs e) {
			evokeCtrlChanged();
		}
		
		private void chkIncludeFragments_CheckedChanged(object sender, System.EventArgs e) {
			evokeCtrlChanged();
		}
		
		private void chkIncludeATHits_CheckedChanged(object sender, System.EventArgs e) {
			evokeCtrlChanged();
		}
		
		private void chkExcludeUncovered_CheckedChanged(object sender, System.EventArgs e) {
			evokeCtrlChanged();
		}
		#endregion

		#region PUBLIC DELEGATES
		/// <summary>
		/// The event carries no arguments, so listeners must call GetSettings to read the new
		/// values.
		/// </summary>
		public delegate void ControlChangedHandler();
		#endregion

		private void chkDontCapitalize_CheckedChanged(object sender, EventArgs e) {
			evokeCtrlChanged();
		}

		#region Component Designer generated code
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing ) {
			// Components are released only on an explicit dispose, not during finalization.
			if( disposing && components != null )
				components.Dispose();
			base.Dispose( disposing );
		}
		#endregion

		#region INITCOMPONENT
		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.horizontalLine2 = new RentaZo.Utils.Gui.CommonControls.HorizontalLine();
			this.horizontalLine1 = new RentaZo.Utils.Gui.CommonControls.HorizontalLine();
			this.chkExcludeUncovered = new System.Windows.Forms.CheckBox();
			this.label5 = new System.Windows.Forms.Label();
			this.numMinCoverage = new System.Windows.Forms.NumericUpDown();
			this.rbMinCoverage = new System.Windows.Forms.RadioButton();
			this.rbFullMultiple = new System.Windows.Forms.RadioButton();
			this.rbFullSingle = new System.Windows.Forms.RadioButton();
			this.label2 = new System.Windows.Forms.Label();
			this.chkIncludeFragments = new System.Windows.Forms.CheckBox();
			this.chkIncludeATHits = new System.Windows.Forms.CheckBox();
			this.chkIncludeNumberHits = new System.Windows.Forms.CheckBox();
			this.chkIncludeNTHits = new System.Windows.Forms.CheckBox();
			this.chkIncludeTBHits = new System.Windows.Forms.CheckBox();
			this.label1 = new System.Windows.Forms.Label();
			this.chkDontCapitalize = new System.Windows.Forms.CheckBox();
			this.groupBox1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.numMinCoverage)).BeginInit();
			this.SuspendLayout();
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.chkDontCapitalize);
			this.groupBox1.Controls.Add(this.horizontalLine2);
			this.groupBox1.Controls.Add(this.horizontalLine1);
			this.groupBox1.Controls.Add(this.chkExcludeUncovered);
			this.groupBox1.Controls.Add(this.label5);
			this.groupBox1.Controls.Add(this.numMinCoverage);
			this.groupBox1.Controls.Add(this.rbMinCoverage);
			this.groupBox1.Controls.Add(this.rbFullMultiple);
			this.groupBox1.Controls.Add(this.rbFullSingle);
			this.groupBox1.Controls.Add(this.label2);
			this.groupBox1.Controls.Add(this.chkIncludeFragments);
			this.groupBox1.Controls.Add(this.chkIncludeATHits);
			this.groupBox1.Controls.Add(this.chkIncludeNumberHits);
			this.groupBox1.Controls.Add(this.chkIncludeNTHits);
			this.groupBox1.Controls.Add(this.chkIncludeTBHits);
			this.groupBox1.Controls.Add(this.label1);
			this.groupBox1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.groupBox1.Location = new System.Drawing.Point(0, 0);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(428, 326);
			this.groupBox1.TabIndex = 0;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Fragment assembly options";
			// 
			// horizontalLine2
			// 
			this.horizontalLine2.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.horizontalLine2.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.horizontalLine2.Location = new System.Drawing.Point(8, 264);
			this.horizontalLine2.Name = "horizontalLine2";
			this.horizontalLine2.Size = new System.Drawing.Size(408, 10);
			this.horizontalLine2.TabIndex = 13;
			this.horizontalLine2.TabStop = false;
			// 
			// horizontalLine1
			// 
			this.horizontalLine1.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.horizontalLine1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.horizontalLine1.Location = new System.Drawing.Point(12, 163);
			this.horizontalLine1.Name = "horizontalLine1";
			this.horizontalLine1.Size = new System.Drawing.Size(408, 9);
			this.horizontalLine1.TabIndex = 6;
			this.horizontalLine1.TabStop = false;
			// 
			// chkExcludeUncovered
			// 
			this.chkExcludeUncovered.Location = new System.Drawing.Point(8, 276);
			this.chkExcludeUncovered.Name = "chkExcludeUncovered";
			this.chkExcludeUncovered.Size = new System.Drawing.Size(408, 20);
			this.chkExcludeUncovered.TabIndex = 14;
			this.chkExcludeUncovered.Text = "&Delete source text without any match";
			this.chkExcludeUncovered.UseVisualStyleBackColor = true;
			// 
			// label5
			// 
			this.label5.Location = new System.Drawing.Point(380, 239);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(36, 20);
			this.label5.TabIndex = 12;
			this.label5.Text = "%";
			this.label5.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// numMinCoverage
			// 
			this.numMinCoverage.Location = new System.Drawing.Point(320, 239);
			this.numMinCoverage.Name = "numMinCoverage";
			this.numMinCoverage.Size = new System.Drawing.Size(56, 20);
			this.numMinCoverage.TabIndex = 11;
			this.numMinCoverage.Value = new decimal(new int[] {
            50,
            0,
            0,
            0});
			// 
			// rbMinCoverage
			// 
			this.rbMinCoverage.Location = new System.Drawing.Point(24, 239);
			this.rbMinCoverage.Name = "rbMinCoverage";
			this.rbMinCoverage.Size = new System.Drawing.Size(292, 17);
			this.rbMinCoverage.TabIndex = 10;
			this.rbMinCoverage.TabStop = true;
			this.rbMinCoverage.Text = "Matches &with a coverage of at least";
			this.rbMinCoverage.UseVisualStyleBackColor = true;
			// 
			// rbFullMultiple
			// 
			this.rbFullMultiple.Location = new System.Drawing.Point(24, 215);
			this.rbFullMultiple.Name = "rbFullMultiple";
			this.rbFullMultiple.Size = new System.Drawing.Size(392, 17);
			this.rbFullMultiple.TabIndex = 9;
			this.rbFullMultiple.TabStop = true;
			this.rbFullMultiple.Text = "Full &matches covered by several hits";
			this.rbFullMultiple.UseVisualStyleBackColor = true;
			// 
			// rbFullSingle
			// 
			this.rbFullSingle.Location = new System.Drawing.Point(24, 193);
			this.rbFullSingle.Name = "rbFullSingle";
			this.rbFullSingle.Size = new System.Drawing.Size(392, 17);
			this.rbFullSingle.TabIndex = 8;
			this.rbFullSingle.TabStop = true;
			this.rbFullSingle.Text = "Full matches covered by one &single hit";
			this.rbFullSingle.UseVisualStyleBackColor = true;
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(8, 175);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(408, 16);
			this.label2.TabIndex = 7;
			this.label2.Text = "Suggest only";
			// 
			// chkIncludeFragments
			// 
			this.chkIncludeFragments.Location = new System.Drawing.Point(24, 138);
			this.chkIncludeFragments.Name = "chkIncludeFragments";
			this.chkIncludeFragments.Size = new System.Drawing.Size(392, 20);
			this.chkIncludeFragments.TabIndex = 5;
			this.chkIncludeFragments.Text = "&Fragments from TMs and corpora";
			this.chkIncludeFragments.UseVisualStyleBackColor = true;
			// 
			// chkIncludeATHits
			// 
			this.chkIncludeATHits.Location = new System.Drawing.Point(24, 112);
			this.chkIncludeATHits.Name = "chkIncludeATHits";
			this.chkIncludeATHits.Size = new System.Drawing.Size(392, 20);
			this.chkIncludeATHits.TabIndex = 4;
			this.chkIncludeATHits.Text = "&Auto-translatables";
			this.chkIncludeATHits.UseVisualStyleBackColor = true;
			// 
			// chkIncludeNumberHits
			// 
			this.chkIncludeNumberHits.Location = new System.Drawing.Point(24, 88);
			this.chkIncludeNumberHits.Name = "chkIncludeNumberHits";
			this.chkIncludeNumberHits.Size = new System.Drawing.Size(392, 20);
			this.chkIncludeNumberHits.TabIndex = 3;
			this.chkIncludeNumberHits.Text = "N&umbers";
			this.chkIncludeNumberHits.UseVisualStyleBackColor = true;
			// 
			// chkIncludeNTHits
			// 
			this.chkIncludeNTHits.Location = new System.Drawing.Point(24, 64);
			this.chkIncludeNTHits.Name = "chkIncludeNTHits";
			this.chkIncludeNTHits.Size = new System.Drawing.Size(392, 20);
			this.chkIncludeNTHits.TabIndex = 2;
			this.chkIncludeNTHits.Text = "&Non-translatables";
			this.chkIncludeNTHits.UseVisualStyleBackColor = true;
			// 
			// chkIncludeTBHits
			// 
			this.chkIncludeTBHits.Location = new System.Drawing.Point(24, 40);
			this.chkIncludeTBHits.Name = "chkIncludeTBHits";
			this.chkIncludeTBHits.Size = new System.Drawing.Size(392, 20);
			this.chkIncludeTBHits.TabIndex = 1;
			this.chkIncludeTBHits.Text = "&Terms";
			this.chkIncludeTBHits.UseVisualStyleBackColor = true;
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(8, 20);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(408, 16);
			this.label1.TabIndex = 0;
			this.label1.Text = "Matches to include";
			// 
			// chkDontCapitalize
			// 
			this.chkDontCapitalize.Location = new System.Drawing.Point(8, 300);
			this.chkDontCapitalize.Name = "chkDontCapitalize";
			this.chkDontCapitalize.Size = new System.Drawing.Size(408, 20);
			this.chkDontCapitalize.TabIndex = 15;
			this.chkDontCapitalize.Text = "Do not &change the case of terms";
			this.chkDontCapitalize.UseVisualStyleBackColor = true;
			// 
			// FragAssSettingsControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.groupBox1);
			this.Name = "FragAssSettingsControl";
			this.Size = new System.Drawing.Size(428, 326);
			this.groupBox1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.numMinCoverage)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion
		#endregion
	}
}
