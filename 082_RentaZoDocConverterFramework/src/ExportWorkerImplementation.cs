/*
 * Turns the rows of an export task back into a target document through a skeleton folder. Export
 * reads the skeleton's filter configuration and builds a working list of rows. It then runs that
 * list through a fixed order of in-place steps: tag checks, restoring skipped rows, unfinished-row
 * correction, regex tag reversal, invalid XML character restoration, whitespace normalization and
 * structural tag repair. For chained configurations it walks the inner links from last to first,
 * splits rows at label boundaries, exports each label's range to a temporary file and folds the
 * results into one row per new label. The base configuration then writes the final file, and any
 * exception is caught and recorded on the export task rather than thrown.
 */
namespace RentaZo.DocConverterFramework
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using Bridarix.Utils;
    using Bridarix.Utils.Application.ErrorHandling;
    using RentaZo.Common;
    using Segment = RentaZo.CoreStructures.Segment;
    using RentaZo.CoreStructures;
    using RentaZo.CoreStructures.RowDecorations;
    using RentaZo.DocConverterFramework.Sdk;
    using ImportMetaData = RentaZo.DocConverterFramework.Sdk.ImportMetaData;

    /// <summary>
    /// Export worker based on <see cref="ExportController"/>.
    /// </summary>
    public class ExportWorkerImplementation
    {
        /// <summary>
        /// The task being exported. It supplies the skeleton folder, filter name, rows, file system
        /// and target path, and it receives the final Status and ExportError.
        /// </summary>
        private ExportTask exportTask;
        /// <summary>
        /// Receives every warning logged during the export and is handed to each ExportController
        /// created here.
        /// </summary>
        private IProgressContext progressListener;

        /// <summary>
        /// Create an instance of this class.
        /// </summary>
        /// <param name="exportTask">The export task.</param>
        /// <param name="progressListener">The progress listener.</param>
        public ExportWorkerImplementation(IProgressContext progressListener, ExportTask exportTask)
        {
            // Both arguments are stored as given, without checks.
            this.exportTask = exportTask;
            this.progressListener = progressListener;
        }

        /// <summary>
        /// Writes the converted data back to the target file using the skeleton.
        /// </summary>
        public void Export()
        {
            // The whole export runs inside this try, so every exception ends in SetExportError and
            // a logged warning instead of propagating. Callers learn of a failure only through
            // exportTask.Status and ExportError.
            try
            {
                // Receives the scope's temporary folder path, which is only passed on to
                // RestoreSkippedRows. The scope object is disposed when the using block ends.
                string dirName;

                // make sure there is a dir for this scope
                using (TempPathHelper.GetTempFolderForScope(out dirName))
                {
                    // Runs before any rows are read. If either version assertion throws, the
                    // exception lands in the generic catch below and no rows are touched.
                    this.AssertMinimalVersionRestrictions(this.exportTask.SkeletonDir);

                    // Converter Pool
                    ConverterPool pool = DocumentConverterFactory.CreateConverterPool();
                    // The filter configuration is read from the skeleton folder by filter name.
                    // The same converter pool is reused for every inner link export and for the
                    // final export.
                    var config = DocumentConverterConfigurationBase.ReadConfigFile(this.exportTask.SkeletonDir, this.exportTask.FilterName, pool);
                    // Gives access to the base configuration and to the list of inner link
                    // configurations walked by the loop below.
                    ChainedExportConfigStructure chainedConfig = new ChainedExportConfigStructure(config);

                    // This is a new list, so the list operations that follow (Clear, AddRange,
                    // RemoveAt, InsertRange) act on it rather than on exportTask.Rows.
                    // GetExportBaseCollection decides whether targets are kept or replaced by
                    // sources.
                    List<TranslationRowImpl> exportBaseCollection = GetExportBaseCollection(this.exportTask, chainedConfig);
                    // Only logs warnings; repeated separate-row attribute references do not stop
                    // the export.
                    this.CheckCorruptedInlineTags(exportBaseCollection);

                    // The returned folder path is the label mapping folder that GetFirstNewLabel
                    // and the final ExportController read from.
                    string exportLabelMappingFolderPath = SkippedRowPositionDescriptor.RestoreSkippedRows(this.exportTask.SkeletonDir, exportBaseCollection, dirName);

                    List<int> untranslatedRows;
                    List<int> unconfirmedRows;
                    // Both lists come back empty in source export mode or when no correction runs.
                    // The warnings below add one to each entry before printing it.
                    this.HandleUnfinishedDocuments(exportBaseCollection, config, out untranslatedRows, out unconfirmedRows);

                    // Regex tags are reverted after HandleUnfinishedDocuments and before the
                    // warnings are logged. The indices in both lists still match the rows, because
                    // this step keeps the list's order and length.
                    this.RevertRegexTagging(exportBaseCollection);

                    ExportController exportController;
                    // Unfinished rows only produce warnings; the export continues either way.
                    if (untranslatedRows.Count > 0)
                    {
                        // At most 16 row numbers are listed, each shifted by one for display. For
                        // example, indices 0, 4 and 9 become "1, 5, 10". With 20 untranslated rows
                        // only the first 16 are joined, and the ".2" message variant is used
                        // instead of ".1".
                        string loggedRows = string.Join(", ", untranslatedRows.Take(16).Select(i => i + 1).ToArray());
                        if (untranslatedRows.Count > 16)
                        {
                            loggedRows = string.Format(RentaZoResourceManager.Instance.GetString("Project.Export.NonFinished.UntranslatedRows.2"), loggedRows);
                        }
                        else
                        {
                            loggedRows =
                                string.Format(
                                    RentaZoResourceManager.Instance.GetString("Project.Export.NonFinished.UntranslatedRows.1"),
                                    loggedRows);
                        }

                        this.progressListener.LogWarning(loggedRows);
                    }

                    if (unconfirmedRows.Count > 0)
                    {
                        // Same listing rule as for untranslated rows: the first 16 entries, each
                        // plus one, with the ".2" resource string chosen when more than 16 rows
                        // are unconfirmed.
                        string loggedRows = string.Join(", ", unconfirmedRows.Take(16).Select(i => i + 1).ToArray());
                        if (unconfirmedRows.Count > 16)
                        {
                            loggedRows = string.Format(RentaZoResourceManager.Instance.GetString("Project.Export.NonFinished.UnconfirmedRows.2"), loggedRows);
                        }
                        else
                        {
                            loggedRows =
                                string.Format(
                                    RentaZoResourceManager.Instance.GetString("Project.Export.NonFinished.UnconfirmedRows.1"),
                                    loggedRows);
                        }

                        this.progressListener.LogWarning(loggedRows);
                    }

                    // Turns mq:ch placeholder tags marked invalidxmlchar back into real characters
                    // before whitespace normalization inspects the text.
                    this.RevertMqChForInvalidXMLCharacters(exportBaseCollection);

                    // Whitespace normalization, structural tag repair and the track-changes
                    // invariance step run in this order on the same list. All three happen before
                    // any inner link splits rows by structural label.
                    NormalizeWsForExport(exportBaseCollection);
                    FixStructuralTagErrors(exportBaseCollection);
                    ChangeTrackingSegmentPartNormalizer.FixStructuralTagTrackChangesInvariance(exportBaseCollection);

                    // Inner links are walked from the last index down to zero. Each pass reads the
                    // folder fc(j+1) under the skeleton folder and replaces exportBaseCollection
                    // with one row per new label, so the output of one pass is the input of the
                    // next. With two inner links, fc2 is processed first, then fc1.
                    for (int j = chainedConfig.InnerLinkConfigs.Count - 1; j >= 0; j--)
                    {
                        var linkLabelDictionaryPath = Path.Combine(this.exportTask.SkeletonDir, "fc" + (j + 1));

                        // Maps each new label of this link to the sorted list of old labels it was
                        // made from.
                        LabelTransformationDictionary linkLabelDictionary = new LabelTransformationDictionary(linkLabelDictionaryPath, "LabConversionTable.dat");

                        // Collects the folded rows of this pass; it becomes exportBaseCollection
                        // once every new label has been handled.
                        List<TranslationRowImpl> middleTableForNextInnerConfSourceToTarget = new List<TranslationRowImpl>();
                        // Splits rows in place so that the largest old label of every new label
                        // ends a row. GetExportableRange can then take whole rows only.
                        this.SplitExportBase(exportBaseCollection, linkLabelDictionary);
                        // Folded row labels start here: at 1, or for j == 0 at the first new label
                        // of the restore table when that table has entries.
                        var firstLabel = this.GetFirstNewLabel(exportLabelMappingFolderPath, j);
                        // The highest p folder number under the link folder. k runs from 0 to that
                        // number minus one, so folder p(k+1) and new label k+1 belong together.
                        var rowCountForLink = this.GetInputRowCountForLink(linkLabelDictionaryPath);

                        // Range bounds carry over from one k to the next. UpdateRangeBounds
                        // resumes its search one row after the previous start and leaves the
                        // bounds unchanged when a new label has no old labels.
                        int oldRangeStart = -1;
                        int oldRangeEnd = -1;
                        for (int k = 0; k < rowCountForLink; k++)
                        {
                            string converterInputFolderPath = Path.Combine(linkLabelDictionaryPath, "p" + (k + 1));
                            var translationStorageFolderPath = Path.Combine(linkLabelDictionaryPath, "t" + (k + 1));

                            var paragraphMappingLabelEnum = linkLabelDictionary.GetOldLabelsSorted(k + 1);

                            // True means the new label maps to no old labels; both range calls
                            // below then return empty lists.
                            var isOldRangeEmpty = this.UpdateRangeBounds(exportBaseCollection, paragraphMappingLabelEnum, ref oldRangeStart, ref oldRangeEnd);

                            // The label offset is 0 for paragraph-based inner configurations and 1
                            // for all others. The second call differs only in swapping source and
                            // target, so the source text can be exported as if it were target.
                            List<TranslationRowImpl> oldRangeRows = this.GetExportableRange(exportBaseCollection, oldRangeStart, oldRangeEnd, isOldRangeEmpty, paragraphMappingLabelEnum, chainedConfig.InnerLinkConfigs[j] as ParagraphBasedConverterConfigBase == null ? 1 : 0);
                            List<TranslationRowImpl> oldRangeRowsForSourceExport = this.GetExportableRange(exportBaseCollection, oldRangeStart, oldRangeEnd, isOldRangeEmpty, paragraphMappingLabelEnum, chainedConfig.InnerLinkConfigs[j] as ParagraphBasedConverterConfigBase == null ? 1 : 0, false);

                            Segment convertedOldRangeRow;

                            // if there's a translation storage folder, the target is exported from there
                            if (this.exportTask.FileSystem.Directory.Exists(translationStorageFolderPath))
                            {
                                convertedOldRangeRow = this.ExportRangeRows(oldRangeRows, chainedConfig.InnerLinkConfigs[j], translationStorageFolderPath, pool);
                            }
                            else
                            {
                                convertedOldRangeRow = this.ExportRangeRows(oldRangeRows, chainedConfig.InnerLinkConfigs[j], converterInputFolderPath, pool);
                            }

                            // Source and target of the folded row each come from a full
                            // ExportController run over the same range, and each output file
                            // becomes one segment.
                            Segment sourceOldRangeRow = this.ExportRangeRows(oldRangeRowsForSourceExport, chainedConfig.InnerLinkConfigs[j], converterInputFolderPath, pool);
                            // Context and structural ids survive folding only when every row in
                            // the range has the same non-null value; otherwise they are empty.
                            string newContextId = GetUniformValueOrEmptyString(oldRangeRows, r => r.Meta.ContextId);
                            string newStructuralId = GetUniformValueOrEmptyString(oldRangeRows, r => r.Meta.StructuralPosition);

                            // The folded row gets a new row id, empty starting and ending
                            // whitespace, and both structural labels set to k + firstLabel. For
                            // example, with firstLabel 1 the third p folder (k = 2) yields labels
                            // 3 and 3.
                            RowMeta newRowMeta = new RowMeta(Guid.NewGuid(), newContextId, newStructuralId, FormattedString.Empty, FormattedString.Empty, k + firstLabel, k + firstLabel);
                            // The folded row takes the lowest translation state of its source
                            // rows, so states 3, 5 and 2 give 2. An empty range gives 0.
                            RowDecorationImpl decoration = new RowDecorationImpl
                            {
                                TranslationState = oldRangeRows.Count > 0
                                    ? oldRangeRows.Select(row => row.Decoration.TranslationState).Min()
                                    : (ushort)0
                            };
                            TranslationRowImpl translatableRow = new TranslationRowImpl(sourceOldRangeRow, convertedOldRangeRow, newRowMeta, decoration);
                            middleTableForNextInnerConfSourceToTarget.Add(translatableRow);
                        }

                        // The folded rows replace the working list, so the next lower-indexed
                        // link, or the final export, sees one row per new label of this link.
                        exportBaseCollection = middleTableForNextInnerConfSourceToTarget;
                    }

                    // After all links, the base configuration writes the real target file, using
                    // the skeleton folder and the label mapping folder returned by
                    // RestoreSkippedRows.
                    exportController = new ExportController(chainedConfig.BaseConfig, exportBaseCollection, this.exportTask.TargetPath, this.exportTask.SkeletonDir, exportLabelMappingFolderPath, this.progressListener, this.exportTask.DocumentExportInfo, pool);

                    exportController.ExportDocument();

                    // Success is marked only after ExportDocument returns; an exception anywhere
                    // before this leaves the status to the catch blocks.
                    this.exportTask.Status = ExportTask.ExportStatus.Successful;
                }
            }
            catch (UnauthorizedAccessException ex)
            {
                // UnauthorizedAccessException is caught first and reported with the target path.
                // All other exceptions fall to the generic handler below.
                ExceptionHandlerHelper.PreserveStackTrace(ex);
                this.SetExportError(ex);
                this.progressListener.LogWarningLocalized(
                    ExceptionMessageSources.ResourceManager,
                    "ExportWorker.UnAuthorizedAccessException",
                    this.exportTask.TargetPath);
            }
            catch (Exception ex)
            {
                // Neither handler rethrows. The exception is stored on the task by SetExportError,
                // and a generic failure warning is logged.
                ExceptionHandlerHelper.PreserveStackTrace(ex);
                this.SetExportError(ex);
                this.progressListener.LogWarningLocalized(ExceptionMessageSources.ResourceManager, "Common.Failed");
            }
        }

        /// <summary>
        /// Returns the selected value when all rows agree on it, comparing with string equality. An
        /// empty list, a null first value, or any row with a different or null value gives
        /// string.Empty. For example, context ids "a", "a", "a" give "a", while "a", "b" or "a",
        /// null give string.Empty.
        /// </summary>
        internal static string GetUniformValueOrEmptyString(List<TranslationRowImpl> translationRows, Func<TranslationRowImpl, string> selector)
        {
            if (!translationRows.Any())
            {
                return string.Empty;
            }

            // The selector runs once here and up to twice per row in the All check below, so for n
            // rows it can run 2n + 1 times.
            var firstValue = selector(translationRows[0]);

            // all values need to be of equal non-null value
            if (firstValue == null)
            {
                return string.Empty;
            }

            var allHaveTheSameNotNullId = translationRows.All(r => selector(r) != null && selector(r) == firstValue);

            if (!allHaveTheSameNotNullId)
            {
                return string.Empty;
            }
            else
            {
                return firstValue;
            }
        }

        /// <summary>
        /// Converts a collection of rows using ExportController into a Segment.
        /// </summary>
        /// <param name="rangeRows">The collection of rows.</param>
        /// <param name="innerLinkConfig">The configuration of the inner link.</param>
        /// <param name="paragraphStoragePath">The storage path to use.</param>
        /// <param name="converterPool"/>
        /// <returns>The converted rows as a segment.</returns>
        private Segment ExportRangeRows(List<TranslationRowImpl> rangeRows, DocumentConverterConfigurationBase innerLinkConfig, string paragraphStoragePath, ConverterPool converterPool)
        {
            // The temporary file serves as the inner converter's target path. Its scope ends only
            // after the file content has been read into the segment.
            using (TempPathHelper.GetTempFileForScope(out string tempFileNameWait))
            {
                // The storage folder is passed both as the skeleton folder and as the label
                // mapping folder for this inner export.
                ExportController au = new ExportController(innerLinkConfig, rangeRows, tempFileNameWait, paragraphStoragePath, paragraphStoragePath, this.progressListener, this.exportTask.DocumentExportInfo, converterPool);
                au.ExportDocument();
                SegmentBuilder convertedRowSegment = new SegmentBuilder();

                // The whole file is read as text through the task's file system and appended as
                // one string. The converter's output, line breaks included, becomes the text of a
                // single segment.
                using (var r = new StreamReader(this.exportTask.FileSystem.File.OpenRead(tempFileNameWait)))
                {
                    convertedRowSegment.AppendString(r.ReadToEnd());
                }

                return convertedRowSegment.ToSegment();
            }
        }

        /// <summary>
        /// Gets the first new label.
        /// </summary>
        /// <param name="exportLabelMappingFolderPath">The export label mapping folder path.</param>
        /// <param name="innerConfigId">The inner configuration id.</param>
        /// <returns>The first label.</returns>
        private int GetFirstNewLabel(string exportLabelMappingFolderPath, int innerConfigId)
        {
            // Defaults to 1. Only the innermost link (index 0) can start elsewhere, and only when
            // the restore table in the label mapping folder has at least one entry.
            int firstLabel = 1;
            LabelTransformationDictionary restoreConversionTable = new LabelTransformationDictionary(exportLabelMappingFolderPath, "LabConversionTable.dat");
            if (innerConfigId == 0 && restoreConversionTable.NewLabelToOldLabels.Count != 0)
            {
                int newLabel = restoreConversionTable.GetFirstNewLabel();
                firstLabel = newLabel;
            }
            return firstLabel;
        }

        /// <summary>
        /// Handles the unfinished documents' unfinished translation.
        /// </summary>
        /// <param name="exportBaseCollection">The export base collection.</param>
        /// <param name="config">The config.</param>
        /// <param name="untranslatedRows">The untranslated rows.</param>
        /// <param name="unconfirmedRows">The unconfirmed rows.</param>
        private void HandleUnfinishedDocuments(List<TranslationRowImpl> exportBaseCollection, DocumentConverterConfigurationBase config, out List<int> untranslatedRows, out List<int> unconfirmedRows)
        {
            // Both lists start empty, so the caller can read their counts on every path, including
            // the early return.
            untranslatedRows = new List<int>();
            unconfirmedRows = new List<int>();

            // In source export mode no rows are corrected and no unfinished-row warnings are
            // produced.
            if (this.exportTask.SourceExportMode == ExportTask.SourceExportModes.Source)
            {
                return;
            }

            // we only prepare the untranslated rows for target-consuming converters.
            // MSWordConverter and BilingualRTFConverter are bilingual converters that also consume target.
            if (!config.IsBilingual ||
                config.ConverterName == "RentaZo.DocConverters.MSWord.MSWordConverter" ||
                config.ConverterName == "RentaZo.DocConverters.TradosBilingualRTF.BilingualRTFConverter")
            {
                // check if we need to do correction...
                if (this.exportTask.UnfinishedDocumentOptions != null)
                {
                    // CorrectRows receives the working list, the options and the tag definition,
                    // and it supplies both lists. Without UnfinishedDocumentOptions nothing is
                    // called and the lists stay empty.
                    UnfinishedDocumentHelper.CorrectRows(exportBaseCollection, this.exportTask.UnfinishedDocumentOptions, this.exportTask.TagDefinition, out untranslatedRows, out unconfirmedRows);
                }
            }
        }

        /// <summary>
        /// Asserts the possible minimal version restrictions metadata.
        /// </summary>
        /// <param name="skeletonDir">The skeleton dir.</param>
        private void AssertMinimalVersionRestrictions(string skeletonDir)
        {
            ImportMetaData metaDataFromSkeleton;
            string ignoredErrorMessage;
            // When importmetadata.xml cannot be loaded, the check is skipped and its error message
            // discarded, so a skeleton without this file passes.
            if (ImportMetaData.TryLoadMetaData(Path.Combine(skeletonDir, "importmetadata.xml"), false, out metaDataFromSkeleton, out ignoredErrorMessage))
            {
                // Both the framework-level and the filter-level requirements are checked against
                // the running version, with Document given as the reason.
                metaDataFromSkeleton.ImportFrameworkLevelVersionRequirements.AssertIsMinimumRequirementMetBy(MinRequiredVersionCurrentVersionHelper.CurrentRentaZoVersion, MinRequiredVersion.CheckReason.Document);
                metaDataFromSkeleton.FilterLevelVersionRequirements.AssertIsMinimumRequirementMetBy(MinRequiredVersionCurrentVersionHelper.CurrentRentaZoVersion, MinRequiredVersion.CheckReason.Document);
            }
        }

        /// <summary>
        /// Checks for corrupted inline tags.
        /// </summary>
        /// <param name="exportBaseCollection">The export base collection.</param>
        internal void CheckCorruptedInlineTags(List<TranslationRowImpl> exportBaseCollection)
        {
            // Final tags and deleted tags are tracked in separate maps. A guid seen once among
            // final tags and once among deleted tags is therefore not reported; only repeats
            // within the same kind are.
            var tagIdRowMap = new Dictionary<Guid, int>();
            var tagIdRowMapDeleted = new Dictionary<Guid, int>();
            for (int row = 0; row < exportBaseCollection.Count; row++)
            {
                var result = exportBaseCollection[row];
                // The row index is zero-based here; the overload stores and reports it plus one.
                this.CheckCorruptedInlineTags(result.Target.FinalITags.ToList(), tagIdRowMap, row);
                this.CheckCorruptedInlineTags(this.GetDeletedInlineTags(result.Target), tagIdRowMapDeleted, row);
            }
        }

        /// <summary>
        /// Records the first 1-based row that references each separate-row guid; a later reference
        /// logs a warning naming the attribute, the first row and the current row. For example, the
        /// same guid in rows at indices 2 and 7 reports rows 3 and 8. Only the first occurrence is
        /// kept, so a third occurrence is again reported against the first row.
        /// </summary>
        private void CheckCorruptedInlineTags(List<InlineTag> inlineTagsToCheck, Dictionary<Guid, int> rowIds, int i)
        {
            foreach (var tag in inlineTagsToCheck)
            {
                foreach (AttrValPair attributeValue in tag.Attributes)
                {
                    if (attributeValue.IsSeparateRowTranslatable)
                    {
                        if (rowIds.ContainsKey(attributeValue.ValueRowGuid))
                        {
                            string loggedInvalidInlineTag =
                                string.Format(RentaZoResourceManager.Instance.GetString("ExportWorker.CorruptedInlineTags"), attributeValue.Name, rowIds[attributeValue.ValueRowGuid], i + 1);
                            this.progressListener.LogWarning(loggedInvalidInlineTag);
                        }
                        else
                        {
                            rowIds.Add(attributeValue.ValueRowGuid, i + 1);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Walks each deletion range from Start through LastPositionInRange inclusive and collects
        /// every inline tag found, in range order.
        /// </summary>
        internal List<InlineTag> GetDeletedInlineTags(Segment segment)
        {
            var toReturn = new List<InlineTag>();
            foreach (var range in segment.Deletions)
            {
                for (CharIndex i = range.Start; i <= range.LastPositionInRange; i++)
                {
                    if (segment.Text[i].IsInlineTag)
                    {
                        toReturn.Add(segment.GetInlineTagAtPos(i));
                    }
                }
            }

            return toReturn;
        }

        /// <summary>
        /// Sets the export error on ExportTask exportTask.
        /// </summary>
        /// <param name="ex">The exception.</param>
        private void SetExportError(System.Exception ex)
        {
            // The failure is stored on the task before logging, so Status and ExportError are set
            // for the caller.
            this.exportTask.Status = ExportTask.ExportStatus.Error;
            this.exportTask.ExportError = ex;
            // Writes to the general logger in addition to the progress warning that the caller
            // logs.
            Logger.WriteError("Export failed.", ex);
        }

        /// <summary>
        /// Gets the rows for the export based on the rows of the export task. For a normal export or a bilingual or multilingual
        /// configuration the rows are taken as they are, with tracked changes accepted unless the configuration handles tracked changes.
        /// Otherwise the source segments are copied to the target segments.
        /// </summary>
        /// <param name="exportTask">The export task.</param>
        /// <param name="config">The config.</param>
        /// <returns>
        /// The exportBaseCollection.
        /// </returns>
        private List<TranslationRowImpl> GetExportBaseCollection(ExportTask exportTask, ChainedExportConfigStructure config)
        {
            List<TranslationRowImpl> exportBaseCollection = new List<TranslationRowImpl>();

            // Target mode, or a bilingual or multilingual base configuration in any mode, keeps
            // the rows' own targets. Only the remaining case copies source into target.
            if (exportTask.SourceExportMode == ExportTask.SourceExportModes.Target || (config.BaseConfig != null && (config.BaseConfig.IsBilingual || config.BaseConfig.IsMultilingual)))
            {
                // Rows keep their tracked-change markup only when the base configuration can
                // handle tracked changes. Otherwise each side is reduced with
                // GetFinalSegmentMarkupOrNull.
                if (config.BaseConfig.IsTrackChangesCapable)
                {
                    exportBaseCollection.AddRange(exportTask.Rows);
                }
                else
                {
                    exportBaseCollection.AddRange(this.AcceptTrackedChangesInRows(exportTask.Rows));
                }
            }
            else
            {
                // Source mode with a monolingual base configuration: every row's source also
                // becomes its target.
                exportBaseCollection.AddRange(this.CopySourceToTargetInRows(exportTask.Rows, config.BaseConfig.IsTrackChangesCapable));
            }

            return exportBaseCollection;
        }

        /// <summary>
        /// Lazy iterator: rows are rebuilt as AddRange enumerates it. Each row has both sides
        /// reduced through GetFinalSegmentMarkupOrNull and keeps the original meta and decoration
        /// objects.
        /// </summary>
        private IEnumerable<TranslationRowImpl> AcceptTrackedChangesInRows(ReadOnlyRowCollection rows)
        {
            foreach (var rowInstance in rows)
            {
                yield return new TranslationRowImpl(
                    rowInstance.Source.GetFinalSegmentMarkupOrNull(),
                    rowInstance.Target.GetFinalSegmentMarkupOrNull(),
                    rowInstance.Meta,
                    rowInstance.__Decoration);
            }
        }

        /// <summary>
        /// Builds rows whose target is the source. With track-changes support the source segment is
        /// used as is on both sides; otherwise its GetFinalSegmentMarkupOrNull result is used on
        /// both sides.
        /// </summary>
        private IEnumerable<TranslationRowImpl> CopySourceToTargetInRows(ReadOnlyRowCollection rows, bool isTrackChangesCapable)
        {
            if (isTrackChangesCapable)
            {
                foreach (var rowInstance in rows)
                {
                    yield return new TranslationRowImpl(
                        rowInstance.Source,
                        rowInstance.Source,
                        rowInstance.Meta,
                        rowInstance.__Decoration);
                }
            }
            else
            {
                foreach (var rowInstance in rows)
                {
                    yield return new TranslationRowImpl(
                        rowInstance.Source.GetFinalSegmentMarkupOrNull(),
                        rowInstance.Source.GetFinalSegmentMarkupOrNull(),
                        rowInstance.Meta,
                        rowInstance.__Decoration);
                }
            }
        }

        /// <summary>
        /// Makes row boundaries line up with this link's new labels. For each new label, the last
        /// entry of its sorted old labels is the split label, and a row that runs past it is cut
        /// after that label's structural tag in both source and target. rowIter only moves forward
        /// across all new labels, so rows must be ordered by structural label.
        /// </summary>
        private void SplitExportBase(List<TranslationRowImpl> exportBaseCollection, LabelTransformationDictionary linkLabelDictionary)
        {
            int rowIter = 0;
            for (int newLabelIter = 1; newLabelIter <= linkLabelDictionary.MaxNewLabel; newLabelIter++)
            {
                var oldLabelsSortedByOrder = linkLabelDictionary.GetOldLabelsSorted(newLabelIter);

                // New labels with no old labels have nothing to align and are skipped.
                if (oldLabelsSortedByOrder.Count == 0)
                {
                    continue;
                }

                var splitLabel = oldLabelsSortedByOrder[oldLabelsSortedByOrder.Count - 1];
                bool rowEndsAtSplitLabel = false;

                // find first case where the split happens...
                while (true)
                {
                    // Rows that end before the split label are passed over.
                    if (exportBaseCollection[rowIter].Meta.LastStructuralTagLabel < splitLabel)
                    {
                        rowIter++;
                    }
                    else if (exportBaseCollection[rowIter].Meta.LastStructuralTagLabel == splitLabel && (rowIter == exportBaseCollection.Count - 1 || exportBaseCollection[rowIter + 1].Meta.FirstStructuralTagLabel != splitLabel))
                    {
                        // The row ends exactly at the split label and the next row, if any, does
                        // not continue it. The boundary is already aligned, so rowIter moves past
                        // the row and nothing is split.
                        rowIter++;
                        rowEndsAtSplitLabel = true;
                        break;
                    }
                    else if (exportBaseCollection[rowIter].Meta.LastStructuralTagLabel == splitLabel && exportBaseCollection[rowIter + 1].Meta.FirstStructuralTagLabel == splitLabel)
                    {
                        // The row ends on the split label, but the next row starts on it too, so
                        // the label continues and the search moves on.
                        rowIter++;
                    }
                    else
                    {
                        // Only reached when the row's last label is greater than the split label;
                        // that row is split below.
                        break;
                    }
                }

                if (rowEndsAtSplitLabel)
                {
                    continue;
                }

                // Example: for a row labelled 3 to 6 and split label 4, the cut falls after its
                // second structural tag in each side, since 4 - 3 + 1 = 2.
                if (exportBaseCollection[rowIter].Meta.LastStructuralTagLabel > splitLabel)
                {
                    if (exportBaseCollection[rowIter].Meta.FirstStructuralTagLabel > splitLabel)
                    {
                        throw new Exception("This code should be unreachable");
                    }

                    TranslationRowImpl offendingRow = exportBaseCollection[rowIter];
                    exportBaseCollection.RemoveAt(rowIter);

                    CharIndex sourceSplitIndex = this.GetSplitIndex(offendingRow.Source, splitLabel - offendingRow.Meta.FirstStructuralTagLabel + 1);
                    CharIndex targetSplitIndex = this.GetSplitIndex(offendingRow.Target, splitLabel - offendingRow.Meta.FirstStructuralTagLabel + 1);

                    // The Locked flag is cleared while GetSplitRows runs and then copied onto
                    // every resulting row, so the pieces keep the original lock state.
                    var locked = offendingRow.Decoration.Locked;
                    offendingRow.__Decoration.Locked = false;
                    var splitRows = offendingRow.GetSplitRows(sourceSplitIndex, targetSplitIndex, true);

                    foreach (var splitRow in splitRows)
                    {
                        splitRow.__Decoration.Locked = locked;
                    }

                    // The pieces replace the original row at the same position. rowIter then moves
                    // to the second piece for the next new label.
                    exportBaseCollection.InsertRange(rowIter, splitRows);
                    rowIter++;
                }
                else
                {
                    throw new Exception("This code should be unreachable");
                }
            }
        }

        /// <summary>
        /// Returns the index just after the n-th structural tag in the segment text, counting from
        /// 1. For text a, S, b, S, c (S a structural tag) and n = 2, the result is 4, the position
        /// of c. Throws when no position meets the count.
        /// </summary>
        private CharIndex GetSplitIndex(Segment segment, int skipStructLabelsNum)
        {
            int structTagsSkipped = 0;
            for (int i = 0; i < segment.Text.Length; i++)
            {
                if (segment.Text[(CharIndex)i].IsStructuralTag)
                {
                    structTagsSkipped++;
                }

                if (structTagsSkipped == skipStructLabelsNum)
                {
                    return (CharIndex)(i + 1);
                }
            }

            throw new Exception("This code should be unreachable. No splitpos is found.");
        }

        /// <summary>
        /// Adjusts whitespace between neighbouring rows that share a structural label, in the
        /// direction DetermineNormalizationDirection picks for the language pair. Each pair's first
        /// row is taken from the already rebuilt list, so a change made to a row as the second row
        /// of one pair is kept when it becomes the first row of the next pair. The rebuilt list
        /// replaces the input at the end.
        /// </summary>
        private void NormalizeWsForExport(List<TranslationRowImpl> exportBaseCollection1)
        {
            NormalizationDirection normalization = DocumentExportInfo.DetermineNormalizationDirection(this.exportTask.DocumentExportInfo.LanguagePair);

            List<TranslationRowImpl> newExportBaseCollection = new List<TranslationRowImpl>();

            switch (normalization)
            {
                case NormalizationDirection.FromNonJC2JC:
                    // A single row has no neighbour and is left as is. An empty list skips the
                    // loop and is rebuilt as empty.
                    if (exportBaseCollection1.Count == 1)
                    {
                        return;
                    }

                    for (int i = 0; i < exportBaseCollection1.Count - 1; i++)
                    {
                        TranslationRowImpl firstRow;
                        TranslationRowImpl secondRow;
                        if (i == 0)
                        {
                            firstRow = exportBaseCollection1[i];
                            secondRow = exportBaseCollection1[i + 1];
                        }
                        else
                        {
                            firstRow = newExportBaseCollection[newExportBaseCollection.Count - 1];
                            secondRow = exportBaseCollection1[i + 1];
                        }

                        // A pair qualifies when the whitespace stored between the rows is at most
                        // two characters in total, all of them whitespace, and the rows meet
                        // inside one structural label. For example, one trailing space plus one
                        // leading space (2) qualifies; three spaces do not.
                        bool ok = true;

                        // weed out some cases early
                        ok = firstRow.Meta.EndingWhitespaces.Length + secondRow.Meta.StartingWhitespaces.Length <= 2;

                        // the whitespaces between the rows must fully consist of whitespace characters
                        if (ok)
                        {
                            string s;

                            s = firstRow.Meta.EndingWhitespaces.StoredText;
                            foreach (var ch in s)
                            {
                                if (!CharType.IsWhiteSpace(ch))
                                {
                                    ok = false;
                                    break;
                                }
                            }
                        }

                        if (ok)
                        {
                            string s;

                            s = secondRow.Meta.StartingWhitespaces.StoredText;
                            foreach (var ch in s)
                            {
                                if (!CharType.IsWhiteSpace(ch))
                                {
                                    ok = false;
                                    break;
                                }
                            }
                        }

                        if (ok)
                        {
                            // Whitespace is only removed inside one label, never across a
                            // structural boundary.
                            ok = firstRow.Meta.LastStructuralTagLabel == secondRow.Meta.FirstStructuralTagLabel;
                        }

                        if (ok)
                        {
                            // Both stored whitespace runs are cleared by cloning the meta; source
                            // and target segments are left untouched.
                            firstRow = new TranslationRowImpl(firstRow.Source, firstRow.Target, firstRow.Meta.CloneWithNewEndingWs(FormattedString.Empty), firstRow.__Decoration);
                            secondRow = new TranslationRowImpl(secondRow.Source, secondRow.Target, secondRow.Meta.CloneWithNewStartingWs(FormattedString.Empty), secondRow.__Decoration);
                        }

                        // On the first pair both rows are added. Afterwards the last added row is
                        // overwritten with the possibly updated first row and the second row is
                        // appended, so the result has as many rows as the input.
                        if (i == 0)
                        {
                            newExportBaseCollection.Add(firstRow);
                            newExportBaseCollection.Add(secondRow);
                        }
                        else
                        {
                            newExportBaseCollection[newExportBaseCollection.Count - 1] = firstRow;
                            newExportBaseCollection.Add(secondRow);
                        }
                    }

                    break;
                case NormalizationDirection.FromJC2NonJC:
                    if (exportBaseCollection1.Count == 1)
                    {
                        return;
                    }

                    for (int i = 0; i < exportBaseCollection1.Count - 1; i++)
                    {
                        TranslationRowImpl firstRow;
                        TranslationRowImpl secondRow;
                        if (i == 0)
                        {
                            firstRow = exportBaseCollection1[i];
                            secondRow = exportBaseCollection1[i + 1];
                        }
                        else
                        {
                            firstRow = newExportBaseCollection[newExportBaseCollection.Count - 1];
                            secondRow = exportBaseCollection1[i + 1];
                        }

                        // This direction adds a space when the rows have no stored whitespace
                        // between them at all, the targets have no live whitespace at the
                        // boundary, and both rows share a structural label.
                        bool ok = true;

                        ok = firstRow.Meta.EndingWhitespaces.Length + secondRow.Meta.StartingWhitespaces.Length == 0;

                        var endingWheatherDeletedWsInTarget = false;
                        var startingWheatherDeletedWsInTarget = false;
                        if (ok)
                        {
                            // Whitespace at the end of the first target is allowed only when it is
                            // deleted. Live whitespace there means a space already exists, and the
                            // pair is skipped.
                            if (firstRow.Target.Text.Length > 0)
                            {
                                var lastIndexInTarget = firstRow.Target.Text.Length - 1;
                                // IsLastCharWhiteSpace steps back over inline tags and leaves
                                // lastIndexInTarget on the position it judged, which is then
                                // tested against the deletion ranges.
                                if (this.IsLastCharWhiteSpace(firstRow.Target, ref lastIndexInTarget))
                                {
                                    // is deleted
                                    if (firstRow.Target.Deletions.ToList().Exists(x => x.Range.Start.Value <= lastIndexInTarget && lastIndexInTarget <= x.Range.End.Value))
                                    {
                                        endingWheatherDeletedWsInTarget = true;
                                    }
                                    else
                                    {
                                        ok = false;
                                    }
                                }
                            }
                        }

                        if (ok)
                        {
                            // Same test for the first position of the second target, at index 0
                            // and without skipping tags.
                            if (secondRow.Target.Text.Length > 0 && CharType.IsWhiteSpace(secondRow.Target.Text[CharIndex.Zero].CharValue))
                            {
                                // deleted
                                if (secondRow.Target.Deletions.ToList().Exists(x => x.Range.Start.Value <= 0 && 0 <= x.Range.End.Value))
                                {
                                    startingWheatherDeletedWsInTarget = true;
                                }
                                else
                                {
                                    ok = false;
                                }
                            }
                        }

                        if (ok)
                        {
                            ok = firstRow.Meta.LastStructuralTagLabel == secondRow.Meta.FirstStructuralTagLabel;
                        }

                        if (ok)
                        {
                            SegmentBuilder sb = new SegmentBuilder();

                            // EndingWhitespaces has length zero here because of the length test,
                            // so the built value is a single space.
                            sb.AppendFormattedString(firstRow.Meta.EndingWhitespaces);
                            sb.AppendChar(' ');

                            // When both boundary whitespaces exist but are deleted, the space is
                            // stored as the first row's ending whitespace. In every other
                            // qualifying case it is appended to the target text itself.
                            if (endingWheatherDeletedWsInTarget && startingWheatherDeletedWsInTarget)
                            {
                                firstRow = new TranslationRowImpl(firstRow.Source, firstRow.Target, firstRow.Meta.CloneWithNewEndingWs(sb.ToSegment().FinalText), firstRow.__Decoration);
                            }
                            else
                            {
                                firstRow = this.AddWsToTargetRecalculateTargetRanges(firstRow);
                            }
                        }

                        if (i == 0)
                        {
                            newExportBaseCollection.Add(firstRow);
                            newExportBaseCollection.Add(secondRow);
                        }
                        else
                        {
                            newExportBaseCollection[newExportBaseCollection.Count - 1] = firstRow;
                            newExportBaseCollection.Add(secondRow);
                        }
                    }

                    break;
                case NormalizationDirection.NoNormalization:
                    return;
            }

            exportBaseCollection1.Clear();
            exportBaseCollection1.AddRange(newExportBaseCollection);
        }

        /// <summary>
        /// Starting at lastWSIndexInTarget and moving left over inline tags, reports whether the
        /// first position reached is whitespace. An mq:ch tag with any blank attribute value also
        /// counts as whitespace and stops the walk. Any other character, or running past index 0,
        /// gives false. The start index must be a valid position.
        /// </summary>
        internal bool IsLastCharWhiteSpace(Segment segment, ref int lastWSIndexInTarget)
        {
            CharIndex index = new CharIndex(lastWSIndexInTarget);
            if (CharType.IsWhiteSpace(segment.Text[index].CharValue))
            {
                return true;
            }
            else
            {
                if (segment.Text[index].IsInlineTag)
                {
                    var tag = segment.GetInlineTagAtPos(index);
                    if (tag.Name == "mq:ch")
                    {
                        if (tag.Attributes.Any(a => string.IsNullOrWhiteSpace(a.ValueString)))
                        {
                            return true;
                        }
                    }

                    // The ref index is updated on each step, so the caller sees where the search
                    // stopped.
                    lastWSIndexInTarget = lastWSIndexInTarget - 1;
                    if (lastWSIndexInTarget < 0)
                    {
                        return false;
                    }

                    return this.IsLastCharWhiteSpace(segment, ref lastWSIndexInTarget);
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Appends one space to the target. It rebuilds only those target segment ranges whose
        /// SegmentHashAtCreation equals the hash of the target before the space was added; other
        /// ranges are kept. If no range matches, the ranges are not reset.
        /// </summary>
        private TranslationRowImpl AddWsToTargetRecalculateTargetRanges(TranslationRowImpl r1)
        {
            SegmentBuilder targetBuilder = new SegmentBuilder();
            targetBuilder.AppendSegment(r1.Target);

            // The hash is taken from the old target, because ranges are matched against the text
            // as it was before the space.
            int targetHashBeforeWsAdded = r1.Target.GetHashCode();

            targetBuilder.AppendChar(' ');

            r1 = new TranslationRowImpl(r1.Source, targetBuilder.ToSegment(), r1.Meta, r1.__Decoration);
            if (r1.Decoration.TargetSegmentRanges.Count() > 0)
            {
                bool hasToRegenerateTargetSegmentRanges = r1.Decoration.TargetSegmentRanges.Any(x => x.SegmentHashAtCreation == targetHashBeforeWsAdded);
                if (hasToRegenerateTargetSegmentRanges)
                {
                    List<SegmentRange> newTargetSegmentRanges = new List<SegmentRange>();
                    foreach (SegmentRange item in r1.Decoration.TargetSegmentRanges)
                    {
                        if (item.SegmentHashAtCreation == targetHashBeforeWsAdded)
                        {
                            var newlyGeneratedRanges = SegmentRange.RegenerateSegmentRanges(r1.Target, new List<SegmentRange>() { item });
                            newTargetSegmentRanges.AddRange(newlyGeneratedRanges);
                        }
                        else
                        {
                            newTargetSegmentRanges.Add(item);
                        }
                    }

                    // Writes through __Decoration of the new row, which was built with the
                    // original row's decoration object.
                    r1.__Decoration.SetTargetSegmentRanges(newTargetSegmentRanges.ToArray());
                }
            }

            return r1;
        }

        /// <summary>
        /// Rebuilds every row with RevertTagging applied to both sides and a decoration copied
        /// through CloneThroughByteBuffer. The new rows are then swapped into the same list object,
        /// so the caller's reference sees the result.
        /// </summary>
        private void RevertRegexTagging(List<TranslationRowImpl> exportBaseCollection1)
        {
            List<TranslationRowImpl> exportBaseCollection = new List<TranslationRowImpl>();

            foreach (var trRow in exportBaseCollection1)
            {
                exportBaseCollection.Add(new TranslationRowImpl(RevertTagging(trRow.Source), RevertTagging(trRow.Target), trRow.Meta, trRow.__Decoration.CloneThroughByteBuffer()));
            }

            exportBaseCollection1.Clear();
            exportBaseCollection1.AddRange(exportBaseCollection);
        }

        /// <summary>
        /// Applies ReplaceInvalidXMLCharPlaceholders to source and target of each row and replaces
        /// the list contents in place, keeping meta and decoration.
        /// </summary>
        private void RevertMqChForInvalidXMLCharacters(List<TranslationRowImpl> exportBaseCollection)
        {
            List<TranslationRowImpl> newExportBaseCollection = new List<TranslationRowImpl>();

            for (int i = 0; i < exportBaseCollection.Count; i++)
            {
                TranslationRowImpl currentRow = exportBaseCollection[i];
                Segment sourceSegment = this.ReplaceInvalidXMLCharPlaceholders(currentRow.Source);
                Segment targetSegment = this.ReplaceInvalidXMLCharPlaceholders(currentRow.Target);
                newExportBaseCollection.Add(new TranslationRowImpl(sourceSegment, targetSegment, currentRow.Meta, currentRow.__Decoration));
            }

            exportBaseCollection.Clear();
            exportBaseCollection.AddRange(newExportBaseCollection);
        }

        /// <summary>
        /// Copies the segment position by position with its change-tracking info. Only mq:ch tags
        /// whose second attribute is invalidxmlchar with value "true" become a single character;
        /// all other tags and characters are copied as they are.
        /// </summary>
        private Segment ReplaceInvalidXMLCharPlaceholders(Segment seg)
        {
            // Track info is taken for the whole segment up front and indexed by the same position,
            // so each output character keeps the change state of the position it came from.
            SegmentBuilder.ChangeTrackInfo[] trackInfoArray = SegmentBuilder.CreateTrackInfoArrayForSegment(seg, CharIndex.Zero, seg.Length);
            SegmentBuilder newSegment = new SegmentBuilder();
            for (CharIndex i = CharIndex.Zero; i.Value < seg.Length; i++)
            {
                FormattedChar fch = seg.Text[i];
                SegmentBuilder.ChangeTrackInfo nextTrackInfoToAppend = trackInfoArray[i.Value];
                if (!fch.IsInlineTag)
                {
                    newSegment.AppendFormattedChar(fch, nextTrackInfoToAppend);
                }
                else
                {
                    InlineTag itag = seg.GetInlineTagAtPos(i);
                    List<AttrValPair> tagAttributes = itag.Attributes.ToList();
                    if (itag.Name == "mq:ch" && tagAttributes.Count >= 2 && tagAttributes[1].Name == "invalidxmlchar" && tagAttributes[1].ValueString == "true")
                    {
                        FormattedChar formatting = seg.Text[i];
                        // The character code is the first attribute value without its first
                        // character, parsed as a decimal integer and cast to char. Bold, italic,
                        // underline, superscript and subscript come from the tag's position.
                        newSegment.AppendChar((char)int.Parse(tagAttributes[0].ValueString.Substring(1)), formatting.IsFmtBold, formatting.IsFmtItalic, formatting.IsFmtUnderline, formatting.IsFmtSuper, formatting.IsFmtSub, nextTrackInfoToAppend);
                    }
                    else
                    {
                        newSegment.AppendInlineTag(itag, seg.Text[i].Flags, nextTrackInfoToAppend);
                    }
                }
            }

            return newSegment.ToSegment();
        }

        private void FixStructuralTagErrors(List<TranslationRowImpl> exportBaseCollection)
        {
            // A row labelled first..last is expected to hold last - first structural tags in the
            // final view of both sides; for example, labels 3 to 5 expect 2. Translatable
            // attribute rows are excluded. When no row violates this, the list is left untouched.
            bool incorrectStructuralTags = exportBaseCollection.Any(r => !r.IsTranlatableAttributeRow && (r.Source.FinalView.NumberOfStructuralTags != r.Meta.LastStructuralTagLabel - r.Meta.FirstStructuralTagLabel || r.Target.FinalView.NumberOfStructuralTags != r.Meta.LastStructuralTagLabel - r.Meta.FirstStructuralTagLabel));
            if (!incorrectStructuralTags)
            {
                return;
            }

            // Once any row is wrong, every non-attribute row goes through
            // AdjustNumberOfStructuralTags, which returns already correct segments as they are.
            List<TranslationRowImpl> newExportCollection = new List<TranslationRowImpl>();
            for (int i = 0; i < exportBaseCollection.Count; i++)
            {
                TranslationRowImpl currentRow = exportBaseCollection[i];
                int expectedNumOfStructualTags = currentRow.Meta.LastStructuralTagLabel - currentRow.Meta.FirstStructuralTagLabel;
                if (!currentRow.IsTranlatableAttributeRow)
                {
                    Segment adjustedSource = this.AdjustNumberOfStructuralTags(currentRow.Source, expectedNumOfStructualTags);
                    Segment adjustedTarget = this.AdjustNumberOfStructuralTags(currentRow.Target, expectedNumOfStructualTags);
                    newExportCollection.Add(new TranslationRowImpl(adjustedSource, adjustedTarget, currentRow.Meta, currentRow.__Decoration));
                }
                else
                {
                    newExportCollection.Add(new TranslationRowImpl(currentRow.Source, currentRow.Target, currentRow.Meta, currentRow.__Decoration));
                }
            }

            exportBaseCollection.Clear();
            exportBaseCollection.AddRange(newExportCollection);
        }

        /// <summary>
        /// Returns seg itself when its final view already has the required count, otherwise the
        /// result of AdjustNumberOfFinalStructuralTags.
        /// </summary>
        private Segment AdjustNumberOfStructuralTags(Segment seg, int requiredNumOfStructuralTags)
        {
            {
                if (seg.FinalView.NumberOfStructuralTags != requiredNumOfStructuralTags)
                {
                    return seg.AdjustNumberOfFinalStructuralTags(requiredNumOfStructuralTags);
                }
                else
                {
                    return seg;
                }
            }
        }

        /// <summary>
        /// Replaces mq:rxt and mq:rxt-req inline tags with the text in their val attribute, keeping
        /// each position's change-tracking info. All other inline tags, structural tags and plain
        /// characters are copied with their flags. A marker position throws ApplicationException.
        /// </summary>
        public static Segment RevertTagging(Segment segment)
        {
            // The flag stays true only when no regex tag is present, and then the segment is
            // returned unchanged without rebuilding.
            bool segmentHasRegexTag = true;
            foreach (InlineTag tag in segment.ITags)
            {
                if (tag.Name == "mq:rxt" || tag.Name == "mq:rxt-req")
                {
                    segmentHasRegexTag = false;
                }
            }

            if (segmentHasRegexTag)
            {
                return segment;
            }

            SegmentBuilder newTarget = new SegmentBuilder();
            for (CharIndex i = CharIndex.Zero; i.Value < segment.Text.Length; i++)
            {
                FormattedChar fChar = segment.Text[i];
                SegmentBuilder.ChangeTrackInfo changeTrackInfoForThisChar = segment.GetChangeTrackInfoAtPosition(i);
                if (fChar.IsInlineTag)
                {
                    InlineTag tag = segment.GetInlineTagAtPos(i);
                    if (tag.Name == "mq:rxt" || tag.Name == "mq:rxt-req")
                    {
                        // Without formatting attributes, the whole val text gets the formatting of
                        // the tag's own position.
                        if (!HasInterpretedFormattingAttributes(tag))
                        {
                            newTarget.AppendString(tag.GetAttr("val").ValueString, fChar.IsFmtBold, fChar.IsFmtItalic, fChar.IsFmtUnderline, fChar.IsFmtSuper, fChar.IsFmtSub, changeTrackInfoForThisChar);
                        }
                        else
                        {
                            string tagContent = tag.GetAttr("val").ValueString;
                            // Each fmt_ attribute value is read as an integer bitmask with one bit
                            // per character of val, the first character on the highest bit. A
                            // format without an attribute falls back to the tag position's
                            // formatting.
                            Dictionary<string, bool[]> formatDictionaries = new Dictionary<string, bool[]>();
                            foreach (var attr in tag.Attributes)
                            {
                                if (attr.Name.StartsWith("fmt_"))
                                {
                                    formatDictionaries[attr.Name] = CreateBinaryArrayFromValue(int.Parse(attr.ValueString), tagContent.Length);
                                }
                            }

                            // Example: for val "abcd" and fmt_b 5 (binary 0101), the characters b
                            // and d are appended bold, and a and c are not.
                            for (int j = 0; j < tagContent.Length; j++)
                            {
                                newTarget.AppendString(
                                    tagContent[j].ToString(),
                                    formatDictionaries.ContainsKey("fmt_b") ? formatDictionaries["fmt_b"][j] : fChar.IsFmtBold,
                                    formatDictionaries.ContainsKey("fmt_i") ? formatDictionaries["fmt_i"][j] : fChar.IsFmtItalic,
                                    formatDictionaries.ContainsKey("fmt_u") ? formatDictionaries["fmt_u"][j] : fChar.IsFmtUnderline,
                                    formatDictionaries.ContainsKey("fmt_sup") ? formatDictionaries["fmt_sup"][j] : fChar.IsFmtSuper,
                                    formatDictionaries.ContainsKey("fmt_sub") ? formatDictionaries["fmt_sub"][j] : fChar.IsFmtSub,
                                    changeTrackInfoForThisChar);
                            }
                        }
                    }
                    else
                    {
                        newTarget.AppendInlineTag(tag, fChar.Flags, changeTrackInfoForThisChar);
                    }
                }
                else if (fChar.IsStructuralTag)
                {
                    newTarget.AppendStructuralTag(fChar.Flags, changeTrackInfoForThisChar);
                }
                else if (!fChar.IsMarker)
                {
                    newTarget.AppendChar(fChar.CharValue, fChar.Flags, changeTrackInfoForThisChar);
                }
                else
                {
                    throw new ApplicationException("Unexpected type.");
                }
            }

            return newTarget.ToSegment();
        }

        /// <summary>
        /// True when an mq:rxt or mq:rxt-req tag has at least one of fmt_b, fmt_i, fmt_u, fmt_sup,
        /// fmt_sub or fmt_m. Any other tag name throws.
        /// </summary>
        private static bool HasInterpretedFormattingAttributes(InlineTag tag)
        {
            if (tag.Name.Equals("mq:rxt") || tag.Name.Equals("mq:rxt-req"))
            {
                foreach (var attr in tag.Attributes)
                {
                    if (attr.Name.Equals("fmt_b") || attr.Name.Equals("fmt_i") || attr.Name.Equals("fmt_u") || attr.Name.Equals("fmt_sup") || attr.Name.Equals("fmt_sub") || attr.Name.Equals("fmt_m"))
                    {
                        return true;
                    }
                }

                return false;
            }
            else
            {
                throw new Exception("Only rxt or rxt-req tags are accepted");
            }
        }

        /// <summary>
        /// Expands the lowest length bits of value into booleans, most significant first: bit i
        /// lands at index length - 1 - i. For value 5 and length 4 the result is false, true,
        /// false, true; higher bits are ignored.
        /// </summary>
        private static bool[] CreateBinaryArrayFromValue(int value, int length)
        {
            bool[] toReturn = new bool[length];
            for (int i = 0; i < length; i++)
            {
                toReturn[length - 1 - i] = ((1 << i) & value) != 0;
            }

            return toReturn;
        }

        /// <summary>
        /// Copies rows rangeStart..rangeEnd inclusive into new rows whose structural labels are
        /// renumbered relative to the first row of the range. It returns an empty list when
        /// isEmptyRange is true. startingLabel must be 0 or 1; anything else throws
        /// ArgumentException.
        /// </summary>
        private List<TranslationRowImpl> GetExportableRange(IList<TranslationRowImpl> rows, int rangeStart, int rangeEnd, bool isEmptyRange, IList<int> paraLabels, int startingLabel, bool prepareRowsForTargetExport = true)
        {
            if (startingLabel < 0 || startingLabel > 1)
            {
                throw new ArgumentException();
            }

            List<TranslationRowImpl> rowsToConvert = new List<TranslationRowImpl>();
            for (int i = rangeStart; i <= rangeEnd && !isEmptyRange; i++)
            {
                // Labels shift by the range's first label. With rows[rangeStart] starting at 7 and
                // startingLabel 1, a row labelled 7..9 becomes 1..3 and one labelled 9..9 becomes
                // 3..3. Labels of 0 or below become -1.
                RowMeta newMeta = new RowMeta(
                    rows[i].Meta.RowID,
                    rows[i].Meta.ContextId,
                    rows[i].Meta.StructuralPosition,
                    rows[i].Meta.StartingWhitespaces,
                    rows[i].Meta.EndingWhitespaces,
                    rows[i].Meta.FirstStructuralTagLabel > 0 ? (rows[i].Meta.FirstStructuralTagLabel - rows[rangeStart].Meta.FirstStructuralTagLabel + startingLabel) : -1,
                    rows[i].Meta.LastStructuralTagLabel > 0 ? (rows[i].Meta.LastStructuralTagLabel - rows[rangeStart].Meta.FirstStructuralTagLabel + startingLabel) : -1);
                TranslationRowImpl newTRow;
                // For the source export the sides are swapped, so the converter writes the source
                // text where it would write the target.
                if (prepareRowsForTargetExport)
                {
                    newTRow = new TranslationRowImpl(rows[i].Source, rows[i].Target, newMeta, rows[i].__Decoration);
                }
                else
                {
                    newTRow = new TranslationRowImpl(rows[i].Target, rows[i].Source, newMeta, rows[i].__Decoration);
                }

                rowsToConvert.Add(newTRow);
            }

            return rowsToConvert;
        }

        /// <summary>
        /// Finds the block of rows that covers one new label's old labels, continuing from the
        /// previous bounds. It returns true and leaves both bounds unchanged when the label list is
        /// empty, and returns false otherwise.
        /// </summary>
        private bool UpdateRangeBounds(IList<TranslationRowImpl> rows, IList<int> paraLabels, ref int rangeStart, ref int rangeEnd)
        {
            if (paraLabels.Count == 0)
            {
                return true;
            }

            // The start search resumes one row after the previous start and stops at the first row
            // whose first label is one of the old labels.
            rangeStart++;
            while (rangeStart < rows.Count)
            {
                if (paraLabels.Contains(rows[rangeStart].Meta.FirstStructuralTagLabel))
                {
                    break;
                }

                rangeStart++;
            }

            // The end search begins at the start row itself, so a one-row range is possible.
            rangeEnd = rangeStart;

            // The end is the first row, from the start onward, whose label span contains the
            // largest old label. With old labels 4 and 5 and rows labelled 4..4 and 5..6, the
            // start is the 4..4 row and the end the 5..6 row.
            int lastLabel = paraLabels.Max();

            // check for bottom side
            while (rangeEnd < rows.Count)
            {
                if (rows[rangeEnd].Meta.LastStructuralTagLabel >= lastLabel && rows[rangeEnd].Meta.FirstStructuralTagLabel <= lastLabel)
                {
                    break;
                }

                rangeEnd++;
            }

            // find last matching label in rows
            while (rangeEnd + 1 < rows.Count && paraLabels.Contains(rows[rangeEnd + 1].Meta.LastStructuralTagLabel))
            {
                rangeEnd++;
            }

            // include the following rows without structural tag labels
            while (rangeEnd + 1 < rows.Count && rows[rangeEnd + 1].Meta.LastStructuralTagLabel < 0)
            {
                rangeEnd++;
            }

            // Walking the range backwards, each row's id is added before its own tags are checked.
            // A separate-row attribute may therefore only point at that row or a later row in the
            // range; any other reference throws with the tag name, the zero-based row index and
            // the attribute name.
            List<Guid> setOfRowGuids = new List<Guid>();
            for (int i = rangeEnd; i >= rangeStart; i--)
            {
                setOfRowGuids.Add(rows[i].RowID);
                foreach (var tag in rows[i].Source.ITags)
                {
                    foreach (var attr in tag.Attributes.Where(a => a.IsSeparateRowTranslatable))
                    {
                        if (!setOfRowGuids.Contains(attr.ValueRowGuid))
                        {
                            throw new System.Exception(
                                    string.Format(RentaZoResourceManager.Instance.GetString("DocConverterFramework.TranslatableAttribute.MissingRow.Chained"), tag.Name, i, attr.Name));
                        }
                    }
                }
            }

            // now we have a complete range, with possibly partially completed first and last rows, but we are sure that we have all necessary rows
            return false;
        }

        /// <summary>
        /// Returns the highest number N among the top-level p folders of the link folder, or 0 when
        /// there are none; with folders p1, p2 and p5 it returns 5. A p-prefixed folder whose
        /// remaining name is not an integer makes int.Parse throw.
        /// </summary>
        private int GetInputRowCountForLink(string linkStorage)
        {
            var exportSubFolder = this.exportTask.FileSystem.DirectoryInfo.New(linkStorage);
            var preprocessedDocumentFolders = exportSubFolder.GetDirectories("p*", SearchOption.TopDirectoryOnly);
            int highestNumberPFolderFound = 0;
            foreach (var folder in preprocessedDocumentFolders)
            {
                highestNumberPFolderFound = Math.Max(highestNumberPFolderFound, int.Parse(folder.Name.Substring(1)));
            }

            return highestNumberPFolderFound;
        }
    }
}
