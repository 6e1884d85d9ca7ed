/*
 * Wraps a ChangeTrackReportResult so reports can be serialized and merged, appending another
 * report's document infos and report files onto this one.
 */
using System;
using System.Collections.Generic;

namespace RentaZo.Project.POVReports
{
	[Serializable]
	public class ChangeTrackReport
	{
		public ChangeTrackReportResult Result;

		public ChangeTrackReport()
		{
		}


		public ChangeTrackReport(ChangeTrackReportResult result)
		{
			this.Result = result;
		}

		/// <summary>
		/// Both reports need Result set first; the parameterless constructor leaves it null, so Add
		/// would throw.
		/// </summary>
		public void Add(ChangeTrackReport other)
		{
			Result.DocumentInfos.AddRange(other.Result.DocumentInfos);
			Result.ReportFiles.AddRange(other.Result.ReportFiles);
		}
	}
}
