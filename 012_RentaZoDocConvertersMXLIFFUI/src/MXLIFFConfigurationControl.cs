/*
 * A WinForms settings panel for the MXLIFF converter that binds two pairs of radio buttons to the
 * JoinTagOption and ExportMatchRateOption fields of a private configuration object. The ViewState
 * setter copies the given configuration in and checks the matching buttons through
 * UpdateUIAccordingToConfig, and the getter hands back a copy. Each CheckedChanged handler writes
 * its option into the configuration and then raises OnChanged.
 */
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverterFramework.Sdk.UI;
using System;
using System.Windows.Forms;
namespace RentaZo.DocConverters.MXLIFF.UI
{
	/// <summary>
	/// Contains GUI controls for MXLIFF converter.
	/// </summary>
	[Control(typeof(MXLIFFConfiguration))]
	public class MXLIFFConfigurationControl : ParagraphBasedConfigControlBase
	{
	#region Private members

		/// <summary>
		/// Working copy of the settings: it is replaced on every ViewState set, and the radio
		/// button handlers write into it.
		/// </summary>
		private MXLIFFConfiguration config = new MXLIFFConfiguration();
	#endregion

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.RadioButton rbJoinTagsAsInlineTags;
		private System.Windows.Forms.GroupBox gbJoinedSegments;
		private System.Windows.Forms.RadioButton rbJoinTagsAsStructuralTags;
		private System.Windows.Forms.GroupBox gbMatchRateExport;
		private System.Windows.Forms.RadioButton rbKeepTheMatchRatesFromSource;
		private System.Windows.Forms.RadioButton rbExportMyMatchRate;

