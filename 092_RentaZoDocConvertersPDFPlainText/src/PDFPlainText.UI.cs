/*
 * A WinForms configurator control for a PDF converter: it edits the converter that the factory
 * returns for the given configuration, and hosts an embedded DOCX configurator on a second tab.
 * The constructor builds the designer layout, localizes texts, gets the converter and creates the
 * DOCX control, then copies the converter's state into the controls and clears the changed flag.
 * Each event handler writes its control's value straight back to the converter and raises
 * OnChanged. The Configuration setter copies incoming data into the existing configuration and
 * refreshes the controls. Choosing plain text import hides the conversion options and removes the
 * DOCX tab.
 */
#region Using directives

using RentaZo.Common;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverterFramework.Sdk.UI;
using RentaZo.DocConverters.DOCX.UI;
using static Bridarix.Utils.GUI.ControlLocalizerBase;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Text;
using System.Windows.Forms;

#endregion

namespace RentaZo.DocConverters.PDFPlainText
{
    /// <summary>
    /// Configuration control for the PDF plain text converter
    /// </summary>
    [Control(typeof(PDFPlainTextConverterConfig))]
    public class PDFPlainTextConfiguratorConfig : ConverterConfiguratorControlBase
    {
        #region Member variables

        /// <summary>
        /// Converter corresponding to this control
        /// </summary>
        private PDFPlainTextConverter converter = null;

        /// <summary>
        /// Built from the DOCXConfiguration nested in the converter's configuration; its HasChanges
        /// is folded into this control's HasChanges.
        /// </summary>
        protected DOCXConfiguratorControl docxConfigControl = null;

        #endregion

        #region Construction

        /// <summary>
        /// Create the control and initialize it with the specified configuration
        /// </summary>
        public PDFPlainTextConfiguratorConfig(PDFPlainTextConverterConfig configuration)
            : base()
        {
            // Must run first, because localization and createDOCXcontrol both use controls created
            // here, for example tbDocx.Width.
            InitializeComponent();

            ControlLocalizer.SetAllTexts(Assembly.GetExecutingAssembly(), this);

            // Set up converter object
            converter = (PDFPlainTextConverter)DocumentConverterFactoryProvider.Instance.GetConverterForConfiguration(configuration);
            // Must follow the converter assignment, which it reads, and precede
            // updateFromConfigObject, which calls docxConfigControl.LoadOptionsFromConfiguration
            // and would hit a null field otherwise.
            createDOCXcontrol();

            updateFromConfigObject(converter);
            // Setting Checked and Text in updateFromConfigObject fires the change handlers, which
            // call OnChanged; this clears that flag so a freshly loaded control does not report
            // itself as changed.
            this.ResetChanged();
        }

        private void createDOCXcontrol()
        {
            this.docxConfigControl = new DOCXConfiguratorControl(((PDFPlainTextConverterConfig)converter.Configuration).DOCXConfiguration);
            this.docxConfigControl.Visible = true;
            this.docxConfigControl.Top = 8;
            this.docxConfigControl.Left = 0;
            // The width is taken once at creation; the four-sided Anchor then keeps the control
            // sized with the tab page.
            this.docxConfigControl.Width = tbDocx.Width;
            docxConfigControl.LoadOptionsFromConfiguration();
            this.docxConfigControl.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right | AnchorStyles.Bottom;
            tbDocx.Controls.Add(this.docxConfigControl);
        }

        #endregion

        #region From DocConverterFramework

        /// <summary>
        /// Configuration object used by this control
        /// </summary>
        public override DocumentConverterConfigurationBase Configuration
        {
            get
            {
                return converter.Configuration;
            }
            set
            {
                // The value is cast to PDFPlainTextConverterConfig, so a configuration of another
                // type throws InvalidCastException. Data is copied into the converter's existing
                // configuration object rather than replacing it.
                converter.Configuration.CopyData((PDFPlainTextConverterConfig) value);
                updateFromConfigObject(converter);
                this.ResetChanged();
            }
        }

        #endregion

        #region Protected methods

