/*
 * A dialog that runs a tracked changes analysis over a chosen scope, shows the report in a browser
 * control and can export it as HTML. The constructor loads the saved options and shows their two
 * tag weights. ConfigureForLocalProject must be called before Calculate; without a project, runJob
 * returns and nothing new is computed. Calculate clamps the typed weights and saves them into the
 * options. It then runs the job with a progress form, wraps any result in a handler, builds a
 * temporary HTML file and displays it, and enables Export. Export copies that report to a path the
 * user picks.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Bridarix.Utils;
using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.Common.Telemetry.AppInsights;
using RentaZo.Controls;
using RentaZo.Controls.Job;
using RentaZo.Project.LogicAndData.Statistics;
using RentaZo.Project.ProjectOperations.TrackedChangesAnalysis;
using RentaZo.Project.Telemetry;
using Microsoft.Extensions.DependencyInjection;
using DesignHelper = RentaZo.Common.DesignHelper;

namespace RentaZo.Project.Dialogs
{
    public class TrackedChangesAnalysisReportForm : Form
    {
        /// <summary>
        /// Loaded from preferences in the constructor and updated from the text boxes before each
        /// run.
        /// </summary>
        private TrackedChangesAnalysisOptions options;
        private ProjectDocument projectDocument;
        /// <summary>
        /// Holds the last successful result; it is set to null when a run yields no result.
        /// </summary>
        private TrackedChangesAnalysisResultHandler resultHandler;

        private System.ComponentModel.IContainer components;
        private GroupBox gbScope;
        private ScopeSelectionControl scopeSelectionControl1;
        private GroupBox gbTagMashup;
        private TextBox txtTagWeightForCharacters;
        private Label lblTagWeightForCharacters;
        private Label label1;
        private TextBox txtTagWeightForWords;
        private Label lblTagWeightForWords;
        private Button btnCalculate;
        private Button btnExport;
        private Button btnClose;
        private Button btnHelp;
        private WebBrowser resultBrowser;
        private Panel pnlBrowser;

        public TrackedChangesAnalysisReportForm()
        {
            this.InitializeComponent();
            ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);

            // Options must be loaded first because refreshUi reads them.
            this.loadOptions();
            this.refreshUi();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Skipped in the designer, where the resizing below is not wanted.
            if (DesignHelper.IsDesigning())
                return;

            // Runs after base.OnLoad so that it measures the form and group box at their laid-out
            // sizes.
            this.fixDpiIssue();
        }

        public void ConfigureForLocalProject(ProjectDocument projectDocument)
        {
            this.projectDocument = projectDocument;
        }

        private void btnCalculate_Click(object sender, EventArgs e)
        {
            // The options are updated before they are saved, so the stored preferences hold the
            // clamped values. runJob must finish before showResults, which uses the handler it
            // sets.
            this.updateOptions();
            this.saveOptions();

            this.runJob();
            this.showResults();
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void btnExport_Click(object sender, EventArgs e)
        {
            if (this.resultHandler == null)
                return;

            // Null means the user cancelled the save dialog.
            string filePath = this.askForExportPath();
            if (filePath == null)
                return;
            resultHandler.ExportHtml(filePath);
        }

        private void btnHelp_Click(object sender, EventArgs e)
        {
            HelpHelper.ShowHelp("tracked-changes-analysis-report.html");
        }

        private void txtTagWeightForCharacters_Leave(object sender, EventArgs e)
        {
            this.parseTagWeight(this.txtTagWeightForCharacters);
        }

        private void txtTagWeightForWords_Leave(object sender, EventArgs e)
        {
            this.parseTagWeight(this.txtTagWeightForWords);
        }

        private void runJob()
        {
            // If no project is set, the handler keeps any earlier result, so showResults shows the
            // previous report again.
            if (this.projectDocument == null)
                return;
            if (this.options == null)
                return;

            var job = new TrackedChangesAnalysisClientJob(this.projectDocument, this.scopeSelectionControl1.Scope, this.options);
            // The result is read right after this call, so the code relies on the job having
            // finished when it returns.
            ClientJobExecuter.ExecuteWithProgressForm(job, this);

            // A missing result, or one of another type, clears the handler and disables Export.
            var result = (job as JobBase).Result as TrackedChangesAnalysisResult;
            if (result != null)
            {
                this.resultHandler = new TrackedChangesAnalysisResultHandler(result);
            }
            else
            {
                this.resultHandler = null;
                this.btnExport.Enabled = false;
            }

            // The telemetry event is sent after every run that gets this far, whether or not it
            // produced a result.
            IRentazoTelemetryLogger telemetryLogger = MSDependencyContainer.Instance.ServiceProvider.GetService<IRentazoTelemetryLogger>();
            telemetryLogger.TrackEvent(new CreateChangeTrackedAnalysisReportEvent
            {
                FromLocalCopy = this.projectDocument.IsLocalCopyProject
            });
        }

        private void showResults()
        {
            if (this.resultHandler == null)
                return;

            this.resultHandler.BuildHtml();

            if (File.Exists(this.resultHandler.TemporaryHtmlPath))
            {
                this.resultBrowser.Navigate(this.resultHandler.TemporaryHtmlPath);
                this.btnExport.Enabled = true;
            }
        }

        private string askForExportPath()
        {
            using (var saveFileDialog = new SaveFileDialog())
            {
                saveFileDialog.DefaultExt = ".html";
                saveFileDialog.Filter = string.Format(RentaZoResourceManager.Instance.GetString("Statistics.Export.SaveAsHTML"), "(*.html)|*.html");
                // The template gets the project name and a timestamp to the minute in the
                // "yyyy-MM-dd.HH.mm" pattern.
                saveFileDialog.FileName = string.Format(RentaZoResourceManager.Instance.GetString("StatisticsExportForm.SaveFileDialog.FileNameTemplate"), this.getProjectName(), DateTime.Now.ToString("yyyy-MM-dd.HH.mm"));

                if (saveFileDialog.ShowDialog() == DialogResult.OK)
                {
                    return saveFileDialog.FileName;
                }
            }

            return null;
        }

        private void loadOptions()
        {
            this.options = TrackedChangesAnalysisPreferences.Load();
        }

        private void refreshUi()
        {
            // Values are shown with two decimals, so 0.5 becomes "0.50".
            this.txtTagWeightForCharacters.Text = this.options.TagWeightForChars.ToString("F2");
            this.txtTagWeightForWords.Text = this.options.TagWeightForWords.ToString("F2");
        }

        private void updateOptions()
        {
            // These two settings are fixed on every run and are not taken from the UI.
            this.options.AreLockedRowsIncluded = false;
            this.options.AreWhitespacesIncluded = true;
            this.parseTagWeight(this.txtTagWeightForCharacters);
            this.parseTagWeight(this.txtTagWeightForWords);
            this.options.TagWeightForChars = Convert.ToDouble(this.txtTagWeightForCharacters.Text);
            this.options.TagWeightForWords = Convert.ToDouble(this.txtTagWeightForWords.Text);
        }

        private void saveOptions()
        {
            TrackedChangesAnalysisPreferences.Save(this.options);
        }

        private void parseTagWeight(TextBox textBox)
        {
            // A failed TryParse leaves 0, so the text becomes "0.00". Other inputs are clamped to
            // the range 0 to 9.99 and rounded to two decimals: "-3" gives "0.00", "12" gives
            // "9.99" and "1.234" gives "1.23".
            double rawWidth = 0;
            bool parseSucceeded = double.TryParse(textBox.Text, out rawWidth);
            if (parseSucceeded == true)
            {
                if (rawWidth < 0)
                    rawWidth = 0;
                else if (rawWidth > 9.99)
                    rawWidth = 9.99;
            }

            textBox.Text = rawWidth.ToString("F2");
        }

        private void fixDpiIssue()
        {
            // Fix a DPI issue. While at it, let's fix another one, too: do not let the user really make the form too small.
            this.MinimumSize = this.Size;

            // Adjust the width of the control: the parent container is rendered on different size at different high DPI settings.
            int scopeSelectionControlWidth = this.gbScope.DisplayRectangle.Width - (this.scopeSelectionControl1.Left - this.gbScope.DisplayRectangle.Left);
            // The height is computed the same way as the width: the space from the control's top
            // offset to the bottom of the group box's display area.
            int scopeSelectionControlHeight = this.gbScope.DisplayRectangle.Height - (this.scopeSelectionControl1.Top - this.gbScope.DisplayRectangle.Top);
            this.scopeSelectionControl1.Size = new System.Drawing.Size(scopeSelectionControlWidth, scopeSelectionControlHeight);
        }

        /// <summary>
        /// Returns an empty name when no project is set, so the export file name template still
        /// formats.
        /// </summary>
        private string getProjectName()
        {
            if (this.projectDocument != null)
                return this.projectDocument.ProjectName;
            else
                return string.Empty;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.gbScope = new GroupBox();
            this.gbTagMashup = new GroupBox();
            this.txtTagWeightForCharacters = new TextBox();
            this.lblTagWeightForCharacters = new Label();
            this.label1 = new Label();
            this.txtTagWeightForWords = new TextBox();
            this.lblTagWeightForWords = new Label();
            this.btnCalculate = new Button();
            this.btnExport = new Button();
            this.btnClose = new Button();
            this.btnHelp = new Button();
            this.resultBrowser = new WebBrowser();
            this.pnlBrowser = new Panel();
            this.scopeSelectionControl1 = new ScopeSelectionControl();
            this.gbScope.SuspendLayout();
            this.gbTagMashup.SuspendLayout();
            this.pnlBrowser.SuspendLayout();
            this.SuspendLayout();
            // 
            // gbScope
            // 
            this.gbScope.Controls.Add(this.scopeSelectionControl1);
            this.gbScope.Location = new System.Drawing.Point(8, 8);
            this.gbScope.Name = "gbScope";
            this.gbScope.Size = new System.Drawing.Size(392, 128);
            this.gbScope.TabIndex = 1;
            this.gbScope.TabStop = false;
            this.gbScope.Text = "Scope";
            // 
            // gbTagMashup
            // 
            this.gbTagMashup.Controls.Add(this.txtTagWeightForCharacters);
            this.gbTagMashup.Controls.Add(this.lblTagWeightForCharacters);
            this.gbTagMashup.Controls.Add(this.label1);
            this.gbTagMashup.Controls.Add(this.txtTagWeightForWords);
            this.gbTagMashup.Controls.Add(this.lblTagWeightForWords);
            this.gbTagMashup.Location = new System.Drawing.Point(406, 8);
            this.gbTagMashup.Name = "gbTagMashup";
            this.gbTagMashup.Size = new System.Drawing.Size(190, 128);
            this.gbTagMashup.TabIndex = 5;
            this.gbTagMashup.TabStop = false;
            this.gbTagMashup.Text = "Tags in word and character counts";
            // 
            // txtTagWeightForCharacters
            // 
            this.txtTagWeightForCharacters.Location = new System.Drawing.Point(33, 84);
            this.txtTagWeightForCharacters.Name = "txtTagWeightForCharacters";
            this.txtTagWeightForCharacters.Size = new System.Drawing.Size(36, 20);
            this.txtTagWeightForCharacters.TabIndex = 6;
            this.txtTagWeightForCharacters.Text = "0.00";
            this.txtTagWeightForCharacters.Leave += new EventHandler(this.txtTagWeightForCharacters_Leave);
            // 
            // lblTagWeightForCharacters
            // 
            this.lblTagWeightForCharacters.Location = new System.Drawing.Point(75, 87);
            this.lblTagWeightForCharacters.Name = "lblTagWeightForCharacters";
            this.lblTagWeightForCharacters.Size = new System.Drawing.Size(88, 20);
            this.lblTagWeightForCharacters.TabIndex = 7;
            this.lblTagWeightForCharacters.Text = "character(s)";
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(18, 29);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(155, 20);
            this.label1.TabIndex = 3;
            this.label1.Text = "Tag &weight";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // txtTagWeightForWords
            // 
            this.txtTagWeightForWords.Location = new System.Drawing.Point(33, 58);
            this.txtTagWeightForWords.Name = "txtTagWeightForWords";
            this.txtTagWeightForWords.Size = new System.Drawing.Size(36, 20);
            this.txtTagWeightForWords.TabIndex = 4;
            this.txtTagWeightForWords.Text = "0.00";
            this.txtTagWeightForWords.Leave += new EventHandler(this.txtTagWeightForWords_Leave);
            // 
            // lblTagWeightForWords
            // 
            this.lblTagWeightForWords.Location = new System.Drawing.Point(75, 61);
            this.lblTagWeightForWords.Name = "lblTagWeightForWords";
            this.lblTagWeightForWords.Size = new System.Drawing.Size(60, 20);
            this.lblTagWeightForWords.TabIndex = 5;
            this.lblTagWeightForWords.Text = "word";
            // 
            // btnCalculate
            // 
            this.btnCalculate.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btnCalculate.Location = new System.Drawing.Point(660, 8);
            this.btnCalculate.Name = "btnCalculate";
            this.btnCalculate.Size = new System.Drawing.Size(136, 23);
            this.btnCalculate.TabIndex = 6;
            this.btnCalculate.Text = "Calculate";
            this.btnCalculate.UseVisualStyleBackColor = true;
            this.btnCalculate.Click += new EventHandler(this.btnCalculate_Click);
            // 
            // btnExport
            // 
            this.btnExport.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btnExport.Enabled = false;
            this.btnExport.Location = new System.Drawing.Point(660, 37);
            this.btnExport.Name = "btnExport";
            this.btnExport.Size = new System.Drawing.Size(135, 23);
            this.btnExport.TabIndex = 7;
            this.btnExport.Text = "Export";
            this.btnExport.UseVisualStyleBackColor = true;
            this.btnExport.Click += new EventHandler(this.btnExport_Click);
            // 
            // btnClose
            // 
            this.btnClose.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btnClose.DialogResult = DialogResult.Cancel;
            this.btnClose.Location = new System.Drawing.Point(660, 84);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(135, 23);
            this.btnClose.TabIndex = 8;
            this.btnClose.Text = "Close";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new EventHandler(this.btnClose_Click);
            // 
            // btnHelp
            // 
            this.btnHelp.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btnHelp.DialogResult = DialogResult.None;
            this.btnHelp.Location = new System.Drawing.Point(660, 113);
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.Size = new System.Drawing.Size(135, 23);
            this.btnHelp.TabIndex = 9;
            this.btnHelp.Text = "Help";
            this.btnHelp.UseVisualStyleBackColor = true;
            this.btnHelp.Click += new EventHandler(this.btnHelp_Click);
            // 
            // resultBrowser
            // 
            this.resultBrowser.Dock = DockStyle.Fill;
            this.resultBrowser.Location = new System.Drawing.Point(0, 0);
            this.resultBrowser.MinimumSize = new System.Drawing.Size(20, 20);
            this.resultBrowser.Name = "resultBrowser";
            this.resultBrowser.Size = new System.Drawing.Size(783, 403);
            this.resultBrowser.TabIndex = 10;
            // 
            // pnlBrowser
            // 
            this.pnlBrowser.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.pnlBrowser.BorderStyle = BorderStyle.Fixed3D;
            this.pnlBrowser.Controls.Add(this.resultBrowser);
            this.pnlBrowser.Location = new System.Drawing.Point(8, 145);
            this.pnlBrowser.Name = "pnlBrowser";
            this.pnlBrowser.Size = new System.Drawing.Size(787, 407);
            this.pnlBrowser.TabIndex = 11;
            // 
            // scopeSelectionControl1
            // 
            this.scopeSelectionControl1.ActiveDocumentIsAvailable = true;
            this.scopeSelectionControl1.FromCursorIsAvailable = true;
            this.scopeSelectionControl1.IncludeViewsIsAvailable = true;
            this.scopeSelectionControl1.Location = new System.Drawing.Point(8, 16);
            this.scopeSelectionControl1.Name = "scopeSelectionControl1";
            this.scopeSelectionControl1.OpennedDocsIsAvailable = true;
            this.scopeSelectionControl1.ProjectIsAvailable = true;
            this.scopeSelectionControl1.SelectedDocsIsAvailable = true;
            this.scopeSelectionControl1.SelectionIsAvailable = true;
            this.scopeSelectionControl1.Size = new System.Drawing.Size(375, 80);
            this.scopeSelectionControl1.TabIndex = 1;
            this.scopeSelectionControl1.TwoColumnsMode = true;
            // 
            // TrackedChangesAnalysisReportForm
            // 
            this.AcceptButton = this.btnCalculate;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.btnClose;
            this.ClientSize = new System.Drawing.Size(804, 561);
            this.Controls.Add(this.pnlBrowser);
            this.Controls.Add(this.btnHelp);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.btnExport);
            this.Controls.Add(this.btnCalculate);
            this.Controls.Add(this.gbTagMashup);
            this.Controls.Add(this.gbScope);
            this.Name = "TrackedChangesAnalysisReportForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = SizeGripStyle.Hide;
            this.Text = "Tracked changes analysis report";
            this.gbScope.ResumeLayout(false);
            this.gbTagMashup.ResumeLayout(false);
            this.gbTagMashup.PerformLayout();
            this.pnlBrowser.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
