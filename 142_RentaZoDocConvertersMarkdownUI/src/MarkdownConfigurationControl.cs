/*
 * A Windows Forms editor for Markdown converter settings. It keeps a private MarkdownConfiguration
 * working copy, shows it in radio buttons and check boxes on two tab pages, and writes each user
 * change back into that copy. Settings come in through the ViewState setter, which copies them and
 * then pushes them into the controls through the Update helpers. Settings go out through the
 * ViewState getter, which hands out a fresh copy. Every CheckedChanged handler edits the shared
 * config field and then calls OnChanged, so setting ViewState also runs those handlers and their
 * change notifications.
 */
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverterFramework.Sdk.UI;
using static Bridarix.Utils.GUI.ControlLocalizerBase;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace RentaZo.DocConverters.Markdown.UI
{
    /// <summary>
    /// The ViewState setter casts its argument to MarkdownConfiguration, so values of any other
    /// ParagraphBasedConverterConfigBase subtype make that cast throw InvalidCastException.
    /// </summary>
    [Control(typeof(MarkdownConfiguration))]
    public class MarkdownConfigurationControl : ParagraphBasedConfigControlBase
    {
		public MarkdownConfigurationControl() 
		{
			// Must come first: it creates every child control and attaches the CheckedChanged
			// handlers, and the localizer call below can only reach controls that already exist.
			InitializeComponent(); 
			ControlLocalizer.SetAllTexts(Assembly.GetExecutingAssembly(), this); 
		}

        /// <summary>
        /// Field initializers run before the constructor body, so this default instance exists
        /// before any handler can fire. The designer sets the initial check states before it
        /// attaches the handlers, so those states are not written into config. UI and config only
        /// agree once the ViewState setter has run.
        /// </summary>
        private MarkdownConfiguration config = new MarkdownConfiguration();

        public override ParagraphBasedConverterConfigBase ViewState
        {
            get
            {
                // This is important, otherwise the parent control would see changes before we commit
                MarkdownConfiguration clonedConfig = new MarkdownConfiguration();
                clonedConfig.CopyData(config);

                return clonedConfig;
            }
            set
            {
                // A new instance is filled from the incoming value instead of storing the caller's
                // object, so later edits in this control never change the caller's settings.
                config = new MarkdownConfiguration();
                config.CopyData((MarkdownConfiguration)value);

                // Runs only after config is fully copied, because each Checked change it makes
                // fires a handler that reads or writes config.
                UpdateUIAccordingToConfig();
            }
        }

        private void UpdateUIAccordingToConfig()
        {
            // Only one button of the pair is set, and the group unchecks the other. Setting a
            // button that is already checked raises no CheckedChanged, so its handler and
            // OnChanged only run when the state actually changes.
            if (config.InterpretFormattingAsInlineTag)
            {
                rbFormattingAsInlineTag.Checked = true;
            }
            else
            {
                rbFormattingAsFormattedText.Checked = true;
            }

            UpdateSoftLineBreakOptions();
            UpdateHardLineBreakOptions();
            UpdateCodeBlocksImportOptions();
            // If the box changes, cbHtmlComments_CheckedChanged fires and writes the same value
            // back into config.
            cbHtmlComments.Checked = config.ImportTopLevelHtmlComments;
            UpdateEscapeOptions();
            UpdateYamlFrontmatterImportOptions();
        }

        private void UpdateSoftLineBreakOptions()
        {
            // A value outside the three cases leaves the buttons as they were, while config still
            // holds that value.
            switch (config.SoftLineBreakOptions)
            {
                case SoftLineBreakOptions.Import:
                    rbSoftImport.Checked = true;
                    break;
                case SoftLineBreakOptions.DoNotImport:
                    rbSoftDoNotImport.Checked = true;
                    break;
                case SoftLineBreakOptions.DoNotImportButGenerateAverageLength:
                    rbSoftDoNotImportButGenerateAverageLength.Checked = true;
                    break;
                default:
                    break;
            }
        }

        private void UpdateHardLineBreakOptions()
        {
            // Each case checks one button of the hard line break group; the default leaves the
            // group untouched.
            switch (config.HardLineBreakOptions)
            {
                case HardLineBreakOptions.StartNewSegment:
                    rbHardStartNewSegment.Checked = true;
                    break;
                case HardLineBreakOptions.ImportAsInlineTagAndStartNewSegment:
                    rbHardImportAsInlineTagAndStartNewSegment.Checked = true;
                    break;
                case HardLineBreakOptions.ImportAsInlineTag:
                    rbHardImportAsInlineTag.Checked = true;
                    break;
                case HardLineBreakOptions.DoNotImport:
                    rbHardDoNotImport.Checked = true;
                    break;
                default:
                    break;
            }
        }

        private void UpdateCodeBlocksImportOptions()
        {
            // Read before touching the radio buttons. Checking rbFencedAsTranslatable runs its
            // handler, which clears ImportKnownTypesAsEmbeddedObjects in config and unchecks the
            // box, so reading the flag afterwards would give false.
            bool knownAsEmbedded = config.ImportKnownTypesAsEmbeddedObjects;

            switch (config.CodeBlocksImportOptions)
            {
                case CodeBlocksImportOptions.DoNotImport:
                    rbFencedDoNotImport.Checked = true;
                    // When code blocks are not imported, the embedded-objects box is disabled and
                    // forced off, the same as rbFencedDoNotImport_CheckedChanged does.
                    cbKnownAsEmbeddedObjects.Enabled = false;
                    cbKnownAsEmbeddedObjects.Checked = false;
                    break;
                case CodeBlocksImportOptions.ImportAsTranslatable:
                    rbFencedAsTranslatable.Checked = true;
                    cbKnownAsEmbeddedObjects.Enabled = true;
                    // Restores the saved flag, and if the box changes,
                    // cbKnownAsEmbeddedObjects_CheckedChanged writes it back into config. Example:
                    // saved true, the radio handler resets config to false, then this line checks
                    // the box and config returns to true.
                    cbKnownAsEmbeddedObjects.Checked = knownAsEmbedded;
                    break;
                default:
                    break;
            }
        }

        private void UpdateEscapeOptions()
        {
            // No default case: an unmatched value leaves the escape buttons as they were.
            switch (config.EscapeOptions)
            {
                case EscapeOptions.FineTunedEscape:
                    rbFineTunedEscape.Checked = true;
                    break;
                case EscapeOptions.ForcedEscape:
                    rbForcedEscape.Checked = true;
                    break;
                case EscapeOptions.DoNotUnescape:
                    rbDoNotUnescape.Checked = true;
                    break;
            }
        }

        private void UpdateYamlFrontmatterImportOptions()
        {
            // Captured first for the same reason as knownAsEmbedded:
            // rbYamlAsTranslatable_CheckedChanged resets ImportYamlFrontmatterAsEmbeddedObject to
            // false and unchecks the box.
            bool yamlAsEmbedded = config.ImportYamlFrontmatterAsEmbeddedObject;

            switch (config.YamlFrontmatterImportOptions)
            {
                case YamlFrontmatterImportOptions.DoNotImport:
                    rbYamlDoNotImport.Checked = true;
                    cbYamlAsEmbeddedObject.Enabled = false;
                    cbYamlAsEmbeddedObject.Checked = false;
                    break;
                case YamlFrontmatterImportOptions.ImportAsTranslatable:
                    rbYamlAsTranslatable.Checked = true;
                    cbYamlAsEmbeddedObject.Enabled = true;
                    // Checking the box fires cbYamlAsEmbeddedObjects_CheckedChanged, which puts
                    // the saved value back into config.
                    cbYamlAsEmbeddedObject.Checked = yamlAsEmbedded;
                    break;
            }
        }

        #region Event handlers

        private void RbFormattingAsInlineTag_CheckedChanged(object sender, EventArgs e)
        {
            // When the choice moves inside a group, CheckedChanged fires for the button being
            // unchecked and for the one being checked. This guard lets only the checked one write
            // config, while OnChanged is called for both.
            if (rbFormattingAsInlineTag.Checked)
            {
                config.InterpretFormattingAsInlineTag = true;
            }

            OnChanged(sender, e);
        }

        private void RbFormattingAsFormattedText_CheckedChanged(object sender, EventArgs e)
        {
            if (rbFormattingAsFormattedText.Checked)
            {
                config.InterpretFormattingAsInlineTag = false;
            }

            OnChanged(sender, e);
        }

        private void rbSoftImport_CheckedChanged(object sender, EventArgs e)
        {
            if (rbSoftImport.Checked)
            {
                config.SoftLineBreakOptions = SoftLineBreakOptions.Import;
            }

            OnChanged(sender, e);
        }

        private void rbSoftDoNotImport_CheckedChanged(object sender, EventArgs e)
        {
            if (rbSoftDoNotImport.Checked)
            {
                config.SoftLineBreakOptions = SoftLineBreakOptions.DoNotImport;
            }

            OnChanged(sender, e);
        }

        private void rbSoftDoNotImportButGenerateAverageLength_CheckedChanged(object sender, EventArgs e)
        {
            if (rbSoftDoNotImportButGenerateAverageLength.Checked)
            {
                config.SoftLineBreakOptions = SoftLineBreakOptions.DoNotImportButGenerateAverageLength;
            }

            OnChanged(sender, e);
        }

        private void rbHardStartNewSegment_CheckedChanged(object sender, EventArgs e)
        {
            if (rbHardStartNewSegment.Checked)
            {
                config.HardLineBreakOptions = HardLineBreakOptions.StartNewSegment;
            }

            OnChanged(sender, e);
        }

        private void rbHardImportAsInlineTagAndStartNewSegment_CheckedChanged(object sender, EventArgs e)
        {
            if (rbHardImportAsInlineTagAndStartNewSegment.Checked)
            {
                config.HardLineBreakOptions = HardLineBreakOptions.ImportAsInlineTagAndStartNewSegment;
            }

            OnChanged(sender, e);
        }

        private void rbHardImportAsInlineTag_CheckedChanged(object sender, EventArgs e)
        {
            if (rbHardImportAsInlineTag.Checked)
            {
                config.HardLineBreakOptions = HardLineBreakOptions.ImportAsInlineTag;
            }

            OnChanged(sender, e);
        }

        private void rbHardDoNotImport_CheckedChanged(object sender, EventArgs e)
        {
            if (rbHardDoNotImport.Checked)
            {
                config.HardLineBreakOptions = HardLineBreakOptions.DoNotImport;
            }

            OnChanged(sender, e);
        }

        private void rbFencedDoNotImport_CheckedChanged(object sender, EventArgs e)
        {
            // Choosing Do not import clears the embedded-objects choice both in the box and in
            // config, and disables the box so it cannot be turned back on.
            config.CodeBlocksImportOptions = CodeBlocksImportOptions.DoNotImport;
            cbKnownAsEmbeddedObjects.Enabled = false;
            // If the box was checked, this fires cbKnownAsEmbeddedObjects_CheckedChanged, which
            // already writes false. The next line still sets the flag for the case where the box
            // was already clear and no event fires.
            cbKnownAsEmbeddedObjects.Checked = false;
            config.ImportKnownTypesAsEmbeddedObjects = false;
            OnChanged(sender, e);
        }

        private void rbFencedAsTranslatable_CheckedChanged(object sender, EventArgs e)
        {
            config.CodeBlocksImportOptions = CodeBlocksImportOptions.ImportAsTranslatable;
            // The box is enabled but starts cleared, so picking Import as translatable begins with
            // embedded objects off. On the ViewState path, UpdateCodeBlocksImportOptions then
            // restores a saved true.
            cbKnownAsEmbeddedObjects.Enabled = true;
            cbKnownAsEmbeddedObjects.Checked = false;
            config.ImportKnownTypesAsEmbeddedObjects = false;
            OnChanged(sender, e);
        }

        private void cbKnownAsEmbeddedObjects_CheckedChanged(object sender, EventArgs e)
        {
            // Mirrors the box directly. It runs for user clicks and also for the programmatic
            // Checked changes made by the Update helpers and the code block handlers.
            config.ImportKnownTypesAsEmbeddedObjects = cbKnownAsEmbeddedObjects.Checked;
            OnChanged(sender, e);
        }

        private void cbHtmlComments_CheckedChanged(object sender, EventArgs e)
        {
            config.ImportTopLevelHtmlComments = cbHtmlComments.Checked;
            OnChanged(sender, e);
        }

        private void rbFineTunedEscape_CheckedChanged(object sender, EventArgs e)
        {
            if (rbFineTunedEscape.Checked)
            {
                config.EscapeOptions = EscapeOptions.FineTunedEscape;
            }

            OnChanged(sender, e);
        }

        private void rbForcedEscape_CheckedChanged(object sender, EventArgs e)
        {
            if (rbForcedEscape.Checked)
            {
                config.EscapeOptions = EscapeOptions.ForcedEscape;
            }

            OnChanged(sender, e);
        }

        private void rbDoNotUnescape_CheckedChanged(object sender, EventArgs e)
        {
            if (rbDoNotUnescape.Checked)
            {
                config.EscapeOptions = EscapeOptions.DoNotUnescape;
            }

            OnChanged(sender, e);
        }

        private void rbYamlAsTranslatable_CheckedChanged(object sender, EventArgs e)
        {
            // Same pattern as rbFencedAsTranslatable_CheckedChanged, applied to the YAML
            // frontmatter group and its embedded-object box.
            config.YamlFrontmatterImportOptions = YamlFrontmatterImportOptions.ImportAsTranslatable;
            cbYamlAsEmbeddedObject.Enabled = true;
            cbYamlAsEmbeddedObject.Checked = false;
            config.ImportYamlFrontmatterAsEmbeddedObject = false;
            OnChanged(sender, e);
        }

        private void cbYamlAsEmbeddedObjects_CheckedChanged(object sender, EventArgs e)
        {
            config.ImportYamlFrontmatterAsEmbeddedObject = cbYamlAsEmbeddedObject.Checked;
            OnChanged(sender, e);
        }

        private void rbYamlDoNotImport_CheckedChanged(object sender, EventArgs e)
        {
            config.YamlFrontmatterImportOptions = YamlFrontmatterImportOptions.DoNotImport;
            // Disables and clears the YAML embedded-object box, and the next lines reset its
            // config flag to match.
            cbYamlAsEmbeddedObject.Enabled = false;
            cbYamlAsEmbeddedObject.Checked = false;
            config.ImportYamlFrontmatterAsEmbeddedObject = false;
            OnChanged(sender, e);
        }

        #endregion

        #region Component Designer generated code

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // components is released only when called with disposing true and only if it is not
            // null; the base call always runs.
            if (disposing && components != null)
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
            this.gbFormattingOptions = new System.Windows.Forms.GroupBox();
            this.rbFormattingAsFormattedText = new System.Windows.Forms.RadioButton();
            this.rbFormattingAsInlineTag = new System.Windows.Forms.RadioButton();
            this.gbCodeBlockHandling = new System.Windows.Forms.GroupBox();
            this.cbKnownAsEmbeddedObjects = new System.Windows.Forms.CheckBox();
            this.rbFencedDoNotImport = new System.Windows.Forms.RadioButton();
            this.rbFencedAsTranslatable = new System.Windows.Forms.RadioButton();
            this.gbHardLineBreaks = new System.Windows.Forms.GroupBox();
            this.rbHardDoNotImport = new System.Windows.Forms.RadioButton();
            this.rbHardImportAsInlineTag = new System.Windows.Forms.RadioButton();
            this.rbHardStartNewSegment = new System.Windows.Forms.RadioButton();
            this.rbHardImportAsInlineTagAndStartNewSegment = new System.Windows.Forms.RadioButton();
            this.gbSoftLineBreaks = new System.Windows.Forms.GroupBox();
            this.rbSoftDoNotImportButGenerateAverageLength = new System.Windows.Forms.RadioButton();
            this.rbSoftImport = new System.Windows.Forms.RadioButton();
            this.rbSoftDoNotImport = new System.Windows.Forms.RadioButton();
            this.gbHtmlBlocks = new System.Windows.Forms.GroupBox();
            this.cbHtmlComments = new System.Windows.Forms.CheckBox();
            this.gbEscapeLogic = new System.Windows.Forms.GroupBox();
            this.rbFineTunedEscape = new System.Windows.Forms.RadioButton();
            this.rbForcedEscape = new System.Windows.Forms.RadioButton();
            this.rbDoNotUnescape = new System.Windows.Forms.RadioButton();
            this.tcGeneral = new System.Windows.Forms.TabControl();
            this.tpGeneral = new System.Windows.Forms.TabPage();
            this.tpAdvanced = new System.Windows.Forms.TabPage();
            this.gbYamlFrontmatterHandling = new System.Windows.Forms.GroupBox();
            this.cbYamlAsEmbeddedObject = new System.Windows.Forms.CheckBox();
            this.rbYamlDoNotImport = new System.Windows.Forms.RadioButton();
            this.rbYamlAsTranslatable = new System.Windows.Forms.RadioButton();
            this.gbFormattingOptions.SuspendLayout();
            this.gbCodeBlockHandling.SuspendLayout();
            this.gbHardLineBreaks.SuspendLayout();
            this.gbSoftLineBreaks.SuspendLayout();
            this.gbHtmlBlocks.SuspendLayout();
            this.gbEscapeLogic.SuspendLayout();
            this.tcGeneral.SuspendLayout();
            this.tpGeneral.SuspendLayout();
            this.tpAdvanced.SuspendLayout();
            this.gbYamlFrontmatterHandling.SuspendLayout();
            this.SuspendLayout();
            // 
            // gbFormattingOptions
            // 
            this.gbFormattingOptions.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
            this.gbFormattingOptions.Controls.Add(this.rbFormattingAsFormattedText);
            this.gbFormattingOptions.Controls.Add(this.rbFormattingAsInlineTag);
            this.gbFormattingOptions.Location = new System.Drawing.Point(6, 6);
            this.gbFormattingOptions.Name = "gbFormattingOptions";
            this.gbFormattingOptions.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.gbFormattingOptions.Size = new System.Drawing.Size(480, 68);
            this.gbFormattingOptions.TabIndex = 0;
            this.gbFormattingOptions.TabStop = false;
            this.gbFormattingOptions.Text = "Import markdown formatting as:";
            // 
            // rbFormattingAsFormattedText
            // 
            this.rbFormattingAsFormattedText.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
            this.rbFormattingAsFormattedText.Checked = true;
            this.rbFormattingAsFormattedText.Location = new System.Drawing.Point(7, 43);
            this.rbFormattingAsFormattedText.Name = "rbFormattingAsFormattedText";
            this.rbFormattingAsFormattedText.Size = new System.Drawing.Size(467, 17);
            this.rbFormattingAsFormattedText.TabIndex = 2;
            this.rbFormattingAsFormattedText.TabStop = true;
            this.rbFormattingAsFormattedText.Text = "rentaZo formatted content (where possible)";
            this.rbFormattingAsFormattedText.UseVisualStyleBackColor = true;
            this.rbFormattingAsFormattedText.CheckedChanged += new EventHandler(this.RbFormattingAsFormattedText_CheckedChanged);
            // 
            // rbFormattingAsInlineTag
            // 
            this.rbFormattingAsInlineTag.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
            this.rbFormattingAsInlineTag.Location = new System.Drawing.Point(7, 20);
            this.rbFormattingAsInlineTag.Name = "rbFormattingAsInlineTag";
            this.rbFormattingAsInlineTag.Size = new System.Drawing.Size(467, 17);
            this.rbFormattingAsInlineTag.TabIndex = 1;
            this.rbFormattingAsInlineTag.Text = "rentaZo inline tags";
            this.rbFormattingAsInlineTag.UseVisualStyleBackColor = true;
            this.rbFormattingAsInlineTag.CheckedChanged += new EventHandler(this.RbFormattingAsInlineTag_CheckedChanged);
            // 
            // gbCodeBlockHandling
            // 
            this.gbCodeBlockHandling.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
            this.gbCodeBlockHandling.Controls.Add(this.cbKnownAsEmbeddedObjects);
            this.gbCodeBlockHandling.Controls.Add(this.rbFencedDoNotImport);
            this.gbCodeBlockHandling.Controls.Add(this.rbFencedAsTranslatable);
            this.gbCodeBlockHandling.Location = new System.Drawing.Point(6, 6);
            this.gbCodeBlockHandling.Name = "gbCodeBlockHandling";
            this.gbCodeBlockHandling.Size = new System.Drawing.Size(480, 90);
            this.gbCodeBlockHandling.TabIndex = 12;
            this.gbCodeBlockHandling.TabStop = false;
            this.gbCodeBlockHandling.Text = "Code blocks";
            // 
            // cbKnownAsEmbeddedObjects
            // 
            this.cbKnownAsEmbeddedObjects.AutoSize = true;
            this.cbKnownAsEmbeddedObjects.Location = new System.Drawing.Point(25, 42);
            this.cbKnownAsEmbeddedObjects.Name = "cbKnownAsEmbeddedObjects";
            this.cbKnownAsEmbeddedObjects.Size = new System.Drawing.Size(371, 17);
            this.cbKnownAsEmbeddedObjects.TabIndex = 14;
            this.cbKnownAsEmbeddedObjects.Text = "Import fenced code blocks as embedded objects (supported formats only)";
            this.cbKnownAsEmbeddedObjects.UseVisualStyleBackColor = true;
            this.cbKnownAsEmbeddedObjects.CheckedChanged += new EventHandler(this.cbKnownAsEmbeddedObjects_CheckedChanged);
            // 
            // rbFencedDoNotImport
            // 
            this.rbFencedDoNotImport.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
            this.rbFencedDoNotImport.Location = new System.Drawing.Point(7, 65);
            this.rbFencedDoNotImport.Name = "rbFencedDoNotImport";
            this.rbFencedDoNotImport.Size = new System.Drawing.Size(467, 17);
            this.rbFencedDoNotImport.TabIndex = 15;
            this.rbFencedDoNotImport.TabStop = true;
            this.rbFencedDoNotImport.Text = "Do not import";
            this.rbFencedDoNotImport.UseVisualStyleBackColor = true;
            this.rbFencedDoNotImport.CheckedChanged += new EventHandler(this.rbFencedDoNotImport_CheckedChanged);
            // 
            // rbFencedAsTranslatable
            // 
            this.rbFencedAsTranslatable.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
            this.rbFencedAsTranslatable.Checked = true;
            this.rbFencedAsTranslatable.Location = new System.Drawing.Point(7, 19);
            this.rbFencedAsTranslatable.Name = "rbFencedAsTranslatable";
            this.rbFencedAsTranslatable.Size = new System.Drawing.Size(467, 17);
            this.rbFencedAsTranslatable.TabIndex = 13;
            this.rbFencedAsTranslatable.TabStop = true;
            this.rbFencedAsTranslatable.Text = "Import as translatable";
            this.rbFencedAsTranslatable.UseVisualStyleBackColor = true;
            this.rbFencedAsTranslatable.CheckedChanged += new EventHandler(this.rbFencedAsTranslatable_CheckedChanged);
            // 
            // gbHardLineBreaks
            // 
            this.gbHardLineBreaks.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
            this.gbHardLineBreaks.Controls.Add(this.rbHardDoNotImport);
            this.gbHardLineBreaks.Controls.Add(this.rbHardImportAsInlineTag);
            this.gbHardLineBreaks.Controls.Add(this.rbHardStartNewSegment);
            this.gbHardLineBreaks.Controls.Add(this.rbHardImportAsInlineTagAndStartNewSegment);
            this.gbHardLineBreaks.Location = new System.Drawing.Point(6, 175);
            this.gbHardLineBreaks.Name = "gbHardLineBreaks";
            this.gbHardLineBreaks.Size = new System.Drawing.Size(480, 114);
            this.gbHardLineBreaks.TabIndex = 7;
            this.gbHardLineBreaks.TabStop = false;
            this.gbHardLineBreaks.Text = "Hard line breaks";
            // 
            // rbHardDoNotImport
            // 
            this.rbHardDoNotImport.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
            this.rbHardDoNotImport.Location = new System.Drawing.Point(7, 89);
            this.rbHardDoNotImport.Name = "rbHardDoNotImport";
            this.rbHardDoNotImport.Size = new System.Drawing.Size(467, 17);
            this.rbHardDoNotImport.TabIndex = 11;
            this.rbHardDoNotImport.Text = "Do not import";
            this.rbHardDoNotImport.UseVisualStyleBackColor = true;
            this.rbHardDoNotImport.CheckedChanged += new EventHandler(this.rbHardDoNotImport_CheckedChanged);
            // 
            // rbHardImportAsInlineTag
            // 
            this.rbHardImportAsInlineTag.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
            this.rbHardImportAsInlineTag.Location = new System.Drawing.Point(7, 43);
            this.rbHardImportAsInlineTag.Name = "rbHardImportAsInlineTag";
            this.rbHardImportAsInlineTag.Size = new System.Drawing.Size(467, 17);
            this.rbHardImportAsInlineTag.TabIndex = 9;
            this.rbHardImportAsInlineTag.Text = "Import as inline tags";
            this.rbHardImportAsInlineTag.UseVisualStyleBackColor = true;
            this.rbHardImportAsInlineTag.CheckedChanged += new EventHandler(this.rbHardImportAsInlineTag_CheckedChanged);
            // 
            // rbHardStartNewSegment
            // 
            this.rbHardStartNewSegment.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
            this.rbHardStartNewSegment.Checked = true;
            this.rbHardStartNewSegment.Location = new System.Drawing.Point(7, 20);
            this.rbHardStartNewSegment.Name = "rbHardStartNewSegment";
            this.rbHardStartNewSegment.Size = new System.Drawing.Size(467, 17);
            this.rbHardStartNewSegment.TabIndex = 8;
            this.rbHardStartNewSegment.TabStop = true;
            this.rbHardStartNewSegment.Text = "Start new segment";
            this.rbHardStartNewSegment.UseVisualStyleBackColor = true;
            this.rbHardStartNewSegment.CheckedChanged += new EventHandler(this.rbHardStartNewSegment_CheckedChanged);
            // 
            // rbHardImportAsInlineTagAndStartNewSegment
            // 
            this.rbHardImportAsInlineTagAndStartNewSegment.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
            this.rbHardImportAsInlineTagAndStartNewSegment.Location = new System.Drawing.Point(7, 66);
            this.rbHardImportAsInlineTagAndStartNewSegment.Name = "rbHardImportAsInlineTagAndStartNewSegment";
            this.rbHardImportAsInlineTagAndStartNewSegment.Size = new System.Drawing.Size(467, 17);
            this.rbHardImportAsInlineTagAndStartNewSegment.TabIndex = 10;
            this.rbHardImportAsInlineTagAndStartNewSegment.Text = "Import as inline tags and start a new segment";
            this.rbHardImportAsInlineTagAndStartNewSegment.UseVisualStyleBackColor = true;
            this.rbHardImportAsInlineTagAndStartNewSegment.CheckedChanged += new EventHandler(this.rbHardImportAsInlineTagAndStartNewSegment_CheckedChanged);
            // 
            // gbSoftLineBreaks
            // 
            this.gbSoftLineBreaks.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
            this.gbSoftLineBreaks.Controls.Add(this.rbSoftDoNotImportButGenerateAverageLength);
            this.gbSoftLineBreaks.Controls.Add(this.rbSoftImport);
            this.gbSoftLineBreaks.Controls.Add(this.rbSoftDoNotImport);
            this.gbSoftLineBreaks.Location = new System.Drawing.Point(6, 80);
            this.gbSoftLineBreaks.Name = "gbSoftLineBreaks";
            this.gbSoftLineBreaks.Size = new System.Drawing.Size(480, 89);
            this.gbSoftLineBreaks.TabIndex = 3;
            this.gbSoftLineBreaks.TabStop = false;
            this.gbSoftLineBreaks.Text = "Soft line breaks";
            // 
            // rbSoftDoNotImportButGenerateAverageLength
            // 
            this.rbSoftDoNotImportButGenerateAverageLength.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
            this.rbSoftDoNotImportButGenerateAverageLength.Location = new System.Drawing.Point(7, 65);
            this.rbSoftDoNotImportButGenerateAverageLength.Name = "rbSoftDoNotImportButGenerateAverageLength";
            this.rbSoftDoNotImportButGenerateAverageLength.Size = new System.Drawing.Size(467, 17);
            this.rbSoftDoNotImportButGenerateAverageLength.TabIndex = 6;
            this.rbSoftDoNotImportButGenerateAverageLength.Text = "Do not import, but generate average-length lines at export";
            this.rbSoftDoNotImportButGenerateAverageLength.UseVisualStyleBackColor = true;
            this.rbSoftDoNotImportButGenerateAverageLength.CheckedChanged += new EventHandler(this.rbSoftDoNotImportButGenerateAverageLength_CheckedChanged);
            // 
            // rbSoftImport
            // 
            this.rbSoftImport.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
            this.rbSoftImport.Location = new System.Drawing.Point(7, 19);
            this.rbSoftImport.Name = "rbSoftImport";
            this.rbSoftImport.Size = new System.Drawing.Size(467, 17);
            this.rbSoftImport.TabIndex = 4;
            this.rbSoftImport.Text = "Import as inline tags";
            this.rbSoftImport.UseVisualStyleBackColor = true;
            this.rbSoftImport.CheckedChanged += new EventHandler(this.rbSoftImport_CheckedChanged);
            // 
            // rbSoftDoNotImport
            // 
            this.rbSoftDoNotImport.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
            this.rbSoftDoNotImport.Checked = true;
            this.rbSoftDoNotImport.Location = new System.Drawing.Point(7, 42);
            this.rbSoftDoNotImport.Name = "rbSoftDoNotImport";
            this.rbSoftDoNotImport.Size = new System.Drawing.Size(467, 17);
            this.rbSoftDoNotImport.TabIndex = 5;
            this.rbSoftDoNotImport.TabStop = true;
            this.rbSoftDoNotImport.Text = "Do not import";
            this.rbSoftDoNotImport.UseVisualStyleBackColor = true;
            this.rbSoftDoNotImport.CheckedChanged += new EventHandler(this.rbSoftDoNotImport_CheckedChanged);
            // 
            // gbHtmlBlocks
            // 
            this.gbHtmlBlocks.Controls.Add(this.cbHtmlComments);
            this.gbHtmlBlocks.Location = new System.Drawing.Point(6, 102);
            this.gbHtmlBlocks.Name = "gbHtmlBlocks";
            this.gbHtmlBlocks.Size = new System.Drawing.Size(480, 42);
            this.gbHtmlBlocks.TabIndex = 16;
            this.gbHtmlBlocks.TabStop = false;
            this.gbHtmlBlocks.Text = "HTML blocks";
            // 
            // cbHtmlComments
            // 
            this.cbHtmlComments.AutoSize = true;
            this.cbHtmlComments.Checked = true;
            this.cbHtmlComments.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbHtmlComments.Location = new System.Drawing.Point(7, 20);
            this.cbHtmlComments.Name = "cbHtmlComments";
            this.cbHtmlComments.Size = new System.Drawing.Size(253, 17);
            this.cbHtmlComments.TabIndex = 17;
            this.cbHtmlComments.Text = "Import top-level HTML comments as translatable";
            this.cbHtmlComments.UseVisualStyleBackColor = true;
            this.cbHtmlComments.CheckedChanged += new EventHandler(this.cbHtmlComments_CheckedChanged);
            // 
            // gbEscapeLogic
            // 
            this.gbEscapeLogic.Controls.Add(this.rbFineTunedEscape);
            this.gbEscapeLogic.Controls.Add(this.rbForcedEscape);
            this.gbEscapeLogic.Controls.Add(this.rbDoNotUnescape);
            this.gbEscapeLogic.Location = new System.Drawing.Point(6, 295);
            this.gbEscapeLogic.Name = "gbEscapeLogic";
            this.gbEscapeLogic.Size = new System.Drawing.Size(480, 89);
            this.gbEscapeLogic.TabIndex = 18;
            this.gbEscapeLogic.TabStop = false;
            this.gbEscapeLogic.Text = "Escape characters";
            // 
            // rbFineTunedEscape
            // 
            this.rbFineTunedEscape.AutoSize = true;
            this.rbFineTunedEscape.Checked = true;
            this.rbFineTunedEscape.Location = new System.Drawing.Point(7, 19);
            this.rbFineTunedEscape.Name = "rbFineTunedEscape";
            this.rbFineTunedEscape.Size = new System.Drawing.Size(215, 17);
            this.rbFineTunedEscape.TabIndex = 19;
            this.rbFineTunedEscape.TabStop = true;
            this.rbFineTunedEscape.Text = "Use escape characters when necessary";
            this.rbFineTunedEscape.UseVisualStyleBackColor = true;
            this.rbFineTunedEscape.CheckedChanged += new EventHandler(this.rbFineTunedEscape_CheckedChanged);
            // 
            // rbForcedEscape
            // 
            this.rbForcedEscape.AutoSize = true;
            this.rbForcedEscape.Location = new System.Drawing.Point(7, 43);
            this.rbForcedEscape.Name = "rbForcedEscape";
            this.rbForcedEscape.Size = new System.Drawing.Size(190, 17);
            this.rbForcedEscape.TabIndex = 20;
            this.rbForcedEscape.Text = "Use escape characters in all cases";
            this.rbForcedEscape.UseVisualStyleBackColor = true;
            this.rbForcedEscape.CheckedChanged += new EventHandler(this.rbForcedEscape_CheckedChanged);
            // 
            // rbDoNotUnescape
            // 
            this.rbDoNotUnescape.AutoSize = true;
            this.rbDoNotUnescape.Location = new System.Drawing.Point(7, 66);
            this.rbDoNotUnescape.Name = "rbDoNotUnescape";
            this.rbDoNotUnescape.Size = new System.Drawing.Size(301, 17);
            this.rbDoNotUnescape.TabIndex = 21;
            this.rbDoNotUnescape.Text = "Import and export escape characters as special characters";
            this.rbDoNotUnescape.UseVisualStyleBackColor = true;
            this.rbDoNotUnescape.CheckedChanged += new EventHandler(this.rbDoNotUnescape_CheckedChanged);
            // 
            // tcGeneral
            // 
            this.tcGeneral.Controls.Add(this.tpGeneral);
            this.tcGeneral.Controls.Add(this.tpAdvanced);
            this.tcGeneral.Location = new System.Drawing.Point(4, 4);
            this.tcGeneral.Name = "tcGeneral";
            this.tcGeneral.SelectedIndex = 0;
            this.tcGeneral.Size = new System.Drawing.Size(500, 563);
            this.tcGeneral.TabIndex = 19;
            // 
            // tpGeneral
            // 
            this.tpGeneral.Controls.Add(this.gbFormattingOptions);
            this.tpGeneral.Controls.Add(this.gbEscapeLogic);
            this.tpGeneral.Controls.Add(this.gbSoftLineBreaks);
            this.tpGeneral.Controls.Add(this.gbHardLineBreaks);
            this.tpGeneral.Location = new System.Drawing.Point(4, 22);
            this.tpGeneral.Name = "tpGeneral";
            this.tpGeneral.Padding = new System.Windows.Forms.Padding(3);
            this.tpGeneral.Size = new System.Drawing.Size(492, 537);
            this.tpGeneral.TabIndex = 0;
            this.tpGeneral.Text = "General";
            this.tpGeneral.UseVisualStyleBackColor = true;
            // 
            // tpAdvanced
            // 
            this.tpAdvanced.Controls.Add(this.gbYamlFrontmatterHandling);
            this.tpAdvanced.Controls.Add(this.gbCodeBlockHandling);
            this.tpAdvanced.Controls.Add(this.gbHtmlBlocks);
            this.tpAdvanced.Location = new System.Drawing.Point(4, 22);
            this.tpAdvanced.Name = "tpAdvanced";
            this.tpAdvanced.Padding = new System.Windows.Forms.Padding(3);
            this.tpAdvanced.Size = new System.Drawing.Size(492, 537);
            this.tpAdvanced.TabIndex = 1;
            this.tpAdvanced.Text = "Advanced";
            this.tpAdvanced.UseVisualStyleBackColor = true;
            // 
            // gbYamlFrontmatterHandling
            // 
            this.gbYamlFrontmatterHandling.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
            this.gbYamlFrontmatterHandling.Controls.Add(this.cbYamlAsEmbeddedObject);
            this.gbYamlFrontmatterHandling.Controls.Add(this.rbYamlDoNotImport);
            this.gbYamlFrontmatterHandling.Controls.Add(this.rbYamlAsTranslatable);
            this.gbYamlFrontmatterHandling.Location = new System.Drawing.Point(6, 150);
            this.gbYamlFrontmatterHandling.Name = "gbYamlFrontmatterHandling";
            this.gbYamlFrontmatterHandling.Size = new System.Drawing.Size(480, 90);
            this.gbYamlFrontmatterHandling.TabIndex = 16;
            this.gbYamlFrontmatterHandling.TabStop = false;
            this.gbYamlFrontmatterHandling.Text = "YAML frontmatter";
            // 
            // cbYamlAsEmbeddedObject
            // 
            this.cbYamlAsEmbeddedObject.AutoSize = true;
            this.cbYamlAsEmbeddedObject.Checked = true;
            this.cbYamlAsEmbeddedObject.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbYamlAsEmbeddedObject.Location = new System.Drawing.Point(25, 42);
            this.cbYamlAsEmbeddedObject.Name = "cbYamlAsEmbeddedObjects";
            this.cbYamlAsEmbeddedObject.Size = new System.Drawing.Size(239, 17);
            this.cbYamlAsEmbeddedObject.TabIndex = 14;
            this.cbYamlAsEmbeddedObject.Text = "Import YAML frontmatter as embedded object";
            this.cbYamlAsEmbeddedObject.UseVisualStyleBackColor = true;
            this.cbYamlAsEmbeddedObject.CheckedChanged += new EventHandler(this.cbYamlAsEmbeddedObjects_CheckedChanged);
            // 
            // rbYamlDoNotImport
            // 
            this.rbYamlDoNotImport.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
            this.rbYamlDoNotImport.Location = new System.Drawing.Point(7, 65);
            this.rbYamlDoNotImport.Name = "rbYamlDoNotImport";
            this.rbYamlDoNotImport.Size = new System.Drawing.Size(467, 17);
            this.rbYamlDoNotImport.TabIndex = 15;
            this.rbYamlDoNotImport.TabStop = true;
            this.rbYamlDoNotImport.Text = "Do not import";
            this.rbYamlDoNotImport.UseVisualStyleBackColor = true;
            this.rbYamlDoNotImport.CheckedChanged += new EventHandler(this.rbYamlDoNotImport_CheckedChanged);
            // 
            // rbYamlAsTranslatable
            // 
            this.rbYamlAsTranslatable.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
            this.rbYamlAsTranslatable.Checked = true;
            this.rbYamlAsTranslatable.Location = new System.Drawing.Point(7, 19);
            this.rbYamlAsTranslatable.Name = "rbYamlAsTranslatable";
            this.rbYamlAsTranslatable.Size = new System.Drawing.Size(467, 17);
            this.rbYamlAsTranslatable.TabIndex = 13;
            this.rbYamlAsTranslatable.TabStop = true;
            this.rbYamlAsTranslatable.Text = "Import as translatable";
            this.rbYamlAsTranslatable.UseVisualStyleBackColor = true;
            this.rbYamlAsTranslatable.CheckedChanged += new EventHandler(this.rbYamlAsTranslatable_CheckedChanged);
            // 
            // MarkdownConfigurationControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tcGeneral);
            this.Name = "MarkdownConfigurationControl";
            this.Size = new System.Drawing.Size(504, 570);
            this.gbFormattingOptions.ResumeLayout(false);
            this.gbCodeBlockHandling.ResumeLayout(false);
            this.gbCodeBlockHandling.PerformLayout();
            this.gbHardLineBreaks.ResumeLayout(false);
            this.gbSoftLineBreaks.ResumeLayout(false);
            this.gbHtmlBlocks.ResumeLayout(false);
            this.gbHtmlBlocks.PerformLayout();
            this.gbEscapeLogic.ResumeLayout(false);
            this.gbEscapeLogic.PerformLayout();
            this.tcGeneral.ResumeLayout(false);
            this.tpGeneral.ResumeLayout(false);
            this.tpAdvanced.ResumeLayout(false);
            this.gbYamlFrontmatterHandling.ResumeLayout(false);
            this.gbYamlFrontmatterHandling.PerformLayout();
            this.ResumeLayout(false);
        }
        #endregion

        private IContainer components;
        /// <summary>
        /// All of these are created in InitializeComponent. The General tab holds the formatting,
        /// escape, soft and hard line break groups, and the Advanced tab holds the YAML, code block
        /// and HTML groups.
        /// </summary>
        GroupBox gbFormattingOptions;
        RadioButton rbFormattingAsFormattedText;
        RadioButton rbFormattingAsInlineTag;
        GroupBox gbCodeBlockHandling;
        RadioButton rbFencedAsTranslatable;
        GroupBox gbHardLineBreaks;
        GroupBox gbSoftLineBreaks;
        RadioButton rbSoftDoNotImportButGenerateAverageLength;
        RadioButton rbSoftImport;
        RadioButton rbSoftDoNotImport;
        RadioButton rbHardDoNotImport;
        RadioButton rbHardImportAsInlineTag;
        RadioButton rbHardStartNewSegment;
        RadioButton rbHardImportAsInlineTagAndStartNewSegment;
        RadioButton rbFencedDoNotImport;
        CheckBox cbKnownAsEmbeddedObjects;
        GroupBox gbHtmlBlocks;
        CheckBox cbHtmlComments;
        GroupBox gbEscapeLogic;
        RadioButton rbFineTunedEscape;
        RadioButton rbForcedEscape;
        RadioButton rbDoNotUnescape;
        TabControl tcGeneral;
        TabPage tpGeneral;
        TabPage tpAdvanced;
        GroupBox gbYamlFrontmatterHandling;
        /// <summary>
        /// The designer creates this box checked, like rbYamlAsTranslatable, so until ViewState is
        /// set the UI shows YAML imported as an embedded object.
        /// </summary>
        CheckBox cbYamlAsEmbeddedObject;
        RadioButton rbYamlDoNotImport;
        RadioButton rbYamlAsTranslatable;
    }
}
