/*
 * Copies translations from an earlier major version of a document into the current document's
 * rows, one document per call of xtranslateDocument. Rows are paired with their earlier
 * counterparts either by following a row diff between the two versions or by matching context id
 * plus identical source segment. Each pair goes through xTranslateRow, which filters by the
 * earlier row's translation state, merges comments and writes the row through the document
 * accessor. Per-document counts go into a shared result, and a track-change flag is accumulated
 * across every document this instance processes.
 */
using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.CoreStructures;
using RentaZo.CoreStructures.RowDecorations;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Translation;
using RentaZo.Translation.Versioning;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Segment = RentaZo.CoreStructures.Segment;

namespace RentaZo.Project
{
    /// <summary>
    /// Subclasses call xtranslateDocument for each document; the params are fixed at construction
    /// and the result and flag build up over all calls.
    /// </summary>
    public abstract class XTranslateControllerBase<TGuiContext> : JobBaseWithExecutionContext<TGuiContext> where TGuiContext : IGuiContext
    {
        /// <summary>
        /// Options supplied by the caller that drive pairing mode, filtering, locking and the
        /// source version for every document.
        /// </summary>
        protected readonly XTranslateParams xtrParams;
        /// <summary>
        /// Receives one entry per processed document, appended at the end of xtranslateDocument.
        /// </summary>
        protected readonly XTranslateResult result = new XTranslateResult();

        protected XTranslateControllerBase(XTranslateParams param)
        {
            xtrParams = param;
        }

        /// <summary>
        /// Runs one document end to end: pairs rows, logs a summary and records the counts, which
        /// stay zero when no earlier version can be loaded.
        /// </summary>
        protected void xtranslateDocument(IDocumentAccessor translationDocument)
        {
            int numOfCandidates, numOfTranslations;
            int numOfRows = translationDocument.RowCount;
            // Progress is measured in rows of the current document, and both pairing strategies
            // advance CurrentProgress against this maximum.
            this.JobInfo.MaxProgress = numOfRows;
            // The diff-based path follows row order, while the context-id path can match rows
            // regardless of where they moved.
            if (!xtrParams.WorkWithContextIds)
            {
                xTranslateDocumentBasedOnSegmentSequences(translationDocument, out numOfCandidates, out numOfTranslations);
            }
            else
            {
                xTranslateDocumentBasedOnContextIds(translationDocument, out numOfCandidates, out numOfTranslations);
            }
            // The flag is also set during other scenarios but only warned about here; because it
            // is never cleared, a document after one with track changes also triggers the warning.
            if (xtrParams.XTranslateScenario == XTranslateScenario.NewRevision && HasEncounteredTrackChanges)
            {
                this.JobInfo.LogWarning(RentaZoResourceManager.Instance.GetString("Versioning.XTranslate.TrackChangesEncountered"));
            }
            this.JobInfo.LogInfo(String.Format("{0} [{1}]", translationDocument.DocumentInfo.Name, translationDocument.DocumentInfo.TargetLangCode));
            this.JobInfo.LogInfo(String.Format(RentaZoResourceManager.Instance.GetString("Versioning.XTranslate.FinalReport1"), numOfCandidates, numOfRows));
            this.JobInfo.LogInfo(String.Format(RentaZoResourceManager.Instance.GetString("Versioning.XTranslate.FinalReport2"), numOfTranslations, numOfCandidates));
            // Global progress counts documents, not rows.
            this.JobInfo.CurrentGlobalProgress++;
            result.Documents.Add(new XTranslateResult.XTranslateDocumentResult()
            {
                DocumentGuid = translationDocument.DocumentGuid,
                NumberOrRows = numOfRows,
                NumberOfTranslations = numOfTranslations,
                NumberOfCandidates = numOfCandidates
            });
        }

