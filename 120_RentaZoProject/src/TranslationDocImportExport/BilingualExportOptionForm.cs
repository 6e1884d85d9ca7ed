/*
 * Runs a wizard dialog that collects bilingual export settings over up to three pages hosted in
 * one panel: the format choice, the per-language file naming, and the layout options for
 * two-column RTF or table DOCX. The page index decides which child control is visible and which of
 * three reusable buttons act as Export, Next and Back. When every document shares one target
 * language, the naming page is skipped by stepping the page by two. On Export the merged options
 * are serialized to an XML preferences file, whose path is also handed to the child controls, and
 * the dialog closes with OK so the caller can read Options.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Reflection;

using RentaZo.Controls;
using RentaZo.CoreStructures;
using RentaZo.Addins.Common.Utils;
using RentaZo.Controls.EditBox;
using RentaZo.Controls.CommonControls;
using RentaZo.Utils.Gui.CommonControls;
using RentaZo.Common;
using RentaZo.Project.Logic;
using RentaZo.Common.Job;
using RentaZo.Languages;

namespace RentaZo.Project.TranslationDocImportExport
{
    public class BilingualExportOptionForm : Form
    {
        /// <summary>
        /// Preferences file under the roaming application data folder; the same path goes to the
        /// format and layout controls and receives the merged Options on Export.
        /// </summary>
        private static string configFilePath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\" + AppDefines.ClientAppDirName + @"\Preferences-bilingexport.xml";
        
        private IContainer components;
        private Panel pnlPage;
        private Button btnVariable1;
        private Button btnVariable2;
        private Button btnCancel;
        private RentaZoWizardHeader wizardHeader;
        private HorizontalLine horizontalLine;
        /// <summary>
        /// True when the exportable documents carry more than one distinct target language code;
        /// only then is the file naming page shown.
        /// </summary>
        public bool multiLangMode = false;
        private BilingualExportFormatControl exportFormatControl;
        private BilingualExportLanguagesControl exportLanguagesControl;
        private TwoColumnRTFExportConfigControl twoColumnRTFConfigControl;
        private TableDocxExportConfigControl tableDocxExportConfigControl;
        /// <summary>
        /// Current wizard page: 0 is the format choice, 1 the file naming page, 2 the
        /// format-specific layout page; setButtonsTexts throws for anything else.
        /// </summary>
        private int page = 0;
        /// <summary>
        /// Role of each variable button for the current page; a null role is not offered, and
        /// handleButtonClick matches clicks against these references.
        /// </summary>
        private Button nextButton = null;
        private Button backButton = null;
        private Button exportButton = null;
        private string sourceLangCode;
        private IEnumerable<RentaZo.CoreStructures.DocumentInfo> exportableDocInfos;
        private bool isLocalCopyProject;
        private string projectDirectory;
        private Button btnHelp;
        private Button btnVariable3;


        /// <summary>
        /// Targets with codes de, de and fr give two distinct codes, so multiLangMode becomes true
        /// and the naming page is shown.
        /// </summary>
        public BilingualExportOptionForm(string projectSourceLandCode, string projectDirectory, IEnumerable<RentaZo.CoreStructures.DocumentInfo> exportableDocInfos, bool isLocalCopyProject)
        {
            InitializeComponent();
            // Localization needs the controls, so it must follow InitializeComponent.
            RentaZo.Controls.ControlLocalizer.Instance.SetAllTexts(
                System.Reflection.Assembly.GetExecutingAssembly(), this);

            this.isLocalCopyProject = isLocalCopyProject;
            this.exportableDocInfos = exportableDocInfos;
            this.sourceLangCode = projectSourceLandCode;
            multiLangMode = exportableDocInfos.Select(d => d.TargetLangCode).Distinct().Count() > 1;
            this.projectDirectory = projectDirectory;
        }

        /// <summary>
        /// The page controls are created here, so ExportMode and Options throw a
        /// NullReferenceException if used before the form has loaded.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            exportFormatControl = new BilingualExportFormatControl(configFilePath);
            exportFormatControl.Configure(exportableDocInfos, !isLocalCopyProject, projectDirectory);
            exportFormatControl.SelectedFormatChanged += new EventHandler(exportFormatControl_SelectedFormatChanged);
            pnlPage.Controls.Add(exportFormatControl);
            exportFormatControl.Dock = DockStyle.Fill;

            exportLanguagesControl = new BilingualExportLanguagesControl();
            exportLanguagesControl.Visible = false;
            pnlPage.Controls.Add(exportLanguagesControl);
            exportLanguagesControl.Dock = DockStyle.Fill;

            twoColumnRTFConfigControl = new TwoColumnRTFExportConfigControl(configFilePath);
            // The layout controls are told whether more than one document is exported.
            twoColumnRTFConfigControl.MultipleDocsExported = exportableDocInfos.Count() > 1;
            twoColumnRTFConfigControl.Visible = false;
            pnlPage.Controls.Add(twoColumnRTFConfigControl);
            twoColumnRTFConfigControl.Dock = DockStyle.Fill;

            tableDocxExportConfigControl = new TableDocxExportConfigControl(configFilePath);
            tableDocxExportConfigControl.MultipleDocsExported = exportableDocInfos.Count() > 1;
            tableDocxExportConfigControl.Visible = false;
            pnlPage.Controls.Add(tableDocxExportConfigControl);
            tableDocxExportConfigControl.Dock = DockStyle.Fill;

            wizardHeader.PageTitle = RentaZoResourceManager.Instance.GetString("Project.BilingualExport.WizardHeader.PageTitle");
            // Must run last: it reads ExportMode from the format control and sets the visibility
            // of all four page controls, leaving only the format page visible.
            setButtonsTexts();
        }

        /// <summary>
        /// The page count depends on the format, so the buttons are rebuilt first; the example
        /// extension then defaults to rtf and becomes xliff, doc or docx for XLIFF, BilingualRTF or
        /// TableDocx.
        /// </summary>
        void exportFormatControl_SelectedFormatChanged(object sender, EventArgs e)
        {
            setButtonsTexts();

            string ext = "rtf";
            if (this.ExportMode == BilingualExportModes.XLIFF)
                ext = "xliff";
            if (this.ExportMode == BilingualExportModes.BilingualRTF)
                ext = "doc";
            if (this.ExportMode == BilingualExportModes.TableDocx)
                ext = "docx";

            this.exportLanguagesControl.SetExtensionInExamples(ext);
        }

        private void setButtonsTexts()
        {
            // One language: TwoColumnRTF and TableDocx offer Next with Export on page 0 and Export
            // with Back on page 2; other formats have one page with Export only.
            if (!multiLangMode)
            {
                if (ExportMode == BilingualExportModes.TwoColumnRTF || ExportMode == BilingualExportModes.TableDocx)
                    setVariableButtons(this.page == 0, true, this.page == 2);
                else
                    setVariableButtons(false, true, false);
            }
            else
            {
                // Several languages: TwoColumnRTF and TableDocx give Next on page 0, Next, Export
                // and Back on page 1, and Export with Back on page 2; other formats give Next,
                // then Export with Back.
                if (ExportMode == BilingualExportModes.TwoColumnRTF || ExportMode == BilingualExportModes.TableDocx)
                    setVariableButtons(this.page < 2, this.page >= 1, this.page > 0);
                else
                    setVariableButtons(this.page == 0, this.page == 1, this.page == 1);
            }

            // The header is reset on every call so messages from the previous page do not linger;
            // page 2 then overrides the title.
            wizardHeader.PageTitle = RentaZoResourceManager.Instance.GetString("Project.BilingualExport.WizardHeader.PageTitle");
            wizardHeader.PageMessage1 = "";
            wizardHeader.PageMessage2 = "";

            if (this.page == 0)
            {
                wizardHeader.PageMessage1 = RentaZoResourceManager.Instance.GetString("Project.BilingualExport.WizardHeader.FirstPage.PageMessage");

                this.exportFormatControl.Visible = true;
                this.exportLanguagesControl.Visible = false;
                this.twoColumnRTFConfigControl.Visible = false;
                this.tableDocxExportConfigControl.Visible = false;
            }
            else if (this.page == 1)
            {
                wizardHeader.PageMessage1 = RentaZoResourceManager.Instance.GetString("Project.BilingualExport.WizardHeader.SecondPage.PageMessage1");
                wizardHeader.PageMessage2 = RentaZoResourceManager.Instance.GetString("Project.BilingualExport.WizardHeader.SecondPage.PageMessage2");

                this.exportFormatControl.Visible = false;
                this.exportLanguagesControl.Visible = true;
                this.twoColumnRTFConfigControl.Visible = false;
                this.tableDocxExportConfigControl.Visible = false;
            }
            else if (this.page == 2)
            {
                // Next is offered toward page 2 only for TwoColumnRTF and TableDocx, so one of the
                // two layout controls below is shown.
                this.exportFormatControl.Visible = false;
                this.exportLanguagesControl.Visible = false;
                this.twoColumnRTFConfigControl.Visible = false;
                this.tableDocxExportConfigControl.Visible = false;
                if (ExportMode == BilingualExportModes.TwoColumnRTF)
                {
                    wizardHeader.PageTitle = RentaZoResourceManager.Instance.GetString("Project.BilingualExport.WizardHeader.MultiColRTF.PageTitle");
                    wizardHeader.PageMessage1 = RentaZoResourceManager.Instance.GetString("Project.BilingualExport.WizardHeader.MultiColRTF.PageMessage");
                    this.twoColumnRTFConfigControl.Visible = true;
                }
                else if (ExportMode == BilingualExportModes.TableDocx)
                {
                    wizardHeader.PageTitle = RentaZoResourceManager.Instance.GetString("Project.BilingualExport.WizardHeader.TableDOCX.PageTitle");
                    wizardHeader.PageMessage1 = RentaZoResourceManager.Instance.GetString("Project.BilingualExport.WizardHeader.TableDOCX.PageMessage");
                    this.tableDocxExportConfigControl.Visible = true;
                }
            }
            else
                throw new ApplicationException("no page");
        }

        /// <summary>
        /// Roles fill btnVariable3, btnVariable2 and btnVariable1 in turn, so Export sits rightmost
        /// beside Cancel; with Export and Back, btnVariable3 exports, btnVariable2 goes back and
        /// btnVariable1 is hidden.
        /// </summary>
        public void setVariableButtons(bool hasNext, bool hasExport, bool hasBack)
        {
            Button[] buttons = new Button[] { btnVariable3, btnVariable2, btnVariable1 };
            // Clearing the roles first keeps a role that is no longer offered from matching a
            // click.
            this.backButton = this.exportButton = this.nextButton = null;

            int buttonIndex = 0;
            if (hasExport)
            {
                buttons[buttonIndex].Text = RentaZoResourceManager.Instance.GetString("Project.BilingualExport.ExportButton.Label");
                buttons[buttonIndex].Visible = true;
                buttons[buttonIndex].Enabled = true;
                exportButton = buttons[buttonIndex];
                buttonIndex++;
            }
            if (hasNext)
            {
                buttons[buttonIndex].Text = RentaZoResourceManager.Instance.GetString("Project.BilingualExport.NextButton.Label");
                buttons[buttonIndex].Visible = true;
                buttons[buttonIndex].Enabled = true;
                nextButton = buttons[buttonIndex];
                buttonIndex++;
            }
            if (hasBack)
            {
                buttons[buttonIndex].Text = RentaZoResourceManager.Instance.GetString("Project.BilingualExport.BackButton.Label");
                buttons[buttonIndex].Visible = true;
                buttons[buttonIndex].Enabled = true;
                backButton = buttons[buttonIndex];
                buttonIndex++;
            }
            // Leftover buttons are hidden; their old text stays but is not visible.
            while (buttonIndex < buttons.Length)
            {
                buttons[buttonIndex].Visible = false;
                buttonIndex++;
            }
        }

        private void btnHelp_Click(object sender, EventArgs e)
        {
            HelpHelper.ShowHelp("Bilingual-export-wizard.html");
        }

        /// <summary>
        /// All three buttons route to handleButtonClick, which acts on the role the button holds
        /// now, not on which button it is.
        /// </summary>
        private void btnVariable2_Click(object sender, EventArgs e)
        {
            this.handleButtonClick((Button)sender);
        }

        private void btnVariable1_Click(object sender, EventArgs e)
        {
            this.handleButtonClick((Button)sender);
        }

        private void btnVariable3_Click(object sender, EventArgs e)
        {
            this.handleButtonClick((Button)sender);
        }

        private void handleButtonClick(Button button)
        {
            if (button == backButton)
            {
                // With one language the page moves between 0 and 2, skipping the naming page;
                // otherwise it moves by one.
                if (!multiLangMode)
                    this.page -= 2;
                else
                    this.page--;
                setButtonsTexts();
            }
            else if (button == nextButton)
            {
                if (!multiLangMode)
                    this.page += 2;
                else
                    this.page++;
                setButtonsTexts();
            }
            else if (button == exportButton)
            {
                // A warning is shown only for BilingualRTF with simple formatting when the source
                // or any target language is right-to-left.
                if (this.ExportMode == BilingualExportModes.BilingualRTF && Options.BilingualRtf.SimpleFormatting)
                {
                    if (LanguageData.IsRTL(this.sourceLangCode) ||
                        exportableDocInfos.Any(di => LanguageData.IsRTL(di.TargetLangCode)))
                    {
                        if(MessageBox.Show(this,
                            RentaZoResourceManager.Instance.GetString("Project.BilingualExport.RTFBilingRTFWarning.Text"),
                            RentaZoResourceManager.Instance.GetString("Project.BilingualExport.RTFBilingRTFWarning.Caption"),
                            MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) != DialogResult.OK)
                        {
                            // Cancelling the warning leaves the dialog open and writes no
                            // preferences.
                            return;
                        }
                    }
                }

                // Preferences are saved only on Export; Cancel closes through its DialogResult
                // without writing them.
                SerializationHelper.SerializeXML(this.Options, configFilePath);

                this.DialogResult = DialogResult.OK;
                this.Close();
            }
        }

        /// <summary>
        /// Takes the format control's options and overwrites the naming and both layout settings
        /// from the other controls, whether or not their pages were shown.
        /// </summary>
        public BilingualExportOption Options
        {
            get 
            {
                BilingualExportOption res = exportFormatControl.Options;
                res.FileNaming = exportLanguagesControl.FileNamingPolicy;
                res.TwoColumnRtf = twoColumnRTFConfigControl.Options;
                res.TableDocx = tableDocxExportConfigControl.Options;
                return res;
            }
        }

        private BilingualExportModes ExportMode
        {
            get { return exportFormatControl.ExportMode; }
        }

        #region Windows
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// The three variable buttons get no text here; setVariableButtons sets their text and
        /// visibility for each page.
        /// </summary>
        private void InitializeComponent()
        {
            this.pnlPage = new System.Windows.Forms.Panel();
            this.btnVariable1 = new System.Windows.Forms.Button();
            this.btnVariable2 = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.horizontalLine = new RentaZo.Utils.Gui.CommonControls.HorizontalLine();
            this.wizardHeader = new RentaZo.Controls.CommonControls.RentaZoWizardHeader();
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
            this.pnlPage.Size = new System.Drawing.Size(479, 260);
            this.pnlPage.TabIndex = 27;
            // 
            // btnVariable1
            // 
            this.btnVariable1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right))); 
            this.btnVariable1.Location = new System.Drawing.Point(70, 347);
            this.btnVariable1.Name = "btnVariable1";
            this.btnVariable1.Size = new System.Drawing.Size(82, 23);
            this.btnVariable1.TabIndex = 24;
            this.btnVariable1.UseVisualStyleBackColor = true;
            this.btnVariable1.Click += new System.EventHandler(this.btnVariable1_Click);
            // 
            // btnVariable2
            // 
            this.btnVariable2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right))); 
            this.btnVariable2.Location = new System.Drawing.Point(155, 347);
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
            this.btnCancel.Location = new System.Drawing.Point(325, 347);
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
            this.horizontalLine.Location = new System.Drawing.Point(0, 335);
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
            this.btnHelp.Location = new System.Drawing.Point(410, 347);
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
            this.btnVariable3.Location = new System.Drawing.Point(240, 347);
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
            this.ClientSize = new System.Drawing.Size(500, 379);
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
