using RentaZo.CoreStructures;
using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.Project.ProjectOperations;
using RentaZo.Translation;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Bridarix.Utils.Serialization;
using RentaZo.Common.Telemetry.AppInsights;
using Microsoft.Extensions.DependencyInjection;

namespace RentaZo.Project
{
	/// <summary>
	/// Job-base for the LQA statistics. The onDocumentStart, onDocumentEnd and onEditingPage functions should
	/// be called from every roundtrip in the derived jobs. These functions sets up the environment for the
	/// calculation in one page/document.
	/// </summary>
	/// <typeparam name="TGuiContext">Type of the job's GUI context.</typeparam>
	public abstract class LQAStatisticsJobBase<TGuiContext> : JobBaseWithExecutionContext<TGuiContext> where TGuiContext : IGuiContext
	{
		#region Fields and properties

        public Scope Scope;                    // Scope of the statistics: selection only, selection&view, document or project

		/// <summary>
		/// The project, if the document is inside a project. null, otherwise.
		/// </summary>
		protected readonly IProjectInfo projectInfo;

		/// <summary>
		/// Contains the LQA statistics.
		/// </summary>
		protected LQACountInfos lqaCountInfos;
		
		/// <summary>
		/// The index of the document we are currently editing.
		/// </summary>
        private int docindex;

        private int docCount;
		
		/// <summary>
		/// The document we are currently editing.
		/// </summary>
        protected IDocumentAccessor translationDocument;

        /// <summary>
        /// The document's associated model.
        /// </summary>
        private LQAModel actualModel;

        /// <summary>
        /// Summarized LQA counting info per each model used going through the rows of the selected scope.
        /// Key: model guid. Value: summary containing all of the counting per each model used going through the rows of the selected scope.
        /// </summary>
        protected Dictionary<Guid, LQACountInfoPerDocument> summarizedCountInfos = new Dictionary<Guid, LQACountInfoPerDocument>();

        /// <summary>
        /// List containing the processed document's names.
        /// </summary>
        protected string[] documentNames;

        /// <summary>
        /// The Guid of the very first model found in the first document of selected scope.
        /// </summary>
        protected Guid firstModelGuid;

        /// <summary>
        /// List containing the guids of the documents used.
        /// </summary>
        protected List<Guid> docGuids = new List<Guid>();

        // Which languages the user selected for exporting report
        protected List<string> targetLangs = new List<string>();

        /// <summary>
        /// Settings for the exporting.
        /// </summary>
        private LQAStatisticsOptions options;

        // Who started the export job
        private string creationSource;
        #endregion Fields and properties

        #region Constructor

        protected LQAStatisticsJobBase(IProjectInfo project, LQAStatisticsOptions options, string creationSource)
		{
			this.projectInfo = project;
            // Starts before the first document so that the first onDocumentStart raises it to 0,
            // which is the index of that document's entry in lqaCountInfos.
            this.docindex = -1;
            JobInfo.Description = RentaZoResourceManager.Instance.GetString("Project.Statistics");
            // Project totals start at zero and are raised per document in onDocumentStart and
            // onDocumentEnd. A null project gives a null project name here.
            lqaCountInfos = new LQACountInfos(new List<LQACountInfoPerDocument>(), new LQAStatisticsForProject(project?.Name, 0, 0, 0, 0));
            this.options = options;
            this.creationSource = creationSource;
		}

