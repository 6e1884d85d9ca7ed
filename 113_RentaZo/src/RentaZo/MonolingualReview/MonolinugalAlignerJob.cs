/*
 * Runs as a progress-reporting job that imports a reviewed document and aligns its segments
 * against the original translation's rows, leaving the alignment data in Result and the links in
 * CrossLinks. DoJob calls the supplied importer, turns the segmented source and target units into
 * alignment rows, and builds one lookup from each row's target RowID to its original source info.
 * It also groups translated rows that share an original row GUID. These feed an
 * AlignmentDocumentCore, whose initial alignment produces the data. Progress advances in three
 * global steps.
 */
using System;
using System.Collections.Generic;
using RentaZo.CoreStructures;
using RentaZo.CoreStructures.DocElements.ChangeTracking;
using RentaZo.CoreStructures.RowDecorations;
using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.Controls.Application;
using RentaZo.Controls.Job;
using RentaZo.ReferenceDocuments;
using RentaZo.ReferenceDocuments.Alignment;
using RentaZo.ReferenceDocuments.Common;
using AlignmentLink = RentaZo.ReferenceDocuments.Common.AlignmentLink;
using SubSegmentLookupInfo = RentaZo.CoreStructures.RowDecorations.SubSegmentLookupInfo;

namespace RentaZo.MonolingualReview
{
    /// <summary>
    /// Result and CrossLinks are set only when the alignment step finishes without an exception,
    /// and otherwise keep their prior values.
    /// </summary>
    public class MonolinugalAlignerJob : JobBaseWithExecutionContext<IGuiContextProgressForm>
    {
        private Guid documentGuid;
        private string documentName;
        /// <summary>
        /// Called once by DoJob with the carrier object, the reviewed document path and the job
        /// info, so it can log to the same job.
        /// </summary>
        private ImportMonolingReviewDelegate docImporterFunction;
        private string reviewedDocumentPath;
        /// <summary>
        /// Passed unchanged to the importer and never inspected here.
        /// </summary>
        private object selectedDocCarrierObject;
        private List<AlignmentLink> crossLinks;
        public List<AlignmentLink> CrossLinks
        {
            get { return crossLinks; }
        }

        public MonolinugalAlignerJob(Guid documentGuid,
            string documentName,
            ImportMonolingReviewDelegate importerFunction,
            string reviewedDocumentPath,
            Object pProjectTranslationDocumentInfo)
        {
            this.JobInfo.Description = RentaZoResourceManager.Instance.GetString("Project.ImportingDoc");
            this.documentGuid = documentGuid;
            this.documentName = documentName;
            this.docImporterFunction = importerFunction;
            this.selectedDocCarrierObject = pProjectTranslationDocumentInfo;
            this.reviewedDocumentPath = reviewedDocumentPath;


        }

        /// <summary>
        /// Maps the target RowID of every row in both lists to its original row GUID and original
        /// source segment. The RowIDs are fresh Guid.NewGuid values from the prepare methods, and
        /// Dictionary.Add would throw ArgumentException if a key repeated.
        /// </summary>
        private Dictionary<Guid, SourceRowInfo> prepareOriginalSourceRowInfoDitionary(List<AlignmentDocumentRow> originalTranslationRows, List<AlignmentDocumentRow> reviewedTranslationRows)
        {
            Dictionary<Guid, SourceRowInfo> prepareDictionary = new Dictionary<Guid, SourceRowInfo>();
            foreach (AlignmentDocumentRow ar in originalTranslationRows)
            {
                prepareDictionary.Add(ar.RowTag.TargetMeta.RowID, new SourceRowInfo(ar.RowTag.OriginalRowGuid, ar.RowTag.OriginalSourceSegment));
            }
            foreach (AlignmentDocumentRow ar in reviewedTranslationRows)
            {
                prepareDictionary.Add(ar.RowTag.TargetMeta.RowID, new SourceRowInfo(ar.RowTag.OriginalRowGuid, ar.RowTag.OriginalSourceSegment));
            }

            return prepareDictionary;
        }

