/*
 * Settings page for the PowerPoint converter, letting the user choose PPT import through Office
 * Interop or PPTX import. The legacy options group is shown for PPT; otherwise an embedded PPTX
 * configurator is shown in the same spot. Every handler writes straight into the page's own
 * configuration object and raises OnChanged. The PPTX control's changes are forwarded too, and
 * HasChanges combines both sources. When PPTXAvailabilityManager.PPTXCapable is false,
 * UseAsposeForConversions is forced to true and its checkbox is locked.
 */
using System;
using System.Windows.Forms;
using RentaZo.DocConverterFramework;
using RentaZo.DocConverterFramework.Sdk.UI;
using RentaZo.DocConverterFramework.Sdk;

namespace RentaZo.DocConverters.MSPowerPoint
{
	/// <summary>
	/// Summary description for MSPowerPointConfiguratorControl.
	/// </summary>
	public class MSPowerPointConfiguratorControl : ConverterConfiguratorControlBase
	{
		private System.Windows.Forms.GroupBox gbImportType;
		private System.Windows.Forms.Label lblInterop;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.CheckBox chk_Aspose;
		private System.Windows.Forms.CheckBox chk_IncludeSlideMaster;
		private System.Windows.Forms.RadioButton rbPPTX2007;
		private System.Windows.Forms.RadioButton rbLegacyFilter;
		private System.Windows.Forms.GroupBox gbLegacyOptions;
		private PPTX.PPTXConfiguratorControl pptxCofigControl;

		private MSPowerPointConverterConfiguration configuration = new MSPowerPointConverterConfiguration();

		public MSPowerPointConfiguratorControl()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			Bridarix.Utils.GUI.ControlLocalizerBase.ControlLocalizer.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);

			// The PPTX control edits the nested PPTXConfiguration and stays hidden until
			// showSelectedControl decides which panel to show.
			this.pptxCofigControl = new PPTX.PPTXConfiguratorControl(this.configuration.PPTXConfiguration);
			this.pptxCofigControl.ConfigChanged += new System.Action(pptxCofigControl_ConfigChanged);
			this.pptxCofigControl.Visible = false;
			this.pptxCofigControl.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Bottom;
			this.Controls.Add(this.pptxCofigControl);

