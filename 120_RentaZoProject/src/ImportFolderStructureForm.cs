/*
 * Dialog that lets the user pick a folder and the files to import from it, with three layouts
 * chosen by constructor: plain project import, server context with an export path rule, and
 * reference document import with language and keyword options. Each constructor builds the
 * designer layout and localizes its texts. Outside the designer, it then hides the groups that
 * layout does not use and resizes the form. On OK, btnOk_Click validates only the visible groups
 * and, only if all pass, sets DialogResult.OK and closes. Callers then read ImportableFiles,
 * SelectedFolder, SelectedExportPathRule and the language and keyword properties, most of which
 * read straight from the child controls.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Collections.Generic;
using RentaZo.ReferenceDocuments.GUI;
using RentaZo.ReferenceDocuments;
using RentaZo.Languages;
using System.IO;
using RentaZo.Controls;
using RentaZo.Common;
using System.Reflection;
using Bridarix.Utils;
using Language = RentaZo.Languages.Language;

namespace RentaZo.Project
{
    /// <summary>
    /// This form is used by the folder import wizard to select folders that need to
    /// be converted into project files. This form is internal to the wizard, and 
    /// as such its control placement is not as clean as desired.
    /// </summary>
    public class ImportFolderStructureForm : Form
    {
        /// <summary>
        /// Set only where the export path group is used. The server context constructor seeds it
        /// with the default rule, and each OK press replaces it with a rule built from the edited
        /// text. With the other two constructors it stays null.
        /// </summary>
        private ExportPath.ExportPathRule selectedExportPathRule = null;

        private System.ComponentModel.IContainer components = null;
        private GroupBox groupExportPath;
        private Button btnHelp;
        private Button btnCancel;
        private Button btnOk;
        private ExportRuleEditControl exportRuleEditControl;
        private ImportFolderControl importFolderControl;
        private LangAndKeywordOptionsControl langAndKeywordOptionsControl;

        /// <summary>
        /// Use this constructor for project folder structure import.
        /// </summary>
        public ImportFolderStructureForm()
        {
            // InitializeComponent has to run first, because the controls must exist before
            // localization sets their texts and the layout below changes them.
            InitializeComponent();
            RentaZo.Controls.ControlLocalizer.Instance.SetAllTexts(
                Assembly.GetExecutingAssembly(),
                this
            );
            // In the designer all groups stay visible. At run time both the export path and the
            // language groups are hidden.
            if (!Bridarix.Utils.DesignHelper.IsDesigning())
            {
                groupExportPath.Visible = false;
                langAndKeywordOptionsControl.Visible = false;
                // MinimumSize is lowered first because the designer minimum height of 525 would
                // block the smaller height. With designer positions the new height is 80 + 316
                // (the import control's y of 4 plus its height of 312) = 396.
                MinimumSize = new Size(MinimumSize.Width, 80 + importFolderControl.Bottom);
                // Make project import dialog size like subscriptions
                this.Height = 80 + importFolderControl.Bottom;
                importFolderControl.Focus();
            }
        }
        /// <summary>
        /// Use this constructor to create a window for adding a new server context.
        /// </summary>
        /// <param name="defaultFolderExportPathRule"></param>
        /// <param name="extensionsToAdd"></param>
		public ImportFolderStructureForm(ExportPath.ExportPathRule defaultFolderExportPathRule, List<string> extensionsToAdd)
        {
            InitializeComponent();
            RentaZo.Controls.ControlLocalizer.Instance.SetAllTexts(
                Assembly.GetExecutingAssembly(),
                this
            );
            if (!Bridarix.Utils.DesignHelper.IsDesigning())
            {
                // Only the language options are hidden here. The form shrinks by their height (136
                // in the designer), and the export path group stays visible.
                langAndKeywordOptionsControl.Visible = false;
                Height  -= langAndKeywordOptionsControl.Height;
                // The default rule must not be null, since its Rule text is read on the next line
                // to fill the editor.
                selectedExportPathRule = defaultFolderExportPathRule;
                exportRuleEditControl.PathRule = defaultFolderExportPathRule.Rule; 
                importFolderControl.ExtensionsToAdd = extensionsToAdd;
                // Whether images are imported starts from the stored user setting.
                importFolderControl.ImportImages = RentaZo.Controls.Application.UserSettings.UserApplicationData.Instance.FolderStructureImportImageFiles;

                importFolderControl.Focus();
            }
        }
        /// <summary>
        /// Use this constructor for Reference Documents import.
        /// </summary>
        /// <param name="supportedLanguages"></param>
        public ImportFolderStructureForm(List<Language> supportedLanguages)
        {
            // This constructor is the only one that leaves the language options visible, so
            // btnOk_Click's language checks matter only here.
            InitializeComponent();
            RentaZo.Controls.ControlLocalizer.Instance.SetAllTexts(
                Assembly.GetExecutingAssembly(),
                this
            );

            // Hide target languages. Librariy settings will not use it.
            langAndKeywordOptionsControl.ShowHideTargetLangControls(true, false);

            // Outside the designer the import control grows down to where the export group ended.
            // With designer positions that is 516 - 316 = 200 extra pixels, taking its height from
            // 312 to 512. The same supported list feeds both the source and the target choices.
            if (!Bridarix.Utils.DesignHelper.IsDesigning())
            {
                // The LibraryManager addStructure does not use them.
                groupExportPath.Visible = false;

                // Increase the height of ImportFolderControl.
                importFolderControl.Height += groupExportPath.Bottom - importFolderControl.Bottom;

                // Initialize the Source and target language controls
                langAndKeywordOptionsControl.InitLanguageControls(supportedLanguages, supportedLanguages);
                // The language controls are enabled so the user can pick. btnOk_Click then
                // requires a source language, and a target language only when bilingual files are
                // present.
                langAndKeywordOptionsControl.SetLanguageControlsEnabledState(true);

                importFolderControl.Focus();
                
            }
        }

        
        /// <summary>
        /// Forwards the files to the import control, and ImportableFiles later reads from that same
        /// control.
        /// </summary>
        public void AddProjectFiles(IEnumerable<string> files)
        {
            this.importFolderControl.AddProjectFiles(files);
        }

        #region Form inherited methods

		/// <summary>
		/// Anchors are set at load, after the constructor has resized controls. Later window
		/// resizes then stretch the import control, while the export and language groups stay
		/// pinned to the bottom.
		/// </summary>
		protected override void OnLoad(EventArgs e)
        {
			base.OnLoad(e);
            exportRuleEditControl.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			importFolderControl.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			groupExportPath.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			langAndKeywordOptionsControl.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
        }


        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            // KeyPreview is turned on in InitializeComponent, so F1 reaches the form even when a
            // child control has focus. It opens the same page as the Help button.
            if (e.KeyData == Keys.F1)
                btnHelp_Click(null, null);
        }

        /// <summary>
        /// Returns true if there is at least one bilingual file selected.
        /// </summary>
        private bool HasBilingualFiles()
        {
            // With showErrorMessages false, the .doc/.rtf/.bak list stays empty and no message box
            // can appear. Only the XLIFF family and .ttx are counted, so the result is 0, 1 or 2.
            int numberOfBilTypes = countBilingualTypes(ImportableFiles.ToArray(), false);
            return numberOfBilTypes > 0;
        }
        /// <summary>
        /// Counts distinct bilingual families, not files: three .xlf files plus one .ttx give 2.
        /// With showErrorMessages true, it shows a message and returns -1 on the first .pxf or .ppf
        /// file, or when more than one family is mixed.
        /// </summary>
        private static int countBilingualTypes(string[] fileNames, bool showErrorMessages)
        {
            List<string> ttxBilingualDocs = new List<string>(new string[] { ".ttx" });
            List<string> bilingualDocs = new List<string>();
            if (showErrorMessages)
            {
                bilingualDocs = new List<string>(new string[] { ".doc", ".rtf", ".bak" });
            }
            List<string> xlfBilingualDocs = new List<string>(new string[] { ".xlf", ".xlif", ".xliff", ".xlz" });
            bool foundTTX = false;
            bool foundDoc = false;
            bool foundXlf = false;

            foreach (string fileName in fileNames)
            {
                // Extensions are lower-cased with the invariant culture, so ".XLF" matches. A name
                // without an extension gives an empty string, which matches no list.
                string chkExt = Path.GetExtension(fileName).ToLower(System.Globalization.CultureInfo.InvariantCulture);
                if (showErrorMessages)
                {
                    // MQ-3566 In these cases stop the import after displaying an error message.
                    if (chkExt == ".pxf" || chkExt == ".ppf")
                    {
                        string message = RentaZoResourceManager.Instance.GetString("Transit.AddDocument.Error");
                        MessageBox.Show(UIThreadInvokeServiceProxy.Instance.CurrentThreadsParentForm, message, AppDefines.AppName,
                            MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        return -1;
                    }
                }
                if (bilingualDocs.Contains(chkExt))
                {
                    foundDoc = true;
                }
                else if (xlfBilingualDocs.Contains(chkExt))
                {
                    foundXlf = true;
                }
                else if (ttxBilingualDocs.Contains(chkExt))
                {
                    foundTTX = true;
                }
            }
            // Each family found adds one, however many files it has.
            int numberOfBilTypes = (foundDoc) ? 1 : 0;
            numberOfBilTypes += (foundXlf) ? 1 : 0;
            numberOfBilTypes += (foundTTX) ? 1 : 0;

            if (showErrorMessages && numberOfBilTypes > 1)
            {
                string message = RentaZoResourceManager.Instance.GetString("Project.BilingualImport.MultipleDocumentSelectionError");
                MessageBox.Show(UIThreadInvokeServiceProxy.Instance.CurrentThreadsParentForm, message, AppDefines.AppName,
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return -1;
            }
            return numberOfBilTypes;
        }


		private void btnOk_Click(object sender, EventArgs e)	
		{
            // Checks run in order: languages, then the export rule, then a last source check. The
            // first failure shows a message and returns, which leaves the dialog open with
            // DialogResult unchanged.
            if (langAndKeywordOptionsControl.Visible)
            {
                if (langAndKeywordOptionsControl.SelectedSourceLanguage == null)
                {
                    MessageBox.Show(this,
                        RentaZoResourceManager.Instance.GetString("Project.Import.DocImportSettings.SrcLanguageProblem"),
                        RentaZoResourceManager.Instance.GetString("Project.Import.DocImportSettings.LanguageProblemHeader"),
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Error);
                    return;
                }
                // A target language is required only when at least one .xlf-family or .ttx file is
                // among the importable files.
                if (HasBilingualFiles() && langAndKeywordOptionsControl.SelectedTargetLanguage == null)
                {
                    MessageBox.Show(this,
                        RentaZoResourceManager.Instance.GetString("Project.Import.DocImportSettings.TrgLanguageProblem"),
                        RentaZoResourceManager.Instance.GetString("Project.Import.DocImportSettings.LanguageProblemHeader"),
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Error);
                    return;
                }
            }

            if (groupExportPath.Visible)
            {
                // The field is replaced before validation. If validation fails, it keeps the
                // rejected rule while the dialog stays open.
                selectedExportPathRule = new ExportPath.ExportPathRule(exportRuleEditControl.PathRule);
                //MQ-9324 Do not allow to OK, if the rule is not valid.
                List<string> invalidTokens;
                if (!selectedExportPathRule.IsValid(false, true, false, true, out invalidTokens))
                {
                    string message = RentaZoResourceManager.Instance.GetString("Project.ExportPathRules.RuleIsNotValid");
                    // Invalid tokens, when reported, are joined with ", " after the general
                    // message.
                    if (invalidTokens.Count > 0)
                    {
                        message += " " + RentaZoResourceManager.Instance.GetString("Project.ExportPathRules.InvalidTokens");
                        message += " ";
                        message += string.Join(", ", invalidTokens.ToArray());
                    }
                    MessageBoxEx.ShowFromUIThread(message, RentaZoResourceManager.Instance.GetString("Project.ExportPathRules.RuleIsNotValidHeader"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
            }
            if (langAndKeywordOptionsControl.Visible && ImportableFiles.Count != 0 && langAndKeywordOptionsControl.SelectedSourceLanguage == null)
            {
                MessageBox.Show(this,
                    RentaZoResourceManager.Instance.GetString("RefDoc.AddFolderStructure.DocumentLanguageNotSetProblem"),
                    RentaZoResourceManager.Instance.GetString("RefDoc.AddFolderStructure.DocumentLanguageNotSetProblemHeader"),
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
                return;
            }
            // This is reached only after every visible group has passed its checks.
            DialogResult = DialogResult.OK;

            Close();
        }

        /// <summary>
        /// Wraps each code in a new Language and hands both to the options control, which matters
        /// only when that control is shown.
        /// </summary>
        public void SelectLanguages(string sourceLangCode, string targetLangCode)
        {
            langAndKeywordOptionsControl.SelectedSourceLanguage = new Language(sourceLangCode);
            langAndKeywordOptionsControl.SelectedTargetLanguage = new Language(targetLangCode);
        }

        /// <summary>
		/// Returns the list of importable files. 
		/// </summary>
		public List<string> ImportableFiles
		{
            // The list is read from the import control on every access, so it reflects the current
            // selection. HasBilingualFiles depends on this.
            get
            {
                return importFolderControl.ImportableFiles;
            }
		}

        /// <summary>
        /// Returns the export-path rule that the user entered in the control.
        /// </summary>
        public ExportPath.ExportPathRule SelectedExportPathRule
        {
            get { return selectedExportPathRule; }
        }

        /// <summary>
		/// Returns the path of the selected folder. 
		/// </summary>
		public string SelectedFolder
		{
            get
            {
                return importFolderControl.SelectedFolder;
            }
		}

        #endregion

        private void btnHelp_Click(object sender, EventArgs e)
        {
            // The F1 handler and the Help button both open this page. F1 passes null for the
            // sender and the event arguments, which this handler ignores.
            HelpHelper.ShowHelp("Add-folder-structure.html");
        }

        #region LangAndKeywordOptionsControl implementation
        /// <summary>
        /// These properties read straight from the options control and return its values even when
        /// it is hidden.
        /// </summary>
        public Language SelectedSourceLanguage
        {
            get { return langAndKeywordOptionsControl.SelectedSourceLanguage; }
        }
        public Language SelectedTargetLanguage
        {
            get { return langAndKeywordOptionsControl.SelectedTargetLanguage; }
        }
        public List<string> KeyWords
        {
            get { return langAndKeywordOptionsControl.KeyWords; }
        }
        public string Description
        {
            get { return langAndKeywordOptionsControl.Description; }
        }
        #endregion

        #region Disposal

        /// <summary>
        /// InitializeComponent never assigns components, so in practice only the base disposal does
        /// work here.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Windows Form Designer generated code

        /// <summary>
        /// Designer layout, top to bottom: the import control (y 4 to 316), the export group (324
        /// to 516), the language options (521 to 657), and the buttons at y 636 anchored
        /// bottom-right. The constructors hide and resize parts of this. KeyPreview is enabled last
        /// so OnKeyDown sees F1.
        /// </summary>
        private void InitializeComponent()
        {
            this.groupExportPath = new GroupBox();
            this.exportRuleEditControl = new ExportRuleEditControl();
            this.btnHelp = new Button();
            this.btnCancel = new Button();
            this.btnOk = new Button();
            this.importFolderControl = new ImportFolderControl();
            this.langAndKeywordOptionsControl = new LangAndKeywordOptionsControl();
            this.groupExportPath.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupExportPath
            // 
            this.groupExportPath.Controls.Add(this.exportRuleEditControl);
            this.groupExportPath.Location = new Point(8, 324);
            this.groupExportPath.Name = "groupExportPath";
            this.groupExportPath.Size = new Size(720, 192);
            this.groupExportPath.TabIndex = 1;
            this.groupExportPath.TabStop = false;
            this.groupExportPath.Text = "Export path";
            // 
            // exportRuleEditControl
            // 
            this.exportRuleEditControl.IncludeDriveTokens = true;
            this.exportRuleEditControl.IncludeExportDriveTokens = true;
            this.exportRuleEditControl.IncludeExportTokens = false;
            this.exportRuleEditControl.IncludeImportFolderTokens = true;
            this.exportRuleEditControl.Location = new Point(5, 19);
            this.exportRuleEditControl.Name = "exportRuleEditControl";
            this.exportRuleEditControl.PathRule = "";
            this.exportRuleEditControl.Size = new Size(710, 164);
            this.exportRuleEditControl.TabIndex = 0;
            // 
            // btnHelp
            // 
            this.btnHelp.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnHelp.Location = new Point(630, 636);
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.Size = new Size(96, 24);
            this.btnHelp.TabIndex = 4;
            this.btnHelp.Text = "&Help";
            this.btnHelp.UseVisualStyleBackColor = true;
            this.btnHelp.Click += new EventHandler(this.btnHelp_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(530, 636);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(96, 24);
            this.btnCancel.TabIndex = 3;
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // btnOk
            // 
            this.btnOk.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnOk.Location = new Point(430, 636);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new Size(96, 24);
            this.btnOk.TabIndex = 2;
            this.btnOk.Text = "&OK";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new EventHandler(this.btnOk_Click);
            // 
            // importFolderControl
            // 
            this.importFolderControl.Location = new Point(8, 4);
            this.importFolderControl.Name = "importFolderControl";
            this.importFolderControl.Size = new Size(720, 312);
            this.importFolderControl.TabIndex = 0;
            // 
            // langAndKeywordOptionsControl
            // 
            this.langAndKeywordOptionsControl.Location = new Point(8, 521);
            this.langAndKeywordOptionsControl.Name = "langAndKeywordOptionsControl";
            this.langAndKeywordOptionsControl.SelectedSourceLanguage = null;
            this.langAndKeywordOptionsControl.SelectedTargetLanguage = null;
            this.langAndKeywordOptionsControl.Size = new Size(720, 136);
            this.langAndKeywordOptionsControl.TabIndex = 5;
            // 
            // ImportFolderStructureForm
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(733, 671);
            this.Controls.Add(this.langAndKeywordOptionsControl);
            this.Controls.Add(this.importFolderControl);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnHelp);
            this.Controls.Add(this.groupExportPath);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new Size(720, 525);
            this.Name = "ImportFolderStructureForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "Add folder structure";
            this.groupExportPath.ResumeLayout(false);
            this.ResumeLayout(false);
            this.KeyPreview = true;
        }

        #endregion
    }
}