        /// <summary>
        /// Walks the diff ranges in order, pairing unchanged stretches row by row and translating
        /// moved blocks into their new positions. Rows that are new in the current document are
        /// skipped, and deleted rows of the earlier version are never translated.
        /// </summary>
        private void xTranslateDocumentBasedOnSegmentSequences(IDocumentAccessor translationDocument, out int numOfCandidates, out int numOfTranslations)
        {
            numOfCandidates = 0;
            numOfTranslations = 0;
            // Returns early with zero counts when there is no earlier major version.
            TranslationDocumentCore xTransSourceDocumentCore = loadXTransSource(translationDocument, xtrParams.SourceMajorVersion);
            if (xTransSourceDocumentCore == null)
            {
                return;
            }

            // Ranges are taken in the order returned, and each range's RowIdxInOriginal bounds the
            // unchanged stretch before it.
            DocumentRowDiffRange[] diff = TranslationDocDiffer.DiffXTranslate(xTransSourceDocumentCore.Rows, translationDocument.Rows);
            int sourceIdx = 0;
            int diffIdx = 0;
            int masterIdx = 0;
            // masterIdx indexes the current document and sourceIdx the earlier one, and they drift
            // apart by each range's new minus old row count. Example: earlier version with 10 rows
            // and one range at index 4 with 2 old and 3 new rows pairs rows 0–3 with 0–3, then
            // jumps to master 7 and source 6 and pairs source 6–9 with master 7–10.
            while (translationDocument.RowCount > masterIdx)
            {
                // Once every range is consumed, the unchanged stretch runs to the end of the
                // earlier version.
                int rangeEnd = xTransSourceDocumentCore.Length;
                DocumentRowDiffRange? current = null;
                if (diffIdx < diff.Length)
                {
                    current = diff[diffIdx];
                    rangeEnd = (int)current.Value.RowIdxInOriginal;
                }
                // Rows before the next range are unchanged, so they are paired one to one and
                // advanced together.
                while (sourceIdx < rangeEnd)
                {
                    numOfCandidates++;
                    if (xTranslateRow(translationDocument, masterIdx, xTransSourceDocumentCore[sourceIdx]))
                        numOfTranslations++;
                    ++masterIdx;
                    ++sourceIdx;
                    ++this.JobInfo.CurrentProgress;
                }

                if (current != null)
                {
                    DocumentRowDiffRange range = current.GetValueOrDefault();
                    int newRowCount = range.NewRows.Length;
                    int oldRowCount = range.OldRows.Length;

                    // A range with no new rows and a moved position is a block that was moved. Its
                    // old rows are translated into the rows starting at the moved index, without
                    // advancing masterIdx, since those rows lie elsewhere in the current document.
                    if (newRowCount == 0 && range.RowIdxInFinalIfMoved != null)
                    {
                        for (int ii = 0; ii < oldRowCount; ++ii)
                        {
                            numOfCandidates++;
                            if (xTranslateRow(translationDocument, (int)(range.RowIdxInFinalIfMoved + ii), xTransSourceDocumentCore[(int)range.RowIdxInOriginal + ii]))
                                numOfTranslations++;
                        }
                    }

                    // Skipping the range's rows keeps both indexes aligned for the next unchanged
                    // stretch; progress advances only by the rows of the current document.
                    masterIdx += newRowCount;
                    sourceIdx += oldRowCount;
                    this.JobInfo.CurrentProgress += newRowCount;
                    ++diffIdx;
                }
                // Cancellation is checked once per range, so an unchanged stretch is always
                // finished first.
                if (this.JobInfo.IsCancelled)
                    return;
            }
            // Ranges left after the current document's rows run out are handled here. Only moved
            // ones are translated, and unlike above, the no-new-rows condition is not checked.
            while (diffIdx < diff.Length)
            {
                DocumentRowDiffRange range = diff[diffIdx++];
                if (range.RowIdxInFinalIfMoved != null)
                {
                    for (int ii = 0; ii < range.OldRows.Length; ++ii)
                    {
                        numOfCandidates++;
                        if (xTranslateRow(translationDocument, (int)(range.RowIdxInFinalIfMoved + ii), xTransSourceDocumentCore[(int)range.RowIdxInOriginal + ii]))
                            numOfTranslations++;
                    }
                }
            }
        }
        
