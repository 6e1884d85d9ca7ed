/*
 * Data shapes for the LQA statistics overview: the project totals, the per-document details, and
 * the document headers.
 */
using System;

namespace RentaZo.Project.Reports.Lqa
{
	public class LqaStatisticsOverviewResult
	{
        /// <summary>
        /// Both members are required, so an object initializer that leaves either one out does not
        /// compile.
        /// </summary>
        public required ProjectOverview ProjectOverview { get; set; }
        public required DocumentDetails[] DocumentDetails { get; set; }
	}

    public class ProjectOverview
    {
        public required String ProjectName { get; set; }
		public int NumberOfFiles { get; set; }
		public int NumberOfPassedFiles { get; set; }
		public int NumberOfReviewedFiles { get; set; }
		public int NumberOfFailedFiles { get; set; }
		/// <summary>
		/// The converter uses this as the number of models it registers at project level.
		/// </summary>
		public int NumberOfLqaModels { get; set; }
	}

	public class DocumentHeaders
	{
		public Guid DocumentGuid { get; init; }
		public String DocumentName { get; init; }
		public String TargetLanguage { get; init; }
	}	
}
