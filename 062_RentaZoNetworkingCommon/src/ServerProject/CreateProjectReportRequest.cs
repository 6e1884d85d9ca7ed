/*
 * Serializable, read-only request naming the projects for a report, plus two boolean options.
 */
using System;

namespace RentaZo.Networking.Common.ServerProject
{
	
	[Serializable]
	public class CreateProjectReportRequest
	{
		public readonly Guid[] ProjectGuids;
		public readonly bool IncludeImportInfo;
		public readonly bool SeparateLinesForMajorVersions;
	
		/// <summary>
		/// Rejects a null guid array but accepts an empty one; the array is stored as given, not
		/// copied.
		/// </summary>
		public CreateProjectReportRequest( Guid[] projectGuids, bool includeImportInfo, bool separateLinesForMajorVersions )
		{
			if (projectGuids == null)
				throw new ArgumentNullException();
			ProjectGuids = projectGuids;
			IncludeImportInfo = includeImportInfo;
			SeparateLinesForMajorVersions = separateLinesForMajorVersions;
		}
	}
}
