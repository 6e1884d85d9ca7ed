/*
 * Runs a job that adds a list of reference document infos to a corpus, one at a time. For each
 * entry, DoJob reads the document type and import task, gets a document adder from the corpus that
 * the subclass's getCorpus returns, and passes rows, options and optional preview data to the
 * matching ImportReferenceDocsHelper method. A failure on one entry is logged as a warning and the
 * loop moves on, so one bad document does not stop the job. Progress counts one step per entry,
 * and the whole input list becomes the job result.
 */
using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.ReferenceDocuments;
using RentaZo.ReferenceDocuments.Common;
using RentaZo.ReferenceDocuments.CorpusManager;
using System;
using System.Collections.Generic;
using System.Text;
namespace RentaZo.ReferenceDocuments.Transport
{
    /// <summary>
    /// Base Job for adding RefDocInfos
    /// </summary>
    public abstract class AddReferenceDocInfosToCorpusJobBase<TGuiContext> : JobBaseWithExecutionContext<TGuiContext> where TGuiContext : IGuiContext
    {
        /// <summary>
        /// Public and not checked for null by the constructor; a null refDocInfos makes DoJob throw
        /// before the loop starts.
        /// </summary>
        public CorpusInfo corpusInfo;

        /// <summary>
        /// list of RefDocInfo to be added and their ImportTask
        /// </summary>
        public List<RefDocInfoWrapper> refDocInfos;

        public AddReferenceDocInfosToCorpusJobBase(CorpusInfo corpusInfo, List<RefDocInfoWrapper> refDocInfos)
        {
            this.corpusInfo = corpusInfo;
            this.refDocInfos = refDocInfos;
        }
        /// <summary>
        /// Job body
        /// </summary>
        public override void DoJob()
        {
            // Global progress has one step per entry, and the per-entry bar is reset to 0 of 1
            // each time.
            JobInfo.MaxGlobalProgress = refDocInfos.Count;
            JobInfo.HasNonGradualGlobalProgress = true;
            for (int i = 0; i < refDocInfos.Count; i++)
            {
                JobInfo.LogInfo(string.Format(RentaZoResourceManager.Instance.GetString("ReferenceDocuments.AddInfosJob.AddStarted"), refDocInfos[i].RefDocInfo.Name));

                JobInfo.MaxProgress = 1;
                JobInfo.CurrentProgress = 0;

                // Determine document type and rows
                try
                {
                    var type = refDocInfos[i].RefDocInfo.DocType;
                    var task = refDocInfos[i].ImportTask;
                    var refDocInfo = refDocInfos[i].RefDocInfo;
                    // A new adder is requested through getCorpus for every entry.
                    var adder = getCorpus(corpusInfo).GetDocumentAdder();
                    switch (type)
                    {
                        case RefDocType.Bilingual:
                            ImportReferenceDocsHelper.AddBilingualRefDocInfo(adder, refDocInfo, task.Content.RowsAsReadOnly(), task.ImportOptions.GetAspect<BilingualRefDocXliffImportPolicy.ImportAspect>(), task.PreviewStorageFolder, task.TagDefinition, task.ExternalPreviewInfo);
                            break;
                        case RefDocType.Monolingual:
                            ImportReferenceDocsHelper.AddMonolingRefDocInfo(adder, refDocInfo, task.Content.RowsAsReadOnly(), task.ImportOptions.GetAspect<MonolingRefDocXliffImportPolicy.ImportAspect>(), task.PreviewStorageFolder, task.TagDefinition, task.ExternalPreviewInfo);
                            break;
                        case RefDocType.Alignment:
                            // The Alignment and Binary calls pass no preview folder, tag
                            // definition or preview info, and Binary passes no rows either.
                            ImportReferenceDocsHelper.AddAlignmentRefDocInfo(adder, refDocInfo, task.Content.RowsAsReadOnly(), task.ImportOptions.GetAspect<AlignmentRefDocXliffImportPolicy.ImportAspect>());
                            break;
                        case RefDocType.Binary:
                            ImportReferenceDocsHelper.AddBinaryRefDocInfo(adder, refDocInfo, task.ImportOptions.GetAspect<BinaryRefDocXliffImportPolicy.ImportAspect>());
                            break;
                        default:
                            // An unknown type throws into the catch below, so it is logged as
                            // failed like any other error.
                            throw new ApplicationException("This is not a reference document.");
                    }
                    JobInfo.LogInfo(string.Format(RentaZoResourceManager.Instance.GetString("ReferenceDocuments.AddInfosJob.AddFinished"), refDocInfos[i].RefDocInfo.Name));
                }
                catch
                {
                    // Only the document name is logged, not the exception; the loop then continues
                    // with the next entry.
                    JobInfo.LogWarning(string.Format(RentaZoResourceManager.Instance.GetString("ReferenceDocuments.AddInfosJob.AddFailed"), refDocInfos[i].RefDocInfo.Name), ProgressLogColor.Red);
                }

                // Both counters advance whether the entry succeeded or failed, so the global bar
                // reaches its maximum at the end.
                JobInfo.CurrentProgress++;
                JobInfo.CurrentGlobalProgress++;
            }
            // in case the client requests the data
            this.Result = refDocInfos;

        }

        /// <summary>
        /// Implemented by subclasses and called once per entry with the job's corpusInfo.
        /// </summary>
        protected abstract CorpusProxy getCorpus(CorpusInfo coprusInfo);
    }
}
