/*
 * Shows a MIF2Config as checkboxes and radio buttons on two tabs and keeps the private
 * currentState in step with them. Setting ViewState pushes each config value onto a control, calls
 * updateControl to read them all back into currentState, then calls ResetChanged. Each control's
 * change event goes to ConfigurationChanged, which runs updateControl and then raises OnChanged.
 * Reading ViewState returns a new MIF2Config filled by CopyData from currentState. updateControl
 * also enables each dependent control only while the option it depends on is selected.
 */
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverterFramework.Sdk.UI;
using static Bridarix.Utils.GUI.ControlLocalizerBase;
using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Forms;

namespace RentaZo.DocConverters.MIF2.UI;

[RentaZo.DocConverterFramework.Sdk.UI.Control(typeof(MIF2Config))]
public class MIF2ConfigControl : ParagraphBasedConfigControlBase
{
    private IContainer components;

    private CheckBox cbUsedVariables;

    private CheckBox cbUsedXRefFormats;

    private RadioButton rbXRefImportFirstUsage;

    private GroupBox gbXRefFormats;

    private RadioButton rbXRefImportNever;

    private RadioButton rbXRefImportEveryXRefBeforeDoc;

    private Label lblImportXRefs;

    private GroupBox gbPgfFormats;

    private RadioButton rbPgfImportNever;

    private RadioButton rbPgfImportEveryPgfBeforeDoc;

    private RadioButton rbPgfImportFirstUsage;

    private Label lblImportPgfs;

    private CheckBox cbUsedPgfs;

    private GroupBox gbVariableFormats;

    private Label lblImportVariables;

    private RadioButton rbVarImportNever;

    /// <summary>
    /// Selects EveryBeforeDocument for VariableImportOption and is the only button that enables
    /// cbUsedVariables.
    /// </summary>
    private RadioButton rbVarImportEveryXRefBeforeDoc;

    private RadioButton rbVarImportFirstUsage;

    private CheckBox cbImportMasterPages;

    private CheckBox cbImportBodyPages;

    private CheckBox cbImportRefPages;

    private CheckBox cbImportHiddenPages;

    private TabControl tabControl1;

    private TabPage tpCommonOpt;

    private GroupBox gbMiscellaneous;

    private CheckBox cbHardReturnBreakSegment;

    private CheckBox cbImportIndex;

    private GroupBox gbSpecialChars;

    private CheckBox cbImportForcedHyphens;

    private RadioButton rbHyphenAsNonBreakingHyp;

    private RadioButton rbHyphenAsTag;

    private GroupBox gbPageImport;

    private TabPage tpAdvancedOpt;

    private CheckBox cbImportHiddenCondText;

    private GroupBox gbFormatting;

    private CheckBox cbMaintainStreching;

    private CheckBox cbMaintainBlShifting;

    private CheckBox cbMaintainKerning;

    private CheckBox cbMaintainTracking;

    private CheckBox cbImportHeaderFooterMarkers;

    private GroupBox gbElementDefinitions;

    private RadioButton rbElementDefinitionImportNever;

    private RadioButton rbElementDefinitionImportEveryPgfBeforeDoc;

    private RadioButton rbElementDefinitionImportFirstUsage;

    private Label lblImportElementDefinitions;

    private CheckBox cbUsedElementDefinition;

    /// <summary>
    /// The model that updateControl writes into. It starts as a default MIF2Config, and the
    /// ViewState getter reads it only through CopyData into a new instance.
    /// </summary>
    private MIF2Config currentState = new MIF2Config();

