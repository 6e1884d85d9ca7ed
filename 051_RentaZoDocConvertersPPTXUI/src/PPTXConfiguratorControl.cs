/*
 * Binds a PPTX converter configuration object to a panel of check boxes and radio buttons, in both
 * directions. Loading copies each configuration value into a control, and each control's
 * CheckedChanged handler writes its value straight back into the same configuration object and
 * calls OnChanged. Setting Checked during loading fires those handlers too, so every load is
 * followed by ResetChanged and a freshly loaded panel does not count as edited. The Configuration
 * setter copies incoming data into the held object rather than replacing it, so the getter keeps
 * returning one instance.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using RentaZo.DocConverters.OpenXML.Framework;
using static Bridarix.Utils.GUI.ControlLocalizerBase;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverterFramework.Sdk.UI;

namespace RentaZo.DocConverters.PPTX.UI
{
    /// <summary>
    /// Configuration panel for the PPTX converter.
    /// </summary>
    [Control(typeof(PPTXConverterConfiguration))]
    public partial class PPTXConfiguratorControl : ConverterConfiguratorControlBase
    {
        /// <summary>
        /// Written in place by every handler and returned as-is by the Configuration getter, so
        /// callers see each edit as soon as a control changes.
        /// </summary>
        private PPTXConverterConfiguration configuration;

        public PPTXConfiguratorControl(PPTXConverterConfiguration configuration)	
        {
            InitializeComponent();
            ControlLocalizer.SetAllTexts(Assembly.GetExecutingAssembly(), this);
            // Must be assigned before LoadOptionsFromConfiguration, because the handlers that
            // loading triggers write to this field.
            this.configuration = configuration;

            LoadOptionsFromConfiguration();

            // Clears the change state raised by handlers that fired while loading, so the new
            // panel starts out unchanged.
            ResetChanged();
        }

        private void LoadOptionsFromConfiguration()
        {
            // Assigning Checked raises CheckedChanged only when the value actually differs, so
            // handlers run only for options that differ from the designer state. For example,
            // cbImportAltTexts starts checked, so its handler fires here only when ImportAltTexts
            // is false.
            cbImportMaster.Checked = configuration.ImportMaster;
            cbImportNotes.Checked = configuration.ImportNotes;
            cbImportSoftBreaksAsInlineTags.Checked = configuration.ImportSoftBreakAsInlineTag;
            cbImportComments.Checked = configuration.ImportComments;
            cbImportSections.Checked = configuration.ImportSections;
            cbImportHiddenSlides.Checked = configuration.ImportHiddenSlides;
            cbImportAltTexts.Checked = configuration.ImportAltTexts;
            cbIgnoreSpacingAndKerning.Checked = configuration.IgnoreSpacingAndKerning;

            // Any ImportType other than Inline or RentaZo throws, leaving the panel partly loaded
            // with the check boxes already set.
            switch (configuration.ImportType)
            {
                case PPTXImportType.Inline:
                    // Checking one radio button in a group box unchecks its sibling, so setting
                    // only one button per group is enough.
                    rbInline.Checked = true;
                    break;

                case PPTXImportType.RentaZo:
                    rbRentaZo.Checked = true;
                    break;

                default:
                    throw new Exception("Unhandled type.");
            }

            // Any unlisted CompatibilityHandling value throws after the markup buttons have
            // already been set.
            switch (configuration.CompatibilityHandling)
            {
                case OpenXMLFramework.CompatibilityHandlingDuringImport.KeepAndImportBothBranches:
                    this.rbImportAllAltCont.Checked = true;
                    break;

                case OpenXMLFramework.CompatibilityHandlingDuringImport.ImportMostRecentAlternateContent:
                    this.rbImportMostRecentAltCont.Checked = true;
                    break;

                case OpenXMLFramework.CompatibilityHandlingDuringImport.KeepAndImportOnlyFallbackBranch:
                    this.rbImportFallbackBranch.Checked = true;
                    break;

                default:
                    throw new Exception("Unhandled CompatibilityHandling value.");
            }

            ResetChanged();
        }

        /// <summary>
        /// This handler serves both markup radio buttons, since rbRentaZo has no handler of its
        /// own. Switching either way toggles rbInline, so one call covers both directions. The else
        /// branch maps "rbInline unchecked" to RentaZo tags.
        /// </summary>
        private void rbInline_CheckedChanged(object sender, EventArgs e)
        {
            if (rbInline.Checked)
            {
                configuration.ImportType = PPTXImportType.Inline;
            }
            else
            {
                configuration.ImportType = PPTXImportType.RentaZo;
            }

            this.OnChanged(sender, e);
        }

        private void cbImportMaster_CheckedChanged(object sender, EventArgs e)
        {
            configuration.ImportMaster = cbImportMaster.Checked;
            this.OnChanged(sender, e);
        }

        private void cbImportNotes_CheckedChanged(object sender, EventArgs e)
        {
            configuration.ImportNotes = cbImportNotes.Checked;
            this.OnChanged(sender, e);
        }

        private void cbImportSoftBreaksAsInlineTags_CheckedChanged(object sender, EventArgs e)
        {
            configuration.ImportSoftBreakAsInlineTag = cbImportSoftBreaksAsInlineTags.Checked;
            this.OnChanged(sender, e);
        }

        private void cbImportComments_CheckedChanged(object sender, EventArgs e)
        {
            configuration.ImportComments = cbImportComments.Checked;
            this.OnChanged(sender, e);
        }

        private void cbImportSections_CheckedChanged(object sender, EventArgs e)
        {
            configuration.ImportSections = cbImportSections.Checked;
            this.OnChanged(sender, e);
        }

        private void cbImportHiddenSlides_CheckedChanged(object sender, EventArgs e)
        {
            configuration.ImportHiddenSlides = cbImportHiddenSlides.Checked;
            this.OnChanged(sender, e);
        }

        public override DocumentConverterConfigurationBase Configuration
        {
            get
            {
                return configuration;
            }
            set
            {
                // The cast throws InvalidCastException for any other configuration type. CopyData
                // fills the held object, so references already obtained from the getter still
                // point at the current settings.
                configuration.CopyData((PPTXConverterConfiguration) value);
                // Reloading fires handlers that write the same values back and raise OnChanged,
                // which the following ResetChanged then clears.
                LoadOptionsFromConfiguration();
                ResetChanged();
            }
        }

        private void rbImportAllAltCont_CheckedChanged(object sender, EventArgs e)
        {
            // Unchecking also raises CheckedChanged, so this guard stops the button being cleared
            // from overwriting the value. Switching from one compatibility option to another
            // therefore calls OnChanged twice, once for each button.
            if (this.rbImportAllAltCont.Checked)
            {
                this.configuration.CompatibilityHandling = OpenXMLFramework.CompatibilityHandlingDuringImport.KeepAndImportBothBranches;
            }

            this.OnChanged(sender, e);
        }

        private void rbImportMostRecentAltCont_CheckedChanged(object sender, EventArgs e)
        {
            if (this.rbImportMostRecentAltCont.Checked)
            {
                this.configuration.CompatibilityHandling = OpenXMLFramework.CompatibilityHandlingDuringImport.ImportMostRecentAlternateContent;
            }

            this.OnChanged(sender, e);
        }

        private void rbImportFallbackBranch_CheckedChanged(object sender, EventArgs e)
        {
            if (this.rbImportFallbackBranch.Checked)
            {
                this.configuration.CompatibilityHandling = OpenXMLFramework.CompatibilityHandlingDuringImport.KeepAndImportOnlyFallbackBranch;
            }

            this.OnChanged(sender, e);
        }

        private void cbImportAltTexts_CheckedChanged(object sender, EventArgs e)
        {
            this.configuration.ImportAltTexts = this.cbImportAltTexts.Checked;
            this.OnChanged(sender, e);
        }

        private void cbIgnoreSpacingAndKerning_CheckedChanged(object sender, EventArgs e)
        {
            // Same pattern as the other check boxes: copy the state into the configuration, then
            // report the change.
            this.configuration.IgnoreSpacingAndKerning = this.cbIgnoreSpacingAndKerning.Checked; this.OnChanged(sender, e);
        }
    }
}
