/*
 * Turns a fuzzy-match breakdown of an analysis report into weighted counts and raw per-band
 * vectors, then stores them on a document's AnalyzedSize and on its slices. The Get methods read
 * nine match bands in a fixed order: cross-translated, 101%, repetition, 100%, the four fuzzy
 * bands and no match. The Set methods call them once for the document and once per slice detail
 * that matches by DocumentGuid. The NA methods reset those fields, and the ReportIDs methods list
 * which reports the stored values came from.
 */
using RentaZo.Common;
using RentaZo.CoreStructures;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RentaZo.Project.POVReports
{
    public static class DocumentAnalyzedSizeExtensions
    {
        /// <summary>
        /// Weights are percentages: each band's source character count is scaled by weight / 100,
        /// and the bands are summed. For example, 200 no-match chars at weight 100 plus 100 chars
        /// of 100% hits at weight 30 give 200 + 30 = 230. Casting the count to float first keeps
        /// fractions such as 7 * 30 / 100 = 2.1 from being truncated.
        /// </summary>
        public static float GetWeightedChars(this IReportItemFuzzyBreakdown reportData, WeightConfig weights)
        {
            return ((float)reportData.XTranslated.SourceCharCount * weights.XTranslated / 100f) +
                ((float)reportData.TMHits101.SourceCharCount * weights.TMHits101 / 100f) +
                ((float)reportData.Repetition.SourceCharCount * weights.TMRepetition / 100f) +
                ((float)reportData.TMHits100.SourceCharCount * weights.TMHits100 / 100f) +
                ((float)reportData.TMHits95_99.SourceCharCount * weights.TMHits95_99 / 100f) +
                ((float)reportData.TMHits85_94.SourceCharCount * weights.TMHits85_94 / 100f) +
                ((float)reportData.TMHits75_84.SourceCharCount * weights.TMHits75_84 / 100f) +
                ((float)reportData.TMHits50_74.SourceCharCount * weights.TMHits50_74 / 100f) +
                ((float)reportData.NoMatch.SourceCharCount * weights.TMNoHits / 100f);
        }

        /// <summary>
        /// Same sum as GetWeightedChars but over source word counts, using the same weights and
        /// band order.
        /// </summary>
        public static float GetWeightedWords(this IReportItemFuzzyBreakdown reportData, WeightConfig weights)
        {
            return ((float)reportData.XTranslated.SourceWordCount * weights.XTranslated / 100f) +
                ((float)reportData.TMHits101.SourceWordCount * weights.TMHits101 / 100f) +
                ((float)reportData.Repetition.SourceWordCount * weights.TMRepetition / 100f) +
                ((float)reportData.TMHits100.SourceWordCount * weights.TMHits100 / 100f) +
                ((float)reportData.TMHits95_99.SourceWordCount * weights.TMHits95_99 / 100f) +
                ((float)reportData.TMHits85_94.SourceWordCount * weights.TMHits85_94 / 100f) +
                ((float)reportData.TMHits75_84.SourceWordCount * weights.TMHits75_84 / 100f) +
                ((float)reportData.TMHits50_74.SourceWordCount * weights.TMHits50_74 / 100f) +
                ((float)reportData.NoMatch.SourceWordCount * weights.TMNoHits / 100f);
        }

        /// <summary>
        /// Unweighted counterpart that passes the nine band character counts straight through in
        /// the same band order the weighting uses. The vector constructor's parameter order has to
        /// match that order.
        /// </summary>
        public static DocumentAnalysisVector GetAnalysisVectorChars(this IReportItemFuzzyBreakdown reportData)
        {
            return new DocumentAnalysisVector(
                reportData.XTranslated.SourceCharCount,
                reportData.TMHits101.SourceCharCount,
                reportData.Repetition.SourceCharCount,
                reportData.TMHits100.SourceCharCount,
                reportData.TMHits95_99.SourceCharCount,
                reportData.TMHits85_94.SourceCharCount,
                reportData.TMHits75_84.SourceCharCount,
                reportData.TMHits50_74.SourceCharCount,
                reportData.NoMatch.SourceCharCount
            );
        }

        /// <summary>
        /// Word-count version of GetAnalysisVectorChars, with the identical band order.
        /// </summary>
        public static DocumentAnalysisVector GetAnalysisVectorWords(this IReportItemFuzzyBreakdown reportData)
        {
            return new DocumentAnalysisVector(
                reportData.XTranslated.SourceWordCount,
                reportData.TMHits101.SourceWordCount,
                reportData.Repetition.SourceWordCount,
                reportData.TMHits100.SourceWordCount,
                reportData.TMHits95_99.SourceWordCount,
                reportData.TMHits85_94.SourceWordCount,
                reportData.TMHits75_84.SourceWordCount,
                reportData.TMHits50_74.SourceWordCount,
                reportData.NoMatch.SourceWordCount
            );
        }

        /// <summary>
        /// Bundles weighted words and chars with the report id, so GetWeightedCountReportIDs can
        /// later tell which report produced a stored value.
        /// </summary>
        public static WeightedCounts GetWeightedCountsFromAnalysisReport(this IReportItemFuzzyBreakdown analysisForDoc, System.Guid reportId, WeightConfig weights)
        {
            return new WeightedCounts(analysisForDoc.GetWeightedWords(weights), analysisForDoc.GetWeightedChars(weights), reportId);
        }

        /// <summary>
        /// isPinned is only passed through to AnalysisVectors; nothing in this class reads it.
        /// </summary>
        public static AnalysisVectors GetAnalysisVectorsFromAnalysisReport(this IReportItemFuzzyBreakdown analysisForDoc, System.Guid reportId, bool isPinned)
        {
            return new AnalysisVectors(analysisForDoc.GetAnalysisVectorWords(), analysisForDoc.GetAnalysisVectorChars(), reportId, isPinned);
        }

        public static PostTranslationAnalysisVectors GetPTAVectorsFromPTAReport(this IReportItemFuzzyBreakdown analysisForDoc, System.Guid reportId)
        {
            return new PostTranslationAnalysisVectors(analysisForDoc.GetAnalysisVectorWords(), analysisForDoc.GetAnalysisVectorChars(), reportId);
        }

        /// <summary>
        /// The document always gets the totals for the whole item, and its slices are then updated
        /// from analysisForDoc.Details by DocumentGuid. A detail with no matching slice is skipped,
        /// and a slice with no detail keeps its old counts. If two slices share a guid, only the
        /// first is updated. When Details is null or empty, or the document has no slices, only the
        /// document-level value changes.
        /// </summary>
        public static void SetDocumentWeightedCount(this IHasDocumentAnalyzedSize docInfo, AnalysisReportItem analysisForDoc, System.Guid reportId, WeightConfig projectWeights)
        {
            WeightedCounts newCounts = analysisForDoc.GetWeightedCountsFromAnalysisReport(reportId, projectWeights);
            docInfo.AnalyzedSize.WeightedCounts = newCounts;

            if (docInfo.EnumerateSlicesIfAny().Any() && analysisForDoc.Details != null && analysisForDoc.Details.Any())
            {
                foreach (var analysisForSlice in analysisForDoc.Details)
                {
                    // The slices are enumerated again for each detail, so the work grows with
                    // details times slices.
                    var sliceToUpdate = docInfo.EnumerateSlicesIfAny()
                        .FirstOrDefault(d => d.DocumentGuid == analysisForSlice.DocumentInfo.DocumentGuid);
                    if (sliceToUpdate != null)
                    {
                        newCounts = analysisForSlice.GetWeightedCountsFromAnalysisReport(reportId, projectWeights);
                        sliceToUpdate.AnalyzedSize.WeightedCounts = newCounts;
                    }
                }
            }
        }

        /// <summary>
        /// Same document-then-slices update as SetDocumentWeightedCount, but it stores unweighted
        /// vectors. isPinned defaults to false and is applied alike to the document and to every
        /// updated slice.
        /// </summary>
        public static void SetDocumentAnalysisVectors(this IHasDocumentAnalyzedSize docInfo, AnalysisReportItem analysisForDoc, System.Guid reportId, bool isPinned = false)
        {
            AnalysisVectors newVectors = analysisForDoc.GetAnalysisVectorsFromAnalysisReport(reportId, isPinned);
            docInfo.AnalyzedSize.AnalysisVectors = newVectors;

            if (docInfo.EnumerateSlicesIfAny().Any() && analysisForDoc.Details != null && analysisForDoc.Details.Any())
            {
                foreach (var analysisForSlice in analysisForDoc.Details)
                {
                    var sliceToUpdate = docInfo.EnumerateSlicesIfAny()
                        .FirstOrDefault(d => d.DocumentGuid == analysisForSlice.DocumentInfo.DocumentGuid);
                    if (sliceToUpdate != null)
                    {
                        newVectors = analysisForSlice.GetAnalysisVectorsFromAnalysisReport(reportId, isPinned);
                        sliceToUpdate.AnalyzedSize.AnalysisVectors = newVectors;
                    }
                }
            }
        }

        /// <summary>
        /// Same matching as the other setters, but for post-translation analysis items, with no
        /// weights or pin flag involved.
        /// </summary>
        public static void SetDocumentPTAVectors(this IHasDocumentAnalyzedSize docInfo, PostTransAnalysisReportItem analysisForDoc, System.Guid reportId)
        {
            PostTranslationAnalysisVectors newVectors = analysisForDoc.GetPTAVectorsFromPTAReport(reportId);
            docInfo.AnalyzedSize.PTAVectors = newVectors;

            if (docInfo.EnumerateSlicesIfAny().Any() && analysisForDoc.Details != null && analysisForDoc.Details.Any())
            {
                foreach (var analysisForSlice in analysisForDoc.Details)
                {
                    var sliceToUpdate = docInfo.EnumerateSlicesIfAny()
                        .FirstOrDefault(d => d.DocumentGuid == analysisForSlice.DocumentInfo.DocumentGuid);
                    if (sliceToUpdate != null)
                    {
                        newVectors = analysisForSlice.GetPTAVectorsFromPTAReport(reportId);
                        sliceToUpdate.AnalyzedSize.PTAVectors = newVectors;
                    }
                }
            }
        }

        /// <summary>
        /// Marks the document and all of its slices as having no analysis vectors, writing the same
        /// values as SetDocumentAnalysisVectorsToNA.
        /// </summary>
        public static void SetDocumentAnalysisVectorsToDefault(this IHasDocumentAnalyzedSize docInfo)
        {
            docInfo.AnalyzedSize.AnalysisVectors = AnalysisVectors.NotAvailable;
            foreach (var slice in docInfo.EnumerateSlicesIfAny())
            {
                slice.AnalyzedSize.AnalysisVectors = AnalysisVectors.NotAvailable;
            }
        }

        /// <summary>
        /// Resets only WeightedCounts, on the document and on every slice, and leaves the vectors
        /// untouched.
        /// </summary>
        public static void SetDocumentWeightedCountsToNA(this IHasDocumentAnalyzedSize docInfo)
        {
            docInfo.AnalyzedSize.WeightedCounts = WeightedCounts.NotAvailable;
            foreach (var slice in docInfo.EnumerateSlicesIfAny())
            {
                slice.AnalyzedSize.WeightedCounts = WeightedCounts.NotAvailable;
            }
        }

        public static void SetDocumentAnalysisVectorsToNA(this IHasDocumentAnalyzedSize docInfo)
        {
            docInfo.AnalyzedSize.AnalysisVectors = AnalysisVectors.NotAvailable;
            foreach (var slice in docInfo.EnumerateSlicesIfAny())
            {
                slice.AnalyzedSize.AnalysisVectors = AnalysisVectors.NotAvailable;
            }
        }

        public static void SetDocumentPTAVectorsToNA(this IHasDocumentAnalyzedSize docInfo)
        {
            docInfo.AnalyzedSize.PTAVectors = PostTranslationAnalysisVectors.NotAvailable;
            foreach (var slice in docInfo.EnumerateSlicesIfAny())
            {
                slice.AnalyzedSize.PTAVectors = PostTranslationAnalysisVectors.NotAvailable;
            }
        }

        /// <summary>
        /// Copies all three parts from another analyzed size onto the document itself; its slices
        /// are not changed.
        /// </summary>
        public static void SetDocumentAnalyzedSizeVectors(this DocumentInfo docInfo, DocumentAnalyzedSize newVectors)
        {
            docInfo.AnalyzedSize.WeightedCounts = newVectors.WeightedCounts;
            docInfo.AnalyzedSize.AnalysisVectors = newVectors.AnalysisVectors;
            docInfo.AnalyzedSize.PTAVectors = newVectors.PTAVectors;
        }

        /// <summary>
        /// Skips documents whose counts are not available and lists each remaining report id once.
        /// An empty input, or one with no available counts, gives an empty sequence. The query is
        /// deferred, so the documents are read only when the result is enumerated.
        /// </summary>
        public static IEnumerable<Guid> GetWeightedCountReportIDs(this IEnumerable<IHasDocumentAnalyzedSize> docs)
        {
            return docs.Where(d => d.AnalyzedSize.WeightedCounts.CountsAvailable).Select(d => d.AnalyzedSize.WeightedCounts.ReportID).Distinct();
        }

        public static IEnumerable<Guid> GetAnalysisVectorReportIDs(this IEnumerable<IHasDocumentAnalyzedSize> docs)
        {
            return docs.Where(d => d.AnalyzedSize.AnalysisVectors.VectorsAvailable).Select(d => d.AnalyzedSize.AnalysisVectors.ReportID).Distinct();
        }

        public static IEnumerable<Guid> GetPTAVectorReportIDs(this IEnumerable<IHasDocumentAnalyzedSize> docs)
        {
            return docs.Where(d => d.AnalyzedSize.PTAVectors.VectorsAvailable).Select(d => d.AnalyzedSize.PTAVectors.ReportID).Distinct();
        }

        /// <summary>
        /// A null id matches only Guid.Empty. So null against Guid.Empty gives true, null against
        /// any other id gives false, and two equal ids give true.
        /// </summary>
        public static bool AreReportIDsTheSame(System.Guid? one, System.Guid other)
        {
            if (one.HasValue && one.Value == other)
            {
                return true;
            }
            else if (!one.HasValue && other == System.Guid.Empty)
            {
                return true;
            }
            return false;
        }
    }
}
