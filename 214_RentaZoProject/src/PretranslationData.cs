#region Using directives

using System;
using System.Collections.Generic;
using System.Linq;
using RentaZo.CoreStructures;

using RentaZo.Common.Diagnostics;
using RentaZo.Common.Job;

#endregion

namespace RentaZo.Project
{
    /// <summary>
    /// One unit which gets as a parameter in the various aspects of Pretranslation.
    /// This is because of multithreading.
    /// </summary>
    public class BatchUnit
    {
        public BatchUnit()
        {
            RowNumbers = new List<int>();
            // The row analysis map is sized by the configured batch size, and its IsFull flag is
            // what decides when a new batch is started.
            RowAnalysisMap = new RowAnalysisDictionary(Common.Application.AppConfigData.BatchSize);
            TmDiagnosticScopeItems = new List<TMBatchLookupDiagnosticScopeItem>();
            CorpusDiagnosticScopeItems = new List<CorpusBatchLookupDiagnosticScopeItem>();
        }
        
        public List<int> RowNumbers;
        public RowAnalysisDictionary RowAnalysisMap;
        public IFuzzyHit[,][] TmCorpusHits { set; get; }
        public List<TMBatchLookupDiagnosticScopeItem> TmDiagnosticScopeItems { set; get; }
        public List<CorpusBatchLookupDiagnosticScopeItem> CorpusDiagnosticScopeItems { set; get; }
    }

    public abstract class PreTranslateDocumentDataBase
    {
        /// <summary>
        /// Starts as an empty list so callers can enumerate it before any batches are assigned.
        /// </summary>
        public List<BatchUnit> BatchUnits { set; get; } = new List<BatchUnit>();
        public abstract string TargetLanguageCode { get; }
        public string SourceLanguageCode { set; get; }
        public abstract bool IsLangSupportedByMT(Common.LanguagePair lp);
        public abstract Guid DocumentId { get; }
        public abstract RentaZo.Translation.IDocumentAccessor DocumentAccessor { get; }
        public abstract string GetPreTranslationPluginName(string lookupPluginId);
    }

    public class PreTranslationInputData
    {
        /// <summary>
        /// The list itself is never replaced after construction; callers only add to it through the
        /// public getter.
        /// </summary>
        private List<PreTranslateDocumentDataBase> preTranslationDocuments { get; set; }

        /// <summary> List of documents involved in the PreTranslation
        /// </summary>
        public List<PreTranslateDocumentDataBase> PreTranslationDocuments
        {
            get
            {
                return preTranslationDocuments;
            }
        }

        /// <summary> Small cache of BatchUnits. Documents are added and removed in some increments,
        ///           so that the program does not have to wait for docs to load or write them.
        /// </summary>
        private List<BatchUnit> temporallyBatchUnits { get; set; }

        public int UnitNumber;

        public PreTranslationInputData(JobInfo jobInfo, bool isPreTranslationRunning, bool isStatisticsRunning, StatisticsOptions statisticsOptions, Common.ProjectInfoWithInternalID projectInfo)
        {
            preTranslationDocuments = new List<PreTranslateDocumentDataBase>();
            // Always holds at least one batch, so the Last() calls below never run on an empty
            // list.
            temporallyBatchUnits = new List<BatchUnit> { new BatchUnit() };
        }

        #region Getters and Setters
        /// <summary>
        /// Determines if the last BatchUnit reached the batch size
        /// </summary>
        public bool IsLastBatchFull()
        {
            return temporallyBatchUnits.Last().RowAnalysisMap.IsFull;
        }

        /// <summary>
        /// Starts a new Batch
        /// </summary>
        public void StartNewBatch()
        {
            temporallyBatchUnits.Add(new BatchUnit());
        }

        /// <summary> Cleans up the list of BatchUnits, and stores it in the passed document data.
        /// </summary>
        public void AddCollectedBatchesToDocument(PreTranslateDocumentDataBase documentData)
        {
            // Batches with no rows are dropped, so a document whose last batch was started but
            // never filled does not get an empty unit.
            List<BatchUnit> cleanup = new List<BatchUnit>();
            foreach (BatchUnit bu in temporallyBatchUnits)
            {
                if (bu.RowNumbers.Count > 0)
                {
                    cleanup.Add(bu);
                }
            }

            documentData.BatchUnits = cleanup;

            // Keeps a running total of units across all documents; for example, 3 kept batches
            // added to 5 earlier ones give 8.
            UnitNumber = UnitNumber + cleanup.Count();

            PreTranslationDocuments.Add(documentData);
            // The document now owns the collected batches, so a fresh list is started rather than
            // clearing the one just handed over.
            temporallyBatchUnits = new List<BatchUnit>();

            // and don't forget to start a clean new batch 
            StartNewBatch();
        }

        public void AddDataToLastBatch(
            List<TMBatchLookupDiagnosticScopeItem> tmDiagnosticScopeItems,
            List<CorpusBatchLookupDiagnosticScopeItem> corpusDiagnosticScopeItems,
            IFuzzyHit[,][] tmCorpusHits
        )
        {
            // Replaces, rather than appends to, the diagnostic lists and hits of the batch
            // currently being filled.
            temporallyBatchUnits.Last().TmDiagnosticScopeItems = tmDiagnosticScopeItems;
            temporallyBatchUnits.Last().CorpusDiagnosticScopeItems = corpusDiagnosticScopeItems;
            temporallyBatchUnits.Last().TmCorpusHits = tmCorpusHits;
        }

        public RowAnalysisDictionary RowAnalysisOfLastBatch()
        {
            return temporallyBatchUnits.Last().RowAnalysisMap;
        }

        public void AddRowToLastBatch(int rowNumber)
        {
            temporallyBatchUnits.Last().RowNumbers.Add(rowNumber);
        }
        #endregion
    }
}
