/*
 * Imports reference documents from one folder and adds their confirmed translations to a
 * translation memory. DoJob first builds one import task per file name and lets ImportWorker
 * convert them all. It then opens a batch session on ProjectTMManager, walks the rows of each
 * successfully imported document, and turns qualifying rows into TMEntry objects sent in
 * fixed-size batches before closing the session. Each task's storage and preview folders are
 * deleted once its rows are processed. JobInfo reports progress at two levels: documents overall,
 * and rows within the current document.
 */
using System.Collections.Generic;
using System.Linq;
using System.IO;
using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.Controls.Job;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.TranslationMemory;
using RentaZo.TranslationMemory.Common;
using RentaZo.TranslationMemory.GUI;
using System;
using System.ServiceModel;

namespace RentaZo.Project
{
    public class TransitReferenceDocsImportController : JobBaseWithExecutionContext<IGuiContextOwnerForm>
    {
        private readonly DocumentConverterConfigurationBase config;
        private readonly TMProjectInfo tmProjectInfo;
        private string pxfPath;
        /// <summary>
        /// Bare file names, resolved against pxfPath. The constructor copies them into a list, so
        /// later changes to the caller's sequence do not affect the job.
        /// </summary>
        private List<string> refenceFilesList;
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="tmProjectInfo">The TM to add the entries to.</param>
        public TransitReferenceDocsImportController(DocumentConverterConfigurationBase config, TMProjectInfo tmProjectInfo, string pxfPath, IEnumerable<string> refenceFilesList)
        {
            // All four arguments are required; an empty pxfPath is also rejected with
            // ArgumentNullException.
            if (config == null)
            {
                throw new ArgumentNullException("config");
            }
            if (tmProjectInfo == null)
            {
                throw new ArgumentNullException("tmProjectInfo");
            }
            if (String.IsNullOrEmpty(pxfPath))
            {
                throw new ArgumentNullException("pxfPath");
            }
            if (refenceFilesList == null)
            {
                throw new ArgumentNullException("refenceFilesList");
            }
            this.tmProjectInfo = tmProjectInfo;
            this.pxfPath = pxfPath;
            this.refenceFilesList = refenceFilesList.ToList();
            this.config = config;
            JobInfo.Description = RentaZoResourceManager.Instance.GetString("Transit.PXFImport.ImportWizard.AddingToTM");
        }

        #region JobBaseWithExecutionContext<IGuiContextOwnerForm> Members

