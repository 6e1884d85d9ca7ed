/*
 * A settings panel for the bilingual RTF converter that extends the Word configurator with two
 * check boxes. Toggling either box writes its flag straight to the converter and sets the changed
 * flag. The constructor always forces legacy import and hides the docx, import-type and
 * excluded-style panels. Reading Configuration wraps the base data in a new bilingual
 * configuration. Writing it pushes both flags into the boxes and the converter.
 */
using System;
using System.Windows.Forms;
using RentaZo.DocConverters.MSWord;
using RentaZo.DocConverterFramework;
using RentaZo.DocConverterFramework.Sdk;

namespace RentaZo.DocConverters.TradosBilingualRTF
{
	/// <summary>
	/// Summary description for BilingualRTFConverterConfiguratorControl.
	/// </summary>
	public class BilingualRTFConverterConfiguratorControl : MSWordConfiguratorControl2
	{
		private System.Windows.Forms.CheckBox checkBox12;
		private System.Windows.Forms.CheckBox checkBox13;

		/// <summary>
		/// The creator of the control must provide a converter object.
		/// </summary>
		public BilingualRTFConverterConfiguratorControl(BilingualRTFConverter converter) : base(converter)
		{
			//
			// Required for designer support.
			//
			InitializeComponent();
			// Runs after InitializeComponent, since the controls passed in through this must
			// already exist.
			Bridarix.Utils.GUI.ControlLocalizerBase.ControlLocalizer.SetAllTexts(
				System.Reflection.Assembly.GetExecutingAssembly(), this );

            //we want to hide the docx import options because we are always legacy now. I don't want to undo all the GUI code by commenting it out.
            if(docxConfigControl != null)
				docxConfigControl.Visible = false;

			gbSelectImportType.Visible = false;
			// Legacy import is checked while its group stays hidden, so the user cannot change the
			// choice here.
			rbLegacyImport.Checked = true;
			
			gbLegacyExcludedStyles.Visible = false;
		}

		/**************************************************************************/
		/************************** Event handlers ********************************/
		/**************************************************************************/

		private void checkBox12_CheckedChanged(object sender, System.EventArgs e)
		{
			// The converter is updated as soon as the box is toggled, not later when the
			// configuration is read.
			converter.ImportMatchRateFromBilingual = checkBox12.Checked;
			changed = true;
		}

		private void checkBox13_CheckedChanged(object sender, System.EventArgs e)
		{
			converter.DoNotImportUnsegmentedContent = checkBox13.Checked;
			changed = true;
		}

		/**************************************************************************/
		/************************** Public properties *****************************/
		/**************************************************************************/
		
		/// <summary>
		/// The internal state of this configuration, after Commit().
		/// </summary>
		public override DocumentConverterConfigurationBase Configuration
		{
			get
			{
				// Each read builds a new object filled from the base configuration.
				BilingualRTFConverterConfiguration lc = new BilingualRTFConverterConfiguration();
				lc.CopyData(base.Configuration);
				return lc;
			}
			set
			{
				// The cast throws InvalidCastException for any other configuration type.
				BilingualRTFConverterConfiguration lc = (BilingualRTFConverterConfiguration)value;
				base.Configuration = lc;
				// The chained assignment sets the box first. If the value differs, CheckedChanged
				// fires, writes the converter and sets changed to true.
				converter.ImportMatchRateFromBilingual = checkBox12.Checked = lc.ImportMatchRateFromBilingual;
				converter.DoNotImportUnsegmentedContent = checkBox13.Checked = lc.DoNotImportUnsegmentedContent;
			}
		}

