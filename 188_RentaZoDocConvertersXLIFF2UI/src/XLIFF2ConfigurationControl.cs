/*
 * Provides the settings panel for an XLIFF 2 converter configuration, kept in a private
 * XLIFF2Configuration that the panel edits in place. The ViewState setter copies an incoming
 * configuration into that field and pushes its values into the check boxes, radio buttons and two
 * state-mapping grids. The getter hands back a fresh copy. Each UI event handler writes its value
 * straight into the field and raises OnChanged, so the field always mirrors what is on screen. The
 * constructor must run InitializeComponent first, then fill the combo-box columns, then bind the
 * grids to the field's mapping lists.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverterFramework.Sdk.UI;

namespace RentaZo.DocConverters.XLIFF2.UI
{
    /// <summary>
    /// The attribute ties this control to the XLIFF2Configuration type.
    /// </summary>
    [ControlAttribute(typeof(XLIFF2Configuration))]
    public class XLIFF2ConfigurationControl : ParagraphBasedConfigControlBase
    {
        #region --- Constructor ---
        /// <summary>
        /// Field initializers run before this body, so config already holds a default
        /// XLIFF2Configuration when the grids are bound below.
        /// </summary>
        public XLIFF2ConfigurationControl()
        {
            //
            // The InitializeComponent() call is required for Windows Forms designer support.
            //
            InitializeComponent();

            // A DataGridViewComboBoxColumn raises DataError for a bound value that is missing from
            // Items, so every status the mapping can hold must be added before binding. The order
            // of these calls is the order shown in the drop-down.
            clRentazoStateImport.Items.Add(TranslationStatusWrapper.NotStarted);
            clRentazoStateImport.Items.Add(TranslationStatusWrapper.ManuallyConfirmed);
            clRentazoStateImport.Items.Add(TranslationStatusWrapper.Proofread);
            clRentazoStateImport.Items.Add(TranslationStatusWrapper.AssembledFromFragments);
            clRentazoStateImport.Items.Add(TranslationStatusWrapper.PartiallyEdited);
            clRentazoStateImport.Items.Add(TranslationStatusWrapper.PreTranslated);
            clRentazoStateImport.Items.Add(TranslationStatusWrapper.MachineTranslated);
            clRentazoStateImport.Items.Add(TranslationStatusWrapper.Rejected);
            clRentazoStateImport.Items.Add(TranslationStatusWrapper.Reviewer1Confirmed);

            // These four strings are the only choices offered in the export grid's XLIFF 2 state
            // column.
            XLIFF2State.Items.Add("initial");
            XLIFF2State.Items.Add("translated");
            XLIFF2State.Items.Add("reviewed");
            XLIFF2State.Items.Add("final");

            (dgvImportStateMapping.DataSource as BindingSource).DataSource = config.Xliff2RentaZoStateMapping;
            (dgvExportStateMapping.DataSource as BindingSource).DataSource = config.RentaZoXliff2StateMapping;

            // Localization runs last so that it reaches every control created in
            // InitializeComponent.
            Bridarix.Utils.GUI.ControlLocalizerBase.ControlLocalizer.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);
        }
        #endregion

        #region Setup and view handling

        /// <summary>
        /// This is the live object the handlers mutate. The ViewState setter replaces it as a
        /// whole, which is why that setter also rebinds both grids.
        /// </summary>
        private XLIFF2Configuration config = new XLIFF2Configuration();

        /// <summary>
        /// Gets the view state, i.e. the current of the control.
        /// </summary>
        public override ParagraphBasedConverterConfigBase ViewState
        {
            get
            {
                // The getter returns a new object filled through CopyData rather than the field
                // itself, so later UI edits act on the field and not on the returned object.
                XLIFF2Configuration configCopy = new XLIFF2Configuration();
                configCopy.CopyData(config);
                return configCopy;
            }
            set
            {
                this.config = new XLIFF2Configuration();
                this.config.CopyData(value as XLIFF2Configuration);

                // A change in the UI always updates the actual data, so we only have to update the UI here
                cbNewLineBreaks.Checked = config.NewLineBreak;
                // Setting Checked here fires the CheckedChanged handlers, which write the same
                // value back into config and call OnChanged. ResetChanged at the end of the setter
                // clears that.
                cbReflectSegmentation.Checked = config.ReflectSegmentation;
                cbImportWS.Checked = config.ImportWS;
                cbStatusAtExport.Checked = config.StatusAtExport;
                cbEmptySource.Checked = config.EmptySource;
                cbOnlyWSSource.Checked = config.OnlyWSSource;
                // The export mapping grid is editable only while status export is on.
                // cbStatusAtExport_CheckedChanged keeps the two in step afterwards.
                dgvExportStateMapping.Enabled = this.config.StatusAtExport;

                // The language radio buttons have their handlers attached to Click, not
                // CheckedChanged, so these assignments do not call them. Exactly one of the three
                // ends up true when FileImportMode is Exact, MainLang or All.
                rbExactLangMatch.Checked = config.FileImportMode == XLIFF2Configuration.Xliff2FileImportMode.Exact;
                rbMainLangMatch.Checked = config.FileImportMode == XLIFF2Configuration.Xliff2FileImportMode.MainLang;
                rbAllLang.Checked = config.FileImportMode == XLIFF2Configuration.Xliff2FileImportMode.All;

                cbExportTargetLang.Checked = config.ExportTrgLang;
                cbAppendSegmentIDs.Checked = config.AppendSegmentIDs;

                // If the mode is not recognized, the Never button is shown as selected.
                switch(config.SegmentationMode)
                {
                    case XLIFF2Configuration.Xliff2SegmentationMode.Never:
                        rbSegmentNever.Checked = true;
                        break;
                    case XLIFF2Configuration.Xliff2SegmentationMode.IfThereIsNoTarget:
                        rbSegmentIfNoTarget.Checked = true;
                        break;
                    case XLIFF2Configuration.Xliff2SegmentationMode.WheneverSameNumberOfSegments:
                        rbSegmentIfSameNumberOfSegments.Checked = true;
                        break;
                    default:
                        rbSegmentNever.Checked = true;
                        break;
                }

                (dgvImportStateMapping.DataSource as BindingSource).DataSource = this.config.Xliff2RentaZoStateMapping;
                (dgvExportStateMapping.DataSource as BindingSource).DataSource = this.config.RentaZoXliff2StateMapping;

                // This runs after all control updates, so the OnChanged calls they triggered do
                // not leave the panel marked as changed.
                ResetChanged();
            }
        }

        #endregion

        #region --- Change handling ---

        void ConfigurationChanged(object sender, EventArgs e)
        {
            OnChanged(sender, e);
        }

        /// <summary>
        /// Every check box handler copies Checked into config immediately. Because of this, the
        /// ViewState getter needs no pass that reads values back from the UI.
        /// </summary>
        void cbNewLineBreaks_CheckedChanged(object sender, EventArgs e)
        {
            config.NewLineBreak = cbNewLineBreaks.Checked;
            OnChanged(sender, e);
        }

        void cbReflectSegmentation_CheckedChanged(object sender, EventArgs e)
        {
            config.ReflectSegmentation = cbReflectSegmentation.Checked;
            OnChanged(sender, e);
        }
        

        /// <summary>
        /// This keeps the export grid's Enabled state matched to the check box, in the same way the
        /// ViewState setter does.
        /// </summary>
        void cbStatusAtExport_CheckedChanged(object sender, EventArgs e)
        {
            config.StatusAtExport = cbStatusAtExport.Checked;
            dgvExportStateMapping.Enabled = cbStatusAtExport.Checked;
            OnChanged(sender, e);
        }

        void cbImportWS_CheckedChanged(object sender, EventArgs e)
        {
            config.ImportWS = cbImportWS.Checked;
            OnChanged(sender, e);
        }

        void cbEmptySource_CheckedChanged(object sender, EventArgs e)
        {
            config.EmptySource = cbEmptySource.Checked;
            OnChanged(sender, e);
        }

        void cbOnlyWSSource_CheckedChanged(object sender, EventArgs e)
        {
            config.OnlyWSSource = cbOnlyWSSource.Checked;
            OnChanged(sender, e);
        }
        #endregion

        private void rbExactLangMatch_CheckedChanged(object sender, EventArgs e)
        {
            config.FileImportMode = XLIFF2Configuration.Xliff2FileImportMode.Exact;
            rbExactLangMatch.Checked = true;
            rbMainLangMatch.Checked = false;
            rbAllLang.Checked = false;
            OnChanged(sender, e);
        }

        private void rbMainLangMatch_CheckedChanged(object sender, EventArgs e)
        {
            config.FileImportMode = XLIFF2Configuration.Xliff2FileImportMode.MainLang;
            rbExactLangMatch.Checked = false;
            rbMainLangMatch.Checked = true;
            rbAllLang.Checked = false;
            OnChanged(sender, e);
        }

        private void rbAllLang_CheckedChanged(object sender, EventArgs e)
        {
            config.FileImportMode = XLIFF2Configuration.Xliff2FileImportMode.All;
            rbExactLangMatch.Checked = false;
            rbMainLangMatch.Checked = false;
            rbAllLang.Checked = true;
            OnChanged(sender, e);
        }

        /// <summary>
        /// This handler is wired to Click, so only a user action runs it, never a programmatic
        /// Checked assignment. It sets the import mode and all three buttons' Checked states
        /// together, so exactly one button shows as selected.
        /// </summary>
        private void rbExactLangMatch_Checked(object sender, EventArgs e)
        {
            config.FileImportMode = XLIFF2Configuration.Xliff2FileImportMode.Exact;
            rbExactLangMatch.Checked = true;
            rbMainLangMatch.Checked = false;
            rbAllLang.Checked = false;
            OnChanged(sender, e);
        }

        private void rbMainLangMatch_Checked(object sender, EventArgs e)
        {
            config.FileImportMode = XLIFF2Configuration.Xliff2FileImportMode.MainLang;
            rbExactLangMatch.Checked = false;
            rbMainLangMatch.Checked = true;
            rbAllLang.Checked = false;
            OnChanged(sender, e);
        }

        private void rbAllLang_Checked(object sender, EventArgs e)
        {
            config.FileImportMode = XLIFF2Configuration.Xliff2FileImportMode.All;
            rbExactLangMatch.Checked = false;
            rbMainLangMatch.Checked = false;
            rbAllLang.Checked = true;
            OnChanged(sender, e);
        }

        private void cbExportTargetLang_CheckedChanged(object sender, EventArgs e)
        {
            config.ExportTrgLang = cbExportTargetLang.Checked;
            OnChanged(sender, e);
        }

        private void cbAppendSegmentIDs_CheckedChanged(object sender, EventArgs e)
        {
            config.AppendSegmentIDs = cbAppendSegmentIDs.Checked;
            OnChanged(sender, e);
        }

        /// <summary>
        /// With EditMode set to EditOnEnter, clicking a combo cell already creates its editing
        /// control, and setting DroppedDown opens the list in one click. For other cells the cast
        /// yields null and nothing is opened. OnChanged is raised on every cell click, whether or
        /// not a value changed.
        /// </summary>
        private void dgvImportMapping_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            DataGridViewComboBoxEditingControl comboBox = dgvImportStateMapping.EditingControl as DataGridViewComboBoxEditingControl;
            if (comboBox != null)
            {
                comboBox.DroppedDown = true;
            }
            OnChanged(sender, e);
        }

        private void dgvExportMapping_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            DataGridViewComboBoxEditingControl comboBox = dgvExportStateMapping.EditingControl as DataGridViewComboBoxEditingControl;
            if (comboBox != null)
            {
                comboBox.DroppedDown = true;
            }
            OnChanged(sender, e);
        }

        /// <summary>
        /// Each segmentation handler sets its mode without checking Checked, so it also runs when
        /// its own button is being unchecked. The final mode depends on the newly checked button's
        /// event arriving after the events of its siblings.
        /// </summary>
        void rbSegmentNever_CheckedChanged(object sender, EventArgs e)
        {
            config.SegmentationMode = XLIFF2Configuration.Xliff2SegmentationMode.Never;
            OnChanged(sender, e);
        }

        void rbSegmentIfNoTarget_CheckedChanged(object sender, EventArgs e)
        {
            config.SegmentationMode = XLIFF2Configuration.Xliff2SegmentationMode.IfThereIsNoTarget;
            OnChanged(sender, e);
        }

        void rbSegmentIfSameNumberOfSegments_CheckedChanged(object sender, EventArgs e)
        {
            config.SegmentationMode = XLIFF2Configuration.Xliff2SegmentationMode.WheneverSameNumberOfSegments;
            OnChanged(sender, e);
        }

        #region Windows Forms Designer generated code

        /// <summary>
        /// The designer places both BindingSources and the ToolTip in this container, so disposing
        /// it releases them.
        /// </summary>
        private IContainer components;
        private System.Windows.Forms.TabControl tabs;
        private System.Windows.Forms.TabPage gbSegmentation;
        private System.Windows.Forms.TabPage tpStates;
        private System.Windows.Forms.GroupBox gbWhitespace;
        private System.Windows.Forms.CheckBox cbStatusAtExport;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
        private System.Windows.Forms.DataGridViewComboBoxColumn dataGridViewComboBoxColumn1;
        private System.Windows.Forms.DataGridViewComboBoxColumn dataGridViewComboBoxColumn2;
        private System.Windows.Forms.CheckBox cbImportWS;
        private System.Windows.Forms.CheckBox cbEmptySource;
        private System.Windows.Forms.CheckBox cbOnlyWSSource;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.CheckBox cbNewLineBreaks;
        private System.Windows.Forms.GroupBox gbLanguages;
        private RentaZo.Utils.Gui.CommonControls.HorizontalLine horizontalLine1;
        private System.Windows.Forms.CheckBox cbExportTargetLang;
        private System.Windows.Forms.RadioButton rbAllLang;
        private System.Windows.Forms.RadioButton rbMainLangMatch;
        private System.Windows.Forms.RadioButton rbExactLangMatch;
        private System.Windows.Forms.BindingSource bsXliff2RentazoStateMapping;
        private System.Windows.Forms.BindingSource bsRentazoXliff2StateMapping;
        private System.Windows.Forms.DataGridView dgvImportStateMapping;
        private System.Windows.Forms.DataGridView dgvExportStateMapping;
        private System.Windows.Forms.GroupBox gbExport;
        private System.Windows.Forms.CheckBox cbReflectSegmentation;
        private System.Windows.Forms.CheckBox cbAppendSegmentIDs;
        private System.Windows.Forms.PictureBox pbConcatIdInfo;
        private System.Windows.Forms.ToolTip ttInfo;
        private System.Windows.Forms.DataGridViewTextBoxColumn rentaZoStateEnum;
        private System.Windows.Forms.DataGridViewImageColumn ArrowImage;
        private System.Windows.Forms.DataGridViewComboBoxColumn XLIFF2State;
        private System.Windows.Forms.DataGridViewTextBoxColumn xliffStateDataGridViewTextBoxColumn1;
        private System.Windows.Forms.DataGridViewTextBoxColumn rentaZoStateEnumDataGridViewTextBoxColumn1;
        private System.Windows.Forms.DataGridViewTextBoxColumn clXliff2StateImport;
        private System.Windows.Forms.DataGridViewImageColumn Image;
        private System.Windows.Forms.DataGridViewComboBoxColumn clRentazoStateImport;
        private System.Windows.Forms.DataGridViewTextBoxColumn xliffStateDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn rentaZoStateEnumDataGridViewTextBoxColumn;
        private System.Windows.Forms.RadioButton rbSegmentIfSameNumberOfSegments;
        private System.Windows.Forms.RadioButton rbSegmentIfNoTarget;
        private System.Windows.Forms.RadioButton rbSegmentNever;
        private System.Windows.Forms.Label lblSegmentWhen;

        /// <summary>
        /// The container is disposed only on an explicit Dispose call, not from a finalizer, before
        /// the base control releases its own resources.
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
        /// This method builds two tabs, General and States, and wires the events: check boxes use
        /// CheckedChanged, language radios use Click, segmentation radios use CheckedChanged, and
        /// both grids use CellClick. AutoGenerateColumns is false, so only the listed columns
        /// appear, including hidden ones bound to XliffState and RentaZoStateEnum. Both
        /// BindingSources start typed to Xliff2RentazoStateMapping until the constructor points
        /// them at the configuration's lists.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(XLIFF2ConfigurationControl));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle5 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle6 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle7 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle8 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle9 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle10 = new System.Windows.Forms.DataGridViewCellStyle();
            this.tabs = new System.Windows.Forms.TabControl();
            this.gbSegmentation = new System.Windows.Forms.TabPage();
            this.gbExport = new System.Windows.Forms.GroupBox();
            this.cbReflectSegmentation = new System.Windows.Forms.CheckBox();
            this.gbLanguages = new System.Windows.Forms.GroupBox();
            this.horizontalLine1 = new RentaZo.Utils.Gui.CommonControls.HorizontalLine();
            this.cbExportTargetLang = new System.Windows.Forms.CheckBox();
            this.rbAllLang = new System.Windows.Forms.RadioButton();
            this.rbMainLangMatch = new System.Windows.Forms.RadioButton();
            this.rbExactLangMatch = new System.Windows.Forms.RadioButton();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.rbSegmentIfSameNumberOfSegments = new System.Windows.Forms.RadioButton();
            this.rbSegmentIfNoTarget = new System.Windows.Forms.RadioButton();
            this.rbSegmentNever = new System.Windows.Forms.RadioButton();
            this.lblSegmentWhen = new System.Windows.Forms.Label();
            this.pbConcatIdInfo = new System.Windows.Forms.PictureBox();
            this.cbAppendSegmentIDs = new System.Windows.Forms.CheckBox();
            this.cbNewLineBreaks = new System.Windows.Forms.CheckBox();
            this.gbWhitespace = new System.Windows.Forms.GroupBox();
            this.cbEmptySource = new System.Windows.Forms.CheckBox();
            this.cbOnlyWSSource = new System.Windows.Forms.CheckBox();
            this.cbImportWS = new System.Windows.Forms.CheckBox();
            this.tpStates = new System.Windows.Forms.TabPage();
            this.dgvExportStateMapping = new System.Windows.Forms.DataGridView();
            this.rentaZoStateEnum = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ArrowImage = new System.Windows.Forms.DataGridViewImageColumn();
            this.XLIFF2State = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.xliffStateDataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.rentaZoStateEnumDataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.bsRentazoXliff2StateMapping = new System.Windows.Forms.BindingSource(this.components);
            this.dgvImportStateMapping = new System.Windows.Forms.DataGridView();
            this.clXliff2StateImport = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Image = new System.Windows.Forms.DataGridViewImageColumn();
            this.clRentazoStateImport = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.xliffStateDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.rentaZoStateEnumDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.bsXliff2RentazoStateMapping = new System.Windows.Forms.BindingSource(this.components);
            this.cbStatusAtExport = new System.Windows.Forms.CheckBox();
            this.dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewComboBoxColumn1 = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.dataGridViewComboBoxColumn2 = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.ttInfo = new System.Windows.Forms.ToolTip(this.components);
            this.tabs.SuspendLayout();
            this.gbSegmentation.SuspendLayout();
            this.gbExport.SuspendLayout();
            this.gbLanguages.SuspendLayout();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbConcatIdInfo)).BeginInit();
            this.gbWhitespace.SuspendLayout();
            this.tpStates.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvExportStateMapping)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.bsRentazoXliff2StateMapping)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgvImportStateMapping)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.bsXliff2RentazoStateMapping)).BeginInit();
            this.SuspendLayout();
            // 
            // tabs
            // 
            this.tabs.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tabs.Controls.Add(this.gbSegmentation);
            this.tabs.Controls.Add(this.tpStates);
            this.tabs.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tabs.Location = new System.Drawing.Point(2, 2);
            this.tabs.Margin = new System.Windows.Forms.Padding(2);
            this.tabs.Name = "tabs";
            this.tabs.SelectedIndex = 0;
            this.tabs.Size = new System.Drawing.Size(509, 692);
            this.tabs.TabIndex = 4;
            // 
            // gbSegmentation
            // 
            this.gbSegmentation.Controls.Add(this.gbExport);
            this.gbSegmentation.Controls.Add(this.gbLanguages);
            this.gbSegmentation.Controls.Add(this.groupBox1);
            this.gbSegmentation.Controls.Add(this.gbWhitespace);
            this.gbSegmentation.Location = new System.Drawing.Point(4, 22);
            this.gbSegmentation.Margin = new System.Windows.Forms.Padding(2);
            this.gbSegmentation.Name = "gbSegmentation";
            this.gbSegmentation.Padding = new System.Windows.Forms.Padding(2);
            this.gbSegmentation.Size = new System.Drawing.Size(501, 666);
            this.gbSegmentation.TabIndex = 0;
            this.gbSegmentation.Text = "General";
            this.gbSegmentation.UseVisualStyleBackColor = true;
            // 
            // gbExport
            // 
            this.gbExport.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gbExport.Controls.Add(this.cbReflectSegmentation);
            this.gbExport.Location = new System.Drawing.Point(14, 250);
            this.gbExport.Margin = new System.Windows.Forms.Padding(2);
            this.gbExport.Name = "gbExport";
            this.gbExport.Padding = new System.Windows.Forms.Padding(2);
            this.gbExport.Size = new System.Drawing.Size(472, 48);
            this.gbExport.TabIndex = 10;
            this.gbExport.TabStop = false;
            this.gbExport.Text = "Export Options";
            // 
            // cbReflectSegmentation
            // 
            this.cbReflectSegmentation.AutoSize = true;
            this.cbReflectSegmentation.Location = new System.Drawing.Point(7, 19);
            this.cbReflectSegmentation.Margin = new System.Windows.Forms.Padding(2);
            this.cbReflectSegmentation.Name = "cbReflectSegmentation";
            this.cbReflectSegmentation.Size = new System.Drawing.Size(230, 17);
            this.cbReflectSegmentation.TabIndex = 4;
            this.cbReflectSegmentation.Text = "Reflect segmentation changes in export";
            this.cbReflectSegmentation.UseVisualStyleBackColor = true;
            this.cbReflectSegmentation.CheckedChanged += new System.EventHandler(this.cbReflectSegmentation_CheckedChanged);
            // 
            // gbLanguages
            // 
            this.gbLanguages.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gbLanguages.Controls.Add(this.horizontalLine1);
            this.gbLanguages.Controls.Add(this.cbExportTargetLang);
            this.gbLanguages.Controls.Add(this.rbAllLang);
            this.gbLanguages.Controls.Add(this.rbMainLangMatch);
            this.gbLanguages.Controls.Add(this.rbExactLangMatch);
            this.gbLanguages.Location = new System.Drawing.Point(14, 17);
            this.gbLanguages.Margin = new System.Windows.Forms.Padding(2);
            this.gbLanguages.Name = "gbLanguages";
            this.gbLanguages.Padding = new System.Windows.Forms.Padding(2);
            this.gbLanguages.Size = new System.Drawing.Size(472, 114);
            this.gbLanguages.TabIndex = 9;
            this.gbLanguages.TabStop = false;
            this.gbLanguages.Text = "Languages";
            // 
            // horizontalLine1
            // 
            this.horizontalLine1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.horizontalLine1.AutoSize = true;
            this.horizontalLine1.Location = new System.Drawing.Point(7, 83);
            this.horizontalLine1.Margin = new System.Windows.Forms.Padding(2);
            this.horizontalLine1.Name = "horizontalLine1";
            this.horizontalLine1.Size = new System.Drawing.Size(457, 10);
            this.horizontalLine1.TabIndex = 5;
            // 
            // cbExportTargetLang
            // 
            this.cbExportTargetLang.AutoSize = true;
            this.cbExportTargetLang.Checked = true;
            this.cbExportTargetLang.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbExportTargetLang.Location = new System.Drawing.Point(7, 92);
            this.cbExportTargetLang.Margin = new System.Windows.Forms.Padding(2);
            this.cbExportTargetLang.Name = "cbExportTargetLang";
            this.cbExportTargetLang.Size = new System.Drawing.Size(328, 17);
            this.cbExportTargetLang.TabIndex = 4;
            this.cbExportTargetLang.Text = "Use project's target language in export if it is not specified";
            this.cbExportTargetLang.UseVisualStyleBackColor = true;
            this.cbExportTargetLang.CheckedChanged += new System.EventHandler(this.cbExportTargetLang_CheckedChanged);
            // 
            // rbAllLang
            // 
            this.rbAllLang.AutoSize = true;
            this.rbAllLang.Location = new System.Drawing.Point(7, 61);
            this.rbAllLang.Margin = new System.Windows.Forms.Padding(2);
            this.rbAllLang.Name = "rbAllLang";
            this.rbAllLang.Size = new System.Drawing.Size(239, 17);
            this.rbAllLang.TabIndex = 2;
            this.rbAllLang.Text = "Import all content regardless of language";
            this.rbAllLang.UseVisualStyleBackColor = true;
            this.rbAllLang.Click += new System.EventHandler(this.rbAllLang_Checked);
            // 
            // rbMainLangMatch
            // 
            this.rbMainLangMatch.AutoSize = true;
            this.rbMainLangMatch.Checked = true;
            this.rbMainLangMatch.Location = new System.Drawing.Point(7, 39);
            this.rbMainLangMatch.Margin = new System.Windows.Forms.Padding(2);
            this.rbMainLangMatch.Name = "rbMainLangMatch";
            this.rbMainLangMatch.Size = new System.Drawing.Size(372, 17);
            this.rbMainLangMatch.TabIndex = 1;
            this.rbMainLangMatch.TabStop = true;
            this.rbMainLangMatch.Text = "Import content where the main languages match project languages";
            this.rbMainLangMatch.UseVisualStyleBackColor = true;
            this.rbMainLangMatch.Click += new System.EventHandler(this.rbMainLangMatch_Checked);
            // 
            // rbExactLangMatch
            // 
            this.rbExactLangMatch.AutoSize = true;
            this.rbExactLangMatch.Location = new System.Drawing.Point(7, 17);
            this.rbExactLangMatch.Margin = new System.Windows.Forms.Padding(2);
            this.rbExactLangMatch.Name = "rbExactLangMatch";
            this.rbExactLangMatch.Size = new System.Drawing.Size(386, 17);
            this.rbExactLangMatch.TabIndex = 0;
            this.rbExactLangMatch.Text = "Import only content where languages match project languages exactly";
            this.rbExactLangMatch.UseVisualStyleBackColor = true;
            this.rbExactLangMatch.Click += new System.EventHandler(this.rbExactLangMatch_Checked);
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox1.Controls.Add(this.rbSegmentIfSameNumberOfSegments);
            this.groupBox1.Controls.Add(this.rbSegmentIfNoTarget);
            this.groupBox1.Controls.Add(this.rbSegmentNever);
            this.groupBox1.Controls.Add(this.lblSegmentWhen);
            this.groupBox1.Controls.Add(this.pbConcatIdInfo);
            this.groupBox1.Controls.Add(this.cbAppendSegmentIDs);
            this.groupBox1.Controls.Add(this.cbNewLineBreaks);
            this.groupBox1.Location = new System.Drawing.Point(14, 313);
            this.groupBox1.Margin = new System.Windows.Forms.Padding(2);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Padding = new System.Windows.Forms.Padding(2);
            this.groupBox1.Size = new System.Drawing.Size(472, 147);
            this.groupBox1.TabIndex = 7;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Segmentation";
            // 
            // rbSegmentIfSameNumberOfSegments
            // 
            this.rbSegmentIfSameNumberOfSegments.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.rbSegmentIfSameNumberOfSegments.AutoSize = true;
            this.rbSegmentIfSameNumberOfSegments.Location = new System.Drawing.Point(25, 79);
            this.rbSegmentIfSameNumberOfSegments.Name = "rbSegmentIfSameNumberOfSegments";
            this.rbSegmentIfSameNumberOfSegments.Size = new System.Drawing.Size(215, 17);
            this.rbSegmentIfSameNumberOfSegments.TabIndex = 8;
            this.rbSegmentIfSameNumberOfSegments.Text = "Only with the same number of segments in the source and target";
            this.rbSegmentIfSameNumberOfSegments.UseVisualStyleBackColor = true;
            this.rbSegmentIfSameNumberOfSegments.CheckedChanged += new System.EventHandler(this.rbSegmentIfSameNumberOfSegments_CheckedChanged);
            // 
            // rbSegmentIfNoTarget
            // 
            this.rbSegmentIfNoTarget.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.rbSegmentIfNoTarget.AutoSize = true;
            this.rbSegmentIfNoTarget.Location = new System.Drawing.Point(25, 56);
            this.rbSegmentIfNoTarget.Name = "rbSegmentIfNoTarget";
            this.rbSegmentIfNoTarget.Size = new System.Drawing.Size(124, 17);
            this.rbSegmentIfNoTarget.TabIndex = 7;
            this.rbSegmentIfNoTarget.Text = "When there is no target";
            this.rbSegmentIfNoTarget.UseVisualStyleBackColor = true;
            this.rbSegmentIfNoTarget.CheckedChanged += new System.EventHandler(this.rbSegmentIfNoTarget_CheckedChanged);
            // 
            // rbSegmentNever
            // 
            this.rbSegmentNever.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.rbSegmentNever.AutoSize = true;
            this.rbSegmentNever.Checked = true;
            this.rbSegmentNever.Location = new System.Drawing.Point(25, 33);
            this.rbSegmentNever.Name = "rbSegmentNever";
            this.rbSegmentNever.Size = new System.Drawing.Size(54, 17);
            this.rbSegmentNever.TabIndex = 6;
            this.rbSegmentNever.TabStop = true;
            this.rbSegmentNever.Text = "Never";
            this.rbSegmentNever.UseVisualStyleBackColor = true;
            this.rbSegmentNever.CheckedChanged += new System.EventHandler(this.rbSegmentNever_CheckedChanged);
            // 
            // lblSegmentWhen
            // 
            this.lblSegmentWhen.AutoSize = true;
            this.lblSegmentWhen.Location = new System.Drawing.Point(4, 17);
            this.lblSegmentWhen.Name = "lblSegmentWhen";
            this.lblSegmentWhen.Size = new System.Drawing.Size(87, 13);
            this.lblSegmentWhen.TabIndex = 5;
            this.lblSegmentWhen.Text = "Use segmentation based on language rules:";
            // 
            // pbConcatIdInfo
            // 
            this.pbConcatIdInfo.Image = ((System.Drawing.Image)(resources.GetObject("pbConcatIdInfo.Image")));
            this.pbConcatIdInfo.Location = new System.Drawing.Point(190, 122);
            this.pbConcatIdInfo.Margin = new System.Windows.Forms.Padding(2);
            this.pbConcatIdInfo.Name = "pbConcatIdInfo";
            this.pbConcatIdInfo.Size = new System.Drawing.Size(16, 16);
            this.pbConcatIdInfo.TabIndex = 4;
            this.pbConcatIdInfo.TabStop = false;
            this.ttInfo.SetToolTip(this.pbConcatIdInfo, "If this setting is on, you will not be able to split or join \r\nsegments. If it is off, joining or splitting segments will \r\nchange those segments' IDs.");
            // 
            // cbAppendSegmentIDs
            // 
            this.cbAppendSegmentIDs.AutoSize = true;
            this.cbAppendSegmentIDs.Location = new System.Drawing.Point(7, 122);
            this.cbAppendSegmentIDs.Margin = new System.Windows.Forms.Padding(2);
            this.cbAppendSegmentIDs.Name = "cbAppendSegmentIDs";
            this.cbAppendSegmentIDs.Size = new System.Drawing.Size(184, 17);
            this.cbAppendSegmentIDs.TabIndex = 3;
            this.cbAppendSegmentIDs.Text = "Include segment IDs in context";
            this.cbAppendSegmentIDs.UseVisualStyleBackColor = true;
            this.cbAppendSegmentIDs.CheckedChanged += new System.EventHandler(this.cbAppendSegmentIDs_CheckedChanged);
            // 
            // cbNewLineBreaks
            // 
            this.cbNewLineBreaks.AutoSize = true;
            this.cbNewLineBreaks.Checked = true;
            this.cbNewLineBreaks.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbNewLineBreaks.Location = new System.Drawing.Point(7, 101);
            this.cbNewLineBreaks.Margin = new System.Windows.Forms.Padding(2);
            this.cbNewLineBreaks.Name = "cbNewLineBreaks";
            this.cbNewLineBreaks.Size = new System.Drawing.Size(225, 17);
            this.cbNewLineBreaks.TabIndex = 1;
            this.cbNewLineBreaks.Text = "Break segments at linebreak characters";
            this.cbNewLineBreaks.UseVisualStyleBackColor = true;
            this.cbNewLineBreaks.CheckedChanged += new System.EventHandler(this.cbNewLineBreaks_CheckedChanged);
            // 
            // gbWhitespace
            // 
            this.gbWhitespace.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gbWhitespace.Controls.Add(this.cbEmptySource);
            this.gbWhitespace.Controls.Add(this.cbOnlyWSSource);
            this.gbWhitespace.Controls.Add(this.cbImportWS);
            this.gbWhitespace.Location = new System.Drawing.Point(14, 146);
            this.gbWhitespace.Margin = new System.Windows.Forms.Padding(2);
            this.gbWhitespace.Name = "gbWhitespace";
            this.gbWhitespace.Padding = new System.Windows.Forms.Padding(2);
            this.gbWhitespace.Size = new System.Drawing.Size(472, 91);
            this.gbWhitespace.TabIndex = 5;
            this.gbWhitespace.TabStop = false;
            this.gbWhitespace.Text = "Whitespace";
            // 
            // cbEmptySource
            // 
            this.cbEmptySource.AutoSize = true;
            this.cbEmptySource.Location = new System.Drawing.Point(7, 17);
            this.cbEmptySource.Margin = new System.Windows.Forms.Padding(2);
            this.cbEmptySource.Name = "cbEmptySource";
            this.cbEmptySource.Size = new System.Drawing.Size(249, 17);
            this.cbEmptySource.TabIndex = 6;
            this.cbEmptySource.Text = "Import segments where the source is empty";
            this.cbEmptySource.UseVisualStyleBackColor = true;
            this.cbEmptySource.CheckedChanged += new System.EventHandler(this.cbEmptySource_CheckedChanged);
            // 
            // cbOnlyWSSource
            // 
            this.cbOnlyWSSource.AutoSize = true;
            this.cbOnlyWSSource.Location = new System.Drawing.Point(7, 39);
            this.cbOnlyWSSource.Margin = new System.Windows.Forms.Padding(2);
            this.cbOnlyWSSource.Name = "cbOnlyWSSource";
            this.cbOnlyWSSource.Size = new System.Drawing.Size(313, 17);
            this.cbOnlyWSSource.TabIndex = 5;
            this.cbOnlyWSSource.Text = "Import segments where the source only contains spaces";
            this.cbOnlyWSSource.UseVisualStyleBackColor = true;
            this.cbOnlyWSSource.CheckedChanged += new System.EventHandler(this.cbOnlyWSSource_CheckedChanged);
            // 
            // cbImportWS
            // 
            this.cbImportWS.AutoSize = true;
            this.cbImportWS.Location = new System.Drawing.Point(7, 61);
            this.cbImportWS.Margin = new System.Windows.Forms.Padding(2);
            this.cbImportWS.Name = "cbImportWS";
            this.cbImportWS.Size = new System.Drawing.Size(341, 17);
            this.cbImportWS.TabIndex = 4;
            this.cbImportWS.Text = "Import spaces at the beginning and end of source and target";
            this.cbImportWS.UseVisualStyleBackColor = true;
            this.cbImportWS.CheckedChanged += new System.EventHandler(this.cbImportWS_CheckedChanged);
            // 
            // tpStates
            // 
            this.tpStates.Controls.Add(this.dgvExportStateMapping);
            this.tpStates.Controls.Add(this.dgvImportStateMapping);
            this.tpStates.Controls.Add(this.cbStatusAtExport);
            this.tpStates.Location = new System.Drawing.Point(4, 22);
            this.tpStates.Margin = new System.Windows.Forms.Padding(2);
            this.tpStates.Name = "tpStates";
            this.tpStates.Padding = new System.Windows.Forms.Padding(2);
            this.tpStates.Size = new System.Drawing.Size(501, 666);
            this.tpStates.TabIndex = 1;
            this.tpStates.Text = "States";
            this.tpStates.UseVisualStyleBackColor = true;
            // 
            // dgvExportStateMapping
            // 
            this.dgvExportStateMapping.AllowUserToAddRows = false;
            this.dgvExportStateMapping.AllowUserToDeleteRows = false;
            dataGridViewCellStyle1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(240)))), ((int)(((byte)(240)))), ((int)(((byte)(240)))));
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.dgvExportStateMapping.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle1;
            this.dgvExportStateMapping.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.dgvExportStateMapping.AutoGenerateColumns = false;
            this.dgvExportStateMapping.AutoSizeRowsMode = System.Windows.Forms.DataGridViewAutoSizeRowsMode.AllCells;
            this.dgvExportStateMapping.BackgroundColor = System.Drawing.SystemColors.Window;
            this.dgvExportStateMapping.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.None;
            this.dgvExportStateMapping.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.Color.White;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dgvExportStateMapping.ColumnHeadersHeight = 30;
            this.dgvExportStateMapping.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.rentaZoStateEnum,
            this.ArrowImage,
            this.XLIFF2State,
            this.xliffStateDataGridViewTextBoxColumn1,
            this.rentaZoStateEnumDataGridViewTextBoxColumn1});
            this.dgvExportStateMapping.DataSource = this.bsRentazoXliff2StateMapping;
            this.dgvExportStateMapping.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
            this.dgvExportStateMapping.EnableHeadersVisualStyles = false;
            this.dgvExportStateMapping.GridColor = System.Drawing.Color.LightGray;
            this.dgvExportStateMapping.Location = new System.Drawing.Point(14, 299);
            this.dgvExportStateMapping.Margin = new System.Windows.Forms.Padding(2);
            this.dgvExportStateMapping.Name = "dgvExportStateMapping";
            this.dgvExportStateMapping.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
            this.dgvExportStateMapping.RowHeadersVisible = false;
            this.dgvExportStateMapping.RowHeadersWidth = 51;
            dataGridViewCellStyle3.BackColor = System.Drawing.Color.White;
            dataGridViewCellStyle3.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.dgvExportStateMapping.RowsDefaultCellStyle = dataGridViewCellStyle3;
            this.dgvExportStateMapping.RowTemplate.Height = 35;
            this.dgvExportStateMapping.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.dgvExportStateMapping.Size = new System.Drawing.Size(469, 343);
            this.dgvExportStateMapping.TabIndex = 3;
            this.dgvExportStateMapping.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvExportMapping_CellClick);
            this.dgvExportStateMapping.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle2;
            // 
            // rentaZoStateEnum
            // 
            this.rentaZoStateEnum.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.rentaZoStateEnum.DataPropertyName = "RentaZoState";
            dataGridViewCellStyle4.Padding = new System.Windows.Forms.Padding(3, 0, 0, 0);
            this.rentaZoStateEnum.DefaultCellStyle = dataGridViewCellStyle4;
            this.rentaZoStateEnum.HeaderText = "rentaZo state";
            this.rentaZoStateEnum.MinimumWidth = 198;
            this.rentaZoStateEnum.Name = "rentaZoStateEnum";
            this.rentaZoStateEnum.ReadOnly = true;
            this.rentaZoStateEnum.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.rentaZoStateEnum.Width = 205;
            // 
            // ArrowImage
            // 
            this.ArrowImage.HeaderText = "";
            this.ArrowImage.Image = ((System.Drawing.Image)(resources.GetObject("ArrowImage.Image")));
            this.ArrowImage.MinimumWidth = 6;
            this.ArrowImage.Name = "ArrowImage";
            this.ArrowImage.Width = 49;
            // 
            // XLIFF2State
            // 
            this.XLIFF2State.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.XLIFF2State.DataPropertyName = "XliffState";
            dataGridViewCellStyle5.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(225)))), ((int)(((byte)(225)))), ((int)(((byte)(225)))));
            dataGridViewCellStyle5.Padding = new System.Windows.Forms.Padding(5);
            dataGridViewCellStyle5.SelectionBackColor = System.Drawing.Color.White;
            dataGridViewCellStyle5.SelectionForeColor = System.Drawing.Color.White;
            this.XLIFF2State.DefaultCellStyle = dataGridViewCellStyle5;
            this.XLIFF2State.DropDownWidth = 200;
            this.XLIFF2State.HeaderText = "XLIFF 2 state";
            this.XLIFF2State.MinimumWidth = 205;
            this.XLIFF2State.Name = "XLIFF2State";
            this.XLIFF2State.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            // 
            // xliffStateDataGridViewTextBoxColumn1
            // 
            this.xliffStateDataGridViewTextBoxColumn1.DataPropertyName = "XliffState";
            this.xliffStateDataGridViewTextBoxColumn1.HeaderText = "XliffState";
            this.xliffStateDataGridViewTextBoxColumn1.MinimumWidth = 6;
            this.xliffStateDataGridViewTextBoxColumn1.Name = "xliffStateDataGridViewTextBoxColumn1";
            this.xliffStateDataGridViewTextBoxColumn1.Visible = false;
            this.xliffStateDataGridViewTextBoxColumn1.Width = 125;
            // 
            // rentaZoStateEnumDataGridViewTextBoxColumn1
            // 
            this.rentaZoStateEnumDataGridViewTextBoxColumn1.DataPropertyName = "RentaZoStateEnum";
            this.rentaZoStateEnumDataGridViewTextBoxColumn1.HeaderText = "RentaZoStateEnum";
            this.rentaZoStateEnumDataGridViewTextBoxColumn1.MinimumWidth = 6;
            this.rentaZoStateEnumDataGridViewTextBoxColumn1.Name = "rentaZoStateEnumDataGridViewTextBoxColumn1";
            this.rentaZoStateEnumDataGridViewTextBoxColumn1.Visible = false;
            this.rentaZoStateEnumDataGridViewTextBoxColumn1.Width = 125;
            // 
            // bsRentazoXliff2StateMapping
            // 
            this.bsRentazoXliff2StateMapping.DataSource = typeof(Xliff2RentazoStateMapping);
            // 
            // dgvImportStateMapping
            // 
            this.dgvImportStateMapping.AllowUserToAddRows = false;
            this.dgvImportStateMapping.AllowUserToDeleteRows = false;
            this.dgvImportStateMapping.AllowUserToResizeRows = false;
            dataGridViewCellStyle6.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(240)))), ((int)(((byte)(240)))), ((int)(((byte)(240)))));
            dataGridViewCellStyle6.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.dgvImportStateMapping.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle6;
            this.dgvImportStateMapping.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.dgvImportStateMapping.AutoGenerateColumns = false;
            this.dgvImportStateMapping.AutoSizeRowsMode = System.Windows.Forms.DataGridViewAutoSizeRowsMode.AllCells;
            this.dgvImportStateMapping.BackgroundColor = System.Drawing.SystemColors.Window;
            this.dgvImportStateMapping.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.None;
            this.dgvImportStateMapping.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            dataGridViewCellStyle7.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle7.BackColor = System.Drawing.Color.White;
            dataGridViewCellStyle7.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle7.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle7.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle7.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle7.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dgvImportStateMapping.ColumnHeadersHeight = 30;
            this.dgvImportStateMapping.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.clXliff2StateImport,
            this.Image,
            this.clRentazoStateImport,
            this.xliffStateDataGridViewTextBoxColumn,
            this.rentaZoStateEnumDataGridViewTextBoxColumn});
            this.dgvImportStateMapping.DataSource = this.bsXliff2RentazoStateMapping;
            this.dgvImportStateMapping.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
            this.dgvImportStateMapping.EnableHeadersVisualStyles = false;
            this.dgvImportStateMapping.GridColor = System.Drawing.Color.LightGray;
            this.dgvImportStateMapping.Location = new System.Drawing.Point(14, 15);
            this.dgvImportStateMapping.Margin = new System.Windows.Forms.Padding(2);
            this.dgvImportStateMapping.Name = "dgvImportStateMapping";
            this.dgvImportStateMapping.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
            this.dgvImportStateMapping.RowHeadersVisible = false;
            this.dgvImportStateMapping.RowHeadersWidth = 51;
            dataGridViewCellStyle8.BackColor = System.Drawing.Color.White;
            dataGridViewCellStyle8.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.dgvImportStateMapping.RowsDefaultCellStyle = dataGridViewCellStyle8;
            this.dgvImportStateMapping.RowTemplate.Height = 35;
            this.dgvImportStateMapping.Size = new System.Drawing.Size(469, 239);
            this.dgvImportStateMapping.TabIndex = 2;
            this.dgvImportStateMapping.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvImportMapping_CellClick);
            this.dgvImportStateMapping.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle7;
            // 
            // clXliff2StateImport
            // 
            this.clXliff2StateImport.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.clXliff2StateImport.DataPropertyName = "XliffState";
            dataGridViewCellStyle9.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(225)))), ((int)(((byte)(225)))), ((int)(((byte)(225)))));
            dataGridViewCellStyle9.Padding = new System.Windows.Forms.Padding(5, 0, 0, 0);
            this.clXliff2StateImport.DefaultCellStyle = dataGridViewCellStyle9;
            this.clXliff2StateImport.FillWeight = 124.1611F;
            this.clXliff2StateImport.HeaderText = "XLIFF 2 state";
            this.clXliff2StateImport.MinimumWidth = 6;
            this.clXliff2StateImport.Name = "clXliff2StateImport";
            this.clXliff2StateImport.ReadOnly = true;
            this.clXliff2StateImport.Width = 198;
            // 
            // Image
            // 
            this.Image.FillWeight = 26.72577F;
            this.Image.HeaderText = "";
            this.Image.Image = ((System.Drawing.Image)(resources.GetObject("Image.Image")));
            this.Image.MinimumWidth = 6;
            this.Image.Name = "Image";
            this.Image.Width = 49;
            // 
            // clRentazoStateImport
            // 
            this.clRentazoStateImport.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.clRentazoStateImport.DataPropertyName = "RentaZoState";
            dataGridViewCellStyle10.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(225)))), ((int)(((byte)(225)))), ((int)(((byte)(225)))));
            dataGridViewCellStyle10.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            dataGridViewCellStyle10.Padding = new System.Windows.Forms.Padding(5);
            dataGridViewCellStyle10.SelectionBackColor = System.Drawing.Color.White;
            dataGridViewCellStyle10.SelectionForeColor = System.Drawing.Color.White;
            this.clRentazoStateImport.DefaultCellStyle = dataGridViewCellStyle10;
            this.clRentazoStateImport.DropDownWidth = 200;
            this.clRentazoStateImport.FillWeight = 149.1132F;
            this.clRentazoStateImport.HeaderText = "rentaZo state";
            this.clRentazoStateImport.MinimumWidth = 213;
            this.clRentazoStateImport.Name = "clRentazoStateImport";
            this.clRentazoStateImport.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.clRentazoStateImport.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            // 
            // xliffStateDataGridViewTextBoxColumn
            // 
            this.xliffStateDataGridViewTextBoxColumn.DataPropertyName = "XliffState";
            this.xliffStateDataGridViewTextBoxColumn.HeaderText = "XliffState";
            this.xliffStateDataGridViewTextBoxColumn.MinimumWidth = 6;
            this.xliffStateDataGridViewTextBoxColumn.Name = "xliffStateDataGridViewTextBoxColumn";
            this.xliffStateDataGridViewTextBoxColumn.Visible = false;
            this.xliffStateDataGridViewTextBoxColumn.Width = 77;
            // 
            // rentaZoStateEnumDataGridViewTextBoxColumn
            // 
            this.rentaZoStateEnumDataGridViewTextBoxColumn.DataPropertyName = "RentaZoStateEnum";
            this.rentaZoStateEnumDataGridViewTextBoxColumn.HeaderText = "RentaZoStateEnum";
            this.rentaZoStateEnumDataGridViewTextBoxColumn.MinimumWidth = 6;
            this.rentaZoStateEnumDataGridViewTextBoxColumn.Name = "rentaZoStateEnumDataGridViewTextBoxColumn";
            this.rentaZoStateEnumDataGridViewTextBoxColumn.Visible = false;
            this.rentaZoStateEnumDataGridViewTextBoxColumn.Width = 126;
            // 
            // bsXliff2RentazoStateMapping
            // 
            this.bsXliff2RentazoStateMapping.DataSource = typeof(Xliff2RentazoStateMapping);
            // 
            // cbStatusAtExport
            // 
            this.cbStatusAtExport.AutoSize = true;
            this.cbStatusAtExport.Location = new System.Drawing.Point(14, 269);
            this.cbStatusAtExport.Margin = new System.Windows.Forms.Padding(2);
            this.cbStatusAtExport.Name = "cbStatusAtExport";
            this.cbStatusAtExport.Size = new System.Drawing.Size(314, 17);
            this.cbStatusAtExport.TabIndex = 1;
            this.cbStatusAtExport.Text = "At export change XLIFF states based on rentaZo statuses";
            this.cbStatusAtExport.UseVisualStyleBackColor = true;
            this.cbStatusAtExport.CheckedChanged += new System.EventHandler(this.cbStatusAtExport_CheckedChanged);
            // 
            // dataGridViewTextBoxColumn1
            // 
            this.dataGridViewTextBoxColumn1.DataPropertyName = "RentaZoState";
            this.dataGridViewTextBoxColumn1.HeaderText = "Rentazo State";
            this.dataGridViewTextBoxColumn1.MinimumWidth = 6;
            this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            this.dataGridViewTextBoxColumn1.Width = 190;
            // 
            // dataGridViewTextBoxColumn2
            // 
            this.dataGridViewTextBoxColumn2.DataPropertyName = "RentaZoState";
            this.dataGridViewTextBoxColumn2.HeaderText = "Rentazo State";
            this.dataGridViewTextBoxColumn2.MinimumWidth = 6;
            this.dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
            this.dataGridViewTextBoxColumn2.Width = 190;
            // 
            // dataGridViewComboBoxColumn1
            // 
            this.dataGridViewComboBoxColumn1.DataPropertyName = "RentaZoState";
            this.dataGridViewComboBoxColumn1.HeaderText = "Rentazo State";
            this.dataGridViewComboBoxColumn1.MinimumWidth = 6;
            this.dataGridViewComboBoxColumn1.Name = "dataGridViewComboBoxColumn1";
            this.dataGridViewComboBoxColumn1.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.dataGridViewComboBoxColumn1.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            this.dataGridViewComboBoxColumn1.Width = 190;
            // 
            // dataGridViewComboBoxColumn2
            // 
            this.dataGridViewComboBoxColumn2.DataPropertyName = "RentaZoState";
            this.dataGridViewComboBoxColumn2.HeaderText = "Rentazo State";
            this.dataGridViewComboBoxColumn2.MinimumWidth = 6;
            this.dataGridViewComboBoxColumn2.Name = "dataGridViewComboBoxColumn2";
            this.dataGridViewComboBoxColumn2.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.dataGridViewComboBoxColumn2.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            this.dataGridViewComboBoxColumn2.Width = 190;
            // 
            // ttInfo
            // 
            this.ttInfo.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(242)))), ((int)(((byte)(247)))));
            this.ttInfo.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(87)))), ((int)(((byte)(87)))), ((int)(((byte)(87)))));
            // 
            // XLIFF2ConfigurationControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tabs);
            this.Margin = new System.Windows.Forms.Padding(2);
            this.Name = "XLIFF2ConfigurationControl";
            this.Size = new System.Drawing.Size(501, 696);
            this.tabs.ResumeLayout(false);
            this.gbSegmentation.ResumeLayout(false);
            this.gbExport.ResumeLayout(false);
            this.gbExport.PerformLayout();
            this.gbLanguages.ResumeLayout(false);
            this.gbLanguages.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbConcatIdInfo)).EndInit();
            this.gbWhitespace.ResumeLayout(false);
            this.gbWhitespace.PerformLayout();
            this.tpStates.ResumeLayout(false);
            this.tpStates.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvExportStateMapping)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.bsRentazoXliff2StateMapping)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgvImportStateMapping)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.bsXliff2RentazoStateMapping)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
