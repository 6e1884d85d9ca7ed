using System;
using System.Collections.Generic;
using RentaZo.ReferenceDocuments.Common;
using RentaZo.TranslationMemory.Common;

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
		// The TM and corpus settings the server looks up with (per resource by Guid, else the project's), as in
		// PretranslateOptions: the server project statistics handlers (120's StatisticsControllerForServerProject) send them
		// and the server's statistics (237's ServerStatisticsController) reads them.
		public TMSettings ProjectTMSettings;
		public Dictionary<Guid, TMSettings> TMSettingsForTMs;
		public CorpusSettings ProjectCorpusSettings;
		public Dictionary<Guid, CorpusSettings> CorpusSettings;
	}
}
