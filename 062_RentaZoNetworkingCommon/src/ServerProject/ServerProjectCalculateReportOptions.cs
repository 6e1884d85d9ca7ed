using System;
using RentaZo.TranslationEnvironment.ProjectTemplate;

namespace RentaZo.Networking.Common.ServerProject
{
	/// <summary>
	/// Which reports a server report job calculates (flags), for which languages and documents (null: all), and
	/// the counting settings of those reports.
	/// </summary>
	[Serializable]
	public class ServerProjectCalculateReportOptions
	{
		[Flags]
		public enum Reports
		{
			Analysis = 1,
			Progress = 2,
			PostTranslationAnalysis = 4,
			EditDistance = 8,
			EditTime = 16,
			ReviewerChange = 32,
			ChangeTrack = 64
		}

		public Reports ReportTypes;
		public string[] LanguageCodes;
		public Guid[] DocumentGuids;
		public string Note;
		public bool Analysis_ProjectTms;
		public bool Analysis_Homogenity;
		public bool Analysis_IncludeLockedRows;
		public double TagWeightChar;
		public double TagWeightWord;
		public bool IncludeSpacesInCharCount;
		public short WordCountMode;
		public short DistanceMeasurement;
		public CustomVersionsToCompare MinorsToCompre;
		public bool DisableCrossFileRepetition;
		public bool RepetitionPreferenceOver100;
		public bool ShowWeightedCounts;
		public ReviewerChangeReportCreationSettings ReviewerChangeReportCreationSettings;
		public ChangeTrackReportSettings ChangeTrackReportSettings;
		public bool CalculateForSlices;
		public bool ShowResultsForEachFile;
	}
}