        /// <summary>
        /// Update the controls based on the specified converter
        /// </summary>
        /// <param name="sourceConverter">The converter to use for the DOCX configuration</param>
        private void updateFromConfigObject(PDFPlainTextConverter sourceConverter)
        {
            // The radio, checkbox and text states are read from the converter field;
            // sourceConverter only supplies the DOCX configuration, and both callers pass that
            // same field. Setting Checked reruns updateImportType, which writes ImportType back.
            // For OpenXmlAsDocx this line unchecks plain text and the next line checks DOCX, so
            // ImportType ends up unchanged.
            this.rbImportAsPlainText.Checked = converter.ImportType == PdfImportType.PlainText;
            this.rbImportAsDocx.Checked = converter.ImportType == PdfImportType.OpenXmlAsDocx;

            // rbKeepFormatting has no handler of its own. Checking it unchecks its sibling in
            // gbConversionType, which fires rbTextFlowConversion_CheckedChanged.
            this.rbTextFlowConversion.Checked = converter.ConversionType == PdfConversionType.TextFlow;
            this.rbKeepFormatting.Checked = converter.ConversionType == PdfConversionType.KeepFormatting;

            this.cbSetProximity.Checked = converter.ProximityIsSet;
            this.tbProximity.Enabled = converter.ProximityIsSet;
            // The invariant culture matches the parse in tbProximity_TextChanged, so "0.5"
            // round-trips under any user locale. Setting Text also triggers that parse.
            this.tbProximity.Text = converter.RelativeHorizontalProximity.ToString(System.Globalization.CultureInfo.InvariantCulture.NumberFormat);

            this.cbBulletSigns.Checked = converter.RecognizeBullets;

            (this.converter.Configuration as PDFPlainTextConverterConfig).DOCXConfiguration.CopyData(((sourceConverter.Configuration as PDFPlainTextConverterConfig).DOCXConfiguration));
            // Reloads the embedded control so it shows the configuration values just copied.
            docxConfigControl.LoadOptionsFromConfiguration();

            showSelectedControls();
        }

        #endregion

        #region Event handlers

        /// <summary>
        /// Switching between the two import radios fires both handlers, one for the uncheck and one
        /// for the check. Both derive the same result from rbImportAsPlainText.Checked.
        /// </summary>
        private void rbImportAsDocx_CheckedChanged(object sender, EventArgs e)
        {
            updateImportType(sender, e);
        }

        private void rbImportAsPlainText_CheckedChanged(object sender, EventArgs e)
        {
            updateImportType(sender, e);
        }

        private void rbTextFlowConversion_CheckedChanged(object sender, EventArgs e)
        {
            // Unchecked means KeepFormatting, because these two radios are the only ones in their
            // group.
            if (rbTextFlowConversion.Checked)
            {
                converter.ConversionType = PdfConversionType.TextFlow;
            }
            else
            {
                converter.ConversionType = PdfConversionType.KeepFormatting;
            }
            OnChanged(sender, e);
        }

        #endregion

        #region Show selected controls

        private void showSelectedControls()
        {
            // With plain text import the option groups and the DOCX tab are hidden, and only the
            // explanatory label is shown.
            bool onlyFromPlainText = converter.ImportType == PdfImportType.PlainText;
            gbConversionOptions.Visible = gbConversionType.Visible = !onlyFromPlainText;

            this.lblNoFurtherOptions.Visible = onlyFromPlainText;
            this.tbDocx.Visible = !onlyFromPlainText;

            if (onlyFromPlainText)
            {
                // Replaces the designer's default label text with the localized resource string
                // each time plain text is shown.
                this.lblNoFurtherOptions.Text = RentaZoResourceManager.Instance.GetString("DocConverters.PDF.PlainText.NoFurtherOptions");
            }

            if (onlyFromPlainText)
            {
                // Setting Visible on a TabPage does not hide its tab header, so the page is
                // removed here and added back below.
                tabControl1.TabPages.Remove(tbDocx);
            }
            else
            {
                // The count check keeps tbDocx from being added twice. With General and DOCX
                // present the count is 2 and nothing happens; after a removal it is 1 and the page
                // is added back at the end.
                if (tabControl1.TabPages.Count == 1)
                    tabControl1.TabPages.Add(tbDocx);
            }

        }

        /// <summary>
        /// Update the import type based on the selected import option
        /// </summary>
        private void updateImportType(object sender, EventArgs e)
        {
            if (rbImportAsPlainText.Checked)
            {
                converter.ImportType = PdfImportType.PlainText;
            }
            else
            {
                converter.ImportType = PdfImportType.OpenXmlAsDocx;
            }

            showSelectedControls();

            OnChanged(sender, e);
        }        

        #endregion

        #region Proximity options

