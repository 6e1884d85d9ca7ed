/*
 * Top-level settings control for the HTML filter. It hosts an XmlBasedHTMLConfiguratorControl and
 * a LegacyHTMLConfiguratorControl, both built on the same HTMLFilterConfiguration object. The two
 * radio buttons write ImportType and decide which of the two is docked into panelSettings. Changed
 * events from either sub-editor are forwarded through OnChanged. LoadOptionsFromConfiguration
 * always ends with ResetChanged, so loading does not count as an edit.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Reflection;


using RentaZo.DocConverterFramework.Sdk.UI;
using static Bridarix.Utils.GUI.ControlLocalizerBase;

namespace RentaZo.DocConverters.HTML.UI
{
	[Control(typeof(HTMLFilterConfiguration))]
	public class HTMLConfiguratorControl : ConverterConfiguratorControlBase
	{
		private XmlBasedHTMLConfiguratorControl xmlcontrol;
		private LegacyHTMLConfiguratorControl legacycontrol;
		/// <summary>
		/// updateConfigurationReference replaces this object. The sub-editors hold this same
		/// reference, which is why the Configuration setter copies data into it instead of
		/// assigning a new one.
		/// </summary>
		HTMLFilterConfiguration configuration = new HTMLFilterConfiguration();
		#region Windows Form Designer generated code
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		private GroupBox gbImportType;
		private System.Windows.Forms.RadioButton rbLegacy;
		private System.Windows.Forms.RadioButton rbXmlBased;
		private System.Windows.Forms.GroupBox gbImportOptions;
		private System.Windows.Forms.Panel panelSettings;
		#endregion

		public HTMLConfiguratorControl()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			ControlLocalizer.SetAllTexts(Assembly.GetExecutingAssembly(), this);

			this.ResetChanged();

			// Builds the sub-editors against the default configuration, so the control works when
			// created without an argument.
			updateConfigurationReference(configuration);
		}

		private void updateConfigurationReference(HTMLFilterConfiguration configuration)
		{
			this.configuration = configuration;

			// Detaches the old sub-editors before they are replaced, so they no longer forward
			// Changed.
			if (this.xmlcontrol != null)
				this.xmlcontrol.Changed -= new EventHandler(OnChanged);

			if (this.legacycontrol != null)
				this.legacycontrol.Changed -= new EventHandler(OnChanged);

			this.xmlcontrol = new XmlBasedHTMLConfiguratorControl(configuration);
			this.legacycontrol = new LegacyHTMLConfiguratorControl(configuration);

			// Options are loaded before the Changed handlers are attached, so checkbox updates
			// raised during loading are not forwarded.
			this.LoadOptionsFromConfiguration();

			this.xmlcontrol.Changed += new EventHandler(OnChanged);
			this.legacycontrol.Changed += new EventHandler(OnChanged);

			this.ResetChanged();
		}

		public HTMLConfiguratorControl(HTMLFilterConfiguration configuration) : this()
		{
			// The chained constructor already built sub-editors for a default configuration; this
			// call replaces them with ones bound to the given object.
			updateConfigurationReference(configuration);
		}

		public void LoadOptionsFromConfiguration()
		{
			if (this.configuration.ImportType == HTMLFilterConfiguration.HtmlImportType.UseXmlFilter)
			{
				// Setting Checked raises rbXmlBased_CheckedChanged, which enters this method again
				// and then calls OnChanged. The guard skips that when the button is already
				// checked, and ResetChanged below still runs after it.
				if (!this.rbXmlBased.Checked)
					this.rbXmlBased.Checked = true;
			}
			else
			{
				if (!this.rbLegacy.Checked)
					this.rbLegacy.Checked = true;
			}

			updateSettingsPanel();

			this.xmlcontrol.LoadOptionsFromConfiguration();
			this.legacycontrol.LoadOptionsFromConfiguration();

			this.ResetChanged();
		}

		private void updateSettingsPanel()
		{
			// Only the sub-editor that matches the checked radio button stays in the panel. The
			// null checks let this run before both sub-editors exist.
			this.panelSettings.Controls.Clear();

			if (this.rbXmlBased.Checked && this.xmlcontrol != null)
			{
				this.panelSettings.Controls.Add(this.xmlcontrol);
				this.xmlcontrol.Dock = DockStyle.Fill;
			}

			if (this.rbLegacy.Checked && this.legacycontrol != null)
			{
				this.panelSettings.Controls.Add(this.legacycontrol);
				this.legacycontrol.Dock = DockStyle.Fill;
			}
		}

		public override RentaZo.DocConverterFramework.Sdk.DocumentConverterConfigurationBase Configuration
		{
			get
			{
				return configuration;
			}
			set
			{
				// Copies into the existing object so both sub-editors keep seeing current values.
				// A value of another configuration type fails the cast with InvalidCastException.
				this.configuration.CopyData((HTMLFilterConfiguration)value);

				this.LoadOptionsFromConfiguration();
			}
		}

		private void rbXmlBased_CheckedChanged(object sender, EventArgs e)
		{
			// The button that becomes unchecked also raises this event. Returning early leaves the
			// work to the handler of the button that became checked.
			if (this.rbXmlBased.Checked)
				this.configuration.ImportType = HTMLFilterConfiguration.HtmlImportType.UseXmlFilter;
			else
				return;

			LoadOptionsFromConfiguration();
			OnChanged(sender, e);
		}

		private void rbLegacy_CheckedChanged(object sender, EventArgs e)
		{
			if (this.rbLegacy.Checked)
				this.configuration.ImportType = HTMLFilterConfiguration.HtmlImportType.UseLegacyHtmlFilter;
			else
				return;

			// Reloads so the panel shows the legacy sub-editor, then reports the switch as a
			// change.
			LoadOptionsFromConfiguration();
			OnChanged(sender, e);
		}

		#region Windows Form Designer generated code
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.gbImportType = new System.Windows.Forms.GroupBox();
            this.rbLegacy = new System.Windows.Forms.RadioButton();
            this.rbXmlBased = new System.Windows.Forms.RadioButton();
            this.gbImportOptions = new System.Windows.Forms.GroupBox();
            this.panelSettings = new System.Windows.Forms.Panel();
            this.gbImportType.SuspendLayout();
            this.gbImportOptions.SuspendLayout();
            this.SuspendLayout();
            // 
            // gbImportType
            // 
            this.gbImportType.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left)
                        | AnchorStyles.Right)));
            this.gbImportType.Controls.Add(this.rbLegacy);
            this.gbImportType.Controls.Add(this.rbXmlBased);
            this.gbImportType.Location = new System.Drawing.Point(4, 0);
            this.gbImportType.Name = "gbImportType";
            this.gbImportType.Size = new System.Drawing.Size(496, 72);
            this.gbImportType.TabIndex = 0;
            this.gbImportType.TabStop = false;
            this.gbImportType.Text = "Select import type";
            // 
            // rbLegacy
            // 
            this.rbLegacy.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left)
                        | AnchorStyles.Right)));
            this.rbLegacy.Location = new System.Drawing.Point(8, 44);
            this.rbLegacy.Name = "rbLegacy";
            this.rbLegacy.Size = new System.Drawing.Size(482, 20);
            this.rbLegacy.TabIndex = 1;
            this.rbLegacy.TabStop = true;
            this.rbLegacy.Text = "Import markup as &rentaZo {tags}";
            this.rbLegacy.UseVisualStyleBackColor = true;
            this.rbLegacy.CheckedChanged += new System.EventHandler(this.rbLegacy_CheckedChanged);
            // 
            // rbXmlBased
            // 
            this.rbXmlBased.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left)
                        | AnchorStyles.Right)));
            this.rbXmlBased.Location = new System.Drawing.Point(8, 20);
            this.rbXmlBased.Name = "rbXmlBased";
            this.rbXmlBased.Size = new System.Drawing.Size(482, 20);
            this.rbXmlBased.TabIndex = 0;
            this.rbXmlBased.TabStop = true;
            this.rbXmlBased.Text = "Import markup as &inline tags";
            this.rbXmlBased.UseVisualStyleBackColor = true;
            this.rbXmlBased.CheckedChanged += new System.EventHandler(this.rbXmlBased_CheckedChanged);
            // 
            // gbImportOptions
            // 
            this.gbImportOptions.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
                        | AnchorStyles.Left)
                        | AnchorStyles.Right)));
            this.gbImportOptions.Controls.Add(this.panelSettings);
            this.gbImportOptions.Location = new System.Drawing.Point(4, 76);
            this.gbImportOptions.Name = "gbImportOptions";
            this.gbImportOptions.Size = new System.Drawing.Size(496, 400);
            this.gbImportOptions.TabIndex = 1;
            this.gbImportOptions.TabStop = false;
            this.gbImportOptions.Text = "Import settings";
            // 
            // panelSettings
            // 
            this.panelSettings.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
                        | AnchorStyles.Left)
                        | AnchorStyles.Right)));
            this.panelSettings.Location = new System.Drawing.Point(7, 16);
            this.panelSettings.Name = "panelSettings";
            this.panelSettings.Size = new System.Drawing.Size(483, 376);
            this.panelSettings.TabIndex = 0;
            // 
            // HTMLConfiguratorControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Controls.Add(this.gbImportOptions);
            this.Controls.Add(this.gbImportType);
            this.MinimumSize = new System.Drawing.Size(496, 481);
            this.Name = "HTMLConfiguratorControl";
            this.Size = new System.Drawing.Size(504, 481);
            this.gbImportType.ResumeLayout(false);
            this.gbImportOptions.ResumeLayout(false);
            this.ResumeLayout(false);

		}
		#endregion
	}
}
