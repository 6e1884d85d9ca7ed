/*
 * Computes edit-distance statistics either over a scope of a project document or between two given
 * documents, shows the result as HTML in the embedded browser, and can export it to a file. The
 * project constructor only stores the document, and the options are first loaded when the Load
 * event fires, so Calculate relies on Load having run. The two-document constructor fixes the
 * scope, loads and applies the stored preferences, and runs the comparison at once, before the
 * form is shown. Calculate writes the current choices back to the preferences, then runs one of
 * two calculation paths. Both paths store their result in lastReport, which Export serializes
 * again.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;

using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.Controls;
using RentaZo.Controls.Job;
using RentaZo.Project.LogicAndData.POVReports;
using RentaZo.CoreStructures;
using RentaZo.Project.POVReports;
using RentaZo.Project.LogicAndData;
using RentaZo.Project.ProjectOperations.EditDistanceStatistics;

namespace RentaZo.Project.Dialogs
{
	public partial class EditDistanceStatisticsForm : Form
	{
        /// <summary>
        /// These short codes are stored in the saved options and passed to the job; the word-count
        /// codes and the distance codes both use 1 and 2, so they are only meaningful by field.
        /// </summary>
        private const short WordCountRentaZo = 1;
        private const short WordCountTrados2007 = 2;
        private const short DistanceLevenshtein = 1;
        private const short DistanceFuzzy = 2;

        private EditDistanceStatisticsOptions options;

        private ProjectDocument projectDocument;
        private EditDistanceDocumentDiffItem doc1, doc2;

        /// <summary>
        /// Holds an EditDistanceProjectResults or an EditDistanceDiffResults from the last
        /// successful run; it stays null until then, and Export does nothing while it is null.
        /// </summary>
        private object lastReport;

		private EditDistanceStatisticsForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

            ControlLocalizer.Instance.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);

            // Export stays disabled until a calculation succeeds, because there is no report to
            // save before then.
            this.btnExport.Enabled = false;
            this.btnExport.Click += new EventHandler(btnExport_Click);
		}

        public EditDistanceStatisticsForm(ProjectDocument projectDocument)
            : this()
        {
            this.projectDocument = projectDocument;
        }

        public EditDistanceStatisticsForm(
            EditDistanceDocumentDiffItem doc1,
            EditDistanceDocumentDiffItem doc2)
            : this()
        {
            this.doc1 = doc1;
            this.doc2 = doc2;

            // Only the two given documents are compared, so scope and per-file output are fixed
            // and locked.
            this.scopeSelectionControl.Scope = Scope.SelectedDocuments;
            this.scopeSelectionControl.Enabled = false;
            this.chkShowResultsForEachFile.Enabled = false;

            this.options = EditDistancePreferences.Load();

            this.previousSettingsForStat(this.options);

            this.calculateDiffEditDistance();
        }

		private void calculateEditDistance()
		{
            // The progress form is shown modelessly, owned by this dialog, and closes itself when
            // the job ends.
            using (ProgressForm pf = new ProgressForm())
            {
                pf.CloseOnFinish = true;
                pf.Show(this);
                // The job is built from the radio buttons' current state, not from the stored
                // options; if neither distance button is checked, Fuzzy is used.
                CalculateEditDistanceJob job = new CalculateEditDistanceJob(
                    projectDocument, this.scopeSelectionControl.Scope,
                    new CalculateEditDistanceJobParams(){
                        WordCountOptions =
                            this.rbmemoQ.Checked ? WordCountOptions.CreateRentaZo() : WordCountOptions.CreateTrados() ,
                        ShowFileDetails = this.chkShowResultsForEachFile.Checked,
                        DistMeasurement = this.rBLevenshtein.Checked ? DistanceLevenshtein : DistanceFuzzy
                    });

                EditDistanceProjectResults res =
                    (EditDistanceProjectResults)ClientJobExecuter.ExecuteWithProgressForm(job, pf, true);
                // A failed or cancelled job leaves the previous report, the Export state and the
                // HTML unchanged.
                if (job.JobInfo.IsFinishedsuccessfully)
                {
                    this.lastReport = res;
                    this.btnExport.Enabled = true;
                    this.webBrowser.DocumentText = EditDistanceStatisticsResultHandler.TransformToHtml(res);
                }
            }
		}

        private void calculateDiffEditDistance()
        {
            using (ProgressForm pf = new ProgressForm())
            {
                pf.CloseOnFinish = true;
                pf.Show(this);
                CalculateEditDistanceJob job = new CalculateEditDistanceJob(
                    doc1, doc2,
                    new CalculateEditDistanceJobParams()
                    {
                        WordCountOptions =
                            this.rbmemoQ.Checked ? WordCountOptions.CreateRentaZo() : WordCountOptions.CreateTrados(),
                        ShowFileDetails = this.chkShowResultsForEachFile.Checked,
                        DistMeasurement = this.rBLevenshtein.Checked ? DistanceLevenshtein : DistanceFuzzy
                    });

                EditDistanceDiffResults res =
                    (EditDistanceDiffResults)ClientJobExecuter.ExecuteWithProgressForm(job, pf, true);
                if (job.JobInfo.IsFinishedsuccessfully)
                {
                    this.lastReport = res;
                    this.btnExport.Enabled = true;
                    this.webBrowser.DocumentText = EditDistanceStatisticsResultHandler.TransformToHtml(res);
                }
            }
        }

        /// <summary>
        /// KeyPreview is set in InitializeComponent, so F1 reaches the form even when a child
        /// control has focus.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.KeyData == Keys.F1)
            {
                this.btnHelp_Click(null, null);
            }
            return;
        }

        private void btnExport_Click(object sender, System.EventArgs e)
        {
            if (null != this.lastReport)
            {
                using (SaveFileDialog sfd = new SaveFileDialog())
                {
                    sfd.Filter = RentaZoResourceManager.Instance.GetString("EditDistanceStatisticsForm.SaveFileDialod.Filter");
                    sfd.Title = RentaZoResourceManager.Instance.GetString("EditDistanceStatisticsForm.SaveFileDialod.Title");
                    if (DialogResult.OK == sfd.ShowDialog(this))
                    {
                        string serialized = String.Empty;
                        // FilterIndex counts from 1; the first two filters both get the HTML
                        // rendering, and any other index writes no text into the file.
                        if( 1 == sfd.FilterIndex || 2 == sfd.FilterIndex )
                        {
                            // Any report that is not a project result is treated as a two-document
                            // result.
                            if (this.lastReport is EditDistanceProjectResults)
                            {
                                serialized = EditDistanceStatisticsResultHandler.TransformToHtml((EditDistanceProjectResults)this.lastReport);
                            }
                            else
                            {
                                serialized = EditDistanceStatisticsResultHandler.TransformToHtml((EditDistanceDiffResults)this.lastReport);
                            }
                        }

                        // Passing false overwrites an existing file instead of appending to it.
                        using (StreamWriter sw = new StreamWriter(sfd.FileName, false))
                        {
                            sw.Write(serialized);
                            sw.Close();
                        }
                    }
                }
            }
        }

        private void btnCalculate_Click(object sender, System.EventArgs e)
        {
            // If neither button is checked, the previously stored mode is kept.
            if (this.rbmemoQ.Checked)
            {
                this.options.WordCountMode = WordCountRentaZo;
            }
            else if (this.rbTradosLike.Checked)
            {
                this.options.WordCountMode = WordCountTrados2007;
            }

            if (this.rBLevenshtein.Checked)
            {
                this.options.DistanceMeasurement = DistanceLevenshtein;
            }
            else if (this.rBFuzzy.Checked)
            {
                this.options.DistanceMeasurement = DistanceFuzzy;
            }

            this.options.ResultsPerDocument = this.chkShowResultsForEachFile.Checked;
            this.options.ActualScope = this.scopeSelectionControl.Scope;

            // Preferences are saved before the calculation starts, so they persist even if the job
            // fails.
            EditDistancePreferences.Save(this.options);

            // The two-document path is taken only when both documents were supplied through the
            // second constructor.
            if ((doc1 != null) && (doc2 != null))
            {
                this.calculateDiffEditDistance();
            }
            else
            {
                this.calculateEditDistance();
            }
        }

        private void btnHelp_Click(object sender, System.EventArgs e)
        {
            HelpHelper.ShowHelp("Edit-distance-statistics.html");
        }

        private void EditDistanceStatisticsForm_Load(object sender, System.EventArgs e)
        {
            // For the two-document constructor this reloads and reapplies preferences already
            // applied there, so the controls end up with the same stored values.
            this.options = EditDistancePreferences.Load();

            this.previousSettingsForStat(this.options);
        }

        /// <summary>
        /// Restores the word-count mode, the per-file flag and the distance method from stored
        /// options; checking one radio button clears its sibling in the same group box, and the
        /// stored scope is not applied here.
        /// </summary>
        private void previousSettingsForStat(EditDistanceStatisticsOptions options)
        {
            // Any stored value other than the TRADOS mode, including an unknown one, selects the
            // rentaZo counting.
            if (WordCountTrados2007 == options.WordCountMode)
            {
                this.rbTradosLike.Checked = true;
            }
            else
            {
                this.rbmemoQ.Checked = true;
            }

            this.chkShowResultsForEachFile.Checked = options.ResultsPerDocument;

            // Any stored distance value other than the Levenshtein code, such as 2 or an unknown
            // value, selects Fuzzy.
            if (DistanceLevenshtein == options.DistanceMeasurement)
            {
                this.rBLevenshtein.Checked = true;
            }
            else
            {
                this.rBFuzzy.Checked = true;
            }
        }
    }
}
