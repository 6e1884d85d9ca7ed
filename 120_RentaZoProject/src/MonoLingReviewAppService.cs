/*
 * Writes the result of a monolingual review session back into the translation document the session
 * came from. ApplyReviewAndCloseSession records a minor version before and after the update. It
 * groups the reviewed target pieces by the original row their aligned source maps to, rebuilds
 * each row's target from those pieces, and writes a target only when it still differs from the
 * current one after padding whitespace and inline-tag formatting are set aside. It then closes the
 * review document, deletes the session, refreshes the command UI and reports row counts. The
 * private helpers strip padding and formatting and map the rebuilt segment's inline tags onto the
 * row's existing tags.
 */
using RentaZo.ApplicationFramework;
using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.CoreStructures;
using RentaZo.CoreStructures.Versioning;
using RentaZo.MonolingualReview;
using RentaZo.Project.TranslationDocImportExport;
using RentaZo.Translation;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Segment = RentaZo.CoreStructures.Segment;

namespace RentaZo.Project
{
    class MonoLingReviewAppService : IMRAppService
    {
        private readonly ProjectDocument projectDocument;

        public MonoLingReviewAppService(ProjectDocument projectDocument)
        {
            this.projectDocument = projectDocument;
        }

        #region IMRAppService Members
        public void ApplyReviewAndCloseSession(MonolingReviewDocument monolingReviewDocument)
        {
            Guid documentGuid = (monolingReviewDocument.DocumentEnvironment as MRDocumentEnvironment).SessionInfo.DocumentGuid;
            ProjectTranslationDocumentInfo ptdInfo = projectDocument.TranslationInfos[documentGuid];
            // The "before" minor version is taken ahead of any change to the document; the "after"
            // version below records the number of updated rows.
            projectDocument.VersionController.CreateMinor(ptdInfo.DocumentInfo, new MinorVersionCreateParams(MinorCreationReason.BeforeMonolingualUpdate, projectDocument.ProjectInfo.CoreInfo.CreatedBy, MinorVersionDetailsHelper.BeforeMonolingualUpdate()));

            // Starts at the number of reviewed target segments and drops by one for each complete
            // link, e.g. 10 targets with 8 complete links report 2 unreviewed.
            int unreviewedRows = monolingReviewDocument.Target.Count;
            var rowToSegments = new Dictionary<Guid, List<SegmentWithWS>>();
            foreach (RentaZo.ReferenceDocuments.Common.AlignmentLink link in (monolingReviewDocument.Links))
            {
                // Links with -1 on either side have no counterpart and contribute nothing to any
                // row.
                if ((link.SourceIndex != -1) && (link.TargetIndex != -1))
                {
                    Segment reviewedSegment = monolingReviewDocument.Target[link.TargetIndex].Segment;
                    // Several source segments can map to the same original row, so a row collects
                    // its target pieces in link order, each keeping its own leading and trailing
                    // whitespace.
                    Guid rowGuid = monolingReviewDocument.GetOriginalRowGuidForSource(link.SourceIndex);

                    if (!rowToSegments.ContainsKey(rowGuid))
                    {
                        rowToSegments.Add(rowGuid, new List<SegmentWithWS>());
                    }
                    SegmentWithWS FullSegment = new SegmentWithWS
                    {
                        StartingWS = monolingReviewDocument.Target[link.TargetIndex].Meta.StartingWhitespaces,
                        Segment = reviewedSegment,
                        EndingWS = monolingReviewDocument.Target[link.TargetIndex].Meta.EndingWhitespaces
                    };
                    rowToSegments[rowGuid].Add(FullSegment);
                    unreviewedRows--;
                }
            }

            int allRows = 0;
            int skippedRows = 0;
            int sameRows = 0;
            int updatedRows = 0;
            using (TranslationDocumentScope translationScope = new TranslationDocumentScope(ptdInfo, projectDocument, /*readOnly: */false))
            {
                DocumentAccessor dAccessor = translationScope.Document.Accessor;
                allRows = dAccessor.RowCount;
                for (int i = 0; i < dAccessor.RowCount; i++)
                {
                    // Marks are cleared on every row, including skipped and unchanged ones, so
                    // after the pass only rows updated here carry a mark.
                    dAccessor.ClearChangeMark(i);
                    if (!rowToSegments.ContainsKey(dAccessor.Rows[i].RowID))
                    {
                        // Rows with no reviewed pieces are counted as skipped and left untouched.
                        skippedRows++;
                        continue;
                    }
                    SegmentBuilder segBuilder = new SegmentBuilder();
                    List<SegmentWithWS> fullSegments = rowToSegments[dAccessor.Rows[i].RowID];
                    // Pieces are joined in link order with their whitespace, e.g. "A." with
                    // trailing " " followed by "B." gives "A. B.".
                    foreach (SegmentWithWS fs in fullSegments)
                    {
                        segBuilder.Append(fs.StartingWS);
                        segBuilder.AppendSegment(fs.Segment);
                        segBuilder.Append(fs.EndingWS);
                    }
                    var newSegment = segBuilder.ToSegment();
                    // Inline tags in the rebuilt segment are remapped against the row's current
                    // source and target tags, so that tags already in the row keep their existing
                    // tag objects.
                    if (newSegment.FinalITags.Any())
                    {
                        newSegment = matchItagAttrs(newSegment, dAccessor.Rows[i].Source.FinalITags, dAccessor.Rows[i].Target.FinalITags);
                    }
                    var oldTarget = dAccessor.Rows[i].Target;
                    var sWS = dAccessor.Rows[i].Meta.StartingWhitespaces;
                    var eWS = dAccessor.Rows[i].Meta.EndingWhitespaces;
                    // The rebuilt segment carries whitespace from the review pieces, so the row's
                    // stored leading and trailing whitespace is wrapped around the old target
                    // before the exact comparison.
                    if ((sWS.Length > 0) || (eWS.Length > 0))
                    {
                        var tsb = new SegmentBuilder();
                        tsb.Append(sWS);
                        tsb.AppendSegment(oldTarget.GetFinalSegmentMarkup());
                        tsb.Append(eWS);
                        oldTarget = tsb.ToSegment();
                    }
                    if (oldTarget.Equals(newSegment))
                    {
                        sameRows++;
                        continue;
                    }
                    // Second, looser comparison: the row's padding is trimmed off the new segment,
                    // inline-tag formatting is removed on both sides, and the old target is taken
                    // without padding; equality here still counts as same.
                    newSegment = stripWhiteSpaceFromSegment(newSegment, sWS, eWS);
                    newSegment = stripInlineTagFormattingFromSegment(newSegment);
                    oldTarget = stripInlineTagFormattingFromSegment(dAccessor.Rows[i].Target);
                    if (oldTarget.Equals(newSegment))
                    {
                        sameRows++;
                        continue;
                    }

                    // Only rows that differ under both comparisons are written and marked Changed.
                    dAccessor.SetTarget(i, newSegment);
                    dAccessor.AddChangeMark(i, RowDecorationImpl.RowChangeMarks.Changed, null);
                    updatedRows++;
                }
                // Saves once after all rows are processed; the scope is disposed when the using
                // block ends.
                translationScope.Document.SaveDocument(null);
            }

            projectDocument.VersionController.CreateMinor(ptdInfo.DocumentInfo, new MinorVersionCreateParams(MinorCreationReason.AfterMonolingualUpdate, projectDocument.ProjectInfo.CoreInfo.CreatedBy, MinorVersionDetailsHelper.AfterMonolingualUpdate(updatedRows)));

            // The review document is closed and its session deleted only after the translation
            // document has been saved and versioned.
            MainWindowManager.Instance.OnCloseDocument(monolingReviewDocument, false);
            projectDocument.MonoLingReviewSessionsManager.DeleteSession(documentGuid, projectDocument.MonoLingReviewCorpusManager);
            projectDocument.DocumentControl.UpdateCommandUIPublic();

            // The format arguments are, in order, total, updated, same, skipped and unreviewed row
            // counts.
            string message = string.Format(RentaZoResourceManager.Instance.GetString("MonolingualReview.UpdateComplete.Report"), allRows, updatedRows, sameRows, skippedRows, unreviewedRows);
            string caption = RentaZo.Common.AppDefines.AppName;
            MessageBox.Show(ThreadParentFormHelper.CurrentThreadsParentForm, message, caption, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
        #endregion

        /// <summary>
        /// Rebuilds the segment through the formatting-free append, so that differences in
        /// inline-tag formatting alone do not count as changes.
        /// </summary>
        private static Segment stripInlineTagFormattingFromSegment(Segment segment)
        {
            SegmentBuilder sb = new SegmentBuilder();
            sb.AppendSegmentWithoutInlineTagFormatting(segment);
            return sb.ToSegment();
        }
        /// <summary>
        /// Trims the given leading and trailing whitespace only where it matches character by
        /// character. s advances while sWS matches the start of FinalView. e moves back from the
        /// end while eWS, read backwards, matches, and it stops before crossing s. Example: "  ab "
        /// with sWS "  " and eWS " " gives s = 2 and e = 3, so Subsegment(2, 2) is "ab". A mismatch
        /// stops trimming on that side.
        /// </summary>
        private static Segment stripWhiteSpaceFromSegment(Segment segment, FormattedString sWS, FormattedString eWS)
        {
            int s = 0;
            foreach (FormattedChar whiteSpace in sWS)
            {
                if (s >= segment.FinalView.Length)
                {
                    break;
                }
                if (whiteSpace != segment.FinalView[s])
                {
                    break;
                }
                s++;
            }
            int e = segment.FinalView.Length - 1;
            var index = eWS.Length - 1;
            while (index >= 0)
            {
                FormattedChar whiteSpace = eWS[index--];
                if (e < s)
                {
                    break;
                }
                if (whiteSpace != segment.FinalView[e])
                {
                    break;
                }
                e--;
            }
            return segment.Subsegment(s, (e - s) + 1);
        }

        /// <summary>
        /// Chooses a tag object for each inline tag of seg in up to four lookups, then rebuilds seg
        /// with those choices.
        /// </summary>
        private Segment matchItagAttrs(Segment seg, InlineTag[] srcITags, InlineTag[] trgITags)
        {
            var itags = seg.FinalITags;
            var newITags = new InlineTag[itags.Count()];
            var trgITagsIndex = 0;
            for (int i = 0; i < itags.Length; i++)
            {
                var found = false;
                var currItag = itags[i];
                
                //in target itags
                for (int j = trgITagsIndex; j < trgITags.Length; j++)
                {
                    if (trgITags[j].Equals(currItag))
                    {
                        newITags[i] = currItag;
                        trgITagsIndex = j + 1;
                        found = true;
                        break;
                    }
                }
                if (found)
                {
                    continue;
                }

                //new itags already processed
                for (int j = 0; j < i; j++)
                {
                    if (itags[j].Equals(currItag))
                    {
                        newITags[i] = newITags[j];
                        found = true;
                        break;
                    }
                }
                if (found)
                {
                    continue;
                }

                //in source itags
                for (int j = 0; j < srcITags.Length; j++)
                {
                    if (srcITags[j].Equals(currItag))
                    {
                        newITags[i] = currItag;
                        found = true;
                        break;
                    }
                }
                if (found)
                {
                    continue;
                }

                //search by name and type
                for (int j = trgITagsIndex; j < trgITags.Length; j++)
                {
                    var tgtIt = trgITags[j];
                    if (tgtIt.Name == currItag.Name && tgtIt.TagType == currItag.TagType)
                    {
                        newITags[i] = tgtIt;
                        trgITagsIndex = j + 1;
                        found = true;
                        break;
                    }
                }
                if (!found)
                {
                    // A tag that no lookup matches stays null and is dropped from the rebuilt
                    // segment.
                    newITags[i] = null;
                }                
            }
            // newITags is consumed in the order inline tags appear in FinalView, one entry per
            // inline tag.
            var itagsIndex = 0;
            SegmentBuilder segBuild = new SegmentBuilder();
            for (int i = 0; i < seg.FinalText.Length; i++)
            {
                if (seg.FinalView[i].IsStructuralTag)
                {
                    // Structural tags keep their flags; plain characters are copied with their
                    // formatting.
                    segBuild.AppendStructuralTag(seg.FinalView[i].Flags, null);
                }
                else if (seg.FinalView[i].IsInlineTag)
                {
                    var tag = newITags[itagsIndex++];
                    if (tag != null)
                    {
                        segBuild.AppendInlineTag(tag, seg.FinalView[i].Flags, null);
                    }                    
                }
                else
                {
                    segBuild.AppendFormattedChar(seg.FinalView[i], null);
                }
            }
            return segBuild.ToSegment();            
        }

        /// <summary>
        /// Holds one reviewed target piece with its surrounding whitespace kept apart from the
        /// segment, so the pieces can be rejoined in order per row.
        /// </summary>
        private class SegmentWithWS
        {
            public FormattedString StartingWS;
            public Segment Segment;
            public FormattedString EndingWS;
        }
    }
}
