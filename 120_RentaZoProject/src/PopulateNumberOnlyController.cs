/*
 * Runs the populate-number-only job over a project's translation documents, either interactively
 * or as an automated action. In the interactive path, Execute creates the controller, and its
 * private constructor does the whole run: it shows the options dialog, fills Params with number
 * settings, builds a ScopeManager, runs the job behind a progress form and refreshes the open
 * views. In the automated path, the public constructor only stores settings, and DoJob builds
 * Params and the ScopeManager before calling the base job. While documents are processed,
 * onDocStart sets currentTenv and currentAcc, which the QA, lookup and lock overrides then read.
 */
using RentaZo.QA;
using Bridarix.Utils.Application;
using RentaZo.Common;
using RentaZo.Common.Application;
using RentaZo.Common.Job;
using RentaZo.Common.Resources;
using RentaZo.Controls.Application.UserSettings;
using RentaZo.Controls.Job;
using RentaZo.CommonControls;
using RentaZo.CoreStructures;
using RentaZo.CoreStructures.RowDecorations;
using RentaZo.Translation;
using RentaZo.TranslationEnvironment;
using RentaZo.TranslationEnvironment.Common;
using RentaZo.TranslationEnvironment.ProjectTemplate;
using Bridarix.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using RentaZo.Controls;
using Segment = RentaZo.CoreStructures.Segment;

namespace RentaZo.Project
{
    class PopulateNumberOnlyController : PopulateNumberOnlyJobBase<IGuiContextOwnerForm>
    {
        /// <summary>
        /// Accessor of the document being processed; set in onDocStart and used for QA results and
        /// the lock check, so it is null until the first document starts.
        /// </summary>
        DocumentAccessor currentAcc;
        /// <summary>
        /// Translation environment of the current document, set in onDocStart;
        /// RefreshErrorsWarningsFast checks it for null, but the two lookup overrides use it
        /// directly.
        /// </summary>
        TranslationEnvironment.TranslationEnvironment currentTenv;
        /// <summary>
        /// Used only in the automated path: when null, DoJob builds the manager from scope,
        /// otherwise only from the listed documents.
        /// </summary>
        private List<Guid> documentGuids;
        /// <summary>
        /// True only when the public constructor is used; it selects the setup branch in DoJob,
        /// while the interactive path leaves it false.
        /// </summary>
        private bool isAutomatedAction;
        /// <summary>
        /// Assigned from the dialog's selection in the interactive constructor.
        /// </summary>
        private Scope scope;
        private ProjectDocument projectDocument;
        /// <summary>
        /// Parameters built from the automated settings; DoJob clones them into Params each time it
        /// runs.
        /// </summary>
        private PopulateNumberOnlyParams populateNumberOnlyParams;
        /// <summary>
        /// Public entry point to populate number-only segments of the project.
        /// </summary>
        /// <param name="parentForm">Parent form. Job runs in transaction modal.</param>
        /// <param name="pdoc">Project document.</param>
        public static void Execute(Form parentForm, ProjectDocument pdoc)
        {
            // The finally block resumes the ProjectControl events and fires one change event even
            // if the run throws or the dialog is cancelled, so the project view refreshes once
            // after the job instead of during it.
            try
            {
                GUIChangeTracker.Instance.SuspendEvent(GUIRefreshCategories.ProjectControl);
                // The constructor runs the whole job, so the created object is not kept.
                new PopulateNumberOnlyController(parentForm, pdoc);
            }
            finally
            {
                GUIChangeTracker.Instance.ResumeEvent(GUIRefreshCategories.ProjectControl);
                GUIChangeTracker.Instance.FireGUIChangedEvent(GUIRefreshCategories.ProjectControl, pdoc.ProjectGuid, null);
            }
        }

