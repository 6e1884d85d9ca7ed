/*
 * Runs a batch of document imports as a job and stores each document through a document adder
 * supplied by a subclass. DoJob first builds segmenters for every target language, then runs the
 * import worker. It next stores every task that succeeded, as a binary, bilingual or monolingual
 * reference document, and fills ImportResults. Subclasses supply the adder, the segmenters and the
 * user name written on each row.
 */
using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.ReferenceDocuments.Common;
using RentaZo.ReferenceDocuments.CorpusManager;
using RentaZo.TranslationEnvironment;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RentaZo.ReferenceDocuments.Import
{
    /// <summary>
    /// Imports documents into LiveDocs, either as uploaded binary files or as
    /// a MonoLingDocument or BiLingDocument object with the imported rows.
    /// </summary>
    public abstract class LiveDocsImportControllerBase<TGuiContext> :
        JobBaseWithExecutionContext<TGuiContext> where TGuiContext : IGuiContext
    {
        /// <summary>
        /// Filled only at the very end of DoJob. A task whose status is neither Successful nor
        /// Error adds no entry, so the array can be shorter than the task list.
        /// </summary>
        public LiveDocsImportResult[] ImportResults
        {
            get;
            private set;
        }

        /// <summary>
        /// Read by DoJob and disposed by doDispose, so they must be set before the job runs.
        /// </summary>
        protected ImportTask[] importTasks;
        protected CorpusInfo corpusInfo;
        protected bool createPreview;

        public class LiveDocsImportResult
        {
            public readonly bool Successful;
            public readonly Guid DocumentId;
            public readonly Exception Error;

            LiveDocsImportResult(Guid resultingDocId, bool success, Exception error)
            {
                this.Successful = success;
                this.DocumentId = resultingDocId;
                this.Error = error;
            }

            /// <summary>
            /// A success carries the id of the new reference document. A failure carries Guid.Empty
            /// and the exception.
            /// </summary>
            public static LiveDocsImportResult Success(Guid resultingDocId) => new LiveDocsImportResult(resultingDocId, true, null);
            public static LiveDocsImportResult Failed(Exception error) => new LiveDocsImportResult(Guid.Empty, false, error);
        }

        public override void DoJob()
        {
            // Distinct removes duplicates, so two tasks with the same target language ask for
            // segmentation of that language only once.
            var segmentationLangCodes = importTasks.SelectMany(i => i.ImportOptions.TargetLangCodes).Distinct();
            var segmenters = prepareSegmentation(segmentationLangCodes);

            // Binary imports get Successful status before the worker runs, because the later loops
            // store only tasks whose status is Successful.
            var importTasksToIterate = importTasks.Where(t => t.ImportAsBinary()).ToArray();
            foreach (var t in importTasksToIterate)
            {
                t.Status = DocConverterFramework.Sdk.ImportTask.ImportStatus.Successful;
            }

            var importer = new DocConverterFramework.ImportWorker(segmenters, importTasks);
            importer.DoImport(JobInfo, true);
            // First pass over the results: each failed task sets the job's warning flag and logs
            // its document name, a localized failure text and the error message.
            foreach (var importTask in importer.ImportTasks)
            {
                if (importTask.Status == ImportTask.ImportStatus.Error)
                {
                    Bridarix.Utils.Application.ErrorHandling.ExceptionHandlerHelper.PreserveStackTrace(importTask.ImportError);
                    this.JobInfo.HasWarning = true;
                    JobInfo.LogWarning(importTask.ImportOptions.DocumentName);
                    JobInfo.LogWarningLocalized(ExceptionMessageSources.Common, "Common.Failed");
                    JobInfo.LogWarning(importTask.ImportError.Message);
                }
            }
            var docInfoAdder = getDocumentAdder();
            var results = new List<LiveDocsImportResult>();

            // Second pass: each task is disposed by the using block once it has been handled,
            // whether it was stored, skipped or threw.
            foreach (var importTask in importer.ImportTasks)
            {
                using (importTask)
                {
                    // Failed tasks log another warning and get a Failed result. Tasks with any
                    // other non-success status are skipped silently.
                    if (importTask.Status != ImportTask.ImportStatus.Successful)
                    {
                        if (importTask.Status == ImportTask.ImportStatus.Error)
                        {
                            JobInfo.LogWarningLocalized(ExceptionMessageSources.Common, "Common.Failed");
                            results.Add(LiveDocsImportResult.Failed(importTask.ImportError));
                        }
                        continue;
                    }
                    try
                    {

                        RefDocInfo refDocument = new RefDocInfo();
                        var refdocImportOptions = importTask.ImportOptions.GetAspect<LiveDocsImportOptions>();
                        refDocument.ID = Guid.NewGuid();
                        refDocument.Name = importTask.ImportOptions.DocumentName;
                        refDocument.SourceLangCode = importTask.SourceLangCode;
                        refDocument.KeyWords = refdocImportOptions.Keywords;
                        refDocument.Description = refdocImportOptions.Description;
                        refDocument.OriginalExtension = importTask.ImportOptions.FileExtension;
                        // Taken once per document, so every row of the document carries the same
                        // timestamp.
                        DateTime dateOfPutMetaDataBeingCalled = DateTime.UtcNow;

                        if (importTask.ImportOptions.GetAspect<LiveDocsImportOptions>().ImportAsBinary)
                        {
                            refDocument.DocType = RefDocType.Binary;
                            docInfoAdder.AddDocument(refDocument, importTask.ImportOptions.OriginalPath);
                        }
                        else
                        {
                            var rows = importTask.Content.RowsAsReadOnly();

                            // A document is stored as bilingual if any one of these holds: a
                            // bilingual format is chosen, the config is bilingual, the named
                            // converter was used, or at least one row has non-empty target text.
                            // For example, a plain import where one row already has a translation
                            // still becomes bilingual.
                            if (importTask.ImportOptions.BilingualFormat != ImportOptions.BilingualFormats.No || importTask.ImportOptions.ImportConfig.IsBilingual
                                || importTask.ImportOptions.ImportConfig.ConverterName.Equals("RentaZo.DocConverters.TradosBilingualRTF.BilingualRTFConverter")
                                || rows.Any(x => !x.Target.FinalView.IsEmptyText))
                            {
                                // Only the first target language is recorded on a bilingual
                                // document.
                                refDocument.TargetLangCode = importTask.ImportOptions.TargetLangCodes[0];
                                refDocument.DocType = RefDocType.Bilingual;
                                // Each row keeps its id, its comments, its context id, its
                                // structural tag labels and its whitespace. Every row starts as
                                // NotConfirmed, and getUserNameForRow is called once per row.
                                var doc = new BiLingDocumentCore(refDocument,
                                    rows.Select(r => new BiLingRowData(r.Source, r.Target,
                                        new BiLingRowTag(
                                            r.RowID,
                                            r.Decoration.AllNotInlineCommentsAsString(false), r.Meta.ContextId, dateOfPutMetaDataBeingCalled, getUserNameForRow(), BiLingRowStatusValues.NotConfirmed,
                                            r.Meta.FirstStructuralTagLabel, r.Meta.LastStructuralTagLabel, r.Meta.StartingWhitespaces, r.Meta.EndingWhitespaces
                                            )
                                        )).ToList()
                                    );
                                docInfoAdder.AddDocument(doc, importTask.PreviewStorageFolder, importTask.TagDefinition, importTask.ExternalPreviewInfo);
                            }
                            else
                            {
                                refDocument.DocType = RefDocType.Monolingual;
                                // Monolingual rows take their id from the row's Meta rather than
                                // from the row itself.
                                var doc = new MonoLingDocumentCore(refDocument,
                                    rows.Select(r => new MonoLingRowData(r.Source,
                                        new MonoLingRowTag(r.Meta.RowID,
                                            r.Decoration.AllNotInlineCommentsAsString(false), r.Meta.ContextId, dateOfPutMetaDataBeingCalled, getUserNameForRow(),
                                            r.Meta.FirstStructuralTagLabel, r.Meta.LastStructuralTagLabel, r.Meta.StartingWhitespaces, r.Meta.EndingWhitespaces
                                            )
                                        )).ToList()
                                    );
                                docInfoAdder.AddDocument(doc, importTask.PreviewStorageFolder, importTask.TagDefinition, importTask.ExternalPreviewInfo);
                            }
                        }
                        results.Add(LiveDocsImportResult.Success(refDocument.ID));
                    }
                    catch (Exception e)
                    {
                        Bridarix.Utils.Application.ExceptionHandler.Instance.ProcessException(e, true);
                        results.Add(LiveDocsImportResult.Failed(e));
                    }
                }
            }
            // Called once, after every task has been handled and before the results are published.
            docInfoAdder.Finish();
            this.ImportResults = results.ToArray();
        }
        protected abstract string getUserNameForRow();

        /// <summary>
        /// Disposes every task given to the controller, in addition to the disposal done inside
        /// DoJob.
        /// </summary>
        protected override void doDispose()
        {
            base.doDispose();
            foreach (var importTask in importTasks)
            {
                importTask.Dispose();
            }
        }

        protected abstract IDocumentAdder getDocumentAdder();

        /// <summary>
        /// Receives the distinct target language codes from DoJob. The returned map goes straight
        /// to the import worker.
        /// </summary>
        protected abstract Dictionary<string, ISegmentMatcher> prepareSegmentation(IEnumerable<string> segmentationLangCodes);
    }
}
