/*
 * Carries three on/off choices for an analysis report, all set together through the constructor.
 */
using System;

namespace RentaZo.Project.LogicAndData.POVReports.Legacy
{
	[Serializable()]
	public class AnalysisReportSettings
	{
		public bool ProjectTmsAndCorpora = false;
		public bool Homogenity = false;
        public bool IncludeLockedRows = false;

		/// <summary>
		/// The field initializers to false are always overwritten here, so each instance holds
		/// exactly the values passed in.
		/// </summary>
		public AnalysisReportSettings(bool projectTmsAndCorpora, bool homogenity, bool includeLockedRows)
		{
			ProjectTmsAndCorpora = projectTmsAndCorpora;
			Homogenity = homogenity;
			IncludeLockedRows = includeLockedRows;
		}
	}
}
