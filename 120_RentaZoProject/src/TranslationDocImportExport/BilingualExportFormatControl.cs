/*
 * Lets the user pick a bilingual export format (XLIFF, bilingual RTF, two-column RTF or table
 * DOCX) and its options, and turns that choice into a BilingualExportOption. The constructor
 * restores a saved option set from an XML config file. The caller then runs Configure with the
 * documents to export; it decides whether full-formatting RTF export is possible and whether
 * version history may be included. Every radio and checkbox change goes through updateControls,
 * which works out which options are enabled or forced, and then raises SelectedFormatChanged. The
 * caller reads Options or ExportMode at the end; the only setting the control writes itself is the
 * auto-open user preference.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.TranslationEnvironment;
using Bridarix.Utils;
using RentaZo.Common.Resources;
using RentaZo.Controls;
using RentaZo.Utils.Gui.CommonControls;
using System.IO;
using RentaZo.Common.Activation;

namespace RentaZo.Project.TranslationDocImportExport
{
    public class BilingualExportFormatControl : UserControl
    {
        /// <summary>
        /// Set by Configure when at least one selected document cannot be exported with full
        /// formatting; updateControls then forces the simple-formatting checkbox on and locks it.
        /// </summary>
        private bool tradosBilingMustUseSimpleFormatting;
        /// <summary>
        /// Set by Configure only when a DOCX-imported MSWord document blocks full formatting; shows
        /// the red warning and the help link while the bilingual RTF mode is selected.
        /// </summary>
        private bool showTradosBilingualWarning;
        /// <summary>
        /// Starts as true so that updateControls, run by the checkbox changes in the constructor,
        /// does not clear the history checkbox before Configure supplies the real value.
        /// </summary>
        private bool canExportVersionHistory = true;

        /// <summary>
        /// Raised after each selection change, once updateControls has run; the handlers receive
        /// null as the event data.
        /// </summary>
        public event EventHandler SelectedFormatChanged;

        #region constructor

        /// <summary>
        /// Building the control fires the CheckedChanged handlers for each restored value, but no
        /// SelectedFormatChanged subscriber can be attached yet. If the file is missing or cannot
        /// be deserialized, the designer defaults stay in place: XLIFF with skeleton, history and
        /// compression all checked.
        /// </summary>
        public BilingualExportFormatControl(string configFilePath)
            : base()
        {
            InitializeComponent();

            // localize
            ControlLocalizer.Instance.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);

            cbAutoOpenBilingualDoc.Checked = RentaZo.Controls.Application.UserSettings.UserApplicationData.Instance.AutoOpenBilingualDocAfterExport;

            linkLabelLearnMore.LinkClicked += new LinkLabelLinkClickedEventHandler(linkLabelLearnMore_LinkClicked);
            linkSimplifyPlainXliffExport.LinkClicked += new LinkLabelLinkClickedEventHandler(linkSimplifyPlainXliffExport_LinkClicked);

            // read config
            if (Bridarix.Utils.SafeSaveLoadFileStream.FileExists(configFilePath))
            {
                // Returns null on any read or parse error, so a corrupt config file falls back to
                // the defaults and is not thrown to the caller.
                BilingualExportOption option = SerializationHelper.DeserializeXMLFallbackToNullOnError<BilingualExportOption>(configFilePath);
                if (option != null)
                {
                    // export mode is one of these
                    if (option.ExportMode == BilingualExportModes.BilingualRTF)
                    {
                        rbBilingualRTF.Checked = true;
                    }
                    else if (option.ExportMode == BilingualExportModes.XLIFF)
                    {
                        rbXLIFF.Checked = true;
                    }
                    else if (option.ExportMode == BilingualExportModes.TwoColumnRTF)
                    {
                        rbTwoColumnRTF.Checked = true;
                    }
                    else if (option.ExportMode == BilingualExportModes.TableDocx && rbTableDocx.Enabled)
                    {
                        // Checking one of these radios fires its handler, which clears rbXLIFF by
                        // hand because rbXLIFF has a different parent container.
                        rbTableDocx.Checked = true;
                    }

                    // These values are applied after the mode, so each change runs updateControls
                    // again and the final enabled states match both the mode and the options.
                    cbBilingualRTFExportEmptySegmented.Checked = option.BilingualRtf.SegmentedContextEmptyTranslation;
                    cbBilingualRTFSuppressContext.Checked = option.BilingualRtf.SuppressContext;
                    cbXliffIncludeMajorHistory.Checked = option.Xliff.ExportMajorVersionHistory;
                    cbXliffIncludeSkeleton.Checked = option.Xliff.IncludeSkeleton;
                    cbXliffSaveCompressed.Checked = option.Xliff.Compressed;
                }
            }
        }
        #endregion

        #region common event handler

        /// <summary>
        /// Called when documents are selected
        /// </summary>
        public void Configure(IEnumerable<DocumentInfo> documents, bool canExportVersionHistory, string projectDirectory)
        {
            // Both flags are worked out again on every call, so results from an earlier selection
            // do not carry over.
            this.showTradosBilingualWarning = false;
            // Simple formatting is required as soon as any document is a view, has no skeleton, or
            // was imported by a converter other than the bilingual RTF or MSWord ones. For
            // example, one plain-text document in the selection is enough to lock simple
            // formatting for all of them.
            this.tradosBilingMustUseSimpleFormatting =
                documents.Any(doc =>
                    doc.IsView ||
                    !doc.HasSkeleton ||
                    (
                        doc.FilterName != "RentaZo.DocConverters.TradosBilingualRTF.BilingualRTFConverter"
                        && doc.FilterName != "RentaZo.DocConverters.MSWord.MSWordConverter"
                    )
                );
            if (!tradosBilingMustUseSimpleFormatting)
            {
                // undo this, if the documents also allow the column formatting, and not just simple

                // create a config pool - this is a kind of a hack
                ConverterPool pool = DocumentConverterFactory.CreateConverterPool();

                // all documents should also have converter configs, and the converter configs
                // should be MSWordConverterConfiguration instances that allow formatting
                foreach (DocumentInfo doc in documents)
                {
                    // Only the document configs are examined here. A DOCX import locks simple
                    // formatting and shows the warning, but the loop goes on. Any other MSWord
                    // import type is skipped. A config that is not an MSWord one locks simple
                    // formatting and ends the loop. A document with no doc.config ends the loop
                    // but leaves full formatting allowed.
                    string docDirPath = doc.GetDocumentStorageDirectoryPath(projectDirectory);

                    if (Directory.Exists(docDirPath) && File.Exists(Path.Combine(docDirPath, "doc.config")))
                    {
                        // The pool from DocumentConverterFactory is passed in only so that
                        // ReadConfigFile can create the configuration object for the filter.
                        DocumentConverterConfigurationBase config = DocumentConverterConfigurationBase.ReadConfigFile(docDirPath, doc.StaticInfo.FilterName, pool);

                        if (config != null && (config is RentaZo.DocConverters.MSWord.MSWordConverterConfiguration))
                        {
                            if ((config as RentaZo.DocConverters.MSWord.MSWordConverterConfiguration).ImportType != RentaZo.DocConverters.MSWord.MSWordConverterConfiguration.MSWordImportType.DOCX)
                            {
                                // this one is not going to be fully formatted, so ignore it!
                                continue;
                            }

                            // do not allow full formatting export
                            this.tradosBilingMustUseSimpleFormatting = true;
                            this.showTradosBilingualWarning = true;
                        }
                        else
                        {
                            // this is not MS Word import!
                            this.tradosBilingMustUseSimpleFormatting = true;
                            // The warning is cleared here even if an earlier DOCX document set it,
                            // because the help text does not apply to documents that were not
                            // imported through MSWord.
                            this.showTradosBilingualWarning = false;
                            break;
                        }
                    }
                    else
                    {
                        this.showTradosBilingualWarning = false;
                        // this document might not have a converter config at all
                        break;
                    }
                }
            }

            // Stored before updateControls, which reads the flag to lock or clear the
            // major-history checkbox.
            this.canExportVersionHistory = canExportVersionHistory;
            updateControls();
        }

        private void commonEventHandler(object sender, EventArgs e)
        {
            updateControls();

            if (this.SelectedFormatChanged != null)
            {
                this.SelectedFormatChanged(this, null);
            }
        }

        /// <summary>
        /// Reapplies every rule that links one option to another, from the current checkbox and
        /// radio states. It runs again whenever one of those states changes, and setting a control
        /// here can fire the handlers and re-enter it.
        /// </summary>
        private void updateControls()
        {
            cbBilingualRTFSuppressContext.Enabled = cbBilingualRTFExportEmptySegmented.Enabled = rbBilingualRTF.Checked;

            // The simple-formatting choice is available only for bilingual RTF, and only when no
            // document forces it.
            cbBilingRTFSimpleFormatting.Enabled = rbBilingualRTF.Checked && !tradosBilingMustUseSimpleFormatting;
            if (tradosBilingMustUseSimpleFormatting)
            {
                cbBilingRTFSimpleFormatting.Checked = true;
            }

            linkLabelLearnMore.Visible = showTradosBilingualWarning && rbBilingualRTF.Checked;
            labelRTFWarning.Visible = showTradosBilingualWarning && rbBilingualRTF.Checked;

            //keys
            if (ActivationHandler.GetAuthCode(106) != 1)
            {
                // If the activation lookup does not return 1 and simple formatting is required,
                // the bilingual RTF mode is disabled and XLIFF is selected instead. That selection
                // re-enters updateControls through rbXLIFF_CheckedChanged and raises
                // SelectedFormatChanged. Otherwise simple formatting is cleared and locked.
                if (tradosBilingMustUseSimpleFormatting)
                {
                    // no Trados Bilings, and we have to use simple formatting too!!!
                    this.rbBilingualRTF.Enabled = false;
                    this.rbXLIFF.Checked = true;
                }
                else
                {
                    if (cbBilingRTFSimpleFormatting.Checked)
                    {
                        cbBilingRTFSimpleFormatting.Checked = false;
                    }
                    if (cbBilingRTFSimpleFormatting.Enabled)
                    {
                        cbBilingRTFSimpleFormatting.Enabled = false;
                    }
                }
            }

            // Without version-history permission the major-history box is unchecked and disabled
            // whatever the user chose.
            cbXliffIncludeMajorHistory.Enabled = this.canExportVersionHistory && rbXLIFF.Checked;
            if (!this.canExportVersionHistory)
            {
                cbXliffIncludeMajorHistory.Checked = false;
            }
            cbXliffIncludeSkeleton.Enabled = rbXLIFF.Checked;
            // Compression can be changed only for a plain XLIFF export. For example, if the
            // skeleton box is checked, the compressed box becomes disabled and checked; if both
            // the skeleton and history boxes are cleared, it is enabled again but keeps its last
            // value.
            cbXliffSaveCompressed.Enabled = rbXLIFF.Checked && !cbXliffIncludeMajorHistory.Checked && !cbXliffIncludeSkeleton.Checked;
            if (cbXliffIncludeSkeleton.Checked || cbXliffIncludeMajorHistory.Checked)
            {
                cbXliffSaveCompressed.Checked = true; // always true!
            }
            // Auto-open is disabled for XLIFF, and the handler that saves the setting also ignores
            // changes in that mode.
            cbAutoOpenBilingualDoc.Enabled = !rbXLIFF.Checked;
        }
        #endregion

        #region properties

        /// <summary>
        /// Gets the selected export options.
        /// </summary>
        public BilingualExportOption Options
        {
            get
            {
                // IncludePreview follows the skeleton checkbox. Minor history is taken from the
                // Configure flag alone, with no checkbox, and major history also needs that flag,
                // so a checked box cannot override a denied permission.
                BilingualExportOption option = new BilingualExportOption()
                {
                    Xliff = new BilingualXliffExportOptions()
                    {
                        Compressed = cbXliffSaveCompressed.Checked,
                        ExportMajorVersionHistory = cbXliffIncludeMajorHistory.Checked && this.canExportVersionHistory,
                        ExportMinorVersionHistory = this.canExportVersionHistory,
                        IncludePreview = cbXliffIncludeSkeleton.Checked,
                        IncludeSkeleton = cbXliffIncludeSkeleton.Checked
                    },
                    BilingualRtf = new BilingRTFExportOptions()
                    {
                        SegmentedContextEmptyTranslation = cbBilingualRTFExportEmptySegmented.Checked,
                        SimpleFormatting = cbBilingRTFSimpleFormatting.Checked,
                        SuppressContext = cbBilingualRTFSuppressContext.Checked
                    },
                    ExportMode = this.ExportMode
                };

                return option;
            }
        }

        /// <summary>
        /// Checked in a fixed order, and XLIFF is the fallback, so this returns a mode even when no
        /// radio is checked.
        /// </summary>
        public BilingualExportModes ExportMode
        {
            get
            {
                if (rbBilingualRTF.Checked)
                {
                    return BilingualExportModes.BilingualRTF;
                }
                else if (rbTwoColumnRTF.Checked)
                {
                    return BilingualExportModes.TwoColumnRTF;
                }
                else if (rbTableDocx.Checked)
                {
                    return BilingualExportModes.TableDocx;
                }
                // XLIFF by default
                return BilingualExportModes.XLIFF;
            }
        }

        #endregion

        private void linkLabelLearnMore_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            HelpHelper.ShowHelp("export_bilingual_dialog.html");
        }

        private void linkSimplifyPlainXliffExport_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Clearing these two boxes runs updateControls twice through their CheckedChanged
            // handlers. The compressed box is then enabled and cleared here, which runs
            // updateControls once more with a fully plain XLIFF selection.
            cbXliffIncludeSkeleton.Checked = false;
            cbXliffIncludeMajorHistory.Checked = false;
            cbXliffSaveCompressed.Enabled = true;
            cbXliffSaveCompressed.Checked = false;
        }

        private void rbXLIFF_CheckedChanged(object sender, EventArgs e)
        {
            // The plain-XLIFF link works only while XLIFF is selected.
            linkSimplifyPlainXliffExport.Enabled = rbXLIFF.Checked;
            if (rbXLIFF.Checked)
            {
                // rbXLIFF sits inside tlpXliff and the other radios sit directly on this control,
                // so WinForms radio grouping does not link them; each handler clears the other
                // side by hand. The shared handler runs only for the radio that became checked, so
                // each switch raises SelectedFormatChanged once.
                rbBilingualRTF.Checked = false;
                rbTwoColumnRTF.Checked = false;
                rbTableDocx.Checked = false;

                commonEventHandler(sender, e);
            }
        }

        private void rbBilingualRTF_CheckedChanged(object sender, EventArgs e)
        {
            if (rbBilingualRTF.Checked)
            {
                rbXLIFF.Checked = false;

                commonEventHandler(sender, e);
            }
        }

        private void rbTwoColumnRTF_CheckedChanged(object sender, EventArgs e)
        {
            if (rbTwoColumnRTF.Checked)
            {
                rbXLIFF.Checked = false;

                commonEventHandler(sender, e);
            }
        }

        private void CbAutoOpenBilingualDoc_CheckedChanged(object sender, EventArgs e)
        {
            // Saved only outside XLIFF mode, so the checkbox state in XLIFF mode does not
            // overwrite the stored preference.
            if (!rbXLIFF.Checked)
            {
                RentaZo.Controls.Application.UserSettings.UserApplicationData.Instance.AutoOpenBilingualDocAfterExport = cbAutoOpenBilingualDoc.Checked;
            }
        }

        private void rbTableDocx_CheckedChanged(object sender, EventArgs e)
        {
            if (rbTableDocx.Checked)
            {
                rbXLIFF.Checked = false;

                commonEventHandler(sender, e);
            }
        }

        #region Component Designer generated code

        private IContainer components;
        private CheckBox cbXliffSaveCompressed;
        private CheckBox cbXliffIncludeSkeleton;
        private RadioButton rbXLIFF;
        private RadioButton rbTwoColumnRTF;
        private CheckBox cbBilingRTFSimpleFormatting;
        private CheckBox cbBilingualRTFExportEmptySegmented;
        private CheckBox cbBilingualRTFSuppressContext;
        private RadioButton rbBilingualRTF;
        private CheckBox cbXliffIncludeMajorHistory;
        private CheckBox cbAutoOpenBilingualDoc;
        private LinkLabelEx linkLabelLearnMore;
        private LinkLabelEx linkSimplifyPlainXliffExport;
        private Label labelRTFWarning;
        private TableLayoutPanel tlpXliff;
        private RadioButton rbTableDocx;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Sets the designer default state: XLIFF selected, with skeleton, history and compression
        /// checked, and the RTF options disabled. It also wires the CheckedChanged handlers; the
        /// two link-click handlers are attached in the constructor. tlpXliff places rbXLIFF and the
        /// plain-XLIFF link side by side, which is why rbXLIFF has its own parent.
        /// </summary>
        private void InitializeComponent()
        {
            this.cbXliffSaveCompressed = new CheckBox();
            this.cbXliffIncludeSkeleton = new CheckBox();
            this.rbXLIFF = new RadioButton();
            this.rbTwoColumnRTF = new RadioButton();
            this.cbBilingRTFSimpleFormatting = new CheckBox();
            this.cbBilingualRTFExportEmptySegmented = new CheckBox();
            this.cbBilingualRTFSuppressContext = new CheckBox();
            this.rbBilingualRTF = new RadioButton();
            this.cbXliffIncludeMajorHistory = new CheckBox();
            this.cbAutoOpenBilingualDoc = new CheckBox();
            this.labelRTFWarning = new Label();
            this.tlpXliff = new TableLayoutPanel();
            this.linkSimplifyPlainXliffExport = new LinkLabelEx();
            this.linkLabelLearnMore = new LinkLabelEx();
            this.rbTableDocx = new RadioButton();
            this.tlpXliff.SuspendLayout();
            this.SuspendLayout();
            // 
            // cbXliffSaveCompressed
            // 
            this.cbXliffSaveCompressed.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.cbXliffSaveCompressed.Checked = true;
            this.cbXliffSaveCompressed.CheckState = CheckState.Checked;
            this.cbXliffSaveCompressed.Enabled = false;
            this.cbXliffSaveCompressed.Location = new Point(24, 76);
            this.cbXliffSaveCompressed.Name = "cbXliffSaveCompressed";
            this.cbXliffSaveCompressed.Size = new Size(376, 20);
            this.cbXliffSaveCompressed.TabIndex = 3;
            this.cbXliffSaveCompressed.Text = "S&ave a compressed file (.mqxlz)";
            this.cbXliffSaveCompressed.UseVisualStyleBackColor = true;
            this.cbXliffSaveCompressed.CheckedChanged += new EventHandler(this.commonEventHandler);
            // 
            // cbXliffIncludeSkeleton
            // 
            this.cbXliffIncludeSkeleton.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.cbXliffIncludeSkeleton.Checked = true;
            this.cbXliffIncludeSkeleton.CheckState = CheckState.Checked;
            this.cbXliffIncludeSkeleton.Location = new Point(24, 28);
            this.cbXliffIncludeSkeleton.Name = "cbXliffIncludeSkeleton";
            this.cbXliffIncludeSkeleton.Size = new Size(376, 20);
            this.cbXliffIncludeSkeleton.TabIndex = 1;
            this.cbXliffIncludeSkeleton.Text = "Include s&keleton and preview";
            this.cbXliffIncludeSkeleton.UseVisualStyleBackColor = true;
            this.cbXliffIncludeSkeleton.CheckedChanged += new EventHandler(this.commonEventHandler);
            // 
            // rbXLIFF
            // 
            this.rbXLIFF.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.rbXLIFF.AutoSize = true;
            this.rbXLIFF.Checked = true;
            this.rbXLIFF.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, 0);
            this.rbXLIFF.Location = new Point(3, 3);
            this.rbXLIFF.Name = "rbXLIFF";
            this.rbXLIFF.Size = new Size(103, 16);
            this.rbXLIFF.TabIndex = 0;
            this.rbXLIFF.TabStop = true;
            this.rbXLIFF.Text = "rentaZo &XLIFF";
            this.rbXLIFF.UseVisualStyleBackColor = true;
            this.rbXLIFF.CheckedChanged += new EventHandler(this.rbXLIFF_CheckedChanged);
            // 
            // rbTwoColumnRTF
            // 
            this.rbTwoColumnRTF.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.rbTwoColumnRTF.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, 0);
            this.rbTwoColumnRTF.Location = new Point(4, 216);
            this.rbTwoColumnRTF.Name = "rbTwoColumnRTF";
            this.rbTwoColumnRTF.Size = new Size(396, 17);
            this.rbTwoColumnRTF.TabIndex = 8;
            this.rbTwoColumnRTF.Text = "T&able RTF";
            this.rbTwoColumnRTF.UseVisualStyleBackColor = true;
            this.rbTwoColumnRTF.CheckedChanged += new EventHandler(this.rbTwoColumnRTF_CheckedChanged);
            // 
            // cbBilingRTFSimpleFormatting
            // 
            this.cbBilingRTFSimpleFormatting.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.cbBilingRTFSimpleFormatting.CheckAlign = ContentAlignment.TopLeft;
            this.cbBilingRTFSimpleFormatting.Enabled = false;
            this.cbBilingRTFSimpleFormatting.Location = new Point(24, 169);
            this.cbBilingRTFSimpleFormatting.Name = "cbBilingRTFSimpleFormatting";
            this.cbBilingRTFSimpleFormatting.Size = new Size(376, 20);
            this.cbBilingRTFSimpleFormatting.TabIndex = 7;
            this.cbBilingRTFSimpleFormatting.Text = "&Simple formatting";
            this.cbBilingRTFSimpleFormatting.TextAlign = ContentAlignment.TopLeft;
            this.cbBilingRTFSimpleFormatting.UseVisualStyleBackColor = true;
            this.cbBilingRTFSimpleFormatting.CheckedChanged += new EventHandler(this.commonEventHandler);
            // 
            // cbBilingualRTFExportEmptySegmented
            // 
            this.cbBilingualRTFExportEmptySegmented.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.cbBilingualRTFExportEmptySegmented.CheckAlign = ContentAlignment.TopLeft;
            this.cbBilingualRTFExportEmptySegmented.Checked = true;
            this.cbBilingualRTFExportEmptySegmented.CheckState = CheckState.Checked;
            this.cbBilingualRTFExportEmptySegmented.Enabled = false;
            this.cbBilingualRTFExportEmptySegmented.Location = new Point(24, 146);
            this.cbBilingualRTFExportEmptySegmented.Name = "cbBilingualRTFExportEmptySegmented";
            this.cbBilingualRTFExportEmptySegmented.Size = new Size(376, 20);
            this.cbBilingualRTFExportEmptySegmented.TabIndex = 6;
            this.cbBilingualRTFExportEmptySegmented.Text = "Export marku&p for empty translations";
            this.cbBilingualRTFExportEmptySegmented.TextAlign = ContentAlignment.TopLeft;
            this.cbBilingualRTFExportEmptySegmented.UseVisualStyleBackColor = true;
            this.cbBilingualRTFExportEmptySegmented.CheckedChanged += new EventHandler(this.commonEventHandler);
            // 
            // cbBilingualRTFSuppressContext
            // 
            this.cbBilingualRTFSuppressContext.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.cbBilingualRTFSuppressContext.CheckAlign = ContentAlignment.TopLeft;
            this.cbBilingualRTFSuppressContext.Checked = true;
            this.cbBilingualRTFSuppressContext.CheckState = CheckState.Checked;
            this.cbBilingualRTFSuppressContext.Enabled = false;
            this.cbBilingualRTFSuppressContext.Location = new Point(24, 122);
            this.cbBilingualRTFSuppressContext.Name = "cbBilingualRTFSuppressContext";
            this.cbBilingualRTFSuppressContext.Size = new Size(376, 20);
            this.cbBilingualRTFSuppressContext.TabIndex = 5;
            this.cbBilingualRTFSuppressContext.Text = "E&xport context matches as 100%";
            this.cbBilingualRTFSuppressContext.TextAlign = ContentAlignment.TopLeft;
            this.cbBilingualRTFSuppressContext.UseVisualStyleBackColor = true;
            this.cbBilingualRTFSuppressContext.CheckedChanged += new EventHandler(this.commonEventHandler);
            // 
            // rbBilingualRTF
            // 
            this.rbBilingualRTF.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.rbBilingualRTF.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, 0);
            this.rbBilingualRTF.Location = new Point(4, 100);
            this.rbBilingualRTF.Name = "rbBilingualRTF";
            this.rbBilingualRTF.Size = new Size(396, 17);
            this.rbBilingualRTF.TabIndex = 4;
            this.rbBilingualRTF.Text = "&Trados DOC/RTF";
            this.rbBilingualRTF.UseVisualStyleBackColor = true;
            this.rbBilingualRTF.CheckedChanged += new EventHandler(this.rbBilingualRTF_CheckedChanged);
            // 
            // cbXliffIncludeMajorHistory
            // 
            this.cbXliffIncludeMajorHistory.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.cbXliffIncludeMajorHistory.Checked = true;
            this.cbXliffIncludeMajorHistory.CheckState = CheckState.Checked;
            this.cbXliffIncludeMajorHistory.Location = new Point(24, 52);
            this.cbXliffIncludeMajorHistory.Name = "cbXliffIncludeMajorHistory";
            this.cbXliffIncludeMajorHistory.Size = new Size(376, 20);
            this.cbXliffIncludeMajorHistory.TabIndex = 2;
            this.cbXliffIncludeMajorHistory.Text = "Include major &version history";
            this.cbXliffIncludeMajorHistory.UseVisualStyleBackColor = true;
            this.cbXliffIncludeMajorHistory.CheckedChanged += new EventHandler(this.commonEventHandler);
            // 
            // cbAutoOpenBilingualDoc
            // 
            this.cbAutoOpenBilingualDoc.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.cbAutoOpenBilingualDoc.CheckAlign = ContentAlignment.TopLeft;
            this.cbAutoOpenBilingualDoc.Enabled = false;
            this.cbAutoOpenBilingualDoc.Location = new Point(4, 239);
            this.cbAutoOpenBilingualDoc.Name = "cbAutoOpenBilingualDoc";
            this.cbAutoOpenBilingualDoc.Size = new Size(376, 20);
            this.cbAutoOpenBilingualDoc.TabIndex = 9;
            this.cbAutoOpenBilingualDoc.Text = "Open exported bilingual file in Word";
            this.cbAutoOpenBilingualDoc.TextAlign = ContentAlignment.TopLeft;
            this.cbAutoOpenBilingualDoc.UseVisualStyleBackColor = true;
            this.cbAutoOpenBilingualDoc.CheckedChanged += new EventHandler(this.CbAutoOpenBilingualDoc_CheckedChanged);
            // 
            // labelRTFWarning
            // 
            this.labelRTFWarning.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.labelRTFWarning.ForeColor = Color.Red;
            this.labelRTFWarning.Location = new Point(193, 169);
            this.labelRTFWarning.Margin = new Padding(3);
            this.labelRTFWarning.Name = "labelRTFWarning";
            this.labelRTFWarning.RightToLeft = RightToLeft.No;
            this.labelRTFWarning.Size = new Size(202, 30);
            this.labelRTFWarning.TabIndex = 11;
            this.labelRTFWarning.Text = "To export fully formatted file, please import source as RTF.";
            this.labelRTFWarning.Visible = false;
            // 
            // tlpXliff
            // 
            this.tlpXliff.ColumnCount = 2;
            this.tlpXliff.ColumnStyles.Add(new ColumnStyle());
            this.tlpXliff.ColumnStyles.Add(new ColumnStyle());
            this.tlpXliff.Controls.Add(this.rbXLIFF, 0, 0);
            this.tlpXliff.Controls.Add(this.linkSimplifyPlainXliffExport, 1, 0);
            this.tlpXliff.Location = new Point(0, 0);
            this.tlpXliff.Name = "tlpXliff";
            this.tlpXliff.RowCount = 1;
            this.tlpXliff.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.tlpXliff.RowStyles.Add(new RowStyle(SizeType.Absolute, 22F));
            this.tlpXliff.Size = new Size(400, 22);
            this.tlpXliff.TabIndex = 13;
            // 
            // linkSimplifyPlainXliffExport
            // 
            this.linkSimplifyPlainXliffExport.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.linkSimplifyPlainXliffExport.AutoSize = true;
            this.linkSimplifyPlainXliffExport.Font = new Font("Verdana", 8.25F);
            this.linkSimplifyPlainXliffExport.ForeColor = Color.FromArgb(0, 0, 192);
            this.linkSimplifyPlainXliffExport.LinkBehavior = LinkBehavior.NeverUnderline;
            this.linkSimplifyPlainXliffExport.LinkColor = Color.FromArgb(0, 0, 192);
            this.linkSimplifyPlainXliffExport.Location = new Point(112, 3);
            this.linkSimplifyPlainXliffExport.Margin = new Padding(3);
            this.linkSimplifyPlainXliffExport.Name = "linkSimplifyPlainXliffExport";
            this.linkSimplifyPlainXliffExport.Size = new Size(285, 16);
            this.linkSimplifyPlainXliffExport.TabIndex = 12;
            this.linkSimplifyPlainXliffExport.TabStop = true;
            this.linkSimplifyPlainXliffExport.Text = "[Plain XLIFF for other tools]";
            // 
            // linkLabelLearnMore
            // 
            this.linkLabelLearnMore.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.linkLabelLearnMore.Font = new Font("Verdana", 8.25F);
            this.linkLabelLearnMore.ForeColor = Color.FromArgb(0, 0, 192);
            this.linkLabelLearnMore.LinkBehavior = LinkBehavior.NeverUnderline;
            this.linkLabelLearnMore.LinkColor = Color.FromArgb(0, 0, 192);
            this.linkLabelLearnMore.Location = new Point(295, 182);
            this.linkLabelLearnMore.Margin = new Padding(3);
            this.linkLabelLearnMore.Name = "linkLabelLearnMore";
            this.linkLabelLearnMore.Size = new Size(100, 17);
            this.linkLabelLearnMore.TabIndex = 10;
            this.linkLabelLearnMore.TabStop = true;
            this.linkLabelLearnMore.Text = "Learn more";
            this.linkLabelLearnMore.TextAlign = ContentAlignment.TopRight;
            this.linkLabelLearnMore.Visible = false;
            // 
            // rbTableDocx
            // 
            this.rbTableDocx.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.rbTableDocx.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, 0);
            this.rbTableDocx.Location = new Point(4, 195);
            this.rbTableDocx.Name = "rbTableDocx";
            this.rbTableDocx.Size = new Size(396, 17);
            this.rbTableDocx.TabIndex = 14;
            this.rbTableDocx.Text = "Table &DOCX";
            this.rbTableDocx.UseVisualStyleBackColor = true;
            this.rbTableDocx.CheckedChanged += new EventHandler(this.rbTableDocx_CheckedChanged);
            // 
            // BilingualExportFormatControl
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.rbTableDocx);
            this.Controls.Add(this.tlpXliff);
            this.Controls.Add(this.linkLabelLearnMore);
            this.Controls.Add(this.labelRTFWarning);
            this.Controls.Add(this.cbAutoOpenBilingualDoc);
            this.Controls.Add(this.cbXliffIncludeMajorHistory);
            this.Controls.Add(this.cbBilingRTFSimpleFormatting);
            this.Controls.Add(this.cbBilingualRTFExportEmptySegmented);
            this.Controls.Add(this.cbBilingualRTFSuppressContext);
            this.Controls.Add(this.rbBilingualRTF);
            this.Controls.Add(this.rbTwoColumnRTF);
            this.Controls.Add(this.cbXliffSaveCompressed);
            this.Controls.Add(this.cbXliffIncludeSkeleton);
            this.Name = "BilingualExportFormatControl";
            this.Size = new Size(400, 260);
            this.tlpXliff.ResumeLayout(false);
            this.tlpXliff.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
