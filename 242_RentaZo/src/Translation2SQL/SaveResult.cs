/*
 * Merges another save result into this one: the refresh and health-check flags are ORed together,
 * the modified row range widens to cover both unless a health-check error is set, and the report
 * segment counts are summed into this report.
 */
namespace RentaZo.Translation2SQL
{
	public struct SaveResult
	{
		public bool HealthCheckError;
		public bool RefreshTranslationGrid;
		public DocServerReport DocumentServerReport;
		public int firstModifiedRow;
		public int lastModifiedRow;

		public void Combine
		(
			SaveResult sr1
		)
		{
			this.RefreshTranslationGrid |= sr1.RefreshTranslationGrid;
			this.HealthCheckError |= sr1.HealthCheckError;
 
			// For example, rows 5 to 9 combined with rows 2 to 7 give rows 2 to 9.
			if (!this.HealthCheckError)
			{
				if (this.firstModifiedRow > sr1.firstModifiedRow)
				{
					this.firstModifiedRow = sr1.firstModifiedRow;
				}
				if (this.lastModifiedRow < sr1.lastModifiedRow)
				{
					this.lastModifiedRow = sr1.lastModifiedRow;
				}
			}

			// Combine the document server reports
			if (this.DocumentServerReport == null)
			{
				// This shares sr1's report object, so later sums into this report also change
				// sr1's report.
				this.DocumentServerReport = sr1.DocumentServerReport;
			}
			else
			{
				if (sr1.DocumentServerReport == null)
				{
					return;
				}
				this.DocumentServerReport.numOfCommitedSegments += sr1.DocumentServerReport.numOfCommitedSegments;
				this.DocumentServerReport.numOfResponseSegments += sr1.DocumentServerReport.numOfResponseSegments;
				this.DocumentServerReport.numOfUncommitedSegments += sr1.DocumentServerReport.numOfUncommitedSegments;
			}
		}
	}
}
