using System;

namespace RentaZo.Networking.Common.ServerProject
{
	/// <summary>
	/// Statistics options sent with a server statistics job: what to count and analyse, per file or not,
	/// the counting algorithm and the tag weights.
	/// </summary>
	[Serializable]
	public class StatisticsOptions
	{
		public bool ShowResultsPerFile;
		public bool Analysis_ProjectTMs;
		public bool Analysis_DetailsByTM;
		public bool Analysis_Homogenity;
		public bool Analysis_ShowWeightedCounts;
		public bool IncludeLockedRows;
		public bool ShowCounts;
		public bool ShowCounts_IncludeTargetCount;
		public bool ShowCounts_StatusReport;
		public bool ShowCounts_IncludeWhitespacesInCharCount;
		public StatisticsAlgorithm Algorithm;
		public double TagWordWeight;
		public double TagCharWeight;
		public bool CalculatePerUserProgress;
		public bool CalculatePostTranslation;
		public bool CreateDiagnostics;
		public bool DisableCrossFileRepetition;
		public bool RepetitionPreferenceOver100;
	}
}
