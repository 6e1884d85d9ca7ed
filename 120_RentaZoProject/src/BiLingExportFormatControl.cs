/*
 * Collects the export format and its settings for bilingual export, from four format radio buttons
 * and the per-format check boxes. The caller must run Init with the selection's flags before
 * reading ExportMode or Options. Every check box and radio button routes CheckedChanged to
 * commonEventHandler, which re-runs updateControls and then raises SelectedFormatChanged.
 * updateControls enables each format's options from the current radio choice, the Init flags and
 * two activation codes, and may change the selection itself.
 */
using System;
using System.Windows.Forms;
using RentaZo.Common.Localizer;
using RentaZo.Common;
using RentaZo.Common.Activation;
using System.Reflection;
using System.Runtime.CompilerServices;
using ExportModeEnum = RentaZo.Project.TranslationDocExportController.ExportModeEnum;
namespace RentaZo.Project
{
    /// <summary>
    /// A common control for all bi-lingual export settings, excluding the filename.
    /// </summary>
    [RentaZoLocalized]
    public partial class BiLingExportFormatControl : UserControl
    {
        /// <summary>
        /// Read by updateControls to enable or force options; Init overwrites all four before it
        /// updates the controls.
        /// </summary>
        public bool multiplefiles = false;
        public bool containsviews = false;
        public bool hasNonWordDoc = false;
        public bool multiLang = false;

        /// <summary>
        /// Backing delegate for SelectedFormatChanged, invoked only from commonEventHandler.
        /// </summary>
        private EventHandler ev;

        public event EventHandler SelectedFormatChanged
        {
            // Synchronized locks on this instance, so concurrent subscribers cannot lose a handler
            // while the delegate is being combined.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { ev += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { ev -= value; }
        }

        public BiLingExportFormatControl()
        {
            InitializeComponent();
            // Runs after InitializeComponent because the localizer sets texts on child controls
            // that must already exist.
            ControlLocalizer.Instance.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);
        }

        public void Init(bool multiplefiles, bool containsviews, bool hasNonWordDocument, bool multiLang)
        {
            // The flags are stored before initGlobalSettings and updateControls run, because any
            // updateControls call made during them reads these fields.
            this.multiplefiles = multiplefiles;
            this.containsviews = containsviews;
            this.hasNonWordDoc = hasNonWordDocument;
            this.multiLang = multiLang;
            initGlobalSettings();

            // Without licence code 106 XLIFF cannot be chosen, so any XLIFF selection moves to the
            // rentaZo bilingual format.
            if (ActivationHandler.GetAuthCode(107) != 1)
            {
                if (rbXLIFF.Checked)
                    rbRentaZoBilingual.Checked = true;

                rbXLIFF.Enabled = false;
            }

            updateControls();
        }

        /// <summary>
        /// The buttons are tested in a fixed order and the first checked one wins; with none
        /// checked the getter throws, and so does Options.
        /// </summary>
        public ExportModeEnum ExportMode
        {
            get
            {
                if (rbBilingualRTF.Checked)
                {
                    return ExportModeEnum.BilingualRTF;
                }
                else if (rbRentaZoBilingual.Checked)
                {
                    return ExportModeEnum.RentaZoBilingual;
                }
                else if (rbXLIFF.Checked)
                {
                    return ExportModeEnum.XLIFF;
                }
                else if (rbMultiColRTF.Checked)
                {
                    return ExportModeEnum.TwoColumnRTF;
                }
                else
                {
                    throw new Exception("No option selected");
                }
            }
        }

        public BiLingualExportOption Options
        {
            get
            {
                // Each value is read from Checked whatever the Enabled state, so disabled boxes
                // still report their state; for example, the default-checked skeleton box yields
                // true even when bilingual DOC is chosen.
                BiLingualExportOption opts = new BiLingualExportOption();
                opts.ExportMode = this.ExportMode;
                opts.BilingualXLIFFIncludeMultipleDocs = cbIncludeMultipleDocs.Checked;
                opts.BilingualXLIFFIncludeSkeleton = cbIncludeSkeleton.Checked;
                // No control of its own exists for the preview setting, so it takes the skeleton
                // box's value.
                opts.BilingualXLIFFIncludePreview = cbIncludeSkeleton.Checked; //the settings are married for some reason
                opts.BilingualXLIFFSaveAsCompressed = cbSaveCompressed.Checked;
                opts.BilingualRTFSupressContext = cbBilingualRTFSuppressContext.Checked;
                opts.BilingualRTFExportEmptySegmented = cbBilingualRTFExportEmptySegmented.Checked;
                opts.BilingualRTFSimpleFormatting = cbBilingRTFSimpleFormatting.Checked;
                return opts;
            }
        }

        public void SaveOptions()
        {
        }

        void initGlobalSettings()
        {
            rbRentaZoBilingual.Checked = true; //yes this is the default.
        }

        /// <summary>
        /// A radio switch raises CheckedChanged for both the old and the new button, so subscribers
        /// can be notified twice per switch; they receive this control as sender and null event
        /// args.
        /// </summary>
        private void commonEventHandler(Object sender, EventArgs e)
        {
            updateControls();
            if (ev != null)
                ev(this, null);
        }
        void updateControls()
        {
            //DOC options
            cbBilingualRTFSuppressContext.Enabled = rbBilingualRTF.Checked;
            cbBilingualRTFExportEmptySegmented.Enabled = rbBilingualRTF.Checked;
            // Simple formatting can be toggled only for bilingual DOC when every document is Word;
            // with a non-Word document it stays disabled but is forced on below.
            cbBilingRTFSimpleFormatting.Enabled = rbBilingualRTF.Checked && !hasNonWordDoc;

            if (hasNonWordDoc)
                cbBilingRTFSimpleFormatting.Checked = true;

            if (cbBilingRTFSimpleFormatting.Enabled && hasNonWordDoc)
                cbBilingRTFSimpleFormatting.Checked = true;

            // Without licence code 106, non-Word documents lock the export to the rentaZo bilingual
            // format; Word-only selections keep bilingual DOC but lose simple formatting. Setting
            // Checked here raises CheckedChanged, which re-enters this method through
            // commonEventHandler.
            if (ActivationHandler.GetAuthCode(106) != 1)
            {
                if (hasNonWordDoc)
                {
                    rbBilingualRTF.Enabled = false;
                    rbRentaZoBilingual.Checked = true;
                }
                else
                {
                    if (cbBilingRTFSimpleFormatting.Checked)
                        cbBilingRTFSimpleFormatting.Checked = false;
                    if (cbBilingRTFSimpleFormatting.Enabled)
                        cbBilingRTFSimpleFormatting.Enabled = false;
                }
            }

            //XLIFF options
            cbIncludeMultipleDocs.Enabled = rbXLIFF.Checked && multiplefiles && !multiLang;
            // The skeleton option is locked whenever the selection contains views, but its checked
            // state still reaches Options.
            cbIncludeSkeleton.Enabled = rbXLIFF.Checked && !containsviews;
            cbSaveCompressed.Enabled = rbXLIFF.Checked;
        }
    }
}