        /// <summary>
        /// Called in each derived class when we start to work with a new document.
        /// However this won't be called in case of Editor job because it has no real roundtrip with multiple document roundtrip.
        /// </summary>
        /// <param name="doc">The document we want to edit</param>
        /// <param name="segmentCount">The number of segments in the document</param>
        /// <param name="model">The document's associated model. It is used for counting the LQAs in the document.</param>
        protected void onDocumentStart(IDocumentAccessor doc, int segmentCount, LQAModel model)
        {
            #region Document added to lists

            docGuids.Add(doc.DocumentGuid);
            targetLangs.Add(doc.DocumentInfo.TargetLangCode);

            // docindex must stay in step with the order of lqaCountInfos.Add below; DoJob and
            // onDocumentEnd index lqaCountInfos by it.
            docindex++;

            actualModel = model;

            // The first document's model becomes the reference; every later document with a
            // different RevisionID logs a warning but is still counted.
            if (docindex == 0)
            {
                firstModelGuid = actualModel.RevisionID;
            }

            if (firstModelGuid != actualModel.RevisionID)
            {
                JobInfo.LogWarningLocalized(ExceptionMessageSources.FormattedLocStrings, "Project.LQAStatistics.Warning.DifferentModels");
            }
            #endregion Document added to lists

            #region CatSubcat List and Dictionary

            List<string> categorySubcategoryPairs = new List<string>();

            // Create the category subcategory pairs
            creatCategorySubcategoryPairs(categorySubcategoryPairs);
            List<string> sortedCatSubcatPairs = new List<string>(categorySubcategoryPairs);

            // Create dictionary for the counting
            Dictionary<string, List<int>> actualStatisticsCountPerDocument = new Dictionary<string, List<int>>();
            foreach (string sortedPair in sortedCatSubcatPairs)
            {
                List<int> countPerSeverity = new List<int>();
                // One zero counter per severity level. A model without severity levels still gets
                // a single slot, so index 0 is always valid.
                for (int i = 0; i < model.SeverityLevelNames.Count; i++)
                    countPerSeverity.Add(0);
                if (model.SeverityLevelNames.Count == 0)
                    countPerSeverity.Add(0);
                actualStatisticsCountPerDocument.Add(sortedPair, countPerSeverity);
            }

            statisticsCountContainer.Add(actualStatisticsCountPerDocument);

            #endregion CatSubcat List and Dictionary

            #region Document level counts

            // The category-subcategory keys built above are handed over, so IncreaseCountInfo can
            // find the same "cat_sub" keys built in calculateLQAErrorsForARow.
            lqaCountInfos.Add(new LQACountInfoPerDocument(doc.DocumentGuid, doc.DocumentInfo.TargetLangCode, doc.DocumentInfo.Name,
                                                            doc.DocumentInfo.SourceFilePath, categorySubcategoryPairs, model)); 
            lqaCountInfos.ProjectLevelIncreaseNrOfDocs();

            // A null model or an empty RevisionID is not registered at project level; it only
            // triggers the NOLQA warning further down.
            if (model != null && model.RevisionID != Guid.Empty)
                lqaCountInfos.ProjectLevelCheckActualModel(model.RevisionID, model.Name);

            #endregion Document level counts

            #region Job progress

            // Per-document progress is reset here, while global progress counts documents and is
            // raised in onDocumentEnd.
            JobInfo.MaxProgress = segmentCount;
            JobInfo.CurrentProgress = 0;
            JobInfo.StatusNewPhase("[" + doc.DocumentInfo.TargetLangCode + "]" + doc.DocumentInfo.Name);

            #endregion Job progress

            #region Log

            if (model == null || model.RevisionID == Guid.Empty)
                JobInfo.LogWarningLocalized(ExceptionMessageSources.FormattedLocStrings, "Project.LQAStatistics.Warning.NOLQA", doc.DocumentInfo.Name);

            #endregion Log

            // Set last so DoJob reads rows from this document only after its counters exist.
            translationDocument = doc;
        }

