using System;
using System.Collections.Generic;
using RentaZo.Common;
using RentaZo.Common.Application;

namespace RentaZo.Project
{
	/// <summary>
	/// The older statistics controller's members (in no part; written from their caller, 237's ServerStatisticsController, the
	/// server's statistics on this controller, and its job ServerStatisticsJob). The older controller was run in the caller's
	/// thread by CalculateStatistics and took its options as fields; here they stand on the job's StatisticsOptions, and the run
	/// is the job's own (DoJob). A controller made by the constructor below has no local project (projectDocument is null): its
	/// subclass gives the scope and the lookups.
	/// </summary>
	public partial class StatisticsController
	{
		/// <summary>For a subclass that counts another project's documents (the server's): no local project, default options.</summary>
		protected StatisticsController(IProjectInfo projectInfo)
			: base(projectInfo, new StatisticsOptions())
		{
		}

		/// <summary>Raised after each document of the run (the job's progress is in its JobInfo).</summary>
		public event SimpleDelegate ProgressChanged;

		/// <summary>The older controller's progress form switch: a job shows none.</summary>
		public bool ProgressVisible { get; set; }

		/// <summary>The target language the subclass counts for (the server's statistics run for one language).</summary>
		public string WorkingLanguageCode;

		/// <summary>The number of rows looked up in one batch (the job's batch array is as long).</summary>
		protected int batchSize = AppConfigData.BatchSize;

		/// <summary>Match thresholds of the lookups (50, as the local project's lookups use).</summary>
		protected byte minThresholdForTMLookup = 50;
		protected int minThresholdForCorpusLookup = 50;

		/// <summary>The TM count of the working language: each document of the run is counted with as many TMs.</summary>
		protected int tmCount;

		/// <summary>The older option fields, on the job's options.</summary>
		public bool Homogenity { get { return StatisticsOptions.Homogeneity; } set { StatisticsOptions.Homogeneity = value; } }
		public bool Analysis { get { return StatisticsOptions.Analysis; } set { StatisticsOptions.Analysis = value; } }
		public bool AnalysisBySource { get { return StatisticsOptions.AnalysisBySource; } set { StatisticsOptions.AnalysisBySource = value; } }
		public bool IncludeLockedRows { get { return StatisticsOptions.IncludeLockedRows; } set { StatisticsOptions.IncludeLockedRows = value; } }
		public bool ShowCounts { get { return StatisticsOptions.ShowCounts; } set { StatisticsOptions.ShowCounts = value; } }
		public bool IncludeTarget { get { return StatisticsOptions.CountTarget; } set { StatisticsOptions.CountTarget = value; } }
		public bool StatusReport { get { return StatisticsOptions.StatusReport; } set { StatisticsOptions.StatusReport = value; } }
		public bool ShowResultsForEachFile { get { return StatisticsOptions.ResultsPerDocument; } set { StatisticsOptions.ResultsPerDocument = value; } }

		/// <summary>The older option fields set by 120's older CalculateReportJobBase, on the job's options.</summary>
		public bool CalculatePerUserProgress { get { return StatisticsOptions.CalculatePerUserProgress; } set { StatisticsOptions.CalculatePerUserProgress = value; } }
		public bool CalculatePostTranslationStat { get { return StatisticsOptions.CalculatePostTranslation; } set { StatisticsOptions.CalculatePostTranslation = value; } }
		public bool DetectRepetitions { get { return !StatisticsOptions.DisableCrossFileRepetition; } set { StatisticsOptions.DisableCrossFileRepetition = !value; } }
		public short WordCountMode { get { return StatisticsOptions.WordCountMode; } set { StatisticsOptions.WordCountMode = value; } }

		/// <summary>The progress of the run (the job's), read by the older CalculateReportJobBase on ProgressChanged.</summary>
		public int Progress { get { return JobInfo.CurrentProgress; } }
		public int MaxProgress { get { return JobInfo.MaxProgress; } }

		/// <summary>
		/// Runs the statistics in the caller's thread (the older controller's only mode on the server) and gives the result.
		/// </summary>
		public StatisticsResult.StatInfo CalculateStatistics(bool runInCallersThread)
		{
			DoJob();
			return (StatisticsResult.StatInfo)Result;
		}

		/// <summary>A document of a run with no local project starts (from DocumentStart): counted with the subclass's TMs.</summary>
		private void onServerDocumentStart(RentaZo.Translation.TranslationDocument doc, int segmentCount, RentaZo.CoreStructures.IDocumentInfo documentInfo)
		{
			if (!tmCountsPerTargetLangs.ContainsKey(documentInfo.TargetLangCode))
				tmCountsPerTargetLangs.Add(documentInfo.TargetLangCode, tmCount);
			onDocumentStart(doc.Accessor, segmentCount, documentInfo);
		}

		/// <summary>A document of a run with no local project is counted (from DocumentEnd): raises ProgressChanged.</summary>
		private void onServerDocumentEnd()
		{
			ProgressChanged?.Invoke();
		}
	}
}