        /// <summary>
        /// Groups row indexes by original row GUID and keeps only groups of two or more. If rows 0,
        /// 2 and 3 share GUID A and row 1 alone has B, the result is A mapped to 0, 2, 3. The
        /// indexes are positions in translatedRows, which is also the order of the first row list
        /// DoJob builds.
        /// </summary>
        private Dictionary<Guid, List<int>> getMergeableTranslatedRows(List<AlignmentDocumentRow> translatedRows)
        {
            Dictionary<Guid, List<int>> idDictionary = new Dictionary<Guid, List<int>>();
            Dictionary<Guid, List<int>> mergedRows = new Dictionary<Guid, List<int>>();

            for (int i = 0; i < translatedRows.Count; i++)
            {
                if (idDictionary.ContainsKey(translatedRows[i].RowTag.OriginalRowGuid))
                {
                    idDictionary[translatedRows[i].RowTag.OriginalRowGuid].Add(i);
                }
                else
                {
                    idDictionary.Add(translatedRows[i].RowTag.OriginalRowGuid, new List<int>() { i });
                }
            }

            foreach (KeyValuePair<Guid, List<int>> vp in idDictionary)
            {
                if (vp.Value.Count > 1)
                {
                    mergedRows.Add(vp.Key, vp.Value);
                }
            }

            return mergedRows;
        }