			// Filling the controls fires their CheckedChanged handlers and thus OnChanged, so
			// ResetChanged must come last to clear that.
			InitializeControls();
			ActivateControls();	
			ResetChanged();
		}

		private void InitializeComponent()
		{
			this.chk_IncludeSlideMaster = new System.Windows.Forms.CheckBox();
			this.gbLegacyOptions = new System.Windows.Forms.GroupBox();
			this.chk_Aspose = new System.Windows.Forms.CheckBox();
			this.rbPPTX2007 = new System.Windows.Forms.RadioButton();
			this.rbLegacyFilter = new System.Windows.Forms.RadioButton();
			this.gbImportType = new System.Windows.Forms.GroupBox();
			this.label1 = new System.Windows.Forms.Label();
			this.lblInterop = new System.Windows.Forms.Label();
			this.gbLegacyOptions.SuspendLayout();
			this.gbImportType.SuspendLayout();
			this.SuspendLayout();
			// 
			// chk_IncludeSlideMaster
			// 
			this.chk_IncludeSlideMaster.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.chk_IncludeSlideMaster.Location = new System.Drawing.Point(8, 20);
			this.chk_IncludeSlideMaster.Name = "chk_IncludeSlideMaster";
			this.chk_IncludeSlideMaster.Size = new System.Drawing.Size(492, 20);
			this.chk_IncludeSlideMaster.TabIndex = 0;
			this.chk_IncludeSlideMaster.Text = "Import &master slides";
			this.chk_IncludeSlideMaster.CheckedChanged += new System.EventHandler(this.chk_IncludeSlideMaster_CheckedChanged);
			// 
			// gbLegacyOptions
			// 
			this.gbLegacyOptions.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.gbLegacyOptions.Controls.Add(this.chk_IncludeSlideMaster);
			this.gbLegacyOptions.Location = new System.Drawing.Point(0, 138);
			this.gbLegacyOptions.Name = "gbLegacyOptions";
			this.gbLegacyOptions.Size = new System.Drawing.Size(504, 48);
			this.gbLegacyOptions.TabIndex = 1;
			this.gbLegacyOptions.TabStop = false;
			this.gbLegacyOptions.Text = "Import options";
			// 
			// chk_Aspose
			// 
			this.chk_Aspose.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
			this.chk_Aspose.Location = new System.Drawing.Point(372, 76);
			this.chk_Aspose.Name = "chk_Aspose";
			this.chk_Aspose.Size = new System.Drawing.Size(70, 20);
			this.chk_Aspose.TabIndex = 3;
			this.chk_Aspose.Text = "&Aspose";
			this.chk_Aspose.CheckedChanged += new System.EventHandler(this.chk_Aspose_CheckedChanged);
			// 
			// rbPPTX2007
			// 
			this.rbPPTX2007.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.rbPPTX2007.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.rbPPTX2007.Location = new System.Drawing.Point(8, 76);
			this.rbPPTX2007.Name = "rbPPTX2007";
			this.rbPPTX2007.Size = new System.Drawing.Size(492, 20);
			this.rbPPTX2007.TabIndex = 2;
			this.rbPPTX2007.TabStop = true;
			this.rbPPTX2007.Text = "Import as PPT&X";
			this.rbPPTX2007.UseVisualStyleBackColor = true;
			// 
			// rbLegacyFilter
			// 
			this.rbLegacyFilter.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.rbLegacyFilter.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.rbLegacyFilter.Location = new System.Drawing.Point(8, 20);
			this.rbLegacyFilter.Name = "rbLegacyFilter";
			this.rbLegacyFilter.Size = new System.Drawing.Size(492, 20);
			this.rbLegacyFilter.TabIndex = 0;
			this.rbLegacyFilter.TabStop = true;
			this.rbLegacyFilter.Text = "Import as &PPT through Office Interop";
			this.rbLegacyFilter.UseVisualStyleBackColor = true;
			this.rbLegacyFilter.CheckedChanged += new System.EventHandler(this.rbLegacyFilter_CheckedChanged);
			// 
			// gbImportType
			// 
			this.gbImportType.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.gbImportType.Controls.Add(this.chk_Aspose);
			this.gbImportType.Controls.Add(this.label1);
			this.gbImportType.Controls.Add(this.lblInterop);
			this.gbImportType.Controls.Add(this.rbLegacyFilter);
			this.gbImportType.Controls.Add(this.rbPPTX2007);
			this.gbImportType.Location = new System.Drawing.Point(0, 0);
			this.gbImportType.Name = "gbImportType";
			this.gbImportType.Size = new System.Drawing.Size(504, 132);
			this.gbImportType.TabIndex = 0;
			this.gbImportType.TabStop = false;
			this.gbImportType.Text = "Select import type";
			// 
			// label1
			// 
			this.label1.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.label1.Location = new System.Drawing.Point(24, 96);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(436, 30);
			this.label1.TabIndex = 4;
			this.label1.Text = "This option produces superior results, but you need to have Office 2007 or later installed on your computer.";
			// 
			// lblInterop
			// 
			this.lblInterop.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.lblInterop.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.lblInterop.Location = new System.Drawing.Point(24, 40);
			this.lblInterop.Name = "lblInterop";
			this.lblInterop.Size = new System.Drawing.Size(436, 32);
			this.lblInterop.TabIndex = 1;
			this.lblInterop.Text = "This option does not work with Office versions above Office 2003, and may be slow with large files.";
			// 
			// MSPowerPointConfiguratorControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.Controls.Add(this.gbImportType);
			this.Controls.Add(this.gbLegacyOptions);
			this.Name = "MSPowerPointConfiguratorControl";
			this.Size = new System.Drawing.Size(504, 439);
			this.gbLegacyOptions.ResumeLayout(false);
			this.gbImportType.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		private void pptxCofigControl_ConfigChanged()
		{
			// Forwards the PPTX control's change with null sender and event args.
			OnChanged(null, null);
		}

		private void showSelectedControl()
		{
			// Exactly one of the two panels is visible at a time, driven by the legacy radio
			// button.
			this.gbLegacyOptions.Visible = this.rbLegacyFilter.Checked;
			this.pptxCofigControl.Visible = !this.rbLegacyFilter.Checked;
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			// Places the PPTX control over the legacy group so both panels occupy the same area.
			this.pptxCofigControl.Top = this.gbLegacyOptions.Top;
			this.pptxCofigControl.Left = this.gbLegacyOptions.Left;
			this.pptxCofigControl.Width = this.gbLegacyOptions.Width;
		}
	
		public override DocumentConverterConfigurationBase Configuration 
		{
			get { return this.configuration; }
			set 
			{
				// Assigning the object already held does nothing; any other value is cast, copied
				// into the local instance, and the controls are refreshed.
				if (value == this.configuration) return;
				this.configuration.CopyData((MSPowerPointConverterConfiguration)value);
				InitializeControls();
				ActivateControls();	
				ResetChanged();
			}
		}

		/// <summary>
		/// Inicializalja a vezerlot.
		/// </summary>
		private void InitializeControls()
		{
			if (!PPTX.PPTXAvailabilityManager.PPTXCapable)
			{
				//BUG-12170 Ha nem PPTX olvaso? a gep (pl. egy Vista-n) akkor a PPT-t is a regi modszerrel kell importalni.
				//hiszen annak a mukodeshez is szukseg van Office 2007-re.
				configuration.UseAsposeForConversions = true;

				chk_Aspose.Checked = true;
				chk_Aspose.Enabled = false;
			}

			this.rbLegacyFilter.Checked = configuration.ImportType == MSPowerPointConverterConfiguration.MSPowerPointImportType.PPT;
			// The two radio buttons always hold opposite states.
			this.rbPPTX2007.Checked = !rbLegacyFilter.Checked;
			this.chk_IncludeSlideMaster.Checked = configuration.IncludeSlideMaster;
			this.chk_Aspose.Checked = configuration.UseAsposeForConversions;
			this.pptxCofigControl.Configuration = configuration.PPTXConfiguration;
			showSelectedControl();
			ResetChanged();
		}

		private void chk_IncludeSlideMaster_CheckedChanged(object sender, EventArgs e)
		{
			configuration.IncludeSlideMaster = chk_IncludeSlideMaster.Checked;
			OnChanged(sender,e);
		}

		/// <summary>
		/// Aktivalja/deaktivalja a vezerloket a config objektum inicializalt erteke alapjan.
		/// </summary>
		private void ActivateControls()
		{
			// The same forcing runs again after InitializeControls, so the lock holds on every
			// refresh path.
			if (!PPTX.PPTXAvailabilityManager.PPTXCapable)
			{
				//BUG-12170 Ha nem PPTX olvaso? a gep (pl. egy Vista-n) akkor a PPT-t is a regi modszerrel kell importalni.
				//hiszen annak a mukodeshez is szukseg van Office 2007-re.
				configuration.UseAsposeForConversions = true;

				chk_Aspose.Checked = true;
				chk_Aspose.Enabled = false;
			}
			
			this.showSelectedControl();
		}

		/// <summary>
		/// Unchecking this button also raises this event, and rbPPTX2007 has no handler of its own,
		/// so this method sets ImportType for both choices.
		/// </summary>
		private void rbLegacyFilter_CheckedChanged(object sender, EventArgs e)
		{
			if (this.rbLegacyFilter.Checked)
			{
				this.configuration.ImportType = MSPowerPointConverterConfiguration.MSPowerPointImportType.PPT;
			}
			else
			{
				this.configuration.ImportType = MSPowerPointConverterConfiguration.MSPowerPointImportType.PPTX;
			}

			this.showSelectedControl();
			OnChanged(sender,e);
		}

		#region Overrides
		public override bool HasChanges
		{
			get
			{
				// Also reports unsaved edits made inside the embedded PPTX control.
				return (base.HasChanges || this.pptxCofigControl.HasChanges);
			}
		}
		#endregion

		#region (4.2.4488) BUG-32030 PPTX optik? importba egyel? Aspose feladat hivatkoz?sosit? csak akkor tehet?nk, ha PPTX-ben kell az import

		private void chk_Aspose_CheckedChanged(object sender, EventArgs e)
		{
			// This checkbox is disabled when the machine is not PPTX-capable, so the forced true
			// value cannot be changed here.
			this.configuration.UseAsposeForConversions = this.chk_Aspose.Checked;
			OnChanged(sender,e);
		}

		#endregion
	}
}
