/*
 * Runs a bilingual export wizard. The caller passes the source language, format flags and the
 * documents to export. The dialog shows up to three pages inside one panel: format, languages and
 * two-column RTF settings. The page index drives setButtonsTexts, which shows the matching page
 * and gives the Export, Next and Back roles to three shared buttons; handleButtonClick reads those
 * roles to move between pages or to finish. On Export it asks for a save file or a target folder,
 * then closes with OK. Only after that do Options, Items and ExportableDocumentInfos hold the
 * target paths and the possibly rebuilt document lists.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Reflection;
using System.Windows.Forms;

using DocumentDir = RentaZo.Common.Application.UserApplicationData;
using LanguageData = RentaZo.Languages.LanguageData;

using RentaZo.Common;
using RentaZo.Common.Application;
using RentaZo.Project.Dialogs.BiLingImportExport;
using RentaZo.Project.LogicAndData.BilingualImportExport;
using RentaZo.Common.Localizer;

using RentaZo.Common.Interfaces;

using RentaZo.Translation;

using RentaZo.Translation2SQL;

using RentaZo.Project;
using Localize = RentaZo.Common.Localizer.ControlLocalizer;
using HelpHelper = RentaZo.Controls.HelpHelper;
using HorizontalLine = RentaZo.Utils.Gui.CommonControls.HorizontalLine;
using ExportModeEnum = RentaZo.Project.TranslationDocExportController.ExportModeEnum;
using DocumentInfo = RentaZo.Project.ProjectTranslationDocumentInfo; // the project's document record of the current model (177's older DocumentInfo is out, see 022's csproj)
using BiLingExportLanguagesControl = RentaZo.Project.TranslationDocImportExport.BilingualExportLanguagesControl; // the built languages page of the bilingual export wizard
using TwoColumnRTFExportConfigControl = RentaZo.Project.TranslationDocImportExport.TwoColumnRTFExportConfigControl; // the built two-column RTF page of the bilingual export wizard
using FileAlreadyExistsForm = RentaZo.Project.TranslationDocImportExport.FileAlreadyExistsForm;
using RelativeExportPathProblemForm = RentaZo.Project.TranslationDocImportExport.RelativeExportPathProblemForm;

namespace RentaZo.Project {
	public class BiLingualExportOptionForm : Form {

		#region Designer defined fields
		private Panel pnlPage;
        private Button btnVariable1;
        private Button btnVariable2;
        private Button btnCancel;
        private HorizontalLine horizontalLine;
        private WizardHeader wizardHeader;

        private BiLingExportFormatControl exportFormatControl;
        private BiLingExportLanguagesControl exportLanguagesControl;
        private TwoColumnRTFExportConfigControl twoColumnRTFConfigControl;

        /// <summary>
        /// These public flags go straight into exportFormatControl.Init in OnLoad. allLangMode also
        /// decides whether the languages page can be reached and how far Next and Back move.
        /// </summary>
        public bool multiplefiles;
        public bool containsviews;
        public bool hasNonWordDoc;
        public bool allLangMode;

        /// <summary>
        /// Set only by the DocumentInfo constructor and null from the other one. Which of the two
        /// it is decides which list prepareTargetFilePathsForBilinguals rebuilds after a folder
        /// export.
        /// </summary>
        private List<DocumentInfo> items;

        /// <summary>
        /// Every document to export. Its count chooses between single-file and folder export, and
        /// its target language codes feed the right-to-left warning and the per-language
        /// subfolders.
        /// </summary>
        private List<IExportableDocumentInfo> exportableDocInfos;

        /// <summary>
        /// Null until the user confirms the export. After that it holds one path per resulting
        /// document, in the same order as the rebuilt document list, and is handed out through
        /// Options.
        /// </summary>
        private string[] targetFilePaths;

        /// <summary>
        /// Current wizard page: 0 is format, 1 is languages, 2 is the two-column RTF settings. Any
        /// other value makes setButtonsTexts throw.
        /// </summary>
        private int page = 0;

        /// <summary>
        /// These say which of the three variable buttons currently acts as Next, Back or Export.
        /// Each is null when its role is not offered on the current page.
        /// </summary>
        private Button nextButton;
        private Button backButton;
        private Button exportButton;

        private Button btnHelp;
        private Button btnVariable3;

        /// <summary>
        /// The project source language, checked for right-to-left script before a bilingual RTF
        /// export with simple formatting.
        /// </summary>
        private string sourceLangCode;

		private System.ComponentModel.IContainer components;
		#endregion // Designer defined fields

		public BiLingualExportOptionForm(string projectSourceLandCode, bool multiplefiles, bool containsviews, bool hasNonWordDocument, bool allLangMode, List<DocumentInfo> items) {
			// InitializeComponent must run first so the controls exist when the localizer sets
			// their texts.
			InitializeComponent();

			//localize text
			Localize.Instance.SetAllTexts(Assembly.GetExecutingAssembly(),this);
            sourceLangCode = projectSourceLandCode;

            this.multiplefiles = multiplefiles;
            this.containsviews = containsviews;
            this.hasNonWordDoc = hasNonWordDocument;
            this.allLangMode = allLangMode;

            this.items = items;
            // A separate list holding the same entries. items keeps the caller's typed list for
            // the Items property and for the casts after a folder export.
            exportableDocInfos = new List<IExportableDocumentInfo>();
            foreach (DocumentInfo x in items)
            {
                exportableDocInfos.Add(x);
            }
		}

        public BiLingualExportOptionForm(string projectSourceLandCode, bool multiplefiles, bool containsviews, bool hasNonWordDocument, bool allLangMode, List<IExportableDocumentInfo> exportableDocInfos)
        {
            InitializeComponent();

            //localize text
            Localize.Instance.SetAllTexts(Assembly.GetExecutingAssembly(),this);
            sourceLangCode = projectSourceLandCode;

            this.multiplefiles = multiplefiles;
            this.containsviews = containsviews;
            this.hasNonWordDoc = hasNonWordDocument;
            this.allLangMode = allLangMode;

            // The caller's list is used as it is, and items stays null.
            this.exportableDocInfos = exportableDocInfos;
        }


		protected override void OnLoad(EventArgs e) {
			base.OnLoad (e);

            // The page controls are built here, not in the designer. All three sit in pnlPage and
            // fill it, and setButtonsTexts keeps exactly one of them visible.
            exportFormatControl = new BiLingExportFormatControl();
            exportFormatControl.Init(multiplefiles, containsviews, hasNonWordDoc,allLangMode);
            // Changing the format changes which pages exist, so the buttons and pages are
            // recomputed.
            exportFormatControl.SelectedFormatChanged += new EventHandler(exportFormatControl_SelectedFormatChanged);
            pnlPage.Controls.Add(exportFormatControl);
            exportFormatControl.Dock = DockStyle.Fill;

            exportLanguagesControl = new BiLingExportLanguagesControl();
            exportLanguagesControl.Visible = false;
            pnlPage.Controls.Add(exportLanguagesControl);
            exportLanguagesControl.Dock = DockStyle.Fill;

            twoColumnRTFConfigControl = new TwoColumnRTFExportConfigControl();

            // Several documents count as a multi-document export only outside all-languages mode.
            twoColumnRTFConfigControl.MultipleDocsExported = multiplefiles && (!allLangMode);
            
            twoColumnRTFConfigControl.Visible = false;
            pnlPage.Controls.Add(twoColumnRTFConfigControl);
            twoColumnRTFConfigControl.Dock = DockStyle.Fill;

            wizardHeader.PageTitle = RentaZoResourceManager.Instance.GetString("Project.BilingualExport.WizardHeader.PageTitle");

            // Sets up page 0: the format page, its header texts and its buttons.
            setButtonsTexts();
		}
        protected override void OnClosing(CancelEventArgs e)
        {
            // Runs on every close, including Cancel and the title bar button, so format choices
            // are saved even when nothing is exported. It needs OnLoad to have created the
            // control.
            exportFormatControl.SaveOptions();
            base.OnClosing(e);
        }

        void exportFormatControl_SelectedFormatChanged(object sender, EventArgs e)
        {
            setButtonsTexts();
        }

        private void setButtonsTexts()
        {
            // Outside all-languages mode the languages page is never shown. Two-column RTF runs
            // from page 0 (Export, Next) to page 2 (Export, Back), and every other format is a
            // single page with Export only.
            if (!allLangMode)
            {
                if (exportFormatControl.ExportMode == ExportModeEnum.TwoColumnRTF)
                {
                    setVariableButtons((page == 0), true, (page == 2));
                }
                else
                {
                    setVariableButtons(false, true, false);
                }
            }
            else
            {
                // In all-languages mode, two-column RTF runs 0 → 1 → 2: Next only, then
                // Export/Next/Back, then Export/Back. Other formats run 0 → 1: Next only, then
                // Export/Back.
                if (exportFormatControl.ExportMode == ExportModeEnum.TwoColumnRTF)
                {
                    setVariableButtons((page < 2), (page >= 1), (page > 0));
                }
                else
                {
                    setVariableButtons((page == 0), (page == 1), (page == 1));
                }
            }

            // Once the roles are set, shows the current page and its two header messages.
            if (page == 0)
            {
                wizardHeader.PageMessage1 = RentaZoResourceManager.Instance.GetString("Project.BilingualExport.WizardHeader.FirstPage.PageMessage1");
                wizardHeader.PageMessage2 = RentaZoResourceManager.Instance.GetString("Project.BilingualExport.WizardHeader.FirstPage.PageMessage2");

                exportFormatControl.Visible = true;
                exportLanguagesControl.Visible = false;
                twoColumnRTFConfigControl.Visible = false;
            }
            else if (page == 1)
            {
                wizardHeader.PageMessage1 = RentaZoResourceManager.Instance.GetString("Project.BilingualExport.WizardHeader.SecondPage.PageMessage1");
                wizardHeader.PageMessage2 = RentaZoResourceManager.Instance.GetString("Project.BilingualExport.WizardHeader.SecondPage.PageMessage2");

                exportFormatControl.Visible = false;
                exportLanguagesControl.Visible = true;
                twoColumnRTFConfigControl.Visible = false;
            }
            else if (page == 2)
            {
                wizardHeader.PageMessage1 = RentaZoResourceManager.Instance.GetString("Project.BilingualExport.WizardHeader.MultiColRTF.PageMessage1");
                wizardHeader.PageMessage2 = RentaZoResourceManager.Instance.GetString("Project.BilingualExport.WizardHeader.MultiColRTF.PageMessage2");

                exportFormatControl.Visible = false;
                exportLanguagesControl.Visible = false;
                twoColumnRTFConfigControl.Visible = true;
            }
            else
            {
                // Reached only when page has left the range 0 to 2.
                throw new ApplicationException("no page");
            }
        }

        public void setVariableButtons(bool hasNext, bool hasExport, bool hasBack)
        {
            // The array goes right to left on screen: btnVariable3 at x 240 next to Cancel, then
            // btnVariable2 at 155, then btnVariable1 at 70. Roles fill from the right in the order
            // Export, Next, Back. For example, Next plus Back with no Export puts Next on
            // btnVariable3 and Back on btnVariable2, and hides btnVariable1.
            Button[] buttons = new Button[] { btnVariable3, btnVariable2, btnVariable1 };

            // Cleared first so a role from the previous page cannot match a click on a button that
            // now does something else.
            backButton = exportButton = nextButton = null;

            int i = 0;
            if (hasExport)
            {
                buttons[i].Text = RentaZoResourceManager.Instance.GetString("Project.BilingualExport.ExportButton.Label");
                buttons[i].Visible = true;
                buttons[i].Enabled = true;
                exportButton = buttons[i];
                i++;
            }
            if (hasNext)
            {
                buttons[i].Text = RentaZoResourceManager.Instance.GetString("Project.BilingualExport.NextButton.Label");
                buttons[i].Visible = true;
                buttons[i].Enabled = true;
                nextButton = buttons[i];
                i++;
            }
            if (hasBack)
            {

                buttons[i].Text = RentaZoResourceManager.Instance.GetString("Project.BilingualExport.BackButton.Label");
                buttons[i].Visible = true;
                buttons[i].Enabled = true;
                backButton = buttons[i];
                i++;
            }
            // Hides the slots left over. There are at most three roles, so the index never passes
            // the array.
            while (i < buttons.Length)
            {
                buttons[i].Visible = false;
                i++;
            }

        }

		/// <summary>
		/// Assembled on each read from the format control's options. It then adds the subfolder
		/// flag from the languages page and the target paths, which are null before the export is
		/// confirmed. For two-column RTF it also adds the values from the settings page.
		/// </summary>
		public BiLingualExportOption Options {
			get{
				BiLingualExportOption options = exportFormatControl.Options;
                options.CreateSubfoldersForEachLang = exportLanguagesControl.CreateSubfolderForEachLang;
                options.TargetFilePaths = targetFilePaths;
                if (options.ExportMode == ExportModeEnum.TwoColumnRTF)
                {
                    twoColumnRTFConfigControl.FillSettings(options);
                }

                return options;
			}
		}
      
        private void btnHelp_Click(object sender, EventArgs e) {
            // Opens the help topic for this dialog in the application help file.
            HelpHelper.ShowHelp(AppDefines.HelpFileName, "Export_bilingual_dialog.html");
        }
        
        private void btnVariable2_Click(object sender, EventArgs e) {
            handleButtonClick((Button)sender);
        }

        private void btnVariable1_Click(object sender, EventArgs e)
        {
            handleButtonClick((Button)sender);
        }

        private void btnVariable3_Click(object sender, EventArgs e)
        {
            handleButtonClick((Button)sender);
        }

        /// <summary>
        /// All three variable buttons route here. The role fields, not which button was clicked,
        /// decide the action.
        /// </summary>
        private void handleButtonClick(Button button)
        {
            if (button == backButton)
            {
                if (!allLangMode)
                {
                    // Outside all-languages mode only two-column RTF has Back, on page 2. Stepping
                    // by 2 returns to page 0 and passes over the languages page.
                    page -= 2;
                }
                else
                {
                    page--;
                }
                setButtonsTexts();
            }
            else if (button == nextButton)
            {
                if (!allLangMode)
                {
                    // Outside all-languages mode Next exists only on page 0 for two-column RTF, so
                    // page 0 jumps straight to page 2.
                    page += 2;
                }
                else
                {
                    page++;
                }
                setButtonsTexts();
            }
            else if (button == exportButton)
            {
                // The warning applies only to bilingual RTF with simple formatting when the source
                // or any target language is right-to-left. Choosing Cancel returns and keeps the
                // wizard open on the same page.
                if (exportFormatControl.Options.ExportMode == ExportModeEnum.BilingualRTF
                    && exportFormatControl.Options.BilingualRTFSimpleFormatting)
                {
                    if (LanguageData.IsRTL(sourceLangCode)
                        || exportableDocInfos.Find(di => LanguageData.IsRTL(di.TargetLangCode)) != null)
                    {
                        if (MessageBox.Show(this,
                            RentaZoResourceManager.Instance.GetString("Project.BilingualExport.RTFBilingRTFWarning.Text"),
                            RentaZoResourceManager.Instance.GetString("Project.BilingualExport.RTFBilingRTFWarning.Caption"),
                            MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) != DialogResult.OK)
                        {
                            return;
                        }
                    }
                }
                // The dialog closes with OK only once the paths are chosen. A false result, from a
                // cancelled dialog or unresolved conflicts, leaves the wizard open.
                if (this.prepareTargetFilePathsForBilinguals())
                {
                    this.DialogResult = DialogResult.OK;
                    this.Close();
                }
            }
        }

        //returns true when everything ok and filesnames are created
        //returns false when canceled
        bool prepareTargetFilePathsForBilinguals()
        {
            // The extension comes from the current Options, so it follows the chosen export mode.
            string ext = TranslationDocExportController.GetExtensionForBilingual(Options);

            // A single target file is used when there is one document, when XLIFF bundles several
            // documents, or when two-column RTF puts all documents into one RTF. The file is named
            // after the first document.
            if (exportableDocInfos.Count == 1
                //everything goes to one file
                || (Options != null
                        && Options.BilingualXLIFFIncludeMultipleDocs
                        && Options.ExportMode == ExportModeEnum.XLIFF)
                || (Options != null && Options.TwoColumnRTF_ExportAllDocToSingleRTF && Options.ExportMode == ExportModeEnum.TwoColumnRTF)
                )
            {
                //one file

                IExportableDocumentInfo doc = exportableDocInfos[0];


                string defTargetDir = DocumentDir.Instance.DocumentPath;

                string targetFileName = "";
                // For example, document "Manual" with target "de" gives "Manual_de." followed by
                // ext.
                targetFileName = doc.Name + "_" + doc.TargetLangCode + "." + ext;

                string path = getFileNameFromUser(defTargetDir, targetFileName);
                if (path != null)
                {
                    targetFilePaths = new string[1];
                    targetFilePaths[0] = path;
                    // Remembers the chosen folder as the default for later exports.
                    RentaZo.Common.Application.UserApplicationData.Instance.DocumentPath = System.IO.Path.GetDirectoryName(path);

                    return true;
                }
                else
                {
                    return false;
                }
            }
            else if (exportableDocInfos.Count > 1)
            {
                //multiple files

                FolderBrowserDialog folderDialog = new FolderBrowserDialog();
                // The folder dialog starts at the remembered document folder. That folder is
                // updated as soon as the user confirms, even if a later conflict dialog cancels
                // the export.
                folderDialog.SelectedPath = DocumentDir.Instance.DocumentPath;
                if (folderDialog.ShowDialog() == DialogResult.OK)
                {
                    DocumentDir.Instance.DocumentPath = folderDialog.SelectedPath;
                    FileAlreadyExistsForm afe;
                    RelativeExportPathProblemForm rep;


                    bool overwriteChecked = false;

                    if (Options.CreateSubfoldersForEachLang)
                    {
                        List<string> folders = new List<string>();
                        foreach (IExportableDocumentInfo eachI in exportableDocInfos)
                        {
                            // One entry per document, not per language, so the array stays aligned
                            // with exportableDocInfos. For example, chosen folder C:\Out with
                            // target "fr" gives C:\Out\fr.
                            folders.Add(System.IO.Path.Combine(folderDialog.SelectedPath, eachI.TargetLangCode));
                        }


                        afe = new FileAlreadyExistsForm(exportableDocInfos.ToArray(), Options.ExportMode, folders.ToArray(), true);
                        rep = new RelativeExportPathProblemForm(exportableDocInfos.ToArray(), Options.ExportMode, folders.ToArray(), true);
                    }
                    else
                    {
                        afe = new FileAlreadyExistsForm(exportableDocInfos.ToArray(), Options.ExportMode, folderDialog.SelectedPath);
                        rep = new RelativeExportPathProblemForm(exportableDocInfos.ToArray(), Options.ExportMode, folderDialog.SelectedPath);
                    }

                    // The try/finally disposes both forms on every return path, early cancels
                    // included.
                    try
                    {
                        // Only existing files shows the file-exists form. Only relative path
                        // problems shows the path form. Both shows the file-exists form and then
                        // the path form. Cancelling either form, or any unresolvable problem left
                        // afterwards, returns false.
                        if (afe.HasAlreadyExistsProblems && !rep.HasRelativePathProblems)
                        {
                            if (afe.ShowDialog() != DialogResult.OK)
                            {
                                return false;
                            }
                            else if (afe.HasUnresolvableProblems || rep.HasUnresolvableProblems)
                            {
                                return false;
                            }
                        }

                        if (!afe.HasAlreadyExistsProblems && rep.HasRelativePathProblems)
                        {
                            if (rep.ShowDialog() != DialogResult.OK)
                            {
                                return false;
                            }
                            else if (afe.HasUnresolvableProblems || rep.HasUnresolvableProblems)
                            {
                                return false;
                            }
                        }

                        if (afe.HasAlreadyExistsProblems && rep.HasRelativePathProblems)
                        {
                            if (afe.ShowDialog() != DialogResult.OK)
                            {
                                return false;
                            }

                            if (rep.ShowDialog() != DialogResult.OK)
                            {
                                return false;
                            }
                            else if (afe.HasUnresolvableProblems || rep.HasUnresolvableProblems)
                            {
                                return false;
                            }
                        }
                        // The overwrite choice from the file-exists form is handed to the path
                        // form when it builds its results.
                        if (afe.OverwriteChecked)
                        {
                            overwriteChecked = true;
                        }
                        //set properties
                        if (items != null)
                        {
                            // The file-exists form's documents and paths come first, then the path
                            // form's, so targetFilePaths[i] is the path of the i-th document. In
                            // this branch only items is rebuilt, by casting back to DocumentInfo,
                            // and exportableDocInfos keeps its earlier entries.
                            List<string> targetFilePathList = new List<string>();
                            IExportableDocumentInfo[] resultItems = afe.GetResultingDocInfos(out string[] afeFilePaths);
                            IExportableDocumentInfo[] resultItems2 = rep.GetResultingDocInfos(out string[] repFilePaths, overwriteChecked);
                            foreach (string x in afeFilePaths) { targetFilePathList.Add(x); }
                            foreach (string x in repFilePaths) { targetFilePathList.Add(x); }

                            targetFilePaths = targetFilePathList.ToArray();
                            items = new List<DocumentInfo>();
                            foreach (IExportableDocumentInfo x in resultItems) { items.Add((DocumentInfo)x); }
                            foreach (IExportableDocumentInfo x in resultItems2) { items.Add((DocumentInfo)x); }
                        }
                        else
                        {
                            List<string> targetFilePathList = new List<string>();
                            // Without items, exportableDocInfos itself is replaced by the combined
                            // results, in the same order as the paths.
                            this.exportableDocInfos = new List<IExportableDocumentInfo>(afe.GetResultingDocInfos(out string[] outputPaths));
                            List<IExportableDocumentInfo> resultItems2 = new List<IExportableDocumentInfo>(rep.GetResultingDocInfos(out string[] repFilePaths, overwriteChecked));
                            foreach (IExportableDocumentInfo eachDocInfo in resultItems2) { this.exportableDocInfos.Add(eachDocInfo); }

                            foreach (string x in outputPaths) { targetFilePathList.Add(x); }
                            foreach (string x in repFilePaths) { targetFilePathList.Add(x); }

                            this.targetFilePaths = targetFilePathList.ToArray();
                        }


                        return true;
                    }
                    finally
                    {
                        afe.Dispose();
                        rep.Dispose();
                    }
                }
                else
                {
                    return false;
                }
            }
            else
            {
                // With no documents there is nothing to export, so it returns false.
                return false;
            }
        }

        string getFileNameFromUser(string defTargetDir, string targetFileName)
        {
            // OverwritePrompt makes the user confirm replacing an existing file. RestoreDirectory
            // puts the process's current directory back after the dialog closes.
            SaveFileDialog saveDialog = new SaveFileDialog();

            saveDialog.InitialDirectory = defTargetDir;
            saveDialog.DefaultExt = System.IO.Path.GetExtension(targetFileName);
            saveDialog.FileName = System.IO.Path.GetFileName(targetFileName);
            saveDialog.CheckFileExists = false;
            saveDialog.CheckPathExists = false;
            saveDialog.RestoreDirectory = true;
            saveDialog.ShowHelp = false;
            saveDialog.DereferenceLinks = true;
            saveDialog.OverwritePrompt = true;

            // The extension without its dot: "Manual_de.xlf" gives ".xlf" and then "xlf". It is
            // used in the filter pattern and in some labels.
            string fileEnding = "*";
            if (targetFileName.Length > 1)
            {
                fileEnding = System.IO.Path.GetExtension(targetFileName);
                if (fileEnding.Length > 1)
                {
                    fileEnding = fileEnding.Substring(1); //remove '.' first char
                }
            }

            string title;
            // The label text depends on the mode. Three modes show a fixed pattern in the label,
            // while XLIFF and the fallback use fileEnding. The filter pattern itself always uses
            // fileEnding.
            if (this.Options.ExportMode == ExportModeEnum.RentaZoBilingual) // Extension==.mbd
            {
                title = RentaZoResourceManager.Instance.GetString("Project.RentaZoBilingualDocuments.FilterText") + " (*.mbd)";
            }
            else if (this.Options.ExportMode == ExportModeEnum.BilingualRTF) // Extension==.doc
            {
                title = RentaZoResourceManager.Instance.GetString("Project.BilingualRTFDocuments.FilterText") + " (*.doc)";
            }
            else if (this.Options.ExportMode == ExportModeEnum.XLIFF)
            {
				title = RentaZoResourceManager.Instance.GetString("Project.BilingualXLIFFDocuments.FilterText") + " (*." + fileEnding + ")";
			}
            else if (this.Options.ExportMode == ExportModeEnum.TwoColumnRTF)
            {
                title = RentaZoResourceManager.Instance.GetString("Project.TwoColumnRTF.FileType") + " (*.rtf)";
            }
            else
            {
				title = fileEnding.ToUpper(CultureInfo.InvariantCulture) + " Files (*." + fileEnding + ")";
			}

            // For example, the fallback with fileEnding "txt" gives "TXT Files (*.txt)|*.txt".
            saveDialog.Filter = title + "|*." + fileEnding;

            // Null means the user cancelled, and prepareTargetFilePathsForBilinguals turns that
            // into false.
            if (saveDialog.ShowDialog() != DialogResult.OK)
            {
                return null;
            }
            return saveDialog.FileName;

        }
        /// <summary>
        /// Null when the form was built from an IExportableDocumentInfo list. After a folder export
        /// it holds the resulting documents in path order.
        /// </summary>
        public List<DocumentInfo> Items { get { return items; } }

        /// <summary>
        /// After a folder export from the IExportableDocumentInfo constructor, this holds the
        /// resulting documents in the same order as the target paths.
        /// </summary>
        public List<IExportableDocumentInfo> ExportableDocumentInfos { get { return exportableDocInfos; } }
        #region Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing ) {
            if( disposing && components != null ) {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Cancel has DialogResult Cancel, so clicking it closes the modal dialog without a
        /// handler. The variable buttons get no text here because setButtonsTexts fills them in
        /// OnLoad.
        /// </summary>
        private void InitializeComponent() {
            this.pnlPage = new System.Windows.Forms.Panel();
            this.btnVariable1 = new System.Windows.Forms.Button();
            this.btnVariable2 = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.horizontalLine = new HorizontalLine();
            this.wizardHeader = new RentaZo.Common.WizardHeader();
            this.btnHelp = new System.Windows.Forms.Button();
            this.btnVariable3 = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // pnlPage
            // 
            this.pnlPage.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlPage.Location = new System.Drawing.Point(12, 68);
            this.pnlPage.Name = "pnlPage";
            this.pnlPage.Size = new System.Drawing.Size(479, 249);
            this.pnlPage.TabIndex = 27;
            // 
            // btnVariable1
            // 
            this.btnVariable1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnVariable1.Location = new System.Drawing.Point(70, 336);
            this.btnVariable1.Name = "btnVariable1";
            this.btnVariable1.Size = new System.Drawing.Size(82, 23);
            this.btnVariable1.TabIndex = 24;
            this.btnVariable1.UseVisualStyleBackColor = true;
            this.btnVariable1.Click += new System.EventHandler(this.btnVariable1_Click);
            // 
            // btnVariable2
            // 
            this.btnVariable2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnVariable2.Location = new System.Drawing.Point(155, 336);
            this.btnVariable2.Name = "btnVariable2";
            this.btnVariable2.Size = new System.Drawing.Size(82, 23);
            this.btnVariable2.TabIndex = 22;
            this.btnVariable2.UseVisualStyleBackColor = true;
            this.btnVariable2.Click += new System.EventHandler(this.btnVariable2_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(325, 336);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(82, 23);
            this.btnCancel.TabIndex = 26;
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // horizontalLine
            // 
            this.horizontalLine.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.horizontalLine.Location = new System.Drawing.Point(0, 324);
            this.horizontalLine.Name = "horizontalLine";
            this.horizontalLine.Size = new System.Drawing.Size(504, 8);
            this.horizontalLine.TabIndex = 25;
            // 
            // wizardHeader
            // 
            this.wizardHeader.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(253)))), ((int)(((byte)(254)))), ((int)(((byte)(240)))));
            this.wizardHeader.Dock = System.Windows.Forms.DockStyle.Top;
            this.wizardHeader.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.wizardHeader.Location = new System.Drawing.Point(0, 0);
            this.wizardHeader.Name = "wizardHeader";
            this.wizardHeader.Size = new System.Drawing.Size(500, 60);
            this.wizardHeader.TabIndex = 23;
            // 
            // btnHelp
            // 
            this.btnHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnHelp.Location = new System.Drawing.Point(410, 336);
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.Size = new System.Drawing.Size(82, 23);
            this.btnHelp.TabIndex = 28;
            this.btnHelp.Text = "&Help";
            this.btnHelp.UseVisualStyleBackColor = true;
            this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
            // 
            // btnVariable3
            // 
            this.btnVariable3.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnVariable3.Location = new System.Drawing.Point(240, 336);
            this.btnVariable3.Name = "btnVariable3";
            this.btnVariable3.Size = new System.Drawing.Size(82, 23);
            this.btnVariable3.TabIndex = 29;
            this.btnVariable3.UseVisualStyleBackColor = true;
            this.btnVariable3.Click += new System.EventHandler(this.btnVariable3_Click);
            // 
            // BiLingualExportOptionForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(500, 368);
            this.Controls.Add(this.btnVariable3);
            this.Controls.Add(this.btnHelp);
            this.Controls.Add(this.pnlPage);
            this.Controls.Add(this.btnVariable1);
            this.Controls.Add(this.btnVariable2);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.horizontalLine);
            this.Controls.Add(this.wizardHeader);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "BiLingualExportOptionForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Bilingual export wizard";
            this.ResumeLayout(false);

        }
        #endregion
        #endregion
    }
}