		#region Constructors and event handlers
		/// <summary>
		/// Constructor
		/// </summary>
		public MXLIFFConfigurationControl()
		{
			InitializeComponent();

			// Runs after InitializeComponent so the controls already exist when their texts are
			// set from the executing assembly.
			Bridarix.Utils.GUI.ControlLocalizerBase.ControlLocalizer.SetAllTexts(
				System.Reflection.Assembly.GetExecutingAssembly(), this
			);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#endregion

	#region Implementation of abstract members
		/// <summary>
		/// The view state of the GUI control, i.e. the current settings on the GUI.
		/// </summary>
		/// <value>Current settings.</value>
		public override ParagraphBasedConverterConfigBase ViewState
		{
			get
			{
				// A fresh copy is returned so that callers who edit the result do not change this
				// control's state.
				MXLIFFConfiguration config = new MXLIFFConfiguration();
				config.CopyData(this.config);
				return config;
			}

			set
			{
				this.config = new MXLIFFConfiguration();
				this.config.CopyData(value as MXLIFFConfiguration);
				// Checking a button here raises its CheckedChanged handler, which writes the same
				// value back into config and calls OnChanged.
				this.UpdateUIAccordingToConfig();
			}
		}
	#endregion
		/// <summary>
		/// An enum value not listed in a switch leaves that group's buttons as they were.
		/// </summary>
		public void UpdateUIAccordingToConfig()
		{
			switch(this.config.JoinTagOption)
			{
				case JoinTagOptions.Inline:
					this.rbJoinTagsAsInlineTags.Checked = true;
					break;
				case JoinTagOptions.Structural:
					this.rbJoinTagsAsStructuralTags.Checked = true;
					break;
			}
			switch(this.config.ExportMatchRateOption)
			{
				case WriteRentaZoMatchRate.WriteMyMatchRate:
					this.rbExportMyMatchRate.Checked = true;
					break;
				case WriteRentaZoMatchRate.KeepMatchRateFromSource:
					this.rbKeepTheMatchRatesFromSource.Checked = true;
					break;
			}
		}

		private void rbJoinTagsAsInlineTags_CheckedChanged(object sender, System.EventArgs e)
		{
			// Within a group, switching buttons raises CheckedChanged on both of them, so only the
			// newly checked one stores its option, but OnChanged runs for each event.
			if(this.rbJoinTagsAsInlineTags.Checked)
			{
				this.config.JoinTagOption = JoinTagOptions.Inline;
			}
			this.OnChanged(sender, e);
		}

		private void rbJoinTagsAsStructuralTags_CheckedChanged(object sender, System.EventArgs e)
		{
			if (this.rbJoinTagsAsStructuralTags.Checked)
			{
				this.config.JoinTagOption = JoinTagOptions.Structural;
			}
			this.OnChanged(sender, e);
		}

		private void rbExportMyMatchRate_CheckedChanged(object sender, System.EventArgs e)
		{
			if(this.rbExportMyMatchRate.Checked)
			{
				this.config.ExportMatchRateOption = WriteRentaZoMatchRate.WriteMyMatchRate;
			}
			this.OnChanged(sender, e);
		}

		private void rbKeepTheMatchRatesFromSource_CheckedChanged(object sender, System.EventArgs e)
		{
			if (this.rbKeepTheMatchRatesFromSource.Checked)
			{
				this.config.ExportMatchRateOption = WriteRentaZoMatchRate.KeepMatchRateFromSource;
			}
			this.OnChanged(sender, e);
		}

		/// <summary>
		/// Checks the first button of each group before any ViewState is applied.
		/// </summary>
		private void InitializeComponent()
		{
			this.rbJoinTagsAsInlineTags = new System.Windows.Forms.RadioButton();
			this.gbJoinedSegments = new System.Windows.Forms.GroupBox();
			this.rbJoinTagsAsStructuralTags = new System.Windows.Forms.RadioButton();
			this.gbMatchRateExport = new System.Windows.Forms.GroupBox();
			this.rbKeepTheMatchRatesFromSource = new System.Windows.Forms.RadioButton();
			this.rbExportMyMatchRate = new System.Windows.Forms.RadioButton();
			this.gbJoinedSegments.SuspendLayout();
			this.gbMatchRateExport.SuspendLayout();
			this.SuspendLayout();
			// 
			// rbJoinTagsAsInlineTags
			// 
			this.rbJoinTagsAsInlineTags.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
			| System.Windows.Forms.AnchorStyles.Right)));
			this.rbJoinTagsAsInlineTags.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
			this.rbJoinTagsAsInlineTags.Checked = true;
			this.rbJoinTagsAsInlineTags.Location = new System.Drawing.Point(7, 19);
			this.rbJoinTagsAsInlineTags.Name = "rbJoinTagsAsInlineTags";
			this.rbJoinTagsAsInlineTags.Size = new System.Drawing.Size(479, 17);
			this.rbJoinTagsAsInlineTags.TabIndex = 0;
			this.rbJoinTagsAsInlineTags.TabStop = true;
			this.rbJoinTagsAsInlineTags.Text = "Mark segment borders in rentaZo as &inline tags";
			this.rbJoinTagsAsInlineTags.TextAlign = System.Drawing.ContentAlignment.TopLeft;
			this.rbJoinTagsAsInlineTags.UseVisualStyleBackColor = true;
			this.rbJoinTagsAsInlineTags.CheckedChanged += new System.EventHandler(this.rbJoinTagsAsInlineTags_CheckedChanged);
			// 
			// gbJoinedSegments
			// 
			this.gbJoinedSegments.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
			| System.Windows.Forms.AnchorStyles.Right)));
			this.gbJoinedSegments.Controls.Add(this.rbJoinTagsAsStructuralTags);
			this.gbJoinedSegments.Controls.Add(this.rbJoinTagsAsInlineTags);
			this.gbJoinedSegments.Location = new System.Drawing.Point(3, 3);
			this.gbJoinedSegments.Name = "gbJoinedSegments";
			this.gbJoinedSegments.Size = new System.Drawing.Size(492, 65);
			this.gbJoinedSegments.TabIndex = 0;
			this.gbJoinedSegments.TabStop = false;
			this.gbJoinedSegments.Text = "Joined segments";
			// 
			// rbJoinTagsAsStructuralTags
			// 
			this.rbJoinTagsAsStructuralTags.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
			| System.Windows.Forms.AnchorStyles.Right)));
			this.rbJoinTagsAsStructuralTags.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
			this.rbJoinTagsAsStructuralTags.Location = new System.Drawing.Point(7, 42);
			this.rbJoinTagsAsStructuralTags.Name = "rbJoinTagsAsStructuralTags";
			this.rbJoinTagsAsStructuralTags.Size = new System.Drawing.Size(479, 17);
			this.rbJoinTagsAsStructuralTags.TabIndex = 1;
			this.rbJoinTagsAsStructuralTags.Text = "Mark segment borders in rentaZo as &structural tags";
			this.rbJoinTagsAsStructuralTags.TextAlign = System.Drawing.ContentAlignment.TopLeft;
			this.rbJoinTagsAsStructuralTags.UseVisualStyleBackColor = true;
			this.rbJoinTagsAsStructuralTags.CheckedChanged += new System.EventHandler(this.rbJoinTagsAsStructuralTags_CheckedChanged);
			// 
			// gbMatchRateExport
			// 
			this.gbMatchRateExport.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
			| System.Windows.Forms.AnchorStyles.Right)));
			this.gbMatchRateExport.Controls.Add(this.rbKeepTheMatchRatesFromSource);
			this.gbMatchRateExport.Controls.Add(this.rbExportMyMatchRate);
			this.gbMatchRateExport.Location = new System.Drawing.Point(3, 74);
			this.gbMatchRateExport.Name = "gbMatchRateExport";
			this.gbMatchRateExport.Size = new System.Drawing.Size(492, 65);
			this.gbMatchRateExport.TabIndex = 1;
			this.gbMatchRateExport.TabStop = false;
			this.gbMatchRateExport.Text = "Export rentaZo match rate";
			// 
			// rbKeepTheMatchRatesFromSource
			// 
			this.rbKeepTheMatchRatesFromSource.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
			| System.Windows.Forms.AnchorStyles.Right)));
			this.rbKeepTheMatchRatesFromSource.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
			this.rbKeepTheMatchRatesFromSource.Location = new System.Drawing.Point(7, 42);
			this.rbKeepTheMatchRatesFromSource.Name = "rbKeepTheMatchRatesFromSource";
			this.rbKeepTheMatchRatesFromSource.Size = new System.Drawing.Size(479, 17);
			this.rbKeepTheMatchRatesFromSource.TabIndex = 1;
			this.rbKeepTheMatchRatesFromSource.Text = "Use the match rates from the source &file";
			this.rbKeepTheMatchRatesFromSource.TextAlign = System.Drawing.ContentAlignment.TopLeft;
			this.rbKeepTheMatchRatesFromSource.UseVisualStyleBackColor = true;
			this.rbKeepTheMatchRatesFromSource.CheckedChanged += new System.EventHandler(this.rbKeepTheMatchRatesFromSource_CheckedChanged);
			// 
			// rbExportMyMatchRate
			// 
			this.rbExportMyMatchRate.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
			| System.Windows.Forms.AnchorStyles.Right)));
			this.rbExportMyMatchRate.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
			this.rbExportMyMatchRate.Checked = true;
			this.rbExportMyMatchRate.Location = new System.Drawing.Point(7, 19);
			this.rbExportMyMatchRate.Name = "rbExportMyMatchRate";
			this.rbExportMyMatchRate.Size = new System.Drawing.Size(479, 17);
			this.rbExportMyMatchRate.TabIndex = 0;
			this.rbExportMyMatchRate.TabStop = true;
			this.rbExportMyMatchRate.Text = "Use the match rates from the &translation";
			this.rbExportMyMatchRate.TextAlign = System.Drawing.ContentAlignment.TopLeft;
			this.rbExportMyMatchRate.UseVisualStyleBackColor = true;
			this.rbExportMyMatchRate.CheckedChanged += new System.EventHandler(this.rbExportMyMatchRate_CheckedChanged);
			// 
			// MXLIFFConfigurationControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.gbMatchRateExport);
			this.Controls.Add(this.gbJoinedSegments);
			this.Name = "MXLIFFConfigurationControl";
			this.Size = new System.Drawing.Size(504, 570);
			this.gbJoinedSegments.ResumeLayout(false);
			this.gbMatchRateExport.ResumeLayout(false);
			this.ResumeLayout(false);
		}
    }
}
