/*
 * Builds a modal dialog that gathers the languages and options for importing a TMX file into a
 * translation memory. The constructor fills both language lists from one collection and preselects
 * the given positions. It shows the file's header data and calls initialImportSettings, which
 * picks checkbox defaults from the creator tool, the TMX version and the original format.
 * OKRefresh keeps OK disabled until two different positions are chosen. The Settings property
 * turns the checkboxes and radio groups into a TMXImportSettings or loads one back into them. On
 * OK, files whose creator tool is rentazo can trigger a prompt to restore those defaults.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using RentaZo.TranslationMemory.Common;
using RentaZo.TranslationMemory.Import;
using RentaZo.Languages;
using RentaZo.Common;
using RentaZo.Controls;
using Bridarix.Utils;
using RentaZo.Utils.Gui;
using DesignHelper = RentaZo.Common.DesignHelper;


namespace RentaZo.TranslationMemory.GUI.Import
{
	public class TMXImportLanguageSelector : System.Windows.Forms.Form
    {
        /// <summary>
        /// Holds the collection passed to the constructor; both combos are filled from that same
        /// collection in its order, so a combo index equals a position in it.
        /// </summary>
        ICollection languages; //all language codes
        private System.Windows.Forms.ComboBox comboSource;
		private System.Windows.Forms.ComboBox comboTarget;
		private System.Windows.Forms.Button buttonCancel;
		private System.Windows.Forms.Button buttonOK;
		private System.ComponentModel.Container components = null;
        private Label lblSource;
        private Label lblTarget;
        private GroupBox groupLanguages;
        private GroupBox groupTMInfo;
        private Label lblTmName;
        private Label lblTmCreationTool;
        private Label lblTmSrcLang;
        private Label lblTmNameVal;
        private Label lblTmCreationToolVal;
        private Label lblTmSrcLangVal;
        private GroupBox groupImportOptions;
        private CheckBox chkImportTuAsTags;
        private CheckBox chkCustomTags;
        private CheckBox chkImportRentaZoFormatting;
        /// <summary>
        /// The three header values below are stored by the constructor and read by
        /// initialImportSettings; creatorTool is read again by buttonOK_Click.
        /// </summary>
        private string origFormat;
        private Button btnHelp;
        private CheckBox chkIntelligentTMMigrationTrados;
        private string creatorTool;
        private int tmxMajorVersion;
        private int tmxMinorVersion;
        private Label lblEntryNumVal;
        private Label lblEntryNum;
        private Label label1;
        private TextBox tbImportLogPath;

        /// <summary>
        /// SelectedItem is null when nothing is chosen, and casting null to string gives null, so
        /// callers can get null here.
        /// </summary>
        public string SourceLang { get { return (string)comboSource.SelectedItem; } }
        public string TargetLang { get { return (string)comboTarget.SelectedItem; } }
        /// <summary>
        /// The text box is disabled and read-only, so only this setter and btnLogBrowse_Click
        /// change the path.
        /// </summary>
        public string LogPath { get { return tbImportLogPath.Text; } set { tbImportLogPath.Text = value; } }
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

        private TMCustomPropertyValuesControl tmCustomPropertyValuesControl;

        /// <summary>
        /// lidx1 and lidx2 index into langs; each must be -1 or a valid item position, or setting
        /// SelectedIndex throws ArgumentOutOfRangeException. With an empty langs, only -1 works.
        /// </summary>
        public TMXImportLanguageSelector(ICollection langs, int lidx1, int lidx2, string tmInfoName, TMMetaScheme metaScheme,
             string tmCreatorTool, string tmSrcCode, string origFormat, int majorVersion, int minorVersion
            
            )
		{
            this.languages = langs;
            // Every control is created here, so this call must come before the localizer and every
            // step below that touches a control.
            InitializeComponent();

            ControlLocalizer.Instance.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);
            // The control is created before the designer check so the field is never null; it is
            // placed in its panel only in OnLoad.
            this.tmCustomPropertyValuesControl = new TMCustomPropertyValuesControl();

			//
			// A WinForms nem szereti a designelő futtatását.
			//
            if (DesignHelper.IsDesigning())
                return;

            //Az összes nyelv betöltése
            foreach (string lang in langs)
            {
                comboSource.Items.Add(lang);
                comboTarget.Items.Add(lang);
                
            }
            // Setting SelectedIndex raises SelectedIndexChanged only when the index changes, so
            // the explicit OKRefresh below also covers the -1 to -1 case. Example: langs
            // ["en-US","de-DE"], lidx1 0, lidx2 1 gives an enabled OK.
            comboSource.SelectedIndex = lidx1;
            comboTarget.SelectedIndex = lidx2;
            OKRefresh();

            this.origFormat = origFormat;
            lblTmNameVal.Text = tmInfoName;
            this.creatorTool = tmCreatorTool;
            // A null or empty creator tool leaves the designer's placeholder text in the label.
            if (!string.IsNullOrEmpty(tmCreatorTool))
            {
                lblTmCreationToolVal.Text = tmCreatorTool;
            }
            
            string langName = null;
            // The two-letter code is mapped to three letters only to look up a display name; the
            // label shows the raw code followed by that name, or by the localized unknown-code
            // text when either lookup yields null.
            if(tmSrcCode != null)
            {
                string code3 = LanguageData.GetIsoCode3LetterFromIsoCode2Letter(tmSrcCode);
                if(code3 != null)
                    langName = RentaZoResourceManager.Instance.GetLanguageString(code3);
                if(langName == null)
                    langName = RentaZoResourceManager.Instance.GetString("TMXLanguageSelector.UnknownLanguageCode");
                lblTmSrcLangVal.Text = tmSrcCode + " (" + langName + ")";
            }

            this.tmxMajorVersion = majorVersion;
            tmxMinorVersion = minorVersion;

            // Must run after creatorTool, origFormat and both version fields are assigned above,
            // because it reads all four.
            initialImportSettings();

            this.tmCustomPropertyValuesControl.TMScheme = metaScheme;
		
		}

        /// <summary>
        /// After OnLoad the custom property control is a child of pnlCustomFields, so base.Dispose
        /// reaches it with the other child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
            {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		//
		// Ha minden rendben van, akkor mehet nyugodtan az OK.
		//
        public void OKRefresh()
        {
            // Compares positions, not texts. Example: source 0 and target 0 disables OK, and so
            // does -1 on either side.
            buttonOK.Enabled = (comboSource.SelectedIndex != comboTarget.SelectedIndex && comboSource.SelectedIndex >= 0 && comboTarget.SelectedIndex >= 0);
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
            this.lblSource.Location = new System.Drawing.Point(8, 56);
            this.lblSource.Name = "lblSource";
            this.lblSource.Size = new System.Drawing.Size(120, 23);
            this.lblSource.TabIndex = 0;
            this.lblSource.Text = "&Source";
            // 
            // lblTarget
            // 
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
            this.buttonCancel.Location = new System.Drawing.Point(348, 396);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(85, 23);
            this.buttonCancel.TabIndex = 4;
            this.buttonCancel.Text = "&Cancel";
            // 
            // buttonOK
            // 
            this.buttonOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonOK.Location = new System.Drawing.Point(256, 396);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(85, 23);
            this.buttonOK.TabIndex = 3;
            this.buttonOK.Text = "&OK";
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // label3
            // 
            this.label3.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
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
            this.btnLogBrowse.Location = new System.Drawing.Point(452, 116);
            this.btnLogBrowse.Name = "btnLogBrowse";
            this.btnLogBrowse.Size = new System.Drawing.Size(44, 20);
            this.btnLogBrowse.TabIndex = 6;
            this.btnLogBrowse.Text = "...";
            this.btnLogBrowse.Click += new System.EventHandler(this.btnLogBrowse_Click);
            // 
            // label1
            // 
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

        /// <summary>
        /// Copies the panel's size first, then Dock Fill keeps the control filling the panel when
        /// the panel is resized.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (DesignHelper.IsDesigning())
                return;

            this.tmCustomPropertyValuesControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tmCustomPropertyValuesControl.Location = new System.Drawing.Point(0, 0);
            this.tmCustomPropertyValuesControl.Size = this.pnlCustomFields.Size;
            this.pnlCustomFields.Controls.Add(this.tmCustomPropertyValuesControl);
        }

        /// <summary>
        /// Both combo handlers only re-check whether OK may be enabled.
        /// </summary>
        private void comboSource_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            OKRefresh();
        }

        private void comboTarget_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            OKRefresh();
        }

        /// <summary>
        /// Sets the default checkbox states from the file header. A creator tool of "rentazo" (any
        /// case) wins over every other rule and leaves every checkbox enabled.
        /// </summary>
        private void initialImportSettings()
        {
            // creation tool = rentazo
            if (!string.IsNullOrEmpty(creatorTool) && creatorTool.Equals("rentazo", StringComparison.InvariantCultureIgnoreCase))
            {
                // The early return skips the version and format rules, so even an old TMX from
                // this tool keeps the migration checkbox enabled.
                chkIntelligentTMMigrationTrados.Checked = false;
                chkImportRentaZoFormatting.Checked = true;
                chkImportTuAsTags.Checked = false;
                chkCustomTags.Checked = false;
                return;
            }

            // <1.4: disable T<>rentaZo flag
            if (tmxMajorVersion <= 1 && (tmxMajorVersion != 1 || tmxMinorVersion < 4))
            {
                // Example: version 1.3 gives major 1 and minor below 4, so the box is disabled;
                // 0.9 is disabled because major is not 1; 1.4 and 2.0 pass on. The other
                // checkboxes keep their designer state here.
                chkIntelligentTMMigrationTrados.Enabled = false;
                return;
            }

            // more recent TMX 1.4 file

            // common behaviour
            chkCustomTags.Enabled = chkImportRentaZoFormatting.Enabled = chkImportTuAsTags.Enabled = true;

            // T<>rentaZo flag
            // SJ153:
            // If the file is a new format with forma='TW4Win:' we apply the following settings:
            // import <ut> as tag - ON
            // useg customtags - ON
            // import format -OFF
            if(origFormat != null && origFormat.IndexOf("TW4Win") != -1)
            {
                // Matches the text anywhere in origFormat and is case-sensitive; a null origFormat
                // takes the else branch. In both branches the migration checkbox keeps its
                // designer state of unchecked.
                chkImportRentaZoFormatting.Checked = false;
                chkImportTuAsTags.Checked = true;
                chkCustomTags.Checked = true;
            }
            else
            {
                // -otherwise we ON the rentaZo formatiing and OFF the other settings
                chkImportRentaZoFormatting.Checked = true;
                chkImportTuAsTags.Checked = false;
                chkCustomTags.Checked = false;
            }
        }

        /// <summary>
        /// KeyPreview is set in the designer, so the form sees F1 before the focused control does.
        /// KeyData includes modifiers, so Shift+F1 is passed on to the base handler.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.KeyData == Keys.F1)
            {
                this.ShowHelp();
                e.Handled = true;
            }
            else
            {
                base.OnKeyDown(e);
            }
        }

        private void btnHelp_Click(object sender, EventArgs e)
        {
            this.ShowHelp();
        }

        /// <summary>
        /// Derived forms can override this to open a different help page; the F1 key and the Help
        /// button both route here.
        /// </summary>
        protected virtual void ShowHelp()
        {
            HelpHelper.ShowHelp("translation-memory-tmx-import-settings.html");
        }

        /// <summary>
        /// SJ153: Intelligent TM migration for TMX files
        /// </summary>
        private void chkIntelligentTMMigrationTrados_CheckedChanged(object sender, EventArgs e)
        {
            // if ON, then all the other settings are neglected
            if (chkIntelligentTMMigrationTrados.Checked)
            {
                // Unchecking later re-enables the three boxes but does not restore their earlier
                // checked states.
                this.chkCustomTags.Checked = false;
                this.chkImportRentaZoFormatting.Checked = false;
                this.chkImportTuAsTags.Checked = false;
                this.chkCustomTags.Enabled = false;
                this.chkImportRentaZoFormatting.Enabled = false;
                this.chkImportTuAsTags.Enabled = false;
            }
            else
            {
                this.chkCustomTags.Enabled = true;
                this.chkImportRentaZoFormatting.Enabled = true;
                this.chkImportTuAsTags.Enabled = true;
            }
        }

        /// <summary>
        /// Each get builds a new settings object from the current control states.
        /// </summary>
        public TMXImportSettings Settings
        {
            get
            {
                TMXImportSettings clsSettings = new TMXImportSettings();

                clsSettings.IntelligentTMMigrationTrados = chkIntelligentTMMigrationTrados.Checked;
                clsSettings.ImportRentaZoFormatting = chkImportRentaZoFormatting.Checked;
                clsSettings.ImportTuAsTags = chkImportTuAsTags.Checked;
                clsSettings.CustomTags = chkCustomTags.Checked;

                // Each nested condition falls through to SkipTU when neither of the first two
                // radios is checked. Example: only rbUndefPickListSkipTU checked gives
                // TMNewPickListValueBehavior.SkipTU.
                clsSettings.TMStorageBehavior = TMStorageBehavior.CreateImport(
                    rbUndefPropExpandDef.Checked ? TMNewPropertyBehavior.ExpandDefinition :
                    rbUndefPropIgnoreProp.Checked ? TMNewPropertyBehavior.IgnoreProperty :
                    TMNewPropertyBehavior.SkipTU,
                    rbUndefPickListExpandDef.Checked ? TMNewPickListValueBehavior.ExpandDefinition :
                    rbUndefPickListIgnoreProp.Checked ? TMNewPickListValueBehavior.IgnoreProperty :
                    TMNewPickListValueBehavior.SkipTU,
                    rbWrongTypeIgnoreProp.Checked ? TMBadPropertyTypeBehavior.IgnoreProperty : TMBadPropertyTypeBehavior.SkipTU);

                clsSettings.CustomPropertyValues = this.tmCustomPropertyValuesControl.Values;
                clsSettings.OverridePropertiesInTMX = this.tmCustomPropertyValuesControl.OverrideFieldNames;
                return clsSettings;
            }
            set
            {
                // For TMX older than 1.4 the box is disabled, so the stored migration flag is
                // ignored and the else branch below applies the three checkbox values.
                if (chkIntelligentTMMigrationTrados.Enabled)
                {
                    chkIntelligentTMMigrationTrados.Checked = value.IntelligentTMMigrationTrados;
                }
                // Setting Checked above raises CheckedChanged only on a change, so this block
                // repeats the handler's work so that it holds when the value was already set.
                if (chkIntelligentTMMigrationTrados.Enabled && chkIntelligentTMMigrationTrados.Checked)
                {
                    chkCustomTags.Checked = false;
                    chkImportRentaZoFormatting.Checked = false;
                    chkImportTuAsTags.Checked = false;
                    chkCustomTags.Enabled = false;
                    chkImportRentaZoFormatting.Enabled = false;
                    chkImportTuAsTags.Enabled = false;
                }
                else
                {
                    chkCustomTags.Enabled = true;
                    chkImportRentaZoFormatting.Enabled = true;
                    chkImportTuAsTags.Enabled = true;
                    chkImportRentaZoFormatting.Checked = value.ImportRentaZoFormatting;
                    chkImportTuAsTags.Checked = value.ImportTuAsTags;
                    chkCustomTags.Checked = value.CustomTags;
                }
                // None of the switches below has a default, so an enum value not listed leaves
                // that radio group as it was.
                TMStorageBehavior sb = value.TMStorageBehavior;
                switch(sb.NewPropertyBehavior)
                {
                    case TMNewPropertyBehavior.ExpandDefinition:
                        // Radios in one panel uncheck each other when one is checked, and the
                        // explicit false assignments keep the three in step either way.
                        rbUndefPropExpandDef.Checked = true;
                        rbUndefPropIgnoreProp.Checked = false;
                        rbUndefPropSkipTU.Checked = false;
                        break;
                    case TMNewPropertyBehavior.IgnoreProperty:
                        rbUndefPropExpandDef.Checked = false;
                        rbUndefPropIgnoreProp.Checked = true;
                        rbUndefPropSkipTU.Checked = false;
                        break;
                    case TMNewPropertyBehavior.SkipTU:
                        rbUndefPropExpandDef.Checked = false;
                        rbUndefPropIgnoreProp.Checked = false;
                        rbUndefPropSkipTU.Checked = true;
                        break;
                }
                switch(sb.NewPickListValueBehavior)
                {
                    case TMNewPickListValueBehavior.ExpandDefinition:
                        rbUndefPickListExpandDef.Checked = true;
                        rbUndefPickListIgnoreProp.Checked = false;
                        rbUndefPickListSkipTU.Checked = false;
                        break;
                    case TMNewPickListValueBehavior.IgnoreProperty:
                        rbUndefPickListExpandDef.Checked = false;
                        rbUndefPickListIgnoreProp.Checked = true;
                        rbUndefPickListSkipTU.Checked = false;
                        break;
                    case TMNewPickListValueBehavior.SkipTU:
                        rbUndefPickListExpandDef.Checked = false;
                        rbUndefPickListIgnoreProp.Checked = false;
                        rbUndefPickListSkipTU.Checked = true;
                        break;
                }
                switch(sb.BadPropertyTypeBehavior)
                {
                    case TMBadPropertyTypeBehavior.IgnoreProperty:
                        rbWrongTypeIgnoreProp.Checked = true;
                        rbWrongTypeSkipTU.Checked = false;
                        break;
                    case TMBadPropertyTypeBehavior.SkipTU:
                        rbWrongTypeIgnoreProp.Checked = false;
                        rbWrongTypeSkipTU.Checked = true;
                        break;
                }
                // These values are handed over to the custom property control, which supplies them
                // again when Settings is read.
                this.tmCustomPropertyValuesControl.Values = value.CustomPropertyValues;
                this.tmCustomPropertyValuesControl.OverrideFieldNames = value.OverridePropertiesInTMX;
            }
        }

        /// <summary>
        /// The dialog starts from the current path. AddExtension with DefaultExt appends .log when
        /// the chosen name has no extension, and OverwritePrompt asks before an existing file is
        /// picked.
        /// </summary>
        private void btnLogBrowse_Click(object sender, EventArgs e)
        {
            using (SaveFileDialog fd = new SaveFileDialog())
            {
                fd.AddExtension = true;
                fd.DefaultExt = "log";
                fd.FileName = tbImportLogPath.Text;
                fd.Filter = "*.*|*.*";
                fd.OverwritePrompt = true;
                if (DialogResult.OK == fd.ShowDialog())
                {
                    // Cancel leaves the previous path unchanged; the using block disposes the
                    // dialog in both cases.
                    tbImportLogPath.Text = fd.FileName;
                }
            }
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            // For files created by rentaZo, any choice that differs from the defaults set in
            // initialImportSettings triggers a prompt. Yes restores those defaults, No keeps the
            // user's choices, and Cancel keeps the dialog open.
            if (!string.IsNullOrEmpty(creatorTool) && creatorTool.Equals("rentazo", StringComparison.InvariantCultureIgnoreCase))
            {
                // Each test mirrors one of the defaults set for this tool in
                // initialImportSettings. Example: unchecking rentaZo formatting alone is enough to
                // raise the prompt.
                if (this.chkIntelligentTMMigrationTrados.Checked ||
                    this.chkImportRentaZoFormatting.Checked == false ||
                    this.chkImportTuAsTags.Checked ||
                    this.chkCustomTags.Checked)
                {
                    DialogResult result = MessageBox.Show(
                        this,
                        RentaZoResourceManager.Instance.GetString("TMXLanguageSelector.ImportOptions.CreatorToolRentaZo.Text"),
                        RentaZoResourceManager.Instance.GetString("TMXLanguageSelector.ImportOptions.CreatorToolRentaZo.Caption"),
                        MessageBoxButtons.YesNoCancel,
                        MessageBoxIcon.Question); 

                    // Cancel returns before DialogResult is set, so the dialog stays open with the
                    // user's choices intact.
                    if (result == DialogResult.Cancel)
                        return;

                    if (result == DialogResult.Yes)
                    {
                        this.chkIntelligentTMMigrationTrados.Checked = false;
                        this.chkImportRentaZoFormatting.Checked = true;
                        this.chkImportTuAsTags.Checked = false;
                        this.chkCustomTags.Checked = false;
                    }
                }
            }

            // The OK button has no DialogResult of its own in the designer, so this line is where
            // the caller gets OK; Cancel comes from buttonCancel's designer setting.
            this.DialogResult = DialogResult.OK;
            this.Close();
        }
	}
}
