/*
 * Builds a dialog that gathers the settings for importing a TMX file into a translation memory:
 * the source and target languages, tag and formatting options, an import log path, how to handle
 * custom-field conflicts, and default custom property values. The constructor fills both language
 * lists from one collection and shows the memory's details. It then sets the option checkboxes
 * from a shared user setting, the TMX version and the file's original format. OKRefresh enables OK
 * only while two different languages are selected. Callers then read SourceLang, TargetLang,
 * LogPath and Settings, which are built from the current control states.
 */
using System;
using System.Collections;
using System.Drawing;
using RentaZo.Common;
using RentaZo.Common.Application;
using RentaZo.Common.Localizer;
using RentaZo.TranslationMemory.Common;
using System.Windows.Forms;
using RentaZo.TranslationMemory.Import;
using LanguageCodeMapper = Bridarix.Utils.LanguageCodeMapper;
using HelpHelper = RentaZo.Controls.HelpHelper;
using TMCustomPropertyValuesControl = RentaZo.TranslationMemory.GUI.Import.TMCustomPropertyValuesControl;

namespace RentaZo.TranslationMemory
{
	[RentaZoLocalized]
	public class TMXImportLanguageSelector : System.Windows.Forms.Form
	{
        private System.Collections.ICollection languages;
        private System.Windows.Forms.Label lblSource;
		private System.Windows.Forms.Label lblTarget;
		private System.Windows.Forms.ComboBox comboSource;
		private System.Windows.Forms.ComboBox comboTarget;
		private System.Windows.Forms.Button buttonCancel;
		private System.Windows.Forms.Button buttonOK;
		private System.ComponentModel.Container components = null;
		private System.Windows.Forms.GroupBox groupLanguages;
		private System.Windows.Forms.GroupBox groupTMInfo;
		private System.Windows.Forms.Label lblTmNameVal;
		private System.Windows.Forms.Label lblTmName;
		private System.Windows.Forms.Label lblTmCreationTool;
		private System.Windows.Forms.Label lblTmSrcLang;
		private System.Windows.Forms.Label lblTmSrcLangVal;
		private System.Windows.Forms.Label lblTmCreationToolVal;
		private System.Windows.Forms.GroupBox groupImportOptions;
		private System.Windows.Forms.CheckBox chkImportTuAsTags;
		private System.Windows.Forms.CheckBox chkCustomTags;
		/// <summary>
		/// Read by initialImportSettings to choose the default tag options, so it must be assigned
		/// before that method first runs.
		/// </summary>
		private string origFormat;
		private System.Windows.Forms.CheckBox chkImportRentaZoFormatting;
        private System.Windows.Forms.Button btnHelp;
		/// <summary>
		/// Together with minorVersion this gates the Trados processing option: versions below 1.4
		/// disable it.
		/// </summary>
		private int majorVersion;
		private int minorVersion;
		private System.Windows.Forms.CheckBox chkIntelligentTMMigrationTrados;
        private Label lblEntryNumVal;
        private Label lblEntryNum;
        private Label label1;
        private TextBox tbImportLogPath;
        private TabControl tabControl;
        private TabPage tpGeneral;
        private TabPage tpCustomFieldConflicts;
        private Button btnLogBrowse;
        private GroupBox gbMetaConflicts;
        private Label label2;
        private Label label5;
        private RadioButton rbUndefPickListSkipTU;
        private RadioButton rbUndefPickListIgnoreProp;
        private RadioButton rbUndefPickListExpandDef;
        private Label label4;
        private RadioButton rbUndefPropSkipTU;
        private RadioButton rbUndefPropIgnoreProp;
        private RadioButton rbUndefPropExpandDef;
        private TabPage tpCustomFieldDefaults;
        private GroupBox groupBox1;
        private Panel panel1;
        private Panel panel3;
        private RadioButton rbWrongTypeIgnoreProp;
        private RadioButton rbWrongTypeSkipTU;
        private Panel panel2;
        private Panel pnlCustomFields;
        private Label label3;
        /// <summary>
        /// This control is created in the constructor rather than by the designer, and OnLoad adds
        /// it to pnlCustomFields.
        /// </summary>
        private TMCustomPropertyValuesControl tmCustomPropertyValuesControl;

		/// <summary>
		/// lidx1 and lidx2 must be -1 or valid indexes into langs, because the ComboBox throws for
		/// any other index. Each index that changes raises SelectedIndexChanged, which calls
		/// OKRefresh.
		/// </summary>
		public TMXImportLanguageSelector(ICollection langs, int lidx1, int lidx2, TMGlobalInfo tmInfo,
			string tmCreatorTool, string tmSrcCode, string origFormat, int majorVersion, int minorVersion)
		{
            this.languages = langs;
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

            ControlLocalizer.Instance.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);

            tmCustomPropertyValuesControl = new TMCustomPropertyValuesControl();

			// In the designer the form stops here, leaving both lists empty.
			if (DesignHelper.IsDesigning())
				return;