        public override void DoJob()
        {
            // A read-only memory is refused before any file is imported.
            if (this.tmProjectInfo.GlobalInfo.ReadOnly)
            {
                throw new ApplicationException("Translation Memory is read-only.");
            }

            // With no reference files the job does nothing.
            if (refenceFilesList.Count > 0)
            {
                List<ImportTask> importTaskArrayList = new List<ImportTask>();

                for (int i = 0; i < refenceFilesList.Count; i++)
                {
                    // The full path is pxfPath and the file name joined with a backslash; only the
                    // memory's target language is requested.
                    ImportOptions options = new ImportOptions((this.pxfPath + "\\" + refenceFilesList[i]), 
                                                               refenceFilesList[i],new string[]{tmProjectInfo.GlobalInfo.LanguagePair.Target.LangCode});
                    // Each task receives its own Clone() result rather than the shared
                    // configuration instance.
                    options.ImportConfig = config.Clone();
                    
                    ImportTask importTask = new ImportTask(tmProjectInfo.GlobalInfo.LanguagePair.Source.LangCode, options);
                    importTaskArrayList.Add(importTask);
                }

                // The worker gets one segment matcher, a NonSegmentingSegmentationHandler keyed by
                // the target language code. DoImport runs all tasks before any memory work starts,
                // and their Status is checked afterwards.
                ImportWorker importWorker = new ImportWorker(
                    new Dictionary<string, TranslationEnvironment.ISegmentMatcher> { { tmProjectInfo.GlobalInfo.LanguagePair.Target.LangCode, new NonSegmentingSegmentationHandler() } },
                    importTaskArrayList.ToArray());
                importWorker.DoImport(JobInfo);

                // Overall progress restarts at zero on a scale of one step per task. Failed tasks
                // count too, since the step is taken for every task.
                JobInfo.MaxGlobalProgress = importWorker.ImportTasks.Length;
                JobInfo.CurrentGlobalProgress = 0;
                JobInfo.LogInfo(String.Empty);
                JobInfo.LogInfo(RentaZoResourceManager.Instance.GetString("Transit.PXFImport.ImportWizard.AddingToTM"));
                // The try/finally pairs the start and end of the batch session, so
                // EndBatchAddEntry runs even when adding entries throws.
                ProjectTMManager.Instance.BeginBatchAddEntry(this.tmProjectInfo.GlobalInfo, TMBatchAddReason.Import);
                try
                {
                    foreach (ImportTask task in importWorker.ImportTasks)
                    {
                        // Failed tasks add nothing, but they still count toward progress and still
                        // have their folders removed.
                        if (task.Status == ImportTask.ImportStatus.Succeeded)
                        {
                            ReadOnlyRowCollection content = task.Content.RowsAsReadOnly();
                            JobInfo.LogInfo(task.ImportOptions.DocumentName);
                            JobInfo.MaxProgress = content.Count;
                            JobInfo.CurrentProgress = 0;

                            string docName = task.ImportOptions.DocumentName;

                            // Entries are collected up to AppConfigData.BatchSize and sent when
                            // the container is full; whatever remains is sent after the row loop.
                            var tmBatchContainer = new ObjectBatchContainer<TMEntry>(Common.Application.AppConfigData.BatchSize);

                            for (int i = 0; i < content.Count; i++)
                            {
                                JobInfo.CurrentProgress += 1;
                                // Only confirmed rows become entries: manually confirmed,
                                // confirmed by the first reviewer, or pre-translated with a match
                                // rate of at least 100. A pre-translated row at 99 is skipped.
                                if (content[i].Decoration.TranslationState == TranslationStates.ManuallyConfirmed ||
                                    content[i].Decoration.TranslationState == TranslationStates.Reviewer1Confirmed ||
                                    (content[i].Decoration.TranslationState == TranslationStates.PreTranslated && content[i].Decoration.MatchRate >= 100))
                                {
                                    // Cancellation is checked only on qualifying rows. Breaking
                                    // leaves this document's row loop, but the partial batch is
                                    // still sent and the folders still deleted. The next document
                                    // is still visited, and its first qualifying row breaks again.
                                    if (JobInfo.IsCancelled)
                                    {
                                        break;
                                    }
                                    // A CreatedTime of DateTime.MinValue counts as unset and is
                                    // replaced by the current local time. The value is converted
                                    // to UTC and used as both creation and modification time.
                                    object timestamp = task.Content.Rows[i].CreatedTime == DateTime.MinValue ? null : (object)task.Content.Rows[i].CreatedTime;
                                    if (timestamp == null) timestamp = DateTime.Now;
                                    string author = task.Content.Rows[i].CreatedBy;
                                    // An empty author falls back to the user name in the manager's
                                    // entry info. The result is used as both creator and modifier.
                                    if (string.IsNullOrEmpty(author)) author = ProjectTMManager.Instance.EntryInfo.UserName;
                                    CoreStructures.Segment precedingSegment = null;
                                    // Context is the source text of the neighbouring rows, whether
                                    // or not those rows qualified. The first row has no preceding
                                    // segment and the last has no following one. Documents whose
                                    // names start with _AEXTR, ignoring case, get no context.
                                    if (!docName.StartsWith("_AEXTR", StringComparison.OrdinalIgnoreCase) && i > 0)
                                        precedingSegment = content[i - 1].Source;
                                    CoreStructures.Segment followingSegment = null;
                                    if (!docName.StartsWith("_AEXTR", StringComparison.OrdinalIgnoreCase) && i < content.Count - 1)
                                        followingSegment = content[i + 1].Source;

                                    // Subject, domain, client, project and custom field values
                                    // come from ProjectTMManager's EntryInfo, not from the
                                    // document. Document is left empty for names beginning with
                                    // _AEXTR in exactly that case.
                                    tmBatchContainer.Add(
                                        new TMEntry(
                                            content[i].Source, content[i].Target, false, false, Roles.None, ((DateTime)timestamp).ToUniversalTime(), author, ((DateTime)timestamp).ToUniversalTime(), author,
                                            ProjectTMManager.Instance.EntryInfo.Subject, ProjectTMManager.Instance.EntryInfo.Domain, ProjectTMManager.Instance.EntryInfo.ClientID, ProjectTMManager.Instance.EntryInfo.ProjectID,
                                            null, precedingSegment, followingSegment, null, ProjectTMManager.Instance.EntryInfo.CustomFieldValues) { Document = docName.StartsWith("_AEXTR") ? string.Empty : docName });
                                }

                                // This check runs on every row, qualifying or not, so a batch is
                                // sent as soon as it fills.
                                if (tmBatchContainer.IsFull())
                                {
                                    ProjectTMManager.Instance.BatchAddEntry(tmBatchContainer.Objects);
                                    tmBatchContainer.Clear();
                                }
                            }
                            if (tmBatchContainer.Count > 0)
                            {
                                ProjectTMManager.Instance.BatchAddEntry(tmBatchContainer.Objects);
                                tmBatchContainer.Clear();
                            }
                        }
                        JobInfo.CurrentGlobalProgress += 1;

                        //delete previously created TaskStorageFolder
                        if (Directory.Exists(task.StorageFolder))
                        {
                            // The task's storage folder is removed together with its contents,
                            // whatever the task's status. This is not inside a finally block, so
                            // an exception while adding entries leaves the folders of that task
                            // and of later tasks in place.
                            Bridarix.Utils.IOHelper.DeleteDirectoryRetry(task.StorageFolder, true);
                        }
                        //if there is any used PreviewStorageFolder - delete it too
                        if (Directory.Exists(task.PreviewStorageFolder))
                        {
                            Bridarix.Utils.IOHelper.DeleteDirectoryRetry(task.PreviewStorageFolder, true);
                        }
                    }
                }
                finally
                {
                    ProjectTMManager.Instance.EndBatchAddEntry();
                }
            }
        }

        #endregion
    }
}
