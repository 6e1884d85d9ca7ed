using System;
using System.Collections.Generic;
using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.Project.LogicAndData.POVReports;
using RentaZo.Project.POVReports;
using RentaZo.CoreStructures;

namespace RentaZo.Project.LogicAndData.POVReports
{
    using AnalysisReportSettings = RentaZo.Project.POVReports.AnalysisReportSettings; // the older settings class (left out) would make built callers ambiguous; 214's holds the same three flags
    /// <summary>
    /// Base class for jobs computing the reports
    /// </summary>
    public abstract class CalculateReportJobBase : JobBase
    {
        #region Reports Enum
        /// <summary>
        /// Report flags
        /// </summary>
        [Flags]
        public enum Reports
        {
            /// <summary>
            /// Indicates that progress report should be calculated
            /// </summary>
            Progress = 1,

            /// <summary>
            /// Indicates that analysis report should be calculated
            /// </summary>
            Analysis = 2,

            /// <summary>
            /// Indicates that post-translation analysis report should be calculated
            /// </summary>
            PostTranslation = 4
        }
        #endregion
        #region Private fields
        private readonly Reports reportTypes;       // types of reports to compute
        private List<string> langCodes;             // languages for which calculate RFP
        private readonly AnalysisReportSettings analysisReportSettings;       // analysis report settings
        private readonly DateTime reportCreatedDatetime;    // time of the report calculation
        private Report report;                      // the actual report
        private StatisticsController statCtrl;      // controller for computing stat
        #endregion
        #region Protected methods
        /// <summary>
        /// Creates the statistics controller .. called inside DoJob
        /// </summary>
        protected abstract StatisticsController createStatisticsController();

        /// <summary>
        /// Gets the codes of languages for which the report has to be calculated when no language is specified
        /// The languages are in the order that they should be displayed.
        /// </summary>
        protected abstract List<string> getAllProjectLanguageCode();
        #endregion
        #region Ctor
        /// <summary>
        /// Initializes a new instance of the CalculateReportJob class
        /// </summary>
        /// <param name="reportTypes">Reports to calculate</param>
        /// <param name="languageCode">Language to report for - null for all</param>
        /// <param name="analysisReportSettings">Corpora and TMs to be considered in analysis. Can be null when analysis report is not required.</param>
        public CalculateReportJobBase(Reports reportTypes, string languageCode, AnalysisReportSettings analysisReportSettings)
        {
            this.reportTypes = reportTypes;

            // The Analysis report reads its settings during the calculation, so a missing settings
            // object is rejected here rather than later inside DoJob. Other report types accept
            // null, and the defaults are applied per language.
            if (analysisReportSettings == null && doReport(Reports.Analysis))
                throw new ArgumentNullException();

            this.reportCreatedDatetime = DateTime.Now;

            this.analysisReportSettings = analysisReportSettings;

            // prepare languages
            if (languageCode == null)
                langCodes = null;
            else
            {
                langCodes = new List<string>();
                langCodes.Add(languageCode);
            }

            // The progress bar is driven by discrete per-language steps rather than by a gradual
            // value.
            JobInfo.HasNonGradualGlobalProgress = true;
        }

        /// <summary>
        /// Initializes a new instance of the 
        /// CalculateReportJob class.
        /// </summary>
        /// <param name="reportTypes">Type of reports to compute</param>
        /// <param name="languageCode">Index of the language to report for - 
        /// null for More than one language</param>
        public CalculateReportJobBase(Reports reportTypes, string languageCode):
            this(reportTypes,languageCode,null)
        {
        }
        #endregion
        #region Public properties
        /// <summary>
        /// Gets the calculated report.
        /// </summary>
        public Report Report
        {
            get
            {
                return report;
            }
        }
        #endregion
        #region Public interface

        /// <summary>
        /// Does the job: if the job could not be done, it throws an exception.
        /// </summary>
        public override void DoJob()
        {
            // A null list means all project languages. It is resolved lazily here, so the subclass
            // supplies the languages at run time in display order.
            if (langCodes == null)
            {
                langCodes = getAllProjectLanguageCode();
            }

            // A new Report on every run, so repeated DoJob calls do not accumulate languages from
            // an earlier run.
            report = new Report();

            // for all langs
            foreach (string langCode in langCodes)
            {
                if (JobInfo.IsCancelled)
                    break;
                doCalculateForLanguage(langCode);
                ++JobInfo.CurrentGlobalProgress;    // next
            }

            Result = report;
        }