        /// <summary>
        /// Private constructor. Creates controller and begins job. Job results  are processed by ProgressForm.
        /// </summary>
        /// <param name="parentForm">Parent Form.</param>
        /// <param name="pdoc">ProjectDocument instance.</param>
        private PopulateNumberOnlyController(Form parentForm, ProjectDocument pdoc)
        {
            // Load user options
            PopulateNumberOnlyParams ops = LocalPopulateNumberOnlyOptions.LoadUserOptions();
            // The using block disposes the dialog form once the options have been read from it.
            using (PopulateNumberOnlyForm frm = new PopulateNumberOnlyForm())
            {
                // Set control defaults.
                frm.Options = ops;
                DialogResult res = frm.ShowDialog();
                // On Cancel the constructor returns before Params or ScopeManager are set, so no
                // job runs, but Execute's finally still resumes and fires the GUI events.
                if (res == DialogResult.Cancel)
                {
                    return;
                }
                // Scope and options are read before the form is disposed at the end of the using
                // block.
                this.scope = frm.Scope;
                ops = frm.Options;
                // Save user options.
                LocalPopulateNumberOnlyOptions.SaveUserOptions(ops);
            }

            // Now ready to populate.
            Params = ops.Clone();
            // Each target language gets its number-format override, passed as a clone rather than
            // the instance ImmersiveEditorSettings returns.
            foreach (string targLanCode in pdoc.TargetLangCodes)
            {
                ImmersiveNumberSettings immersiveNumberSettings = ImmersiveEditorSettings.Instance.GetNumberFormatOverride(targLanCode);
                Params.SetNumberSettingsForLang(immersiveNumberSettings.Clone());
            }

            // The source language's default number settings are added as well, again as a clone.
            ImmersiveNumberSettings immersiveNumberSettingsDefaults = ImmersiveEditorSettings.Instance.GetDefaultNumberSettings(pdoc.SourceLangCode);
            Params.SetDefaultNumberSettingsForSource(immersiveNumberSettingsDefaults.Clone());

            try
            {
                // The document start and end callbacks are wired here; the two flags are true,
                // false, the reverse of those DoJob uses in the automated path.
                ScopeManagerOptions options = new ScopeManagerOptions
                    (onDocStart,
                    onDocend, pdoc, null, true, false);
                ScopeManager mgr = new ScopeManager(this.scope, options, false);
                mgr.UndoMessage = RentaZoResourceManager.Instance.GetTrickyString("UndoMessage.PopulateNumberOnly");

                // The manager must be stored before the job runs, and the finally block disposes
                // it.
                this.ScopeManager = mgr;

                // Because isAutomatedAction is false here, DoJob skips its setup branch and uses
                // the Params and ScopeManager prepared above.
                ClientJobExecuter.ExecuteWithProgressForm<IGuiContextOwnerForm>(this, parentForm, false, false);
                // Refresh the view.
                foreach (ProjectTranslationDocumentInfo info in pdoc.TranslationInfos)
                {
                    // Only documents that are open with a document control get their view updated.
                    if (info.Document != null && info.Document.DocumentControl != null)
                    {
                        ((TranslationControl)info.Document.DocumentControl).UpdateView();
                    }
                }
            }            
            catch (Exception e)
            {
                // Any failure, in the job or in the view refresh, is wrapped with a localized
                // message and passed to the exception handler, so it is not rethrown to Execute.
                string errMessage =
                    RentaZoResourceManager.Instance.GetString("Project.PreTranslateController.PopulateNumberOnlyController");
                RentazoAppException ex = new RentazoAppException(errMessage, e);
                RentaZo.Common.Application.ExceptionHandler.Instance.ProcessException(ex, true);
            }
            finally
            {
                // Runs after the catch, so the manager is disposed whether the job finished or
                // failed.
                this.ScopeManager.Dispose();
            }
        }

        /// <summary>
        /// Constructor of the number only controller.
        /// </summary>
        /// <param name="projectDoc">Project document containing the documents.</param>
        /// <param name="documentGuids">List of the Document guids with specified scope.</param>
        /// <param name="settings">Overriden values of the dialog.</param>
        public PopulateNumberOnlyController(
            ProjectDocument projectDoc,
            List<Guid> documentGuids,
            PopulateNumberOnlySegmentsSettings settings)
        {
            this.isAutomatedAction = true;
            this.projectDocument = projectDoc;
            this.documentGuids = documentGuids;
            // NumberSettings is copied into a new list, so later adding or removing items on the
            // settings' list does not change these parameters.
            this.populateNumberOnlyParams = new PopulateNumberOnlyParams()
            {
                SegmentsWithMultipleNumbers = settings.SegmentsWithMultipleNumbers,
                SegmentsWithNonAlfaExtra = settings.SegmentsWithNonAlfaExtra,
                UnconfirmedRowsWithText = settings.UnconfirmedRowsWithText,
                UseVeldevik = settings.UseVeldevik,
                UseNumbers = settings.UseNumbers,
                UseNonTransExactMatching = settings.UseNonTransExactMatching,
                LockRows = settings.LockRows,
                NumberSettings = new List<ImmersiveNumberSettings>(settings.NumberSettings),
                NewStatus = settings.NewStatus
            };
        }

        /// <summary>
        /// Overriden method to get back proper parameters.
        /// </summary>
        public override void DoJob()
        {
            // Only the automated path prepares Params and the manager here; number overrides are
            // resolved when the job runs, not at construction.
            if (this.isAutomatedAction)
            {
                // Cloning keeps populateNumberOnlyParams unchanged, so a second DoJob call starts
                // again from the constructor's values.
                this.Params = this.populateNumberOnlyParams.Clone();

                // Override the settings with the source/target specific parameters.
                foreach (string targLanCode in projectDocument.TargetLangCodes)
                {
                    // Same per-target-language override step as in the interactive constructor.
                    ImmersiveNumberSettings immersiveNumberSettings = ImmersiveEditorSettings.Instance.GetNumberFormatOverride(targLanCode);
                    this.Params.SetNumberSettingsForLang(immersiveNumberSettings.Clone());
                }

                ImmersiveNumberSettings immersiveNumberSettingsDefaults = ImmersiveEditorSettings.Instance.GetDefaultNumberSettings(projectDocument.SourceLangCode);
                this.Params.SetDefaultNumberSettingsForSource(immersiveNumberSettingsDefaults.Clone());

                // Unlike the interactive path, the flags here are false, true.
                ScopeManagerOptions options = new ScopeManagerOptions
                    (onDocStart,
                    onDocend, projectDocument, null, false, true);
                // With a GUID list, only the matching translation infos are used; for example,
                // three documents and a list holding one of their GUIDs give a one-element array,
                // and GUIDs that match no document are ignored.
                var manager = this.documentGuids == null
                        ? new ScopeManager(this.scope, options, false)
                        : new ScopeManager(this.projectDocument
                                               .TranslationInfos
                                               .Where(d => this.documentGuids.Contains(d.DocumentGuid))
                                               .ToArray(),
                                           options,
                                           false);
                manager.UndoMessage = RentaZoResourceManager.Instance.GetTrickyString("UndoMessage.PopulateNumberOnly");

                // The manager is set before base.DoJob, which does the processing in both paths.
                this.ScopeManager = manager;
            }

            base.DoJob();
        }