        /// <summary>
        /// Changing the "set text proximity" setting enables/disables corresponding controls
        /// </summary>
        private void cbSetProximity_CheckedChanged(object sender, EventArgs e)
        {
            // The proximity value stays stored in the converter even while the text box is
            // disabled.
            converter.ProximityIsSet = this.cbSetProximity.Checked;

            this.tbProximity.Enabled = converter.ProximityIsSet;
            OnChanged(sender, e);
        }

        /// <summary>
        /// Changing the "recognize bullet point symbols" setting
        /// </summary>
        private void cbBulletSigns_CheckedChanged(object sender, EventArgs e)
        {
            converter.RecognizeBullets = this.cbBulletSigns.Checked;

            OnChanged(sender, e);
        }

        /// <summary>
        /// Tring to parse the text as float. If successful, proximity changes.
        /// </summary>
        private void tbProximity_TextChanged(object sender, EventArgs e)
        {
            // This runs on every keystroke. Text such as "" or "." fails to parse, and the
            // exception is swallowed, so the converter keeps the last valid value and OnChanged is
            // not raised.
            try
            {
                converter.RelativeHorizontalProximity = float.Parse(tbProximity.Text, System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                OnChanged(sender, e);
            }
            catch
            {
            }
        }

        /// <summary>
        /// This function makes sure the user can type only valid numbers
        /// (numbers with a decimal point where only one point can be typed).
        /// </summary>
        private void tbProximity_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Control characters such as backspace, digits and '.' pass through; setting Handled
            // drops any other key.
            if (!Char.IsControl(e.KeyChar) && !Char.IsDigit(e.KeyChar) && (e.KeyChar != '.'))
            {
                e.Handled = true;
            }

            // A second '.' is rejected once the text already contains one. For example, typing '.'
            // into "0.5" is blocked.
            if ((e.KeyChar == '.') && ((sender as TextBox).Text.IndexOf('.') > -1))
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// From ConverterConfiguratorControlBase: we're dirty if the docx configurator control is dirty
        /// </summary>
        public override bool HasChanges
        {
            get
            {
                // The control is dirty if either its own changed flag or the embedded DOCX control
                // reports changes.
                return base.HasChanges || this.docxConfigControl.HasChanges;
            }
        }

        #endregion

        #region UI Related

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // InitializeComponent never assigns components, so this null guard keeps Dispose from
            // failing.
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
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tbGeneral = new System.Windows.Forms.TabPage();
            this.lblNoFurtherOptions = new System.Windows.Forms.Label();
            this.gbConversionOptions = new System.Windows.Forms.GroupBox();
            this.tbProximity = new System.Windows.Forms.TextBox();
            this.cbBulletSigns = new System.Windows.Forms.CheckBox();
            this.cbSetProximity = new System.Windows.Forms.CheckBox();
            this.gbConversionType = new System.Windows.Forms.GroupBox();
            this.rbKeepFormatting = new System.Windows.Forms.RadioButton();
            this.rbTextFlowConversion = new System.Windows.Forms.RadioButton();
            this.gbSelectPdfImportType = new System.Windows.Forms.GroupBox();
            this.rbImportAsDocx = new System.Windows.Forms.RadioButton();
            this.rbImportAsPlainText = new System.Windows.Forms.RadioButton();
            this.tbDocx = new System.Windows.Forms.TabPage();
            this.tabControl1.SuspendLayout();
            this.tbGeneral.SuspendLayout();
            this.gbConversionOptions.SuspendLayout();
            this.gbConversionType.SuspendLayout();
            this.gbSelectPdfImportType.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabControl1
            // 
            this.tabControl1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tabControl1.Controls.Add(this.tbGeneral);
            this.tabControl1.Controls.Add(this.tbDocx);
            this.tabControl1.Location = new System.Drawing.Point(0, 0);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(504, 548);
            this.tabControl1.TabIndex = 0;
            // 
            // tbGeneral
            // 
            this.tbGeneral.Controls.Add(this.lblNoFurtherOptions);
            this.tbGeneral.Controls.Add(this.gbConversionOptions);
            this.tbGeneral.Controls.Add(this.gbConversionType);
            this.tbGeneral.Controls.Add(this.gbSelectPdfImportType);
            this.tbGeneral.Location = new System.Drawing.Point(4, 22);
            this.tbGeneral.Name = "tbGeneral";
            this.tbGeneral.Padding = new System.Windows.Forms.Padding(3);
            this.tbGeneral.Size = new System.Drawing.Size(496, 522);
            this.tbGeneral.TabIndex = 0;
            this.tbGeneral.Text = "General";
            this.tbGeneral.UseVisualStyleBackColor = true;
            // 
            // lblNoFurtherOptions
            // 
            this.lblNoFurtherOptions.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblNoFurtherOptions.Location = new System.Drawing.Point(2, 267);
            this.lblNoFurtherOptions.Name = "lblNoFurtherOptions";
            this.lblNoFurtherOptions.Size = new System.Drawing.Size(494, 40);
            this.lblNoFurtherOptions.TabIndex = 3;
            this.lblNoFurtherOptions.Text = "Plain text conversion has no further options.";
            this.lblNoFurtherOptions.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // gbConversionOptions
            // 
            this.gbConversionOptions.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gbConversionOptions.Controls.Add(this.tbProximity);
            this.gbConversionOptions.Controls.Add(this.cbBulletSigns);
            this.gbConversionOptions.Controls.Add(this.cbSetProximity);
            this.gbConversionOptions.Location = new System.Drawing.Point(2, 151);
            this.gbConversionOptions.Name = "gbConversionOptions";
            this.gbConversionOptions.Size = new System.Drawing.Size(493, 88);
            this.gbConversionOptions.TabIndex = 2;
            this.gbConversionOptions.TabStop = false;
            this.gbConversionOptions.Text = "Conversion options";
            // 
            // tbProximity
            // 
            this.tbProximity.Location = new System.Drawing.Point(32, 40);
            this.tbProximity.Name = "tbProximity";
            this.tbProximity.Size = new System.Drawing.Size(68, 20);
            this.tbProximity.TabIndex = 1;
            this.tbProximity.TextChanged += new System.EventHandler(this.tbProximity_TextChanged);
            this.tbProximity.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.tbProximity_KeyPress);
            // 
            // cbBulletSigns
            // 
            this.cbBulletSigns.Location = new System.Drawing.Point(8, 64);
            this.cbBulletSigns.Name = "cbBulletSigns";
            this.cbBulletSigns.Size = new System.Drawing.Size(472, 20);
            this.cbBulletSigns.TabIndex = 2;
            this.cbBulletSigns.Text = "Recognize &bullet point symbols";
            this.cbBulletSigns.UseVisualStyleBackColor = true;
            this.cbBulletSigns.CheckedChanged += new System.EventHandler(this.cbBulletSigns_CheckedChanged);
            // 
            // cbSetProximity
            // 
            this.cbSetProximity.Location = new System.Drawing.Point(8, 20);
            this.cbSetProximity.Name = "cbSetProximity";
            this.cbSetProximity.Size = new System.Drawing.Size(472, 24);
            this.cbSetProximity.TabIndex = 0;
            this.cbSetProximity.Text = "Specify relative horizontal pr&oximity (between 0 and 1)";
            this.cbSetProximity.UseVisualStyleBackColor = true;
            this.cbSetProximity.CheckedChanged += new System.EventHandler(this.cbSetProximity_CheckedChanged);
            // 
            // gbConversionType
            // 
            this.gbConversionType.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gbConversionType.Controls.Add(this.rbKeepFormatting);
            this.gbConversionType.Controls.Add(this.rbTextFlowConversion);
            this.gbConversionType.Location = new System.Drawing.Point(2, 81);
            this.gbConversionType.Name = "gbConversionType";
            this.gbConversionType.Size = new System.Drawing.Size(493, 68);
            this.gbConversionType.TabIndex = 1;
            this.gbConversionType.TabStop = false;
            this.gbConversionType.Text = "Conversion mode";
            // 
            // rbKeepFormatting
            // 
            this.rbKeepFormatting.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.rbKeepFormatting.Location = new System.Drawing.Point(8, 40);
            this.rbKeepFormatting.Name = "rbKeepFormatting";
            this.rbKeepFormatting.Size = new System.Drawing.Size(477, 24);
            this.rbKeepFormatting.TabIndex = 1;
            this.rbKeepFormatting.TabStop = true;
            this.rbKeepFormatting.Text = "&Attempt to keep formatting (some text may be lost)";
            this.rbKeepFormatting.UseVisualStyleBackColor = true;
            // 
            // rbTextFlowConversion
            // 
            this.rbTextFlowConversion.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.rbTextFlowConversion.Location = new System.Drawing.Point(8, 16);
            this.rbTextFlowConversion.Name = "rbTextFlowConversion";
            this.rbTextFlowConversion.Size = new System.Drawing.Size(477, 24);
            this.rbTextFlowConversion.TabIndex = 0;
            this.rbTextFlowConversion.TabStop = true;
            this.rbTextFlowConversion.Text = "Text &flow conversion (might slightly change formatting)";
            this.rbTextFlowConversion.UseVisualStyleBackColor = true;
            this.rbTextFlowConversion.CheckedChanged += new System.EventHandler(this.rbTextFlowConversion_CheckedChanged);
            // 
            // gbSelectPdfImportType
            // 
            this.gbSelectPdfImportType.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gbSelectPdfImportType.Controls.Add(this.rbImportAsDocx);
            this.gbSelectPdfImportType.Controls.Add(this.rbImportAsPlainText);
            this.gbSelectPdfImportType.Location = new System.Drawing.Point(2, 3);
            this.gbSelectPdfImportType.Name = "gbSelectPdfImportType";
            this.gbSelectPdfImportType.Size = new System.Drawing.Size(493, 72);
            this.gbSelectPdfImportType.TabIndex = 0;
            this.gbSelectPdfImportType.TabStop = false;
            this.gbSelectPdfImportType.Text = "PDF conversion";
            // 
            // rbImportAsDocx
            // 
            this.rbImportAsDocx.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.rbImportAsDocx.Location = new System.Drawing.Point(8, 43);
            this.rbImportAsDocx.Name = "rbImportAsDocx";
            this.rbImportAsDocx.Size = new System.Drawing.Size(461, 24);
            this.rbImportAsDocx.TabIndex = 2;
            this.rbImportAsDocx.TabStop = true;
            this.rbImportAsDocx.Text = "Import by converting to DOC&X";
            this.rbImportAsDocx.UseVisualStyleBackColor = true;
            this.rbImportAsDocx.CheckedChanged += new System.EventHandler(this.rbImportAsDocx_CheckedChanged);
            // 
            // rbImportAsPlainText
            // 
            this.rbImportAsPlainText.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.rbImportAsPlainText.Location = new System.Drawing.Point(8, 19);
            this.rbImportAsPlainText.Name = "rbImportAsPlainText";
            this.rbImportAsPlainText.Size = new System.Drawing.Size(461, 24);
            this.rbImportAsPlainText.TabIndex = 1;
            this.rbImportAsPlainText.TabStop = true;
            this.rbImportAsPlainText.Text = "Import by converting to &Plain Text";
            this.rbImportAsPlainText.UseVisualStyleBackColor = true;
            this.rbImportAsPlainText.CheckedChanged += new System.EventHandler(this.rbImportAsPlainText_CheckedChanged);
            // 
            // tbDocx
            // 
            this.tbDocx.Location = new System.Drawing.Point(4, 22);
            this.tbDocx.Name = "tbDocx";
            this.tbDocx.Padding = new System.Windows.Forms.Padding(3);
            this.tbDocx.Size = new System.Drawing.Size(496, 522);
            this.tbDocx.TabIndex = 1;
            this.tbDocx.Text = "DOCX options";
            this.tbDocx.UseVisualStyleBackColor = true;
            // 
            // PDFPlainTextConfiguratorConfig
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tabControl1);
            this.MinimumSize = new System.Drawing.Size(504, 548);
            this.Name = "PDFPlainTextConfiguratorConfig";
            this.Size = new System.Drawing.Size(504, 548);
            this.tabControl1.ResumeLayout(false);
            this.tbGeneral.ResumeLayout(false);
            this.gbConversionOptions.ResumeLayout(false);
            this.gbConversionOptions.PerformLayout();
            this.gbConversionType.ResumeLayout(false);
            this.gbSelectPdfImportType.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private IContainer components;

        private TabControl tabControl1;
        private TabPage tbDocx;
        private TabPage tbGeneral;
        protected GroupBox gbSelectPdfImportType;
        protected RadioButton rbImportAsDocx;
        protected RadioButton rbImportAsPlainText;
        protected GroupBox gbConversionType;
        protected RadioButton rbKeepFormatting;
        protected RadioButton rbTextFlowConversion;
        protected GroupBox gbConversionOptions;
        private TextBox tbProximity;
        private CheckBox cbBulletSigns;
        private CheckBox cbSetProximity;
        private Label lblNoFurtherOptions;

        #endregion
    }
}