        public override void DoJob()
        {
            // The summary treats the whole document as one unit: TotalSegmentCount is set to 1
            // below, so a success reports OK 1 and Error 0, and an alignment exception reports OK
            // 0 and Error 1.
            int TotalSegmentCount = 0;
            int OKSegmentCount = 0;
            int ErrorSegmentCount = 0;
            int WarnSegmentCount = 0;
            // The three global steps are import, row preparation and alignment.
            JobInfo.MaxGlobalProgress = 3;
            JobInfo.CurrentGlobalProgress = 0;
            JobInfo.CurrentGlobalProgress++;
            JobInfo.LogInfoLocalized(ExceptionMessageSources.Empty, "MonolingReviewDocument.ImportReview");
            MRImportResult mrImportResult = null;
            try
            {
                // Only ApplicationException is caught here; any other exception from the importer
                // leaves DoJob.
                mrImportResult = this.docImporterFunction(this.selectedDocCarrierObject, this.reviewedDocumentPath, this.jobInfo);
            }
            catch (ApplicationException e)
            {
                // An import failure logs the localized error, stores the exception on the job and
                // returns before the summary, leaving Result and CrossLinks unset.
                string importHasFailed = RentaZoResourceManager.Instance.GetString("MonolingReviewDocument.ImportError.Message");
                jobInfo.LogError(importHasFailed);
                this.JobInfo.LogWarningLocalized(ExceptionMessageSources.Empty, "");
                ErrorSegmentCount++;
                jobInfo.Exception = e;
                return;
            }

            // Translated rows come from the import's segmented source units and reviewed rows from
            // its segmented target units.
            List<AlignmentDocumentRow> translatedRows = prepareTranslatedSegments(mrImportResult);

            List<AlignmentDocumentRow> reviewedRows = prepareReviewSegments(mrImportResult);

            Dictionary<Guid, SourceRowInfo> srcRowInfoDict = prepareOriginalSourceRowInfoDitionary(translatedRows, reviewedRows);

            TotalSegmentCount = 1;

            List<TranslationRowImpl> programmaticallySplitRowsFoSrc = new List<TranslationRowImpl>();
            List<TranslationRowImpl> programmaticallySplitRowsForTranslation = new List<TranslationRowImpl>();

            // Each side uses the row's TargetSegment for both segments of its TranslationRowImpl,
            // together with the row's target meta and an empty decoration. Translated rows form
            // the first list and reviewed rows the second, in the same order as their prepared
            // lists.
            foreach (AlignmentDocumentRow tar in translatedRows)
            {
                programmaticallySplitRowsFoSrc.Add(
                    new TranslationRowImpl(tar.TargetSegment, tar.TargetSegment
                    , tar.RowTag.TargetMeta
                    , new RowDecorationImpl()));
            }

            foreach (AlignmentDocumentRow rr in reviewedRows)
            {
                programmaticallySplitRowsForTranslation.Add(
                    new TranslationRowImpl(rr.TargetSegment, rr.TargetSegment
                    , rr.RowTag.TargetMeta
                    , new RowDecorationImpl()));
            }
            JobInfo.CurrentGlobalProgress++;

            this.JobInfo.LogInfoLocalized(ExceptionMessageSources.Empty, "MonolingReviewDocument.MatchingStarted");

            try
            {
                RefDocInfo refDocInfo = new RefDocInfo();
                // Each run creates a new reference document ID and records the project document's
                // GUID as its only keyword.
                refDocInfo.ID = Guid.NewGuid();
                refDocInfo.Name = string.Format(RentaZoResourceManager.Instance.GetString("MonolingualReview.ReviewDocumentNameTemplate"), documentName);
                refDocInfo.KeyWords = new List<string>() { documentGuid.ToString() };
                this.JobInfo.LogInfo(refDocInfo.Name);
                refDocInfo.DocType = RefDocType.Alignment;
                refDocInfo.StructuralAlignment = false;

                // Merge groups are indexes into translatedRows, which match positions in the first
                // row list passed to the constructor.
                Dictionary<Guid, List<int>> mergableRows = getMergeableTranslatedRows(translatedRows);

                AlignmentDocumentCore aDocument = new AlignmentDocumentCore(
                    refDocInfo,
                    programmaticallySplitRowsFoSrc.AsReadOnly(),
                    programmaticallySplitRowsForTranslation.AsReadOnly(),
                    false);

                aDocument.OrigRowInfo = srcRowInfoDict;
                // Initial alignment runs with null options, the original-row lookup assigned just
                // before, the merge groups and the tag definitions from the import.
                aDocument.DoInitialAlignment(this.JobInfo, (AlignmentOptions)null, false, true, mergableRows, mrImportResult.TagDef);
                this.crossLinks = aDocument.FutureCrossL;

                JobInfo.CurrentGlobalProgress++;
                // Any warning logged in the job so far counts once.
                if (JobInfo.HasWarning) WarnSegmentCount++;

                this.Result = aDocument.Data;
            }
            catch (Exception exception)
            {
                // Any alignment failure goes to the global exception handler and counts as the
                // single error, and the method still reaches the summary.
                ExceptionHandler.Instance.ProcessException(exception, true);
                this.JobInfo.LogWarningLocalized(ExceptionMessageSources.Empty, "");
                ErrorSegmentCount++;
            }
            OKSegmentCount = TotalSegmentCount - ErrorSegmentCount;
            if (ErrorSegmentCount > 0 || WarnSegmentCount > 0)
                jobInfo.LogWarningLocalized(ExceptionMessageSources.Empty, "MonolingReviewDocument.WarningDuringAlignment");
            this.JobInfo.LogInfoLocalized(ExceptionMessageSources.Empty, "MonolingualReview.SummaryTemplate", TotalSegmentCount, OKSegmentCount, ErrorSegmentCount, WarnSegmentCount);
        }

