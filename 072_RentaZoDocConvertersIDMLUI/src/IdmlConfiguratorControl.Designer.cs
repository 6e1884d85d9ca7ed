#region

using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

#endregion

namespace RentaZo.DocConverters.IDML.UI
{
	partial class IdmlConfiguratorControl
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private IContainer components = null;

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.gbMasterPages = new System.Windows.Forms.GroupBox();
			this.checkedListInvisibleMasters = new System.Windows.Forms.CheckedListBox();
			this.cbImportInvisibleMasters = new System.Windows.Forms.CheckBox();
			this.cbImportMasters = new System.Windows.Forms.CheckBox();
			this.gbLayers = new System.Windows.Forms.GroupBox();
			this.checkedListInvisibleLayers = new System.Windows.Forms.CheckedListBox();
			this.cbImportInvisibleLayers = new System.Windows.Forms.CheckBox();
			this.cbImportHiddenConditionalText = new System.Windows.Forms.CheckBox();
			this.tabControl1 = new System.Windows.Forms.TabControl();
			this.tpImportedContent = new System.Windows.Forms.TabPage();
			this.gbInvisiblePageItems = new System.Windows.Forms.GroupBox();
			this.altTextCbx = new System.Windows.Forms.CheckBox();
			this.cbInvisiblePageItems = new System.Windows.Forms.CheckBox();
			this.gbReferencesAndVariables = new System.Windows.Forms.GroupBox();
			this.cbImportCrossReferences = new System.Windows.Forms.CheckBox();
			this.cbImportTextVariables = new System.Windows.Forms.CheckBox();
			this.gbPageItems = new System.Windows.Forms.GroupBox();
			this.cbOrderPageItems = new System.Windows.Forms.CheckBox();
			this.tpFormattingAndChars = new System.Windows.Forms.TabPage();
			this.gbFormatingMaintanence = new System.Windows.Forms.GroupBox();
			this.cLeading = new System.Windows.Forms.CheckBox();
			this.cbVerticalScale = new System.Windows.Forms.CheckBox();
			this.cbTracking = new System.Windows.Forms.CheckBox();
			this.cbSemiboldAsBold = new System.Windows.Forms.CheckBox();
			this.cbBaselineShifting = new System.Windows.Forms.CheckBox();
			this.cbKerning = new System.Windows.Forms.CheckBox();
			this.cbHorizontalScale = new System.Windows.Forms.CheckBox();
			this.cbScew = new System.Windows.Forms.CheckBox();
			this.gbSpecialCharacters = new System.Windows.Forms.GroupBox();
			this.spcCharControl = new SpecialCharHandlingControl();
			this.gbMasterPages.SuspendLayout();
			this.gbLayers.SuspendLayout();
			this.tabControl1.SuspendLayout();
			this.tpImportedContent.SuspendLayout();
			this.gbInvisiblePageItems.SuspendLayout();
			this.gbReferencesAndVariables.SuspendLayout();
			this.gbPageItems.SuspendLayout();
			this.tpFormattingAndChars.SuspendLayout();
			this.gbFormatingMaintanence.SuspendLayout();
			this.gbSpecialCharacters.SuspendLayout();
			this.SuspendLayout();
			// 
			// gbMasterPages
			// 
			this.gbMasterPages.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.gbMasterPages.Controls.Add(this.checkedListInvisibleMasters);
			this.gbMasterPages.Controls.Add(this.cbImportInvisibleMasters);
			this.gbMasterPages.Controls.Add(this.cbImportMasters);
			this.gbMasterPages.Location = new System.Drawing.Point(8, 7);
			this.gbMasterPages.Margin = new System.Windows.Forms.Padding(4);
			this.gbMasterPages.Name = "gbMasterPages";
			this.gbMasterPages.Padding = new System.Windows.Forms.Padding(4);
			this.gbMasterPages.Size = new System.Drawing.Size(640, 188);
			this.gbMasterPages.TabIndex = 0;
			this.gbMasterPages.TabStop = false;
			this.gbMasterPages.Text = "Master pages";
			// 
			// checkedListInvisibleMasters
			// 
			this.checkedListInvisibleMasters.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
						| System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.checkedListInvisibleMasters.FormattingEnabled = true;
			this.checkedListInvisibleMasters.IntegralHeight = false;
			this.checkedListInvisibleMasters.Location = new System.Drawing.Point(37, 89);
			this.checkedListInvisibleMasters.Margin = new System.Windows.Forms.Padding(4);
			this.checkedListInvisibleMasters.Name = "checkedListInvisibleMasters";
			this.checkedListInvisibleMasters.Size = new System.Drawing.Size(593, 91);
			this.checkedListInvisibleMasters.TabIndex = 2;
			this.checkedListInvisibleMasters.SelectedValueChanged += new System.EventHandler(this.checkedListInvisibleMasters_SelectedValueChanged);
			this.checkedListInvisibleMasters.EnabledChanged += new System.EventHandler(this.checkedList_EnabledChanged);
			this.checkedListInvisibleMasters.Leave += new System.EventHandler(this.checkedListInvisibleMasters_Leave);
			// 
			// cbImportInvisibleMasters
			// 
			this.cbImportInvisibleMasters.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.cbImportInvisibleMasters.Checked = true;
			this.cbImportInvisibleMasters.CheckState = System.Windows.Forms.CheckState.Checked;
			this.cbImportInvisibleMasters.Location = new System.Drawing.Point(37, 54);
			this.cbImportInvisibleMasters.Margin = new System.Windows.Forms.Padding(4);
			this.cbImportInvisibleMasters.Name = "cbImportInvisibleMasters";
			this.cbImportInvisibleMasters.Size = new System.Drawing.Size(592, 25);
			this.cbImportInvisibleMasters.TabIndex = 1;
			this.cbImportInvisibleMasters.Text = "Import stories on i&nvisible master pages";
			this.cbImportInvisibleMasters.UseVisualStyleBackColor = true;
			this.cbImportInvisibleMasters.CheckedChanged += new System.EventHandler(this.cbImportInvisibleMasters_CheckedChanged);
			// 
			// cbImportMasters
			// 
			this.cbImportMasters.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.cbImportMasters.Checked = true;
			this.cbImportMasters.CheckState = System.Windows.Forms.CheckState.Checked;
			this.cbImportMasters.Location = new System.Drawing.Point(11, 25);
			this.cbImportMasters.Margin = new System.Windows.Forms.Padding(4);
			this.cbImportMasters.Name = "cbImportMasters";
			this.cbImportMasters.Size = new System.Drawing.Size(619, 25);
			this.cbImportMasters.TabIndex = 0;
			this.cbImportMasters.Text = "Import stories on &master pages";
			this.cbImportMasters.UseVisualStyleBackColor = true;
			this.cbImportMasters.CheckedChanged += new System.EventHandler(this.cbImportMasters_CheckedChanged);
			// 
			// gbLayers
			// 
			this.gbLayers.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
						| System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.gbLayers.Controls.Add(this.checkedListInvisibleLayers);
			this.gbLayers.Controls.Add(this.cbImportInvisibleLayers);
			this.gbLayers.Location = new System.Drawing.Point(8, 203);
			this.gbLayers.Margin = new System.Windows.Forms.Padding(4);
			this.gbLayers.Name = "gbLayers";
			this.gbLayers.Padding = new System.Windows.Forms.Padding(4);
			this.gbLayers.Size = new System.Drawing.Size(640, 128);
			this.gbLayers.TabIndex = 1;
			this.gbLayers.TabStop = false;
			this.gbLayers.Text = "Layers";
			// 
			// checkedListInvisibleLayers
			// 
			this.checkedListInvisibleLayers.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
						| System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.checkedListInvisibleLayers.FormattingEnabled = true;
			this.checkedListInvisibleLayers.IntegralHeight = false;
			this.checkedListInvisibleLayers.Location = new System.Drawing.Point(15, 57);
			this.checkedListInvisibleLayers.Margin = new System.Windows.Forms.Padding(4);
			this.checkedListInvisibleLayers.Name = "checkedListInvisibleLayers";
			this.checkedListInvisibleLayers.Size = new System.Drawing.Size(617, 65);
			this.checkedListInvisibleLayers.TabIndex = 1;
			this.checkedListInvisibleLayers.SelectedValueChanged += new System.EventHandler(this.checkedListInvisibleLayers_SelectedValueChanged);
			this.checkedListInvisibleLayers.EnabledChanged += new System.EventHandler(this.checkedList_EnabledChanged);
			this.checkedListInvisibleLayers.Leave += new System.EventHandler(this.checkedListInvisibleMasters_Leave);
			// 
			// cbImportInvisibleLayers
			// 
			this.cbImportInvisibleLayers.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.cbImportInvisibleLayers.Location = new System.Drawing.Point(11, 25);
			this.cbImportInvisibleLayers.Margin = new System.Windows.Forms.Padding(4);
			this.cbImportInvisibleLayers.Name = "cbImportInvisibleLayers";
			this.cbImportInvisibleLayers.Size = new System.Drawing.Size(619, 25);
			this.cbImportInvisibleLayers.TabIndex = 0;
			this.cbImportInvisibleLayers.Text = "Import stories on invisible l&ayers";
			this.cbImportInvisibleLayers.UseVisualStyleBackColor = true;
			this.cbImportInvisibleLayers.CheckedChanged += new System.EventHandler(this.cbImportInvisibleLayers_CheckedChanged);
			// 
			// cbImportHiddenConditionalText
			// 
			this.cbImportHiddenConditionalText.Location = new System.Drawing.Point(8, 80);
			this.cbImportHiddenConditionalText.Margin = new System.Windows.Forms.Padding(4);
			this.cbImportHiddenConditionalText.Name = "cbImportHiddenConditionalText";
			this.cbImportHiddenConditionalText.Size = new System.Drawing.Size(621, 30);
			this.cbImportHiddenConditionalText.TabIndex = 2;
			this.cbImportHiddenConditionalText.Text = "Import &hidden conditional text";
			this.cbImportHiddenConditionalText.UseVisualStyleBackColor = true;
			this.cbImportHiddenConditionalText.CheckedChanged += new System.EventHandler(this.cbImportHiddenConditionalText_CheckedChanged);
			// 
			// tabControl1
			// 
			this.tabControl1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
						| System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.tabControl1.Controls.Add(this.tpImportedContent);
			this.tabControl1.Controls.Add(this.tpFormattingAndChars);
			this.tabControl1.Location = new System.Drawing.Point(1, 4);
			this.tabControl1.Margin = new System.Windows.Forms.Padding(4);
			this.tabControl1.Name = "tabControl1";
			this.tabControl1.SelectedIndex = 0;
			this.tabControl1.Size = new System.Drawing.Size(667, 709);
			this.tabControl1.TabIndex = 0;
			// 
			// tpImportedContent
			// 
			this.tpImportedContent.Controls.Add(this.gbInvisiblePageItems);
			this.tpImportedContent.Controls.Add(this.gbReferencesAndVariables);
			this.tpImportedContent.Controls.Add(this.gbPageItems);
			this.tpImportedContent.Controls.Add(this.gbMasterPages);
			this.tpImportedContent.Controls.Add(this.gbLayers);
			this.tpImportedContent.Location = new System.Drawing.Point(4, 25);
			this.tpImportedContent.Margin = new System.Windows.Forms.Padding(4);
			this.tpImportedContent.Name = "tpImportedContent";
			this.tpImportedContent.Padding = new System.Windows.Forms.Padding(4);
			this.tpImportedContent.Size = new System.Drawing.Size(659, 680);
			this.tpImportedContent.TabIndex = 0;
			this.tpImportedContent.Text = "Imported content";
			this.tpImportedContent.UseVisualStyleBackColor = true;
			// 
			// gbInvisiblePageItems
			// 
			this.gbInvisiblePageItems.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.gbInvisiblePageItems.Controls.Add(this.altTextCbx);
			this.gbInvisiblePageItems.Controls.Add(this.cbInvisiblePageItems);
			this.gbInvisiblePageItems.Location = new System.Drawing.Point(8, 339);
			this.gbInvisiblePageItems.Margin = new System.Windows.Forms.Padding(4);
			this.gbInvisiblePageItems.Name = "gbInvisiblePageItems";
			this.gbInvisiblePageItems.Padding = new System.Windows.Forms.Padding(4);
			this.gbInvisiblePageItems.Size = new System.Drawing.Size(640, 91);
			this.gbInvisiblePageItems.TabIndex = 2;
			this.gbInvisiblePageItems.TabStop = false;
			this.gbInvisiblePageItems.Text = "Import invisible page items";
			// 
			// altTextCbx
			// 
			this.altTextCbx.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.altTextCbx.Location = new System.Drawing.Point(8, 53);
			this.altTextCbx.Margin = new System.Windows.Forms.Padding(4);
			this.altTextCbx.Name = "altTextCbx";
			this.altTextCbx.Size = new System.Drawing.Size(596, 30);
			this.altTextCbx.TabIndex = 1;
			this.altTextCbx.Text = "Import alt text from the source file";
			this.altTextCbx.UseVisualStyleBackColor = true;
			this.altTextCbx.CheckedChanged += new System.EventHandler(this.altTextCbx_CheckedChanged);
			// 
			// cbInvisiblePageItems
			// 
			this.cbInvisiblePageItems.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.cbInvisiblePageItems.Location = new System.Drawing.Point(8, 23);
			this.cbInvisiblePageItems.Margin = new System.Windows.Forms.Padding(4);
			this.cbInvisiblePageItems.Name = "cbInvisiblePageItems";
			this.cbInvisiblePageItems.Size = new System.Drawing.Size(619, 30);
			this.cbInvisiblePageItems.TabIndex = 0;
			this.cbInvisiblePageItems.Text = "Import page items marked as invisible from imp&orted layers";
			this.cbInvisiblePageItems.UseVisualStyleBackColor = true;
			this.cbInvisiblePageItems.CheckedChanged += new System.EventHandler(this.cbInvisiblePageItems_CheckedChanged);
			// 
			// gbReferencesAndVariables
			// 
			this.gbReferencesAndVariables.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.gbReferencesAndVariables.Controls.Add(this.cbImportCrossReferences);
			this.gbReferencesAndVariables.Controls.Add(this.cbImportTextVariables);
			this.gbReferencesAndVariables.Controls.Add(this.cbImportHiddenConditionalText);
			this.gbReferencesAndVariables.Location = new System.Drawing.Point(8, 496);
			this.gbReferencesAndVariables.Margin = new System.Windows.Forms.Padding(4);
			this.gbReferencesAndVariables.Name = "gbReferencesAndVariables";
			this.gbReferencesAndVariables.Padding = new System.Windows.Forms.Padding(4);
			this.gbReferencesAndVariables.Size = new System.Drawing.Size(640, 118);
			this.gbReferencesAndVariables.TabIndex = 4;
			this.gbReferencesAndVariables.TabStop = false;
			this.gbReferencesAndVariables.Text = "References, variables and conditional text";
			// 
			// cbImportCrossReferences
			// 
			this.cbImportCrossReferences.Location = new System.Drawing.Point(8, 52);
			this.cbImportCrossReferences.Margin = new System.Windows.Forms.Padding(4);
			this.cbImportCrossReferences.Name = "cbImportCrossReferences";
			this.cbImportCrossReferences.Size = new System.Drawing.Size(621, 30);
			this.cbImportCrossReferences.TabIndex = 1;
			this.cbImportCrossReferences.Text = "Import &cross-reference formats";
			this.cbImportCrossReferences.UseVisualStyleBackColor = true;
			this.cbImportCrossReferences.CheckedChanged += new System.EventHandler(this.cbImportCrossReferences_CheckedChanged);
			// 
			// cbImportTextVariables
			// 
			this.cbImportTextVariables.Location = new System.Drawing.Point(8, 23);
			this.cbImportTextVariables.Margin = new System.Windows.Forms.Padding(4);
			this.cbImportTextVariables.Name = "cbImportTextVariables";
			this.cbImportTextVariables.Size = new System.Drawing.Size(621, 30);
			this.cbImportTextVariables.TabIndex = 0;
			this.cbImportTextVariables.Text = "Import te&xt variables";
			this.cbImportTextVariables.UseVisualStyleBackColor = true;
			this.cbImportTextVariables.CheckedChanged += new System.EventHandler(this.cbImportTextVariables_CheckedChanged);
			// 
			// gbPageItems
			// 
			this.gbPageItems.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.gbPageItems.Controls.Add(this.cbOrderPageItems);
			this.gbPageItems.Location = new System.Drawing.Point(8, 438);
			this.gbPageItems.Margin = new System.Windows.Forms.Padding(4);
			this.gbPageItems.Name = "gbPageItems";
			this.gbPageItems.Padding = new System.Windows.Forms.Padding(4);
			this.gbPageItems.Size = new System.Drawing.Size(640, 50);
			this.gbPageItems.TabIndex = 3;
			this.gbPageItems.TabStop = false;
			this.gbPageItems.Text = "Page item ordering";
			// 
			// cbOrderPageItems
			// 
			this.cbOrderPageItems.Location = new System.Drawing.Point(8, 17);
			this.cbOrderPageItems.Margin = new System.Windows.Forms.Padding(4);
			this.cbOrderPageItems.Name = "cbOrderPageItems";
			this.cbOrderPageItems.Size = new System.Drawing.Size(619, 30);
			this.cbOrderPageItems.TabIndex = 0;
			this.cbOrderPageItems.Text = "Try to import page items in order of &appearance";
			this.cbOrderPageItems.UseVisualStyleBackColor = true;
			this.cbOrderPageItems.CheckedChanged += new System.EventHandler(this.cbOrderPageItems_CheckedChanged);
			// 
			// tpFormattingAndChars
			// 
			this.tpFormattingAndChars.Controls.Add(this.gbFormatingMaintanence);
			this.tpFormattingAndChars.Controls.Add(this.gbSpecialCharacters);
			this.tpFormattingAndChars.Location = new System.Drawing.Point(4, 25);
			this.tpFormattingAndChars.Margin = new System.Windows.Forms.Padding(4);
			this.tpFormattingAndChars.Name = "tpFormattingAndChars";
			this.tpFormattingAndChars.Padding = new System.Windows.Forms.Padding(4);
			this.tpFormattingAndChars.Size = new System.Drawing.Size(659, 680);
			this.tpFormattingAndChars.TabIndex = 1;
			this.tpFormattingAndChars.Text = "Formatting and special characters";
			this.tpFormattingAndChars.UseVisualStyleBackColor = true;
			// 
			// gbFormatingMaintanence
			// 
			this.gbFormatingMaintanence.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.gbFormatingMaintanence.Controls.Add(this.cLeading);
			this.gbFormatingMaintanence.Controls.Add(this.cbVerticalScale);
			this.gbFormatingMaintanence.Controls.Add(this.cbTracking);
			this.gbFormatingMaintanence.Controls.Add(this.cbSemiboldAsBold);
			this.gbFormatingMaintanence.Controls.Add(this.cbBaselineShifting);
			this.gbFormatingMaintanence.Controls.Add(this.cbKerning);
			this.gbFormatingMaintanence.Controls.Add(this.cbHorizontalScale);
			this.gbFormatingMaintanence.Controls.Add(this.cbScew);
			this.gbFormatingMaintanence.Location = new System.Drawing.Point(8, 7);
			this.gbFormatingMaintanence.Margin = new System.Windows.Forms.Padding(4);
			this.gbFormatingMaintanence.Name = "gbFormatingMaintanence";
			this.gbFormatingMaintanence.Padding = new System.Windows.Forms.Padding(4);
			this.gbFormatingMaintanence.Size = new System.Drawing.Size(640, 209);
			this.gbFormatingMaintanence.TabIndex = 0;
			this.gbFormatingMaintanence.TabStop = false;
			this.gbFormatingMaintanence.Text = "Formatting";
			// 
			// cLeading
			// 
			this.cLeading.Location = new System.Drawing.Point(8, 177);
			this.cLeading.Margin = new System.Windows.Forms.Padding(4);
			this.cLeading.Name = "cLeading";
			this.cLeading.Size = new System.Drawing.Size(621, 25);
			this.cLeading.TabIndex = 7;
			this.cLeading.Text = "Maintain locally defined le&ading";
			this.cLeading.UseVisualStyleBackColor = true;
			this.cLeading.CheckedChanged += new System.EventHandler(this.cLeading_CheckedChanged);
			// 
			// cbVerticalScale
			// 
			this.cbVerticalScale.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.cbVerticalScale.Location = new System.Drawing.Point(8, 110);
			this.cbVerticalScale.Margin = new System.Windows.Forms.Padding(4);
			this.cbVerticalScale.Name = "cbVerticalScale";
			this.cbVerticalScale.Size = new System.Drawing.Size(624, 25);
			this.cbVerticalScale.TabIndex = 4;
			this.cbVerticalScale.Text = "Maintain locally defined &vertical scale";
			this.cbVerticalScale.UseVisualStyleBackColor = true;
			this.cbVerticalScale.CheckedChanged += new System.EventHandler(this.cbVerticalScale_CheckedChanged);
			// 
			// cbTracking
			// 
			this.cbTracking.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.cbTracking.Location = new System.Drawing.Point(8, 43);
			this.cbTracking.Margin = new System.Windows.Forms.Padding(4);
			this.cbTracking.Name = "cbTracking";
			this.cbTracking.Size = new System.Drawing.Size(624, 25);
			this.cbTracking.TabIndex = 1;
			this.cbTracking.Text = "Maintain locally defined &tracking";
			this.cbTracking.UseVisualStyleBackColor = true;
			this.cbTracking.CheckedChanged += new System.EventHandler(this.cbTracking_CheckedChanged);
			// 
			// cbSemiboldAsBold
			// 
			this.cbSemiboldAsBold.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.cbSemiboldAsBold.Location = new System.Drawing.Point(8, 21);
			this.cbSemiboldAsBold.Margin = new System.Windows.Forms.Padding(4);
			this.cbSemiboldAsBold.Name = "cbSemiboldAsBold";
			this.cbSemiboldAsBold.Size = new System.Drawing.Size(624, 25);
			this.cbSemiboldAsBold.TabIndex = 0;
			this.cbSemiboldAsBold.Text = "Treat &semi-bold as bold";
			this.cbSemiboldAsBold.UseVisualStyleBackColor = true;
			this.cbSemiboldAsBold.CheckedChanged += new System.EventHandler(this.cbSemiboldAsBold_CheckedChanged);
			// 
			// cbBaselineShifting
			// 
			this.cbBaselineShifting.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.cbBaselineShifting.Location = new System.Drawing.Point(8, 87);
			this.cbBaselineShifting.Margin = new System.Windows.Forms.Padding(4);
			this.cbBaselineShifting.Name = "cbBaselineShifting";
			this.cbBaselineShifting.Size = new System.Drawing.Size(624, 25);
			this.cbBaselineShifting.TabIndex = 3;
			this.cbBaselineShifting.Text = "Maintain locally defined &baseline shifting";
			this.cbBaselineShifting.UseVisualStyleBackColor = true;
			this.cbBaselineShifting.CheckedChanged += new System.EventHandler(this.cbBaselineShifting_CheckedChanged);
			// 
			// cbKerning
			// 
			this.cbKerning.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.cbKerning.Location = new System.Drawing.Point(8, 65);
			this.cbKerning.Margin = new System.Windows.Forms.Padding(4);
			this.cbKerning.Name = "cbKerning";
			this.cbKerning.Size = new System.Drawing.Size(624, 25);
			this.cbKerning.TabIndex = 2;
			this.cbKerning.Text = "Maintain locally defined &kerning";
			this.cbKerning.UseVisualStyleBackColor = true;
			this.cbKerning.CheckedChanged += new System.EventHandler(this.cbKerning_CheckedChanged);
			// 
			// cbHorizontalScale
			// 
			this.cbHorizontalScale.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.cbHorizontalScale.Location = new System.Drawing.Point(8, 132);
			this.cbHorizontalScale.Margin = new System.Windows.Forms.Padding(4);
			this.cbHorizontalScale.Name = "cbHorizontalScale";
			this.cbHorizontalScale.Size = new System.Drawing.Size(624, 25);
			this.cbHorizontalScale.TabIndex = 5;
			this.cbHorizontalScale.Text = "Maintain locally defined &horizontal scale";
			this.cbHorizontalScale.UseVisualStyleBackColor = true;
			this.cbHorizontalScale.CheckedChanged += new System.EventHandler(this.cbHorizontalScale_CheckedChanged);
			// 
			// cbScew
			// 
			this.cbScew.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.cbScew.Location = new System.Drawing.Point(8, 154);
			this.cbScew.Margin = new System.Windows.Forms.Padding(4);
			this.cbScew.Name = "cbScew";
			this.cbScew.Size = new System.Drawing.Size(624, 25);
			this.cbScew.TabIndex = 6;
			this.cbScew.Text = "Maintain locally defined sk&ew";
			this.cbScew.UseVisualStyleBackColor = true;
			this.cbScew.CheckedChanged += new System.EventHandler(this.cbScew_CheckedChanged);
			// 
			// gbSpecialCharacters
			// 
			this.gbSpecialCharacters.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.gbSpecialCharacters.Controls.Add(this.spcCharControl);
			this.gbSpecialCharacters.Location = new System.Drawing.Point(8, 224);
			this.gbSpecialCharacters.Margin = new System.Windows.Forms.Padding(4);
			this.gbSpecialCharacters.Name = "gbSpecialCharacters";
			this.gbSpecialCharacters.Padding = new System.Windows.Forms.Padding(4);
			this.gbSpecialCharacters.Size = new System.Drawing.Size(640, 203);
			this.gbSpecialCharacters.TabIndex = 1;
			this.gbSpecialCharacters.TabStop = false;
			this.gbSpecialCharacters.Text = "Special characters";
			// 
			// spcCharControl
			// 
			this.spcCharControl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.spcCharControl.Location = new System.Drawing.Point(8, 23);
			this.spcCharControl.Margin = new System.Windows.Forms.Padding(5);
			this.spcCharControl.Name = "spcCharControl";
			this.spcCharControl.Size = new System.Drawing.Size(624, 167);
			this.spcCharControl.TabIndex = 0;
			this.spcCharControl.Leave += new System.EventHandler(this.spcCharControl_Leave);
			this.spcCharControl.MouseLeave += new System.EventHandler(this.spcCharControl_MouseLeave);
			// 
			// IdmlConfiguratorControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.tabControl1);
			this.Margin = new System.Windows.Forms.Padding(4);
			this.MinimumSize = new System.Drawing.Size(672, 726);
			this.Name = "IdmlConfiguratorControl";
			this.Size = new System.Drawing.Size(672, 726);
			this.gbMasterPages.ResumeLayout(false);
			this.gbLayers.ResumeLayout(false);
			this.tabControl1.ResumeLayout(false);
			this.tpImportedContent.ResumeLayout(false);
			this.gbInvisiblePageItems.ResumeLayout(false);
			this.gbReferencesAndVariables.ResumeLayout(false);
			this.gbPageItems.ResumeLayout(false);
			this.tpFormattingAndChars.ResumeLayout(false);
			this.gbFormatingMaintanence.ResumeLayout(false);
			this.gbSpecialCharacters.ResumeLayout(false);
			this.ResumeLayout(false);
		}


		#endregion

		private GroupBox gbMasterPages;
		private CheckBox cbImportMasters;
		private CheckBox cbImportInvisibleMasters;
		private CheckedListBox checkedListInvisibleMasters;
		private GroupBox gbLayers;
		private CheckBox cbImportInvisibleLayers;
		private CheckedListBox checkedListInvisibleLayers;
		private TabControl tabControl1;
		private TabPage tpImportedContent;
		private TabPage tpFormattingAndChars;
		private SpecialCharHandlingControl spcCharControl;
		#region Converter properties
		private IdmlConverterConfiguration config;
		private CheckBox cbVerticalScale;
		private CheckBox cbBaselineShifting;
		private CheckBox cbScew;
		private CheckBox cbHorizontalScale;
		private CheckBox cbKerning;
		private CheckBox cbTracking;
		private CheckBox cbSemiboldAsBold;
		private CheckBox cbOrderPageItems;
		private GroupBox gbPageItems;
		private GroupBox gbFormatingMaintanence;
		private GroupBox gbSpecialCharacters;
		private CheckBox cLeading;
		private GroupBox gbReferencesAndVariables;
		private CheckBox cbImportCrossReferences;
		private CheckBox cbImportTextVariables;
		private CheckBox cbImportHiddenConditionalText;
		private GroupBox gbInvisiblePageItems;
		private CheckBox cbInvisiblePageItems;
		private CheckBox altTextCbx;
		#endregion
	}
}
