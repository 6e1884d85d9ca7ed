/*
 * Shows the MXLIFF converter's two settings as two pairs of radio buttons and keeps them in step
 * with a private configuration object. The settings are how joined-segment borders are marked and
 * which match rate is exported. The ViewState setter copies the incoming configuration and pushes
 * it into the buttons. Each button's CheckedChanged handler writes its option back and raises
 * OnChanged. The getter returns a new copy, so callers do not get the control's own instance.
 */
using RentaZo.DocConverterFramework.Sdk.UI;
using RentaZo.DocConverterFramework.Sdk;
using System;
using System.Windows.Forms;
using RentaZo.DocConverterFramework;
using static Bridarix.Utils.GUI.ControlLocalizerBase;
using System.Reflection;

namespace RentaZo.DocConverters.MXLIFF
{
    public partial class MXLIFFConfigurationControl : ParagraphBasedConfigControlBase
    {
        /// <summary>
        /// Working copy edited by the radio-button handlers; each ViewState set replaces it with a
        /// new instance rather than editing it.
        /// </summary>
        private MXLIFFConfiguration config = new MXLIFFConfiguration();

        public MXLIFFConfigurationControl()
            : base()
        {
            InitializeComponent();
            ControlLocalizer.SetAllTexts(Assembly.GetExecutingAssembly(), this);
        }

        public override ParagraphBasedConverterConfigBase ViewState
        {
            get
            {
                var result = new MXLIFFConfiguration();
                result.CopyData(config);
                return result;
            }
            set
            {
                // A fresh instance is filled rather than storing value itself, so the control does
                // not keep the caller's object.
                config = new MXLIFFConfiguration();
                config.CopyData(value as MXLIFFConfiguration);
                // When this changes a button's state, its CheckedChanged handler runs, writes the
                // same option back into config and raises OnChanged.
                UpdateUIAccordingToConfig();
            }
        }

        public void UpdateUIAccordingToConfig()
        {
            // A value matching neither case leaves both buttons as they were.
            switch (config.JoinTagOption)
            {
                case JoinTagOptions.Inline:
                    rbJoinTagsAsInlineTags.Checked = true;
                    break;
                case JoinTagOptions.Structural:
                    rbJoinTagsAsStructuralTags.Checked = true;
                    break;
            }

            switch (config.ExportMatchRateOption)
            {
                case WriteRentaZoMatchRate.WriteMyMatchRate:
                    rbExportMyMatchRate.Checked = true;
                    break;
                case WriteRentaZoMatchRate.KeepMatchRateFromSource:
                    rbKeepTheMatchRatesFromSource.Checked = true;
                    break;
            }
        }

        /// <summary>
        /// Both buttons of a pair sit in one group box, so checking one unchecks the other and both
        /// handlers run. Only the checked one writes config, but each raises OnChanged.
        /// </summary>
        private void rbJoinTagsAsInlineTags_CheckedChanged(object sender, EventArgs e)
        {
            if (rbJoinTagsAsInlineTags.Checked)
            {
                config.JoinTagOption = JoinTagOptions.Inline;
            }
            this.OnChanged(sender, e);
        }

        private void rbJoinTagsAsStructuralTags_CheckedChanged(object sender, EventArgs e)
        {
            if (rbJoinTagsAsStructuralTags.Checked)
            {
                config.JoinTagOption = JoinTagOptions.Structural;
            }
            this.OnChanged(sender, e);
        }

        private void rbExportMyMatchRate_CheckedChanged(object sender, EventArgs e)
        {
            if (rbExportMyMatchRate.Checked)
            {
                config.ExportMatchRateOption = WriteRentaZoMatchRate.WriteMyMatchRate;
            }
            this.OnChanged(sender, e);
        }

        private void rbKeepTheMatchRatesFromSource_CheckedChanged(object sender, EventArgs e)
        {
            if (rbKeepTheMatchRatesFromSource.Checked)
            {
                config.ExportMatchRateOption = WriteRentaZoMatchRate.KeepMatchRateFromSource;
            }
            this.OnChanged(sender, e);
        }

    }
}
