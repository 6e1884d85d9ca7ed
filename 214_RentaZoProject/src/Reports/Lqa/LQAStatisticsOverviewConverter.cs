/*
 * Builds LQACountInfos from an overview report's data. Project totals go into an
 * LQAStatisticsForProject, one model is registered per counted LQA model, and each document's
 * details become a per-document entry.
 */
using RentaZo.CoreStructures;
using RentaZo.Project.ProjectOperations;
using System;
using System.Linq;

namespace RentaZo.Project.Reports.Lqa
{
	/// <summary>
	/// Converts the LqaStatisticsOverviewReport into LQACountInfo structure
	/// </summary>
	public static class LQAStatisticsOverviewConverter
	{		
        /// <summary>
        /// Converts the document details into a LQACountInfoPerDocument instance
        /// </summary>
        public static LQACountInfoPerDocument ConvertDocumentDetails(DocumentDetails documentDetails)
        {
            // Every call creates a model with a fresh random Guid, so no two documents, and no
            // document and project-level entry, ever share a model ID.
            var model = new LQAModel(documentDetails.ModelName, Guid.NewGuid(), false, false, Array.Empty<string>(), false);
			// DocumentName fills both name arguments, and the list argument is always empty.
			var data = new LqaStatisticsData(documentDetails.DocumentGuid, documentDetails.TargetLanguage, 
				documentDetails.DocumentName, documentDetails.DocumentName, new System.Collections.Generic.List<string>(), model) 
            {
				NrOfRejectedSegments = documentDetails.NumberOfRejectedSegments,
                NrOfSegments = documentDetails.NumberOfSegments,
                NrOfWords = documentDetails.NumberOfWords,
				PenaltyPoints = documentDetails.TotalPenaltyPoints, 
                Failed = !documentDetails.Passed 
			};
            return new LQACountInfoPerDocument(model, data);
        }

        /// <summary>
        /// Converts the report into a LQACountInfos structure
        /// </summary>
        public static LQACountInfos GetLQACountInfos(LqaStatisticsOverviewReport report)
        {
            var result = report.Data;
			var projectStats = new LQAStatisticsForProject(
				result.ProjectOverview.ProjectName, 
				result.ProjectOverview.NumberOfFiles, 
				result.ProjectOverview.NumberOfPassedFiles, 
				result.ProjectOverview.NumberOfReviewedFiles, 
                result.ProjectOverview.NumberOfFailedFiles);

			// project's statistics
			for (int i = 0; i < result.ProjectOverview.NumberOfLqaModels; i++)
            {
                projectStats.CheckActualModel(Guid.NewGuid(), String.Empty);
            }            

			// documents' statistics
			var countInfos = result.DocumentDetails.Select(ConvertDocumentDetails);			
			// Select is lazy, so ToList runs ConvertDocumentDetails once per document here.
			return new LQACountInfos(countInfos.ToList(), projectStats);
		}
	}
}
