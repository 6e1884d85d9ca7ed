/*
 * Shows the MIF converter's options as check boxes and radio buttons and keeps them in step with
 * one configuration object. Each change handler writes its control's value into the configuration,
 * reloads every control through LoadOptionsFromConfiguration, then calls OnChanged. The
 * constructor and the Configuration setter load the controls and call ResetChanged last. The
 * forced-hyphen check box and its two radio buttons together map onto one option value: none, as
 * tag or as normal hyphen.
 */
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverterFramework.Sdk.UI;
using static Bridarix.Utils.GUI.ControlLocalizerBase;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Reflection;

namespace RentaZo.DocConverters.MIF.UI
{
	/// <summary>Configuration user interface for the MIF converter. This is usually
	/// a panel, and an instance of it will be embedded in rentaZo when the user
	/// opens the configuration for this converter.</summary>
	[Control(typeof(MifConverterConfiguration))]
	public class MIFConfiguratorControl
                : ConverterConfiguratorControlBase
	{
		/// <summary>
		/// Set once in the constructor. The Configuration setter copies new data into this same
		/// object instead of replacing it, so holders of this reference see later edits.
		/// </summary>
		private MifConverterConfiguration config;

		//used by VS designer
		private IContainer components;	
		private GroupBox gbPageTypes;
		private CheckBox cbBody;
		private CheckBox cbMaster;
		private CheckBox cbReference;
		private GroupBox gbMarkers;
		private CheckBox cbImportIndexMarkers;
		private CheckBox cbBreakBeforeHardReturn;
		private GroupBox gbChars;
		private RadioButton rbImportAsNormalHyphen;
		private RadioButton rbImportAsTag;
		private CheckBox cbImportForcedHyphens;


		/// <summary>Constructor.</summary>
		/// <param name="config">The configuration object of this converter instance.</param>
		public MIFConfiguratorControl(MifConverterConfiguration config)
		{
			InitializeComponent();
			ControlLocalizer.SetAllTexts(Assembly.GetExecutingAssembly(), this);

			// The controls must exist before loading. ResetChanged runs after the load, once any
			// change handlers fired by its Checked assignments have finished.
			this.config = config;
			LoadOptionsFromConfiguration();
			ResetChanged();
		}


		/// <summary>
		/// Returns the converter configuration object associated with this converter instance.
		/// Note that several instances of one converter can be used by the user,
		/// for example when the source file type is not known.
		/// </summary>
		/// <returns>the converter configuration object</returns>
		public override DocumentConverterConfigurationBase Configuration
		{
			get
			{
				return this.config;
			}
			set
			{
				// The cast throws InvalidCastException when value is not a
				// MifConverterConfiguration.
				this.config.CopyData((MifConverterConfiguration)value);
				LoadOptionsFromConfiguration();
				ResetChanged();
			}
		}


		private void LoadOptionsFromConfiguration()
		{
			cbBody.Checked = config.ImportBody;
			cbReference.Checked = config.ImportReference;
			cbMaster.Checked = config.ImportMaster;
			cbImportIndexMarkers.Checked = config.ImportIndexMarkers;
			cbBreakBeforeHardReturn.Checked = config.BreakBeforeHardReturn;

			// The radio buttons are set only for a nonzero option. For zero they keep their last
			// state, so ticking the box again restores the earlier choice.
			cbImportForcedHyphens.Checked = config.ForcedHyphenImportOption != 0;
			if (config.ForcedHyphenImportOption != 0)
			{
				rbImportAsNormalHyphen.Checked = (config.ForcedHyphenImportOption == MifConverterConfiguration.ForcedHyphenImportOptions.AsNormalHyphen);
				rbImportAsTag.Checked = (config.ForcedHyphenImportOption == MifConverterConfiguration.ForcedHyphenImportOptions.AsTag);
			}

			// The radio choice can be edited only while forced hyphens are imported.
			rbImportAsTag.Enabled = cbImportForcedHyphens.Checked;
			rbImportAsNormalHyphen.Enabled = cbImportForcedHyphens.Checked;

			ResetChanged();
		}


		private void cbBody_CheckedChanged(object sender, EventArgs e)
		{
			config.ImportBody = cbBody.Checked;
			// Setting Checked in the reload raises CheckedChanged only when the value differs. The
			// configuration already matches this box, so the reload does not call back into this
			// handler.
			LoadOptionsFromConfiguration();
			OnChanged(sender, e);
		}


		private void cbReference_CheckedChanged(object sender, EventArgs e)
		{
			config.ImportReference = cbReference.Checked;
			LoadOptionsFromConfiguration();
			OnChanged(sender, e);
		}


		private void cbMaster_CheckedChanged(object sender, EventArgs e)
		{
			config.ImportMaster = cbMaster.Checked;
			LoadOptionsFromConfiguration();
			OnChanged(sender, e);
		}

		private void cbImportIndexMarkers_CheckedChanged(object sender, EventArgs e)
		{
			config.ImportIndexMarkers = cbImportIndexMarkers.Checked;
			LoadOptionsFromConfiguration();
			OnChanged(sender, e);
		}

		private void cbBreakBeforeHardReturn_CheckedChanged(object sender, EventArgs e)
		{
			config.BreakBeforeHardReturn = cbBreakBeforeHardReturn.Checked;
			LoadOptionsFromConfiguration();
			OnChanged(sender, e);
		}

		private void cbImportForcedHyphens_CheckedChanged(object sender, EventArgs e)
		{
			// With rbImportAsTag still checked, ticking the box sets AsTag. Unticking sets none
			// and leaves the radio buttons as they are.
			if (cbImportForcedHyphens.Checked)
			{
				config.ForcedHyphenImportOption = rbImportAsTag.Checked ? MifConverterConfiguration.ForcedHyphenImportOptions.AsTag
										: MifConverterConfiguration.ForcedHyphenImportOptions.AsNormalHyphen;
			}
			else
			{
				config.ForcedHyphenImportOption = MifConverterConfiguration.ForcedHyphenImportOptions.none;
			}

			LoadOptionsFromConfiguration();
			OnChanged(sender, e);
		}

		private void rbImportAsTag_CheckedChanged(object sender, EventArgs e)
		{
			// Both radio handlers take the option from rbImportAsTag alone, because selecting one
			// button in the group unchecks the other and both handlers fire. For example, clicking
			// the non-breaking hyphen button clears rbImportAsTag and yields AsNormalHyphen.
			config.ForcedHyphenImportOption = rbImportAsTag.Checked ? MifConverterConfiguration.ForcedHyphenImportOptions.AsTag
									: MifConverterConfiguration.ForcedHyphenImportOptions.AsNormalHyphen;
			LoadOptionsFromConfiguration();
			OnChanged(sender, e);
		}

		private void rbImportAsNormalHyphen_CheckedChanged(object sender, EventArgs e)
		{
			config.ForcedHyphenImportOption = rbImportAsTag.Checked ? MifConverterConfiguration.ForcedHyphenImportOptions.AsTag
									: MifConverterConfiguration.ForcedHyphenImportOptions.AsNormalHyphen;
			LoadOptionsFromConfiguration();
			OnChanged(sender, e);
		}

		/// <summary>
		/// Releases all resources used by the MIFConfiguratorControl.
		/// </summary>
		/// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
		protected override void Dispose( bool disposing )
		{
			// Managed components are released only when disposing is true, not on the finalizer
			// path.
			if (disposing && (components != null) )
				components.Dispose();

			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.gbPageTypes = new GroupBox();
			this.cbMaster = new CheckBox();
			this.cbReference = new CheckBox();
			this.cbBody = new CheckBox();
			this.gbMarkers = new GroupBox();
			this.cbBreakBeforeHardReturn = new CheckBox();
			this.cbImportIndexMarkers = new CheckBox();
			this.gbChars = new GroupBox();
			this.rbImportAsNormalHyphen = new RadioButton();
			this.rbImportAsTag = new RadioButton();
			this.cbImportForcedHyphens = new CheckBox();
			this.gbPageTypes.SuspendLayout();
			this.gbMarkers.SuspendLayout();
			this.gbChars.SuspendLayout();
			this.SuspendLayout();
			// 
			// gbPageTypes
			// 
			this.gbPageTypes.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) 
				| AnchorStyles.Right)));
			this.gbPageTypes.Controls.Add(this.cbMaster);
			this.gbPageTypes.Controls.Add(this.cbReference);
			this.gbPageTypes.Controls.Add(this.cbBody);
			this.gbPageTypes.Location = new Point(0, 0);
			this.gbPageTypes.Name = "gbPageTypes";
			this.gbPageTypes.Size = new Size(504, 92);
			this.gbPageTypes.TabIndex = 0;
			this.gbPageTypes.TabStop = false;
			this.gbPageTypes.Text = "Select the page types you wish to import";
			// 
			// cbMaster
			// 
			this.cbMaster.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) 
				| AnchorStyles.Right)));
			this.cbMaster.Location = new Point(8, 68);
			this.cbMaster.Name = "cbMaster";
			this.cbMaster.Size = new Size(472, 20);
			this.cbMaster.TabIndex = 2;
			this.cbMaster.Text = "&Master pages";
			this.cbMaster.UseVisualStyleBackColor = true;
			this.cbMaster.CheckedChanged += new EventHandler(this.cbMaster_CheckedChanged);
			// 
			// cbReference
			// 
			this.cbReference.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) 
				| AnchorStyles.Right)));
			this.cbReference.Location = new Point(8, 44);
			this.cbReference.Name = "cbReference";
			this.cbReference.Size = new Size(472, 20);
			this.cbReference.TabIndex = 1;
			this.cbReference.Text = "&Reference pages";
			this.cbReference.UseVisualStyleBackColor = true;
			this.cbReference.CheckedChanged += new EventHandler(this.cbReference_CheckedChanged);
			// 
			// cbBody
			// 
			this.cbBody.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) 
				| AnchorStyles.Right)));
			this.cbBody.Checked = true;
			this.cbBody.CheckState = CheckState.Checked;
			this.cbBody.Location = new Point(8, 20);
			this.cbBody.Name = "cbBody";
			this.cbBody.Size = new Size(472, 20);
			this.cbBody.TabIndex = 0;
			this.cbBody.Text = "&Body pages";
			this.cbBody.UseVisualStyleBackColor = true;
			this.cbBody.CheckedChanged += new EventHandler(this.cbBody_CheckedChanged);
			// 
			// gbMarkers
			// 
			this.gbMarkers.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) 
				| AnchorStyles.Right)));
			this.gbMarkers.Controls.Add(this.cbBreakBeforeHardReturn);
			this.gbMarkers.Controls.Add(this.cbImportIndexMarkers);
			this.gbMarkers.Location = new Point(0, 204);
			this.gbMarkers.Name = "gbMarkers";
			this.gbMarkers.Size = new Size(504, 72);
			this.gbMarkers.TabIndex = 2;
			this.gbMarkers.TabStop = false;
			this.gbMarkers.Text = "Miscellaneous";
			// 
			// cbBreakBeforeHardReturn
			// 
			this.cbBreakBeforeHardReturn.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) 
				| AnchorStyles.Right)));
			this.cbBreakBeforeHardReturn.Location = new Point(8, 44);
			this.cbBreakBeforeHardReturn.Name = "cbBreakBeforeHardReturn";
			this.cbBreakBeforeHardReturn.Size = new Size(472, 20);
			this.cbBreakBeforeHardReturn.TabIndex = 1;
			this.cbBreakBeforeHardReturn.Text = "Har&d return character induces segment break";
			this.cbBreakBeforeHardReturn.UseVisualStyleBackColor = true;
			this.cbBreakBeforeHardReturn.CheckedChanged += new EventHandler(this.cbBreakBeforeHardReturn_CheckedChanged);
			// 
			// cbImportIndexMarkers
			// 
			this.cbImportIndexMarkers.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) 
				| AnchorStyles.Right)));
			this.cbImportIndexMarkers.Checked = true;
			this.cbImportIndexMarkers.CheckState = CheckState.Checked;
			this.cbImportIndexMarkers.Location = new Point(8, 20);
			this.cbImportIndexMarkers.Name = "cbImportIndexMarkers";
			this.cbImportIndexMarkers.Size = new Size(472, 20);
			this.cbImportIndexMarkers.TabIndex = 0;
			this.cbImportIndexMarkers.Text = "Import &index markers";
			this.cbImportIndexMarkers.UseVisualStyleBackColor = true;
			this.cbImportIndexMarkers.CheckedChanged += new EventHandler(this.cbImportIndexMarkers_CheckedChanged);
			// 
			// gbChars
			// 
			this.gbChars.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) 
				| AnchorStyles.Right)));
			this.gbChars.Controls.Add(this.rbImportAsNormalHyphen);
			this.gbChars.Controls.Add(this.rbImportAsTag);
			this.gbChars.Controls.Add(this.cbImportForcedHyphens);
			this.gbChars.Location = new Point(0, 100);
			this.gbChars.Name = "gbChars";
			this.gbChars.Size = new Size(504, 96);
			this.gbChars.TabIndex = 1;
			this.gbChars.TabStop = false;
			this.gbChars.Text = "Special characters";
			// 
			// rbImportAsNormalHyphen
			// 
			this.rbImportAsNormalHyphen.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) 
				| AnchorStyles.Right)));
			this.rbImportAsNormalHyphen.Location = new Point(34, 65);
			this.rbImportAsNormalHyphen.Name = "rbImportAsNormalHyphen";
			this.rbImportAsNormalHyphen.Size = new Size(446, 20);
			this.rbImportAsNormalHyphen.TabIndex = 2;
			this.rbImportAsNormalHyphen.Text = "Import as &non-breaking hyphen (U+2011)";
			this.rbImportAsNormalHyphen.UseVisualStyleBackColor = true;
			this.rbImportAsNormalHyphen.CheckedChanged += new EventHandler(this.rbImportAsNormalHyphen_CheckedChanged);
			// 
			// rbImportAsTag
			// 
			this.rbImportAsTag.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) 
				| AnchorStyles.Right)));
			this.rbImportAsTag.Checked = true;
			this.rbImportAsTag.Location = new Point(34, 42);
			this.rbImportAsTag.Name = "rbImportAsTag";
			this.rbImportAsTag.Size = new Size(446, 20);
			this.rbImportAsTag.TabIndex = 1;
			this.rbImportAsTag.TabStop = true;
			this.rbImportAsTag.Text = "Import as &tag";
			this.rbImportAsTag.UseVisualStyleBackColor = true;
			this.rbImportAsTag.CheckedChanged += new EventHandler(this.rbImportAsTag_CheckedChanged);
			// 
			// cbImportForcedHyphens
			// 
			this.cbImportForcedHyphens.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) 
				| AnchorStyles.Right)));
			this.cbImportForcedHyphens.Checked = true;
			this.cbImportForcedHyphens.CheckState = CheckState.Checked;
			this.cbImportForcedHyphens.Location = new Point(8, 20);
			this.cbImportForcedHyphens.Name = "cbImportForcedHyphens";
			this.cbImportForcedHyphens.Size = new Size(472, 20);
			this.cbImportForcedHyphens.TabIndex = 0;
			this.cbImportForcedHyphens.Text = "Import forced h&yphens";
			this.cbImportForcedHyphens.UseVisualStyleBackColor = true;
			this.cbImportForcedHyphens.CheckedChanged += new EventHandler(this.cbImportForcedHyphens_CheckedChanged);
			// 
			// MIFConfiguratorControl
			// 
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add(this.gbChars);
			this.Controls.Add(this.gbMarkers);
			this.Controls.Add(this.gbPageTypes);
			this.MinimumSize = new Size(504, 512);
			this.Name = "MIFConfiguratorControl";
			this.Size = new Size(504, 512);
			this.gbPageTypes.ResumeLayout(false);
			this.gbMarkers.ResumeLayout(false);
			this.gbChars.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
	}
}