		/**************************************************************************/
		/************************** Windows Form Designer generated code **********/
		/**************************************************************************/
		
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Components are released only when disposing is true.
			if( disposing )
			{
				if(components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.checkBox12 = new System.Windows.Forms.CheckBox();
			this.checkBox13 = new System.Windows.Forms.CheckBox();
			this.gbLegacyImportOptions.SuspendLayout();
			this.gbLegacyExcludedStyles.SuspendLayout();
			this.gbSelectImportType.SuspendLayout();
			this.SuspendLayout();
			// 
			// checkBox1
			// 
			this.checkBox1.Size = new System.Drawing.Size(228, 24);
			// 
			// checkBox8
			// 
			this.checkBox8.Size = new System.Drawing.Size(228, 24);
			// 
			// checkBox9
			// 
			this.checkBox9.Size = new System.Drawing.Size(228, 24);
			this.checkBox9.TabIndex = 4;
			// 
			// gbLegacyImportOptions
			// 
			this.gbLegacyImportOptions.Controls.Add(this.checkBox12);
			this.gbLegacyImportOptions.Controls.Add(this.checkBox13);
			this.gbLegacyImportOptions.Location = new System.Drawing.Point(0, 0);
			this.gbLegacyImportOptions.Size = new System.Drawing.Size(504, 152);
			this.gbLegacyImportOptions.TabIndex = 0;
			this.gbLegacyImportOptions.Controls.SetChildIndex(this.horizontalLine1, 0);
			this.gbLegacyImportOptions.Controls.SetChildIndex(this.checkBox11, 0);
			this.gbLegacyImportOptions.Controls.SetChildIndex(this.checkBox13, 0);
			this.gbLegacyImportOptions.Controls.SetChildIndex(this.checkBox12, 0);
			this.gbLegacyImportOptions.Controls.SetChildIndex(this.checkBox14, 0);
			this.gbLegacyImportOptions.Controls.SetChildIndex(this.checkBox8, 0);
			this.gbLegacyImportOptions.Controls.SetChildIndex(this.checkBox9, 0);
			this.gbLegacyImportOptions.Controls.SetChildIndex(this.checkBox1, 0);
			// 
			// gbLegacyExcludedStyles
			// 
			this.gbLegacyExcludedStyles.Enabled = false;
			this.gbLegacyExcludedStyles.Location = new System.Drawing.Point(0, 156);
			this.gbLegacyExcludedStyles.Size = new System.Drawing.Size(504, 389);
			this.gbLegacyExcludedStyles.TabIndex = 1;
			// 
			// textBox1
			// 
			this.textBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
			    | System.Windows.Forms.AnchorStyles.Right)));
			// 
			// button1
			// 
			this.button1.TabIndex = 3;
			// 
			// button2
			// 
			this.button2.TabIndex = 4;
			// 
			// checkBox10
			// 
			this.checkBox10.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			// 
			// listViewStyles
			// 
			this.listViewStyles.Location = new System.Drawing.Point(8, 44);
			this.listViewStyles.Size = new System.Drawing.Size(308, 339);
			this.listViewStyles.TabIndex = 2;
			// 
			// checkBox11
			// 
			this.checkBox11.Location = new System.Drawing.Point(8, 124);
			this.checkBox11.TabIndex = 7;
			// 
			// checkBox14
			// 
			this.checkBox14.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)));
			this.checkBox14.Enabled = false;
			this.checkBox14.Location = new System.Drawing.Point(240, 16);
			this.checkBox14.Size = new System.Drawing.Size(259, 24);
			// 
			// chk_Aspose
			// 
			this.chk_Aspose.Location = new System.Drawing.Point(424, 40);
			// 
			// gbSelectImportType
			// 
			this.gbSelectImportType.Location = new System.Drawing.Point(324, 424);
			this.gbSelectImportType.Size = new System.Drawing.Size(141, 72);
			this.gbSelectImportType.Visible = false;
			// 
			// rbDocxImport
			// 
			this.rbDocxImport.Size = new System.Drawing.Size(125, 24);
			this.rbDocxImport.TabStop = false;
			// 
			// rbLegacyImport
			// 
			this.rbLegacyImport.Size = new System.Drawing.Size(125, 24);
			this.rbLegacyImport.TabStop = false;
			// 
			// horizontalLine1
			// 
			this.horizontalLine1.Location = new System.Drawing.Point(4, 110);
			this.horizontalLine1.Size = new System.Drawing.Size(492, 8);
			this.horizontalLine1.TabIndex = 6;
			this.horizontalLine1.TabStop = false;
			// 
			// checkBox12
			// 
			this.checkBox12.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
			this.checkBox12.Checked = true;
			this.checkBox12.CheckState = System.Windows.Forms.CheckState.Checked;
			this.checkBox12.Location = new System.Drawing.Point(239, 66);
			this.checkBox12.Name = "checkBox12";
			this.checkBox12.Size = new System.Drawing.Size(260, 40);
			this.checkBox12.TabIndex = 5;
			this.checkBox12.Text = "Import &match rate as pre-translation match rate";
			this.checkBox12.TextAlign = System.Drawing.ContentAlignment.TopLeft;
			this.checkBox12.UseVisualStyleBackColor = true;
			this.checkBox12.CheckedChanged += new System.EventHandler(this.checkBox12_CheckedChanged);
			// 
			// checkBox13
			// 
			this.checkBox13.Checked = true;
			this.checkBox13.CheckState = System.Windows.Forms.CheckState.Checked;
			this.checkBox13.Location = new System.Drawing.Point(239, 40);
			this.checkBox13.Name = "checkBox13";
			this.checkBox13.Size = new System.Drawing.Size(260, 24);
			this.checkBox13.TabIndex = 3;
			this.checkBox13.Text = "Do &not import unsegmented content";
			this.checkBox13.UseVisualStyleBackColor = true;
			this.checkBox13.CheckedChanged += new System.EventHandler(this.checkBox13_CheckedChanged);
			// 
			// BilingualRTFConverterConfiguratorControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.MinimumSize = new System.Drawing.Size(504, 548);
			this.Name = "BilingualRTFConverterConfiguratorControl";
			this.gbLegacyImportOptions.ResumeLayout(false);
			this.gbLegacyExcludedStyles.ResumeLayout(false);
			this.gbLegacyExcludedStyles.PerformLayout();
			this.gbSelectImportType.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		
	}
}