            foreach (string strLang in langs)
            {
                this.comboSource.Items.Add(strLang);
                this.comboTarget.Items.Add(strLang);
            }
            this.comboSource.SelectedIndex = lidx1;
            this.comboTarget.SelectedIndex = lidx2;

			// This explicit call covers the case where neither index changed (for example both
			// -1), so no SelectedIndexChanged event ran.
			this.OKRefresh();
			this.origFormat = origFormat;

			this.lblTmNameVal.Text = tmInfo.Name;

			if (tmCreatorTool != null && tmCreatorTool.Length > 0)
				this.lblTmCreationToolVal.Text = tmCreatorTool;

			if (tmCreatorTool != null && tmCreatorTool.Length > 0)
				this.lblTmCreationToolVal.Text = tmCreatorTool;
			// The code is mapped to an ISO code and then to a display name. If either step yields
			// null, the localized "unknown" text is shown after the raw code instead.
			if (tmSrcCode != null)
			{
				string str2 = null;
				string isoLangCode = LanguageCodeMapper.GetIsoLanguageCodeFromNonIso(tmSrcCode);
				if (isoLangCode != null)
					str2 = RentaZoResourceManager.Instance.GetLanguageString(isoLangCode);
				if (str2 == null)
					str2 = RentaZoResourceManager.Instance.GetString("TMXLanguageSelector.UnknownLanguageCode");
				this.lblTmSrcLangVal.Text = tmSrcCode + " (" + str2 + ")";
			}

			this.majorVersion = majorVersion;
			this.minorVersion = minorVersion;

			// This must follow the assignments of origFormat and both version fields, because it
			// reads all three.
			initialImportSettings();