    public override ParagraphBasedConverterConfigBase ViewState
    {
        get
        {
            // A new instance is returned on each read, never currentState itself.
            MIF2Config mIF2Config = new MIF2Config();
            mIF2Config.CopyData(currentState);
            return mIF2Config;
        }
        set
        {
            // The pattern test fails for null as well as for any other config type, so both throw.
            if (!(value is MIF2Config mIF2Config))
            {
                throw new ArgumentException();
            }
            // Each assignment that changes a control fires ConfigurationChanged at once, so
            // updateControl and OnChanged run many times before this setter ends.
            cbUsedVariables.Checked = mIF2Config.ImportOnlyUsedVariables;
            // Each group compares against the three enum values. If the option holds some other
            // value, no button is set, and updateControl keeps the previous value in currentState.
            rbVarImportFirstUsage.Checked = mIF2Config.VariableImportOption == VariableImportOptions.FirstUsage;
            rbVarImportEveryXRefBeforeDoc.Checked = mIF2Config.VariableImportOption == VariableImportOptions.EveryBeforeDocument;
            rbVarImportNever.Checked = mIF2Config.VariableImportOption == VariableImportOptions.Never;
            cbUsedXRefFormats.Checked = mIF2Config.ImportOnlyUsedXRefFormats;
            rbXRefImportFirstUsage.Checked = mIF2Config.XRefFormatImportOption == VariableImportOptions.FirstUsage;
            rbXRefImportEveryXRefBeforeDoc.Checked = mIF2Config.XRefFormatImportOption == VariableImportOptions.EveryBeforeDocument;
            rbXRefImportNever.Checked = mIF2Config.XRefFormatImportOption == VariableImportOptions.Never;
            cbUsedPgfs.Checked = mIF2Config.ImportOnlyUsedPgfFormats;
            rbPgfImportFirstUsage.Checked = mIF2Config.PgfImportOption == VariableImportOptions.FirstUsage;
            rbPgfImportEveryPgfBeforeDoc.Checked = mIF2Config.PgfImportOption == VariableImportOptions.EveryBeforeDocument;
            rbPgfImportNever.Checked = mIF2Config.PgfImportOption == VariableImportOptions.Never;
            cbUsedElementDefinition.Checked = mIF2Config.ImportOnlyUsedElementDefinitions;
            rbElementDefinitionImportFirstUsage.Checked = mIF2Config.ElementDefImportOption == VariableImportOptions.FirstUsage;
            rbElementDefinitionImportEveryPgfBeforeDoc.Checked = mIF2Config.ElementDefImportOption == VariableImportOptions.EveryBeforeDocument;
            rbElementDefinitionImportNever.Checked = mIF2Config.ElementDefImportOption == VariableImportOptions.Never;
            cbImportMasterPages.Checked = mIF2Config.ImportMasterPages;
            cbImportBodyPages.Checked = mIF2Config.ImportBodyPages;
            cbImportRefPages.Checked = mIF2Config.ImportReferencePages;
            cbImportHiddenPages.Checked = mIF2Config.ImportHiddenPages;
            cbImportForcedHyphens.Checked = mIF2Config.ImportForcedHyphens;
            rbHyphenAsTag.Checked = mIF2Config.ImportForcedHyphenAsTag;
            // The pair is set explicitly so that exactly one hyphen style is shown. For example,
            // ImportForcedHyphenAsTag false checks the non-breaking hyphen button.
            rbHyphenAsNonBreakingHyp.Checked = !rbHyphenAsTag.Checked;
            cbImportIndex.Checked = mIF2Config.ImportIndexMarkers;
            cbImportHeaderFooterMarkers.Checked = mIF2Config.ImportHeaderFooterMarkers;
            cbHardReturnBreakSegment.Checked = mIF2Config.HardReturnBreaksSegment;
            cbImportHiddenCondText.Checked = mIF2Config.ImportHiddenCondText;
            cbMaintainTracking.Checked = mIF2Config.MaintainTracking;
            cbMaintainKerning.Checked = mIF2Config.MaintainKerning;
            cbMaintainBlShifting.Checked = mIF2Config.MaintainBlShifting;
            cbMaintainStreching.Checked = mIF2Config.MaintainStreching;
            // A final pass syncs currentState and the Enabled states with the finished control
            // values. Handler calls made midway can see a group with no button checked; for
            // example, with Never loaded, unchecking FirstUsage leaves none checked for a moment.
            updateControl();
            // Runs last, after every OnChanged that the assignments above caused.
            ResetChanged();
        }
    }

    public MIF2ConfigControl()
    {
        // Attaches the change handlers only after the designer defaults are set, so those defaults
        // fire no events.
        InitializeComponent();
        // Must follow InitializeComponent, because it works on the controls that method creates.
        ControlLocalizer.SetAllTexts(Assembly.GetExecutingAssembly(), this);
        // currentState is not read from the controls here. It stays a default MIF2Config until
        // ViewState is set or a control changes.
        ResetChanged();
    }

    /// <summary>
    /// The shared handler for the CheckedChanged events, plus CausesValidationChanged on
    /// rbXRefImportNever. updateControl runs first, so currentState is already current when
    /// OnChanged is raised.
    /// </summary>
    private void ConfigurationChanged(object sender, EventArgs e)
    {
        updateControl();
        OnChanged(sender, e);
    }

    /// <summary>
    /// Copies every control into currentState and sets dependent Enabled flags. For example, with
    /// rbPgfImportEveryPgfBeforeDoc checked, PgfImportOption becomes EveryBeforeDocument and
    /// cbUsedPgfs is enabled. With FirstUsage checked, cbUsedPgfs is disabled but its Checked value
    /// is still stored.
    /// </summary>
    private void updateControl()
    {
        currentState.ImportOnlyUsedVariables = cbUsedVariables.Checked;
        // The buttons are tested in order: FirstUsage, then EveryBeforeDocument, then Never. If
        // none is checked, the current value is kept rather than a default being forced.
        currentState.VariableImportOption = (rbVarImportFirstUsage.Checked ? VariableImportOptions.FirstUsage : (rbVarImportEveryXRefBeforeDoc.Checked ? VariableImportOptions.EveryBeforeDocument : (rbVarImportNever.Checked ? VariableImportOptions.Never : currentState.VariableImportOption)));
        cbUsedVariables.Enabled = rbVarImportEveryXRefBeforeDoc.Checked;
        currentState.ImportOnlyUsedXRefFormats = cbUsedXRefFormats.Checked;
        currentState.XRefFormatImportOption = (rbXRefImportFirstUsage.Checked ? VariableImportOptions.FirstUsage : (rbXRefImportEveryXRefBeforeDoc.Checked ? VariableImportOptions.EveryBeforeDocument : (rbXRefImportNever.Checked ? VariableImportOptions.Never : currentState.XRefFormatImportOption)));
        cbUsedXRefFormats.Enabled = rbXRefImportEveryXRefBeforeDoc.Checked;
        currentState.ImportOnlyUsedPgfFormats = cbUsedPgfs.Checked;
        currentState.PgfImportOption = (rbPgfImportFirstUsage.Checked ? VariableImportOptions.FirstUsage : (rbPgfImportEveryPgfBeforeDoc.Checked ? VariableImportOptions.EveryBeforeDocument : (rbPgfImportNever.Checked ? VariableImportOptions.Never : currentState.PgfImportOption)));
        cbUsedPgfs.Enabled = rbPgfImportEveryPgfBeforeDoc.Checked;
        currentState.ImportOnlyUsedElementDefinitions = cbUsedElementDefinition.Checked;
        currentState.ElementDefImportOption = (rbElementDefinitionImportFirstUsage.Checked ? VariableImportOptions.FirstUsage : (rbElementDefinitionImportEveryPgfBeforeDoc.Checked ? VariableImportOptions.EveryBeforeDocument : (rbElementDefinitionImportNever.Checked ? VariableImportOptions.Never : currentState.ElementDefImportOption)));
        cbUsedElementDefinition.Enabled = rbElementDefinitionImportEveryPgfBeforeDoc.Checked;
        currentState.ImportMasterPages = cbImportMasterPages.Checked;
        currentState.ImportBodyPages = cbImportBodyPages.Checked;
        currentState.ImportReferencePages = cbImportRefPages.Checked;
        currentState.ImportHiddenPages = cbImportHiddenPages.Checked;
        currentState.ImportForcedHyphens = cbImportForcedHyphens.Checked;
        // Only the tag choice is stored; false means the non-breaking hyphen button is selected.
        currentState.ImportForcedHyphenAsTag = rbHyphenAsTag.Checked;
        currentState.ImportIndexMarkers = cbImportIndex.Checked;
        currentState.ImportHeaderFooterMarkers = cbImportHeaderFooterMarkers.Checked;
        currentState.HardReturnBreaksSegment = cbHardReturnBreakSegment.Checked;
        currentState.ImportHiddenCondText = cbImportHiddenCondText.Checked;
        // Both hyphen styles are enabled only while forced hyphens are imported.
        // ImportForcedHyphenAsTag is still written while they are disabled.
        rbHyphenAsTag.Enabled = (rbHyphenAsNonBreakingHyp.Enabled = cbImportForcedHyphens.Checked);
        currentState.MaintainTracking = cbMaintainTracking.Checked;
        currentState.MaintainKerning = cbMaintainKerning.Checked;
        currentState.MaintainBlShifting = cbMaintainBlShifting.Checked;
        currentState.MaintainStreching = cbMaintainStreching.Checked;
    }

