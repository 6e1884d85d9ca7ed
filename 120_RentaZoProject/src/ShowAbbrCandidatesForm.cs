/*
 * Shows abbreviation candidates as a checked list, lets the user choose through a radio button
 * which segmentation custom list gets the checked ones, adds them and can then resegment
 * documents. The constructor gets the segmentation handler, custom lists and list names from
 * AbbreviationsHelper, hides radio buttons whose Tag matches no list name and adds every candidate
 * already checked. OnShown closes the dialog with Cancel when the source language lacks any
 * standard list. OK maps the checked radio button to a list name and adds the checked candidates.
 * It then either closes with OK or starts a BackgroundWorker that resegments each listed document
 * that is not a view, sending progress to the UI thread.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using System.Windows.Forms;
using RentaZo.Common.Application;
using RentaZo.Common;
using RentaZo.ApplicationFramework;
using RentaZo.Controls;
using RentaZo.Application;
using RentaZo.Translation;
using RentaZo.Languages;
using RentaZo.TranslationEnvironment;
using RentaZo.TranslationEnvironment.SegmentationRules;
using System.Reflection;
using Bridarix.Utils;
using Bridarix.Utils.Application;

namespace RentaZo.Project
{
    public partial class ShowAbbrCandidatesForm : Form
    {
        List<string> candidates = null;
        /// <summary>
        /// Custom list names returned by AbbreviationsHelper; radio button Tags are matched against
        /// these without regard to case.
        /// </summary>
        List<string> abbrListNames = null;
        /// <summary>
        /// Set in btnOK_Click to the matched entry of abbrListNames, so it keeps the list's own
        /// casing rather than the Tag's.
        /// </summary>
        string abbrListName = null;

        /// <summary>
        /// List of guids of documents those "stringId" contains the abbreviation candidate
        /// </summary>
        private Guid[] guidsOfDocuments;


        /// <summary>
        /// Document from which was called "Show abbreviations candidates"
        /// </summary>
        private ProjectDocument pDoc;


        /// <summary>
        /// Source language
        /// </summary>
        private string sourceLangCode;


        /// <summary>
        /// Segmentation rules to add words shown in "New abbreviations"
        /// </summary>
        private SegmentationHandler segHandler = null;


        /// <summary>
        /// Segmentation lists to add words shown in "New abbreviations"
        /// </summary>
        private ListContainer customLists = null;



        /// <summary>
        /// Created anew on each OK press, and only when resegmentation is requested.
        /// </summary>
        private BackgroundWorker backgroundWorker;


        /// <summary>
        /// Builds a new list on each read from the items checked at that moment, in list order;
        /// btnOK_Click reads it twice, and each read rescans the list box.
        /// </summary>
        public List<string> Abbreviations
        {
            get
            {
                List<string> abbrs = new List<string>();
                for (int i = 0; i < lstCandidates.Items.Count; i++)
                {
                    if (lstCandidates.GetItemCheckState(i) == CheckState.Checked)
                    {
                        abbrs.Add(lstCandidates.Items[i].ToString());
                    }
                }
                return abbrs;
            }
        }

        /// <summary>
        /// Assigned only in btnOK_Click after the abbreviations were added, so it stays false when
        /// OK ends early with Cancel.
        /// </summary>
        public bool Resegment
        {
            get;private set;
        }

        public ShowAbbrCandidatesForm()
        {
            InitializeComponent();

            // In the designer, the control texts set by InitializeComponent are left as they are.
            if (Bridarix.Utils.DesignHelper.IsDesigning())
                return;

            ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);



        }

        /// <summary>
        /// Keeps the arguments for later use; docGuids drives both the progress range and the
        /// resegmentation loop.
        /// </summary>
        public ShowAbbrCandidatesForm(string sourceLang, List<string> abbrCandidates, Guid[] docGuids, ProjectDocument projectDoc)
            : this()
        {
            this.sourceLangCode = sourceLang;
            this.pDoc = projectDoc;
            this.guidsOfDocuments = docGuids;
            this.candidates = abbrCandidates;
            



            AbbreviationsHelper.CreateSegmentationDataForAddAbbr(this.sourceLangCode, out this.segHandler, out this.customLists, out this.abbrListNames);
            // With no lists, a warning is shown and construction stops here, leaving the candidate
            // list empty and every radio button visible.
            if ((this.abbrListNames == null) || (this.abbrListNames.Count == 0))
            {
                String message = RentaZoResourceManager.Instance.GetString("TranslationEnvironment.Segmentation.NoLists");
                String caption = RentaZoResourceManager.Instance.GetString("MessageBox.Warning.Caption");
                MessageBox.Show(this, message, caption);
                return;
            }

            // hide the radio buttons that have no segmentation list
            foreach (Control c in groupBox1.Controls)
            {
                // A radio button whose Tag matches no list name is hidden; Tags such as "#abbr#"
                // are compared through findListName.
                if (c is RadioButton)
                    if (findListName(this.abbrListNames, c.Tag.ToString()) == -1)
                        c.Visible = false;
            }

            // The list box starts empty here, so index i is the item just added and can be checked
            // straight away.
            for (int i = 0; i < candidates.Count; i++)
            {
                lstCandidates.Items.Add(candidates[i]);
                lstCandidates.SetItemChecked(i, true);
            }


        }

        /// <summary>
        /// Runs after the constructor, when the dialog first appears, so the check closes the
        /// dialog before the user can act on it.
        /// </summary>
        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);

            bool hasAllStandartLists = SegmentationLanguageGroups.HasAllStandardLists(
                this.abbrListNames, this.sourceLangCode);
            if (!hasAllStandartLists)
            {
                String message = RentaZoResourceManager.Instance.GetString("TranslationEnvironment.Segmentation.MissingCustomLists");
                String caption = RentaZoResourceManager.Instance.GetString("MessageBox.Warning.Caption");
                MessageBoxEx.ShowFromTheThreadOfSpecifiedOwnerControl(this.ParentForm, message, caption);

                this.DialogResult = DialogResult.Cancel;
                this.Close();
                return;
            }


        }
        private void btnHelp_Click(object sender, EventArgs e)
        {
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // Cleared so that the value from an earlier press does not carry over.
            abbrListName = null;

            // Takes the first checked radio button in the order of groupBox1.Controls and maps its
            // Tag back to a list name; a Tag with no matching name throws.
            foreach (Control c in groupBox1.Controls)
                if (c is RadioButton)
                {
                    if (((RadioButton)c).Checked)
                    {
                        int i = findListName(this.abbrListNames, c.Tag.ToString());
                        if (i < 0) throw new InvalidOperationException("This segmentation custom list name is incorrect.");
                        this.abbrListName = this.abbrListNames[i];
                        break;
                    }
                }
                      
            try
            {
                // When nothing is checked, the dialog closes as Cancel without changing any list.
                if (Abbreviations.Count == 0)
                {
                    DialogResult = DialogResult.Cancel;
                    Close();
                    return;
                }

                // A false result from AddAbbreviations also ends the dialog as Cancel, before any
                // resegmentation.
                if (!AbbreviationsHelper.AddAbbreviations(segHandler, customLists, sourceLangCode, this.abbrListName, Abbreviations))
                {
                    DialogResult = DialogResult.Cancel;
                    Close();
                    return;
                }
            }
            catch (Exception ex)
            {
                // Any exception thrown while adding is wrapped, passed to the application
                // exception handler and ends the dialog as Cancel.
                String desc = RentaZoResourceManager.Instance.GetString("Project.PreTranslateController.FindAbbreviationsController");
                RentazoAppException mae = new RentazoAppException(desc, ex);
                Bridarix.Utils.Application.ExceptionHandler.Instance.ProcessException(mae, true);
                DialogResult = DialogResult.Cancel;
                Close();
                return;
            }

            Resegment = chkResegmentSource.Checked;

            // now resegment documents
            if (chkResegmentSource.Checked)
            {
                // Every input and button, Cancel included, is disabled so the selection cannot
                // change and the dialog cannot be closed by a button while the worker runs.
                progressBarInit();
                lblDocName.Visible = true;
                disableAllControls();

                // Only DoWork and RunWorkerCompleted are wired; progress reaches the form through
                // SyncInvoke rather than ProgressChanged.
                backgroundWorker = new BackgroundWorker();
                backgroundWorker.WorkerReportsProgress = true;
                backgroundWorker.DoWork += new DoWorkEventHandler(backgroundWorker_DoWork);

                backgroundWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(backgroundWorker_Completed);

                // RunWorkerAsync returns at once; the dialog stays open until
                // backgroundWorker_Completed sets DialogResult.
                backgroundWorker.RunWorkerAsync();
            }
            else
            {
                this.DialogResult = DialogResult.OK;
                this.Close();
            }


        }

        private void ShowAbbrCandidatesForm_KeyDown(object sender, KeyEventArgs e)
        {
            // F1 is sent to the same handler as the Help button.
            if (e.KeyData == Keys.F1)
                btnHelp_Click(null, null);
        }

        /// <summary>
        /// Linear search comparing lowercased strings; returns the first matching index or -1, for
        /// example Tag "#abbr#" against a list holding "#ABBR#" at index 2 gives 2.
        /// </summary>
        private int findListName(List<string> allNames, string listName)
        {
            for (int i = 0; i < allNames.Count; i++)
            {
                if (allNames[i].ToLower() == listName.ToLower())
                    return i;
            }
            return -1;
        }

        /// <summary>
        /// Once everything is unchecked, Abbreviations is empty, so OK would close the dialog as
        /// Cancel.
        /// </summary>
        private void lnkClearAll_Click(object sender, EventArgs e)
        {
            for (int i = 0; i < lstCandidates.Items.Count; i++)
            {
                lstCandidates.SetItemChecked(i, false);
            }
        }

        /// <summary>
        /// Maximum equals the document count and DoWork sets Value to i + 1, so with 4 documents
        /// the bar moves 1, 2, 3, 4 and ends full on the last one.
        /// </summary>
        private void progressBarInit()
        {
            this.progressBar.Style = ProgressBarStyle.Blocks;
            this.progressBar.Value = 0;
            this.progressBar.Visible = true;
            this.progressBar.Maximum = this.guidsOfDocuments.Length;
            this.progressBar.Minimum = 0;
        }

        private void disableAllControls()
        {
            this.rbAbbr.Enabled = false;
            this.rbAfterNum.Enabled = false;
            this.rbBeforeNum.Enabled = false;
            this.rbProperName.Enabled = false;
            this.lstCandidates.Enabled = false;
            this.chkResegmentSource.Enabled = false;
            this.btnCancel.Enabled = this.btnOK.Enabled = this.btnHelp.Enabled = false;
            this.progressBar.Enabled = true;
        }

        /// <summary>
        /// Resegmentation in thread
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void backgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                for (int i = 0; i < this.guidsOfDocuments.Length; i++)
                {
                    Guid docGuid = this.guidsOfDocuments[i];
                    // Views are skipped before the progress update, so the bar does not move for
                    // them.
                    ProjectTranslationDocumentInfo doc_info = this.pDoc.GetTranslationDocumentOrViewInfo(docGuid);

                    if (doc_info.IsView == true)
                        continue;

                    // The open state is recorded so that finally closes only documents this loop
                    // opened itself.
                    bool t_doc_is_open = this.pDoc.IsTranslationDocumentOpen(docGuid);
                    TranslationDocument t_doc;

                    if (t_doc_is_open == true)
                        t_doc = doc_info.Document;
                    else
                        t_doc = this.pDoc.OpenTranslationDocument(doc_info, false);

                    try
                    {
                        try
                        {
                            // Copying i gives the lambda this iteration's index rather than the
                            // shared loop variable.
                            int v = i;
                            // DoWork runs on a worker thread, so the form's controls are updated
                            // through SyncInvoke on their own thread.
                            InvokeHelper.SyncInvoke(this, new Action(() =>
                                {
                                    this.progressBar.Value = v + 1;
                                    this.lblDocName.Text = t_doc.Name;
                                }));

                            // After resegmenting, the document's TranslationControl redraws on its
                            // own thread.
                            t_doc.RunOnTheFlyResegmentation();
                            var t_window = t_doc.DocumentControl as TranslationControl;
                            InvokeHelper.SyncInvoke(t_window, new Action(() => t_window.UpdateView()));
                        }
                        catch (Exception ex)
                        {
                            // An error in one document is reported and the loop goes on with the
                            // next one.
                            var t_err_message = RentaZoResourceManager.Instance.GetString("Project.ShowAbbreviations.Error");
                            var t_exc_message = new RentazoAppException(t_err_message, ex);
                            Bridarix.Utils.Application.ExceptionHandler.Instance.ProcessException(t_exc_message, true);
                        }
                    }
                    finally
                    {
                        // Runs even after an error, so a document opened only for resegmentation
                        // is closed again.
                        if (t_doc_is_open == false)
                            ClientApplication.Instance.CurrentProjectDocument.CloseDocument(t_doc);
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors outside the per-document handling, such as getting document info or
                // opening a document, end the whole loop and are reported here.
                String desc = RentaZoResourceManager.Instance.GetString("Project.ShowAbbreviations.Error");
                RentazoAppException mae = new RentazoAppException(desc, ex);
                Bridarix.Utils.Application.ExceptionHandler.Instance.ProcessException(mae, true);
            }
        }

        private void backgroundWorker_Completed(Object sender, RunWorkerCompletedEventArgs e)
        {
            // Runs on the UI thread; setting DialogResult on the modal dialog closes it, and every
            // run that reaches here ends with OK.
            this.progressBar.Value = this.progressBar.Maximum;
            this.DialogResult = DialogResult.OK;
        }

    }

}
