/*
 * Windows Forms control for editing a TTXFilterConfiguration, with one check box for importing
 * unsegmented content and two radio buttons choosing inline tags or formatting tags for TRADOS
 * tags. Options flow from the configuration into the controls in LoadOptionsFromConfiguration.
 * They flow back through the CheckedChanged handlers, which write the new value and call
 * OnChanged.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

using RentaZo.Common;
using RentaZo.Common.Localizer;

using RentaZo.DocConverterFramework;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverterFramework.Sdk.UI;

namespace RentaZo.DocConverters.TTX
{
    [RentaZoLocalized]
    public class TTXConfiguratorControl : ConverterConfiguratorControlBase
    {
        /// <summary>
        /// The constructor argument replaces this object, but the Configuration setter copies into
        /// the current instance instead of replacing it.
        /// </summary>
        private TTXFilterConfiguration configuration = new TTXFilterConfiguration();

        private GroupBox gbImportableContent;
        private CheckBox cbImportUnsegmentedContent;
        private GroupBox gbImportType;
        private RadioButton rbImportFormatingTag;
        private RadioButton rbImportInlineTag;
        private IContainer components;

        #region Component Designer generated code

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
			this.gbImportableContent = new System.Windows.Forms.GroupBox();
			this.cbImportUnsegmentedContent = new System.Windows.Forms.CheckBox();
			this.gbImportType = new System.Windows.Forms.GroupBox();
			this.rbImportFormatingTag = new System.Windows.Forms.RadioButton();
			this.rbImportInlineTag = new System.Windows.Forms.RadioButton();
			this.gbImportableContent.SuspendLayout();
			this.gbImportType.SuspendLayout();
			this.SuspendLayout();
			// 
			// gbImportableContent
			// 
			this.gbImportableContent.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.gbImportableContent.Controls.Add(this.cbImportUnsegmentedContent);
			this.gbImportableContent.Location = new System.Drawing.Point(0, 0);
			this.gbImportableContent.Name = "gbImportableContent";
			this.gbImportableContent.Size = new System.Drawing.Size(504, 48);
			this.gbImportableContent.TabIndex = 0;
			this.gbImportableContent.TabStop = false;
			this.gbImportableContent.Text = "Content to import";
			// 
			// cbImportUnsegmentedContent
			// 
			this.cbImportUnsegmentedContent.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.cbImportUnsegmentedContent.Location = new System.Drawing.Point(8, 19);
			this.cbImportUnsegmentedContent.Name = "cbImportUnsegmentedContent";
			this.cbImportUnsegmentedContent.Size = new System.Drawing.Size(490, 20);
			this.cbImportUnsegmentedContent.TabIndex = 0;
			this.cbImportUnsegmentedContent.Text = "Import unsegmented content";
			this.cbImportUnsegmentedContent.UseVisualStyleBackColor = true;
			this.cbImportUnsegmentedContent.CheckedChanged += new System.EventHandler(this.cbImportUnsegmentedContent_CheckedChanged);
			// 
			// gbImportType
			// 
			this.gbImportType.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.gbImportType.Controls.Add(this.rbImportFormatingTag);
			this.gbImportType.Controls.Add(this.rbImportInlineTag);
			this.gbImportType.Location = new System.Drawing.Point(0, 56);
			this.gbImportType.Name = "gbImportType";
			this.gbImportType.Size = new System.Drawing.Size(504, 89);
			this.gbImportType.TabIndex = 1;
			this.gbImportType.TabStop = false;
			this.gbImportType.Text = "Select import type";
			// 
			// rbImportFormatingTag
			// 
			this.rbImportFormatingTag.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.rbImportFormatingTag.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
			this.rbImportFormatingTag.Location = new System.Drawing.Point(8, 42);
			this.rbImportFormatingTag.Name = "rbImportFormatingTag";
			this.rbImportFormatingTag.Size = new System.Drawing.Size(491, 42);
			this.rbImportFormatingTag.TabIndex = 1;
			this.rbImportFormatingTag.Text = "Use uninterpreted formatting {tags} to represent TRADOS tags";
			this.rbImportFormatingTag.TextAlign = System.Drawing.ContentAlignment.TopLeft;
			this.rbImportFormatingTag.UseVisualStyleBackColor = true;
			// 
			// rbImportInlineTag
			// 
			this.rbImportInlineTag.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.rbImportInlineTag.Checked = true;
			this.rbImportInlineTag.Location = new System.Drawing.Point(8, 19);
			this.rbImportInlineTag.Name = "rbImportInlineTag";
			this.rbImportInlineTag.Size = new System.Drawing.Size(491, 20);
			this.rbImportInlineTag.TabIndex = 0;
			this.rbImportInlineTag.TabStop = true;
			this.rbImportInlineTag.Text = "Use inline tags to represent TRADOS tags";
			this.rbImportInlineTag.UseVisualStyleBackColor = true;
			this.rbImportInlineTag.CheckedChanged += new System.EventHandler(this.rbImportInlineTag_CheckedChanged);
			// 
			// TTXConfiguratorControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.gbImportType);
			this.Controls.Add(this.gbImportableContent);
			this.Name = "TTXConfiguratorControl";
			this.Size = new System.Drawing.Size(504, 512);
			this.gbImportableContent.ResumeLayout(false);
			this.gbImportType.ResumeLayout(false);
			this.ResumeLayout(false);

        }



        #endregion

		
        /// <summary>
        /// Leaves the controls at their designer defaults: inline tags selected and unsegmented
        /// content unchecked.
        /// </summary>
        public TTXConfiguratorControl()
        {
            InitializeComponent();
            ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);
        }

        public TTXConfiguratorControl(TTXFilterConfiguration configuration)
        {
            InitializeComponent();
            ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);
            this.configuration = configuration;

            LoadOptionsFromConfiguration();
            ResetChanged();
        }

        /// <summary>
        /// Sets the current options in the configurator control from the configuration object.
        /// </summary>
        private void LoadOptionsFromConfiguration()
        {
			// Setting Checked fires the CheckedChanged handlers, which write the same values back
			// and call OnChanged, so ResetChanged is called after loading.
			cbImportUnsegmentedContent.Checked = configuration.ImportUnsegmentedContent;
			rbImportInlineTag.Checked = configuration.ConvertUTsToITags;
			rbImportFormatingTag.Checked = !configuration.ConvertUTsToITags;
            ResetChanged();
        }

        /// <summary>
        /// The configuration chosen in the configurator control.
        /// </summary>
        public override DocumentConverterConfigurationBase Configuration
        {
            get
            {
                return this.configuration;
            }

            set
            {
                // The cast throws InvalidCastException if value is not a TTXFilterConfiguration;
                // the two Supports flags are also set here.
                configuration.CopyData((TTXFilterConfiguration)value);
                configuration.SupportsBasicFormating = value.SupportsBasicFormating;
                configuration.SupportsXmlCommands = value.SupportsXmlCommands;
                LoadOptionsFromConfiguration();
                ResetChanged();
            }
        }

		private void cbImportUnsegmentedContent_CheckedChanged(object sender, EventArgs e)
		{
			configuration.ImportUnsegmentedContent = cbImportUnsegmentedContent.Checked;
			OnChanged(sender, e);
		}
		
        /// <summary>
        /// The formatting-tag button has no handler of its own. Because both buttons share a group
        /// box, checking either one changes rbImportInlineTag.Checked and reaches this handler.
        /// </summary>
        private void rbImportInlineTag_CheckedChanged(object sender, EventArgs e)
        {
            configuration.ConvertUTsToITags = rbImportInlineTag.Checked;
            OnChanged(sender, e);
        }
    }
}