        /// <summary>
        /// Creates the category subcategory pairs for the dictionaries.
        /// </summary>
        /// <param name="catSubcatPairs"></param>
        private void creatCategorySubcategoryPairs(List<string> catSubcatPairs)
        {
            // Categories and subcategories are walked in sorted name order, but the keys hold
            // their original indexes in the model lists, e.g. category list [B, A] gives "1_..."
            // before "0_...". A category with no subcategories gets the key "idx_-1".
            List<string> sortedCategoryNames = new List<string>(actualModel.CategoryNames);
            sortedCategoryNames.Sort();
            int catIndex = -1;
            for (int i = 0; i < sortedCategoryNames.Count; i++)
            {
                // If a name occurs twice, FindIndex returns the first position for both, so the
                // same key is added twice.
                catIndex = actualModel.CategoryNames.FindIndex(delegate(string u) { return u == sortedCategoryNames[i]; });
                if (actualModel.CategorySubcategories[sortedCategoryNames[i]].Count == 0)
                    catSubcatPairs.Add(catIndex.ToString() + "_-1");
                else
                {
                    List<string> sortedSubCategories = new List<string>(actualModel.CategorySubcategories[sortedCategoryNames[i]]);
                    sortedSubCategories.Sort();
                    for (int j = 0; j < sortedSubCategories.Count; j++)
                    {
                        int subCatIndex = actualModel.CategorySubcategories[sortedCategoryNames[i]].FindIndex(delegate(string u) { return u == sortedSubCategories[j]; });
                        catSubcatPairs.Add(catIndex.ToString() + "_" + subCatIndex.ToString());
                    }
                }
            }
        }

        /// <summary>
        /// Called after each roundtrip.
        /// </summary>
        protected void onDocumentEnd()
        {
            JobInfo.CurrentGlobalProgress++;

            #region Set summarized information

            // A clone is merged, so later changes to the per-document entry do not leak into the
            // per-model summary.
            LQACountInfoPerDocument currentLQAInformation = (LQACountInfoPerDocument)lqaCountInfos[docindex].Clone();
            // Documents that share a model RevisionID are summed into one summary. This relies on
            // actualModel being set; a null model throws here.
            if (summarizedCountInfos.ContainsKey(actualModel.RevisionID))
                summarizedCountInfos[actualModel.RevisionID] = LQACountInfoPerDocument.MergeCountInfo(summarizedCountInfos[actualModel.RevisionID], currentLQAInformation);
            else
                summarizedCountInfos.Add(actualModel.RevisionID, currentLQAInformation);

            lqaCountInfos.SetSummary(actualModel.RevisionID, summarizedCountInfos[actualModel.RevisionID]);

            #endregion Set summarized information

            #region Calculating penalty and do pass-fail
            //Task 3.8 Penalty point calculation

            lqaCountInfos[docindex].CalculatePenaltyPoints(new Dictionary<string, int>());

            //Task 3.8 PassFail
            lqaCountInfos[docindex].CalculatePassFailCriteria();

            #endregion Calculating penalty and do pass-fail

            #region Updating project model statistics
            // Documents without a model name count toward neither passed nor failed.
            if (!string.IsNullOrEmpty(lqaCountInfos[docindex].LQAModelName))
            {
                if (lqaCountInfos[docindex].Failed)
                    lqaCountInfos.ProjectLevelIncreaseNrFailedOfDocs();
                else
                    lqaCountInfos.ProjectLevelIncreaseNrPassedOfDocs();
            }
            #endregion

            translationDocument = null;
        }

        #endregion Constructor

        #region JobBaseWithExecutionContext<TGuiContext> Members

