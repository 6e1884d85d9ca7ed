/*
 * Imports documents one task at a time and records one telemetry event per target language for
 * each task. A task either goes to a bilingual importer or through a chain of converter
 * configurations. In a chain, the first non-segmenting link imports the whole file, and every
 * later link writes each row of the previous output to a temporary file and imports it as a small
 * document of its own. The rows that result are relabelled and merged, the source and target
 * imports are aligned, and the preview HTML is rewritten with the exported structure of each link.
 * After that comes common post-processing: tagging, segmentation, splitting of long segments,
 * preview sanitizing, a helper file, default external preview ids, queuing of embedded objects,
 * filling of tag-only targets and storage of embedded matches. The field currentImportTask holds
 * the task in progress, and the private helpers read its file system and folders.
 */
using Bridarix.Utils;
using RentaZo.Common;
using Segment = RentaZo.CoreStructures.Segment;
using RentaZo.Common.Model;
using RentaZo.Common.Telemetry;
using RentaZo.Common.Telemetry.AppInsights;
using RentaZo.CoreStructures;
using RentaZo.CoreStructures.DocElements;
using RentaZo.DocConverterFramework.Import;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.Languages;
using RentaZo.TranslationEnvironment;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security;
using System.Text;
using System.Text.RegularExpressions;
using static RentaZo.CoreStructures.SegmentBuilder;
using ImportMetaData = RentaZo.DocConverterFramework.Sdk.ImportMetaData;
using MetaDataType = RentaZo.DocConverterFramework.Sdk.MetaDataType;
using Language = RentaZo.Languages.Language;
using RowDecorations = RentaZo.CoreStructures.RowDecorations;

namespace RentaZo.DocConverterFramework
{
    /// <summary>
    /// Holds one import setup and works through its tasks in DoImport. Helpers such as
    /// SaveConfigFileForExport and CreateHelperFileWithOriginalName take no task argument and use
    /// the currentImportTask field, so they may only run while DoImport is processing a task.
    /// </summary>
    public class ImportWorkerImplementation
    {
        /// <summary>
        /// Translation state that CopyTagOnlySourcesToEmptyTarget writes on rows whose source holds
        /// only tags, and only in monolingual, non-bilingual imports.
        /// </summary>
        private const ushort ConfirmedTranslationState = 1000;

        private IProgressContext progressListener;
        private ImportWorkerImplementationSetup importWorkerSetup;
        /// <summary>
        /// Set at the start of each loop iteration in DoImport. The catch and finally blocks use it
        /// to mark the failed task, so it must be assigned before anything in the iteration can
        /// throw.
        /// </summary>
        private ImportTask currentImportTask;

        /// <summary>
        /// Overwritten by every task that reaches the embedded-object step in DoImport, so after
        /// the call it describes the last task that got that far.
        /// </summary>
        public bool HadEmbeddedObjects;

        /// <summary>
        /// Resolved from the dependency container on every access. The result can be null, which is
        /// why DoImport calls TrackEvent through the null-conditional operator.
        /// </summary>
        public static IRentazoTelemetryLogger TelemetryLogger => MSDependencyContainer.Instance.ServiceProvider.GetService<IRentazoTelemetryLogger>();

        /// <summary>
        /// Chained import should produce warning if formatting gets lost.
        /// 
        /// Message should appear once only.
        /// </summary>
        private class ImportWarningStatusInfo
        {
            /// <summary>
            /// True if warning about loss of formatting already shown,
            /// false otherwise.
            /// </summary>
            bool formatingWarningShown = false;
            
            /// <summary>
            /// True if formatting removed since last import warning check,
            /// false otherwise.
            /// </summary>
            bool formattingRemoved = false;
            
            /// <summary>
            /// Warning can be set by providing the method with the "status".
            /// </summary>
            public bool FormattingRemoved
            {
                set
                {
                    UpdateBoolStateFlag(value, ref formattingRemoved);
                }
            }

            /// <summary>
            /// If value true and "updateFlag" is false, check warnings and set "updateFlag" to true.
            /// If value true and "updateFlag" is true, do nothing, as no more warnings.
            /// Does nothing if value false.
            /// </summary>
            /// <param name="value">true to check warnings/false</param>
            /// <param name="flagToUpdate">Flag to update</param>
            private void UpdateBoolStateFlag(bool value, ref bool flagToUpdate)
            {
                if (flagToUpdate)
                    return; // no more warnings to show
                if (!value)
                    return; // no need to update
                flagToUpdate = true;
                // DisplayWarnings reads formattingRemoved, so the flag must already be true when
                // it is called. Later sets return at the first check because the flag stays true,
                // so one instance logs the warning at most once.
                DisplayWarnings();
            }

            /// <summary>
            /// Progress listener the warning has to be displayed to.
            /// </summary>
            IProgressContext progressListener;

            /// <param name="progressListener">Error to be given in case of warning</param>
            public ImportWarningStatusInfo(IProgressContext progressListener)
            {
                this.progressListener = progressListener;
            }

            private void DisplayWarnings()
            {
                if (!formatingWarningShown
                    && formattingRemoved)
                {
                    formatingWarningShown = true;
                    progressListener.LogWarningLocalized(
                        ExceptionMessageSources.LocalConverter,
                        "SegmentBuilder.Chaining.FormattingInformationRemoved"
                    );
                }
            }
        }

        /// <summary>
        /// Receives one entry from JoinRanges for each range of rows that is merged while aligning
        /// source and target imports. DoImport logs every entry held here after each chain link.
        /// </summary>
        private List<JoinedRangeLogInformation> importJoinWarningCollector = new List<JoinedRangeLogInformation>();

        /// <param name="progressListener">Listener to display errors and common messages</param>
        /// <param name="importWorkerSetup">Setup to perform the import with</param>
        public ImportWorkerImplementation(IProgressContext progressListener, ImportWorkerImplementationSetup importWorkerSetup)
        {
            this.progressListener = progressListener;
            this.importWorkerSetup = importWorkerSetup;
        }