    /// <summary>
    /// Disposes the designer container when disposing is true, then lets the base class dispose the
    /// child controls.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Builds two tab pages. Common options holds page types, special characters, miscellaneous and
    /// formatting, and Advanced options holds the variable, cross-reference, paragraph and
    /// element-definition groups. Each radio group sits in its own GroupBox, so WinForms auto-check
    /// allows one selection per group.
    /// </summary>
    private void InitializeComponent()
    {
        cbUsedVariables = new CheckBox();
        cbUsedXRefFormats = new CheckBox();
        rbXRefImportFirstUsage = new RadioButton();
        gbXRefFormats = new GroupBox();
        lblImportXRefs = new Label();
        rbXRefImportNever = new RadioButton();
        rbXRefImportEveryXRefBeforeDoc = new RadioButton();
        gbPgfFormats = new GroupBox();
        rbPgfImportNever = new RadioButton();
        rbPgfImportEveryPgfBeforeDoc = new RadioButton();
        rbPgfImportFirstUsage = new RadioButton();
        lblImportPgfs = new Label();
        cbUsedPgfs = new CheckBox();
        gbVariableFormats = new GroupBox();
        lblImportVariables = new Label();
        rbVarImportNever = new RadioButton();
        rbVarImportEveryXRefBeforeDoc = new RadioButton();
        rbVarImportFirstUsage = new RadioButton();
        cbImportMasterPages = new CheckBox();
        cbImportBodyPages = new CheckBox();
        cbImportRefPages = new CheckBox();
        cbImportHiddenPages = new CheckBox();
        tabControl1 = new TabControl();
        tpCommonOpt = new TabPage();
        gbFormatting = new GroupBox();
        cbMaintainStreching = new CheckBox();
        cbMaintainBlShifting = new CheckBox();
        cbMaintainKerning = new CheckBox();
        cbMaintainTracking = new CheckBox();
        gbMiscellaneous = new GroupBox();
        cbImportHeaderFooterMarkers = new CheckBox();
        cbImportHiddenCondText = new CheckBox();
        cbHardReturnBreakSegment = new CheckBox();
        cbImportIndex = new CheckBox();
        gbSpecialChars = new GroupBox();
        cbImportForcedHyphens = new CheckBox();
        rbHyphenAsNonBreakingHyp = new RadioButton();
        rbHyphenAsTag = new RadioButton();
        gbPageImport = new GroupBox();
        tpAdvancedOpt = new TabPage();
        gbElementDefinitions = new GroupBox();
        rbElementDefinitionImportNever = new RadioButton();
        rbElementDefinitionImportEveryPgfBeforeDoc = new RadioButton();
        rbElementDefinitionImportFirstUsage = new RadioButton();
        lblImportElementDefinitions = new Label();
        cbUsedElementDefinition = new CheckBox();
        gbXRefFormats.SuspendLayout();
        gbPgfFormats.SuspendLayout();
        gbVariableFormats.SuspendLayout();
        tabControl1.SuspendLayout();
        tpCommonOpt.SuspendLayout();
        gbFormatting.SuspendLayout();
        gbMiscellaneous.SuspendLayout();
        gbSpecialChars.SuspendLayout();
        gbPageImport.SuspendLayout();
        tpAdvancedOpt.SuspendLayout();
        gbElementDefinitions.SuspendLayout();
        SuspendLayout();
        cbUsedVariables.Location = new System.Drawing.Point(33, 81);
        cbUsedVariables.Name = "cbUsedVariables";
        cbUsedVariables.Size = new System.Drawing.Size(414, 17);
        cbUsedVariables.TabIndex = 3;
        cbUsedVariables.Text = "I&mport only used variables";
        cbUsedVariables.UseVisualStyleBackColor = true;
        cbUsedVariables.CheckedChanged += new System.EventHandler(ConfigurationChanged);
        cbUsedXRefFormats.Location = new System.Drawing.Point(36, 83);
        cbUsedXRefFormats.Name = "cbUsedXRefFormats";
        cbUsedXRefFormats.Size = new System.Drawing.Size(411, 17);
        cbUsedXRefFormats.TabIndex = 3;
        cbUsedXRefFormats.Text = "Import onl&y used cross reference formats";
        cbUsedXRefFormats.UseVisualStyleBackColor = true;
        cbUsedXRefFormats.CheckedChanged += new System.EventHandler(ConfigurationChanged);
        rbXRefImportFirstUsage.Checked = true;
        rbXRefImportFirstUsage.Location = new System.Drawing.Point(13, 35);
        rbXRefImportFirstUsage.Name = "rbXRefImportFirstUsage";
        rbXRefImportFirstUsage.Size = new System.Drawing.Size(434, 17);
        rbXRefImportFirstUsage.TabIndex = 1;
        rbXRefImportFirstUsage.TabStop = true;
        rbXRefImportFirstUsage.Text = "At &first usage";
        rbXRefImportFirstUsage.UseVisualStyleBackColor = true;
        rbXRefImportFirstUsage.CheckedChanged += new System.EventHandler(ConfigurationChanged);
        gbXRefFormats.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
        gbXRefFormats.Controls.Add(lblImportXRefs);
        gbXRefFormats.Controls.Add(rbXRefImportNever);
        gbXRefFormats.Controls.Add(rbXRefImportEveryXRefBeforeDoc);
        gbXRefFormats.Controls.Add(rbXRefImportFirstUsage);
        gbXRefFormats.Controls.Add(cbUsedXRefFormats);
        gbXRefFormats.Location = new System.Drawing.Point(6, 141);
        gbXRefFormats.Name = "gbXRefFormats";
        gbXRefFormats.Size = new System.Drawing.Size(478, 131);
        gbXRefFormats.TabIndex = 1;
        gbXRefFormats.TabStop = false;
        gbXRefFormats.Text = "Cross reference formats";
        lblImportXRefs.Location = new System.Drawing.Point(7, 19);
        lblImportXRefs.Name = "lblImportXRefs";
        lblImportXRefs.Size = new System.Drawing.Size(465, 13);
        lblImportXRefs.TabIndex = 0;
        lblImportXRefs.Text = "Import cross references";
        rbXRefImportNever.Location = new System.Drawing.Point(13, 106);
        rbXRefImportNever.Name = "rbXRefImportNever";
        rbXRefImportNever.Size = new System.Drawing.Size(434, 17);
        rbXRefImportNever.TabIndex = 4;
        rbXRefImportNever.Text = "N&ever";
        rbXRefImportNever.UseVisualStyleBackColor = true;
        rbXRefImportNever.CheckedChanged += new System.EventHandler(ConfigurationChanged);
        rbXRefImportNever.CausesValidationChanged += new System.EventHandler(ConfigurationChanged);
        rbXRefImportEveryXRefBeforeDoc.Location = new System.Drawing.Point(13, 59);
        rbXRefImportEveryXRefBeforeDoc.Name = "rbXRefImportEveryXRefBeforeDoc";
        rbXRefImportEveryXRefBeforeDoc.Size = new System.Drawing.Size(434, 17);
        rbXRefImportEveryXRefBeforeDoc.TabIndex = 2;
        rbXRefImportEveryXRefBeforeDoc.Text = "Every &cross reference format before document";
        rbXRefImportEveryXRefBeforeDoc.UseVisualStyleBackColor = true;
        rbXRefImportEveryXRefBeforeDoc.CheckedChanged += new System.EventHandler(ConfigurationChanged);
        gbPgfFormats.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
        gbPgfFormats.Controls.Add(rbPgfImportNever);
        gbPgfFormats.Controls.Add(rbPgfImportEveryPgfBeforeDoc);
        gbPgfFormats.Controls.Add(rbPgfImportFirstUsage);
        gbPgfFormats.Controls.Add(lblImportPgfs);
        gbPgfFormats.Controls.Add(cbUsedPgfs);
        gbPgfFormats.Location = new System.Drawing.Point(6, 278);
        gbPgfFormats.Name = "gbPgfFormats";
        gbPgfFormats.Size = new System.Drawing.Size(478, 132);
        gbPgfFormats.TabIndex = 2;
        gbPgfFormats.TabStop = false;
        gbPgfFormats.Text = "Paragraph formats";
        rbPgfImportNever.Location = new System.Drawing.Point(13, 104);
        rbPgfImportNever.Name = "rbPgfImportNever";
        rbPgfImportNever.Size = new System.Drawing.Size(434, 24);
        rbPgfImportNever.TabIndex = 4;
        rbPgfImportNever.Text = "Ne&ver";
        rbPgfImportNever.UseVisualStyleBackColor = true;
        rbPgfImportNever.CheckedChanged += new System.EventHandler(ConfigurationChanged);
        rbPgfImportEveryPgfBeforeDoc.Location = new System.Drawing.Point(13, 59);
        rbPgfImportEveryPgfBeforeDoc.Name = "rbPgfImportEveryPgfBeforeDoc";
        rbPgfImportEveryPgfBeforeDoc.Size = new System.Drawing.Size(434, 24);
        rbPgfImportEveryPgfBeforeDoc.TabIndex = 2;
        rbPgfImportEveryPgfBeforeDoc.Text = "Every &paragraph format before document";
        rbPgfImportEveryPgfBeforeDoc.UseVisualStyleBackColor = true;
        rbPgfImportEveryPgfBeforeDoc.CheckedChanged += new System.EventHandler(ConfigurationChanged);
        rbPgfImportFirstUsage.Checked = true;
        rbPgfImportFirstUsage.Location = new System.Drawing.Point(13, 36);
        rbPgfImportFirstUsage.Name = "rbPgfImportFirstUsage";
        rbPgfImportFirstUsage.Size = new System.Drawing.Size(434, 24);
        rbPgfImportFirstUsage.TabIndex = 1;
        rbPgfImportFirstUsage.TabStop = true;
        rbPgfImportFirstUsage.Text = "At first &usage";
        rbPgfImportFirstUsage.UseVisualStyleBackColor = true;
        rbPgfImportFirstUsage.CheckedChanged += new System.EventHandler(ConfigurationChanged);
        lblImportPgfs.Location = new System.Drawing.Point(10, 21);
        lblImportPgfs.Name = "lblImportPgfs";
        lblImportPgfs.Size = new System.Drawing.Size(462, 23);
        lblImportPgfs.TabIndex = 0;
        lblImportPgfs.Text = "Import paragraph formats";
        cbUsedPgfs.Location = new System.Drawing.Point(33, 83);
        cbUsedPgfs.Name = "cbUsedPgfs";
        cbUsedPgfs.Size = new System.Drawing.Size(414, 24);
        cbUsedPgfs.TabIndex = 3;
        cbUsedPgfs.Text = "Import only used paragrap&h formats";
        cbUsedPgfs.UseVisualStyleBackColor = true;
        cbUsedPgfs.CheckedChanged += new System.EventHandler(ConfigurationChanged);
        gbVariableFormats.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
        gbVariableFormats.Controls.Add(lblImportVariables);
        gbVariableFormats.Controls.Add(rbVarImportNever);
        gbVariableFormats.Controls.Add(rbVarImportEveryXRefBeforeDoc);
        gbVariableFormats.Controls.Add(cbUsedVariables);
        gbVariableFormats.Controls.Add(rbVarImportFirstUsage);
        gbVariableFormats.Location = new System.Drawing.Point(6, 6);
        gbVariableFormats.Name = "gbVariableFormats";
        gbVariableFormats.Size = new System.Drawing.Size(478, 129);
        gbVariableFormats.TabIndex = 0;
        gbVariableFormats.TabStop = false;
        gbVariableFormats.Text = "Variable formats";
        lblImportVariables.Location = new System.Drawing.Point(7, 16);
        lblImportVariables.Name = "lblImportVariables";
        lblImportVariables.Size = new System.Drawing.Size(465, 13);
        lblImportVariables.TabIndex = 0;
        lblImportVariables.Text = "Import variables";
        rbVarImportNever.Location = new System.Drawing.Point(13, 103);
        rbVarImportNever.Name = "rbVarImportNever";
        rbVarImportNever.Size = new System.Drawing.Size(434, 17);
        rbVarImportNever.TabIndex = 4;
        rbVarImportNever.Text = "&Never";
        rbVarImportNever.UseVisualStyleBackColor = true;
        rbVarImportNever.CheckedChanged += new System.EventHandler(ConfigurationChanged);
        rbVarImportEveryXRefBeforeDoc.Location = new System.Drawing.Point(13, 56);
        rbVarImportEveryXRefBeforeDoc.Name = "rbVarImportEveryXRefBeforeDoc";
        rbVarImportEveryXRefBeforeDoc.Size = new System.Drawing.Size(434, 17);
        rbVarImportEveryXRefBeforeDoc.TabIndex = 2;
        rbVarImportEveryXRefBeforeDoc.Text = "Every va&riable format before document";
        rbVarImportEveryXRefBeforeDoc.UseVisualStyleBackColor = true;
        rbVarImportEveryXRefBeforeDoc.CheckedChanged += new System.EventHandler(ConfigurationChanged);
        rbVarImportFirstUsage.Checked = true;
        rbVarImportFirstUsage.Location = new System.Drawing.Point(13, 32);
        rbVarImportFirstUsage.Name = "rbVarImportFirstUsage";
        rbVarImportFirstUsage.Size = new System.Drawing.Size(434, 17);
        rbVarImportFirstUsage.TabIndex = 1;
        rbVarImportFirstUsage.TabStop = true;
        rbVarImportFirstUsage.Text = "&At first usage";
        rbVarImportFirstUsage.UseVisualStyleBackColor = true;
        rbVarImportFirstUsage.CheckedChanged += new System.EventHandler(ConfigurationChanged);
        cbImportMasterPages.Location = new System.Drawing.Point(6, 19);
        cbImportMasterPages.Name = "cbImportMasterPages";
        cbImportMasterPages.Size = new System.Drawing.Size(466, 24);
        cbImportMasterPages.TabIndex = 0;
        cbImportMasterPages.Text = "Import &master pages";
        cbImportMasterPages.UseVisualStyleBackColor = true;
        cbImportMasterPages.CheckedChanged += new System.EventHandler(ConfigurationChanged);
        cbImportBodyPages.Checked = true;
        cbImportBodyPages.CheckState = System.Windows.Forms.CheckState.Checked;
        cbImportBodyPages.Location = new System.Drawing.Point(6, 44);
        cbImportBodyPages.Name = "cbImportBodyPages";
        cbImportBodyPages.Size = new System.Drawing.Size(466, 24);
        cbImportBodyPages.TabIndex = 1;
        cbImportBodyPages.Text = "Import &body pages";
        cbImportBodyPages.UseVisualStyleBackColor = true;
        cbImportBodyPages.CheckedChanged += new System.EventHandler(ConfigurationChanged);
        cbImportRefPages.Location = new System.Drawing.Point(6, 68);
        cbImportRefPages.Name = "cbImportRefPages";
        cbImportRefPages.Size = new System.Drawing.Size(466, 24);
        cbImportRefPages.TabIndex = 2;
        cbImportRefPages.Text = "Import &reference pages";
        cbImportRefPages.UseVisualStyleBackColor = true;
        cbImportRefPages.CheckedChanged += new System.EventHandler(ConfigurationChanged);
        cbImportHiddenPages.Location = new System.Drawing.Point(6, 92);
        cbImportHiddenPages.Name = "cbImportHiddenPages";
        cbImportHiddenPages.Size = new System.Drawing.Size(466, 24);
        cbImportHiddenPages.TabIndex = 3;
        cbImportHiddenPages.Text = "Import &hidden pages";
        cbImportHiddenPages.UseVisualStyleBackColor = true;
        cbImportHiddenPages.CheckedChanged += new System.EventHandler(ConfigurationChanged);
        tabControl1.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
        tabControl1.Controls.Add(tpCommonOpt);
        tabControl1.Controls.Add(tpAdvancedOpt);
        tabControl1.Location = new System.Drawing.Point(3, 3);
        tabControl1.Name = "tabControl1";
        tabControl1.SelectedIndex = 0;
        tabControl1.Size = new System.Drawing.Size(498, 576);
        tabControl1.TabIndex = 16;
        tpCommonOpt.BackColor = System.Drawing.Color.Transparent;
        tpCommonOpt.Controls.Add(gbFormatting);
        tpCommonOpt.Controls.Add(gbMiscellaneous);
        tpCommonOpt.Controls.Add(gbSpecialChars);
        tpCommonOpt.Controls.Add(gbPageImport);
        tpCommonOpt.Location = new System.Drawing.Point(4, 22);
        tpCommonOpt.Name = "tpCommonOpt";
        tpCommonOpt.Padding = new System.Windows.Forms.Padding(3);
        tpCommonOpt.Size = new System.Drawing.Size(490, 550);
        tpCommonOpt.TabIndex = 0;
        tpCommonOpt.Text = "Common options";
        tpCommonOpt.UseVisualStyleBackColor = true;
        gbFormatting.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
        gbFormatting.Controls.Add(cbMaintainStreching);
        gbFormatting.Controls.Add(cbMaintainBlShifting);
        gbFormatting.Controls.Add(cbMaintainKerning);
        gbFormatting.Controls.Add(cbMaintainTracking);
        gbFormatting.Location = new System.Drawing.Point(6, 364);
        gbFormatting.Name = "gbFormatting";
        gbFormatting.Size = new System.Drawing.Size(478, 111);
        gbFormatting.TabIndex = 3;
        gbFormatting.TabStop = false;
        gbFormatting.Text = "Formatting";
        cbMaintainStreching.Location = new System.Drawing.Point(6, 88);
        cbMaintainStreching.Name = "cbMaintainStreching";
        cbMaintainStreching.Size = new System.Drawing.Size(466, 17);
        cbMaintainStreching.TabIndex = 3;
        cbMaintainStreching.Text = "Maintain locally defined stret&ching";
        cbMaintainStreching.UseVisualStyleBackColor = true;
        cbMaintainStreching.CheckedChanged += new System.EventHandler(ConfigurationChanged);
        cbMaintainBlShifting.Location = new System.Drawing.Point(6, 65);
        cbMaintainBlShifting.Name = "cbMaintainBlShifting";
        cbMaintainBlShifting.Size = new System.Drawing.Size(466, 17);
        cbMaintainBlShifting.TabIndex = 2;
        cbMaintainBlShifting.Text = "Maintain locally defined baseline sh&ifting";
        cbMaintainBlShifting.UseVisualStyleBackColor = true;
        cbMaintainBlShifting.CheckedChanged += new System.EventHandler(ConfigurationChanged);
        cbMaintainKerning.Location = new System.Drawing.Point(6, 42);
        cbMaintainKerning.Name = "cbMaintainKerning";
        cbMaintainKerning.Size = new System.Drawing.Size(466, 17);
        cbMaintainKerning.TabIndex = 1;
        cbMaintainKerning.Text = "Maintain locally defined kernin&g";
        cbMaintainKerning.UseVisualStyleBackColor = true;
        cbMaintainKerning.CheckedChanged += new System.EventHandler(ConfigurationChanged);
        cbMaintainTracking.Location = new System.Drawing.Point(6, 19);
        cbMaintainTracking.Name = "cbMaintainTracking";
        cbMaintainTracking.Size = new System.Drawing.Size(466, 17);
        cbMaintainTracking.TabIndex = 0;
        cbMaintainTracking.Text = "Maintain locally defined tr&acking";
        cbMaintainTracking.UseVisualStyleBackColor = true;
        cbMaintainTracking.CheckedChanged += new System.EventHandler(ConfigurationChanged);
        gbMiscellaneous.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
        gbMiscellaneous.Controls.Add(cbImportHeaderFooterMarkers);
        gbMiscellaneous.Controls.Add(cbImportHiddenCondText);
        gbMiscellaneous.Controls.Add(cbHardReturnBreakSegment);
        gbMiscellaneous.Controls.Add(cbImportIndex);
        gbMiscellaneous.Location = new System.Drawing.Point(6, 236);
        gbMiscellaneous.Name = "gbMiscellaneous";
        gbMiscellaneous.Size = new System.Drawing.Size(478, 120);
        gbMiscellaneous.TabIndex = 2;
        gbMiscellaneous.TabStop = false;
        gbMiscellaneous.Text = "Miscellaneous";
        cbImportHeaderFooterMarkers.Checked = true;
        cbImportHeaderFooterMarkers.CheckState = System.Windows.Forms.CheckState.Checked;
        cbImportHeaderFooterMarkers.Location = new System.Drawing.Point(6, 44);
        cbImportHeaderFooterMarkers.Name = "cbImportHeaderFooterMarkers";
        cbImportHeaderFooterMarkers.Size = new System.Drawing.Size(466, 24);
        cbImportHeaderFooterMarkers.TabIndex = 1;
        cbImportHeaderFooterMarkers.Text = "Import header and f&ooter markers";
        cbImportHeaderFooterMarkers.UseVisualStyleBackColor = true;
        cbImportHeaderFooterMarkers.CheckedChanged += new System.EventHandler(ConfigurationChanged);
        cbImportHiddenCondText.Location = new System.Drawing.Point(6, 92);
        cbImportHiddenCondText.Name = "cbImportHiddenCondText";
        cbImportHiddenCondText.Size = new System.Drawing.Size(466, 24);
        cbImportHiddenCondText.TabIndex = 3;
        cbImportHiddenCondText.Text = "Import hi&dden conditional text";
        cbImportHiddenCondText.UseVisualStyleBackColor = true;
        cbImportHiddenCondText.CheckedChanged += new System.EventHandler(ConfigurationChanged);
        cbHardReturnBreakSegment.Checked = true;
        cbHardReturnBreakSegment.CheckState = System.Windows.Forms.CheckState.Checked;
        cbHardReturnBreakSegment.Location = new System.Drawing.Point(6, 68);
        cbHardReturnBreakSegment.Name = "cbHardReturnBreakSegment";
        cbHardReturnBreakSegment.Size = new System.Drawing.Size(466, 24);
        cbHardReturnBreakSegment.TabIndex = 2;
        cbHardReturnBreakSegment.Text = "Hard return character induces &segment break";
        cbHardReturnBreakSegment.UseVisualStyleBackColor = true;
        cbHardReturnBreakSegment.CheckedChanged += new System.EventHandler(ConfigurationChanged);
        cbImportIndex.Checked = true;
        cbImportIndex.CheckState = System.Windows.Forms.CheckState.Checked;
        cbImportIndex.Location = new System.Drawing.Point(6, 19);
        cbImportIndex.Name = "cbImportIndex";
        cbImportIndex.Size = new System.Drawing.Size(466, 24);
        cbImportIndex.TabIndex = 0;
        cbImportIndex.Text = "Import index mar&kers";
        cbImportIndex.UseVisualStyleBackColor = true;
        cbImportIndex.CheckedChanged += new System.EventHandler(ConfigurationChanged);
        gbSpecialChars.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
        gbSpecialChars.Controls.Add(cbImportForcedHyphens);
        gbSpecialChars.Controls.Add(rbHyphenAsNonBreakingHyp);
        gbSpecialChars.Controls.Add(rbHyphenAsTag);
        gbSpecialChars.Location = new System.Drawing.Point(6, 132);
        gbSpecialChars.Name = "gbSpecialChars";
        gbSpecialChars.Size = new System.Drawing.Size(478, 97);
        gbSpecialChars.TabIndex = 1;
        gbSpecialChars.TabStop = false;
        gbSpecialChars.Text = "Special characters";
        cbImportForcedHyphens.Checked = true;
        cbImportForcedHyphens.CheckState = System.Windows.Forms.CheckState.Checked;
        cbImportForcedHyphens.Location = new System.Drawing.Point(6, 19);
        cbImportForcedHyphens.Name = "cbImportForcedHyphens";
        cbImportForcedHyphens.Size = new System.Drawing.Size(466, 24);
        cbImportForcedHyphens.TabIndex = 0;
        cbImportForcedHyphens.Text = "Import &forced hyphens";
        cbImportForcedHyphens.UseVisualStyleBackColor = true;
        cbImportForcedHyphens.CheckedChanged += new System.EventHandler(ConfigurationChanged);
        rbHyphenAsNonBreakingHyp.Location = new System.Drawing.Point(27, 65);
        rbHyphenAsNonBreakingHyp.Name = "rbHyphenAsNonBreakingHyp";
        rbHyphenAsNonBreakingHyp.Size = new System.Drawing.Size(361, 24);
        rbHyphenAsNonBreakingHyp.TabIndex = 2;
        rbHyphenAsNonBreakingHyp.Text = "Import as &non-breaking hyphen (U+2011)";
        rbHyphenAsNonBreakingHyp.UseVisualStyleBackColor = true;
        rbHyphenAsNonBreakingHyp.CheckedChanged += new System.EventHandler(ConfigurationChanged);
        rbHyphenAsTag.Checked = true;
        rbHyphenAsTag.Location = new System.Drawing.Point(27, 43);
        rbHyphenAsTag.Name = "rbHyphenAsTag";
        rbHyphenAsTag.Size = new System.Drawing.Size(361, 24);
        rbHyphenAsTag.TabIndex = 1;
        rbHyphenAsTag.TabStop = true;
        rbHyphenAsTag.Text = "Import as &tag";
        rbHyphenAsTag.UseVisualStyleBackColor = true;
        rbHyphenAsTag.CheckedChanged += new System.EventHandler(ConfigurationChanged);
        gbPageImport.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
        gbPageImport.Controls.Add(cbImportMasterPages);
        gbPageImport.Controls.Add(cbImportBodyPages);
        gbPageImport.Controls.Add(cbImportHiddenPages);
        gbPageImport.Controls.Add(cbImportRefPages);
        gbPageImport.Location = new System.Drawing.Point(6, 6);
        gbPageImport.Name = "gbPageImport";
        gbPageImport.Size = new System.Drawing.Size(478, 122);
        gbPageImport.TabIndex = 0;
        gbPageImport.TabStop = false;
        gbPageImport.Text = "Select the page types you wish to import";
        tpAdvancedOpt.BackColor = System.Drawing.Color.Transparent;
        tpAdvancedOpt.Controls.Add(gbElementDefinitions);
        tpAdvancedOpt.Controls.Add(gbVariableFormats);
        tpAdvancedOpt.Controls.Add(gbXRefFormats);
        tpAdvancedOpt.Controls.Add(gbPgfFormats);
        tpAdvancedOpt.Location = new System.Drawing.Point(4, 22);
        tpAdvancedOpt.Name = "tpAdvancedOpt";
        tpAdvancedOpt.Padding = new System.Windows.Forms.Padding(3);
        tpAdvancedOpt.Size = new System.Drawing.Size(490, 550);
        tpAdvancedOpt.TabIndex = 1;
        tpAdvancedOpt.Text = "Advanced options";
        tpAdvancedOpt.UseVisualStyleBackColor = true;
        gbElementDefinitions.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
        gbElementDefinitions.Controls.Add(rbElementDefinitionImportNever);
        gbElementDefinitions.Controls.Add(rbElementDefinitionImportEveryPgfBeforeDoc);
        gbElementDefinitions.Controls.Add(rbElementDefinitionImportFirstUsage);
        gbElementDefinitions.Controls.Add(lblImportElementDefinitions);
        gbElementDefinitions.Controls.Add(cbUsedElementDefinition);
        gbElementDefinitions.Location = new System.Drawing.Point(6, 418);
        gbElementDefinitions.Name = "gbElementDefinitions";
        gbElementDefinitions.Size = new System.Drawing.Size(478, 132);
        gbElementDefinitions.TabIndex = 3;
        gbElementDefinitions.TabStop = false;
        gbElementDefinitions.Text = "Element definitions";
        rbElementDefinitionImportNever.Location = new System.Drawing.Point(13, 104);
        rbElementDefinitionImportNever.Name = "rbElementDefinitionImportNever";
        rbElementDefinitionImportNever.Size = new System.Drawing.Size(434, 22);
        rbElementDefinitionImportNever.TabIndex = 4;
        rbElementDefinitionImportNever.Text = "Neve&r";
        rbElementDefinitionImportNever.UseVisualStyleBackColor = true;
        rbElementDefinitionImportNever.CheckedChanged += new System.EventHandler(ConfigurationChanged);
        rbElementDefinitionImportEveryPgfBeforeDoc.Location = new System.Drawing.Point(13, 59);
        rbElementDefinitionImportEveryPgfBeforeDoc.Name = "rbElementDefinitionImportEveryPgfBeforeDoc";
        rbElementDefinitionImportEveryPgfBeforeDoc.Size = new System.Drawing.Size(434, 24);
        rbElementDefinitionImportEveryPgfBeforeDoc.TabIndex = 2;
        rbElementDefinitionImportEveryPgfBeforeDoc.Text = "Every e&lement definition before document";
        rbElementDefinitionImportEveryPgfBeforeDoc.UseVisualStyleBackColor = true;
        rbElementDefinitionImportEveryPgfBeforeDoc.CheckedChanged += new System.EventHandler(ConfigurationChanged);
        rbElementDefinitionImportFirstUsage.Checked = true;
        rbElementDefinitionImportFirstUsage.Location = new System.Drawing.Point(13, 36);
        rbElementDefinitionImportFirstUsage.Name = "rbElementDefinitionImportFirstUsage";
        rbElementDefinitionImportFirstUsage.Size = new System.Drawing.Size(434, 24);
        rbElementDefinitionImportFirstUsage.TabIndex = 1;
        rbElementDefinitionImportFirstUsage.TabStop = true;
        rbElementDefinitionImportFirstUsage.Text = "At first usa&ge";
        rbElementDefinitionImportFirstUsage.UseVisualStyleBackColor = true;
        rbElementDefinitionImportFirstUsage.CheckedChanged += new System.EventHandler(ConfigurationChanged);
        lblImportElementDefinitions.Location = new System.Drawing.Point(10, 21);
        lblImportElementDefinitions.Name = "lblImportElementDefinitions";
        lblImportElementDefinitions.Size = new System.Drawing.Size(462, 23);
        lblImportElementDefinitions.TabIndex = 0;
        lblImportElementDefinitions.Text = "Import element definitions";
        cbUsedElementDefinition.Location = new System.Drawing.Point(33, 83);
        cbUsedElementDefinition.Name = "cbUsedElementDefinition";
        cbUsedElementDefinition.Size = new System.Drawing.Size(414, 24);
        cbUsedElementDefinition.TabIndex = 3;
        cbUsedElementDefinition.Text = "Import only used elemen&t definitions";
        cbUsedElementDefinition.UseVisualStyleBackColor = true;
        cbUsedElementDefinition.CheckedChanged += new System.EventHandler(ConfigurationChanged);
        base.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
        base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        base.Controls.Add(tabControl1);
        base.MinimumSize = new System.Drawing.Size(504, 590);
        base.Name = "MIF2ConfigControl";
        base.Size = new System.Drawing.Size(504, 590);
        gbXRefFormats.ResumeLayout(false);
        gbPgfFormats.ResumeLayout(false);
        gbVariableFormats.ResumeLayout(false);
        tabControl1.ResumeLayout(false);
        tpCommonOpt.ResumeLayout(false);
        gbFormatting.ResumeLayout(false);
        gbMiscellaneous.ResumeLayout(false);
        gbSpecialChars.ResumeLayout(false);
        gbPageImport.ResumeLayout(false);
        tpAdvancedOpt.ResumeLayout(false);
        gbElementDefinitions.ResumeLayout(false);
        ResumeLayout(false);
    }
}