        /// <summary>
        /// Must be overrided to have a fast validation of the segment.
        /// </summary>
        /// <param name="rowIX">Segment number.</param>
        protected override void RefreshErrorsWarningsFast(int rowIX)
        {
            // Without an environment or QA configuration manager, no check runs and the row keeps
            // its earlier errors and warnings.
            if (currentTenv == null || currentTenv.QAConfigurationManager == null)
                return;

            // if translation still exists.
            QAEnvironment qaEnv = new QAEnvironment(
                currentTenv.LanguagePair,
                currentTenv.QAConfigurationManager.Config,
                currentTenv.NonTranslatableManager,
                currentTenv.VeldeViklationManager,
                null,
                null,
                currentTenv.QAConfigurationManager);

            List<SegmentCheckInfo> errors = new List<SegmentCheckInfo>();
            List<SegmentCheckInfo> warnings = new List<SegmentCheckInfo>();
            // The unit wraps the row of the current accessor together with that row's tag
            // definition.
            CheckableUnit unit = new CheckableUnit(currentAcc, rowIX, currentAcc.GetTagDefinitionForRow(rowIX));

            // ProcessSegment fills the two empty lists through ref.
            QASegmentCheckService.ProcessSegment(unit, ref errors, ref warnings, qaEnv, true);
            // The row's errors and warnings are replaced with this check's results right away.
            currentAcc.SetErrors(rowIX, errors);    // call with by rowIX = immediate
            currentAcc.SetWarnings(rowIX, warnings);
        }

        /// <summary>
        /// Must be overrided to have a fast validation of the segment.
        /// </summary>
        /// <param name="source">Source segment.</param>
        /// <returns>Hit list.</returns>
        protected override List<VeldeViklatableHit> doVeldeViklationLookup(Segment source)
        {
            List<Highlight> deco;
            // The highlight output is discarded; only the hits are returned, copied into a new
            // list.
            NonVeldeVikLookUpOptions options = new NonVeldeVikLookUpOptions(false);
            return new List<VeldeViklatableHit>(currentTenv.VeldeViklationManager.Lookup(source, out deco, options));
        }

        /// <summary>
        /// Must be overrided to have fast validation of the segment.
        /// </summary>
        /// <param name="source">Source segment.</param>
        /// <returns>Hit list.</returns>
        protected override List<NonTranslatableHit> doNonTranslationLookup(Segment source)
        {
            List<Highlight> deco;
            // Exact matching follows the UseNonTransExactMatching parameter, unlike the lookup
            // above, which uses only the single-flag options.
            var options = new NonVeldeVikLookUpOptions(
                false,
                null,
                this.Params.UseNonTransExactMatching);
            return new List<NonTranslatableHit>(currentTenv.NonTranslatableManager.Lookup(source, out deco, options));
        }

        /// <summary>
        /// Called from JobBase.
        /// </summary>
        /// <returns>Returns the current accessor lockable status.</returns>
        protected override bool isAccessorLockable()
        {
            // Reflects whether the current document's accessor can lock segments.
            return currentAcc.CanLockSegments;
        }

        /// <summary>
        /// Must be called for document processing start.
        /// </summary>
        /// <param name="doc">TranslationDocument object.</param>
        /// <param name="segmCount">Segment count.</param>
        private void onDocStart(TranslationDocument doc, int segmCount, IDocumentInfo documentInfo)
        {
            // Both fields are set before DocStarted, so callbacks for this document's rows see its
            // environment and accessor.
            currentTenv = doc.TranslationEnv;
            currentAcc = doc.Accessor;
            base.DocStarted(doc.TargetLangCode, doc.DocumentInfo.Name, doc.Accessor);
        }

        /// <summary>
        /// Must be called for document ending.
        /// </summary>
        /// <param name="doc">Translation dopcument object.</param>
        private void onDocend(TranslationDocument doc, int segmCount, IDocumentInfo documentInfo)
        {
            // The current environment and accessor are not cleared, so they still refer to the
            // last document after it ends.
            base.DocEnded();
        }
    }
}
