/*
 * Options page that loads the LSC lookup preferences from the shared user application data into
 * check boxes and numeric fields, and writes them back when the page is applied. onInit copies
 * each stored value into its control and then sets which controls are enabled; onApply builds a
 * new options object from the controls and stores it in one assignment. Every control's change
 * handler calls setChanged so the base page knows there are pending edits, and the lookup check
 * box also re-runs the enable logic.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.Common.Application;
using RentaZo.Common.Localizer;
using RentaZo.Utils.Gui.CommonControls;
using LSCOptions = RentaZo.CoreStructures.LSCOptions;

namespace RentaZo.Project.GlobalSettings {
	/// <summary>
	/// Client-side Options page for editing LSC related preferences.
	/// </summary>
	[DesignerCategory("UserControl")]
	[RentaZoLocalized]
	public class LSCOptionsControl : RentaZo.Controls.ConfigPageBase2 {
		#region Designer variables
		private System.ComponentModel.IContainer components = null;

		private GroupBox groupLSC;
		private CheckBox cbLookupLSC;
		private Label label1;
		private HorizontalLine horizontalLine1;
		private CheckBox cbShowShortFragments;
		private NumericUpDown numMinHitCount;
		private Label label3;
		private Label label2;
		private Label label5;
		private Label label4;
		private Label label7;
		private Label label6;
		private CheckBox cbShowRareFragments;
		private NumericUpDown numMinLengthAlfaChars;
		private NumericUpDown numMinLengthWords;
		private NumericUpDown numMinLengthAsianChars;
		#endregion

		#region Constructor and setup methods
		/// <summary>
		/// Constructor. Calls the designer's initialization methods.
		/// </summary>
		public LSCOptionsControl() {
			InitializeComponent();
			ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(),
				this);
		}
		#endregion

		#region ConfigPageBase2 overrides and event handlers
		/// <summary>
		/// Called when the page needs to be initialized from the settings.
		/// </summary>
		/// <returns>True if the page could be initialized successfully.</returns>
		protected override bool onInit() {
			LSCOptions lscOptions = UserApplicationData.Instance.LSCOptions;
			cbLookupLSC.Checked = UserApplicationData.Instance.PerformLSCLookup;
			// NumericUpDown throws ArgumentOutOfRangeException when Value falls outside
			// Minimum..Maximum, so a stored value below the designer minimums (1, 2, 10 and 4) or
			// above the default Maximum of 100 makes this load fail.
			numMinHitCount.Value = (decimal) lscOptions.MinHitCount;
			cbShowShortFragments.Checked = lscOptions.ShowShortFragments;
			cbShowRareFragments.Checked = lscOptions.ShowRareFragments;
			numMinLengthWords.Value = (decimal) lscOptions.MinLengthWords;
			numMinLengthAlfaChars.Value = (decimal) lscOptions.MinLengthAlfaChars;
			numMinLengthAsianChars.Value = (decimal) lscOptions.MinLengthAsianChars;

			// Called explicitly because setting Checked only raises CheckedChanged when the value
			// differs; a stored false on the unchecked default would otherwise leave the dependent
			// controls enabled.
			this.UpdateControlStates();

			return true;
		}

		/// <summary>
		/// Called when the user wants to save the changes on the page.
		/// </summary>
		/// <returns>True if the page's data could be saved.</returns>
		protected override bool onApply() {
			LSCOptions lscOptions = new LSCOptions();
			UserApplicationData.Instance.PerformLSCLookup = cbLookupLSC.Checked;
			// The decimal casts drop any fraction, but with the default of zero decimal places the
			// controls only hold whole numbers.
			lscOptions.MinHitCount = (int) numMinHitCount.Value;
			lscOptions.ShowShortFragments = cbShowShortFragments.Checked;
			lscOptions.ShowRareFragments = cbShowRareFragments.Checked;
			lscOptions.MinLengthWords = (int) numMinLengthWords.Value;
			lscOptions.MinLengthAlfaChars = (int) numMinLengthAlfaChars.Value;
			lscOptions.MinLengthAsianChars = (int) numMinLengthAsianChars.Value;
			UserApplicationData.Instance.LSCOptions = lscOptions;

			return true;
		}
		#endregion

		/// <summary>
		/// The lookup check box governs all six dependent controls; disabled controls still keep
		/// their values, and onApply saves them either way.
		/// </summary>
		private void UpdateControlStates() {
			numMinHitCount.Enabled = cbLookupLSC.Checked;
			cbShowShortFragments.Enabled = cbLookupLSC.Checked;
			cbShowRareFragments.Enabled = cbLookupLSC.Checked;
			numMinLengthWords.Enabled = cbLookupLSC.Checked;
			numMinLengthAlfaChars.Enabled = cbLookupLSC.Checked;
			numMinLengthAsianChars.Enabled = cbLookupLSC.Checked;
		}

		#region Event handlers
		private void cbLookupLSC_CheckedChanged(object sender, EventArgs e) {
			this.UpdateControlStates();
			// Setting control values in onInit raises these handlers too, so setChanged also runs
			// while the page is loading.
			this.setChanged();
		}

		private void numMinHitCount_ValueChanged(object sender, EventArgs e) {
			this.setChanged();
		}

		private void cbShowShortFragments_CheckedChanged(object sender, EventArgs e) {
			this.setChanged();
		}

		private void cbShowRareFragments_CheckedChanged(object sender, EventArgs e) {
			this.setChanged();
		}

		private void numMinLengthWords_ValueChanged(object sender, EventArgs e) {
			this.setChanged();
		}

		private void numMinLengthAlfaChars_ValueChanged(object sender, EventArgs e) {
			this.setChanged();
		}

		private void numMinLengthAsianChars_ValueChanged(object sender, EventArgs e) {
			this.setChanged();
		}
		#endregion

		#region Clean-up methods
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing) {
			if( disposing && components != null ) {
				components.Dispose();
			}

			base.Dispose(disposing);
		}

		#endregion

		#region Designer generated code
		/// <summary>
		/// This method is required for Windows.Forms Designer support.
		/// Do not change the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			groupLSC = new GroupBox();
			numMinLengthAsianChars = new NumericUpDown();
			numMinLengthAlfaChars = new NumericUpDown();
			numMinLengthWords = new NumericUpDown();
			numMinHitCount = new NumericUpDown();
			cbShowRareFragments = new CheckBox();
			label7 = new Label();
			label6 = new Label();
			label5 = new Label();
			label4 = new Label();
			label3 = new Label();
			label2 = new Label();
			label1 = new Label();
			cbShowShortFragments = new CheckBox();
			horizontalLine1 = new HorizontalLine();
			cbLookupLSC = new CheckBox();
			groupLSC.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(numMinLengthAsianChars)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(numMinLengthAlfaChars)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(numMinLengthWords)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(numMinHitCount)).BeginInit();
			this.SuspendLayout();
			// 
			// groupLSC
			// 
			groupLSC.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) 
				| AnchorStyles.Right)));
			groupLSC.Controls.Add(numMinLengthAsianChars);
			groupLSC.Controls.Add(numMinLengthAlfaChars);
			groupLSC.Controls.Add(numMinLengthWords);
			groupLSC.Controls.Add(numMinHitCount);
			groupLSC.Controls.Add(cbShowRareFragments);
			groupLSC.Controls.Add(label7);
			groupLSC.Controls.Add(label6);
			groupLSC.Controls.Add(label5);
			groupLSC.Controls.Add(label4);
			groupLSC.Controls.Add(label3);
			groupLSC.Controls.Add(label2);
			groupLSC.Controls.Add(label1);
			groupLSC.Controls.Add(cbShowShortFragments);
			groupLSC.Controls.Add(horizontalLine1);
			groupLSC.Controls.Add(cbLookupLSC);
			groupLSC.Location = new System.Drawing.Point(4, 4);
			groupLSC.Name = "groupLSC";
			groupLSC.Size = new System.Drawing.Size(604, 252);
			groupLSC.TabIndex = 0;
			groupLSC.TabStop = false;
			groupLSC.Text = "Longest Substring Concordance (LSC)";
			// 
			// numMinLengthAsianChars
			// 
			numMinLengthAsianChars.Location = new System.Drawing.Point(336, 224);
			numMinLengthAsianChars.Minimum = new decimal(new int[] {
                                                    4,
                                                    0,
                                                    0,
                                                    0});
			numMinLengthAsianChars.Name = "numMinLengthAsianChars";
			numMinLengthAsianChars.Size = new System.Drawing.Size(56, 20);
			numMinLengthAsianChars.TabIndex = 14;
			numMinLengthAsianChars.Value = new decimal(new int[] {
                                                  4,
                                                  0,
                                                  0,
                                                  0});
			numMinLengthAsianChars.ValueChanged += new EventHandler(this.numMinLengthAsianChars_ValueChanged);
			// 
			// numMinLengthAlfaChars
			// 
			numMinLengthAlfaChars.Location = new System.Drawing.Point(336, 180);
			numMinLengthAlfaChars.Minimum = new decimal(new int[] {
                                                   10,
                                                   0,
                                                   0,
                                                   0});
			numMinLengthAlfaChars.Name = "numMinLengthAlfaChars";
			numMinLengthAlfaChars.Size = new System.Drawing.Size(56, 20);
			numMinLengthAlfaChars.TabIndex = 11;
			numMinLengthAlfaChars.Value = new decimal(new int[] {
                                                 10,
                                                 0,
                                                 0,
                                                 0});
			numMinLengthAlfaChars.ValueChanged += new EventHandler(this.numMinLengthAlfaChars_ValueChanged);
			// 
			// numMinLengthWords
			// 
			numMinLengthWords.Location = new System.Drawing.Point(336, 156);
			numMinLengthWords.Minimum = new decimal(new int[] {
                                               2,
                                               0,
                                               0,
                                               0});
			numMinLengthWords.Name = "numMinLengthWords";
			numMinLengthWords.Size = new System.Drawing.Size(56, 20);
			numMinLengthWords.TabIndex = 9;
			numMinLengthWords.Value = new decimal(new int[] {
                                             2,
                                             0,
                                             0,
                                             0});
			numMinLengthWords.ValueChanged += new EventHandler(this.numMinLengthWords_ValueChanged);
			// 
			// numMinHitCount
			// 
			numMinHitCount.Location = new System.Drawing.Point(336, 72);
			numMinHitCount.Minimum = new decimal(new int[] {
                                            1,
                                            0,
                                            0,
                                            0});
			numMinHitCount.Name = "numMinHitCount";
			numMinHitCount.Size = new System.Drawing.Size(56, 20);
			numMinHitCount.TabIndex = 4;
			numMinHitCount.Value = new decimal(new int[] {
                                          1,
                                          0,
                                          0,
                                          0});
			numMinHitCount.ValueChanged += new EventHandler(this.numMinHitCount_ValueChanged);
			// 
			// cbShowRareFragments
			// 
			cbShowRareFragments.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) 
				| AnchorStyles.Right)));
			cbShowRareFragments.Location = new System.Drawing.Point(12, 116);
			cbShowRareFragments.Name = "cbShowRareFragments";
			cbShowRareFragments.Size = new System.Drawing.Size(584, 20);
			cbShowRareFragments.TabIndex = 6;
			cbShowRareFragments.Text = "Show rare frag&ments";
			cbShowRareFragments.UseVisualStyleBackColor = true;
			cbShowRareFragments.CheckedChanged += new EventHandler(this.cbShowRareFragments_CheckedChanged);
			// 
			// label7
			// 
			label7.Location = new System.Drawing.Point(8, 72);
			label7.Name = "label7";
			label7.Size = new System.Drawing.Size(328, 20);
			label7.TabIndex = 3;
			label7.Text = "Minimum number of concordance hits";
			// 
			// label6
			// 
			label6.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F,
			                                      System.Drawing.FontStyle.Bold,
			                                      System.Drawing.GraphicsUnit.Point,
			                                      ((byte)(238)));
			label6.Location = new System.Drawing.Point(8, 52);
			label6.Name = "label6";
			label6.Size = new System.Drawing.Size(328, 20);
			label6.TabIndex = 2;
			label6.Text = "General";
			// 
			// label5
			// 
			label5.Location = new System.Drawing.Point(8, 228);
			label5.Name = "label5";
			label5.Size = new System.Drawing.Size(328, 20);
			label5.TabIndex = 13;
			label5.Text = "Minimum length in A&sian characters";
			// 
			// label4
			// 
			label4.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F,
			                                      System.Drawing.FontStyle.Bold,
			                                      System.Drawing.GraphicsUnit.Point,
			                                      ((byte)(238)));
			label4.Location = new System.Drawing.Point(8, 208);
			label4.Name = "label4";
			label4.Size = new System.Drawing.Size(328, 20);
			label4.TabIndex = 12;
			label4.Text = "Chinese and Japanese";
			// 
			// label3
			// 
			label3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F,
			                                      System.Drawing.FontStyle.Bold,
			                                      System.Drawing.GraphicsUnit.Point,
			                                      ((byte)(238)));
			label3.Location = new System.Drawing.Point(8, 140);
			label3.Name = "label3";
			label3.Size = new System.Drawing.Size(328, 20);
			label3.TabIndex = 7;
			label3.Text = "Alphabetical languages and Korean";
			// 
			// label2
			// 
			label2.Location = new System.Drawing.Point(8, 184);
			label2.Name = "label2";
			label2.Size = new System.Drawing.Size(328, 20);
			label2.TabIndex = 10;
			label2.Text = "Minimum length in cha&racters";
			// 
			// label1
			// 
			label1.Location = new System.Drawing.Point(8, 160);
			label1.Name = "label1";
			label1.Size = new System.Drawing.Size(328, 20);
			label1.TabIndex = 8;
			label1.Text = "Minimum length in &words";
			// 
			// cbShowShortFragments
			// 
			cbShowShortFragments.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) 
				| AnchorStyles.Right)));
			cbShowShortFragments.Location = new System.Drawing.Point(12, 92);
			cbShowShortFragments.Name = "cbShowShortFragments";
			cbShowShortFragments.Size = new System.Drawing.Size(584, 20);
			cbShowShortFragments.TabIndex = 5;
			cbShowShortFragments.Text = "Show s&hort fragments";
			cbShowShortFragments.UseVisualStyleBackColor = true;
			cbShowShortFragments.CheckedChanged += new EventHandler(this.cbShowShortFragments_CheckedChanged);
			// 
			// horizontalLine1
			// 
			horizontalLine1.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) 
				| AnchorStyles.Right)));
			horizontalLine1.Location = new System.Drawing.Point(8, 44);
			horizontalLine1.Name = "horizontalLine1";
			horizontalLine1.Size = new System.Drawing.Size(588, 8);
			horizontalLine1.TabIndex = 1;
			// 
			// cbLookupLSC
			// 
			cbLookupLSC.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) 
				| AnchorStyles.Right)));
			cbLookupLSC.Location = new System.Drawing.Point(12, 20);
			cbLookupLSC.Name = "cbLookupLSC";
			cbLookupLSC.Size = new System.Drawing.Size(584, 20);
			cbLookupLSC.TabIndex = 0;
			cbLookupLSC.Text = "&Perform LSC lookup";
			cbLookupLSC.UseVisualStyleBackColor = true;
			cbLookupLSC.CheckedChanged += new EventHandler(this.cbLookupLSC_CheckedChanged);
			// 
			// LSCOptionsControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add(groupLSC);
			this.Name = "LSCOptionsControl";
			this.Size = new System.Drawing.Size(616, 264);
			groupLSC.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(numMinLengthAsianChars)).EndInit();
			((System.ComponentModel.ISupportInitialize)(numMinLengthAlfaChars)).EndInit();
			((System.ComponentModel.ISupportInitialize)(numMinLengthWords)).EndInit();
			((System.ComponentModel.ISupportInitialize)(numMinHitCount)).EndInit();
			this.ResumeLayout(false);
		}
		#endregion
	}
}
