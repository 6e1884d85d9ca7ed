using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using RentaZo.Common.Job;
using RentaZo.Controls.Job;
using RentaZo.Project.POVReports;

namespace RentaZo.Project.LogicAndData.POVReports
{
    // the older Reports flags (of the older CalculateReportJobBase) are the built ones; the alias sits here, since
    // RentaZo.Project.Reports (a namespace) would hide them
    using ReportKinds = RentaZo.Project.POVReports.Reports;

    /// <summary>
    /// Calculates the progress, analysis or post-translation analysis report of a local project in one
    /// target language (all the project's target languages when the language is null) for the older
    /// report store (ReportController), with a progress form over the given window. The calculation is the
    /// built report job (CalculateReportsJob); its per-language results become the older Report.
    /// Written from its caller (ReportController).
    /// </summary>
    public class CalculateReportsController
    {
        private readonly Form ownerForm;
        private readonly ReportKinds reportTypes;
        private readonly List<string> langCodes;
        private readonly CalculateReportsJob job;
        private Report report;

        public CalculateReportsController(Form ownerForm, ProjectDocumentBase projectDoc, ReportKinds reportTypes, string langCode)
            : this(ownerForm, projectDoc, reportTypes, langCode, null)
        {
        }

        public CalculateReportsController(Form ownerForm, ProjectDocumentBase projectDoc, ReportKinds reportTypes, string langCode,
            AnalysisReportSettings analysisReportSettings)
        {
            if (projectDoc == null) { throw new ArgumentNullException("projectDoc"); }
            ProjectDocument localProject = projectDoc as ProjectDocument;
            if (localProject == null)
            {
                // reports of a server project are calculated on the server (ReportController.UpdateReportsFromServer)
                throw new ArgumentException("Reports are calculated here for local projects only.", "projectDoc");
            }
            if ((reportTypes & ReportKinds.Analysis) == ReportKinds.Analysis && analysisReportSettings == null)
            {
                throw new ArgumentNullException("analysisReportSettings");
            }

            this.ownerForm = ownerForm;
            this.reportTypes = reportTypes;
            this.langCodes = langCode != null ? new List<string> { langCode } : new List<string>(projectDoc.TargetLangCodes);

            job = new CalculateReportsJob(localProject, new ReportJobParams()
            {
                Languages = langCodes.ToArray(),
                ReportTypes = (ReportTypes)(int)(reportTypes & (ReportKinds.Progress | ReportKinds.Analysis | ReportKinds.PostTranslation)),
                CreationMethod = ReportCreationMethod.Manual,
                AnalysisSettings = analysisReportSettings
            });
        }

        public JobInfo JobInfo
        {
            get { return job.JobInfo; }
        }

        /// <summary>
        /// The calculated report (null until the job has finished successfully).
        /// </summary>
        public Report Report
        {
            get { return report; }
        }

        public void ExecuteWithProgressForm()
        {
            ClientJobExecuter.ExecuteWithProgressForm(job, ownerForm);

            if (!job.JobInfo.IsFinishedsuccessfully)
            {
                return;
            }

            Report result = new Report();
            foreach (string langCode in langCodes)
            {
                ReportForLang reportForLang = ReportForLang.CreateEmpty();
                if ((reportTypes & ReportKinds.Progress) == ReportKinds.Progress)
                {
                    reportForLang.ProgressReport = fromJobReport(job.ProgressReport, langCode);
                }
                if ((reportTypes & ReportKinds.Analysis) == ReportKinds.Analysis)
                {
                    reportForLang.AnalysisReport = fromJobReport(job.AnalysisReport, langCode);
                }
                if ((reportTypes & ReportKinds.PostTranslation) == ReportKinds.PostTranslation)
                {
                    reportForLang.PostTransAnalysisReport = fromJobReport(job.PostTranReport, langCode);
                }
                result.SetReportForLang(langCode, reportForLang);
            }
            report = result;
        }

        private static ReportForLang.LangReport fromJobReport(RentaZo.Project.POVReports.Report jobReport, string langCode)
        {
            ReportForLang.LangReport langReport = new ReportForLang.LangReport();
            object langResult;
            if (jobReport != null && jobReport.ReportsByLang.TryGetValue(langCode, out langResult))
            {
                langReport.Result = langResult;
                langReport.IsAnyCalculationPerformed = true;
                langReport.Created = jobReport.Info.Created;
            }
            return langReport;
        }
    }
}