        /// <summary>
        /// Does the job.
        /// </summary>
        public override void DoJob()
        {
            using (IScopeManager manager = getScopeManager())
            {
                documentNames = manager.NamesOfDocuments;
                int numberOfDocuments = manager.NumberOfDocuments;
                // Global progress is measured in documents; derived roundtrips raise it in
                // onDocumentEnd.
                docCount = numberOfDocuments;
                JobInfo.MaxGlobalProgress = docCount;
                JobInfo.CurrentGlobalProgress = 0;

                foreach (IScopeItem item in manager)
                {
                    //Calculating LQAs for the Error Panel
                    calculateLQAErrorsForARow(item.Decoration.LQAErrors, docindex);

                    //Indeces are very important
                    lqaCountInfos[docindex].IncrementRowCounters(translationDocument[item.RowIndex], options.WordCountMode);
                    // Cancelling stops counting, but a result is still built from the partial
                    // counts.
                    if (JobInfo.IsCancelled) { break; }
                }
            }

            Result = getResult();

            // Telemetry is optional; with no logger registered the report is still produced.
            var telemetryLogger = MSDependencyContainer.Instance.ServiceProvider.GetService<IRentazoTelemetryLogger>();
            if (telemetryLogger != null)
            {
                telemetryLogger.TrackEvent(new RentaZo.Project.Telemetry.CreateLqaStatisticsReportEvent
                {
                    WordCountMode = CoreStructures.WordCountModes.GetWordCountModeString(options.WordCountMode),
                    Scope = Scope.ToString(),
                    Grouping = options.GroupingSelection.ToString(),
                    ShowResultsForEachFile = options.ResultsPerDocument,
                    WorkOnViews = options.WorkOnView,
                    Source = creationSource
                });
            }
        }
        #endregion

        #region Helper functions

        /// <summary>
        /// Retrivies the subsequent sub / category counters and sets for every document.
        /// </summary>
        /// <param name="readOnlyLQAErrorContainer"> LQA - Readonly error container - from the job execution context</param>
        /// <param name="docIndex"> Document index. Index of the current document</param>
        private void calculateLQAErrorsForARow(ReadOnlyLQAErrorContainer readOnlyLQAErrorContainer, int docIndex)
        {
            // A null or empty container leaves the counts unchanged.
            if (readOnlyLQAErrorContainer != null && readOnlyLQAErrorContainer.Count > 0)
            {
                List<LQAErrorInfo> list = readOnlyLQAErrorContainer.ToList();
                foreach (LQAErrorInfo err in list)
                {
                    //create the key from the indexes
                    string pairKey = err.CategoryIdx.ToString() + "_" + err.SubCategoryIdx.ToString();

                    int severityIdx = err.SeverityIdx;
                    if (!actualModel.UseSeverityLevels)
                        severityIdx = 0; //if the severity level isn't used do not get over the negative second index

                    // Count the repeated errors
                    // In case they are allowed to be counted as one error we would count it once and disregard the others
                    // Otherwise just count these as normal errors
                    if (!actualModel.PassFailCriterion.CountMultipleErrorOccuranceAsOne || !err.IsRepetition)
                    {
                        lqaCountInfos[docIndex].IncreaseCountInfo(pairKey, severityIdx);
                    }
                }
            }
        }
        
        /// <summary>
        /// Retrieve the scope of the segments used for LQA statistics.
        /// </summary>
        /// <returns>The ScopeManager object containing the segments used for LQA statistics</returns>
        protected abstract IScopeManager getScopeManager();

        /// <summary>
        /// Returns the LQA statistics as an array of bytes. The statistics should be finished and complete.
        /// </summary>
        /// <returns>LQA statistics as a byte array.</returns>
        private byte[] getResult()
        {
            // Starting capacity of the serialization buffer; the returned array is a copy of the
            // raw buffer.
            ByteBuffer buffer = new ByteBuffer(84975);
            lqaCountInfos.CompactSave(buffer);
            return buffer.GetRawBufferCopy();
        }

        /// <summary>
        /// Target language changed in the job.
        /// Derived classes implements it.
        /// </summary>
        /// <param name="newLangPair">New language pair of the document.</param>
        protected abstract void targetLanguageOfProcessedDocumentsChanged(LanguagePair newLangPair);

        /// <summary>
        /// Counts the segments and their LQAs.
        /// </summary>
        public LQACountInfos LQACountInfos => lqaCountInfos;

        /// <summary>
        /// Contains the whole LQA model of every document.
        /// 
        /// Key: Index of actual document.
        /// Value: Whole actual category list, containing different count of each severity.
        /// </summary>
        private List<Dictionary<string, List<int>>> statisticsCountContainer = new List<Dictionary<string, List<int>>>();

        #endregion Helper functions
    }
}