			tmCustomPropertyValuesControl.TMScheme = TMFunctions.GetMetaScheme(tmInfo);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		public void OKRefresh()
		{
            // For example, source 2 and target 2 disable OK, and so does source 2 with target -1.
            // Source 2 with target 5 enables it.
            this.buttonOK.Enabled = (comboSource.SelectedIndex != comboTarget.SelectedIndex)
                && (comboSource.SelectedIndex >= 0) && (comboTarget.SelectedIndex >= 0);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.lblSource = new System.Windows.Forms.Label();
			this.lblTarget = new System.Windows.Forms.Label();
			this.comboSource = new System.Windows.Forms.ComboBox();
			this.comboTarget = new System.Windows.Forms.ComboBox();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.buttonOK = new System.Windows.Forms.Button();
            this.label3 = new System.Windows.Forms.Label();
			this.groupLanguages = new System.Windows.Forms.GroupBox();
			this.lblEntryNumVal = new System.Windows.Forms.Label();
			this.lblEntryNum = new System.Windows.Forms.Label();
			this.groupTMInfo = new System.Windows.Forms.GroupBox();
			this.lblTmSrcLangVal = new System.Windows.Forms.Label();
			this.lblTmCreationToolVal = new System.Windows.Forms.Label();
			this.lblTmNameVal = new System.Windows.Forms.Label();
			this.lblTmSrcLang = new System.Windows.Forms.Label();
			this.lblTmCreationTool = new System.Windows.Forms.Label();
			this.lblTmName = new System.Windows.Forms.Label();
			this.groupImportOptions = new System.Windows.Forms.GroupBox();
            this.btnLogBrowse = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.tbImportLogPath = new System.Windows.Forms.TextBox();
			this.chkIntelligentTMMigrationTrados = new System.Windows.Forms.CheckBox();
			this.chkCustomTags = new System.Windows.Forms.CheckBox();
			this.chkImportTuAsTags = new System.Windows.Forms.CheckBox();
			this.chkImportRentaZoFormatting = new System.Windows.Forms.CheckBox();
            this.btnHelp = new System.Windows.Forms.Button();
            this.tabControl = new System.Windows.Forms.TabControl();
            this.tpGeneral = new System.Windows.Forms.TabPage();
            this.tpCustomFieldConflicts = new System.Windows.Forms.TabPage();
            this.gbMetaConflicts = new System.Windows.Forms.GroupBox();
            this.panel3 = new System.Windows.Forms.Panel();
            this.rbWrongTypeIgnoreProp = new System.Windows.Forms.RadioButton();
            this.rbWrongTypeSkipTU = new System.Windows.Forms.RadioButton();
            this.panel2 = new System.Windows.Forms.Panel();
            this.rbUndefPickListExpandDef = new System.Windows.Forms.RadioButton();
            this.rbUndefPickListIgnoreProp = new System.Windows.Forms.RadioButton();
            this.rbUndefPickListSkipTU = new System.Windows.Forms.RadioButton();
            this.panel1 = new System.Windows.Forms.Panel();
            this.rbUndefPropExpandDef = new System.Windows.Forms.RadioButton();
            this.rbUndefPropIgnoreProp = new System.Windows.Forms.RadioButton();
            this.rbUndefPropSkipTU = new System.Windows.Forms.RadioButton();
            this.label5 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.tpCustomFieldDefaults = new System.Windows.Forms.TabPage();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.pnlCustomFields = new System.Windows.Forms.Panel();
            this.groupLanguages.SuspendLayout();
            this.groupTMInfo.SuspendLayout();
            this.groupImportOptions.SuspendLayout();
            this.tabControl.SuspendLayout();
            this.tpGeneral.SuspendLayout();
            this.tpCustomFieldConflicts.SuspendLayout();
            this.gbMetaConflicts.SuspendLayout();
            this.panel3.SuspendLayout();
            this.panel2.SuspendLayout();
            this.panel1.SuspendLayout();
            this.tpCustomFieldDefaults.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblSource
            // 
            this.lblSource.ImeMode = System.Windows.Forms.ImeMode.On;
            this.lblSource.Location = new System.Drawing.Point(8, 56);
            this.lblSource.Name = "lblSource";
            this.lblSource.Size = new System.Drawing.Size(120, 23);
            this.lblSource.TabIndex = 0;
            this.lblSource.Text = "&Source";
            // 
            // lblTarget
            // 
            this.lblTarget.ImeMode = System.Windows.Forms.ImeMode.On;
            this.lblTarget.Location = new System.Drawing.Point(8, 80);
            this.lblTarget.Name = "lblTarget";
            this.lblTarget.Size = new System.Drawing.Size(120, 23);
            this.lblTarget.TabIndex = 2;
            this.lblTarget.Text = "&Target";
            // 
            // comboSource
            // 
            this.comboSource.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboSource.ItemHeight = 13;
            this.comboSource.Location = new System.Drawing.Point(128, 56);
            this.comboSource.Name = "comboSource";
            this.comboSource.Size = new System.Drawing.Size(121, 21);
            this.comboSource.TabIndex = 1;
            this.comboSource.SelectedIndexChanged += new System.EventHandler(this.comboSource_SelectedIndexChanged);
            // 
            // comboTarget
            // 
            this.comboTarget.DisplayMember = "asdas";
            this.comboTarget.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboTarget.ItemHeight = 13;
            this.comboTarget.Location = new System.Drawing.Point(128, 80);
            this.comboTarget.Name = "comboTarget";
            this.comboTarget.Size = new System.Drawing.Size(121, 21);
            this.comboTarget.TabIndex = 3;
            this.comboTarget.SelectedIndexChanged += new System.EventHandler(this.comboTarget_SelectedIndexChanged);
            // 
            // buttonCancel
            // 
            this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.ImeMode = System.Windows.Forms.ImeMode.On;
            this.buttonCancel.Location = new System.Drawing.Point(348, 396);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(85, 23);
            this.buttonCancel.TabIndex = 4;
            this.buttonCancel.Text = "&Cancel";
            // 
            // buttonOK
            // 
            this.buttonOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOK.ImeMode = System.Windows.Forms.ImeMode.On;
            this.buttonOK.Location = new System.Drawing.Point(256, 396);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(85, 23);
            this.buttonOK.TabIndex = 3;
            this.buttonOK.Text = "&OK";
            // 
            // label3
            // 
            this.label3.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.label3.ImeMode = System.Windows.Forms.ImeMode.On;
            this.label3.Location = new System.Drawing.Point(8, 20);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(488, 32);
            this.label3.TabIndex = 6;
            this.label3.Text = "Please select the source and target language codes from the TMX file you wish to " +
                "import.";
            // 
            // groupLanguages
            // 
            this.groupLanguages.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupLanguages.Controls.Add(this.lblEntryNumVal);
            this.groupLanguages.Controls.Add(this.lblEntryNum);
            this.groupLanguages.Controls.Add(this.lblSource);
            this.groupLanguages.Controls.Add(this.label3);
            this.groupLanguages.Controls.Add(this.lblTarget);
            this.groupLanguages.Controls.Add(this.comboSource);
            this.groupLanguages.Controls.Add(this.comboTarget);
            this.groupLanguages.Location = new System.Drawing.Point(4, 96);
            this.groupLanguages.Name = "groupLanguages";
            this.groupLanguages.Size = new System.Drawing.Size(500, 108);
            this.groupLanguages.TabIndex = 1;
            this.groupLanguages.TabStop = false;
            this.groupLanguages.Text = "Languages";
            // 
            // lblEntryNumVal
            // 
            this.lblEntryNumVal.Location = new System.Drawing.Point(260, 84);
            this.lblEntryNumVal.Name = "lblEntryNumVal";
            this.lblEntryNumVal.Size = new System.Drawing.Size(100, 20);
            this.lblEntryNumVal.TabIndex = 8;
            // 
            // lblEntryNum
            // 
            this.lblEntryNum.Location = new System.Drawing.Point(260, 56);
            this.lblEntryNum.Name = "lblEntryNum";
            this.lblEntryNum.Size = new System.Drawing.Size(236, 28);
            this.lblEntryNum.TabIndex = 7;
            this.lblEntryNum.Text = "Number of entries (approximate value):";
            this.lblEntryNum.Visible = false;
            // 
            // groupTMInfo
            // 
            this.groupTMInfo.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupTMInfo.Controls.Add(this.lblTmSrcLangVal);
            this.groupTMInfo.Controls.Add(this.lblTmCreationToolVal);
            this.groupTMInfo.Controls.Add(this.lblTmNameVal);
            this.groupTMInfo.Controls.Add(this.lblTmSrcLang);
            this.groupTMInfo.Controls.Add(this.lblTmCreationTool);
            this.groupTMInfo.Controls.Add(this.lblTmName);
            this.groupTMInfo.Location = new System.Drawing.Point(4, 8);
            this.groupTMInfo.Name = "groupTMInfo";
            this.groupTMInfo.Size = new System.Drawing.Size(500, 84);
            this.groupTMInfo.TabIndex = 0;
            this.groupTMInfo.TabStop = false;
            this.groupTMInfo.Text = "Translation memory information";
            // 
            // lblTmSrcLangVal
            // 
            this.lblTmSrcLangVal.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblTmSrcLangVal.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.lblTmSrcLangVal.Location = new System.Drawing.Point(128, 60);
            this.lblTmSrcLangVal.Name = "lblTmSrcLangVal";
            this.lblTmSrcLangVal.Size = new System.Drawing.Size(368, 20);
            this.lblTmSrcLangVal.TabIndex = 5;
            this.lblTmSrcLangVal.Text = "<not available>";
            // 
            // lblTmCreationToolVal
            // 
            this.lblTmCreationToolVal.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblTmCreationToolVal.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.lblTmCreationToolVal.Location = new System.Drawing.Point(128, 40);
            this.lblTmCreationToolVal.Name = "lblTmCreationToolVal";
            this.lblTmCreationToolVal.Size = new System.Drawing.Size(368, 20);
            this.lblTmCreationToolVal.TabIndex = 4;
            this.lblTmCreationToolVal.Text = "<not available>";
            // 
            // lblTmNameVal
            // 
            this.lblTmNameVal.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblTmNameVal.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.lblTmNameVal.Location = new System.Drawing.Point(128, 20);
            this.lblTmNameVal.Name = "lblTmNameVal";
            this.lblTmNameVal.Size = new System.Drawing.Size(368, 20);
            this.lblTmNameVal.TabIndex = 3;
            this.lblTmNameVal.Text = "<not available>";
            // 
            // lblTmSrcLang
            // 
            this.lblTmSrcLang.Location = new System.Drawing.Point(8, 60);
            this.lblTmSrcLang.Name = "lblTmSrcLang";
            this.lblTmSrcLang.Size = new System.Drawing.Size(120, 20);
            this.lblTmSrcLang.TabIndex = 2;
            this.lblTmSrcLang.Text = "Source language";
            // 
            // lblTmCreationTool
            // 
            this.lblTmCreationTool.Location = new System.Drawing.Point(8, 40);
            this.lblTmCreationTool.Name = "lblTmCreationTool";
            this.lblTmCreationTool.Size = new System.Drawing.Size(120, 20);
            this.lblTmCreationTool.TabIndex = 1;
            this.lblTmCreationTool.Text = "Creation tool";
            // 
            // lblTmName
            // 
            this.lblTmName.Location = new System.Drawing.Point(8, 20);
            this.lblTmName.Name = "lblTmName";
            this.lblTmName.Size = new System.Drawing.Size(120, 20);
            this.lblTmName.TabIndex = 0;
            this.lblTmName.Text = "Name";
            // 
            // groupImportOptions
            // 
            this.groupImportOptions.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupImportOptions.Controls.Add(this.btnLogBrowse);
            this.groupImportOptions.Controls.Add(this.label1);
            this.groupImportOptions.Controls.Add(this.tbImportLogPath);
            this.groupImportOptions.Controls.Add(this.chkIntelligentTMMigrationTrados);
            this.groupImportOptions.Controls.Add(this.chkCustomTags);
            this.groupImportOptions.Controls.Add(this.chkImportTuAsTags);
            this.groupImportOptions.Controls.Add(this.chkImportRentaZoFormatting);
            this.groupImportOptions.Location = new System.Drawing.Point(4, 208);
            this.groupImportOptions.Name = "groupImportOptions";
            this.groupImportOptions.Size = new System.Drawing.Size(500, 142);
            this.groupImportOptions.TabIndex = 2;
            this.groupImportOptions.TabStop = false;
            this.groupImportOptions.Text = "Import options";
            // 
            // btnLogBrowse
            // 
            this.btnLogBrowse.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnLogBrowse.ImeMode = System.Windows.Forms.ImeMode.On;
            this.btnLogBrowse.Location = new System.Drawing.Point(452, 116);
            this.btnLogBrowse.Name = "btnLogBrowse";
            this.btnLogBrowse.Size = new System.Drawing.Size(44, 20);
            this.btnLogBrowse.TabIndex = 6;
            this.btnLogBrowse.Text = "...";
            this.btnLogBrowse.Click += new System.EventHandler(this.btnLogBrowse_Click);
            // 
            // label1
            // 
            this.label1.ImeMode = System.Windows.Forms.ImeMode.On;
            this.label1.Location = new System.Drawing.Point(8, 116);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(120, 20);
            this.label1.TabIndex = 4;
            this.label1.Text = "Import log";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // tbImportLogPath
            // 
            this.tbImportLogPath.Enabled = false;
            this.tbImportLogPath.Location = new System.Drawing.Point(128, 116);
            this.tbImportLogPath.Name = "tbImportLogPath";
            this.tbImportLogPath.ReadOnly = true;
            this.tbImportLogPath.Size = new System.Drawing.Size(324, 20);
            this.tbImportLogPath.TabIndex = 5;
            // 
            // chkIntelligentTMMigrationTrados
            // 
            this.chkIntelligentTMMigrationTrados.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.chkIntelligentTMMigrationTrados.Location = new System.Drawing.Point(12, 20);
            this.chkIntelligentTMMigrationTrados.Name = "chkIntelligentTMMigrationTrados";
            this.chkIntelligentTMMigrationTrados.Size = new System.Drawing.Size(484, 20);
            this.chkIntelligentTMMigrationTrados.TabIndex = 0;
            this.chkIntelligentTMMigrationTrados.Text = "Process T&RADOS TMX for best results in rentaZo";
            this.chkIntelligentTMMigrationTrados.CheckedChanged += new System.EventHandler(this.chkIntelligentTMMigrationTrados_CheckedChanged);
            // 
            // chkCustomTags
            // 
            this.chkCustomTags.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.chkCustomTags.Location = new System.Drawing.Point(12, 92);
            this.chkCustomTags.Name = "chkCustomTags";
            this.chkCustomTags.Size = new System.Drawing.Size(484, 20);
            this.chkCustomTags.TabIndex = 3;
            this.chkCustomTags.Text = "Custo&m <tags> in text as rentaZo tags";
            // 
            // chkImportTuAsTags
            // 
            this.chkImportTuAsTags.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.chkImportTuAsTags.Location = new System.Drawing.Point(12, 68);
            this.chkImportTuAsTags.Name = "chkImportTuAsTags";
            this.chkImportTuAsTags.Size = new System.Drawing.Size(484, 20);
            this.chkImportTuAsTags.TabIndex = 2;
            this.chkImportTuAsTags.Text = "Import <ut> as rentaZo t&ag";
            // 
            // chkImportRentaZoFormatting
            // 
            this.chkImportRentaZoFormatting.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.chkImportRentaZoFormatting.Location = new System.Drawing.Point(12, 44);
            this.chkImportRentaZoFormatting.Name = "chkImportRentaZoFormatting";
            this.chkImportRentaZoFormatting.Size = new System.Drawing.Size(484, 20);
            this.chkImportRentaZoFormatting.TabIndex = 1;
            this.chkImportRentaZoFormatting.Text = "Import rentaZo &formatting";
            // 
            // btnHelp
            // 
            this.btnHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnHelp.Location = new System.Drawing.Point(440, 396);
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.Size = new System.Drawing.Size(85, 23);
            this.btnHelp.TabIndex = 5;
            this.btnHelp.Text = "&Help";
            this.btnHelp.UseVisualStyleBackColor = true;
            this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
            // 
            // tabControl
            // 
            this.tabControl.Controls.Add(this.tpGeneral);
            this.tabControl.Controls.Add(this.tpCustomFieldConflicts);
            this.tabControl.Controls.Add(this.tpCustomFieldDefaults);
            this.tabControl.Location = new System.Drawing.Point(8, 8);
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedIndex = 0;
            this.tabControl.Size = new System.Drawing.Size(516, 380);
            this.tabControl.TabIndex = 6;
            // 
            // tpGeneral
            // 
            this.tpGeneral.Controls.Add(this.groupTMInfo);
            this.tpGeneral.Controls.Add(this.groupLanguages);
            this.tpGeneral.Controls.Add(this.groupImportOptions);
            this.tpGeneral.Location = new System.Drawing.Point(4, 22);
            this.tpGeneral.Name = "tpGeneral";
            this.tpGeneral.Padding = new System.Windows.Forms.Padding(3);
            this.tpGeneral.Size = new System.Drawing.Size(508, 354);
            this.tpGeneral.TabIndex = 0;
            this.tpGeneral.Text = "General";
            // 
            // tpCustomFieldConflicts
            // 
            this.tpCustomFieldConflicts.Controls.Add(this.gbMetaConflicts);
            this.tpCustomFieldConflicts.Location = new System.Drawing.Point(4, 22);
            this.tpCustomFieldConflicts.Name = "tpCustomFieldConflicts";
            this.tpCustomFieldConflicts.Padding = new System.Windows.Forms.Padding(3);
            this.tpCustomFieldConflicts.Size = new System.Drawing.Size(508, 354);
            this.tpCustomFieldConflicts.TabIndex = 1;
            this.tpCustomFieldConflicts.Text = "Custom field conflicts";
            // 
            // gbMetaConflicts
            // 
            this.gbMetaConflicts.Controls.Add(this.panel3);
            this.gbMetaConflicts.Controls.Add(this.panel2);
            this.gbMetaConflicts.Controls.Add(this.panel1);
            this.gbMetaConflicts.Controls.Add(this.label5);
            this.gbMetaConflicts.Controls.Add(this.label4);
            this.gbMetaConflicts.Controls.Add(this.label2);
            this.gbMetaConflicts.Location = new System.Drawing.Point(4, 8);
            this.gbMetaConflicts.Name = "gbMetaConflicts";
            this.gbMetaConflicts.Size = new System.Drawing.Size(500, 252);
            this.gbMetaConflicts.TabIndex = 0;
            this.gbMetaConflicts.TabStop = false;
            this.gbMetaConflicts.Text = "Conflicts";
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.rbWrongTypeIgnoreProp);
            this.panel3.Controls.Add(this.rbWrongTypeSkipTU);
            this.panel3.Location = new System.Drawing.Point(24, 202);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(472, 46);
            this.panel3.TabIndex = 1;
            // 
            // rbWrongTypeIgnoreProp
            // 
            this.rbWrongTypeIgnoreProp.Checked = true;
            this.rbWrongTypeIgnoreProp.Location = new System.Drawing.Point(3, 3);
            this.rbWrongTypeIgnoreProp.Name = "rbWrongTypeIgnoreProp";
            this.rbWrongTypeIgnoreProp.Size = new System.Drawing.Size(464, 20);
            this.rbWrongTypeIgnoreProp.TabIndex = 9;
            this.rbWrongTypeIgnoreProp.TabStop = true;
            this.rbWrongTypeIgnoreProp.Text = "Ignore property and import translation unit";
            this.rbWrongTypeIgnoreProp.UseVisualStyleBackColor = true;
            // 
            // rbWrongTypeSkipTU
            // 
            this.rbWrongTypeSkipTU.Location = new System.Drawing.Point(3, 23);
            this.rbWrongTypeSkipTU.Name = "rbWrongTypeSkipTU";
            this.rbWrongTypeSkipTU.Size = new System.Drawing.Size(464, 20);
            this.rbWrongTypeSkipTU.TabIndex = 10;
            this.rbWrongTypeSkipTU.Text = "Skip translation unit";
            this.rbWrongTypeSkipTU.UseVisualStyleBackColor = true;
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.rbUndefPickListExpandDef);
            this.panel2.Controls.Add(this.rbUndefPickListIgnoreProp);
            this.panel2.Controls.Add(this.rbUndefPickListSkipTU);
            this.panel2.Location = new System.Drawing.Point(24, 118);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(472, 67);
            this.panel2.TabIndex = 1;
            // 
            // rbUndefPickListExpandDef
            // 
            this.rbUndefPickListExpandDef.Checked = true;
            this.rbUndefPickListExpandDef.Location = new System.Drawing.Point(3, 3);
            this.rbUndefPickListExpandDef.Name = "rbUndefPickListExpandDef";
            this.rbUndefPickListExpandDef.Size = new System.Drawing.Size(464, 20);
            this.rbUndefPickListExpandDef.TabIndex = 5;
            this.rbUndefPickListExpandDef.TabStop = true;
            this.rbUndefPickListExpandDef.Text = "Expand the definition";
            this.rbUndefPickListExpandDef.UseVisualStyleBackColor = true;
            // 
            // rbUndefPickListIgnoreProp
            // 
            this.rbUndefPickListIgnoreProp.Location = new System.Drawing.Point(3, 23);
            this.rbUndefPickListIgnoreProp.Name = "rbUndefPickListIgnoreProp";
            this.rbUndefPickListIgnoreProp.Size = new System.Drawing.Size(464, 20);
            this.rbUndefPickListIgnoreProp.TabIndex = 6;
            this.rbUndefPickListIgnoreProp.Text = "Ignore property and import translation unit";
            this.rbUndefPickListIgnoreProp.UseVisualStyleBackColor = true;
            // 
            // rbUndefPickListSkipTU
            // 
            this.rbUndefPickListSkipTU.Location = new System.Drawing.Point(3, 43);
            this.rbUndefPickListSkipTU.Name = "rbUndefPickListSkipTU";
            this.rbUndefPickListSkipTU.Size = new System.Drawing.Size(464, 20);
            this.rbUndefPickListSkipTU.TabIndex = 7;
            this.rbUndefPickListSkipTU.Text = "Skip translation unit";
            this.rbUndefPickListSkipTU.UseVisualStyleBackColor = true;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.rbUndefPropExpandDef);
            this.panel1.Controls.Add(this.rbUndefPropIgnoreProp);
            this.panel1.Controls.Add(this.rbUndefPropSkipTU);
            this.panel1.Location = new System.Drawing.Point(24, 34);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(472, 67);
            this.panel1.TabIndex = 1;
            // 
            // rbUndefPropExpandDef
            // 
            this.rbUndefPropExpandDef.Checked = true;
            this.rbUndefPropExpandDef.Location = new System.Drawing.Point(3, 3);
            this.rbUndefPropExpandDef.Name = "rbUndefPropExpandDef";
            this.rbUndefPropExpandDef.Size = new System.Drawing.Size(464, 20);
            this.rbUndefPropExpandDef.TabIndex = 1;
            this.rbUndefPropExpandDef.TabStop = true;
            this.rbUndefPropExpandDef.Text = "Expand the definition and import as free text";
            this.rbUndefPropExpandDef.UseVisualStyleBackColor = true;
            // 
            // rbUndefPropIgnoreProp
            // 
            this.rbUndefPropIgnoreProp.Location = new System.Drawing.Point(3, 23);
            this.rbUndefPropIgnoreProp.Name = "rbUndefPropIgnoreProp";
            this.rbUndefPropIgnoreProp.Size = new System.Drawing.Size(464, 20);
            this.rbUndefPropIgnoreProp.TabIndex = 2;
            this.rbUndefPropIgnoreProp.Text = "Ignore property and import translation unit";
            this.rbUndefPropIgnoreProp.UseVisualStyleBackColor = true;
            // 
            // rbUndefPropSkipTU
            // 
            this.rbUndefPropSkipTU.Location = new System.Drawing.Point(3, 43);
            this.rbUndefPropSkipTU.Name = "rbUndefPropSkipTU";
            this.rbUndefPropSkipTU.Size = new System.Drawing.Size(464, 20);
            this.rbUndefPropSkipTU.TabIndex = 3;
            this.rbUndefPropSkipTU.Text = "Skip translation unit";
            this.rbUndefPropSkipTU.UseVisualStyleBackColor = true;
            // 
            // label5
            // 
            this.label5.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label5.Location = new System.Drawing.Point(8, 188);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(488, 20);
            this.label5.TabIndex = 8;
            this.label5.Text = "Properties of the wrong type";
            // 
            // label4
            // 
            this.label4.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label4.Location = new System.Drawing.Point(8, 104);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(488, 20);
            this.label4.TabIndex = 4;
            this.label4.Text = "Undefined pick list values";
            // 
            // label2
            // 
            this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label2.Location = new System.Drawing.Point(8, 20);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(488, 20);
            this.label2.TabIndex = 0;
            this.label2.Text = "Undefined properties";
            // 
            // tpCustomFieldDefaults
            // 
            this.tpCustomFieldDefaults.Controls.Add(this.groupBox1);
            this.tpCustomFieldDefaults.Location = new System.Drawing.Point(4, 22);
            this.tpCustomFieldDefaults.Name = "tpCustomFieldDefaults";
            this.tpCustomFieldDefaults.Padding = new System.Windows.Forms.Padding(3);
            this.tpCustomFieldDefaults.Size = new System.Drawing.Size(508, 354);
            this.tpCustomFieldDefaults.TabIndex = 2;
            this.tpCustomFieldDefaults.Text = "Default values";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.pnlCustomFields);
            this.groupBox1.Location = new System.Drawing.Point(4, 8);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(500, 340);
            this.groupBox1.TabIndex = 42;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Default values";
            
            // 
            // pnlCustomFields
            // 
            this.pnlCustomFields.Location = new System.Drawing.Point(8, 20);
            this.pnlCustomFields.Name = "pnlCustomFields";
            this.pnlCustomFields.Size = new System.Drawing.Size(484, 316);
            this.pnlCustomFields.TabIndex = 0;
            // 
            // TMXImportLanguageSelector
            // 
            this.AcceptButton = this.buttonOK;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(531, 425);
            this.Controls.Add(this.tabControl);
            this.Controls.Add(this.btnHelp);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.buttonCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "TMXImportLanguageSelector";
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.Text = "Translation memory TMX import settings";
            this.TopMost = true;
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.TMXImportLanguageSelector_KeyDown);
            this.groupLanguages.ResumeLayout(false);
            this.groupTMInfo.ResumeLayout(false);
            this.groupImportOptions.ResumeLayout(false);
            this.groupImportOptions.PerformLayout();
            this.tabControl.ResumeLayout(false);
            this.tpGeneral.ResumeLayout(false);
            this.tpCustomFieldConflicts.ResumeLayout(false);
            this.gbMetaConflicts.ResumeLayout(false);
            this.panel3.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.tpCustomFieldDefaults.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.ResumeLayout(false);

		}
		#endregion


        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            if (DesignHelper.IsDesigning())
                return;

            // The control fills the panel, so the explicit size is only its starting size before
            // docking applies.
            tmCustomPropertyValuesControl.Dock = DockStyle.Fill;
            tmCustomPropertyValuesControl.Location = new Point(0, 0);
            tmCustomPropertyValuesControl.Size = pnlCustomFields.Size;
            pnlCustomFields.Controls.Add(tmCustomPropertyValuesControl);
        }

        private void comboSource_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.OKRefresh();
        }

        private void comboTarget_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.OKRefresh();
        }

        private void initialImportSettings()
        {
            // Because of the && precedence, 1.3 and 0.9 fail this test, while 1.4 and 2.0 pass. On
            // failure the shared user setting is forced off, not just the checkbox.
            if (majorVersion < 1 || majorVersion == 1 && minorVersion < 4)
            {
                chkIntelligentTMMigrationTrados.Enabled = false;
                UserApplicationData.Instance.IntelligentTMMigration = false;
            }
   
            // While Trados processing is on, the three options are disabled but keep their Checked
            // values, and Settings still reads those values. The return also skips the
            // format-based defaults below.
            if (UserApplicationData.Instance.IntelligentTMMigration)
            {
                // From the constructor, a change here raises CheckedChanged, which writes the same
                // value and reruns this method once more.
                chkIntelligentTMMigrationTrados.Checked = true;

                chkCustomTags.Enabled = false;
                chkImportRentaZoFormatting.Enabled = false;
                chkImportTuAsTags.Enabled = false;
                return;
            }
            else
            {
                chkCustomTags.Enabled = true;
                chkImportRentaZoFormatting.Enabled = true;
                chkImportTuAsTags.Enabled = true;
            }

            // Files whose original format names TW4Win default to importing tags rather than
            // rentaZo formatting.
            if (origFormat != null && origFormat.IndexOf("TW4Win") != -1)
            {
                // Every run that gets past the Trados branch resets all three checkboxes, so a
                // user's choices are lost whenever Trados processing is turned off.
                chkImportRentaZoFormatting.Checked = false;
                chkImportTuAsTags.Checked = true;
                chkCustomTags.Checked = true;
            }
            else
            {
                chkImportRentaZoFormatting.Checked = true;
                chkImportTuAsTags.Checked = false;
                chkCustomTags.Checked = false;
            }
        }

        private void btnHelp_Click(object sender, EventArgs e)
        {
            HelpHelper.ShowHelp(AppDefines.HelpFileName, "TMX_import_settings_dialog.html");
        }

        private void TMXImportLanguageSelector_KeyDown(object sender, KeyEventArgs e)
        {
            // KeyPreview is on, so F1 reaches this handler whichever control has focus.
            if (e.KeyData == Keys.F1)
            {
                btnHelp_Click(null, null);
            }
        }

		private void chkIntelligentTMMigrationTrados_CheckedChanged(object sender, System.EventArgs e)
		{
            // The value is stored in the shared application data, so it carries over to later
            // imports.
            UserApplicationData.Instance.IntelligentTMMigration = chkIntelligentTMMigrationTrados.Checked;
			initialImportSettings();
		}

		public string SourceLang
		{
			get
			{
				// This is null when nothing is selected, because SelectedItem is null and the cast
				// passes null through.
				return (string)this.comboSource.SelectedItem;
			}
		}

		public string TargetLang
		{
			get
			{
				return (string)this.comboTarget.SelectedItem;
			}
		}

        public string LogPath
        {
            get
            {
                // The textbox is read-only and disabled, so only this setter and the browse button
                // change it.
                return tbImportLogPath.Text;
            }
            set
            {
                tbImportLogPath.Text = value;
            }
        }

        /// <summary>
        /// Each read builds a new object from the current controls. For each radio group, the last
        /// option is used when the earlier ones are unchecked; for example, neither Expand nor
        /// Ignore checked gives Skip. The wrong-type group has only Ignore and Skip.
        /// </summary>
        public TMXImportSettings Settings
		{
			get
			{
				return new TMXImportSettings()
				{
					ImportRentaZoFormatting = chkImportRentaZoFormatting.Checked,
					ImportTuAsTags = chkImportTuAsTags.Checked,
					CustomTags = chkCustomTags.Checked,
					TMStorageBehavior = TMStorageBehavior.CreateImport(
						rbUndefPropExpandDef.Checked ? TMNewPropertyBehavior.Expand : rbUndefPropIgnoreProp.Checked ? TMNewPropertyBehavior.Ignore : TMNewPropertyBehavior.Skip,
						rbUndefPickListExpandDef.Checked ? TMNewPickListValueBehavior.Expand : rbUndefPickListIgnoreProp.Checked ? TMNewPickListValueBehavior.Ignore : TMNewPickListValueBehavior.Skip,
						rbWrongTypeIgnoreProp.Checked ? TMBadPropertyTypeBehavior.Ignore : TMBadPropertyTypeBehavior.Skip),
					CustomPropertyValues = tmCustomPropertyValuesControl.Values,
					OverridePropertiesInTMX = tmCustomPropertyValuesControl.OverrideFieldNames
				};
			}
		}

        private void btnLogBrowse_Click(object sender, EventArgs e)
        {
            // The save dialog starts from the current path and appends ".log" when no extension is
            // typed. Cancelling leaves the path unchanged.
            SaveFileDialog dlg = new SaveFileDialog();
            dlg.AddExtension = true;
            dlg.DefaultExt = "log";
            dlg.FileName = tbImportLogPath.Text;
            dlg.Filter = "*.*|*.*";
            dlg.OverwritePrompt = true;
            if (dlg.ShowDialog() == DialogResult.OK)
                tbImportLogPath.Text = dlg.FileName;
        }
	}
}