        /// <summary>
        /// Pairs each current row that has a context id with the first earlier row whose context id
        /// and source segment both match. Rows without a context id are neither counted nor
        /// reported as progress.
        /// </summary>
        private void xTranslateDocumentBasedOnContextIds(IDocumentAccessor translationDocument, out int numOfCandidates, out int numOfTranslations)
        {
            numOfCandidates = 0;
            numOfTranslations = 0;

            TranslationDocumentCore xTransSourceDocumentCore = loadXTransSource(translationDocument, xtrParams.SourceMajorVersion);
            if (xTransSourceDocumentCore == null)
            {
                return;
            }
            for (int masterIdx = 0; masterIdx < translationDocument.RowCount; ++masterIdx)
            {
                // Rows without a context id are skipped outright, including the cancel check.
                if (translationDocument[masterIdx].Meta.ContextId != null)
                {
                    int idxOfMatchingRowInSource;
                    // A row counts as a candidate only when a match is found; unmatched rows still
                    // advance progress.
                    if (tryGetMatchingIndexRowBasedOnContextId(
                            xTransSourceDocumentCore,
                            translationDocument[masterIdx].Meta.ContextId,
                            translationDocument[masterIdx].Source,
                            out idxOfMatchingRowInSource))
                    {
                        numOfCandidates++;
                        if (xTranslateRow(translationDocument, masterIdx, xTransSourceDocumentCore[idxOfMatchingRowInSource]))
                            numOfTranslations++;
                    }
                    ++this.JobInfo.CurrentProgress;
                    if (this.JobInfo.IsCancelled)
                        return;
                }
            }
        }

        /// <summary>
        /// Linear scan, so context-id mode costs rows of the current document times rows of the
        /// earlier version. The earliest match wins on duplicates; -1 is returned with false when
        /// nothing matches.
        /// </summary>
        private bool tryGetMatchingIndexRowBasedOnContextId(TranslationDocumentCore xTransSource, string targetContextId, Segment targetSourceSegment,
            out int matchingRowIndex)
        {
            for (int idxInXTransSource = 0; idxInXTransSource < xTransSource.Rows.Count; ++idxInXTransSource)
            {
                TranslationRow rowInXTransSource = xTransSource.Rows[idxInXTransSource];
                // Both the context id and the full source segment must be equal, so a row whose
                // source text changed is not matched even with the same context id.
                if (rowInXTransSource.Meta.ContextId != null
                    && rowInXTransSource.Meta.ContextId.Equals(targetContextId)
                    && rowInXTransSource.Source.Equals(targetSourceSegment))
                {
                    matchingRowIndex = idxInXTransSource;
                    return true;
                }
            }
            matchingRowIndex = -1;
            return false;
        }