        /// <summary>
        /// Processes the tasks of the setup in order. Each task runs inside its own
        /// try/catch/finally, so an exception marks only that task as Error and the loop goes on to
        /// the next one. The `continue` statements for cancellation still run the finally block but
        /// skip the telemetry at the end of the iteration.
        /// </summary>
        public void DoImport()
        {
            // The bound is read again on every pass. Embedded-object tasks appended to ImportTasks
            // further down are therefore processed later in this same call.
            for (int taskNumber = 0; taskNumber < importWorkerSetup.ImportTasks.Count; ++taskNumber)
            {
                // A new pool for each task. It is passed to every converter lookup and controller
                // the task creates, including the imports of individual rows in a chain.
                ConverterPool converterPool = DocumentConverterFactory.CreateConverterPool();
                try
                {
                    currentImportTask = importWorkerSetup.ImportTasks[taskNumber];
                    DocumentImportTelemetryAspect documentImportTelemetryAspect =
                        DocumentImportTelemetryAspectHelper.GetDocumentImportTelemetryAspect(currentImportTask);

                    // One event per target language, so a task with targets de and fr yields two
                    // events. They share every other field and are only sent at the end of the
                    // iteration.
                    List<DocumentImportEvent> documentImportMeasurements = 
                        new List<DocumentImportEvent>();

                    foreach (string targetLangCode in currentImportTask.ImportOptions.TargetLangCodes)
                    {
                        documentImportMeasurements.Add(
                            new DocumentImportEvent()
                            {
                                FileExtension = documentImportTelemetryAspect.FileExtensionOverride ?? currentImportTask.ImportOptions.FileExtension,
                                CustomFilterConfigUsed = (currentImportTask.ImportOptions.ImportMetaData is not null
                                                          && currentImportTask.ImportOptions.ImportMetaData.Type !=
                                                          MetaDataType.None).ToString(),
                                IsReimport =
                                    (currentImportTask.ImportOptions.GetAspect<TranslationDocImportOptions>()?.ImportAction ==
                                     TranslationDocImportOptions.ImportActions.Reimport).ToString(),
                                IsLocalProject = currentImportTask.IsLocalProjectTranslationDocImport.ToString(),
                                ImportSource = documentImportTelemetryAspect.ImportSource,
                                ProjectIdHash = Bridarix.Telemetry.Utils.HashHelper.ComputeHash(documentImportTelemetryAspect.ProjectGuid),
                                SourceLanguage = currentImportTask.SourceLangCode,
                                TargetLanguage = targetLangCode
                            });
                    }

                    // Cancellation is checked before any work starts. The task is marked Cancelled
                    // and the loop moves on without sending telemetry.
                    if (progressListener.IsCancelled)
                    {
                        currentImportTask.Status = ImportTask.ImportStatus.Cancelled;
                        continue;
                    }

                    progressListener.CurrentProgress = 0;

                    if (currentImportTask.IsEmbeddedObjectsImportTask)
                    {
                        progressListener.LogInfoLocalized(ExceptionMessageSources.LocalConverter, "Project.ImportingDocEmbedded",
                                                          currentImportTask.ImportOptions.DocumentName);
                    }

                    // The report is created before any conversion, so the catch and finally blocks
                    // normally find one ready to receive the error.
                    currentImportTask.Report = new ImportReport
                    {
                        SourceFile = currentImportTask.ImportOptions.OriginalPath
                    };
                    // A skipped task becomes Cancelled. The status test below then sends it to the
                    // else branch, which only fills in the default filter name for telemetry.
                    if (currentImportTask.ImportOptions.Skip)
                    {
                        currentImportTask.Status = ImportTask.ImportStatus.Cancelled;
                    }

                    // Only tasks that were never started are imported. A task whose status was set
                    // earlier keeps that status and only gets the default filter name in its
                    // telemetry.
                    if (currentImportTask.Status == ImportTask.ImportStatus.NotStarted)
                    {
                        if (currentImportTask.KnownProblem ==
                            ImportTask.KnownIssues.ConfigChangedForRemoteImportWarning
                            && progressListener != null)
                        {
                            string message =
                                RentaZoResourceManager.Instance.GetString(
                                    "ImportOptionsDisplayRecord.ToolTips.ConfigChangedForRemoteImportWarning");
                            progressListener.LogWarning(message);
                        }

                        // The bilingual path hands the whole document to a bilingual importer. The
                        // chain logic, the tagging and the post-processing below do not run for
                        // it.
                        if (currentImportTask.ImportOptions.BilingualFormat == ImportOptions.BilingualFormats.GenericBilingualFormats)
                        {
                            IBilingualImporter importer = BilingualImporterFactory.GetImporter(currentImportTask, progressListener);
                            TrySetLogicalFilterNameForMeasurements(documentImportMeasurements, currentImportTask, documentImportTelemetryAspect, importer.LogicalFilterName);
                            importer.ImportDocument();
                        }
                        else
                        {
                            // Metadata is saved before the chain runs. Telemetry gets the logical
                            // filter name of the task's import configuration, because no bilingual
                            // name exists on this path.
                            currentImportTask.SaveImportMetaData();
                            TrySetLogicalFilterNameForMeasurements(documentImportMeasurements, currentImportTask, documentImportTelemetryAspect, bilingualLogicalFilterName: null);

                            // Divides the task's configuration into non-segmenting links, an
                            // optional segmenting configuration, tagging configurations and the
                            // flags queried below.
                            ChainedImportConfigStructure chainedConfs = new ChainedImportConfigStructure(currentImportTask.ImportOptions.ImportConfig);

                            // With no non-segmenting links, the segmenting configuration imports
                            // the file directly as link 1. It uses the segment matcher of the
                            // first target language.
                            if (chainedConfs.NonSegmentingConfigs.Count == 0)
                            {
                                PerformNonchainedImport(
                                        progressListener,
                                        chainedConfs.SegmentingConfig,
                                        chainedConfs.ProcessesBreakingWses(linkNumber: 1),
                                        converterPool,
                                        currentImportTask,
                                        importWorkerSetup.SegmentMatchers[currentImportTask.ImportOptions.TargetLangCodes[0]]
                                    );
                            }
                            else
                            {
                                // Holds the rows produced by the previous link. It starts as the
                                // output of the first non-segmenting link, which imports the
                                // original file.
                                ImportResult importedRows = new ImportResult();

                                PerformNonSegmentingImportOnTheFile(
                                        progressListener,
                                        chainedConfs.NonSegmentingConfigs[0],
                                        chainedConfs.ProcessesBreakingWses(linkNumber: 1),
                                        converterPool,
                                        importedRows,
                                        currentImportTask
                                    );

                                // One tracker for the whole chain of this task, so the warning
                                // about lost formatting appears at most once per task, however
                                // many rows lose formatting.
                                ImportWarningStatusInfo warningStatus =
                                    new ImportWarningStatusInfo(progressListener);

                                if (progressListener.IsCancelled)
                                {
                                    currentImportTask.Status = ImportTask.ImportStatus.Cancelled;
                                    continue;
                                }

                                // Serves as the index into NonSegmentingConfigs and as the suffix
                                // of the link folder. The second non-segmenting configuration, at
                                // index 1, writes into "fc1".
                                int importCount = 1;
                                bool previewExists = true;
                                // Looks for preview paragraphs once, after the first link. Only
                                // top-level *.htmlp files count. If there are none, the skeleton
                                // dictionaries stay null and the preview is never rewritten.
                                if (currentImportTask.FileSystem.Directory.GetFiles(currentImportTask.PreviewStorageFolder, "*.htmlp", System.IO.SearchOption.TopDirectoryOnly).ToList().Count == 0)
                                {
                                    previewExists = false;
                                }

                                // Records whether the first link already produced external preview
                                // ids or document data. HandleNewLinkImportOfRow uses this to warn
                                // once instead of silently overwriting them.
                                var ext = new ExternalPreviewInfoWarnings();
                                if (currentImportTask.ExternalPreviewInfo != null)
                                {
                                    ext.ExternalPreviewInfoAlreadyDefined = !currentImportTask.ExternalPreviewInfo.IsEmpty;
                                    ext.ExternalPreviewInfoDocDataAlreadyDefined = currentImportTask.ExternalPreviewInfo.HasAnyDocumentData;
                                }

                                // Runs the remaining non-segmenting links in order. Each link
                                // reads importedRows and produces a new merged result, which
                                // becomes the input of the next link.
                                while (importCount < chainedConfs.NonSegmentingConfigs.Count)
                                {
                                    if (currentImportTask.Status == ImportTask.ImportStatus.Cancelled)
                                        break;

                                    LabelTransformationDictionary labelTransformation = new LabelTransformationDictionary();
                                    string linkStorageFolder = Path.Combine(
                                            currentImportTask.StorageFolder,
                                            "fc" + importCount.ToString()
                                        );

                                    currentImportTask.FileSystem.Directory.CreateDirectory(linkStorageFolder);

                                    ImportResult mergedImportResult = new ImportResult();

                                    // Maps the index of each parent row to the exported skeleton
                                    // HTML of its child import. PreviewUpdateAccordingToChain
                                    // later puts these into the preview.
                                    Dictionary<int, string> previewLabelsAndSkeletons = previewExists ? new Dictionary<int, string>() : null;

                                    for (int i = 0; i < importedRows.Rows.Count; i++)
                                    {
                                        if (progressListener.IsCancelled)
                                        {
                                            currentImportTask.Status = ImportTask.ImportStatus.Cancelled;
                                            break;
                                        }

                                        // A row that shares a structural label with a neighbour
                                        // means an earlier link split one structural unit into
                                        // several rows. A chain does not allow this, so the task
                                        // fails.
                                        if (StructuralLabelsMatchWithNeighbours(i, importedRows.Rows))
                                        {
                                            throw new Exception("Filters should not create segmentation within a filter chain. Only the last filter should enable language rule based segmentation, or produce segmentation barriers within a structural unit.");
                                        }

                                    // Each row of the previous output is imported as a separate
                                    // document. NonSegmentingSegmentationHandler keeps these
                                    // middle links from splitting text into segments.
                                    PerformChainedImportOfGivenRow(
                                            progressListener,
                                            importedRows.Rows[i], i, warningStatus,
                                            linkStorageFolder,
                                            chainedConfs.NonSegmentingConfigs[importCount],
                                            chainedConfs.ProcessesBreakingWses(linkNumber: importCount + 1),
                                            new NonSegmentingSegmentationHandler(),
                                            converterPool, mergedImportResult, labelTransformation,
                                            currentImportTask,
                                            ext,
                                            importJoinWarningCollector,
                                            previewLabelsAndSkeletons
                                        );
                                    }

                                    // Every entry collected so far becomes a user-visible warning
                                    // that describes how source and target parts were merged into
                                    // one grid row.
                                    foreach (JoinedRangeLogInformation joinedRangeLog in importJoinWarningCollector)
                                    {
                                        progressListener.LogWarning(string.Format("During import the original row {0} was segmented in {1} source and {2} target segment parts, of which have been joined {3} source and {4} target segment parts into the grid row {5}.", joinedRangeLog.RowNumber, joinedRangeLog.SourceRowSegmentCount, joinedRangeLog.TargetRowSegmentCount, joinedRangeLog.SourceJoinedSegmentsCount, joinedRangeLog.TargetJoinedSegmentsCount, joinedRangeLog.JoinedSegmentRowNumber));
                                    }

                                    // Each link keeps its own label conversion table in its
                                    // folder.
                                    labelTransformation.Save(linkStorageFolder, "LabConversionTable.dat");

                                    // The merged output becomes the input of the next link. It is
                                    // also copied into Content, so the task holds the latest
                                    // result if the loop stops early.
                                    importedRows = mergedImportResult;
                                    currentImportTask.Content.CopyDataWithVersionMigration(mergedImportResult);

                                    // Replaces the labelled spans in the preview paragraphs with
                                    // the skeletons this link exported, so the preview follows the
                                    // structure of the new link.
                                    PreviewUpdateAccordingToChain(previewLabelsAndSkeletons, currentImportTask, chainedConfs.NonSegmentingConfigs[0], converterPool, importCount);
                                    ++importCount;
                                }

                                // The segmenting configuration is always the last link. Only this
                                // link is given a real segment matcher.
                                if (chainedConfs.SegmentingConfig != null)
                                {
                                    if (!progressListener.IsCancelled)
                                    {
                                        // Content is cleared because this link appends its rows
                                        // straight into Content, which is passed as the merged
                                        // result.
                                        currentImportTask.Content.Clear();
                                        LabelTransformationDictionary labelTransformation =
                                            new LabelTransformationDictionary();

                                        string linkStorageFolder = Path.Combine(
                                                currentImportTask.StorageFolder,
                                                "fc" + importCount.ToString()
                                            );

                                        currentImportTask.FileSystem.Directory.CreateDirectory(linkStorageFolder);

                                        Dictionary<int, string> previewLabelsAndSkeletons = previewExists ? new Dictionary<int, string>() : null;

                                        for (int i = 0; i < importedRows.Rows.Count; ++i)
                                        {
                                            if (progressListener.IsCancelled)
                                            {
                                                currentImportTask.Status = ImportTask.ImportStatus.Cancelled;
                                                break;
                                            }

                                            if (StructuralLabelsMatchWithNeighbours(i, importedRows.Rows))
                                            {
                                                throw new Exception("Filters should not create segmentation within a filter chain. Only the last filter should enable language rule based segmentation, or produce segmentation barriers within a structural unit.");
                                            }

                                            // The segmenting link uses the matcher of the first
                                            // target language. Rows are checked and imported the
                                            // same way as in the middle links.
                                            PerformChainedImportOfGivenRow(
                                                    progressListener,
                                                    importedRows.Rows[i], i, warningStatus,
                                                    linkStorageFolder, chainedConfs.SegmentingConfig,
                                                    chainedConfs.ProcessesBreakingWses(linkNumber: chainedConfs.NonSegmentingConfigs.Count + 2),
                                                    importWorkerSetup.SegmentMatchers[currentImportTask.ImportOptions.TargetLangCodes[0]],
                                                    converterPool, currentImportTask.Content, labelTransformation,
                                                    currentImportTask,
                                                    ext,
                                                    importJoinWarningCollector,
                                                    previewLabelsAndSkeletons
                                                );
                                        }

                                        foreach (JoinedRangeLogInformation joinedRangeLog in importJoinWarningCollector)
                                        {
                                            progressListener.LogWarning(string.Format("During import the original row {0} was segmented in {1} source and {2} target segment parts, of which have been joined {3} source and {4} target segment parts into the grid row {5}.", joinedRangeLog.RowNumber, joinedRangeLog.SourceRowSegmentCount, joinedRangeLog.TargetRowSegmentCount, joinedRangeLog.SourceJoinedSegmentsCount, joinedRangeLog.TargetJoinedSegmentsCount, joinedRangeLog.JoinedSegmentRowNumber));
                                        }

                                        labelTransformation.Save(linkStorageFolder, "LabConversionTable.dat");

                                        // Here importCount equals the number of non-segmenting
                                        // links. NonSegmentingConfigs[0] only affects the label
                                        // offset when that number is 1.
                                        PreviewUpdateAccordingToChain(previewLabelsAndSkeletons, currentImportTask, chainedConfs.NonSegmentingConfigs[0], converterPool, importCount);
                                    }
                                }

                                // Stores the full chain configuration in the storage folder as
                                // doc.config, so export can rebuild the same chain.
                                SaveConfigFileForExport(currentImportTask.ImportOptions.ImportConfig);

                                // The tag definition gathered from the links is run through the
                                // chain's converter, and its result replaces the definition of the
                                // task.
                                TagDefinitionConverter tagDefConverter = new TagDefinitionConverter(currentImportTask.ImportOptions.ImportConfig);
                                tagDefConverter.ConvertList(currentImportTask.TagDefinition);

                                currentImportTask.TagDefinition = tagDefConverter.GetTagDefinition();
                                // Marks the task as produced by the chained converter, then as
                                // successful.
                                currentImportTask.FilterName =
                                    "RentaZo.DocConverters.ChainedConverter.ChainedConverter";
                                currentImportTask.Status = ImportTask.ImportStatus.Successful;
                            }

                            // Post-processing shared by the chained and non-chained paths. It is
                            // skipped entirely once the user has cancelled.
                            if (!progressListener.IsCancelled)
                            {
                                foreach (var taggingConfig in chainedConfs.TaggingConfigs)
                                {
                                    // Each tagging configuration runs over every row. It gets a
                                    // copy of the row's source and target segment ranges, and the
                                    // ranges are then merged back into the decoration, with true
                                    // for the source side and false for the target side.
                                    var taggingArrangement =
                                        (taggingConfig as ISegmentTagger);
                                    for (int taggingRowId = 0; taggingRowId < currentImportTask.Content.Rows.Count; taggingRowId++)
                                    {
                                        var row = currentImportTask.Content.Rows[taggingRowId].TranslationRow;

                                        var sourceSegmentRanges =
                                            new List<RowDecorations.SegmentRange>(row.Decoration.SourceSegmentRanges);
                                        var taggedSource = taggingArrangement.TagSegment(
                                                row.Source,
                                                sourceSegmentRanges
                                            );
                                        row.__Decoration.MergeSegmentRangesWithList(
                                                true,
                                                sourceSegmentRanges
                                            );

                                        var targetSegmentRanges =
                                            new List<RowDecorations.SegmentRange>(row.Decoration.TargetSegmentRanges);
                                        var taggedTarget = taggingArrangement.TagSegment(
                                                row.Target,
                                                targetSegmentRanges
                                            );
                                        row.__Decoration.MergeSegmentRangesWithList(
                                                false,
                                                targetSegmentRanges
                                            );

                                        // The row is rebuilt with the tagged segments and keeps
                                        // its original meta and its updated decoration.
                                        currentImportTask.Content.Rows[taggingRowId].TranslationRow =
                                            new TranslationRowImpl(
                                                    taggedSource, taggedTarget,
                                                    row.Meta, row.__Decoration
                                                );
                                    }
                                }

                                // Segmentation for the whole chain happens here only when the
                                // chain structure asks for it, again with the matcher of the first
                                // target language.
                                if (chainedConfs.PerformSegmentationAtTheEnd)
                                {
                                    SegmentRows(
                                            currentImportTask.Content.Rows,
                                            importWorkerSetup.SegmentMatchers[currentImportTask.ImportOptions.TargetLangCodes[0]],
                                            progressListener
                                        );
                                }

                                // Splits segments that exceed the length or inline-tag limits of
                                // SplitSegmentHelper. This runs after any segmentation, so rows
                                // that segmentation produces are also limited.
                                LongSegmentHandler.ChopUpLongSegments(
                                       currentImportTask,
                                       progressListener,
                                       SplitSegmentHelper.MAX_SEGMENT_LENGTH,
                                       SplitSegmentHelper.MAX_NUMBER_OF_ITAGS
                                   );

                                PreviewSanitizer.SanitizePreview(
                                        currentImportTask.PreviewStorageFolder,
                                        progressListener
                                    );

                                // An empty file named after the original document is placed in the
                                // storage folder. See CreateHelperFileWithOriginalName.
                                CreateHelperFileWithOriginalName(Path.GetFileName(currentImportTask.ImportOptions.OriginalPath),
                                    currentImportTask.StorageFolder);

                                currentImportTask.OverwriteVersionRestrictionsInMetaData();

                                // Reads as "null, or (empty and without document data)" because &&
                                // binds tighter than ||. Only then is a default preview-id map
                                // generated.
                                if (currentImportTask.ExternalPreviewInfo == null ||
                                    currentImportTask.ExternalPreviewInfo.IsEmpty &&
                                    !currentImportTask.ExternalPreviewInfo.HasAnyDocumentData)
                                {
                                    Dictionary<string, string> additionalParams = new Dictionary<string, string>();

                                    // One random prefix per task. Every structural label used by a
                                    // row maps to prefix-label: a row spanning labels 2..4 adds
                                    // prefix-2, prefix-3 and prefix-4, and labels shared between
                                    // rows are added once.
                                    var prefix = "mQ-default-" + Guid.NewGuid();

                                    var labelMappings = new Dictionary<int, string>();
                                    foreach (var row in currentImportTask.Content.Rows)
                                    {
                                        if (row.TranslationRow.Meta.FirstStructuralTagLabel >= 0)
                                        {
                                            for (int i = row.TranslationRow.Meta.FirstStructuralTagLabel;
                                                 i <= row.TranslationRow.Meta.LastStructuralTagLabel;
                                                 i++)
                                            {
                                                if (!labelMappings.ContainsKey(i))
                                                {
                                                    labelMappings.Add(i, prefix + "-" + i);
                                                }
                                            }
                                        }
                                    }

                                    currentImportTask.ExternalPreviewInfo = new ExternalPreviewInfo(
                                            additionalParams, labelMappings
                                        );
                                }
                            }
                        }

                        if (progressListener.IsCancelled)
                        {
                            currentImportTask.Status = ImportTask.ImportStatus.Cancelled;
                            continue;
                        }

                        // Embedded objects found by this task are queued as new tasks at the end
                        // of the list, so the loop in DoImport imports them next.
                        HadEmbeddedObjects = (currentImportTask.EmbeddedObjects.Length > 0);
                        if (HadEmbeddedObjects)
                        {
                            foreach (ImportTask task in currentImportTask.EmbeddedObjects)
                            {
                                // The queued child tasks do not import their own embedded objects,
                                // which limits nesting to one level per DoImport call.
                                task.ImportOptions.ImportEmbeddedObjects = false;
                            }
                            importWorkerSetup.ImportTasks.AddRange(currentImportTask.EmbeddedObjects);
                        }

                        if (importWorkerSetup.AutoPopulateTarget)
                        {
                            // When the setup asks for it, rows whose source consists only of tags
                            // get that source copied into an empty target. See
                            // CopyTagOnlySourcesToEmptyTarget.
                            CopyTagOnlySourcesToEmptyTarget(currentImportTask);
                        }

                        // Provide embedded matches only if it is not bilingual!
                        if (currentImportTask.ImportOptions
                                .BilingualFormat != ImportOptions.BilingualFormats.GenericBilingualFormats)
                        {
                            BuildEmbeddedSegmentMatchesIfAnyMatchInContent(currentImportTask);
                        }
                    }
                    else
                    {
                        // Tasks that were not imported, for example skipped ones, still report the
                        // default filter name.
                        foreach (DocumentImportEvent documentImportMeasurement in documentImportMeasurements)
                        {
                            documentImportMeasurement.LogicalFilterName
                                = documentImportTelemetryAspect.DefaultFilterName;
                        }
                    }

                    // The segment count is the number of content rows at this point. It is written
                    // into every language event before each event is sent.
                    int numberOfSegments = currentImportTask.Content.Rows.Count;
                    foreach (DocumentImportEvent documentImportMeasurement in documentImportMeasurements)
                    {
                        documentImportMeasurement.NumberOfSegments = numberOfSegments.ToString();
                        TelemetryLogger?.TrackEvent(documentImportMeasurement);
                    }
                }
                catch (Exception ex)
                {
                    // Any exception from the import of this task lands here. The task is marked
                    // Error, and the report is created if it does not exist yet.
                    currentImportTask.Status = ImportTask.ImportStatus.Error;
                    currentImportTask.ImportError = ex;

                    if (currentImportTask.Report == null)
                    {
                        currentImportTask.Report = new ImportReport();
                        currentImportTask.Report.SourceFile = currentImportTask.ImportOptions.OriginalPath;
                    }

                    currentImportTask.Report.Error = ex;
                }
                finally
                {
                    // Also covers tasks that ended as Error without an exception reaching the
                    // catch block. Their report gets a generic exception if no error was recorded.
                    if (currentImportTask.Status == ImportTask.ImportStatus.Error)
                    {
                        if (currentImportTask.Report == null)
                        {
                            currentImportTask.Report = new ImportReport { SourceFile = currentImportTask.ImportOptions.OriginalPath };
                        }

                        currentImportTask.Report.Error = currentImportTask.ImportError
                            ?? new ApplicationException("Import failed for an unknown reason.");

                        if (currentImportTask.Status == ImportTask.ImportStatus.Error)
                        {
                            Logger.WriteError("Import failed.", currentImportTask.ImportError);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Decides, whether a row has the same structural tag label values in the previous or the next neighbour
        /// </summary>
        /// <param name="rowId">The row for which we have to decide</param>
        /// <param name="rows">The original set of rows</param>
        /// <returns>true if the row has a structural tag exactly matched in the neighbours, i.e. to any of them; false otherwise</returns>
        private bool StructuralLabelsMatchWithNeighbours(int rowId, List<ImportResultRow> rows)
        {
            // A single row has no neighbours. The callers loop over existing indices, so an empty
            // list never reaches this method.
            if (rows.Count == 1) { return false; }
            if (rowId == 0)
            {
                return rows[rowId].TranslationRow.Meta.LastStructuralTagLabel ==
                    rows[rowId + 1].TranslationRow.Meta.FirstStructuralTagLabel;
            }
            else if (rowId == rows.Count - 1)
            {
                return rows[rowId].TranslationRow.Meta.FirstStructuralTagLabel ==
                    rows[rowId - 1].TranslationRow.Meta.LastStructuralTagLabel;
            }
            else
            {
                // Middle rows compare on both sides. With first=5 and last=5 for row i and a
                // previous row whose last label is 5, the result is true.
                return rows[rowId].TranslationRow.Meta.FirstStructuralTagLabel == rows[rowId - 1].TranslationRow.Meta.LastStructuralTagLabel ||
                    rows[rowId].TranslationRow.Meta.LastStructuralTagLabel == rows[rowId + 1].TranslationRow.Meta.FirstStructuralTagLabel;
            }
        }

        /// <summary>
        /// Rewrites every top-level preview paragraph file. Each span or tspan start tag carrying
        /// data-labIdx is replaced by the skeleton exported for the matching parent row, and the
        /// original content up to the closing tag is dropped. The skeletons come from
        /// PerformChainedImportOfGivenRow, keyed by parent row index.
        /// </summary>
        private void PreviewUpdateAccordingToChain(Dictionary<int, string> previewLabelsAndSkeletons, ImportTask currentImportTask, DocumentConverterConfigurationBase nonSegmentingConfig, ConverterPool converterPool, int importCount)
        {
            // Nothing was exported for this link, so the preview stays unchanged.
            if (previewLabelsAndSkeletons == null || previewLabelsAndSkeletons.Count == 0)
                return;

            var htmlParagraphs = currentImportTask.FileSystem.Directory.GetFiles(currentImportTask.PreviewStorageFolder, "*.htmlp", System.IO.SearchOption.TopDirectoryOnly).ToList();
            if (htmlParagraphs.Count == 0)
            {
                return;
            }
            // Preview labels are converted to row indices by subtracting this offset. Only for the
            // first chained link over a paragraph-based converter is the offset 0, because there
            // the labels start at 0.
            int importNumberOffset = 1;
            if (importCount == 1)
            {
                IDocumentConverter nonSegmentingDocumentHandler = DocumentConverterFactory.GetConverterForConfiguration(nonSegmentingConfig, converterPool);

                if (nonSegmentingDocumentHandler is ParagraphBasedConverterBase)
                {

                    importNumberOffset = 0;
                }
            }

            // Each file is written to a temporary file and then copied back over the original, so
            // a failure while reading never leaves a half-written preview.
            foreach (string href in htmlParagraphs)
            {
                string tempFile;
                using (TempPathHelper.GetTempFileForScope(out tempFile))
                {
                    // Only span and tspan start tags are candidates for replacement. The
                    // comparison uses the tag name in lower case.
                    List<IPreviewSpanStrings> tagsToProcessAttribs = new List<IPreviewSpanStrings>();
                    tagsToProcessAttribs.Add(new PreviewSpanStrings());
                    tagsToProcessAttribs.Add(new PreviewTspanStrings());
                    int actualReplacementsInFileUntilNow = 0;
                    using (StreamReader reader = new StreamReader(currentImportTask.FileSystem.File.OpenRead(href)))
                    {
                        using (RentaZoXmlReader xmlReader = new RentaZoXmlReader(reader, null, false))
                        {
                            using (StreamWriter previewWriter = new StreamWriter(currentImportTask.FileSystem.File.Create(tempFile), reader.CurrentEncoding ?? Encoding.UTF8))
                            {
                                while (!xmlReader.EOF)
                                {
                                    xmlReader.Read();
                                    if (xmlReader.State == RentaZoXmlReaderStates.stag)
                                    {
                                        RentaZoXmlITag itag = xmlReader.Tag;
                                        string tagName = itag.Name.ToLowerInvariant();
                                        IPreviewSpanStrings selectedItagPnahac = tagsToProcessAttribs.FirstOrDefault(p => p.SpanTagName == tagName);
                                        if (selectedItagPnahac != null)
                                        {
                                            bool wasReplacementFound = false;
                                            for (int i = 0; i < itag.Attributes.Length; ++i)
                                            {
                                                RentaZoXmlAttr attribute = itag.Attributes[i];
                                                // With an offset of 1, data-labIdx="3" writes the
                                                // skeleton of row index 2. int.Parse throws on a
                                                // non-numeric value, and the indexer throws
                                                // KeyNotFoundException when no skeleton exists for
                                                // that row.
                                                if (attribute.Name == "data-labIdx")
                                                {
                                                    wasReplacementFound = true;
                                                    actualReplacementsInFileUntilNow += 1; // We also write the skeleton instead of the segmenttag.
                                                    previewWriter.Write(previewLabelsAndSkeletons[int.Parse(attribute.Value) - importNumberOffset]);
                                                }
                                            }
                                            // While the count is above zero, span or tspan tags
                                            // without the attribute raise the count when open and
                                            // lower it when closed. The closing tag that brings
                                            // the count back to 0 is also skipped.
                                            if (!wasReplacementFound && actualReplacementsInFileUntilNow > 0)
                                            {
                                                if (itag.Type == RentaZoXmlITagType.Open)
                                                {
                                                    actualReplacementsInFileUntilNow += 1;
                                                }
                                                else if (itag.Type == RentaZoXmlITagType.Close)
                                                {
                                                    actualReplacementsInFileUntilNow -= 1;
                                                }

                                                continue;
                                            }
                                        }
                                    }

                                    // Nodes are copied unchanged only outside a replaced element.
                                    // Everything inside one is dropped because its skeleton has
                                    // already been written.
                                    if (actualReplacementsInFileUntilNow == 0)
                                    {
                                        previewWriter.Write(xmlReader.FullValue);
                                    }
                                }
                            }
                        }
                    }

                    currentImportTask.FileSystem.File.Copy(tempFile, href, true);
                }

            }
        }

        /// <summary>
        /// Fills the filter-name fields of the telemetry events. Any exception is only logged, so a
        /// missing configuration never fails the import itself.
        /// </summary>
        private void TrySetLogicalFilterNameForMeasurements(List<DocumentImportEvent> documentImportMeasurements, ImportTask currentImportTask, DocumentImportTelemetryAspect documentImportTelemetryAspect, string bilingualLogicalFilterName)
        {
            try
            {
                foreach (DocumentImportEvent documentImportMeasurement in documentImportMeasurements)
                {
                    if (bilingualLogicalFilterName is not null)
                    {
                        documentImportMeasurement.LogicalFilterName = bilingualLogicalFilterName;
                    }
                    else
                    {
                        documentImportMeasurement.LogicalFilterName =
                            currentImportTask.ImportOptions.ImportConfig.LogicalFilterName;
                        // Reported as "True" only when a default filter name is known and the
                        // configured name differs from it.
                        documentImportMeasurement.NotDefaultFilterUsed =
                            (documentImportTelemetryAspect.DefaultFilterName is not null
                             && documentImportMeasurement.LogicalFilterName !=
                             documentImportTelemetryAspect.DefaultFilterName).ToString();
                    }
                }
            }
            catch (Exception e)
            {
                Logger.WriteError("Error while trying to determine the logical filter name of the document converter used.", e);
            }
        }

        /// <summary>
        /// Pruning runs on a clone, so the live import configuration is left intact for the
        /// tag-definition step that follows in DoImport.
        /// </summary>
        private void SaveConfigFileForExport(DocumentConverterConfigurationBase configToSave)
        {
            var config = configToSave.Clone();
            config.PruneAfterImport();
            using (Stream configStream =
                    currentImportTask.FileSystem.FileStream.New(Path.Combine(currentImportTask.StorageFolder, "doc.config"),
                            System.IO.FileMode.OpenOrCreate)
                  )
            {
                config.SaveDataContent(configStream);
            }
        }

        private void CreateHelperFileWithOriginalName(string origFileName, string storageFolder)
        {
            // Removes every non-ASCII character, so "Ünïcode.docx" becomes "ncode.docx". A base
            // name longer than 100 characters is cut to 100 and keeps its extension.
            string newFileName = Regex.Replace(origFileName, "[^\x00-\x7F]", "");
            if (Path.GetFileNameWithoutExtension(newFileName).Length > 100)
            {
                newFileName = Path.GetFileNameWithoutExtension(newFileName).Substring(0, 100) + Path.GetExtension(newFileName);
            }

            string helperPath = Path.Combine(storageFolder, newFileName);

            // Creates the file only when it is missing, and creates it empty. The stream is closed
            // right away, even if Create throws.
            if (!currentImportTask.FileSystem.File.Exists(helperPath))
            {
                Stream stream = null;
                try
                {
                    stream = currentImportTask.FileSystem.File.Create(helperPath);
                }
                finally
                {
                    if (stream != null)
                        stream.Close();
                }
            }
        }

        /// <summary>
        /// Shared by all rows of one task's chain. It records whether preview ids or document data
        /// existed before the chain, and whether the warning for each has already been shown.
        /// </summary>
        private class ExternalPreviewInfoWarnings
        {
            public bool ExternalPreviewInfoAlreadyDefined { get; set; } = false;

            public bool ExternalPreviewInfoWarningShown { get; set; } = false;

            public bool ExternalPreviewInfoDocDataAlreadyDefined { get; set; } = false;

            public bool ExternalPreviewInfoDocDataWarningShown { get; set; } = false;
        }

        /// <summary>
        /// Runs one chain link over one parent row. The row's source and target become plain text
        /// and each is imported as a document. The two results are aligned row by row, or joined
        /// where their structure differs. The rows are then relabelled into the merged result, a
        /// preview skeleton is exported, and the inline-tag preview table and tag definitions are
        /// merged into the outer task.
        /// </summary>
        private void PerformChainedImportOfGivenRow(
            IProgressContext progressListener,
            ImportResultRow importedRow, int rowId,
            ImportWarningStatusInfo warningStatus,
            string linkStorageFolder,
            DocumentConverterConfigurationBase config,
            bool canEmitBreakingWs,
            ISegmentMatcher segmentMatcher, ConverterPool converterPool,
            ImportResult mergedImportResult,
            LabelTransformationDictionary linkLabelTransform,
            ImportTask currentImportTask,
            ExternalPreviewInfoWarnings externalPreviewInfoWarnings,
            List<JoinedRangeLogInformation> importJoinWarningCollector,
            Dictionary<int, string> previewLabelsAndSkeletons
        )
        {
            // Both sides are turned into plain text with whitespace. Formatting loss is recorded
            // in warningStatus, and any tag other than mq:ch throws.
            string activeLinkable = GetLinkable(importedRow.TranslationRow, warningStatus, true);
            string passiveLinkable = GetLinkable(importedRow.TranslationRow, warningStatus, false);

            // Folder names use the 1-based row number: row index 0 uses "t1" and "p1". The t
            // folder is only created when the target import was not joined.
            string logicalRowStorageFolder = Path.Combine(
                    linkStorageFolder,
                    "t" + (rowId + 1).ToString()
                );

            string physicalRowStorageFolder = Path.Combine(
                    linkStorageFolder,
                    "p" + (rowId + 1).ToString()
                );

            currentImportTask.FileSystem.Directory.CreateDirectory(physicalRowStorageFolder);

            string tmpImportFile;
            using (TempPathHelper.GetTempFileForScope(out tmpImportFile))
            {
                // The source text is imported first. The returned task is disposed at the end of
                // this using block, after its rows and storage have been moved out.
                using (ImportTask innerTask = PerformImportOfGivenRow(
                    progressListener, tmpImportFile, activeLinkable,
                    canEmitBreakingWs,
                    config, segmentMatcher,
                    converterPool, currentImportTask
                ))
                {
                    // A target import and alignment only happen when the parent row has a target.
                    // Otherwise the child rows carry only the source-side import.
                    if (!importedRow.TranslationRow.Target.IsEmpty)
                    {
                        string tmpLinkFile;
                        using (TempPathHelper.GetTempFileForScope(out tmpLinkFile))
                        {
                            using (ImportTask innerTaskTarget = PerformImportOfGivenRow(
                                progressListener, tmpLinkFile, passiveLinkable,
                                canEmitBreakingWs,
                                config, segmentMatcher,
                                converterPool, currentImportTask
                            ))
                            {
                                // The target task's inline-tag pointers are rewritten to the
                                // source task's row ids before alignment. Attribute rows also
                                // receive their translated text here.
                                RearrangeRowIdPointers(innerTask, innerTaskTarget, importedRow.TranslationRow.Decoration.TranslationState);
                                // The alignment reads from these copies while it rewrites
                                // innerTask.Content.Rows in place, so removals by JoinRanges do
                                // not shift the indices being read.
                                List<ImportResultRow> sourceRows = innerTask.Content.Rows.Select(x => new ImportResultRow(x.TranslationRow)).ToList();
                                List<ImportResultRow> targetRows = innerTaskTarget.Content.Rows.Select(x => new ImportResultRow(x.TranslationRow)).ToList();
                                int targetIndex;
                                int sourceIndex;
                                // The LastParsed indices mark how far each side has been consumed.
                                // actualWalkerIndex is the position in innerTask.Content.Rows
                                // where the next aligned or joined row goes.
                                int targetIndexLastParsed = 0;
                                int sourceIndexLastParsed = 0;
                                int actualWalkerIndex = 0;
                                bool wasJoinDone = false;

                                // Each pass takes one run of labelled rows from each side and then
                                // steps over the unlabelled rows that follow, until either side is
                                // used up.
                                while (targetIndexLastParsed < targetRows.Count && sourceIndexLastParsed < sourceRows.Count)
                                {
                                    targetIndex = targetIndexLastParsed;
                                    sourceIndex = sourceIndexLastParsed;

                                    // SkipRows without the flag counts consecutive labelled rows.
                                    // Labels 1,2,-1 starting at 0 give a run of 2.
                                    targetIndexLastParsed += SkipRows(targetRows, targetIndexLastParsed);
                                    sourceIndexLastParsed += SkipRows(sourceRows, sourceIndexLastParsed);

                                    // Runs of equal length are paired one to one, as long as the
                                    // structural labels of each pair match.
                                    if (targetIndexLastParsed - targetIndex == sourceIndexLastParsed - sourceIndex)
                                    {
                                        for (int sourceRangeParsingIndex = sourceIndex, targetRangeParsingIndex = targetIndex; sourceRangeParsingIndex < sourceIndexLastParsed; sourceRangeParsingIndex++)
                                        {
                                            TranslationRowImpl sourceRow = sourceRows[sourceRangeParsingIndex].TranslationRow;
                                            TranslationRowImpl targetRow = targetRows[targetRangeParsingIndex].TranslationRow;

                                            // A matching pair keeps the source row and takes the
                                            // target row's source text as its target. It also
                                            // inherits the parent row's translation state.
                                            if (AreStructuralLabelsEqual(sourceRow, targetRow))
                                            {
                                                sourceRow.__Decoration.TranslationState = importedRow.TranslationRow.__Decoration.TranslationState;

                                                innerTask.Content.Rows[actualWalkerIndex].
                                                TranslationRow = new TranslationRowImpl(sourceRow.Source, targetRow.Source, sourceRow.Meta, sourceRow.__Decoration);
                                                actualWalkerIndex += 1;
                                                targetRangeParsingIndex += 1;
                                            }
                                            else
                                            {
                                                // Moves the walker back by the current parse index
                                                // before joining. In a run starting at 0 with a
                                                // mismatch at index 2 after two matches, the walker
                                                // goes from 2 to 0.
                                                actualWalkerIndex -= sourceRangeParsingIndex;
                                                JoinRanges(sourceIndex, sourceIndexLastParsed, targetIndex, targetIndexLastParsed, actualWalkerIndex, mergedImportResult.Rows.Count + 1 + actualWalkerIndex, rowId, innerTask,
                                                          importJoinWarningCollector, sourceRows, targetRows);

                                                innerTask.Content.Rows[actualWalkerIndex].TranslationRow.__Decoration.TranslationState = importedRow.TranslationRow.__Decoration.TranslationState;
                                                actualWalkerIndex += 1;

                                                wasJoinDone = true;

                                                break;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // Runs of different length cannot be paired, so the whole
                                        // run on each side is merged into one row.
                                        JoinRanges(sourceIndex, sourceIndexLastParsed, targetIndex, targetIndexLastParsed, actualWalkerIndex,
                                                   mergedImportResult.Rows.Count + 1 + actualWalkerIndex, rowId, innerTask, importJoinWarningCollector, sourceRows, targetRows);

                                        innerTask.Content.Rows[actualWalkerIndex].TranslationRow.__Decoration.TranslationState = importedRow.TranslationRow.__Decoration.TranslationState;
                                        actualWalkerIndex += 1;

                                        wasJoinDone = true;
                                    }

                                    // Remembers the last written row before stepping over
                                    // unlabelled rows. The leftover join below writes into it.
                                    int parsingIndex = actualWalkerIndex - 1;
                                    // Unlabelled source rows stay in innerTask, so the walker
                                    // moves past them. Unlabelled target rows are only passed
                                    // over.
                                    int sourceSkipCount = SkipRows(sourceRows, sourceIndexLastParsed, true);
                                    sourceIndexLastParsed += sourceSkipCount;
                                    actualWalkerIndex += sourceSkipCount;

                                    targetIndexLastParsed += SkipRows(targetRows, targetIndexLastParsed, true);

                                    // Extra target rows at the end are merged into the last
                                    // written row. The number of rows removed after it is 0 if it
                                    // is the final row, and otherwise the skipped source count
                                    // minus 1.
                                    if (sourceIndexLastParsed == sourceRows.Count &&
                                        targetIndexLastParsed != targetRows.Count)
                                    {
                                        // Join the leftovers of a target segment children together.
                                        JoinRanges(sourceIndex, sourceIndexLastParsed, targetIndex, targetRows.Count, parsingIndex, mergedImportResult.Rows.Count + 1 + parsingIndex, rowId, innerTask,
                                                    importJoinWarningCollector, sourceRows, targetRows, parsingIndex + 1 == innerTask.Content.Rows.Count ? 0 : actualWalkerIndex - parsingIndex - 2);

                                        innerTask.Content.Rows[parsingIndex].TranslationRow.__Decoration.TranslationState = importedRow.TranslationRow.__Decoration.TranslationState;

                                        wasJoinDone = true;
                                    }
                                }

                                // Without any join, the target import's storage is kept in the
                                // logical t folder. The preview export further down prefers that
                                // folder.
                                if (!wasJoinDone)
                                {
                                    currentImportTask.FileSystem.Directory.CreateDirectory(logicalRowStorageFolder);
                                    IOHelper.MoveDirectoryRetry(innerTaskTarget.StorageFolder, logicalRowStorageFolder);
                                }
                            }
                        }
                    }

                    // Filled by HandleNewLinkImportOfRow. The rows contain only GUID text per
                    // structural label, and the mappings give each label its GUID, so the exported
                    // skeleton can be located.
                    List<TranslationRowImpl> exportableRows = new List<TranslationRowImpl>();

                    Dictionary<int, string> labelGuidMappings = new Dictionary<int, string>();

                    HandleNewLinkImportOfRow(innerTask, currentImportTask, mergedImportResult, linkLabelTransform, rowId + 1,
                                             importedRow.TranslationRow, progressListener, externalPreviewInfoWarnings, exportableRows, labelGuidMappings);

                    // The child's storage is moved under the link folder, where the export below
                    // and later exports can find it.
                    IOHelper.MoveDirectoryRetry(innerTask.StorageFolder, physicalRowStorageFolder);

                    if (previewLabelsAndSkeletons != null)
                    {
                        string actualExportHrefFolder = logicalRowStorageFolder;
                        var tag = "";

                        // Falls back to the physical folder when no t folder exists, that is, when
                        // there was no target or a join happened.
                        if (!currentImportTask.FileSystem.Directory.Exists(actualExportHrefFolder))
                        {
                            actualExportHrefFolder = physicalRowStorageFolder;
                        }

                        using (TempPathHelper.GetTempFileForScope(out tag))
                        {
                            // The export needs only a document name and a language pair, so the
                            // GUIDs are empty and the first target language is used.
                            DocumentExportInfo docInfo = new DocumentExportInfo(currentImportTask.ImportOptions.DocumentName, Guid.Empty, Guid.Empty, new LanguagePair(new Language(currentImportTask.SourceLangCode),
                                            new Language(currentImportTask.ImportOptions.TargetLangCodes[0])), new DocumentExportInfo.ExportAdditionalInfo(RentaZo.DocConverterFramework.Sdk.FontSubstitution.FontSubstitutionData.CreateEmptyData(), DocumentExportInfo.CommentExportBehaviourInfo.DefaultCommentExportBehaviour, null, DocumentExportInfo.TrackChangesExport.Disabled), false);

                            var exportHandler = new ExportController(
                                    config, exportableRows, tag, actualExportHrefFolder, actualExportHrefFolder,
                                    progressListener,
                                    docInfo,
                                    converterPool
                                );

                            // The link's converter exports the GUID skeleton rows, which gives
                            // this row's structure in the original format of the link.
                            exportHandler.ExportDocument();
                            string exportedContent = null;
                            using (StreamReader reader = new StreamReader(currentImportTask.FileSystem.File.OpenRead(tag)))
                            {
                                exportedContent = reader.ReadToEnd();
                            }
                            // The exported text is escaped for HTML and its line breaks become
                            // <br/>. CR LF is replaced first, so it yields one <br/> and not two.
                            exportedContent = SecurityElement.Escape(exportedContent);
                            exportedContent = exportedContent.Replace("\r\n", "<br/>").Replace("\r", "<br/>").Replace("\n", "<br/>");

                            var replacementTemplate = "<span data-labIdx=\"{0}\">LAB{0}</span>";

                            // Each GUID becomes a span carrying its label index. For label 4 that
                            // is <span data-labIdx="4">LAB4</span>, which
                            // PreviewUpdateAccordingToChain can match in a later link.
                            foreach (var labelGuid in labelGuidMappings)
                            {
                                var actualReplacement = string.Format(replacementTemplate, labelGuid.Key);
                                exportedContent = exportedContent.Replace(labelGuid.Value, actualReplacement);
                            }

                            // Keyed by the 0-based parent row index. A fresh dictionary is used
                            // per link, so each row is added once.
                            previewLabelsAndSkeletons.Add(rowId, exportedContent);
                        }
                    }

                    // Inline-tag preview entries from the child are added to the parent's table
                    // when their TagKeyValue is new, and the table is only saved when something
                    // was added.
                    var parentItpi = MemoQITagReplacementHelper.LoadITagConversionTable(currentImportTask.PreviewStorageFolder);
                    if (parentItpi != null)
                    {
                        var childItpi = MemoQITagReplacementHelper.LoadITagConversionTable(innerTask.PreviewStorageFolder);
                        if (childItpi != null)
                        {
                            var changed = false;
                            foreach (var tempItpi in childItpi)
                            {
                                if (!parentItpi.Any(it => it.TagKeyValue == tempItpi.TagKeyValue))
                                {
                                    parentItpi.Add(tempItpi);
                                    changed = true;
                                }
                            }

                            if (changed)
                            {
                                MemoQITagReplacementHelper.SaveITagConversationTable(currentImportTask.PreviewStorageFolder, parentItpi);
                            }
                        }
                        // An empty parent table has its file removed, so no empty table is left in
                        // the preview folder.
                        if (parentItpi.Count == 0)
                        {
                            currentImportTask.FileSystem.File.Delete(Path.Combine(currentImportTask.PreviewStorageFolder, "ITagPreviewInfo.dat"));
                        }
                    }
                    else
                    {
                        // With no parent table, the child's table, if any, becomes the parent's.
                        var childItpi = MemoQITagReplacementHelper.LoadITagConversionTable(innerTask.PreviewStorageFolder);
                        if (childItpi != null)
                        {
                            MemoQITagReplacementHelper.SaveITagConversationTable(currentImportTask.PreviewStorageFolder, childItpi);
                        }
                    }

                    // The first child supplies the tag definition. Later children are merged with
                    // the existing definition through a converter built from the child's
                    // configuration.
                    if (currentImportTask.TagDefinition == null)
                    {
                        currentImportTask.TagDefinition = innerTask.TagDefinition;
                    }
                    else
                    {
                        TagDefinitionConverter tdConverter = new TagDefinitionConverter(innerTask.ImportOptions.ImportConfig);
                        tdConverter.ConvertList(innerTask.TagDefinition);
                        tdConverter.ConvertList(currentImportTask.TagDefinition);
                        currentImportTask.TagDefinition = tdConverter.GetTagDefinition();
                    }
                }
            }
        }

        /// <summary>
        /// Writes one row's text as a UTF-8 file and imports it with the given link configuration
        /// as part of a chain. The caller owns the returned task and must dispose it.
        /// </summary>
        private ImportTask PerformImportOfGivenRow(
            IProgressContext progressListener,
            string tmpImportFile, string currentRow,
            bool canEmitBreakingWs,
            DocumentConverterConfigurationBase config,
            ISegmentMatcher segmentMatcher, ConverterPool converterPool,
            ImportTask currentImportTask
            )
        {
            using (var sw = new StreamWriter(currentImportTask.FileSystem.File.Create(tmpImportFile), Encoding.UTF8))
            {
                sw.Write(currentRow);
            }

            // The options mark this as a chain import and carry the flag that allows breaking
            // whitespace. The metadata type is None, so no custom metadata from the outer task
            // reaches the row import.
            var importOptions = new ImportOptions(
                    tmpImportFile, null,
                    currentImportTask.ImportOptions.TargetLangCodes, null, null
                )
            {
                CreatePreview = currentImportTask.ImportOptions.CreatePreview,
                CanEmitBreakingWS = canEmitBreakingWs,
                IsPartOfChainFilter = true
            };

            importOptions.SetImportConfigAndMetaData(
                    config,
                    new ImportMetaData(MetaDataType.None, null),
                    false
                );

            // The row task shares the outer task's common storage, LQA model, embedded-object
            // guard and embedded-object list.
            var importTask = new ImportTask(currentImportTask.SourceLangCode, importOptions)
            {
                CommonStorageFolder = currentImportTask.CommonStorageFolder,
                DocumentLQAModel = currentImportTask.DocumentLQAModel,
                EmbeddedObjectPathGuard = currentImportTask.EmbeddedObjectPathGuard,
                EmbeddedObjects = currentImportTask.EmbeddedObjects
            };

            // Previously converters did not support examination.
            // In these cases, the importOptions snapshot created from the examined converter
            // doesn't work with them yet, we just apply no snapshot for the actual conversion.
            IDocumentExaminer examinationSupporter = DocumentConverterFactory.GetExaminerByFilterName(config.ConverterName);
            // Converters that support examination are run through both examination stages only to
            // check the results. Any task that produces embedded objects fails the import, and the
            // examination results are not applied to the actual conversion.
            if (examinationSupporter != null)
            {
                var examinationResults = examinationSupporter.ExamineFile(importTask, progressListener, ConvertControllerFactory.CreateConverterThroughController);

                foreach (var examinationResult in examinationResults)
                {
                    var secondLevelTask = examinationSupporter.ExamineAfterUserConfigurations(examinationResult, progressListener, ConvertControllerFactory.CreateConverterThroughController);

                    foreach (var task in secondLevelTask)
                    {
                        if (task.EmbeddedObjects.Length > 0)
                        {
                            throw new Exception(RentaZoResourceManager.Instance.GetString("ImportWorker.PerformImportOfGivenRowInChain.ShouldNotProduceEmbeddedObjects"));
                        }
                    }
                }
            }

            // A null progress context is passed, so the row import's messages are not forwarded to
            // the outer listener.
            ConvertControllerBase innerConverter = ConvertControllerFactory.CreateConvertController(
                    importTask,
                    segmentMatcher,
                    null,
                    converterPool
                );

            innerConverter.ImportDocument();

            // Throws the row task's recorded error, so a failing row fails the whole outer task.
            CheckImportSuccessOfChainedImport(importTask);

            return importTask;
        }

        /// <summary>
        /// Counts consecutive rows from startIndex. Without the flag it counts labelled rows (first
        /// label not -1); with the flag it counts unlabelled rows. Labels 3,4,-1,-1,5 from index 2
        /// give 2 with the flag and 0 without it.
        /// </summary>
        private int SkipRows(List<ImportResultRow> rows, int startIndex, bool skipTranlatableAttributes = false)
        {
            int startFrom = startIndex;
            for (; startIndex < rows.Count; startIndex++)
            {
                if ((skipTranlatableAttributes == false && rows[startIndex].TranslationRow.Meta.FirstStructuralTagLabel == -1) ||
                    (skipTranlatableAttributes == true && rows[startIndex].TranslationRow.Meta.FirstStructuralTagLabel != -1))
                    break;
            }
            return startIndex - startFrom;
        }

        /// <summary>
        /// Rows match only when both their first and their last structural labels are equal.
        /// </summary>
        private bool AreStructuralLabelsEqual(TranslationRowImpl sourceTranslationRow, TranslationRowImpl targetTranslationRow)
        {
            if (sourceTranslationRow.Meta.FirstStructuralTagLabel == targetTranslationRow.Meta.FirstStructuralTagLabel &&
                sourceTranslationRow.Meta.LastStructuralTagLabel == targetTranslationRow.Meta.LastStructuralTagLabel)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Merges rows [sourceRangeStart, sourceRangeEnd) and [targetRangeStart, targetRangeEnd)
        /// into one row at importTasksourceIndex of the task's content, and records a log entry. By
        /// default sourceLen - 1 following rows are removed; countOfRowsToDelete overrides that.
        /// </summary>
        private void JoinRanges(int sourceRangeStart, int sourceRangeEnd, int targetRangeStart, int targetRangeEnd,
            int importTasksourceIndex, int joinedRowNumber, int rowId, ImportTask importTasksource, List<JoinedRangeLogInformation> importJoinWarningCollector,
            List<ImportResultRow> sourceRows, List<ImportResultRow> targetRows, int countOfRowsToDelete = -1)
        {
            var sourceLen = sourceRangeEnd - sourceRangeStart;
            var targetLen = targetRangeEnd - targetRangeStart;

            // Only labelled rows take part in the join. Unlabelled rows inside the ranges are
            // neither joined nor counted in the log entry.
            var originalSourceSegments = sourceRows.GetRange(sourceRangeStart, sourceLen).Where(x => x.TranslationRow.Meta.FirstStructuralTagLabel > -1 && x.TranslationRow.Meta.LastStructuralTagLabel > -1).ToList();
            var originalTargetSegments = targetRows.GetRange(targetRangeStart, targetLen).Where(x => x.TranslationRow.Meta.FirstStructuralTagLabel > -1 && x.TranslationRow.Meta.LastStructuralTagLabel > -1).ToList();
            importJoinWarningCollector.Add(new JoinedRangeLogInformation(rowId, sourceRows.Count, targetRows.Count, joinedRowNumber, originalSourceSegments.Count, originalTargetSegments.Count));
            TranslationRowImpl joinedTranslationRow = JoinSegments(originalSourceSegments, originalTargetSegments);

            ChangeSegmentRange(importTasksource, joinedTranslationRow, importTasksourceIndex, countOfRowsToDelete == -1 ? sourceLen - 1 : countOfRowsToDelete);
        }

        /// <summary>
        /// Each side is concatenated with GetJoinedRows. The joined source rows supply Source, meta
        /// and decoration, and the joined target rows' Source becomes the Target.
        /// </summary>
        private TranslationRowImpl JoinSegments(List<ImportResultRow> sourceRows, List<ImportResultRow> targetRows)
        {
            List<TranslationRowImpl> exportableRowsTarget = targetRows.Select(x => x.TranslationRow).ToList();
            List<TranslationRowImpl> exportableRowsSource = sourceRows.Select(x => x.TranslationRow).ToList();

            TranslationRowImpl concatterSourceLayer = new ReadOnlyRowCollection(exportableRowsTarget).GetJoinedRows(0, exportableRowsTarget.Count);
            TranslationRowImpl concatterTargetLayer = new ReadOnlyRowCollection(exportableRowsSource).GetJoinedRows(0, exportableRowsSource.Count);
            return new TranslationRowImpl(concatterTargetLayer.Source, concatterSourceLayer.Source, concatterTargetLayer.Meta, concatterTargetLayer.__Decoration);
        }

        /// <summary>
        /// Removes count rows after index and overwrites the row at index. Index 2 with count 3
        /// removes rows 3 to 5.
        /// </summary>
        private void ChangeSegmentRange(ImportTask importTasksource, TranslationRowImpl translationRow, int index, int count)
        {
            importTasksource.Content.Rows.RemoveRange(index + 1, count);
            importTasksource.Content.Rows[index].TranslationRow = translationRow;
        }

        /// <summary>
        /// Pairs each inline tag of the source task with the first unused equal tag, compared by
        /// attribute name, in any row of the target task. Separate-row attributes of the paired
        /// target tag are pointed at the source task's row ids, and the attribute row in the source
        /// task receives the target-side text as its target and the given translation state.
        /// </summary>
        private void RearrangeRowIdPointers(ImportTask importTasksource, ImportTask importTaskTarget, ushort translationState)
        {
            // One mutable tag list per target row, so a tag that has been paired can be removed
            // and is never paired twice.
            Dictionary<int, List<InlineTag>> rows = new Dictionary<int, List<InlineTag>>();
            for (int i = 0; i < importTaskTarget.Content.Rows.Count; i++)
            {
                rows.Add(i, importTaskTarget.Content.Rows[i].TranslationRow.Source.ITags.ToList());
            }
            foreach (ImportResultRow importResultRow in importTasksource.Content.Rows)
            {
                for (int i = 0; i < importResultRow.TranslationRow.Source.NumberOfInlineTags; i++)
                {

                    InlineTag itag = importResultRow.TranslationRow.Source.ITags[i];

                    // Searches the target rows in key order. When nothing matches, FirstOrDefault
                    // returns the default tuple, whose itag is null, and the tag is skipped.
                    var itagList = rows.Select(x =>
                    {
                        return (itag: x.Value.FirstOrDefault(y =>
                        InlineTag.Equals(y, itag, InlineTag.AttributeComparisonLevel.AttributeName)),
                        key: x.Key);
                    }
                    ).Where(x => x.itag != null).FirstOrDefault();

                    var itagToBerReplaced = itagList.itag;
                    var rowNumber = itagList.key;

                    if (itagToBerReplaced is not null)
                    {
                        rows[rowNumber].Remove(itagToBerReplaced);
                        var atts = itagToBerReplaced.Attributes.ToList();

                        for (int j = 0; j < atts.Count; j++)
                        {
                            if (atts[j].IsSeparateRowTranslatable)
                            {
                                {
                                    Guid pointingRowValueFromTargetSide = atts[j].ValueRowGuid;
                                    // First throws InvalidOperationException when the source tag
                                    // lacks the attribute or when no row has the referenced id,
                                    // which ends the task with Error through DoImport's catch.
                                    Guid pointingRowValueFromSourceSide = itag.Attributes.First(x => x.Name.Equals(atts[j].Name) && x.IsSeparateRowTranslatable).ValueRowGuid;
                                    ImportResultRow sourceRow = importTasksource.Content.Rows.First(x => x.TranslationRow.RowID.Equals(pointingRowValueFromSourceSide));
                                    ImportResultRow targetRow = importTaskTarget.Content.Rows.First(x => x.TranslationRow.RowID.Equals(pointingRowValueFromTargetSide));
                                    atts[j] = new AttrValPair(atts[j].Name, pointingRowValueFromSourceSide);
                                    sourceRow.TranslationRow.__Decoration.TranslationState = translationState;
                                    // The source task's attribute row gets the target task's
                                    // attribute text as its target.
                                    sourceRow.TranslationRow = new TranslationRowImpl(sourceRow.TranslationRow.Source, targetRow.TranslationRow.Source, sourceRow.TranslationRow.Meta, sourceRow.TranslationRow.__Decoration);
                                }
                            }
                        }
                        ImportResultRow rowTarget = importTaskTarget.Content.Rows[rowNumber];
                        // The target tag is replaced in its row by one with the source tag's type
                        // and name and the rewritten attributes.
                        rowTarget.TranslationRow.Source.ITags[rowTarget.TranslationRow.Source.ITags.ToList().IndexOf(itagToBerReplaced)] = new InlineTag(itag.TagType, itag.Name, atts.ToArray());
                    }
                }
            }
        }

        /// <summary>
        /// Runs the first chain link over the original file without segmentation and moves its
        /// results into the outer task: storage files, tag definition, preview info, content (also
        /// copied into importedRows) and embedded objects.
        /// </summary>
        private void PerformNonSegmentingImportOnTheFile(IProgressContext progressListener, DocumentConverterConfigurationBase config,
            bool canEmitBreakingWs, ConverterPool converterPool, ImportResult importedRows, ImportTask currentImportTask)
        {
            ImportOptions importOptions =
                        new ImportOptions(
                            currentImportTask.ImportOptions.OriginalPath, currentImportTask.ImportOptions.RelativePath,
                            currentImportTask.ImportOptions.TargetLangCodes,
                            null,
                            currentImportTask.ImportOptions.AllTargetLanguageCodesInEnvironment
                            )
                        {
                            CreatePreview = currentImportTask.ImportOptions.CreatePreview,
                            ImportEmbeddedObjects = currentImportTask.ImportOptions.ImportEmbeddedObjects,
                            CanEmitBreakingWS = canEmitBreakingWs,
                            IsPartOfChainFilter = true
                        };

            importOptions.SetImportConfigAndMetaData(
                    config,
                    currentImportTask.ImportOptions.ImportMetaData
                );

            using (ImportTask importTask = new ImportTask(currentImportTask.SourceLangCode, importOptions)
            {
                CommonStorageFolder = currentImportTask.CommonStorageFolder,
                DocumentLQAModel = currentImportTask.DocumentLQAModel,
                EmbeddedObjectPathGuard = currentImportTask.EmbeddedObjectPathGuard,
                EmbeddedObjects = currentImportTask.EmbeddedObjects
            }
            )
            {
                ConvertControllerBase innerConverter = ConvertControllerFactory.CreateConvertController(
                        importTask,
                        new NonSegmentingSegmentationHandler(),
                        progressListener,
                        converterPool
                    );

                innerConverter.ImportDocument();

                // Copy any information about config changes that we received from the nonsegmenting task execution.
                config.CopyData(importOptions.ImportConfig);

                // The check runs after config.CopyData, so configuration changes made by the
                // converter are kept in the chain configuration even when the import then throws.
                CheckImportSuccessOfChainedImport(importTask);
                currentImportTask.CopyStorageFiles(importTask);
                currentImportTask.TagDefinition = importTask.TagDefinition;
                currentImportTask.ExternalPreviewInfo = importTask.ExternalPreviewInfo;
                importedRows.CopyDataWithVersionMigration(importTask.Content);
                currentImportTask.Content.CopyDataWithVersionMigration(importTask.Content);
                // The embedded objects move to the outer task, and the inner task's list is
                // emptied, so only the outer task still refers to them.
                currentImportTask.EmbeddedObjects = importTask.EmbeddedObjects;
                importTask.EmbeddedObjects = Array.Empty<ImportTask>();
            }
        }

        /// <summary>
        /// Throws again the error recorded by a failed inner task, keeping its stack trace. A
        /// failure without a recorded error becomes a generic exception.
        /// </summary>
        private void CheckImportSuccessOfChainedImport(ImportTask firstTask)
        {
            if (firstTask.Status == ImportTask.ImportStatus.Error)
            {
                if (firstTask.ImportError != null)
                {
                    Bridarix.Utils.Application.ErrorHandling.ExceptionHandlerHelper.PreserveStackTrace(firstTask.ImportError);
                    throw firstTask.ImportError;
                }
                throw new Exception("Unknown chain import exception.");
            }
        }

        /// <summary>
        /// Opens a storage session only when at least one row has embedded matches. The matches are
        /// stored under each row's id.
        /// </summary>
        private void BuildEmbeddedSegmentMatchesIfAnyMatchInContent(ImportTask currentImportTask)
        {
            if (currentImportTask.Content.Rows.Any(r =>
                    r.EmbeddedSegmentMatches != null && r.EmbeddedSegmentMatches.Count > 0))
            {
                using (EmbeddedSegmentMatchStore.BuildSession buildSession =
                    new EmbeddedSegmentMatchStore.BuildSession(currentImportTask.StorageFolder))
                {
                    foreach (ImportResultRow row in currentImportTask.Content.Rows)
                    {
                        if (row.EmbeddedSegmentMatches != null && row.EmbeddedSegmentMatches.Count > 0)
                        {
                            buildSession.Add(row.TranslationRow.RowID, row.EmbeddedSegmentMatches);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Every row first has its invalid XML control characters replaced by mq:ch tags. A row
        /// whose source is only tags and whose target is empty then gets the source as its target.
        /// </summary>
        private void CopyTagOnlySourcesToEmptyTarget(ImportTask currentImportTask)
        {
            for (int i = 0; i < currentImportTask.Content.Rows.Count; i++)
            {
                ImportResultRow row = currentImportTask.Content.Rows[i];
                row.TranslationRow = ChangeInvalidCharacters2MqCh(row.TranslationRow);
                // The tag count equals the text length only when every character is a tag. For
                // three tags and no letters the check gives 3 == 3.
                if (row.TranslationRow.Source.NumberOfTags == row.TranslationRow.Source.Text.Length &&
                    row.TranslationRow.Target.IsEmpty)
                {
                    if (currentImportTask.ImportOptions.BilingualFormat == ImportOptions.BilingualFormats.No &&
                        !currentImportTask.ImportOptions.ImportConfig.IsBilingual &&
                        !currentImportTask.ImportOptions.ImportConfig.IsMultilingual)
                    {
                        // Rows are confirmed only in plain monolingual imports. Bilingual and
                        // multilingual formats keep their imported state.
                        row.TranslationRow.__Decoration.TranslationState = ConfirmedTranslationState;
                    }
                    currentImportTask.Content.Rows[i].TranslationRow = new TranslationRowImpl(row.TranslationRow.Source,
                            row.TranslationRow.Source, row.TranslationRow.Meta, row.TranslationRow.__Decoration);
                }
            }
        }

        /// <summary>
        /// Imports the file in one step with the segmenting configuration and the matcher, then
        /// copies the results and embedded objects into the outer task. It is marked as not part of
        /// a chain.
        /// </summary>
        private void PerformNonchainedImport(IProgressContext progressListener, DocumentConverterConfigurationBase config,
            bool canEmitBreakingWs, ConverterPool converterPool, ImportTask currentImportTask,
            ISegmentMatcher segmentMatcher)
        {
            ImportOptions importOptions =
                        new ImportOptions(
                            currentImportTask.ImportOptions.OriginalPath, currentImportTask.ImportOptions.RelativePath,
                            currentImportTask.ImportOptions.TargetLangCodes,
                            null,
                            currentImportTask.ImportOptions.AllTargetLanguageCodesInEnvironment
                            )
                        {
                            CreatePreview = currentImportTask.ImportOptions.CreatePreview,
                            ImportEmbeddedObjects = currentImportTask.ImportOptions.ImportEmbeddedObjects,
                            CanEmitBreakingWS = canEmitBreakingWs,
                            IsPartOfChainFilter = false
                        };

            importOptions.SetImportConfigAndMetaData(
                    config,
                    currentImportTask.ImportOptions.ImportMetaData
                );

            using (ImportTask importTask = new ImportTask(currentImportTask.SourceLangCode, importOptions)
            {
                CommonStorageFolder = currentImportTask.CommonStorageFolder,
                DocumentLQAModel = currentImportTask.DocumentLQAModel,
                EmbeddedObjectPathGuard = currentImportTask.EmbeddedObjectPathGuard,
                EmbeddedObjects = currentImportTask.EmbeddedObjects
            }
            )
            {
                ConvertControllerBase innerConverter = ConvertControllerFactory.CreateConvertController(
                        importTask,
                        segmentMatcher,
                        progressListener,
                        converterPool
                    );

                innerConverter.ImportDocument();

                CheckImportSuccessOfChainedImport(importTask);
                currentImportTask.CopyResults(importTask);
                currentImportTask.EmbeddedObjects = importTask.EmbeddedObjects;
                importTask.EmbeddedObjects = Array.Empty<ImportTask>();
            }
        }

        /// <summary>
        /// Returns the same row instance when neither side contains invalid characters, and
        /// otherwise a new row with the cleaned segments and the original meta and decoration.
        /// </summary>
        private TranslationRowImpl ChangeInvalidCharacters2MqCh(TranslationRowImpl orig)
        {
            bool hasChanged = false;
            Segment source, target;

            if (ContainsInvalidXMLCharacter(orig.Source))
            {
                hasChanged = true;
                source = ChangeInvalidXMLCharsInSegment(orig.Source);
            }
            else
            {
                source = orig.Source;
            }

            if (ContainsInvalidXMLCharacter(orig.Target))
            {
                hasChanged = true;
                target = ChangeInvalidXMLCharsInSegment(orig.Target);
            }
            else
            {
                target = orig.Target;
            }

            if (hasChanged)
            {
                return new TranslationRowImpl(source, target, orig.Meta, orig.__Decoration);
            }
            else
            {
                return orig;
            }
        }

        /// <summary>
        /// Rebuilds the segment character by character and keeps the change-tracking info of each
        /// position. Tags and valid characters are copied; an invalid control character becomes a
        /// standalone mq:ch tag.
        /// </summary>
        private Segment ChangeInvalidXMLCharsInSegment(Segment seg)
        {
            SegmentBuilder segBuilder = new SegmentBuilder();

            ChangeTrackInfo[] trackInfoList = CreateTrackInfoArrayForSegment(seg, CharIndex.Zero, seg.Length);
            for (CharIndex i = CharIndex.Zero; i.Value < seg.Text.Length; ++i)
            {
                FormattedChar ch = seg.Text[i];
                ChangeTrackInfo trackInfo = trackInfoList[i.Value];
                if (ch.IsInlineTag)
                {
                    segBuilder.AppendInlineTag(seg.GetInlineTagAtPos(i), ch.Flags, trackInfo);
                }
                else if (ch.IsStructuralTag || !IsInvalidXMLCharacter(ch.CharValue))
                {
                    segBuilder.AppendFormattedChar(ch, trackInfo);
                }
                else
                {
                    // Character code 1 becomes mq:ch with val="#1" and invalidxmlchar="true".
                    // GetLinkable later appends the val text "#1" when this row is fed into a
                    // chain link.
                    segBuilder.AppendInlineTag(
                            new InlineTag(
                                InlineTagTypes.Standalone,
                                "mq:ch",
                                new AttrValPair("val", "#" + (int)ch.CharValue),
                                new AttrValPair("invalidxmlchar", "true")
                                ),
                            trackInfo
                        );
                }
            }

            return segBuilder.ToSegment();
        }

        /// <summary>
        /// Markers are skipped, so only real text characters are tested.
        /// </summary>
        private bool ContainsInvalidXMLCharacter(Segment seg)
        {
            foreach (FormattedChar ch in seg.Text)
            {
                if (!ch.IsMarker && IsInvalidXMLCharacter(ch.CharValue))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Control characters below 32 are invalid except tab (9), line feed (10) and carriage
        /// return (13). Vertical tab (11), for example, is invalid.
        /// </summary>
        private bool IsInvalidXMLCharacter(char ch)
        {
            return ch < 32 && !(ch == 9 || ch == 10 || ch == 13);
        }

        /// <summary>
        /// Builds the new row list separately and only replaces the contents of rows at the end.
        /// Rows that may not be split are kept as they are.
        /// </summary>
        private void SegmentRows(List<ImportResultRow> rows, ISegmentMatcher segmenter, IProgressContext progressListener)
        {
            List<ImportResultRow> newRows = new List<ImportResultRow>();

            foreach (ImportResultRow row in rows)
            {

                if (!SplitSegmentHelper.SplitAllowed(row, true))
                {
                    newRows.Add(row);
                    continue;
                }
                // On cancellation the method returns before rows is cleared, so the caller keeps
                // the unsegmented list.
                if (progressListener != null && progressListener.IsCancelled)
                {
                    return;
                }

                List<CharIndex> breakingPos = ImportWorker.GetSegmentationPositions(
                        segmenter, row.TranslationRow.Source, true
                    );

                newRows.AddRange(SplitSegmentHelper.GetSplittedRows(row, breakingPos));

            }
            rows.Clear();
            rows.AddRange(newRows);
        }

        /// <param name="innerTask">Task the inner row was imported with</param>
        /// <param name="currentImportTask">Task that we are currently working on</param>
        /// <param name="mergedImportResult">The completely imported translation document</param>
        /// <param name="linkLabelTransform">Structural label conversion that would convert the inner labels to any labels from the outer task</param>
        /// <param name="rowId">The id of the current parent-child relation, to determine the new structural labels</param>
        /// <param name="parentRow">Row the import was linked with in the parent document</param>
        /// <param name="progressListener">To display warnings</param>
        /// <param name="exportableRows">rows gathered for the preview info and dat file</param>
        /// <param name="labelGuidMappings">These labels will be replaced with Guid strings.</param>
        private void HandleNewLinkImportOfRow(ImportTask innerTask, ImportTask currentImportTask,
                                                     ImportResult mergedImportResult, LabelTransformationDictionary linkLabelTransform, 
                                                     int rowId, TranslationRowImpl parentRow,
                                                     IProgressContext progressListener, ExternalPreviewInfoWarnings externalPreviewInfoWarnings,
                                                     List<TranslationRowImpl> exportableRows, Dictionary<int, string> labelGuidMappings)
        {
            // Inner labels must start at 1 (row-based) or 0. An inner import with no rows keeps
            // the row-based default, and any other starting label throws.
            bool rowBased = true;
            if (innerTask.Content.Rows.Count > 0)
            {
                if (innerTask.Content.Rows[0].TranslationRow.Meta.FirstStructuralTagLabel == 1)
                {
                    rowBased = true;
                }
                else if (innerTask.Content.Rows[0].TranslationRow.Meta.FirstStructuralTagLabel == 0)
                {
                    rowBased = false;
                }
                else
                {
                    throw new Exception("No other starting labels are supported, only 1 and 0.");
                }
            }

            // Scans back for the last merged row with a positive last label. If the merged result
            // is empty or holds only labels of 0 or below, the value stays 0.
            int endTagLabel = 0;
            for (int i = mergedImportResult.Rows.Count - 1; i >= 0; --i)
            {
                if (mergedImportResult.Rows[i].TranslationRow.Meta.LastStructuralTagLabel > endTagLabel)
                {
                    endTagLabel = mergedImportResult.Rows[i].TranslationRow.Meta.LastStructuralTagLabel;
                    break;
                }
            }

            linkLabelTransform.AddNewLabel(rowId, false);
            // New labels start right after the last used outer label. With an end label of 7,
            // inner labels 1..3 (row-based) and 0..2 both become 8..10.
            int addition = rowBased ? endTagLabel : endTagLabel + 1;

            foreach (ImportResultRow originalInnerRow in innerTask.Content.Rows)
            {
                // Context id and structural position are chained with the parent's values.
                // Negative labels such as -1 stay unshifted, so unlabelled rows remain unlabelled.
                RowMeta actualMeta = new RowMeta(
                        originalInnerRow.TranslationRow.Meta.RowID,
                        ConcatenateChainedMetaString(originalInnerRow.TranslationRow.Meta.ContextId, parentRow.Meta.ContextId),
                        ConcatenateChainedMetaString(originalInnerRow.TranslationRow.Meta.StructuralPosition, parentRow.Meta.StructuralPosition),
                        originalInnerRow.TranslationRow.Meta.StartingWhitespaces,
                        originalInnerRow.TranslationRow.Meta.EndingWhitespaces,
                        (originalInnerRow.TranslationRow.Meta.FirstStructuralTagLabel >= 0) ? (originalInnerRow.TranslationRow.Meta.FirstStructuralTagLabel + addition) : originalInnerRow.TranslationRow.Meta.FirstStructuralTagLabel,
                        (originalInnerRow.TranslationRow.Meta.LastStructuralTagLabel >= 0) ? originalInnerRow.TranslationRow.Meta.LastStructuralTagLabel + addition : originalInnerRow.TranslationRow.Meta.LastStructuralTagLabel
                    );

                SegmentBuilder builder = new SegmentBuilder();
                // Each new label gets one GUID, separated from the next label by a structural tag.
                // A row with -1 labels adds nothing, because the loop starts at 0 and ends at -1.
                for (int labelValue = Math.Max(0, actualMeta.FirstStructuralTagLabel); labelValue <= actualMeta.LastStructuralTagLabel; labelValue++)
                {
                    linkLabelTransform.MapOldLabel(rowId, labelValue, false);
                    if (!labelGuidMappings.ContainsKey(labelValue))
                    {
                        var bookmarkId = Guid.NewGuid().ToString();
                        builder.AppendString(bookmarkId, trackInfo: null);
                        if (labelValue != actualMeta.LastStructuralTagLabel)
                        {
                            builder.AppendStructuralTag(trackInfo: null);
                        }
                        labelGuidMappings.Add(labelValue, bookmarkId);
                    }
                }

                // The skeleton row uses the same text on both sides and keeps the inner meta, so
                // the link's converter exports it in the inner label numbering.
                exportableRows.Add(new TranslationRowImpl(builder.ToSegment(), builder.ToSegment(), originalInnerRow.TranslationRow.Meta, originalInnerRow.TranslationRow.__Decoration));

                TranslationRowImpl outerRow = new TranslationRowImpl(originalInnerRow.TranslationRow.Source, originalInnerRow.TranslationRow.Target,
                                                                     actualMeta, originalInnerRow.TranslationRow.__Decoration);

                // Each child row receives all the parent's comments and its lock state.
                if (parentRow.Decoration.Comments.Count > 0)
                {
                    foreach (Comment comment in parentRow.Decoration.Comments)
                    {
                        outerRow.__Decoration.AddComment(comment);
                    }
                }

                outerRow.__Decoration.Locked = parentRow.Decoration.Locked;

                InsertedMatch insertedMatch = parentRow.Decoration.InsertedMatch;
                if (insertedMatch != null)
                {
                    // Of the parent's inserted match, only the match rate is carried over into a
                    // new match object.
                    outerRow.__Decoration.InsertedMatch =
                            new InsertedMatch(0, null, null, null, insertedMatch.MatchRate, 0, false, false,
                                                  false, null, null);
                }

                mergedImportResult.Add(new ImportResultRow(outerRow)
                {
                    EmbeddedSegmentMatches = originalInnerRow.EmbeddedSegmentMatches,
                    FurtherSegmentationAllowed = originalInnerRow.FurtherSegmentationAllowed
                });
            }

            // Preview ids that existed before the chain are kept and trigger a single warning.
            // With no preview info yet, the child's info is normalized to the shifted labels;
            // otherwise the child's ids are added under shifted labels.
            if (externalPreviewInfoWarnings.ExternalPreviewInfoAlreadyDefined)
            {
                // inform the user that in chained filter scenarios the 
                // preview ids are allways replaced by filters that
                // generate their own preview info

                if (!externalPreviewInfoWarnings.ExternalPreviewInfoWarningShown)
                {
                    progressListener.LogWarningLocalized(ExceptionMessageSources.LocalConverter,
                                                         "ImportWorker.Chained.ExternalPreviewInfoIdsOverwritten.Warning");
                    externalPreviewInfoWarnings.ExternalPreviewInfoWarningShown = true;
                }
            }
            else if (currentImportTask.ExternalPreviewInfo == null)
            {
                currentImportTask.ExternalPreviewInfo =
                        ExternalPreviewInfoHelper.GetNormalizedExternalPreviewInfo(innerTask.ExternalPreviewInfo, linkLabelTransform, addition);
            }
            else if (innerTask.ExternalPreviewInfo != null && !innerTask.ExternalPreviewInfo.IsEmpty)
            {
                // preserve chained preview ids created in previous filter links
                foreach (KeyValuePair<int, string> pair in innerTask.ExternalPreviewInfo.PreviewIdsByStructuralLabels)
                {
                    // With addition 7, the child's label 2 is stored under 9. Dictionary.Add
                    // throws if that label already has an id.
                    currentImportTask.ExternalPreviewInfo.PreviewIdsByStructuralLabels.Add(addition + pair.Key, pair.Value);
                }
            }

            // Child document data replaces the task's data, unless the task had data before the
            // chain and the warning about it has not been shown yet, in which case only the
            // warning is logged.
            if (innerTask.ExternalPreviewInfo != null && innerTask.ExternalPreviewInfo.HasAnyDocumentData)
            {
                // inform the user that in chained filter scenarios the 
                // preview document data is allways replaced by filters that
                // generate document data
                if (externalPreviewInfoWarnings.ExternalPreviewInfoDocDataAlreadyDefined
                    && !externalPreviewInfoWarnings.ExternalPreviewInfoDocDataWarningShown)
                {
                    progressListener.LogWarningLocalized(ExceptionMessageSources.LocalConverter,
                                                         "ImportWorker.Chained.ExternalPreviewInfoDocumentDataOverwritten.Warning");
                    externalPreviewInfoWarnings.ExternalPreviewInfoDocDataWarningShown = true;
                }
                else
                {
                    currentImportTask.ExternalPreviewInfo.DocumentData = innerTask.ExternalPreviewInfo.DocumentData;
                }
            }

            mergedImportResult.IncreaseVersionsRestrictions(innerTask.Content);
        }

        /// <summary>
        /// Parent value first, then the child's, separated by Environment.NewLine, so "p" and "c"
        /// give "p", a newline and "c". An empty side gives the other side unchanged.
        /// </summary>
        private string ConcatenateChainedMetaString(string newValue, string chainedParentValue)
        {
            if (string.IsNullOrEmpty(newValue))
            {
                return chainedParentValue;
            }
            else if (string.IsNullOrEmpty(chainedParentValue))
            {
                return newValue;
            }
            else
            {
                return chainedParentValue + Environment.NewLine + newValue;
            }
        }

        /// <summary>
        /// Flattens one side of a row into plain text: leading whitespace, then the segment, then
        /// trailing whitespace. Any formatted character sets FormattingRemoved. Structural tags and
        /// inline tags other than mq:ch throw, because a non-tagging import cannot represent them.
        /// </summary>
        private string GetLinkable(TranslationRowImpl translationRowImpl, ImportWarningStatusInfo warningStatus,
            bool isSource)
        {
            var sb = new StringBuilder();

            foreach (var formattedChar in translationRowImpl.Meta.StartingWhitespaces)
            {
                if (formattedChar.IsFormatted)
                    warningStatus.FormattingRemoved = true;
                sb.Append(formattedChar.CharValue);
            }

            var segment = isSource ? translationRowImpl.Source : translationRowImpl.Target;
            for (var formattedCharIndex = CharIndex.Zero; formattedCharIndex.Value < segment.Text.Length; ++formattedCharIndex)
            {
                var formattedChar = segment.Text[formattedCharIndex];
                if (formattedChar.IsFormatted)
                    warningStatus.FormattingRemoved = true;

                if (formattedChar.IsStructuralTag)
                {
                    var message = RentaZoResourceManager.Instance.GetString(
                            "SegmentBuilder.Chaining.TagsFoundInNontagImport"
                        );
                    var structuralValue = "{x}";
                    throw new ApplicationException(string.Format(message, structuralValue, segment.Text.StoredText));
                }

                if (formattedChar.IsInlineTag)
                {
                    var itag = segment.GetInlineTagAtPos(formattedCharIndex);
                    // An mq:ch tag contributes the text of its first val attribute, so a tag with
                    // val="#1" appends "#1".
                    if (itag.Name == "mq:ch")
                    {
                        foreach (AttrValPair attrValPair in itag.Attributes)
                        {
                            if (attrValPair.Name == "val")
                            {
                                sb.Append(attrValPair.ValueString);
                                break;
                            }
                        }
                    }
                    else
                    {
                        var message = RentaZoResourceManager.Instance.GetString(
                                "SegmentBuilder.Chaining.TagsFoundInNontagImport"
                            );
                        var tagValue = itag.Name;
                        throw new ApplicationException(string.Format(message, tagValue, segment.Text.StoredText));
                    }
                }
                else
                    sb.Append(formattedChar.CharValue);
            }

            foreach (var formattedChar in translationRowImpl.Meta.EndingWhitespaces)
            {
                if (formattedChar.IsFormatted)
                    warningStatus.FormattingRemoved = true;
                sb.Append(formattedChar.CharValue);
            }

            return sb.ToString();
        }
    }
}