        /// <summary>
        /// Flattens every target unit's rows in order into alignment rows with new RowIDs and an
        /// empty SourceRowInfo, each tagged with its unit index i.
        /// </summary>
        private List<AlignmentDocumentRow> prepareReviewSegments(MRImportResult mrImportResult)
        {
            List<AlignmentDocumentRow> preparedMonoSegments = new List<AlignmentDocumentRow>();

            // Carried across all units and never reset, so the tag ranges run on from one row to
            // the next through the whole document.
            int pickupTagIndexBase = 0;
            for (int i = 0; i < mrImportResult.SegmentedTargetUnits.Count; i++)
            {
                int taindex = mrImportResult.SegmentedTargetUnits[i].Rows.Count - 1;
                for (int j = 0; j <= taindex; j++)
                {
                    
                    int numberOfTagsInCurrentRow = mrImportResult.SegmentedTargetUnits[i].Rows[j].Segment.NumberOfStructuralTags;
                    int nextPickupTagIndexBase = pickupTagIndexBase + numberOfTagsInCurrentRow;


                    RowMeta rm = new RowMeta(Guid.NewGuid(), "", "", mrImportResult.SegmentedTargetUnits[i].Rows[j].StartingWS,
                        mrImportResult.SegmentedTargetUnits[i].Rows[j].EndingWS, pickupTagIndexBase, nextPickupTagIndexBase);

                    // Rows with 2, 0 and 3 tags, the first ending with a segment part, get the
                    // pairs (0, 2), (3, 3) and (3, 6), because the segment part moves the next
                    // start up by one.
                    pickupTagIndexBase = nextPickupTagIndexBase;
                    if (mrImportResult.SegmentedTargetUnits[i].Rows[j].EndingWithSegmentPart)
                    {
                        pickupTagIndexBase++;
                    }

                    AlignmentRowTag tr = new AlignmentRowTag(null, rm,
                        new List<int>(), new List<int>(),
                        new List<SubSegmentLookupInfo>(),
                        new List<SubSegmentLookupInfo>(),
                        SourceRowInfo.Empty);

                    // Stamped when the row is prepared.
                    tr.LastChanged = DateTime.Now;

                    AlignmentDocumentRow adr =
                        new AlignmentDocumentRow(i, null,
                        mrImportResult.SegmentedTargetUnits[i].Rows[j].Segment,
                        tr);

                    preparedMonoSegments.Add(adr);

                }

            }

            return preparedMonoSegments;
        }

        /// <summary>
        /// Flattens every source unit's rows in order. Each row gets a new RowID, its unit index i,
        /// and that unit's SrcRowInfo, so all rows of a unit share it.
        /// </summary>
        private List<AlignmentDocumentRow> prepareTranslatedSegments(MRImportResult mrImportResult)
        {
            List<AlignmentDocumentRow> preparedAlignmentSegments = new List<AlignmentDocumentRow>();

            for (int i = 0; i < mrImportResult.SegmentedSourceUnits.Count; i++)
            {
                for (int j = 0; j < mrImportResult.SegmentedSourceUnits[i].Rows.Count; j++)
                {
                    int numberOfTagsInCurrentRow = mrImportResult.SegmentedSourceUnits[i].Rows[j].Segment.NumberOfStructuralTags;

                    // Tag values are not cumulative here. The first value is 0 when the row has
                    // structural tags and -1 when it has none; the second is the tag count plus 1
                    // when the row ends with a segment part, else 0. So 3 tags ending with a part
                    // give (0, 4), 3 tags otherwise give (0, 0), and no tags and no part give (-1,
                    // 0).
                    RowMeta rm = new RowMeta(Guid.NewGuid(), "", "", mrImportResult.SegmentedSourceUnits[i].Rows[j].StartingWS, mrImportResult.SegmentedSourceUnits[i].Rows[j].EndingWS,
                        (numberOfTagsInCurrentRow > 0) ? 0 : -1, mrImportResult.SegmentedSourceUnits[i].Rows[j].EndingWithSegmentPart ? numberOfTagsInCurrentRow + 1 : 0);
                    //we can start at 0 in every segment because the previous rows will provide the structural tags that are necessary.

                    AlignmentRowTag tr = new AlignmentRowTag(null, rm,
                        new List<int>(), new List<int>(),
                        new List<SubSegmentLookupInfo>(),
                        new List<SubSegmentLookupInfo>(),
                        mrImportResult.SegmentedSourceUnits[i].SrcRowInfo);

                    tr.LastChanged = DateTime.Now;

                    AlignmentDocumentRow adr =
                        new AlignmentDocumentRow(i, null,
                        mrImportResult.SegmentedSourceUnits[i].Rows[j].Segment,
                        tr);

                    preparedAlignmentSegments.Add(adr);
                }

            }

            return preparedAlignmentSegments;
        }
    }
}
