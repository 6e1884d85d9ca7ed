/*
 * Binds checkboxes, radio-button groups and category drop-downs to the private config object of
 * type VisioConfiguration, so that the panel and that object change together. Settings come in
 * through the ViewState setter, which copies them into config and pushes them to the controls with
 * UpdateUIAccordingToConfig. They go back out through the CheckedChanged and SelectedIndexChanged
 * handlers, each of which writes one setting into config and reports it through OnChanged. The
 * ViewState getter hands out a new VisioConfiguration filled from config, not config itself.
 * Because setting controls from code also fires the handlers, every bulk update is followed by
 * ResetChanged so that it is not counted as a user edit.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using RentaZo.CoreStructures;
using RentaZo.DocConverters.Visio;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverterFramework.Sdk.UI;
using static Bridarix.Utils.GUI.ControlLocalizerBase;
using RentaZo.Common;

namespace RentaZo.DocConverters.Visio.UI
{
    /// <summary>
    /// This is the main configuration UI control for VisioConfiguration.
    /// </summary>
    [Control(typeof(VisioConfiguration))]
    public class VisioConfigurationControl : ParagraphBasedConfigControlBase
    {
        #region Fields and types

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components;

        /// <summary>
        /// Each of the three boxes in this group maps one-to-one onto a boolean layer setting of
        /// config.
        /// </summary>
        private GroupBox gbLayerImport;
        private CheckBox cbImpNonPrint;
        private CheckBox cbImpHidden;
        private CheckBox cbImpLocked;
        /// <summary>
        /// Holds two separate group boxes for paragraph and line breaks. WinForms makes radio
        /// buttons exclusive only within their direct container, so the two triples of buttons are
        /// chosen independently of each other.
        /// </summary>
        private GroupBox gbBreakHandling;
        private GroupBox gbLineBreak;
        private RadioButton rbConvertLB;
        private RadioButton rbConvertBreakLB;
        private RadioButton rbIgnoreLB;
        private GroupBox gbParagraphBreak;
        private RadioButton rbConvert;
        private RadioButton rbConvertBreak;
        private RadioButton rbBreak;
        /// <summary>
        /// Each radio button here stands for one ScreenTipImport value, and the category drop-down
        /// next to them is enabled only while the RenraTorment option is selected.
        /// </summary>
        private GroupBox gbScreenTipOptions;
        private ComboBox cmbScreenTipCommentLevel;
        private Label lblScreenTipLevel;
        private RadioButton rbImportScreenTipAsRenraTorments;
        private RadioButton rbImportScreenTipAsText;
        private RadioButton rbDoNotImportScreenTip;
        /// <summary>
        /// Same layout as the ScreenTip group, mapping onto CommentsImport and CommentCategory.
        /// </summary>
        private GroupBox gbComments;
        private RadioButton rbDoNotImport;
        private RadioButton rbAsTranslatableContent;
        private RadioButton rbAsRenraTorment;
        private ComboBox cmbCommentLevel;
        private Label lblCommentLevel;

        /// <summary>
        /// A field to store the configuration.
        /// </summary>
        VisioConfiguration config = new VisioConfiguration();

        #endregion

        #region Public interface
        /// <summary>
        /// Constructor.
        /// </summary>
        public VisioConfigurationControl()
        {
            // The controls must exist before the localization and item filling below touch them.
            InitializeComponent();
            ControlLocalizer.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);

            // The drop-down index is cast straight to and from the numeric CommentCategory value,
            // so the labels must be added in that enum's numeric order: Information at index 0,
            // Warning 1, Error 2, Other 3.
            cmbScreenTipCommentLevel.Items.Add(RentaZo.Common.RentaZoResourceManager.Instance.GetString("RentaZo.Translation.MiscTools.CommentSeverity.Information"));
            cmbScreenTipCommentLevel.Items.Add(RentaZo.Common.RentaZoResourceManager.Instance.GetString("RentaZo.Translation.MiscTools.CommentSeverity.Warning"));
            cmbScreenTipCommentLevel.Items.Add(RentaZo.Common.RentaZoResourceManager.Instance.GetString("RentaZo.Translation.MiscTools.CommentSeverity.Error"));
            cmbScreenTipCommentLevel.Items.Add(RentaZo.Common.RentaZoResourceManager.Instance.GetString("RentaZo.Translation.MiscTools.CommentSeverity.Other"));

            cmbCommentLevel.Items.Add(RentaZo.Common.RentaZoResourceManager.Instance.GetString("RentaZo.Translation.MiscTools.CommentSeverity.Information"));
            cmbCommentLevel.Items.Add(RentaZo.Common.RentaZoResourceManager.Instance.GetString("RentaZo.Translation.MiscTools.CommentSeverity.Warning"));
            cmbCommentLevel.Items.Add(RentaZo.Common.RentaZoResourceManager.Instance.GetString("RentaZo.Translation.MiscTools.CommentSeverity.Error"));
            cmbCommentLevel.Items.Add(RentaZo.Common.RentaZoResourceManager.Instance.GetString("RentaZo.Translation.MiscTools.CommentSeverity.Other"));

            // Marks the freshly built panel as unchanged. The controls still show the designer
            // defaults rather than config until ViewState is set, because nothing here calls
            // UpdateUIAccordingToConfig.
            ResetChanged();
        }

        /// <summary>
        /// The view state.
        /// </summary>
        public override ParagraphBasedConverterConfigBase ViewState
        {
            // Returns a separate instance, so a caller that edits the result does not alter the
            // state this panel is editing.
            get
            {
                // config -> copy returned to caller
                VisioConfiguration resultConfig = new VisioConfiguration();
                resultConfig.CopyData(config);
                return resultConfig;
            }
            set
            {
                // config -> UI
                config.CopyData(value as VisioConfiguration);
                // Setting Checked and SelectedIndex here raises the same handlers a user click
                // would, and they write the values back into config and call OnChanged.
                UpdateUIAccordingToConfig();
                // Must run after the UI update; otherwise the changes echoed back by the handlers
                // would leave the panel flagged as modified.
                ResetChanged();
            }
        }
        #endregion

        #region Configuration handling

        /// <summary>
        /// Updates UI from config
        /// </summary>
        public void UpdateUIAccordingToConfig()
        {
            // Assigning Checked raises CheckedChanged only when the value actually differs, so an
            // unchanged box causes no handler call.
            cbImpLocked.Checked = config.ImportLockedLayers;
            cbImpHidden.Checked = config.ImportHiddenLayers;
            cbImpNonPrint.Checked = config.ImportNonPrintableLayers;

            // Checking one radio button makes WinForms uncheck the others in its group, so only
            // the matching button needs to be set. For a value outside the three listed cases, the
            // previous selection stays as it was.
            switch (config.ParagraphBreak)
            {
                case VisioConfiguration.ParagraphBreakHandling.SegmentPartAndSegmentBreak:
                    rbBreak.Checked = true;
                    break;
                case VisioConfiguration.ParagraphBreakHandling.InlineTagAndSegmentBreak:
                    rbConvertBreak.Checked = true;
                    break;
                case VisioConfiguration.ParagraphBreakHandling.InlineTag:
                    rbConvert.Checked = true;
                    break;
                default:
                    break;
            }

            switch (config.LineBreak)
            {
                case VisioConfiguration.LineBreakHandling.Ignore:
                    rbIgnoreLB.Checked = true;
                    break;
                case VisioConfiguration.LineBreakHandling.InlineTagAndSegmentBreak:
                    rbConvertBreakLB.Checked = true;
                    break;
                case VisioConfiguration.LineBreakHandling.InlineTag:
                    rbConvertLB.Checked = true;
                    break;
                default:
                    break;
            }

            // Unlike the break switches, this one has no default branch, so an unknown value
            // leaves both the radio buttons and the enabled state of the drop-down untouched.
            switch (config.ScreenTipsImport)
            {
                // Checking this button also runs its handler, which sets the drop-down from config
                // before the assignment after this switch does the same.
                case VisioConfiguration.ScreenTipImport.ImportAsRenraTorment:
                    rbImportScreenTipAsRenraTorments.Checked = true;
                    cmbScreenTipCommentLevel.Enabled = true;
                    break;
                case VisioConfiguration.ScreenTipImport.ImportAsText:
                    rbImportScreenTipAsText.Checked = true;
                    cmbScreenTipCommentLevel.Enabled = false;
                    break;
                case VisioConfiguration.ScreenTipImport.DoNotImport:
                    rbDoNotImportScreenTip.Checked = true;
                    cmbScreenTipCommentLevel.Enabled = false;
                    break;
            }

            // Runs for every mode, so the stored category stays visible even in a disabled
            // drop-down. For example, a stored category with numeric value 2 selects the third
            // label, Error. A value outside 0 to 3 makes SelectedIndex throw
            // ArgumentOutOfRangeException.
            cmbScreenTipCommentLevel.SelectedIndex = (int)config.ScreenTipAsRenraTormentCategory;

            switch (config.CommentImport)
            {
                case VisioConfiguration.CommentsImport.AsRenraTorment:
                    rbAsRenraTorment.Checked = true;
                    cmbCommentLevel.Enabled = true;
                    break;
                case VisioConfiguration.CommentsImport.AsTranslatableContent:
                    rbAsTranslatableContent.Checked = true;
                    cmbCommentLevel.Enabled = false;
                    break;
                case VisioConfiguration.CommentsImport.DoNotImport:
                    rbDoNotImport.Checked = true;
                    cmbCommentLevel.Enabled = false;
                    break;
            }

            // Uses the same index-to-category mapping as the ScreenTip drop-down.
            cmbCommentLevel.SelectedIndex = (int) config.CommentCategory;
        }
        
        #endregion

        #region Events Layer

        /// <summary>
        /// Change of Importlocked checkbox
        /// </summary>
        private void cbImpLocked_CheckedChanged(object sender, System.EventArgs e)
        {
            // Writes straight into config, because the layer flags depend on no other control.
            config.ImportLockedLayers = cbImpLocked.Checked;
            OnChanged(sender, e);
        }
        
        /// <summary>
        /// Change of ImportHidden checkbox
        /// </summary>
        private void cbImpHidden_CheckedChanged(object sender, System.EventArgs e)
        {
            config.ImportHiddenLayers = cbImpHidden.Checked;
            OnChanged(sender, e);
        }

        /// <summary>
        /// Change of ImportNonPrint checkbox
        /// </summary>
        private void cbImpNonPrint_CheckedChanged(object sender, System.EventArgs e)
        {
            config.ImportNonPrintableLayers = cbImpNonPrint.Checked;
            OnChanged(sender, e);
        }

        #endregion

        #region Events ParagraphBreak

        /// <summary>
        /// Changed to Break at change
        /// </summary>
        private void rbBreak_CheckedChanged(object sender, System.EventArgs e)
        {
            // When another button in the group is selected, this event is also raised for the
            // button that loses its check. The guard keeps that event from overwriting the new
            // choice, but OnChanged still runs for both buttons, so one click reports a change
            // twice.
            if ((sender as RadioButton).Checked == true)
            {
                config.ParagraphBreak = VisioConfiguration.ParagraphBreakHandling.SegmentPartAndSegmentBreak;
            }
            OnChanged(sender, e);
        }
        
        /// <summary>
        /// Changed to ConverBreak at change
        /// </summary>
        private void rbConvertBreak_CheckedChanged(object sender, System.EventArgs e)
        {
            if ((sender as RadioButton).Checked == true)
            {
                config.ParagraphBreak = VisioConfiguration.ParagraphBreakHandling.InlineTagAndSegmentBreak;
            }
            OnChanged(sender, e);
        }

        /// <summary>
        /// Changed to Convert at change
        /// </summary>
        private void rbConvert_CheckedChanged(object sender, System.EventArgs e)
        {
            if ((sender as RadioButton).Checked == true)
            {
                config.ParagraphBreak = VisioConfiguration.ParagraphBreakHandling.InlineTag;
            }
            OnChanged(sender, e);
        }

        #endregion

        #region Events LineBreak

        /// <summary>
        /// Changed to Break at change
        /// </summary>
        private void rbIgnoreLB_CheckedChanged(object sender, System.EventArgs e)
        {
            // Uses the same guard as the paragraph-break handlers: only the button that becomes
            // checked writes its LineBreakHandling value.
            if ((sender as RadioButton).Checked == true)
            {
                config.LineBreak = VisioConfiguration.LineBreakHandling.Ignore;
            }
            OnChanged(sender, e);
        }
        
        
        /// <summary>
        /// Changed to ConverBreak at change
        /// </summary>
        private void rbConvertBreakLB_CheckedChanged(object sender, System.EventArgs e)
        {
            // Writes only LineBreak, leaving the paragraph-break choice alone, since these buttons
            // sit in their own group box.
            if ((sender as RadioButton).Checked == true)
            {
                config.LineBreak = VisioConfiguration.LineBreakHandling.InlineTagAndSegmentBreak;
            }
            OnChanged(sender, e);
        }
        
        /// <summary>
        /// Changed to Convert at change
        /// </summary>
        private void rbConvertLB_CheckedChanged(object sender, System.EventArgs e)
        {
            if ((sender as RadioButton).Checked == true)
            {
                config.LineBreak = VisioConfiguration.LineBreakHandling.InlineTag;
            }
            OnChanged(sender, e);
        }

        #endregion

        #region Events ScreenTip options

        /// <summary>
        /// Changed to DoNotImport at change
        /// </summary>
        private void rbDoNotImportScreenTip_CheckedChanged(object sender, System.EventArgs e)
        {
            // Disabling the drop-down does not clear its selection, so
            // ScreenTipAsRenraTormentCategory keeps its last value while this mode is active.
            if ((sender as RadioButton).Checked == true)
            {
                config.ScreenTipsImport = VisioConfiguration.ScreenTipImport.DoNotImport;
                cmbScreenTipCommentLevel.Enabled = false;
            }
            OnChanged(sender, e);
        }
        
        /// <summary>
        /// Changed to ImportAsText at change
        /// </summary>
        private void rbImportScreenTipAsText_CheckedChanged(object sender, System.EventArgs e)
        {
            if ((sender as RadioButton).Checked == true)
            {
                config.ScreenTipsImport = VisioConfiguration.ScreenTipImport.ImportAsText;
                cmbScreenTipCommentLevel.Enabled = false;
            }
            OnChanged(sender, e);
        }

        /// <summary>
        /// Changed to ImportAsComment at change
        /// </summary>
        private void rbImportScreenTipAsRenraTorments_CheckedChanged(object sender, System.EventArgs e)
        {
            if ((sender as RadioButton).Checked == true)
            {
                config.ScreenTipsImport = VisioConfiguration.ScreenTipImport.ImportAsRenraTorment;
                cmbScreenTipCommentLevel.Enabled = true;
                // Restores the stored category when this mode is switched back on. The assignment
                // raises SelectedIndexChanged only if the index actually differs.
                cmbScreenTipCommentLevel.SelectedIndex = (int)config.ScreenTipAsRenraTormentCategory;
            }
            OnChanged(sender, e);
        }

        /// <summary>
        /// ScreenTipAsRenraTormentCategory has changed
        /// </summary>
        private void cmbScreenTipCommentLevel_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // Casts the position straight to CommentCategory. This handler also runs when code
            // sets SelectedIndex, including from UpdateUIAccordingToConfig and the RenraTorment
            // radio handler.
            config.ScreenTipAsRenraTormentCategory = (CommentCategory) cmbScreenTipCommentLevel.SelectedIndex;
            OnChanged(sender, e);
        }

        #endregion

        #region Events Comment import handling

        /// <summary>
        /// Changed to CommentImport at change
        /// </summary>
        private void rbAsRenraTorment_CheckedChanged(object sender, System.EventArgs e)
        {
            if ((sender as RadioButton).Checked == true)
            {
                config.CommentImport = VisioConfiguration.CommentsImport.AsRenraTorment;
                cmbCommentLevel.Enabled = true;
                // The stored category is shown again whenever comment import as rentaZo comments
                // is turned on. It stays unchanged while the other two modes are selected.
                cmbCommentLevel.SelectedIndex = (int)config.CommentCategory;
            }
            OnChanged(sender, e);
        }
        
        /// <summary>
        /// Changed to CommentImport at change
        /// </summary>
        private void rbAsTranslatableContent_CheckedChanged(object sender, System.EventArgs e)
        {
            // As with ScreenTips, the category is kept in config and only the drop-down is
            // disabled.
            if ((sender as RadioButton).Checked == true)
            {
                config.CommentImport = VisioConfiguration.CommentsImport.AsTranslatableContent;
                cmbCommentLevel.Enabled = false;
            }
            OnChanged(sender, e);
        }

        /// <summary>
        /// Changed to CommentImport at change
        /// </summary>
        private void rbDoNotImport_CheckedChanged(object sender, System.EventArgs e)
        {
            if ((sender as RadioButton).Checked == true)
            {
                config.CommentImport = VisioConfiguration.CommentsImport.DoNotImport;
                cmbCommentLevel.Enabled = false;
            }
            OnChanged(sender, e);
        }

        /// <summary>
        /// CommentLevel has changed
        /// </summary>
        private void cmbCommentLevel_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // Mirrors the ScreenTip drop-down handler, storing the position as the CommentCategory
            // used when comments are imported as RenraTorment.
            config.CommentCategory = (CommentCategory)cmbCommentLevel.SelectedIndex;
            OnChanged(sender, e);
        }


        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The container is disposed only on an explicit Dispose call, not during finalization,
            // and only if it was created.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // Runs whether disposing is true or false, so the base class gets its own cleanup call
            // in both cases.
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            this.gbLayerImport = new System.Windows.Forms.GroupBox();
            this.cbImpNonPrint = new System.Windows.Forms.CheckBox();
            this.cbImpHidden = new System.Windows.Forms.CheckBox();
            this.cbImpLocked = new System.Windows.Forms.CheckBox();
            this.gbBreakHandling = new System.Windows.Forms.GroupBox();
            this.gbLineBreak = new System.Windows.Forms.GroupBox();
            this.rbConvertLB = new System.Windows.Forms.RadioButton();
            this.rbConvertBreakLB = new System.Windows.Forms.RadioButton();
            this.rbIgnoreLB = new System.Windows.Forms.RadioButton();
            this.gbParagraphBreak = new System.Windows.Forms.GroupBox();
            this.rbConvert = new System.Windows.Forms.RadioButton();
            this.rbConvertBreak = new System.Windows.Forms.RadioButton();
            this.rbBreak = new System.Windows.Forms.RadioButton();
            this.gbScreenTipOptions = new System.Windows.Forms.GroupBox();
            this.cmbScreenTipCommentLevel = new System.Windows.Forms.ComboBox();
            this.lblScreenTipLevel = new System.Windows.Forms.Label();
            this.rbImportScreenTipAsRenraTorments = new System.Windows.Forms.RadioButton();
            this.rbImportScreenTipAsText = new System.Windows.Forms.RadioButton();
            this.rbDoNotImportScreenTip = new System.Windows.Forms.RadioButton();
            this.gbComments = new System.Windows.Forms.GroupBox();
            this.cmbCommentLevel = new System.Windows.Forms.ComboBox();
            this.lblCommentLevel = new System.Windows.Forms.Label();
            this.rbDoNotImport = new System.Windows.Forms.RadioButton();
            this.rbAsTranslatableContent = new System.Windows.Forms.RadioButton();
            this.rbAsRenraTorment = new System.Windows.Forms.RadioButton();
            this.gbLayerImport.SuspendLayout();
            this.gbBreakHandling.SuspendLayout();
            this.gbLineBreak.SuspendLayout();
            this.gbParagraphBreak.SuspendLayout();
            this.gbScreenTipOptions.SuspendLayout();
            this.gbComments.SuspendLayout();
            this.SuspendLayout();
            // 
            // gbLayerImport
            // 
            this.gbLayerImport.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.gbLayerImport.Controls.Add(this.cbImpNonPrint);
            this.gbLayerImport.Controls.Add(this.cbImpHidden);
            this.gbLayerImport.Controls.Add(this.cbImpLocked);
            this.gbLayerImport.Location = new System.Drawing.Point(4, 4);
            this.gbLayerImport.Name = "gbLayerImport";
            this.gbLayerImport.Size = new System.Drawing.Size(491, 83);
            this.gbLayerImport.TabIndex = 0;
            this.gbLayerImport.TabStop = false;
            this.gbLayerImport.Text = "Layers";
            // 
            // cbImpNonPrint
            // 
            this.cbImpNonPrint.Location = new System.Drawing.Point(8, 60);
            this.cbImpNonPrint.Name = "cbImpNonPrint";
            this.cbImpNonPrint.Size = new System.Drawing.Size(477, 20);
            this.cbImpNonPrint.TabIndex = 3;
            this.cbImpNonPrint.Text = "Import non-printable layers";
            this.cbImpNonPrint.UseVisualStyleBackColor = true;
            this.cbImpNonPrint.CheckedChanged += new System.EventHandler(this.cbImpNonPrint_CheckedChanged);
            // 
            // cbImpHidden
            // 
            this.cbImpHidden.Location = new System.Drawing.Point(8, 40);
            this.cbImpHidden.Name = "cbImpHidden";
            this.cbImpHidden.Size = new System.Drawing.Size(477, 20);
            this.cbImpHidden.TabIndex = 2;
            this.cbImpHidden.Text = "Import invisible layers";
            this.cbImpHidden.UseVisualStyleBackColor = true;
            this.cbImpHidden.CheckedChanged += new System.EventHandler(this.cbImpHidden_CheckedChanged);
            // 
            // cbImpLocked
            // 
            this.cbImpLocked.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.cbImpLocked.Location = new System.Drawing.Point(8, 20);
            this.cbImpLocked.Name = "cbImpLocked";
            this.cbImpLocked.Size = new System.Drawing.Size(477, 20);
            this.cbImpLocked.TabIndex = 1;
            this.cbImpLocked.Text = "Import locked layers";
            this.cbImpLocked.UseVisualStyleBackColor = true;
            this.cbImpLocked.CheckedChanged += new System.EventHandler(this.cbImpLocked_CheckedChanged);
            // 
            // gbBreakHandling
            // 
            this.gbBreakHandling.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.gbBreakHandling.Controls.Add(this.gbLineBreak);
            this.gbBreakHandling.Controls.Add(this.gbParagraphBreak);
            this.gbBreakHandling.Location = new System.Drawing.Point(4, 93);
            this.gbBreakHandling.Name = "gbBreakHandling";
            this.gbBreakHandling.Size = new System.Drawing.Size(491, 197);
            this.gbBreakHandling.TabIndex = 1;
            this.gbBreakHandling.TabStop = false;
            this.gbBreakHandling.Text = "Break handling";
            // 
            // gbLineBreak
            // 
            this.gbLineBreak.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.gbLineBreak.Controls.Add(this.rbConvertLB);
            this.gbLineBreak.Controls.Add(this.rbConvertBreakLB);
            this.gbLineBreak.Controls.Add(this.rbIgnoreLB);
            this.gbLineBreak.Location = new System.Drawing.Point(8, 109);
            this.gbLineBreak.Name = "gbLineBreak";
            this.gbLineBreak.Size = new System.Drawing.Size(477, 84);
            this.gbLineBreak.TabIndex = 1;
            this.gbLineBreak.TabStop = false;
            this.gbLineBreak.Text = "Line breaks (Shift+Enter)";
            // 
            // rbConvertLB
            // 
            this.rbConvertLB.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.rbConvertLB.Location = new System.Drawing.Point(6, 60);
            this.rbConvertLB.Name = "rbConvertLB";
            this.rbConvertLB.Size = new System.Drawing.Size(465, 20);
            this.rbConvertLB.TabIndex = 2;
            this.rbConvertLB.TabStop = true;
            this.rbConvertLB.Text = "Convert to inline tag";
            this.rbConvertLB.UseVisualStyleBackColor = true;
            this.rbConvertLB.CheckedChanged += new System.EventHandler(this.rbConvertLB_CheckedChanged);
            // 
            // rbConvertBreakLB
            // 
            this.rbConvertBreakLB.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.rbConvertBreakLB.Location = new System.Drawing.Point(6, 40);
            this.rbConvertBreakLB.Name = "rbConvertBreakLB";
            this.rbConvertBreakLB.Size = new System.Drawing.Size(465, 20);
            this.rbConvertBreakLB.TabIndex = 1;
            this.rbConvertBreakLB.TabStop = true;
            this.rbConvertBreakLB.Text = "Convert to inline tag and break segment at newline";
            this.rbConvertBreakLB.UseVisualStyleBackColor = true;
            this.rbConvertBreakLB.CheckedChanged += new System.EventHandler(this.rbConvertBreakLB_CheckedChanged);
            // 
            // rbIgnoreLB
            // 
            this.rbIgnoreLB.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.rbIgnoreLB.Location = new System.Drawing.Point(6, 20);
            this.rbIgnoreLB.Name = "rbIgnoreLB";
            this.rbIgnoreLB.Size = new System.Drawing.Size(465, 20);
            this.rbIgnoreLB.TabIndex = 0;
            this.rbIgnoreLB.TabStop = true;
            this.rbIgnoreLB.Text = "Ignore";
            this.rbIgnoreLB.UseVisualStyleBackColor = true;
            this.rbIgnoreLB.CheckedChanged += new System.EventHandler(this.rbIgnoreLB_CheckedChanged);
            // 
            // gbParagraphBreak
            // 
            this.gbParagraphBreak.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.gbParagraphBreak.Controls.Add(this.rbConvert);
            this.gbParagraphBreak.Controls.Add(this.rbConvertBreak);
            this.gbParagraphBreak.Controls.Add(this.rbBreak);
            this.gbParagraphBreak.Location = new System.Drawing.Point(8, 19);
            this.gbParagraphBreak.Name = "gbParagraphBreak";
            this.gbParagraphBreak.Size = new System.Drawing.Size(477, 84);
            this.gbParagraphBreak.TabIndex = 0;
            this.gbParagraphBreak.TabStop = false;
            this.gbParagraphBreak.Text = "Paragraphs (Enter)";
            // 
            // rbConvert
            // 
            this.rbConvert.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.rbConvert.Location = new System.Drawing.Point(6, 60);
            this.rbConvert.Name = "rbConvert";
            this.rbConvert.Size = new System.Drawing.Size(465, 20);
            this.rbConvert.TabIndex = 2;
            this.rbConvert.TabStop = true;
            this.rbConvert.Text = "Convert to inline tag";
            this.rbConvert.UseVisualStyleBackColor = true;
            this.rbConvert.CheckedChanged += new System.EventHandler(this.rbConvert_CheckedChanged);
            // 
            // rbConvertBreak
            // 
            this.rbConvertBreak.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.rbConvertBreak.Location = new System.Drawing.Point(6, 40);
            this.rbConvertBreak.Name = "rbConvertBreak";
            this.rbConvertBreak.Size = new System.Drawing.Size(465, 20);
            this.rbConvertBreak.TabIndex = 1;
            this.rbConvertBreak.TabStop = true;
            this.rbConvertBreak.Text = "Convert to inline tag and break segment at newline";
            this.rbConvertBreak.UseVisualStyleBackColor = true;
            this.rbConvertBreak.CheckedChanged += new System.EventHandler(this.rbConvertBreak_CheckedChanged);
            // 
            // rbBreak
            // 
            this.rbBreak.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.rbBreak.Location = new System.Drawing.Point(6, 20);
            this.rbBreak.Name = "rbBreak";
            this.rbBreak.Size = new System.Drawing.Size(465, 20);
            this.rbBreak.TabIndex = 0;
            this.rbBreak.TabStop = true;
            this.rbBreak.Text = "Break segment at newline";
            this.rbBreak.UseVisualStyleBackColor = true;
            this.rbBreak.CheckedChanged += new System.EventHandler(this.rbBreak_CheckedChanged);
            // 
            // gbScreenTipOptions
            // 
            this.gbScreenTipOptions.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.gbScreenTipOptions.Controls.Add(this.cmbScreenTipCommentLevel);
            this.gbScreenTipOptions.Controls.Add(this.lblScreenTipLevel);
            this.gbScreenTipOptions.Controls.Add(this.rbImportScreenTipAsRenraTorments);
            this.gbScreenTipOptions.Controls.Add(this.rbImportScreenTipAsText);
            this.gbScreenTipOptions.Controls.Add(this.rbDoNotImportScreenTip);
            this.gbScreenTipOptions.Location = new System.Drawing.Point(4, 296);
            this.gbScreenTipOptions.Name = "gbScreenTipOptions";
            this.gbScreenTipOptions.Size = new System.Drawing.Size(488, 86);
            this.gbScreenTipOptions.TabIndex = 2;
            this.gbScreenTipOptions.TabStop = false;
            this.gbScreenTipOptions.Text = "ScreenTips";
            // 
            // cmbScreenTipCommentLevel
            // 
            this.cmbScreenTipCommentLevel.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbScreenTipCommentLevel.FormattingEnabled = true;
            this.cmbScreenTipCommentLevel.Location = new System.Drawing.Point(341, 57);
            this.cmbScreenTipCommentLevel.Name = "cmbScreenTipCommentLevel";
            this.cmbScreenTipCommentLevel.Size = new System.Drawing.Size(141, 21);
            this.cmbScreenTipCommentLevel.TabIndex = 4;
            this.cmbScreenTipCommentLevel.SelectedIndexChanged += new System.EventHandler(this.cmbScreenTipCommentLevel_SelectedIndexChanged);
            // 
            // lblScreenTipLevel
            // 
            this.lblScreenTipLevel.Location = new System.Drawing.Point(250, 60);
            this.lblScreenTipLevel.Name = "lblScreenTipLevel";
            this.lblScreenTipLevel.Size = new System.Drawing.Size(85, 20);
            this.lblScreenTipLevel.TabIndex = 3;
            this.lblScreenTipLevel.Text = "Category";
            // 
            // rbImportScreenTipAsRenraTorments
            // 
            this.rbImportScreenTipAsRenraTorments.Location = new System.Drawing.Point(8, 56);
            this.rbImportScreenTipAsRenraTorments.Name = "rbImportScreenTipAsRenraTorments";
            this.rbImportScreenTipAsRenraTorments.Size = new System.Drawing.Size(232, 20);
            this.rbImportScreenTipAsRenraTorments.TabIndex = 2;
            this.rbImportScreenTipAsRenraTorments.TabStop = true;
            this.rbImportScreenTipAsRenraTorments.Text = "Import as rentaZo comments";
            this.rbImportScreenTipAsRenraTorments.UseVisualStyleBackColor = true;
            this.rbImportScreenTipAsRenraTorments.CheckedChanged += new System.EventHandler(this.rbImportScreenTipAsRenraTorments_CheckedChanged);
            // 
            // rbImportScreenTipAsText
            // 
            this.rbImportScreenTipAsText.Location = new System.Drawing.Point(8, 36);
            this.rbImportScreenTipAsText.Name = "rbImportScreenTipAsText";
            this.rbImportScreenTipAsText.Size = new System.Drawing.Size(232, 20);
            this.rbImportScreenTipAsText.TabIndex = 1;
            this.rbImportScreenTipAsText.TabStop = true;
            this.rbImportScreenTipAsText.Text = "Import as translatable content";
            this.rbImportScreenTipAsText.UseVisualStyleBackColor = true;
            this.rbImportScreenTipAsText.CheckedChanged += new System.EventHandler(this.rbImportScreenTipAsText_CheckedChanged);
            // 
            // rbDoNotImportScreenTip
            // 
            this.rbDoNotImportScreenTip.Location = new System.Drawing.Point(8, 16);
            this.rbDoNotImportScreenTip.Name = "rbDoNotImportScreenTip";
            this.rbDoNotImportScreenTip.Size = new System.Drawing.Size(232, 20);
            this.rbDoNotImportScreenTip.TabIndex = 0;
            this.rbDoNotImportScreenTip.TabStop = true;
            this.rbDoNotImportScreenTip.Text = "Do not import";
            this.rbDoNotImportScreenTip.UseVisualStyleBackColor = true;
            this.rbDoNotImportScreenTip.CheckedChanged += new System.EventHandler(this.rbDoNotImportScreenTip_CheckedChanged);
            // 
            // gbComments
            // 
            this.gbComments.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.gbComments.Controls.Add(this.cmbCommentLevel);
            this.gbComments.Controls.Add(this.lblCommentLevel);
            this.gbComments.Controls.Add(this.rbDoNotImport);
            this.gbComments.Controls.Add(this.rbAsTranslatableContent);
            this.gbComments.Controls.Add(this.rbAsRenraTorment);
            this.gbComments.Location = new System.Drawing.Point(4, 388);
            this.gbComments.Name = "gbComments";
            this.gbComments.Size = new System.Drawing.Size(491, 109);
            this.gbComments.TabIndex = 2;
            this.gbComments.TabStop = false;
            this.gbComments.Text = "Comments";
            // 
            // cmbCommentLevel
            // 
            this.cmbCommentLevel.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbCommentLevel.FormattingEnabled = true;
            this.cmbCommentLevel.Location = new System.Drawing.Point(344, 74);
            this.cmbCommentLevel.Name = "cmbCommentLevel";
            this.cmbCommentLevel.Size = new System.Drawing.Size(141, 21);
            this.cmbCommentLevel.TabIndex = 4;
            this.cmbCommentLevel.SelectedIndexChanged += new System.EventHandler(this.cmbCommentLevel_SelectedIndexChanged);
            // 
            // lblCommentLevel
            // 
            this.lblCommentLevel.Location = new System.Drawing.Point(250, 77);
            this.lblCommentLevel.Name = "lblCommentLevel";
            this.lblCommentLevel.Size = new System.Drawing.Size(88, 20);
            this.lblCommentLevel.TabIndex = 3;
            this.lblCommentLevel.Text = "Categor&y";
            // 
            // rbDoNotImport
            // 
            this.rbDoNotImport.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.rbDoNotImport.Location = new System.Drawing.Point(8, 19);
            this.rbDoNotImport.Name = "rbDoNotImport";
            this.rbDoNotImport.Size = new System.Drawing.Size(479, 24);
            this.rbDoNotImport.TabIndex = 0;
            this.rbDoNotImport.TabStop = true;
            this.rbDoNotImport.Text = "Do not import";
            this.rbDoNotImport.UseVisualStyleBackColor = true;
            this.rbDoNotImport.CheckedChanged += new System.EventHandler(this.rbDoNotImport_CheckedChanged);
            // 
            // rbAsTranslatableContent
            // 
            this.rbAsTranslatableContent.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.rbAsTranslatableContent.Location = new System.Drawing.Point(8, 44);
            this.rbAsTranslatableContent.Name = "rbAsTranslatableContent";
            this.rbAsTranslatableContent.Size = new System.Drawing.Size(479, 24);
            this.rbAsTranslatableContent.TabIndex = 1;
            this.rbAsTranslatableContent.TabStop = true;
            this.rbAsTranslatableContent.Text = "Import as translatable content";
            this.rbAsTranslatableContent.UseVisualStyleBackColor = true;
            this.rbAsTranslatableContent.CheckedChanged += new System.EventHandler(this.rbAsTranslatableContent_CheckedChanged);
            // 
            // rbAsRenraTorment
            // 
            this.rbAsRenraTorment.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.rbAsRenraTorment.Location = new System.Drawing.Point(8, 70);
            this.rbAsRenraTorment.Name = "rbAsRenraTorment";
            this.rbAsRenraTorment.Size = new System.Drawing.Size(479, 24);
            this.rbAsRenraTorment.TabIndex = 2;
            this.rbAsRenraTorment.TabStop = true;
            this.rbAsRenraTorment.Text = "Import as rentaZo comments";
            this.rbAsRenraTorment.UseVisualStyleBackColor = true;
            this.rbAsRenraTorment.CheckedChanged += new System.EventHandler(this.rbAsRenraTorment_CheckedChanged);
            // 
            // VisioConfigurationControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.gbScreenTipOptions);
            this.Controls.Add(this.gbComments);
            this.Controls.Add(this.gbBreakHandling);
            this.Controls.Add(this.gbLayerImport);
            this.Name = "VisioConfigurationControl";
            this.Size = new System.Drawing.Size(498, 607);
            this.gbLayerImport.ResumeLayout(false);
            this.gbBreakHandling.ResumeLayout(false);
            this.gbLineBreak.ResumeLayout(false);
            this.gbParagraphBreak.ResumeLayout(false);
            this.gbScreenTipOptions.ResumeLayout(false);
            this.gbComments.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