        private void doCalculateForLanguage(string langCode)
        {
            // Each report calculation is considered as one global progress step 
            JobInfo.MaxGlobalProgress = langCodes.Count;

            ReportForLang reportForLang = ReportForLang.CreateEmpty();

            // A fresh controller per language; the field keeps the current one so Cancel and
            // doDispose reach the controller that is actually running.
            if (statCtrl != null)
                statCtrl.Dispose();
            statCtrl = createStatisticsController();

            statCtrl.WorkingLanguageCode = langCode;
            // analysisReportSettings is never null here when Analysis is requested, because the
            // constructor throws otherwise. The && short-circuits, so it is not dereferenced when
            // Analysis is off.
            statCtrl.Analysis = doReport(Reports.Analysis) && analysisReportSettings.ProjectTmsAndCorpora;
            statCtrl.CalculatePerUserProgress = doReport(Reports.Progress);
            statCtrl.CalculatePostTranslationStat = doReport(Reports.PostTranslation);
            statCtrl.AnalysisBySource = false;
            // When no settings were given (no Analysis), homogeneity is off and locked rows are
            // counted by default.
            statCtrl.Homogenity = analysisReportSettings != null ? analysisReportSettings.Homogenity : false;
            statCtrl.IncludeLockedRows = analysisReportSettings != null ? analysisReportSettings.IncludeLockedRows : true;
            statCtrl.IncludeTarget = false;
            statCtrl.Scope = Scope.ProjectForSelectedLanguages;
            statCtrl.ShowCounts = true;
            statCtrl.ShowResultsForEachFile = true;
            statCtrl.StatusReport = true;

            // Repetition detection is only needed to fill TMRepetition in the analysis report, so
            // it is tied to the Analysis flag.
            statCtrl.DetectRepetitions = doReport(Reports.Analysis);

            statCtrl.WordCountMode = WordCountModes.RentaZo; // the older wordCountingOptions.fillRentaZoSettings(): the job makes its counting options from the mode

            // The handler is attached only for the duration of this calculation and removed right
            // after. This keeps a controller from reporting into the job after the next language
            // has started.
            statCtrl.ProgressChanged += new SimpleDelegate(statCtrl_ProgressChanged);
            StatisticsResult.StatInfo statInfo = statCtrl.CalculateStatistics(true);
            statCtrl.ProgressChanged -= new SimpleDelegate(statCtrl_ProgressChanged);

            // On cancellation this language gets no entry in the report, and the loop in DoJob
            // still advances the global progress.
            if (JobInfo.IsCancelled)
                return;

            // ReSharper disable PossibleInvalidCastException
            StatisticsResult.CountInfo countInfo;
            StatisticsResult.CountStatusReport countStatusReport;
            //ReSharper restore PossibleInvalidCastException

            if (doReport(Reports.Progress))
            {
                //ReSharper disable RedundantCast
                countInfo = (StatisticsResult.CountInfo)(statInfo.SummaryInfo.AnalysisGroup.CountInfo);
                //ReSharper restore RedundantCast
                countStatusReport = (StatisticsResult.CountStatusReport)(statInfo.SummaryInfo.AnalysisGroup.CountInfo.CountStatusReport);

                reportForLang.ProgressReport.ProgressSummaryReport = new ProgressSummaryReport
                {
                    All = ReportItem.CreateFrom(countInfo.All),
                    NotStarted = ReportItem.CreateFrom(countStatusReport.NotStarted),
                    PreTranslated = ReportItem.CreateFrom(countStatusReport.Pretranslated),
                    Fragments = ReportItem.CreateFrom(countStatusReport.FragAssembled),
                    Edited = ReportItem.CreateFrom(countStatusReport.Edited),
                    Confirmed = ReportItem.CreateFrom(countStatusReport.Confirmed),
                    Proofread = ReportItem.CreateFrom(countStatusReport.Proofread),
                    Locked = ReportItem.CreateFrom(countInfo.Locked)
                };

                reportForLang.ProgressReport.ProgressByUserReport = new ProgressByUserReport();
                foreach (StatisticsResult.UserCountInfo ui in statInfo.UserCounts)
                {
                    reportForLang.ProgressReport.ProgressByUserReport.Items.Add(
                        new ProgressByUserReportItem(ui)); // 214's item takes the user's name, role and counts from the UserCountInfo
                }

                // erase previous role report if no user assignments
                if (!reportForLang.ProgressReport.ProgressByUserReport.Items.Exists(delegate(ProgressByUserReportItem x) { return x.UserName != "#unassigned#" && x.Role == 1000 /* RFPRole.Translator */; }))
                    reportForLang.ProgressReport.ProgressByUserReport.Items.RemoveAll(delegate(ProgressByUserReportItem x) { return x.Role == 1000 /* RFPRole.Translator */; });

                // The same rule as above, applied to the Translator_Confirm role.
                if (!reportForLang.ProgressReport.ProgressByUserReport.Items.Exists(delegate(ProgressByUserReportItem x) { return x.UserName != "#unassigned#" && x.Role == 2000 /* RFPRole.Translator_Confirm */; }))
                    reportForLang.ProgressReport.ProgressByUserReport.Items.RemoveAll(delegate(ProgressByUserReportItem x) { return x.Role == 2000 /* RFPRole.Translator_Confirm */; });

                // The same rule as above, applied to the Editor role.
                if (!reportForLang.ProgressReport.ProgressByUserReport.Items.Exists(delegate(ProgressByUserReportItem x) { return x.UserName != "#unassigned#" && x.Role == 3000 /* RFPRole.Editor */; }))
                    reportForLang.ProgressReport.ProgressByUserReport.Items.RemoveAll(delegate(ProgressByUserReportItem x) { return x.Role == 3000 /* RFPRole.Editor */; });



                reportForLang.ProgressReport.IsAnyCalculationPerformed = true;
                reportForLang.ProgressReport.Created = reportCreatedDatetime;

            }

            // analysis
            // ReSharper disable once JoinDeclarationAndInitializer
            StatisticsResult.TMAnalysisInfo tmAnalysisInfo;
            if (doReport(Reports.Analysis))
            {
                tmAnalysisInfo = statInfo.SummaryInfo.AnalysisGroup.TMAnalysisInfo;
                reportForLang.AnalysisReport = new ReportForLang.LangReport
                {
                    // 214's AnalysisReportItem takes TMAll, TMNoHits, TMHits50_74 .. TMHits101 and TMRepetition from the TMAnalysisInfo
                    Result = new AnalysisReportItem(ReportDocumentMetaInfo.CreateForSummary(), tmAnalysisInfo),
                    Settings = analysisReportSettings,
                    IsAnyCalculationPerformed = true,
                    Created = reportCreatedDatetime
                };
            }

            if (doReport(Reports.PostTranslation))
            {
                // Post translation statistics
                reportForLang.PostTransAnalysisReport = new ReportForLang.LangReport();
                // The running total starts from ten empty items, one per match category passed to
                // the constructor below, and is accumulated with +=.
                PostTransAnalysisReportForUser sumPostTransAnalysisReportItem =
                    new PostTransAnalysisReportForUser("#summary#");
                foreach (StatisticsResult.PostTranslationCountInfo ui in statInfo.PostTranslationCounts)
                {
                    PostTransAnalysisReportForUser postTransAnalysisReportItem =
                        new PostTransAnalysisReportForUser(ui); // 214's: All, AutoPropagated, Match101 .. Match50_74, Fragments, NoMatch of the user's summary
                    // Keyed by user name, so a duplicate user name in PostTranslationCounts makes
                    // Add throw.
                    reportForLang.PostTransAnalysisReport.ReportItems.Add(ui.UserName, postTransAnalysisReportItem);
                    if (statInfo.PostTranslationCounts.Count > 0)
                        sumPostTransAnalysisReportItem.Add(postTransAnalysisReportItem);
                }
                // The "#summary#" row is added only when at least one user row exists, so an empty
                // result has no summary.
                if (statInfo.PostTranslationCounts.Count > 0)
                    reportForLang.PostTransAnalysisReport.ReportItems.Add("#summary#", sumPostTransAnalysisReportItem);

                reportForLang.PostTransAnalysisReport.IsAnyCalculationPerformed = true;
                reportForLang.PostTransAnalysisReport.Created = reportCreatedDatetime;
            }

            // The entry is stored under the language code; an empty reportForLang is stored when
            // no report type is requested.
            report.SetReportForLang(langCode, reportForLang);
        }

