/*
 * Settings page with two tabs. The first tab edits the longest-substring-concordance lookup
 * options held by LookupSettings.Instance, and the second hosts a FragAssSettingsControl for
 * fragment assembly settings. onInit copies the stored values into the controls and subscribes to
 * the child's change event. onApply reads the controls back, saves the lookup settings and hands
 * the child's settings to TheFragmentAssemblySettings. Every edit handler calls setChanged, and
 * toggling the lookup check box enables or disables the six option controls through
 * UpdateControlStates.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using RentaZo.Controls.Application.UserSettings;
using RentaZo.Utils.Gui.CommonControls;

namespace RentaZo.Project.GlobalSettings
{
	[DesignerCategory("UserControl")]
	public class AdvancedLookupSettingsControl : RentaZo.Controls.ConfigPageBase2
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;		
		private System.Windows.Forms.GroupBox groupLSC;
		private System.Windows.Forms.CheckBox cbLookupLSC;
		private RentaZo.Utils.Gui.CommonControls.HorizontalLine horizontalLine1;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.CheckBox cbShowShortFragments;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.CheckBox cbShowRareFragments;
		private System.Windows.Forms.NumericUpDown numMinHitCount;
		private System.Windows.Forms.NumericUpDown numMinLengthAlfaChars;
		private System.Windows.Forms.NumericUpDown numMinLengthWords;
		private System.Windows.Forms.NumericUpDown numMinLengthAsianChars;
		private System.Windows.Forms.TabControl tbAdvancedLookup;
		private System.Windows.Forms.TabPage tbpgLSC;
		private System.Windows.Forms.TabPage tbpgFragAss;
		/// <summary>
		/// Fragment assembly editor on the second tab; its ControlChanged event is wired in onInit
		/// rather than in the designer code.
		/// </summary>
		private FragAssSettingsControl fragAssSettingsControl;

		public AdvancedLookupSettingsControl()
		{
			//
			// Required for Windows Form Designer support
			//
			this.InitializeComponent();
			// Runs after InitializeComponent so that the child controls it sets texts on already
			// exist.
			RentaZo.Controls.ControlLocalizer.Instance.SetAllTexts( System.Reflection.Assembly.GetExecutingAssembly(), this);
		}
		
		#region ConfigPageBase2 overrides
		protected override bool onInit()
		{
			LSCOptions lscOptions = LookupSettings.Instance.LSCOptions;
			cbLookupLSC.Checked = LookupSettings.Instance.PerformLSCLookup;
			// NumericUpDown.Value throws when the value falls outside Minimum to Maximum. The
			// designer sets minimums of 1, 2, 10 and 2 and leaves Maximum at its default, so
			// stored options must fit; for example, a MinLengthAlfaChars of 5 would throw here.
			numMinHitCount.Value = lscOptions.MinHitCount;
			cbShowShortFragments.Checked = lscOptions.ShowShortFragments;
			cbShowRareFragments.Checked = lscOptions.ShowRareFragments;
			numMinLengthWords.Value = lscOptions.MinLengthWords;
			numMinLengthAlfaChars.Value = lscOptions.MinLengthAlfaChars;
			numMinLengthAsianChars.Value = lscOptions.MinLengthAsianChars;

			fragAssSettingsControl.SetSettings(RentaZo.Controls.Application.UserSettings.TheFragmentAssemblySettings.GetSettings());
			fragAssSettingsControl.ControlChanged += new FragAssSettingsControl.ControlChangedHandler(fragAssSettingsControl1_ControlChanged);
			
			// Needed after loading because assigning Checked its current value raises no
			// CheckedChanged. If PerformLSCLookup is false, the box stays unchecked, the handler
			// never runs, and the option controls would stay enabled.
			UpdateControlStates();
			return true;
		}

		protected override bool onApply()
		{
			// A fresh LSCOptions is filled from the controls and assigned back whole, rather than
			// editing the stored instance field by field.
			LSCOptions lsc = new LSCOptions();				
			LookupSettings.Instance.PerformLSCLookup = cbLookupLSC.Checked;
			// The cast loses nothing because DecimalPlaces keeps its default of zero, so the
			// controls hold only whole numbers.
			lsc.MinHitCount = (int)numMinHitCount.Value;
			lsc.ShowShortFragments = cbShowShortFragments.Checked;
			lsc.ShowRareFragments = cbShowRareFragments.Checked;
			lsc.MinLengthWords = (int)numMinLengthWords.Value;
			lsc.MinLengthAlfaChars = (int)numMinLengthAlfaChars.Value;
			lsc.MinLengthAsianChars = (int)numMinLengthAsianChars.Value;
			LookupSettings.Instance.LSCOptions = lsc;
			// Save persists only the lookup settings; the fragment assembly settings go out
			// afterwards through their own SetSettings call.
			LookupSettings.Instance.Save();

			RentaZo.Controls.Application.UserSettings.TheFragmentAssemblySettings.SetSettings(fragAssSettingsControl.GetSettings());

			return true;
		}
		#endregion
		
		/// <summary>
		/// Disabled controls keep their values, and onApply still writes them; only
		/// PerformLSCLookup switches the lookup itself.
		/// </summary>
		private void UpdateControlStates()
		{
			this.numMinHitCount.Enabled = this.cbLookupLSC.Checked;
			this.cbShowShortFragments.Enabled = this.cbLookupLSC.Checked;
			this.cbShowRareFragments.Enabled = this.cbLookupLSC.Checked;
			this.numMinLengthWords.Enabled = this.cbLookupLSC.Checked;
			this.numMinLengthAlfaChars.Enabled = this.cbLookupLSC.Checked;
			this.numMinLengthAsianChars.Enabled = this.cbLookupLSC.Checked;
		}
		
		#region Event handlers
		private void cbLookupLSC_CheckedChanged(object sender, System.EventArgs e)
		{
			UpdateControlStates();
			setChanged();
		}
		
		private void numMinHitCount_ValueChanged(object sender, System.EventArgs e)
		{
			setChanged();
		}

		private void cbShowShortFragments_CheckedChanged(object sender, System.EventArgs e)
		{
			setChanged();
		}

		private void cbShowRareFragments_CheckedChanged(object sender, System.EventArgs e)
		{
			setChanged();
		}

		private void numMinLengthWords_ValueChanged(object sender, System.EventArgs e)
		{
			setChanged();
		}

		private void numMinLengthAlfaChars_ValueChanged(object sender, System.EventArgs e)
		{
			setChanged();
		}

		private void numMinLengthAsianChars_ValueChanged(object sender, System.EventArgs e)
		{
			setChanged();
		}

		/// <summary>
		/// Routes the child's parameterless event into this page's change tracking, so edits on the
		/// fragment tab also mark the page as changed.
		/// </summary>
		private void fragAssSettingsControl1_ControlChanged()
		{
			this.setChanged();
		}
		#endregion

		#region Dispose
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion
		
		#region Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.groupLSC = new System.Windows.Forms.GroupBox();
			this.numMinLengthAsianChars = new System.Windows.Forms.NumericUpDown();
			this.numMinLengthAlfaChars = new System.Windows.Forms.NumericUpDown();
			this.numMinLengthWords = new System.Windows.Forms.NumericUpDown();
			this.numMinHitCount = new System.Windows.Forms.NumericUpDown();
			this.cbShowRareFragments = new System.Windows.Forms.CheckBox();
			this.label7 = new System.Windows.Forms.Label();
			this.label6 = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.cbShowShortFragments = new System.Windows.Forms.CheckBox();
			this.horizontalLine1 = new RentaZo.Utils.Gui.CommonControls.HorizontalLine();
			this.cbLookupLSC = new System.Windows.Forms.CheckBox();
			this.tbAdvancedLookup = new System.Windows.Forms.TabControl();
			this.tbpgLSC = new System.Windows.Forms.TabPage();
			this.tbpgFragAss = new System.Windows.Forms.TabPage();
			this.fragAssSettingsControl = new RentaZo.Project.GlobalSettings.FragAssSettingsControl();
			this.groupLSC.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.numMinLengthAsianChars)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numMinLengthAlfaChars)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numMinLengthWords)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numMinHitCount)).BeginInit();
			this.tbAdvancedLookup.SuspendLayout();
			this.tbpgLSC.SuspendLayout();
			this.tbpgFragAss.SuspendLayout();
			this.SuspendLayout();
			// 
			// groupLSC
			// 
			this.groupLSC.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.groupLSC.Controls.Add(this.numMinLengthAsianChars);
			this.groupLSC.Controls.Add(this.numMinLengthAlfaChars);
			this.groupLSC.Controls.Add(this.numMinLengthWords);
			this.groupLSC.Controls.Add(this.numMinHitCount);
			this.groupLSC.Controls.Add(this.cbShowRareFragments);
			this.groupLSC.Controls.Add(this.label7);
			this.groupLSC.Controls.Add(this.label6);
			this.groupLSC.Controls.Add(this.label5);
			this.groupLSC.Controls.Add(this.label4);
			this.groupLSC.Controls.Add(this.label3);
			this.groupLSC.Controls.Add(this.label2);
			this.groupLSC.Controls.Add(this.label1);
			this.groupLSC.Controls.Add(this.cbShowShortFragments);
			this.groupLSC.Controls.Add(this.horizontalLine1);
			this.groupLSC.Controls.Add(this.cbLookupLSC);
			this.groupLSC.Location = new System.Drawing.Point(4, 4);
			this.groupLSC.Name = "groupLSC";
			this.groupLSC.Size = new System.Drawing.Size(428, 308);
			this.groupLSC.TabIndex = 0;
			this.groupLSC.TabStop = false;
			this.groupLSC.Text = "Longest Substring Concordance (LSC)";
			// 
			// numMinLengthAsianChars
			// 
			this.numMinLengthAsianChars.Location = new System.Drawing.Point(336, 224);
			this.numMinLengthAsianChars.Minimum = new System.Decimal(new int[] {
																				   2,
																				   0,
																				   0,
																				   0});
			this.numMinLengthAsianChars.Name = "numMinLengthAsianChars";
			this.numMinLengthAsianChars.Size = new System.Drawing.Size(56, 20);
			this.numMinLengthAsianChars.TabIndex = 14;
			this.numMinLengthAsianChars.Value = new System.Decimal(new int[] {
																				 4,
																				 0,
																				 0,
																				 0});
			this.numMinLengthAsianChars.ValueChanged += new System.EventHandler(this.numMinLengthAsianChars_ValueChanged);
			// 
			// numMinLengthAlfaChars
			// 
			this.numMinLengthAlfaChars.Location = new System.Drawing.Point(336, 180);
			this.numMinLengthAlfaChars.Minimum = new System.Decimal(new int[] {
																				  10,
																				  0,
																				  0,
																				  0});
			this.numMinLengthAlfaChars.Name = "numMinLengthAlfaChars";
			this.numMinLengthAlfaChars.Size = new System.Drawing.Size(56, 20);
			this.numMinLengthAlfaChars.TabIndex = 11;
			this.numMinLengthAlfaChars.Value = new System.Decimal(new int[] {
																				10,
																				0,
																				0,
																				0});
			this.numMinLengthAlfaChars.ValueChanged += new System.EventHandler(this.numMinLengthAlfaChars_ValueChanged);
			// 
			// numMinLengthWords
			// 
			this.numMinLengthWords.Location = new System.Drawing.Point(336, 156);
			this.numMinLengthWords.Minimum = new System.Decimal(new int[] {
																			  2,
																			  0,
																			  0,
																			  0});
			this.numMinLengthWords.Name = "numMinLengthWords";
			this.numMinLengthWords.Size = new System.Drawing.Size(56, 20);
			this.numMinLengthWords.TabIndex = 9;
			this.numMinLengthWords.Value = new System.Decimal(new int[] {
																			2,
																			0,
																			0,
																			0});
			this.numMinLengthWords.ValueChanged += new System.EventHandler(this.numMinLengthWords_ValueChanged);
			// 
			// numMinHitCount
			// 
			this.numMinHitCount.Location = new System.Drawing.Point(336, 72);
			this.numMinHitCount.Minimum = new System.Decimal(new int[] {
																		   1,
																		   0,
																		   0,
																		   0});
			this.numMinHitCount.Name = "numMinHitCount";
			this.numMinHitCount.Size = new System.Drawing.Size(56, 20);
			this.numMinHitCount.TabIndex = 4;
			this.numMinHitCount.Value = new System.Decimal(new int[] {
																		 1,
																		 0,
																		 0,
																		 0});
			this.numMinHitCount.ValueChanged += new System.EventHandler(this.numMinHitCount_ValueChanged);
			// 
			// cbShowRareFragments
			// 
			this.cbShowRareFragments.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.cbShowRareFragments.Location = new System.Drawing.Point(12, 116);
			this.cbShowRareFragments.Name = "cbShowRareFragments";
			this.cbShowRareFragments.Size = new System.Drawing.Size(408, 20);
			this.cbShowRareFragments.TabIndex = 6;
			this.cbShowRareFragments.Text = "Show rare frag&ments";
			this.cbShowRareFragments.UseVisualStyleBackColor = true;
			this.cbShowRareFragments.CheckedChanged += new System.EventHandler(this.cbShowRareFragments_CheckedChanged);
			// 
			// label7
			// 
			this.label7.Location = new System.Drawing.Point(8, 72);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(328, 20);
			this.label7.TabIndex = 3;
			this.label7.Text = "Minimum number of concordance hits";
			// 
			// label6
			// 
			this.label6.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(238)));
			this.label6.Location = new System.Drawing.Point(8, 52);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(328, 20);
			this.label6.TabIndex = 2;
			this.label6.Text = "General";
			// 
			// label5
			// 
			this.label5.Location = new System.Drawing.Point(8, 228);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(328, 20);
			this.label5.TabIndex = 13;
			this.label5.Text = "Minimum length in A&sian characters";
			// 
			// label4
			// 
			this.label4.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(238)));
			this.label4.Location = new System.Drawing.Point(8, 208);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(328, 20);
			this.label4.TabIndex = 12;
			this.label4.Text = "Chinese and Japanese";
			// 
			// label3
			// 
			this.label3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(238)));
			this.label3.Location = new System.Drawing.Point(8, 140);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(328, 20);
			this.label3.TabIndex = 7;
			this.label3.Text = "Alphabetical languages and Korean";
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(8, 184);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(328, 20);
			this.label2.TabIndex = 10;
			this.label2.Text = "Minimum length in cha&racters";
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(8, 160);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(328, 20);
			this.label1.TabIndex = 8;
			this.label1.Text = "Minimum length in &words";
			// 
			// cbShowShortFragments
			// 
			this.cbShowShortFragments.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.cbShowShortFragments.Location = new System.Drawing.Point(12, 92);
			this.cbShowShortFragments.Name = "cbShowShortFragments";
			this.cbShowShortFragments.Size = new System.Drawing.Size(408, 20);
			this.cbShowShortFragments.TabIndex = 5;
			this.cbShowShortFragments.Text = "Show s&hort fragments";
			this.cbShowShortFragments.UseVisualStyleBackColor = true;
			this.cbShowShortFragments.CheckedChanged += new System.EventHandler(this.cbShowShortFragments_CheckedChanged);
			// 
			// horizontalLine1
			// 
			this.horizontalLine1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.horizontalLine1.Location = new System.Drawing.Point(8, 44);
			this.horizontalLine1.Name = "horizontalLine1";
			this.horizontalLine1.Size = new System.Drawing.Size(412, 8);
			this.horizontalLine1.TabIndex = 1;
			// 
			// cbLookupLSC
			// 
			this.cbLookupLSC.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.cbLookupLSC.Location = new System.Drawing.Point(12, 20);
			this.cbLookupLSC.Name = "cbLookupLSC";
			this.cbLookupLSC.Size = new System.Drawing.Size(408, 20);
			this.cbLookupLSC.TabIndex = 0;
			this.cbLookupLSC.Text = "&Perform LSC lookup";
			this.cbLookupLSC.UseVisualStyleBackColor = true;
			this.cbLookupLSC.CheckedChanged += new System.EventHandler(this.cbLookupLSC_CheckedChanged);
			// 
			// tbAdvancedLookup
			// 
			this.tbAdvancedLookup.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.tbAdvancedLookup.Controls.Add(this.tbpgLSC);
			this.tbAdvancedLookup.Controls.Add(this.tbpgFragAss);
			this.tbAdvancedLookup.Location = new System.Drawing.Point(0, 0);
			this.tbAdvancedLookup.Name = "tbAdvancedLookup";
			this.tbAdvancedLookup.SelectedIndex = 0;
			this.tbAdvancedLookup.Size = new System.Drawing.Size(444, 400);
			this.tbAdvancedLookup.TabIndex = 2;
			// 
			// tbpgLSC
			// 
			this.tbpgLSC.Controls.Add(this.groupLSC);
			this.tbpgLSC.Location = new System.Drawing.Point(4, 22);
			this.tbpgLSC.Name = "tbpgLSC";
			this.tbpgLSC.Padding = new System.Windows.Forms.Padding(3);
			this.tbpgLSC.Size = new System.Drawing.Size(436, 374);
			this.tbpgLSC.TabIndex = 0;
			this.tbpgLSC.Text = "Subsegment leverage";
			this.tbpgLSC.UseVisualStyleBackColor = true;
			// 
			// tbpgFragAss
			// 
			this.tbpgFragAss.Controls.Add(this.fragAssSettingsControl);
			this.tbpgFragAss.Location = new System.Drawing.Point(4, 22);
			this.tbpgFragAss.Name = "tbpgFragAss";
			this.tbpgFragAss.Padding = new System.Windows.Forms.Padding(3);
			this.tbpgFragAss.Size = new System.Drawing.Size(436, 374);
			this.tbpgFragAss.TabIndex = 1;
			this.tbpgFragAss.Text = "Fragment assembly settings";
			this.tbpgFragAss.UseVisualStyleBackColor = true;
			// 
			// fragAssSettingsControl
			// 
			this.fragAssSettingsControl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.fragAssSettingsControl.Location = new System.Drawing.Point(4, 4);
			this.fragAssSettingsControl.Name = "fragAssSettingsControl";
			this.fragAssSettingsControl.Size = new System.Drawing.Size(428, 338);
			this.fragAssSettingsControl.TabIndex = 0;
			// 
			// AdvancedLookupSettingsControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.tbAdvancedLookup);
			this.Name = "AdvancedLookupSettingsControl";
			this.Size = new System.Drawing.Size(447, 344);
			this.groupLSC.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.numMinLengthAsianChars)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numMinLengthAlfaChars)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numMinLengthWords)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numMinHitCount)).EndInit();
			this.tbAdvancedLookup.ResumeLayout(false);
			this.tbpgLSC.ResumeLayout(false);
			this.tbpgFragAss.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
	}
}
