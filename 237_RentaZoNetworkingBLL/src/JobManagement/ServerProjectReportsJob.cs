using System;
using System.Linq;
using RentaZo.Common.Job;
using RentaZo.Networking.BLL.ServerProject;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Project;
using RentaZo.Project.LogicAndData.POVReports;
using StatisticsOptions = RentaZo.Networking.Common.ServerProject.StatisticsOptions; // the server's (062's)

namespace RentaZo.Networking.BLL.JobManagement
{
    /// <summary>
    /// (In no part of the first commit; written from its caller, 237's ServerProjectManager.BeginCalculateReport, which starts it
    /// with the project's details and the report options and reads the stored reports back by GetCachedReport.) The server's
    /// report calculation in the background: for each language asked (all of the project's when none), the analysis of its
    /// documents (those asked, or all) by the server's statistics (ServerStatisticsController), stored in the project's report
    /// cache (ServerProjectReportCache keeps the analysis only: progress and post-translation analysis are reset there). The
    /// job's result is the calculated report.
    /// </summary>
    public class ServerProjectReportsJob : JobBase
    {
        private readonly ServerProjectDetailedInfo projectDetailedInfo;
        private readonly ServerProjectCalculateReportOptions options;
        private ServerStatisticsController ctrl;

        public ServerProjectReportsJob(ServerProjectDetailedInfo projectDetailedInfo, ServerProjectCalculateReportOptions options)
        {
            if (projectDetailedInfo == null) throw new ArgumentNullException("projectDetailedInfo");
            if (options == null) throw new ArgumentNullException("options");
            this.projectDetailedInfo = projectDetailedInfo;
            this.options = options;
        }

        public override void DoJob()
        {
            Report report = new Report();
            ServerProjectTranslationDocInfo[] documents = projectDetailedInfo.ServerProjectTranslationDocs.Cast<ServerProjectTranslationDocInfo>()
                .Where(d => options.DocumentGuids == null || options.DocumentGuids.Contains(d.DocumentGuid)).ToArray();
            string[] languages = options.LanguageCodes ?? documents.Select(d => d.TargetLangCode).Distinct().ToArray();

            foreach (string language in languages)
            {
                if (JobInfo.IsCancelled) break;
                ReportForLang reportForLang = ReportForLang.CreateEmpty();
                ServerProjectTranslationDocInfo[] documentsOfLanguage = documents.Where(d => d.TargetLangCode == language).ToArray();
                if ((options.ReportTypes & ServerProjectCalculateReportOptions.Reports.Analysis) != 0 && documentsOfLanguage.Length > 0)
                {
                    ctrl = ServerStatisticsController.CreateStatisticsController(projectDetailedInfo, documentsOfLanguage, createStatisticsOptions());
                    try
                    {
                        reportForLang.AnalysisReport = new ReportForLang.LangReport
                        {
                            Result = ctrl.CalculateStatistics(true),
                            IsAnyCalculationPerformed = true,
                            Created = DateTime.Now
                        };
                    }
                    finally
                    {
                        ctrl.Dispose();
                        ctrl = null;
                    }
                }
                report.SetReportForLang(language, reportForLang);
            }

            ServerProjectReportCache.UpdateStoredReportForProject(projectDetailedInfo.ServerProjectInfo.Name, report);
            this.Result = report;
        }

        /// <summary>The analysis settings of the report options, as the server's statistics take them.</summary>
        private StatisticsOptions createStatisticsOptions()
        {
            return new StatisticsOptions
            {
                Analysis_ProjectTMs = options.Analysis_ProjectTms,
                Analysis_Homogenity = options.Analysis_Homogenity,
                Analysis_ShowWeightedCounts = options.ShowWeightedCounts,
                IncludeLockedRows = options.Analysis_IncludeLockedRows,
                ShowCounts_IncludeWhitespacesInCharCount = options.IncludeSpacesInCharCount,
                ShowResultsPerFile = options.ShowResultsForEachFile,
                TagWordWeight = options.TagWeightWord,
                TagCharWeight = options.TagWeightChar,
                DisableCrossFileRepetition = options.DisableCrossFileRepetition,
                RepetitionPreferenceOver100 = options.RepetitionPreferenceOver100,
                Algorithm = (StatisticsAlgorithm)options.WordCountMode
            };
        }

        public override void Cancel()
        {
            // Read once: DoJob's finally clears the field between languages, on its own thread.
            ServerStatisticsController current = ctrl;
            if (current != null) current.Cancel();
            base.Cancel();
        }

        public override void UpdateResourceLastUsedTime()
        {
            if (ctrl != null) ctrl.UpdateResourceLastUsedTime();
        }
    }
}