        void statCtrl_ProgressChanged()
        {
            // set the progress from the StatController
            JobInfo.MaxProgress = statCtrl.MaxProgress;
            JobInfo.CurrentProgress = statCtrl.Progress;
        }

        private bool doReport(Reports reportType)
        {
            // This is true when any bit of reportType is set in reportTypes. For example,
            // Progress|PostTranslation (5) & Analysis (2) gives 0, which is false.
            return ((int)(reportTypes & reportType)) > 0;
        }
        #endregion

        #region Overridden job implementation
        /// <summary>
        /// Cancels the job.
        /// </summary>
        public override void Cancel()
        {
            // The base job is cancelled first; the current controller is then told to stop its
            // running calculation.
            base.Cancel();
            if (statCtrl != null)
                statCtrl.Cancel();
        }

        /// <summary>
        /// Releases all used resources (including Dispose(true) on
        /// all unmanaged resources).
        /// </summary>
        protected override void doDispose()
        {
            // Disposes the controller of the last language processed; earlier ones are disposed
            // when the next language replaces the field.
            if (statCtrl != null)
                statCtrl.Dispose();

            statCtrl = null;
            base.doDispose();
        }
        /// <summary>
        /// Does nothing, since this job is not suitable for
        /// resource usage tracking.
        /// </summary>
        public override void UpdateResourceLastUsedTime()
        {
		}		

        #endregion
    }
}