        /// <summary>
        /// X-Translate the row into the target document.
        /// </summary>
        /// <param name="targetDoc">The target of XTranslate operation.</param>
        /// <param name="rowIndex">The index of the row that is to be X-Translated in targetDoc.</param>
        /// <param name="sourceRow">The source-row which content is used in the XTranslat operation.</param>
        /// <returns>true if the rows have been considered to XTranslat; false otherwise.</returns>
        private bool xTranslateRow(IDocumentAccessor targetDoc, int rowIndex, TranslationRow sourceRow)
        {
            Segment transOfSourceRow = sourceRow.Target;
            UInt16 transStateOfSourceRow = sourceRow.Decoration.TranslationState;
            bool shouldTransferStateBasedOnFilter = false;

            // Turns the filter into a yes/no for the earlier row's translation state; the listed
            // state values are compared exactly. A filter value not listed leaves the flag false.
            switch (xtrParams.SelectedSourceType)
            {
                case XTranslateSourceFilter.ProofreadOnly:
                    shouldTransferStateBasedOnFilter = transStateOfSourceRow == 5000;
                    break;
                case XTranslateSourceFilter.ProofreadOrConfirmed:
                    shouldTransferStateBasedOnFilter = transStateOfSourceRow == 5000 || transStateOfSourceRow == 3000 ||
                    transStateOfSourceRow == 3200;
                    break;
                case XTranslateSourceFilter.AllTarget:
                    shouldTransferStateBasedOnFilter = true;
                    break;
            }

            // Mid-project updates test the raw target for emptiness, other scenarios test its
            // final view.
            bool hasEmptyTransInSourceRow = xtrParams.XTranslateScenario == XTranslateScenario.MidProjectUpdate ? transOfSourceRow.IsEmpty : transOfSourceRow.FinalView.IsEmpty;
            bool hasOrInsertEmptyTranslationsChecked = xtrParams.InsertEmptyTanslations || !hasEmptyTransInSourceRow;
            // MidProjectUpdate transfers regardless of state filter or emptiness; otherwise the
            // state must pass the filter, and an empty translation passes only when
            // InsertEmptyTanslations is set.
            bool shouldTransferState = (xtrParams.XTranslateScenario == XTranslateScenario.MidProjectUpdate) || (shouldTransferStateBasedOnFilter && hasOrInsertEmptyTranslationsChecked);

            if (shouldTransferState)
            {
                // Locked target rows are never overwritten and report false, so they don't count
                // as translations.
                if (!targetDoc[rowIndex].Decoration.Locked)
                {
                    var finalComments = new List<Comment>();

                    var targetComments = targetDoc[rowIndex].Decoration.Comments;

                    // Builds the comment list handed to the document; comments missing from it are
                    // not carried over from the earlier row.
                    foreach (var comment in sourceRow.Decoration.Comments)
                    {
                        switch (comment.Origin)
                        {
                            // User and legacy comments are carried over unconditionally.
                            case CommentOrigin.User:
                            case CommentOrigin.Legacy:
                                //Always add comments with origin Comment.
                                finalComments.Add(comment);
                                break;
                            case CommentOrigin.SourceFile:

                                // Row-level source-file comments skip the duplicate check and are
                                // always added.
                                if (comment.AppliesTo != CommentAppliesTo.Row)
                                {
                                    // Duplicates are found by a hash that ignores id and creation
                                    // info, so a comment re-imported from the source file with a
                                    // new id still counts as identical.
                                    var identicalFieldComments = targetComments.Where(c => c.GetHashCodeWithoutIdAndCreationInfo() == comment.GetHashCodeWithoutIdAndCreationInfo());
            
                                    if (identicalFieldComments.Any())
                                    {
                                        // A source-range comment is a duplicate only if some
                                        // identical target comment also covers the same range in a
                                        // segment with the same creation hash; otherwise it is
                                        // added.
                                        if (comment.AppliesTo == CommentAppliesTo.SourceRange)
                                        {
                                            var segmentComment = false;
                                            // Ranges are looked up by comment id on each side,
                                            // since duplicates carry different ids.
                                            var sourceCommentSegmentRanges = sourceRow.Decoration.GetSegmentRangesForObject(true, comment.CommentID);
                            
                                            foreach (var identicalFieldComment in identicalFieldComments)
                                            {
                                                var identicalFieldCommentSegmentRanges = targetDoc[rowIndex].Decoration.GetSegmentRangesForObject(true, identicalFieldComment.CommentID);
                            
                                                foreach (SegmentRange range in identicalFieldCommentSegmentRanges)
                                                {
                                                    if (sourceCommentSegmentRanges.Any(r => r.SegmentHashAtCreation == range.SegmentHashAtCreation && r.Range == range.Range))
                                                    {
                                                        segmentComment = true;
                                                        break;
                                                    }
                                                }
                                                if (segmentComment)
                                                    break;
                                            }
                            
                                            // This break leaves the switch, so the duplicate
                                            // comment is not added.
                                            if(segmentComment)
                                                break;
                                        }
                                        //Don't add the field comment if an identical field comment already exists.
                                        else
                                        {
                                            // Identical field comments that are not tied to a
                                            // source range are always treated as duplicates.
                                            break;
                                        }
                                    }
                                }
                                finalComments.Add(comment);
                            break;
                            // Comments of unknown origin are dropped silently; any origin value
                            // not listed throws and aborts the whole job.
                            case CommentOrigin.Unknown:
                                break;
                            default:
                                throw new ArgumentException("Wrong comment origin value.");
                        };
                    }

                    // The accessor writes target, merged comments, final state and optional lock
                    // in one call.
                    targetDoc.XTranslateRow(rowIndex, sourceRow, finalComments, xtrParams.XTranslateScenario, xtrParams.ExpectedStateAfterXtranslate, xtrParams.AutoLock);
                    // Checks the earlier row's source and target plus the current source for
                    // insertions or deletions; once set, the flag stays true.
                    HasEncounteredTrackChanges = HasEncounteredTrackChanges || sourceRow.Source.HasInsertionsOrDeletions || sourceRow.Target.HasInsertionsOrDeletions || targetDoc[rowIndex].Source.HasInsertionsOrDeletions;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Load the document with the specified source version from the project directory.
        /// If no source version is defined then last major version will be chosen without that the
        /// current one. In this case the last major version number has to be >= 1.
        /// </summary>
        /// <param name="docAccessor">The document that should be loaded. The document version number,
        /// the project directiroy and the document guid is taken from this document.</param>
        /// <param name="sourceMajorVersion">Version number of the source from which the translation is X-Translated.</param>
        /// <returns>The document that represents the version of the document specified on the sourceMajorVersion.</returns>
        private TranslationDocumentCore loadXTransSource(IDocumentAccessor docAccessor, int sourceMajorVersion)
        {
            // -1 means the major version just before the current one: MajorVersion 3 loads version
            // 2.
            if (sourceMajorVersion == -1)
            {
                sourceMajorVersion = docAccessor.DocumentInfo.MajorVersion - 1;
            }
            // When the current major version is 1, the computed 0 yields null and the document
            // ends with zero candidates and translations.
            if (sourceMajorVersion <= 0)
            {
                return null;
            }
            VersionedDocumentData xTransSouceVersion = LocalVersionHandler.LoadMinorVersion(docAccessor.ProjectDirectory, docAccessor.DocumentGuid, sourceMajorVersion, -1);
            return xTransSouceVersion.DocumentCore;
        }

        /// <summary>
        /// Read by callers after processing to learn whether any translated row involved track
        /// changes.
        /// </summary>
        public bool HasEncounteredTrackChanges { get; private set; }
    }

    /// <summary>
    /// Plain option bag read by the controller; fields left unset use the defaults below.
    /// </summary>
    public class XTranslateParams
    {
        public XTranslateScenario XTranslateScenario;
        /// <summary>
        /// By default rows pass the filter when their state is one of the three values listed in
        /// the ProofreadOrConfirmed case.
        /// </summary>
        public XTranslateSourceFilter SelectedSourceType = XTranslateSourceFilter.ProofreadOrConfirmed;
        public bool AutoLock = true;
        /// <summary>
        /// -1 selects the previous major version of each document; any value of zero or below,
        /// other than -1, disables X-Translate for that document.
        /// </summary>
        public int SourceMajorVersion = -1;
        /// <summary>
        /// When true, rows are paired by context id plus source segment instead of by the row diff.
        /// </summary>
        public bool WorkWithContextIds;
        /// <summary>
        /// Lets rows whose earlier translation is empty still be transferred outside mid-project
        /// updates.
        /// </summary>
        public bool InsertEmptyTanslations;
        public ExpectedFinalTranslationState ExpectedStateAfterXtranslate;
       
    }
}
