/*
 * A WinForms options panel that mirrors a PPTXConverterConfiguration. The constructor builds the
 * controls and loads the configuration into the check boxes and radio buttons. Each handler then
 * writes its control's state straight back into that same object and calls OnChanged. ResetChanged
 * runs after each load, once the handlers fired by the loaded values are done. Setting
 * Configuration copies the new values into the held object instead of replacing it.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using RentaZo.DocConverters.OpenXML.Framework;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverterFramework.Sdk.UI;
using static Bridarix.Utils.GUI.ControlLocalizerBase;
using RentaZo.DocConverters.MSPowerPoint;


namespace RentaZo.DocConverters.PPTX
{
	public class PPTXConfiguratorControl : ConverterConfiguratorControlBase
	{
		/// <summary>
		/// Handlers write into this object directly as each control changes.
		/// </summary>
		private PPTXConverterConfiguration configuration;

		private System.ComponentModel.IContainer components;
		private GroupBox gbTags;
		private RadioButton rbRentaZo;
		private RadioButton rbInline;

		private GroupBox gbImportContent;
		private CheckBox cbImportNotes;
		private CheckBox cbImportMaster;
		private CheckBox cbImportSoftBreaksAsInlineTags;
		private GroupBox gbCompatibility;
		private RadioButton rbImportFallbackBranch;
		private RadioButton rbImportMostRecentAltCont;
		private RadioButton rbImportAllAltCont;
		private CheckBox cbImportComments;
		private CheckBox cbImportSections;
		private CheckBox cbImportHiddenSlides;
		private CheckBox cbImportAltTexts;
		private GroupBox gbLocallyDefinedFormatting;
		private CheckBox cbIgnoreSpacingAndKerning;

		public PPTXConfiguratorControl(PPTXConverterConfiguration configuration)
			: base()
		{
			// Runs first so every control exists before its texts are set and its options loaded.
			InitializeComponent();

			ControlLocalizer.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);

			// Must be assigned before LoadOptionsFromConfiguration, because the handlers that
			// loading triggers write into this field.
			this.configuration = configuration;

			LoadOptionsFromConfiguration();

			ResetChanged();
		}

		private void LoadOptionsFromConfiguration()
		{
			// Setting Checked fires the matching handler only when the value actually changes; the
			// handler writes the same value back and calls OnChanged.
			this.cbImportMaster.Checked = configuration.ImportMaster;
			this.cbImportNotes.Checked = configuration.ImportNotes;
			this.cbImportSoftBreaksAsInlineTags.Checked = configuration.ImportSoftBreakAsInlineTag;
			this.cbImportComments.Checked = configuration.ImportComments;
			this.cbImportSections.Checked = configuration.ImportSections;
			this.cbImportHiddenSlides.Checked = configuration.ImportHiddenSlides;
			this.cbImportAltTexts.Checked = configuration.ImportAltTexts;
			this.cbIgnoreSpacingAndKerning.Checked = configuration.IgnoreSpacingAndKerning;

			// Exactly one button per group is checked, and any other enum value throws.
			switch (configuration.ImportType)
			{
				case PPTXImportType.Inline:
					rbInline.Checked = true;
					break;
				case PPTXImportType.RentaZo:
					// Checking rbRentaZo unchecks rbInline in the same group; that uncheck fires
					// the handler, which then sets RentaZo.
					rbRentaZo.Checked = true;
					break;
				default:
					throw new Exception("Unhandled type.");
			}

			switch (configuration.CompatibilityHandling)
			{
				case OpenXMLFramework.CompatibilityHandlingDuringImport.KeepAndImportBothBranches:
					rbImportAllAltCont.Checked = true;
					break;
				case OpenXMLFramework.CompatibilityHandlingDuringImport.ImportMostRecentAlternateContent:
					rbImportMostRecentAltCont.Checked = true;
					break;
				case OpenXMLFramework.CompatibilityHandlingDuringImport.KeepAndImportOnlyFallbackBranch:
					rbImportFallbackBranch.Checked = true;
					break;
				default:
					throw new Exception("Unhandled CompatibilityHandling value.");
			}

			// Clears the changed state raised by the handlers that the assignments above fired.
			ResetChanged();
		}

		/// <summary>
		/// Only rbInline has a handler; it fires on both check and uncheck, and unchecked means
		/// RentaZo.
		/// </summary>
		private void rbInline_CheckedChanged(object sender, EventArgs e)
		{
			if (this.rbInline.Checked)
			{
				configuration.ImportType = PPTXImportType.Inline;
			}
			else
			{
				configuration.ImportType = PPTXImportType.RentaZo;
			}

			OnChanged(sender, e);
		}

		private void cbImportMaster_CheckedChanged(object sender, EventArgs e)
		{
			configuration.ImportMaster = this.cbImportMaster.Checked;
			OnChanged(sender, e);
		}

		private void cbImportNotes_CheckedChanged(object sender, EventArgs e)
		{
			configuration.ImportNotes = this.cbImportNotes.Checked;
			OnChanged(sender, e);
		}

		private void cbImportSoftBreaksAsInlineTags_CheckedChanged(object sender, EventArgs e)
		{
			configuration.ImportSoftBreakAsInlineTag = this.cbImportSoftBreaksAsInlineTags.Checked;
			OnChanged(sender, e);
		}

		private void cbImportComments_CheckedChanged(object sender, EventArgs e)
		{
			configuration.ImportComments = this.cbImportComments.Checked;
			OnChanged(sender, e);
		}

		private void cbImportSections_CheckedChanged(object sender, EventArgs e)
		{
			configuration.ImportSections = this.cbImportSections.Checked;
			OnChanged(sender, e);
		}

		private void cbImportHiddenSlides_CheckedChanged(object sender, EventArgs e)
		{
			configuration.ImportHiddenSlides = this.cbImportHiddenSlides.Checked;
			OnChanged(sender, e);
		}

		/// <summary>
		/// The getter returns the live object that the handlers edit, not a copy.
		/// </summary>
		public override DocumentConverterConfigurationBase Configuration
		{
			get
			{
				return configuration;
			}
			set
			{
				// Copies into the held object, so existing references to it keep seeing the
				// values. A value of another type reaches CopyData as null through the as cast.
				configuration.CopyData(value as PPTXConverterConfiguration);
				// Pushes the copied values into the controls; this fires the handlers again.
				LoadOptionsFromConfiguration();
				ResetChanged();
			}
		}

		private void rbImportAllAltCont_CheckedChanged(object sender, EventArgs e)
		{
			// Each compatibility button writes only when it becomes checked. The button turning
			// off in the same switch also fires, but only calls OnChanged.
			if (rbImportAllAltCont.Checked) configuration.CompatibilityHandling = OpenXMLFramework.CompatibilityHandlingDuringImport.KeepAndImportBothBranches;
			OnChanged(sender, e);
		}

		private void rbImportMostRecentAltCont_CheckedChanged(object sender, EventArgs e)
		{
			if (rbImportMostRecentAltCont.Checked) configuration.CompatibilityHandling = OpenXMLFramework.CompatibilityHandlingDuringImport.ImportMostRecentAlternateContent;
			OnChanged(sender, e);
		}

		private void rbImportFallbackBranch_CheckedChanged(object sender, EventArgs e)
		{
			if (rbImportFallbackBranch.Checked) configuration.CompatibilityHandling = OpenXMLFramework.CompatibilityHandlingDuringImport.KeepAndImportOnlyFallbackBranch;
			OnChanged(sender, e);
		}

		private void cbImportAltTexts_CheckedChanged(object sender, EventArgs e)
		{
			configuration.ImportAltTexts = this.cbImportAltTexts.Checked;
			OnChanged(sender, e);
		}

		private void cbIgnoreSpacingAndKerning_CheckedChanged(object sender, EventArgs e)
		{
			configuration.IgnoreSpacingAndKerning = this.cbIgnoreSpacingAndKerning.Checked;
			OnChanged(sender, e);
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.gbTags = new System.Windows.Forms.GroupBox();
			this.rbRentaZo = new System.Windows.Forms.RadioButton();
			this.rbInline = new System.Windows.Forms.RadioButton();
			this.gbImportContent = new System.Windows.Forms.GroupBox();
			this.cbImportHiddenSlides = new System.Windows.Forms.CheckBox();
			this.cbImportSections = new System.Windows.Forms.CheckBox();
			this.cbImportComments = new System.Windows.Forms.CheckBox();
			this.cbImportSoftBreaksAsInlineTags = new System.Windows.Forms.CheckBox();
			this.cbImportNotes = new System.Windows.Forms.CheckBox();
			this.cbImportMaster = new System.Windows.Forms.CheckBox();
			this.gbCompatibility = new System.Windows.Forms.GroupBox();
			this.rbImportFallbackBranch = new System.Windows.Forms.RadioButton();
			this.rbImportMostRecentAltCont = new System.Windows.Forms.RadioButton();
			this.rbImportAllAltCont = new System.Windows.Forms.RadioButton();
			this.cbImportAltTexts = new System.Windows.Forms.CheckBox();
			this.gbLocallyDefinedFormatting = new System.Windows.Forms.GroupBox();
			this.cbIgnoreSpacingAndKerning = new System.Windows.Forms.CheckBox();
			this.gbTags.SuspendLayout();
			this.gbImportContent.SuspendLayout();
			this.gbCompatibility.SuspendLayout();
			this.gbLocallyDefinedFormatting.SuspendLayout();
			this.SuspendLayout();
			// 
			// gbTags
			// 
			this.gbTags.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.gbTags.Controls.Add(this.rbRentaZo);
			this.gbTags.Controls.Add(this.rbInline);
			this.gbTags.Location = new System.Drawing.Point(0, 291);
			this.gbTags.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
			this.gbTags.Name = "gbTags";
			this.gbTags.Padding = new System.Windows.Forms.Padding(4, 4, 4, 4);
			this.gbTags.Size = new System.Drawing.Size(672, 79);
			this.gbTags.TabIndex = 2;
			this.gbTags.TabStop = false;
			this.gbTags.Text = "Markup";
			// 
			// rbRentaZo
			// 
			this.rbRentaZo.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.rbRentaZo.Location = new System.Drawing.Point(11, 49);
			this.rbRentaZo.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
			this.rbRentaZo.Name = "rbRentaZo";
			this.rbRentaZo.Size = new System.Drawing.Size(656, 25);
			this.rbRentaZo.TabIndex = 1;
			this.rbRentaZo.TabStop = true;
			this.rbRentaZo.Text = "Import markup as &rentaZo {tags} ";
			this.rbRentaZo.UseVisualStyleBackColor = true;
			// 
			// rbInline
			// 
			this.rbInline.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.rbInline.Location = new System.Drawing.Point(11, 22);
			this.rbInline.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
			this.rbInline.Name = "rbInline";
			this.rbInline.Size = new System.Drawing.Size(656, 25);
			this.rbInline.TabIndex = 0;
			this.rbInline.TabStop = true;
			this.rbInline.Text = "Import markup as &inline tags";
			this.rbInline.UseVisualStyleBackColor = true;
			this.rbInline.CheckedChanged += new System.EventHandler(this.rbInline_CheckedChanged);
			// 
			// gbImportContent
			// 
			this.gbImportContent.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.gbImportContent.Controls.Add(this.cbImportAltTexts);
			this.gbImportContent.Controls.Add(this.cbImportHiddenSlides);
			this.gbImportContent.Controls.Add(this.cbImportSections);
			this.gbImportContent.Controls.Add(this.cbImportComments);
			this.gbImportContent.Controls.Add(this.cbImportSoftBreaksAsInlineTags);
			this.gbImportContent.Controls.Add(this.cbImportNotes);
			this.gbImportContent.Controls.Add(this.cbImportMaster);
			this.gbImportContent.Location = new System.Drawing.Point(0, 0);
			this.gbImportContent.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
			this.gbImportContent.Name = "gbImportContent";
			this.gbImportContent.Padding = new System.Windows.Forms.Padding(4, 4, 4, 4);
			this.gbImportContent.Size = new System.Drawing.Size(672, 219);
			this.gbImportContent.TabIndex = 0;
			this.gbImportContent.TabStop = false;
			this.gbImportContent.Text = "Content to import";
			// 
			// cbImportHiddenSlides
			// 
			this.cbImportHiddenSlides.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.cbImportHiddenSlides.Location = new System.Drawing.Point(11, 187);
			this.cbImportHiddenSlides.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
			this.cbImportHiddenSlides.Name = "cbImportHiddenSlides";
			this.cbImportHiddenSlides.Size = new System.Drawing.Size(656, 25);
			this.cbImportHiddenSlides.TabIndex = 5;
			this.cbImportHiddenSlides.Text = "Import &hidden slides";
			this.cbImportHiddenSlides.UseVisualStyleBackColor = true;
			this.cbImportHiddenSlides.CheckedChanged += new System.EventHandler(this.cbImportHiddenSlides_CheckedChanged);
			// 
			// cbImportSections
			// 
			this.cbImportSections.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.cbImportSections.Location = new System.Drawing.Point(11, 160);
			this.cbImportSections.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
			this.cbImportSections.Name = "cbImportSections";
			this.cbImportSections.Size = new System.Drawing.Size(656, 25);
			this.cbImportSections.TabIndex = 4;
			this.cbImportSections.Text = "Import sec&tions";
			this.cbImportSections.UseVisualStyleBackColor = true;
			this.cbImportSections.CheckedChanged += new System.EventHandler(this.cbImportSections_CheckedChanged);
			// 
			// cbImportComments
			// 
			this.cbImportComments.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.cbImportComments.Location = new System.Drawing.Point(11, 79);
			this.cbImportComments.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
			this.cbImportComments.Name = "cbImportComments";
			this.cbImportComments.Size = new System.Drawing.Size(656, 25);
			this.cbImportComments.TabIndex = 2;
			this.cbImportComments.Text = "Import &comments";
			this.cbImportComments.UseVisualStyleBackColor = true;
			this.cbImportComments.CheckedChanged += new System.EventHandler(this.cbImportComments_CheckedChanged);
			// 
			// cbImportSoftBreaksAsInlineTags
			// 
			this.cbImportSoftBreaksAsInlineTags.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.cbImportSoftBreaksAsInlineTags.Location = new System.Drawing.Point(11, 133);
			this.cbImportSoftBreaksAsInlineTags.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
			this.cbImportSoftBreaksAsInlineTags.Name = "cbImportSoftBreaksAsInlineTags";
			this.cbImportSoftBreaksAsInlineTags.Size = new System.Drawing.Size(656, 25);
			this.cbImportSoftBreaksAsInlineTags.TabIndex = 3;
			this.cbImportSoftBreaksAsInlineTags.Text = "Import soft br&eaks as inline tags";
			this.cbImportSoftBreaksAsInlineTags.UseVisualStyleBackColor = true;
			this.cbImportSoftBreaksAsInlineTags.CheckedChanged += new System.EventHandler(this.cbImportSoftBreaksAsInlineTags_CheckedChanged);
			// 
			// cbImportNotes
			// 
			this.cbImportNotes.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.cbImportNotes.Location = new System.Drawing.Point(11, 52);
			this.cbImportNotes.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
			this.cbImportNotes.Name = "cbImportNotes";
			this.cbImportNotes.Size = new System.Drawing.Size(656, 25);
			this.cbImportNotes.TabIndex = 1;
			this.cbImportNotes.Text = "Import &notes";
			this.cbImportNotes.UseVisualStyleBackColor = true;
			this.cbImportNotes.CheckedChanged += new System.EventHandler(this.cbImportNotes_CheckedChanged);
			// 
			// cbImportMaster
			// 
			this.cbImportMaster.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.cbImportMaster.Location = new System.Drawing.Point(11, 25);
			this.cbImportMaster.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
			this.cbImportMaster.Name = "cbImportMaster";
			this.cbImportMaster.Size = new System.Drawing.Size(656, 25);
			this.cbImportMaster.TabIndex = 0;
			this.cbImportMaster.Text = "Import ma&ster slides";
			this.cbImportMaster.UseVisualStyleBackColor = true;
			this.cbImportMaster.CheckedChanged += new System.EventHandler(this.cbImportMaster_CheckedChanged);
			// 
			// gbCompatibility
			// 
			this.gbCompatibility.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.gbCompatibility.Controls.Add(this.rbImportFallbackBranch);
			this.gbCompatibility.Controls.Add(this.rbImportMostRecentAltCont);
			this.gbCompatibility.Controls.Add(this.rbImportAllAltCont);
			this.gbCompatibility.Location = new System.Drawing.Point(0, 378);
			this.gbCompatibility.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
			this.gbCompatibility.Name = "gbCompatibility";
			this.gbCompatibility.Padding = new System.Windows.Forms.Padding(4, 4, 4, 4);
			this.gbCompatibility.Size = new System.Drawing.Size(672, 119);
			this.gbCompatibility.TabIndex = 3;
			this.gbCompatibility.TabStop = false;
			this.gbCompatibility.Text = "Compatibility";
			// 
			// rbImportFallbackBranch
			// 
			this.rbImportFallbackBranch.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.rbImportFallbackBranch.Location = new System.Drawing.Point(11, 81);
			this.rbImportFallbackBranch.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
			this.rbImportFallbackBranch.Name = "rbImportFallbackBranch";
			this.rbImportFallbackBranch.Size = new System.Drawing.Size(656, 25);
			this.rbImportFallbackBranch.TabIndex = 4;
			this.rbImportFallbackBranch.TabStop = true;
			this.rbImportFallbackBranch.Text = "Do&wngrade document to Office 2007";
			this.rbImportFallbackBranch.UseVisualStyleBackColor = true;
			this.rbImportFallbackBranch.CheckedChanged += new System.EventHandler(this.rbImportFallbackBranch_CheckedChanged);
			// 
			// rbImportMostRecentAltCont
			// 
			this.rbImportMostRecentAltCont.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.rbImportMostRecentAltCont.Location = new System.Drawing.Point(11, 53);
			this.rbImportMostRecentAltCont.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
			this.rbImportMostRecentAltCont.Name = "rbImportMostRecentAltCont";
			this.rbImportMostRecentAltCont.Size = new System.Drawing.Size(656, 25);
			this.rbImportMostRecentAltCont.TabIndex = 2;
			this.rbImportMostRecentAltCont.TabStop = true;
			this.rbImportMostRecentAltCont.Text = "Keep compatible with o&riginal Office version and newer";
			this.rbImportMostRecentAltCont.UseVisualStyleBackColor = true;
			this.rbImportMostRecentAltCont.CheckedChanged += new System.EventHandler(this.rbImportMostRecentAltCont_CheckedChanged);
			// 
			// rbImportAllAltCont
			// 
			this.rbImportAllAltCont.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.rbImportAllAltCont.Location = new System.Drawing.Point(11, 25);
			this.rbImportAllAltCont.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
			this.rbImportAllAltCont.Name = "rbImportAllAltCont";
			this.rbImportAllAltCont.Size = new System.Drawing.Size(656, 25);
			this.rbImportAllAltCont.TabIndex = 0;
			this.rbImportAllAltCont.TabStop = true;
			this.rbImportAllAltCont.Text = "Keep compatible with a&ll Office versions (some content may be multiplied)";
			this.rbImportAllAltCont.UseVisualStyleBackColor = true;
			this.rbImportAllAltCont.CheckedChanged += new System.EventHandler(this.rbImportAllAltCont_CheckedChanged);
			// 
			// cbImportAltTexts
			// 
			this.cbImportAltTexts.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.cbImportAltTexts.Checked = true;
			this.cbImportAltTexts.CheckState = System.Windows.Forms.CheckState.Checked;
			this.cbImportAltTexts.Location = new System.Drawing.Point(11, 106);
			this.cbImportAltTexts.Margin = new System.Windows.Forms.Padding(4);
			this.cbImportAltTexts.Name = "cbImportAltTexts";
			this.cbImportAltTexts.Size = new System.Drawing.Size(656, 25);
			this.cbImportAltTexts.TabIndex = 6;
			this.cbImportAltTexts.Text = "Import alternative text of images";
			this.cbImportAltTexts.UseVisualStyleBackColor = true;
			this.cbImportAltTexts.CheckedChanged += new System.EventHandler(this.cbImportAltTexts_CheckedChanged);
			// 
			// gbLocallyDefinedFormatting
			// 
			this.gbLocallyDefinedFormatting.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.gbLocallyDefinedFormatting.Controls.Add(this.cbIgnoreSpacingAndKerning);
			this.gbLocallyDefinedFormatting.Location = new System.Drawing.Point(0, 226);
			this.gbLocallyDefinedFormatting.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
			this.gbLocallyDefinedFormatting.Name = "gbLocallyDefinedFormatting";
			this.gbLocallyDefinedFormatting.Padding = new System.Windows.Forms.Padding(4, 4, 4, 4);
			this.gbLocallyDefinedFormatting.Size = new System.Drawing.Size(672, 57);
			this.gbLocallyDefinedFormatting.TabIndex = 1;
			this.gbLocallyDefinedFormatting.TabStop = false;
			this.gbLocallyDefinedFormatting.Text = "Locally defined formatting";
			// 
			// cbIgnoreSpacingAndKerning
			// 
			this.cbIgnoreSpacingAndKerning.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.cbIgnoreSpacingAndKerning.Location = new System.Drawing.Point(11, 23);
			this.cbIgnoreSpacingAndKerning.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
			this.cbIgnoreSpacingAndKerning.Name = "cbIgnoreSpacingAndKerning";
			this.cbIgnoreSpacingAndKerning.Size = new System.Drawing.Size(654, 25);
			this.cbIgnoreSpacingAndKerning.TabIndex = 7;
			this.cbIgnoreSpacingAndKerning.Text = "Ignore locally defined spacing and &kerning";
			this.cbIgnoreSpacingAndKerning.UseVisualStyleBackColor = true;
			this.cbIgnoreSpacingAndKerning.CheckedChanged += new System.EventHandler(this.cbIgnoreSpacingAndKerning_CheckedChanged);
            // 
            // PPTXConfiguratorControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.gbLocallyDefinedFormatting);
			this.Controls.Add(this.gbCompatibility);
			this.Controls.Add(this.gbImportContent);
			this.Controls.Add(this.gbTags);
			this.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
			this.Name = "PPTXConfiguratorControl";
			this.Size = new System.Drawing.Size(672, 580);
			this.gbTags.ResumeLayout(false);
			this.gbImportContent.ResumeLayout(false);
			this.gbCompatibility.ResumeLayout(false);
			this.gbLocallyDefinedFormatting.ResumeLayout(false);
			this.ResumeLayout(false);

		}

        #endregion

        protected override void Dispose(bool disposing)
        {
            // Disposes the designer container when one is present, then passes to the base class.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
